/*
 * Casts the received Dto to R and forwards it; a mismatched type throws InvalidCastException.
 */
namespace com.zalrotor.domain.domain.remoting
{
	public abstract class XRemoteCommand<R> : RemoteCommand where R: ReplyDto
	{		
		protected abstract void execute(R r);
		
		public void execute(Dto dto)
		{
			execute((R)dto);
		}
	}
}
