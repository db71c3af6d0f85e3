/*
 * Wraps an FBEngine in a singleton that tracks login state and loads profile pictures. initiate
 * must run first, because every status call forwards to the engine. connect sets onProcessing.
 * dispatchLoginStatus, called back from inside the assembly, stores the token, may verify it with
 * CredentialsServices, and clears onProcessing. retrievePicture serves a sprite from a bounded
 * cache, joins a load already running for the same key, or attaches a new FBPictureLoader to the
 * main-thread object; pictureCallback then caches the result and removes that loader.
 */
using System.Collections.Generic;
using com.zalrotor.airong.error;
using UnityEngine;
using com.zalrotor.airong.utils;
using System;
using com.zalrotor.domain.domain.maskavo;
using System.Collections.Specialized;
using com.zalrotor.airong.threads;

namespace com.zalrotor.domain.domain.fb {

	public class FBControlller{
		private Dictionary<string, object> profileInfo;
		private FBEngine engine;
		public delegate void OnChangeFbStatus(bool connected);
		public OnChangeFbStatus onChangeFBStatus;
		private string previousAccessToken;
	
		public const bool LOG = false;
		internal const string GRAPH_VERSION = "2.6";
		internal const int MAX_CACHE_SIZE = 200;
		/// <summary>
		/// Index 0 holds the most recently loaded sprite; a cache hit does not move its entry.
		/// </summary>
		private readonly OrderedDictionary cache = new OrderedDictionary();
		/// <summary>
		/// Keys of loads in progress, so a second request for the same picture joins the running
		/// loader instead of starting another.
		/// </summary>
		private readonly Dictionary<string, FBPictureLoader> loadingKeys = new Dictionary<string, FBPictureLoader>();

		private FBPictureLoader loader;
		private PictureCallback userPictureCallback;

		public delegate void PictureCallback(Sprite sprite, string id, string type);

		public delegate void FacebookPurchaseResponse(string result);
		 
		public FacebookPurchaseResponse onPurchaseResponse;

		public static readonly FBControlller ME = new FBControlller();

		private FBControlller () {}

		public void initiate(FBEngine engine, bool shouldConnect = false){
			// A second initiate throws; before initiate, engine is null and every forwarding
			// member fails.
			if(this.engine != null) throw new ZalrotorException("FB already initiated");
			this.engine = engine;
			engine.initiate(shouldConnect);
			onProcessing = false;
		}

		public bool isAvailable(){
			return this.engine.isAvailable();
		}

		public bool connected{
			get { return this.engine.connected(); }
		}

		public bool onProcessing{ get; private set; }

		public void connectIfExistingSession(){
			this.engine.connectIfExistingSession();
		}

		public void connect(bool force = false){
			// A connect is rejected while one is pending or the engine is already connected;
			// onProcessing stays true until dispatchLoginStatus runs.
			if(onProcessing || connected){
				throw new ZalrotorException ("double request to connect facebook" + this);
			}
			this.engine.connect(force);
			onProcessing = true;
		}

		/* hard check */
		public void checkLoggedInStatus(){
			if(connected){
				// Disconnects when the uid stored in Utils.PROPS differs from the uid of the
				// current credentials identity.
				if(Utils.PROPS.ContainsKey("uid") && Utils.PROPS["uid"].ToString() != CredentialsServices.ME.identity.uid){
					this.engine.disconnect();
				}
			}
		}

		internal void dispatchLoginStatus(bool success, string accessToken){
			
			if(success){
				Utils.PROPS["accessToken"] = accessToken;
				Utils.log("accessToken:" + Utils.asString("accessToken") + " " + accessToken);
				// Verification runs only when the token differs from the last one seen, so
				// repeated dispatches of one token verify once; ClearLocalAccessToken resets this
				// so the same token verifies again.
				if(accessToken!=null && Utils.asString("accessToken") != this.previousAccessToken) {
					this.previousAccessToken = accessToken;
					if(profiles.BaseProfile.ME.platform != main.Platform.CANVAS)
						CredentialsServices.ME.verify(CredentialsServices.UID, Utils.asString("uid"), Utils.asString("accessToken"));
				}
			}
			
			// Listeners are notified on failure too, with the engine's current connected state.
			if(onChangeFBStatus != null) onChangeFBStatus(connected);
			onProcessing = false;
		}

		public void ClearLocalAccessToken()
		{
			this.previousAccessToken = "";
		}

		public string getFullName(){
			if(connected && profileInfo != null)return profileInfo["first_name"] + " " + profileInfo["last_name"];
			else return null;
		}
		public string getFirstName(){
			if(connected && profileInfo != null)return (string)profileInfo["first_name"];
			else return null;
		}

		internal void setProfile(Dictionary<string, object> profileInfo){
			this.profileInfo = profileInfo;
		}

		private static string makeKey(string id, string type){
			// For example id "42" and type "large" give "42_large".
			return id + "_" + type;
		}

		public void retrievePicture(PictureCallback callback, string id, string type = "large", Sprite defaultSprite = null, int size = -1){
			string key = makeKey(id, type);
			// A cached null, from a failed load with no default sprite, counts as a miss and
			// starts a new load.
			Sprite sprite = cache.Contains(key)? cache[key] as Sprite: null;
			if(sprite!=null){
				if(LOG) Utils.log("get facebook image from cache " + id + " " + cache.Count + " key " + key);
				callback(sprite, id, type);
				return;
			}

			if(LOG) Utils.log("retrieving facebook image " + id + " " + cache.Count + " key " + key);

			if(loadingKeys.ContainsKey(key)) {
				if(LOG) Utils.log("is loading image " + id + " " + key);
				// Callbacks added here come after pictureCallback in the loader's list, so they
				// run once the sprite is cached.
				if(loadingKeys[key] != null)loadingKeys[key].CALLBACK += callback;
			}else{
				if(LOG) Utils.log("load start image " + id + " " + key);
				loader = MainThread.component.gameObject.AddComponent<FBPictureLoader>();
				userPictureCallback = callback;
				loadingKeys[key] = loader;
				// pictureCallback is subscribed first so the cache and loadingKeys are updated
				// before any user callback runs.
				loader.CALLBACK += pictureCallback;
				loader.CALLBACK += userPictureCallback;
				loader.retrieve(id, type, defaultSprite, size);
			}
		}

		private void pictureCallback(Sprite sprite, string id, string type){
			if(LOG) Utils.log("picture callback " + id + " " + cache.Count);
			string key = makeKey(id, type);
			// Takes the loader for this key from loadingKeys rather than trusting the field, which
			// a later request may have replaced.
			loader = loadingKeys[key];

			cache.Remove(key);
			// Remove then Insert at 0 moves a reloaded key to the front instead of adding a second
			// entry.
			cache.Insert(0, key, sprite);
			
			if (cache.Count > MAX_CACHE_SIZE)
			{
				// Evicts the last index, the entry loaded longest ago; with MAX_CACHE_SIZE 200,
				// loading a 201st sprite drops one.
				cache.RemoveAt(cache.Count - 1);
				if (LOG)Utils.log("picture cache out: "+ cache.Count);
			}
				

			loadingKeys.Remove(key);
         
			// Removing handlers here does not stop the invocation in progress, which still calls
			// the remaining handlers; it only keeps them from firing again.
			loader.CALLBACK -= userPictureCallback;
			loader.CALLBACK -= pictureCallback;
	
			// Unity defers Destroy to the end of the frame, so the loader's coroutine can still
			// finish.
			UnityEngine.Object.Destroy(loader);
			userPictureCallback = null;
		}
	}

}
