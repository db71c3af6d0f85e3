/*
 * Base request whose tail string is written before any subclass field; it is null unless a
 * subclass sets it.
 */
using ucss.amf;
using com.zalrotor.domain.domain.remoting;

namespace com.zalrotor.domain.chat.angie
{
    public class AngieRequest : RequestDto
    {
        protected string tail { get; set; }
     
        public override void WriteExternal(IDataOutput output) => output.Write(tail);
    }
}
