/*
 * Serializable shapes of a push payload for JsonUtility, each level with an isEmpty check and a
 * readable ToString.
 */
using System;

namespace com.zalrotor.domain.domain.store {

	[Serializable]
	public class PushItems {
		// Hex token and type PushType
		public string to;
		// Client User redirect information
		public Notification notification;
		// Platform specific notification extra params
		public Data data;
		// Apple's push notification params.
		public Aps aps;
		//Client dialog triggering
		public string flag;
		//Client deep linking
		public string deeplink;

		public bool isEmpty {
			get { 
				// Dereferences notification, data and aps, so all three must be non-null; true
				// only when its own strings are empty and each nested part reports empty.
				return string.IsNullOrEmpty(to) && this.notification.isEmpty && this.data.isEmpty && this.aps.isEmpty && string.IsNullOrEmpty(flag) && string.IsNullOrEmpty(deeplink); 
			}
		}

		public override string ToString() {
			return
				"to [" + to + "] " +
				"notification [" + this.notification + "] " +
				"data [" + this.data + "] " +
				"aps [" + this.aps + "] " +
				"flag [" + this.flag + "] " +
				"deeplink[" + this.deeplink + "]";
		}
	}

	[Serializable]
	public class Notification {
		public string body;
		public string title;
		public string icon;
		public bool isEmpty{
			get { 
				return string.IsNullOrEmpty(this.body) && string.IsNullOrEmpty(this.title) && string.IsNullOrEmpty(this.icon); 
			}
		}

		public override string ToString() {
			return "body [" + this.body + "] title [" + this.title + "] icon [" + this.icon + "]";
		}

	}


	[Serializable]
	public class Data {
		public string aTitle;
		public string alert;
		public string flag;
		public string deeplink;
		public string sound;
		public bool isEmpty {
			get { 
				// All five strings must be null or empty.
				return string.IsNullOrEmpty(this.aTitle) && string.IsNullOrEmpty(this.alert) && string.IsNullOrEmpty(flag) && string.IsNullOrEmpty(deeplink) && string.IsNullOrEmpty(sound); 
			}
		}

		public override string ToString() {
			return "aTitle [" + this.aTitle + "] alert [" + this.alert + "] flag [" + this.flag + "]deeplink [" + this.deeplink + "]sound [" + this.sound + "]";
		}

	}

	[Serializable]
	public class Aps {
		public string alert;
		public int badge;
		public string sound;
		public bool isEmpty {
			get { 
				// badge is ignored, so a payload with badge 5 but no alert or sound counts as
				// empty.
				return string.IsNullOrEmpty(this.alert) && string.IsNullOrEmpty(this.sound); 
			}
		}

		public override string ToString() {
			return "alert [" + this.alert + "] badge [" + this.badge + "] sound [" + this.sound + "]";
		}

	}
}
