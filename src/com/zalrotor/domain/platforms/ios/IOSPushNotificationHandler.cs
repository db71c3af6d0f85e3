/*
 * Asks for alert, badge and sound push permission when created, then polls every frame until iOS
 * provides a device token. The token goes to PushController as lowercase hex, then pending
 * notifications and the badge are cleared and polling stops.
 */
using System;
using UnityEngine;
using UnityEngine.iOS;
using com.zalrotor.domain.domain.store;

namespace com.zalrotor.domain.platforms.ios {
	public class IOSPushNotificationHandler : MonoBehaviour {

		bool waitingForToken;

		void Awake(){
			NotificationServices.RegisterForNotifications (
				NotificationType.Alert | NotificationType.Badge | NotificationType.Sound, true);
			waitingForToken = true;
		}

		void Update(){

			if (!waitingForToken)
				return;

			var token = NotificationServices.deviceToken;

			if (token == null)
				return;

			// Bytes 0x0A,0xFF become "0A-FF", then "0aff".
			var sToken = BitConverter.ToString (token).Replace ("-", "").ToLower();

			PushController.ME.onTokenReceived (true, sToken);

			NotificationServices.ClearRemoteNotifications ();
			NotificationServices.ClearLocalNotifications ();
			PlatformCom.ME.clearBadgeIcon ();

			waitingForToken = false;
		}
	}
}
