/*
 * Shared handles for two on/off flags, numbers 206 and 207.
 */
namespace com.zalrotor.domain.domain.stats
{
    public class FlagInventory
    {
        public static readonly Flag CAN_CHANGE_PROFL_NAME = new Flag(206);
        public static readonly Flag RATING_PUSH = new Flag(207);
    }
}
