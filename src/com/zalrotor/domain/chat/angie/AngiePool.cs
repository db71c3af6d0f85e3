/*
 * Poll request that writes a counter after its tail.
 */
using ucss.amf;

namespace com.zalrotor.domain.chat.angie
{
    public class AngiePool : AngieRequest
    {
        /// <summary>
        /// Shared by every instance, so the values sent run 0, 1, 2 and so on across all polls.
        /// </summary>
        private static int pingCount = 0;

        public override void WriteExternal(IDataOutput output) {
            base.WriteExternal(output);
            output.WriteInt(pingCount++);
        }
    }
}
