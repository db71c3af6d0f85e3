/*
 * Read notice sent with the chat user's pid.
 */
namespace com.zalrotor.domain.chat.angie
{
    public class AngieReadNotification : AngiePostableModerator
    {
        public AngieReadNotification(int pid = default) : base(pid) {
        }
    }

}
