/*
 * A value that can be multiplied by a double, returning a Multipliable.
 */
namespace com.zalrotor.domain.domain.stats
{
    public interface Multipliable
	{
		Multipliable multiply( double m );
	}
}
