/*
 * Abstract holder of the player's money stats; the newest instance becomes ME. It applies server
 * stats by storing money and handing flags to FlagsController, and collects sources: money sources
 * are checked, marked collected and passed to the subclass's add, while flag sources produce and
 * then consume through FlagsController.
 */
#define LOG

using com.zalrotor.airong.error;
using com.zalrotor.airong.utils;
using Debug = UnityEngine.Debug;

namespace com.zalrotor.domain.domain.stats
{
    public abstract class MainStats
    {
        public static MainStats ME;

        protected StatsMoney monew;

        protected MainStats()
        {
            ME = this;
        }

        public virtual StatsMoney money
        {
            get => monew;
            protected set => monew = value;
        }

        public bool inited
        {
            // False until setStats supplies money.
            get => money != null;
        }

        public override string ToString()
        {
            return money?.ToString() ?? "null";
        }

        protected abstract void add(StatsMoneySource money);

        public void dump()
        {
            Utils.log(money);
            FlagsController.ME.dump();
            IFlagsController.ME.dump();
            SFlagsController.ME.dump();
        }

        public void setStats(StatsMoney money, StatsFlags flags)
        {
            this.money = money;
            FlagsController.ME.setFlags(flags);
        }

        public void setStats(Stats stats)
        {
            setStats(stats.money, stats.flags);
        }

        private const bool LOG = false;

        public virtual void collect(StatsMoneySource money)
        {
            if (money == null)
                throw new ZalrotorException();

            // An action id of 0 is rejected, so a source tagged with StatsActions.DEFAULT cannot
            // be collected.
            if (money.action == null || money.action.id == 0)
            {
                Utils.log("money: "+money);
                throw new ZalrotorException("action is invalid");
            }

            if (money.collected)
            {
                Utils.log("money: "+money);
                throw new ZalrotorException("collected " + money.GetType().Name);
            }

            // Marked before the nil check, so a nil source is spent too and a second collect of it
            // throws.
            money.collected = true;
            if (money.nil)
                return;

            add(money);
        }

        public void collect(FlagsSource source)
        {
            if (source == null)
                throw new ZalrotorException();

            // Produces run before consumes, so a flag listed in both ends up absent.
            if (source.produces != null)
                foreach (var flag in source.produces)
                    FlagsController.ME.produce(flag);

            if (source.consumes != null)
                foreach (var flag in source.consumes)
                    FlagsController.ME.consume(flag);
        }
    }
}
