/*
 * Shared handles for two integer flags, numbers 101 and 102.
 */
namespace com.zalrotor.domain.domain.stats
{
    public class IFlagInventory
    {
        public static readonly IFlag PROFL_EDIT_TIMEOUT = new IFlag(101);
        public static readonly IFlag RATE_APP = new IFlag(102);
    }
}
