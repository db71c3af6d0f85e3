/*
 * Reads and discards a leading string, so subclasses call the base first to stay aligned with the
 * stream.
 */
using ucss.amf;
using com.zalrotor.domain.domain.remoting;

namespace com.zalrotor.domain.chat.angie
{
    public class AngieReply : ReplyDto
    {
        public override void ReadExternal(IDataInput input) => input.Read<string>();
    }
}
