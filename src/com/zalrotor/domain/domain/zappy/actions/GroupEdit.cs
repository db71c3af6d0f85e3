/*
 * Renames a group and changes its icon with action code 9. Only a member marked admin in a group
 * passes validation.
 */
using ucss.amf;

namespace com.zalrotor.domain.domain.zappy.actions
{
	public class GroupEdit : ZappyAction
	{
		public readonly string					name;
		public readonly string					icon;

		protected override int					action
		{
			get { return 9; }
		}

		public GroupEdit(string name, string icon)
		{
			this.name = name;
			this.icon = icon;
		}

		public override void WriteExternal(IDataOutput output)
		{
			// Name and icon follow the base action fields in this order.
			base.WriteExternal(output);
			output.Write(name);
			output.Write(icon);
		}

		public override bool validatePermissions(ZappyChat chat)
		{
			ZappyGroup group = chat as ZappyGroup;
			return (group != null && group.me.admin);
		}
	}
}
