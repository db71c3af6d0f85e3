/*
 * Sends the player's chat settings with action code 15. Chained withProp calls fill the prop map,
 * which is the only part of ZappyProps written.
 */
using ucss.amf;

namespace com.zalrotor.domain.domain.zappy.actions
{
	public class PropsUpdate : ZappyAction
	{
		public readonly ZappyProps				props = new ZappyProps();

		protected override int					action
		{
			get { return 15; }
		}

		public PropsUpdate withProp(ZappyProps.Prop prop, int value)
		{
			props.withProp(prop, value);
			return this;
		}

		public override void WriteExternal(IDataOutput output)
		{
			base.WriteExternal(output);
			output.Write(props);
		}
	}
}
