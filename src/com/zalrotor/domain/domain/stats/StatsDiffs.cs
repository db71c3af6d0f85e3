/*
 * Pairs local and remote money stats for one change and writes them with a single batch call;
 * either may be left null. Dispatcher.pushStatsDiffs queues these into a StatsDiffsBatch.
 */
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.remoting;
using ucss.amf;

namespace com.zalrotor.domain.domain.stats
{
    public class StatsDiffs : RequestDto
    {

        public readonly StatsMoney money;
        public readonly StatsMoney remoteMoney;

        public override string ToString() => "StatsDiffs["+money+","+remoteMoney+"]";

        public StatsDiffs(StatsMoney money = null, StatsMoney remoteMoney = null) : base()
        {
            this.money = money;
            this.remoteMoney = remoteMoney;
        }

        public override void WriteExternal(IDataOutput output)
        {
            output.WriteBatch(money, remoteMoney);
        }
    }
}
