/*
 * Request that writes an int pid after the tail; used as a base for notices tied to one chat user.
 */
using ucss.amf;

namespace com.zalrotor.domain.chat.angie
{
    public class AngiePostableModerator : AngieRequest
    {
        private readonly int  pid;

        public AngiePostableModerator(int pid) {
            this.pid = pid;
        }

        public override void WriteExternal(IDataOutput output) {
            base.WriteExternal(output);
            output.WriteInt(pid);
        }
    }
}
