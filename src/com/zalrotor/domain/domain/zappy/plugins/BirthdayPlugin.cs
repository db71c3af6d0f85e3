/*
 * Plugin entry holding a birthday as month and day integers, read in that order.
 */
using ucss.amf;

namespace com.zalrotor.domain.domain.zappy.plugins
{
	public class BirthdayPlugin : ZappyPlugin
	{
		public int			month
		{
			get; private set;
		}

		public int 			day
		{
			get; private set;
		}

		public override void ReadExternal(IDataInput input)
		{
			month = input.ReadInt();
			day = input.ReadInt();
		}
	}
}
