/*
 * Exposes the integer flags a source produces and consumes.
 */
namespace com.zalrotor.domain.domain.stats
{
    public interface FlagsSource
	{
		int[] produces { get; }
		int[] consumes { get; }
	}
}
