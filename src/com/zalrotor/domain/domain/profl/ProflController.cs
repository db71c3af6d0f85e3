/*
 * Abstract base for profile handling. Subclasses supply the pixel range, guest name and avatar
 * names, and this class reads and updates the player's profile.
 */
using System;
using UnityEngine;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.dictio;
using com.zalrotor.domain.remoting;

namespace com.zalrotor.domain.domain.profl {

	public abstract class ProflController {

		public delegate void ProfileUpdate();
		public event ProfileUpdate PROFILE_UPDATE;

		protected abstract int MIN_PIX{ get; }
		protected abstract int MAX_PIX{ get; }
		public abstract string GUEST_NAME { get; }
		public abstract string AVATAR_DEFAULT { get; }
		public abstract string[] AVATAR_LIST { get; }

		public void propagateProfile(ProflPropagate propagate){
			// Local player data is updated and guest mode left before the change is sent;
			// listeners are notified last.
			Player.ME.uinfo.propagate(propagate);
			Player.ME.disableGuest();
			LoginDataSource.ME.send(propagate);
			if(PROFILE_UPDATE != null) PROFILE_UPDATE();
		}	

		public string getProfileName(){
			string playerName = Player.ME?.uinfo?.name;
			// A null player, null info or empty name all fall back to the localized "LGuest" text.
			return string.IsNullOrEmpty(playerName) ? Dictio.ME.get("LGuest") : playerName;
		}

		public int randomPix {
			get{ 
				// Passes the count of values in MIN_PIX..MAX_PIX inclusive; for example 1 and 10
				// give generate(10).
				return MIN_PIX + RandomUtils.generate(1 + MAX_PIX - MIN_PIX);
			}
		}

		public string getProfileAvatarSpriteName()
		{
			var pix = Player.ME?.uinfo?.pix;
			// pix is 1-based: pix 3 picks AVATAR_LIST[2], while null, 0 or a negative value gives
			// AVATAR_DEFAULT.
			return (pix.HasValue && pix > 0) ? AVATAR_LIST[pix.Value-1] : AVATAR_DEFAULT;
		}

		public string getProfileAvatarSpriteName(int index)
		{
			// This overload uses index directly; an invalid one is replaced by Random.Range(1,
			// Length), whose int upper bound is exclusive, giving 1..Length-1.
			if (index <= 0 || index >= AVATAR_LIST.Length)
				index = UnityEngine.Random.Range(1, AVATAR_LIST.Length);
			return AVATAR_LIST[index];
		}
	}
}
