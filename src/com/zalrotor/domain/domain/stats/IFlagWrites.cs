/*
 * Batch of integer flag writes keyed by flag number, so a later write replaces an earlier one:
 * setting flag 7 to 1 and then 4 within one window sends only 4.
 */
using System.Collections.Generic;
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace com.zalrotor.domain.domain.stats
{
    public class IFlagWrites : RequestDto
    {
        private readonly Dictionary<int, IFlagWrite> hash = new Dictionary<int, IFlagWrite>();

        public void push(IFlagWrite write)
        {
            hash[write.flag] = write;
        }

        public override void WriteExternal(IDataOutput output)
        {
            output.WriteList(hash.Values);
        }
    }
}
