/*
 * Request message reporting that an ad was viewed, carrying the payload and the payout credited
 * for it.
 */
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.domain.stats;

namespace com.zalrotor.domain.domain.ads.dto {
    public class AdView : RequestDto {
        public AdView(string payload = null, StatsMoney payout = null) : base(payload, payout) { }
    }
}
