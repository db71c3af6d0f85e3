/*
 * Ordered list of money diffs sent as one list; unlike IFlagWrites nothing is merged, so every
 * diff added before the timer fires is sent.
 */
using System.Collections.Generic;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.remoting;
using ucss.amf;

namespace com.zalrotor.domain.domain.stats
{
    public class StatsDiffsBatch : RequestDto
    {
        
        private readonly List<StatsDiffs> list = new List<StatsDiffs>();

        public void Add(StatsDiffs diffs)
        {
            list.Add(diffs);
        }

        public override void WriteExternal(IDataOutput output)
        {
            output.WriteList(list);
        }
        
        public override string ToString() => "StatsDiffsBatch["+list.Count+"]";
    }
}
