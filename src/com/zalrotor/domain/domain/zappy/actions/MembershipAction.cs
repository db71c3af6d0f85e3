/*
 * Leaves or rejoins a group with action code 7 or 10 and no extra payload. Only group chats pass
 * validation.
 */
using System;

namespace com.zalrotor.domain.domain.zappy.actions
{
	public class MembershipAction : ZappyAction
	{
		public enum Action
		{
			QUIT = 7,
			REJOIN = 10
		}

		protected override int				action
		{
			get;
		}

		public MembershipAction(Action action)
		{
			this.action = (int)action;
		}

		public override bool validatePermissions(ZappyChat chat)
		{
			return (chat is ZappyGroup);
		}
	}
}
