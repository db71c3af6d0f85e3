/*
 * Grants or removes a user's admin rights in a group, using the enum number 2 or 3 as the action
 * code. Only the group owner passes validation.
 */
using System;

namespace com.zalrotor.domain.domain.zappy.actions
{
	public class AdminAction : UserAction
	{
		public enum Action
		{
			ADD = 2,
			REMOVE = 3
		}

		protected override int				action
		{
			get;
		}

		public AdminAction(ZappyUser user, Action action) : base(user)
		{
			this.action = (int)action;
		}

		public override bool validatePermissions(ZappyChat chat)
		{
			ZappyGroup group = chat as ZappyGroup;
			return (group != null && group.me.owner);
		}
	}
}
