/*
 * Three command bases that are themselves deserializable reply types; each casts the received Dto
 * to its type parameter and forwards it to the typed execute, so a mismatched type throws
 * InvalidCastException.
 */
namespace com.zalrotor.domain.domain.remoting
{
	public abstract class ZListRemoteCommand<R, T> : ListReplyDto<T>, RemoteCommand where R : ReplyDto where T : ReplyDto
	{		
		protected abstract void execute(R r);
		
		public void execute(Dto dto)
		{
			execute((R)dto);
		}
	}
	
	public abstract class ZRequestRemoteCommand<R>: RequestReplyDto, RemoteCommand where R : RequestReplyDto
	{
		protected abstract void execute(R r);
		
		public void execute(Dto dto)
		{
			execute((R)dto);
		}
	}
	
	public abstract class ZRemoteCommand<R> : ReplyDto, RemoteCommand where R : ReplyDto
	{
		protected abstract void execute(R r);
		
		public void execute(Dto dto)
		{
			execute((R)dto);
		}
	}
}
