/*
 * One operation run with a Dto as its input.
 */
namespace com.zalrotor.domain.domain.remoting
{
    public interface RemoteCommand
	{
		void execute( Dto dto );
	}
}
