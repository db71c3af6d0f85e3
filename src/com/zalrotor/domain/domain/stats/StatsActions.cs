/*
 * Predefined stats actions, each registered under a fixed id as the static fields initialize;
 * DEFAULT takes id 0, which MainStats.collect rejects.
 */
namespace com.zalrotor.domain.domain.stats
{
    public abstract class StatsActions
    {
        // DEFAULT
        public static readonly StatsAction DEFAULT = new StatsAction(0);
        public static readonly StatsAction PAGE_LIKE = new StatsAction(20);

        // CORE
        public static readonly StatsAction ADMIN_GIFT = new StatsAction(1002);
        public static readonly StatsAction ROLLBACK = new StatsAction(1003);
        public static readonly StatsAction PURCHASE = new StatsAction(1004);
        public static readonly StatsAction PAYMENT_PROMO = new StatsAction(1010);

        public static readonly StatsAction INVITE = new StatsAction(1028);
        public static readonly StatsAction INVITE_FB = new StatsAction(1048);
        public static readonly StatsAction LUCKY_SPIN = new StatsAction(1039);
        public static readonly StatsAction CUSTOM_PAYMENT = new StatsAction(1041);
        public static readonly StatsAction PAYMENT_LIMITED_PROMO = new StatsAction(1042);

        // OTHER
        public static readonly StatsAction AD = new StatsAction(3004);

        /// <summary>
        /// Runs the field initializers, so that the actions above are registered before Get creates
        /// any; one of them throws if Get already created an action with the same id.
        /// </summary>
        public static void init()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(StatsActions).TypeHandle);
        }
    }
}
