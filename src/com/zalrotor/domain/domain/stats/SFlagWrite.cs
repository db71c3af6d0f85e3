/*
 * One text flag write, sent as the flag number followed by its string; the defaults are 0 and
 * null.
 */
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace com.zalrotor.domain.domain.stats
{
    public class SFlagWrite : RequestDto
    {
        public readonly int flag;
        public readonly string value;


        public SFlagWrite(int flag = 0, string value = null) : base()
        {
            this.flag = flag;
            this.value = value;
        }

        public override void WriteExternal(IDataOutput output)
        {
            output.WriteInt(flag);
            output.Write(value);
        }
    }
}
