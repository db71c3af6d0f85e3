/*
 * Base for actions aimed at a user, whose ZappyUser is written after the base action fields.
 * AddAction adds or removes a group member with code 8 or 4 and requires the player to be a group
 * admin.
 */
using System;
using ucss.amf;

namespace com.zalrotor.domain.domain.zappy.actions
{
	public abstract class UserAction : ZappyAction
	{
		public readonly ZappyUser			user;

		protected UserAction(ZappyUser user)
		{
			this.user = user;
		}

		public override void WriteExternal(IDataOutput output)
		{
			base.WriteExternal(output);
			output.Write(user);
		}
	}

	public class AddAction : UserAction
	{
		public enum Action
		{
			ADD = 8,
			REMOVE = 4
		}

		protected override int				action
		{
			get;
		}

		public AddAction(ZappyUser user, Action action) : base(user)
		{
			this.action = (int)action;
		}

		public override bool validatePermissions(ZappyChat chat)
		{
			ZappyGroup group = chat as ZappyGroup;
			// Contact chats fail the cast and are refused. The check reads the player's own
			// membership entry in the group.
			return (group != null && group.me.admin);
		}
	}
}
