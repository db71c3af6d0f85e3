/*
 * Serialized to JSON by AngieZipping as the tail carrying pid.
 */
namespace com.zalrotor.domain.chat.angie
{
    public class ZippingTail
    {
        public int pid;

        public ZippingTail(int pid) {
            this.pid = pid;
        }
    }
}
