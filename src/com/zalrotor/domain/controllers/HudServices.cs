/*
 * Callbacks from the domain layer to the HUD. They cover network loss and return, blocking,
 * version info, sign-up, welcome with a reload flag, timeouts and credential dispatch and verify
 * replies. They also cover reverse stats, inbox messages, errors, stats refresh, loader show and
 * hide, rating prompts, reply-wait state and ad requests and availability. Besides notifications,
 * the interface acts as a factory for StatsMoney, ZapServices and ZappyServices, and exposes the
 * AngieClientServices used for chat.
 */
using com.zalrotor.domain.chat.angie;
using com.zalrotor.domain.domain.ads.dto;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.maskavo;
using com.zalrotor.domain.domain.reverse;
using com.zalrotor.domain.domain.stats;
using com.zalrotor.domain.domain.zap;
using com.zalrotor.domain.domain.zappy;

namespace com.zalrotor.domain.controllers {
    public interface HudServices {

		void notifyNetworkDown();
		void notifyNetworkUp();

		void notifyBlocked( Blocked blocked );

		void notifyVersionInfo( VersionInfo vinfo );

		void notifySignUp( SignUp signUp );

		void notifyWelcome( MWelcome welcome, bool reload );

		void notifyTimeout( Timeout timeout );

		void notifyCredentialDispatchReply( CredentialDispatchReply dispatchReply );

		void notifyCredentialVerifyReply( CredentialVerifyReply validateReply, bool promptForReplace, bool willReplace );

		void notifyReverseStats( ReverseStats stats );

		void notifyInboxxMessages( InboxxMessages inboxxMessages );

		void notifyError( ErrorDto error );

		void updateStats();

		void addLoader();

		void removeLoader();

		StatsMoney createStatsMoney();

		ZapServices createZapServices();

		ZappyServices createZappyServices();

		void notifyAskRate();

		void notifyPromptRate();

		void notifyWaitingForReply();

		void notifyReplyCleared();

		void triggerRatingPopup();

		void requestAd();

		void notifyAdViewAvailable( bool available, AdInfo info );

		AngieClientServices getAngieClientServices();
	}
}
