/*
 * Callback that receives a method name, a success flag and an answer string.
 */
namespace com.zalrotor.domain.platforms
{
    public interface NativeListener
    {
        void onReply(string methodName, bool success, string answer);
    }
}
