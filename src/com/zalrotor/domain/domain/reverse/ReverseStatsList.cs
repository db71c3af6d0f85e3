/*
 * A list of reverse entries from the server; ToString prints each entry.
 */
using com.zalrotor.airong.ds;
using com.zalrotor.domain.domain.remoting;

namespace com.zalrotor.domain.domain.reverse
{
	public class ReverseStatsList : ListReplyDto<ReverseStats>
	{
		public override string ToString() => $"ReverseStatsList[{ListUtils.toString(list)}]";
	}
}
