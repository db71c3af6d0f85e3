/*
 * Non-primary screen that passes its id and int props to the base.
 */
namespace com.zalrotor.domain.navigation
{
    public class SecondaryScreen : NonPrimaryScreen
    {
        public SecondaryScreen(string id, params int[] props) : base(id, props) {
        }
    }
}
