/*
 * Request with no fields of its own; only the inherited tail is written.
 */
namespace com.zalrotor.domain.chat.angie
{
    public class AngieLoad : AngieRequest
    {
    }
}
