/*
 * Factory the domain layer asks for its services: navigation, dumping, locale, stats, HUD, login,
 * platform, delivery-problem handling, dictionary, ads and chat data. It also builds the hello
 * message from the sign-up, associate-credential and replace arguments. It supplies a screen id
 * and payment payload, says whether stats diffs are dispatched, and collects reverse stats money.
 */
using com.zalrotor.airong.utils.services;
using com.zalrotor.domain.controllers;
using com.zalrotor.domain.domain.ads;
using com.zalrotor.domain.domain.dictio;
using com.zalrotor.domain.domain.i18n;
using com.zalrotor.domain.domain.maskavo;
using com.zalrotor.domain.domain.stats;
using com.zalrotor.domain.navigation;
using com.zalrotor.domain.platforms;
using com.zalrotor.domain.remoting;

namespace com.zalrotor.domain.domain.main
{
    public interface DomainFactory
	{
		NavigatorServices createNavigationServices();
		Dumper createDumper();
		LocaleManager createLocaleManager();
		MainStats createMainStats();
		HudServices createHudServices();
		LoginDataSource createLoginDataSource();
		PlatformCom createPlatformCom();
		DeliverProblemHandler createDeliverProblemHandler();
		StaticDictio createStaticDictio();
		AdsEngine createAdEngine();
		ChatDataSource createChatDataSource();

		//hello
		MHello createHello( bool signup, AssociateCredential associate, bool isReplace );
		string getScreenId();
		string getMobPaymentEnginePayload();

		bool shouldDispatchStatsDiffs { get; }

		void collectReverseStatsMoney( StatsMoney money );
	}
}
