/*
 * Int-to-int table serialized as a whole through the ucss.amf dictionary helpers; ReadExternal
 * replaces the table rather than merging into it.
 */
using System.Collections.Generic;
using ucss.amf;
using com.zalrotor.domain.domain.remoting;

namespace com.zalrotor.domain.domain.stats
{
	public class StatsHash : RequestReplyDto
	{		
		private Dictionary<int, int> table = new Dictionary<int, int>();

		public override void ReadExternal(IDataInput input)
		{
			table = input.ReadDictionaryInt2();
		}

		public override void WriteExternal(IDataOutput output)
		{
			output.WriteDictionaryInt2(table);
		}

		public override string ToString() => $"StatsHash[{table}]";
	}
}
