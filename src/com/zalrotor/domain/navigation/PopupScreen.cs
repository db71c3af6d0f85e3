/*
 * NonPrimaryScreen subtype that NavigatorServices routes to the popup slot and its queue.
 */
namespace com.zalrotor.domain.navigation
{
	public class PopupScreen : NonPrimaryScreen
	{
		public PopupScreen(string id, params int[] props) : base(id, props) { }
 	}
}
