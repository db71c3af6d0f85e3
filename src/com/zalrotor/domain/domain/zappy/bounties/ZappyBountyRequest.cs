/*
 * Common base for rescue-related requests. It adds nothing to ZappyRequest.
 */
using com.zalrotor.domain.domain.zappy;

namespace com.zalrotor.domain.domain.zappy.bounties
{
	public abstract class ZappyBountyRequest : ZappyRequest
	{
		protected ZappyBountyRequest() : base ()
		{
			
		}
	}
}
