/*
 * Blocks or unblocks a user, sending the enum number 5 or 6 as the action code along with the
 * user. Only one-to-one contact chats pass validation.
 */
using System;
using com.zalrotor.domain.domain.zappy;
using com.zalrotor.airong.utils;

namespace com.zalrotor.domain.domain.zappy.actions
{
	public class BlockAction : UserAction
	{
		public enum Action
		{
			BLOCK = 5,
			UNBLOCK = 6
		}

		protected override int				action
		{
			get;
		}

		public BlockAction(ZappyUser user, Action action) : base(user)
		{
			this.action = (int)action;
		}

		public override bool validatePermissions(ZappyChat chat)
		{
			return (chat is ZappyContact);
		}
	}
}
