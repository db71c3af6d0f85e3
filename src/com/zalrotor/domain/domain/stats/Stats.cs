/*
 * Full stats snapshot exchanged with the server as money, hash and flags, read and written in that
 * fixed order; on receipt it replaces MainStats.ME's money and the FlagsController flag set.
 */
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.remoting;
using ucss.amf;

namespace com.zalrotor.domain.domain.stats
{
    public class Stats: ZRequestRemoteCommand<Stats>
    {
        public StatsMoney money;
        public StatsHash hash = new StatsHash();
        public StatsFlags flags = new StatsFlags();

        public override void ReadExternal(IDataInput input)
        {
            money = input.Read<StatsMoney>();
            hash = input.Read<StatsHash>();
            flags = input.Read<StatsFlags>();
        }

        public override void WriteExternal(IDataOutput output)
        {
            output.Write(money);
            output.Write(hash);
            output.Write(flags);
        }

        public override string ToString() => "Stats["+money+","+flags+"]";

        /// <summary>
        /// Needs a MainStats subclass instance to exist already, since ME is assigned only in its
        /// constructor.
        /// </summary>
        protected override void execute(Stats stats)
        {
            MainStats.ME.setStats(stats);
        }
    }
}
