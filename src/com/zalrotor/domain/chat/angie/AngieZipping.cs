/*
 * Request that closes a chat with a rating. The tail is set to JSON holding the pid just before
 * the base writes it, and the rating follows.
 */
using ucss.amf;
using UnityEngine;

namespace com.zalrotor.domain.chat.angie
{
    public class AngieZipping : AngieRequest
    {
        private readonly int rating;
        private readonly int pid;

        public AngieZipping(int rating = default, int pid = default) {
            this.rating = rating;
            this.pid = pid;
        }

        public override void WriteExternal(IDataOutput output) {
            // Must be set before the base call, because the base writes the tail first.
            tail = JsonUtility.ToJson(new ZippingTail(pid));
            base.WriteExternal(output);
            output.WriteInt(rating);
        }
    }
}
