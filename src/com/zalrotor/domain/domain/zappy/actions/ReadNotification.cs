/*
 * Marks a chat as read with action code 1 and no extra fields.
 */
namespace com.zalrotor.domain.domain.zappy.actions
{
	public class ReadNotification : ZappyAction
	{
		protected override int					action
		{
			get { return 1; }
		}
	}
}
