/*
 * One integer flag write, sent as two ints: the flag number, then its new value; the defaults give
 * flag 0 with value 0.
 */
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace com.zalrotor.domain.domain.stats
{
    public class IFlagWrite : RequestDto
    {
        public readonly int flag;
        public readonly int value;


        public IFlagWrite(int flag = 0, int value = 0)
        {
            this.flag = flag;
            this.value = value;
        }

        public override void WriteExternal(IDataOutput output)
        {
            output.WriteInt(flag);
            output.WriteInt(value);
        }
    }
}
