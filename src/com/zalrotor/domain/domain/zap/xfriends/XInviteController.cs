/*
 * Builds invite and rescue links for the current player from the configured "onelink" string.
 * initiate only records that it has run.
 */
using System;
using com.zalrotor.airong.error;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.profiles;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.domain.dictio;
using com.zalrotor.domain.domain.zap;

namespace com.zalrotor.domain.domain.zap.xfriends
{
	public class XInviteController
	{
		public static readonly XInviteController ME = new XInviteController();

		bool 								initiated;

		private XInviteController()
		{ }

		//=================================

		public void initiate()
		{
			if (initiated) return;
			initiated = true;
		}

		public string inviteLink
		{
			// The "User_invite" marker becomes "invite_" plus the platform id, and "&c=" plus the
			// player's pid is appended. rescueLink does the same with "rescue_".
			get { return Utils.asString("onelink").Replace("User_invite", "invite_" + BaseProfile.ME.platform.id) + "&c=" + Player.ME.uinfo.pid; }
		}

		public string rescueLink
		{
			get { return (Utils.asString("onelink").Replace("User_invite", "rescue_" + BaseProfile.ME.platform.id) + "&c=" + Player.ME.uinfo.pid); }
		}
	}
}
