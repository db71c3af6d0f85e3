/*
 * A stats money item with an action, nil marker, collected flag and clone.
 */
namespace com.zalrotor.domain.domain.stats
{
    public interface StatsMoneySource
	{
		StatsAction action { get; set; }
		bool nil { get; }
		StatsMoneySource withAction( StatsAction action );
		bool collected { get; set; }
		StatsMoneySource clone();
	}
}
