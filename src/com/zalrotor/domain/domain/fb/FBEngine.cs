/*
 * Platform side of the login that FBControlller forwards to. As written, isAvailable and connected
 * both return false, so disconnect and reconnect return right after logging, and
 * connectIfExistingSession reports not connected.
 */
using UnityEngine;
using com.zalrotor.airong.utils.services;
using com.zalrotor.airong.utils;
using com.zalrotor.airong.dp;

namespace com.zalrotor.domain.domain.fb {
	public class FBEngine {
		private const string PREVIOUS_LOGIN = "previousLogin";

		bool shouldConnect = false;
		readonly string[] perms;

		public FBEngine(string[] perms){
			this.perms = perms;
		}

		internal void initiate(bool connect){
		
		}

		private void dispatchLoginStatus(){
			
		}

		private void initCallBack(){
			
		}

		private void onHideUnity(bool isGameShown){
			// Sets Unity's time scale to 0 while the game is hidden, pausing time-based updates,
			// and back to 1 when it is shown.
			Time.timeScale = isGameShown ? 1 : 0;
		}

		internal bool isAvailable(){
			return false;
		}

		internal bool connected(){
			return false;
		}

		internal void connect(bool force = false){
		
		}
						
		internal bool connectIfExistingSession(){
			Utils.log("CONNECTIF available:" + isAvailable() + " connected:" + connected());
			dispatchLoginStatus ();
			return connected();
		}

		internal void reconnect(){
			Utils.log("available:" + isAvailable() + " connected:" + connected());
			if(!isAvailable())return;
			// Disconnects before connecting again, with force false.
			disconnect();
			connect(false);
		}

		internal void disconnect(){
			Utils.log("DISCONNECT available:" + isAvailable() + " connected:" + connected());
			if(!isAvailable())return;
			// Clears the stored previous-login marker in local storage.
			ZalrotorSingleton<ZalrotorLocalStorage>.ME.SetInt(PREVIOUS_LOGIN, 0);
		}

		private void fetchInfo(bool isLoginInfo = false) {
			Utils.print("FETCHING INFO FB " + connected());
			if(connected()) {
			}
		}

	}

}
