/*
 * Tracks the device's push token. initiate asks the platform to register, and the platform result
 * reaches onTokenReceived. On success the token is stored, sent to the server and announced
 * through TOKEN_NOTIFIED. notifyNotificationRead reports an opened notification and needs that
 * token.
 */
using System;
using com.zalrotor.airong.error;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.remoting;
using com.zalrotor.domain.platforms;

namespace com.zalrotor.domain.domain.store {
	
	public class PushController{

		private bool initiated;
		private string token;

		public static readonly PushController ME = new PushController();

		private PushController () {}

		public override string ToString()
		{
			return "PushController[" + initiated + "," + token +"]";
		}

		public void initiate(){
			// initiated is set only when a token arrives, so calls before that register again.
			if(initiated)return;
			PlatformCom.ME.registerNotification();
		}

		public bool hasToken{ get{ return token != null; } }

		public delegate void TokenNotified(object sender, EventArgs e=null);
		public event TokenNotified TOKEN_NOTIFIED;

		public void notifyToken(string token){
			initiated = true;
			this.token = token;
			LoginDataSource.ME.send(new PushTokenNotification(token));
			// The token string is passed as the sender argument.
			if(TOKEN_NOTIFIED != null)TOKEN_NOTIFIED(token);
		}

		public void notifyNotificationRead(string flag, string message){
			// Throws if no token has been received yet.
			if(token == null)throw new ZalrotorException ("notification read without token");
			LoginDataSource.ME.send(new PushNotificationRead(token, flag, message));
		}

		public void onTokenReceived(bool success, string token){
			if(success){
				notifyToken(token);
			}else{
				Utils.logError ("register notification failed due timeout", null, false);
			}
		}

	}

	/// <summary>
	/// Request reporting that a notification was read.
	/// </summary>
	public class PushNotificationRead : RequestDto{
		private readonly string token;
		private readonly string flag;
		private readonly string message;

		public override string ToString()
		{
			return "PushNotificationRead[" + this.flag +"," + this.message + "," + this.token + "]";
		}

		public PushNotificationRead (string token=null, string flag=null, string message=null) : base () {
			this.token = token;
			this.flag = flag;
			this.message = message;
		}

		public override void WriteExternal (ucss.amf.IDataOutput output)
		{
			// Written in the order token, flag, message.
			output.WriteBatch(token, flag, message);
		}

	}

	/// <summary>
	/// Request carrying the device token to the server.
	/// </summary>
	public class PushTokenNotification : RequestDto{
		private readonly string token;

		public override string ToString()
		{
			return "PushTokenNotification[" + this.token + "]";
		}

		public PushTokenNotification (string token=null) : base() {
			this.token = token;
		}

		public override void WriteExternal (ucss.amf.IDataOutput output)
		{
			output.Write(token);
		}

	}

}
