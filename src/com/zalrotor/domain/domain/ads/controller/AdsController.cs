/*
 * Tracks whether a rewarded ad can be shown and relays ad events to the server and to the services
 * layer. An availability report updates the flag. When it is false, the report also sends an
 * AdUnavailable message and, unless the payload is the GDPR denial marker, asks for a new ad five
 * minutes later. A view sends an AdView with the last AdInfo's payout and waits for an AdInfo
 * reply, which execute stores and forwards along with the current availability.
 */
using System;
using com.zalrotor.airong.error;
using com.zalrotor.airong.threads;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.ads.dto;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.remoting;

namespace com.zalrotor.domain.domain.ads.controller {
    public class AdsController : RemoteCommandRegister {
        public static readonly AdsController ME = new AdsController();
        private const bool LOG = false;
        public const string GDPR_DENIED = "GDPR_Denied";

        private bool adAvailable;

        private AdsController() { }

        public override Type[] getRegistrees() { return new Type[] { typeof(AdInfo) }; }

        public override void initiate() => requestAd();

        private void requestAd() { services.requestAd(); }

        public void notifyAdAvailability(bool adAvailable, string payload) {
            Utils.print("ad available " + adAvailable.ToString());
            this.adAvailable = adAvailable;
            if(!adAvailable) {
                LoginDataSource.ME.send(new AdUnavailable(payload));
                // 5 * 60 * 1000 = 300000 ms. String != compares values, so only the exact
                // GDPR_Denied text stops the retry.
                if(payload != GDPR_DENIED) SimpleTimer.once(5 * 60 * 1000, requestAd);
            }
            services.notifyAdViewAvailable(canView, info);

        }

        public void notifyView(string payload = null) {
            RequestReplyController.ME.waitReply(typeof(AdInfo));
            // info must already hold an AdInfo from execute; otherwise reading payout throws.
            LoginDataSource.ME.send(new AdView(payload, info.payout));
        }

        public AdInfo info { get; private set; }
        public bool canView { get => adAvailable; }

        public override void execute(Dto dto) {
            if(dto is AdInfo) {
                info = (AdInfo)dto;
                services.notifyAdViewAvailable(canView, (AdInfo)dto);
            } else {
                throw new ZalrotorException();
            }
        }
    }
}
