/*
 * Reply message that reads a millisecond value and then a payout. It reports the ad as viewable
 * once that value minus the current clock reading is zero or less: 1000 against a clock of 1500
 * gives -500, so canView is true.
 */
using com.zalrotor.airong.utils.services;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.domain.stats;
using ucss.amf;

namespace com.zalrotor.domain.domain.ads.dto {
    public class AdInfo : ReplyDto {
        private long millisToNextVieww;
        private long millisToNextView => millisToNextVieww - clock.millis;
        public bool canView => millisToNextView <= 0;
        public StatsMoney payout { get; private set; }

        public override void ReadExternal(IDataInput input) {
            millisToNextVieww = input.ReadLong();
            payout = input.Read<StatsMoney>();
        }

        readonly Clock clock = new Clock();
    }


}
