/*
 * Handles a remote Blocked command by passing the received object straight to the HUD's blocked
 * notice.
 */
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.remoting;

namespace com.zalrotor.domain.domain.maskavo{
	
	public class Blocked : ZRemoteCommand<Blocked>{
		protected override void execute (Blocked blocked)
		{
			DomainContext.ME.hudServices.notifyBlocked(blocked);
		}
		
	}
}
