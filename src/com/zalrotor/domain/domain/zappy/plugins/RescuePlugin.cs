/*
 * Plugin entry carrying a single integer priority read from the stream.
 */
using ucss.amf;

namespace com.zalrotor.domain.domain.zappy.plugins
{
	public class RescuePlugin : ZappyPlugin
	{
		public int			priority
		{
			get; private set;
		}

		public override void ReadExternal(IDataInput input)
		{
			priority = input.ReadInt();
		}
	}
}
