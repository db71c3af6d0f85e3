/*
 * Request message telling the server no ad is available, with an optional payload.
 */
using com.zalrotor.domain.domain.remoting;

namespace com.zalrotor.domain.domain.ads.dto {
    public class AdUnavailable : RequestDto {

        public AdUnavailable(string payload = null) : base(payload) { }
    }


}
