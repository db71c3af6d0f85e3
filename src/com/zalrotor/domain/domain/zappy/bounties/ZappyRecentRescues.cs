/*
 * Reply listing the pids of recently rescued players, read as a plain integer list.
 */
using System.Collections.Generic;
using com.zalrotor.airong.utils;
using ucss.amf;

namespace com.zalrotor.domain.domain.zappy.bounties
{
	public class ZappyRecentRescues : ZappyReply
	{
		public List<int>			rescuedPids
		{
			get; private set;
		}

		public override void ReadExternal(IDataInput input)
		{
			rescuedPids = input.ReadListInt();
		}
	}
}
