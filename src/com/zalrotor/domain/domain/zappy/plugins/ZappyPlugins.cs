/*
 * Per-member plugin list read from the stream, whose entries are ZappyPlugin subclasses such as
 * the birthday and rescue entries.
 */
using System.Collections.Generic;
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace com.zalrotor.domain.domain.zappy.plugins
{
	public abstract class ZappyPlugin : ReplyDto
	{
		protected ZappyPlugin()
		{ }
	}

	public class ZappyPlugins : ReplyDto
	{
		public List<ZappyPlugin>			plugins
		{
			get; private set;
		}

		public override void ReadExternal(IDataInput input)
		{
			// ZappyMember reads this list right after its user.
			plugins = input.ReadList<ZappyPlugin>();
		}
	}
}
