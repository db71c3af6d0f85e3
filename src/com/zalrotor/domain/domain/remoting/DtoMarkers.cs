/*
 * Marks how a Dto is sent: not logged, queued until the player is welcomed, tolerated when it
 * fails, or queueable.
 */
namespace com.zalrotor.domain.domain.remoting
{
    public interface LogIgnore { }

    public interface CheckPidNullDto { }

    public interface TolerableDto { }

    public interface QueueableDto { }
}
