/*
 * Request sent by the controller's reload to fetch the whole chat.
 */
namespace com.zalrotor.domain.chat.angie
{
    public class AngieLoadPlayer : AngieLoad
    {
    }
}
