/*
 * Server notice naming a reverse entry that has been committed; the controller removes the equal
 * entry from its pending set.
 */
using com.zalrotor.domain.domain.remoting;

namespace com.zalrotor.domain.domain.reverse
{
	public class ReverseStatsCommitted : ReplyDto
	{
		internal ReverseStats rstats;

		public override string ToString() => $"ReverseStatsCommitted[{rstats}]";
		public override void ReadExternal(ucss.amf.IDataInput input)
		{
			rstats = input.Read<ReverseStats>();
		}
	}
}
