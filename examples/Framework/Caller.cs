// The framework's caller, as a game of the maker's would write it: its profile, its factory and the
// services that the framework asks for, each the plainest that the framework allows. Caller.start()
// registers the remote classes and commands, starts the framework and the network.
using System;
using System.Collections;
using System.Linq;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.asset;
using com.zalrotor.airong.utils.services;
using com.zalrotor.domain.controllers;
using com.zalrotor.domain.chat.angie;
using com.zalrotor.domain.domain.ads;
using com.zalrotor.domain.domain.ads.controller;
using com.zalrotor.domain.domain.ads.dto;
using com.zalrotor.domain.domain.dictio;
using com.zalrotor.domain.domain.dumper;
using com.zalrotor.domain.domain.i18n;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.maskavo;
using com.zalrotor.domain.domain.profl;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.domain.reverse;
using com.zalrotor.domain.domain.stats;
using com.zalrotor.domain.domain.zap;
using com.zalrotor.domain.domain.zappy;
using com.zalrotor.domain.navigation;
using com.zalrotor.domain.platforms;
using com.zalrotor.domain.profiles;
using com.zalrotor.domain.remoting;
using ucss;
using ucss.amf;
using UnityEngine;

namespace com.example
{
    /// <summary>
    /// Gathers the caller's one-time start-up. The order of the steps in start is the order in
    /// which the framework is handed the caller's parts. The network is started last, after every
    /// class, alias, service and command is in place.
    /// </summary>
    public static class Caller
    {
        /// <summary>What the caller does once, at its start.</summary>
        public static void start()
        {
            StatsActions.init();
            // The new profile is not stored here. The factory and ExampleAds read the profile
            // through BaseProfile.ME, and they are created only after this line.
            new ExampleProfile();
            new ExampleVersions();
            // The "hid" property gets the same value as the profile's uniqueId: the FRAMEWORK_HID
            // setting, or "example-device" when it is unset.
            Utils.PROPS["hid"] = ExampleProfile.hardwareId;
            RemoteClassRegistry.Register();
            // Each alias is tied to an instance of one of the caller's own classes: "xm" to money,
            // "xu" to user and "xp" to player. The calls chain because RegisterAlias returns an
            // object on which it can be called again.
            UCSS.Instance.RegisterAlias("xm", new ExampleMoney()).RegisterAlias("xu", new ExampleUser()).RegisterAlias("xp", new ExamplePlayer());
            // From here on, the framework gets the caller's services by calling the factory's
            // create methods.
            DomainContext.ME.initiate(new ExampleFactory());
            // Any availability that the ad engine reports is forwarded to AdsController. With
            // ExampleAds, every RequestRewardBasedVideo ends here with isAvailable false and the
            // message "none".
            AdsEngine.ME.VIDEO_AVAILABLE_CALLBACK += (sender, e) => AdsController.ME.notifyAdAvailability(e.isAvailable, e.message);
            RemoteCommands.ME.registerCommands();
            // ExamplePlayer and InboxxMessages are registered on top of the framework's own
            // commands, after registerCommands has run.
            RemoteCommands.ME.register(typeof(ExamplePlayer)).register(typeof(InboxxMessages));
            // Started last, so the first replies from the gateway find every class, alias, service
            // and command already registered.
            NetworkController.ME.initiate();
        }
    }

    /// <summary>The build: the gateway's address (FRAMEWORK_GATEWAY) and the device's id (FRAMEWORK_HID) are settings.</summary>
    public class ExampleProfile : BaseProfile
    {
        /// <summary>
        /// Read from the environment on every access, so a change to FRAMEWORK_HID shows up at the
        /// next read. It is also the profile's uniqueId and the "hid" property.
        /// </summary>
        public static string hardwareId => Environment.GetEnvironmentVariable("FRAMEWORK_HID") ?? "example-device";

        /// <summary>
        /// Fixed to Android whatever the device is. ExampleAds passes this value to its base.
        /// </summary>
        public override Platform platform => Platform.ANDROID;
        public override string platformId => "example";
        public override string uniqueId => hardwareId;
        /// <summary>
        /// The base address for the other endpoints. With a gateway G, login goes to G +
        /// "/gateway", chat to G + "/chat" and bundles to G + "/bundles", unless FRAMEWORK_ASSETS
        /// is set.
        /// </summary>
        public override string endpointAddress => Environment.GetEnvironmentVariable("FRAMEWORK_GATEWAY") ?? "http://127.0.0.1:8090";
        /// <summary>Where the bundles are downloaded from: FRAMEWORK_ASSETS, or the gateway's /bundles.</summary>
        public override AssetsSource assetsSource => new AssetsSource { address = Environment.GetEnvironmentVariable("FRAMEWORK_ASSETS") ?? endpointAddress + "/bundles", name = "example" };
    }

    /// <summary>
    /// Each create method returns a new object on every call. The framework uses these methods to
    /// get the caller's services, after start has handed the factory to DomainContext.
    /// </summary>
    public class ExampleFactory : DomainFactory
    {
        public NavigatorServices createNavigationServices() => new ExampleNavigator();
        public Dumper createDumper() => new DefaultDumper();
        public LocaleManager createLocaleManager() => new ExampleLocales();
        public MainStats createMainStats() => new ExampleStats();
        public HudServices createHudServices() => new ExampleHud();
        /// <summary>
        /// The login source is named "login" and sits at the gateway path under the profile's
        /// endpoint. It is built from BaseProfile.ME, so the profile has to exist before this is
        /// called.
        /// </summary>
        public LoginDataSource createLoginDataSource() => new LoginDataSource("login", BaseProfile.ME.endpointAddress + "/gateway");
        public PlatformCom createPlatformCom() => new ExamplePlatform();
        public DeliverProblemHandler createDeliverProblemHandler() => new DeliverProblemHandler();
        public StaticDictio createStaticDictio() => new ExampleDictio();
        public AdsEngine createAdEngine() => new ExampleAds();
        /// <summary>
        /// The chat source that ExampleAngie, ExampleZap and ExampleZappy all return through
        /// ChatDataSource.ME.
        /// </summary>
        public ChatDataSource createChatDataSource() => new ChatDataSource("chat", BaseProfile.ME.endpointAddress + "/chat");

        /// <summary>
        /// Passes the signup, associate and replace choices to the hello message unchanged.
        /// </summary>
        public MHello createHello(bool signup, AssociateCredential associate, bool isReplace) => new MHello(signup, associate, isReplace);
        public string getScreenId() => "example";
        /// <summary>
        /// No payment payload is given: the method returns null.
        /// </summary>
        public string getMobPaymentEnginePayload() => null;
        /// <summary>
        /// True, so stats diffs are dispatched. ExampleStats also pushes a diff for each amount it
        /// adds.
        /// </summary>
        public bool shouldDispatchStatsDiffs => true;
        /// <summary>
        /// Reverse-stats money is collected by calling collect on it.
        /// </summary>
        public void collectReverseStatsMoney(StatsMoney money) => money.collect();
    }

    /// <summary>Prints every call and what it carries.</summary>
    public class ExampleHud : HudServices
    {
        /// <summary>
        /// Joins what it is given with spaces after "hud." and the call's name. For example,
        /// say("notifyTimeout", "pid=7", "secondsToGo=30") logs "hud.notifyTimeout pid=7
        /// secondsToGo=30".
        /// </summary>
        static void say(string call, params object[] what) => Utils.log("hud." + call + " " + string.Join(" ", what));

        public void notifyNetworkDown() => say("notifyNetworkDown");
        public void notifyNetworkUp() => say("notifyNetworkUp");
        public void notifyBlocked(Blocked blocked) => say("notifyBlocked", blocked);
        public void notifyVersionInfo(VersionInfo vinfo) => say("notifyVersionInfo", "supported=" + vinfo.supported, "latest=" + vinfo.latest);
        public void notifySignUp(SignUp signUp) => say("notifySignUp", "newPlayerEnabled=" + signUp.newPlayerEnabled, "identities=" + signUp.goodIdentities.Count);
        /// <summary>
        /// The pid comes from CredentialsServices, not from the welcome message.
        /// </summary>
        public void notifyWelcome(MWelcome welcome, bool reload) => say("notifyWelcome", "pid=" + CredentialsServices.ME.identity.pid, "canReplace=" + welcome.canReplace, "reload=" + reload);
        public void notifyTimeout(Timeout timeout) => say("notifyTimeout", "pid=" + timeout.identity.pid, "secondsToGo=" + timeout.secondsToGo);
        public void notifyCredentialDispatchReply(CredentialDispatchReply dispatchReply) => say("notifyCredentialDispatchReply", dispatchReply);
        public void notifyCredentialVerifyReply(CredentialVerifyReply validateReply, bool promptForReplace, bool willReplace) => say("notifyCredentialVerifyReply", validateReply, "promptForReplace=" + promptForReplace, "willReplace=" + willReplace);
        /// <summary>
        /// Holds the last reverse stats reported. It stays null until notifyReverseStats is first
        /// called.
        /// </summary>
        public ReverseStats reverse { get; private set; }
        /// <summary>
        /// The assignment runs inside the call, so the stats are stored and then logged in one
        /// step.
        /// </summary>
        public void notifyReverseStats(ReverseStats stats) => say("notifyReverseStats", reverse = stats);
        public void notifyInboxxMessages(InboxxMessages inboxxMessages) => say("notifyInboxxMessages", inboxxMessages);
        public void notifyError(ErrorDto error) => say("notifyError", error.message);
        public void updateStats() => say("updateStats");
        public void addLoader() => say("addLoader");
        public void removeLoader() => say("removeLoader");
        /// <summary>
        /// Money of the same class that start registered under the "xm" alias.
        /// </summary>
        public StatsMoney createStatsMoney() => new ExampleMoney();
        public ZapServices createZapServices() => new ExampleZap();
        public ZappyServices createZappyServices() => new ExampleZappy();
        public void notifyAskRate() => say("notifyAskRate");
        public void notifyPromptRate() => say("notifyPromptRate");
        public void notifyWaitingForReply() => say("notifyWaitingForReply");
        public void notifyReplyCleared() => say("notifyReplyCleared");
        public void triggerRatingPopup() => say("triggerRatingPopup");
        /// <summary>
        /// After logging, asks the ad engine for a video. With ExampleAds, that request answers at
        /// once through VIDEO_AVAILABLE_CALLBACK with no video.
        /// </summary>
        public void requestAd()
        {
            say("requestAd");
            AdsEngine.ME.RequestRewardBasedVideo();
        }
        public void notifyAdViewAvailable(bool available, AdInfo info) => say("notifyAdViewAvailable", available, info);
        /// <summary>
        /// Returns the one ExampleAngie held by this HUD, so every call gets the same instance.
        /// </summary>
        public AngieClientServices getAngieClientServices() => angie;
        readonly ExampleAngie angie = new ExampleAngie();
    }

    /// <summary>The support chat: active, and every notice printed.</summary>
    public class ExampleAngie : AngieClientServices
    {
        /// <summary>
        /// The support chat is always switched on.
        /// </summary>
        public bool shouldActivateAngie() => true;
        public void notifyAngieChat(AngieChat chat) => Utils.log("angie.notifyAngieChat messages=" + chat.messages.Count);
        public void notifyAngiePostStatus(int receipt, bool delivered) => Utils.log("angie.notifyAngiePostStatus " + receipt + " delivered=" + delivered);
        public void notifyAngieMetaMessage(AngieChat chat, AngieMetaMessage metaMessage) => Utils.log("angie.notifyAngieMetaMessage " + metaMessage.textt);
        public void notifyAngieMessage(AngieChat chat, AngieMessage message) => Utils.log("angie.notifyAngieMessage " + message.textt);
        public void notifyAvailabilityStatusChange(bool available) => Utils.log("angie.notifyAvailabilityStatusChange " + available);
        public RemoteDataSource getChatRemoteDataSource() => ChatDataSource.ME;
    }

    public class ExampleZap : ZapServices
    {
        public RemoteDataSource getRemoteDataSource() => ChatDataSource.ME;
    }

    /// <summary>The social chat: every notice printed.</summary>
    public class ExampleZappy : ZappyServices
    {
        public RemoteDataSource getRemoteDataSource() => ChatDataSource.ME;
        /// <summary>
        /// Prints the chat ids joined by commas, with no spaces.
        /// </summary>
        public void notifyChats(ZappyChats chats) => Utils.log("zappy.notifyChats " + string.Join(",", chats.chats.Select(c => c.chatId)));
        public void notifyChat(ZappyChat chat) => Utils.log("zappy.notifyChat " + chat.chatId + " messages=" + chat.messages.Count);
        public void displayNotification(ZappyMessage message) => Utils.log("zappy.displayNotification " + message.sender.name + ": " + message.text);
    }

    /// <summary>
    /// Shows the screens through the scene's ExampleNavigatorView: a primary with its loader, then
    /// secondaries and popups, each once the bundles that are downloading have come.
    /// </summary>
    public class ExampleNavigator : NavigatorServices
    {
        /// <summary>
        /// Set by the framework while bundles download. show and tryReleaseLoad both wait on it.
        /// </summary>
        public override bool downloadingBundles { get; set; }
        /// <summary>
        /// Looked up in the scene every time it is read, so it follows whichever view is present.
        /// It is null when the scene has none, and reload and the two release methods pass over
        /// that case with ?.
        /// </summary>
        static ExampleNavigatorView view => UnityEngine.Object.FindObjectOfType<ExampleNavigatorView>();

        public override void reload()
        {
            Utils.log("navigator.reload");
            view?.releaseAll();
        }

        /// <summary>
        /// The primary is stored before its loader is triggered, so the loader is set up while
        /// Primary already names its screen.
        /// </summary>
        public override void load(PrimaryScreen primary)
        {
            Primary = primary;
            triggerLoad(primary.Loader);
            Utils.log("navigator.load " + primary.id);
        }

        /// <summary>
        /// The view builds the loader's object, and the controller it returns is set on the loader
        /// screen. This lets the loader report progress through ExampleLoader.
        /// </summary>
        public override void triggerLoad(LoaderScreen load)
        {
            Loader = load;
            load.Controller = view.triggerLoader(load);
        }

        /// <summary>
        /// Clearing Loader after the view releases it keeps tryReleaseLoad from releasing the same
        /// loader again.
        /// </summary>
        public override void releaseLoad()
        {
            view.releaseLoader();
            Loader = null;
        }

        /// <summary>
        /// Releases only when a loader is up and no bundles are downloading. Otherwise the loader
        /// stays until a later call finds both true.
        /// </summary>
        public override void tryReleaseLoad()
        {
            if (Loader != null && !downloadingBundles) releaseLoad();
        }

        /// <summary>
        /// The navigator is not a component, so the view runs the coroutine. The screen therefore
        /// waits on the view's frames.
        /// </summary>
        protected override void triggerIntern(Invocation invocation) => view.StartCoroutine(show(invocation));

        /// <summary>
        /// Holds the screen back until downloadingBundles is false, then has the view build it.
        /// </summary>
        IEnumerator show(Invocation invocation)
        {
            yield return new WaitWhile(() => downloadingBundles);
            view.trigger(invocation);
        }

        protected override void releaseInternSecondary() => view?.releaseSecondary();
        protected override void releaseInternPopup() => view?.releasePopup();
    }

    /// <summary>The caller's bundles, downloaded and all loaded at once.</summary>
    public class ExampleAssets : FastAccessAssetController
    {
        /// <summary>
        /// False: these bundles are downloaded rather than read from streaming assets.
        /// </summary>
        protected override bool isStreamingAsset => false;
    }

    /// <summary>The caller's bundles shipped with the app, read as they are asked for.</summary>
    public class ExampleLocalAssets : OnDemandAssetController
    {
        /// <summary>
        /// True: these bundles are read from streaming assets as each one is asked for.
        /// </summary>
        protected override bool isStreamingAsset => true;
    }

    /// <summary>The caller's share of a screenshot.</summary>
    public class ExampleShare : ShareController<ExampleShare> { }

    /// <summary>A secondary screen of the caller's: it keeps what it was handed.</summary>
    public class ExampleScreen : SecondaryScreenController
    {
        public Carry carry { get; private set; }
        /// <summary>
        /// Keeps only the carry of the invocation. A popup keeps the whole invocation.
        /// </summary>
        public override void Initiate(Carry carry) => this.carry = carry;
    }

    public class ExamplePopup : PopupScreenController
    {
        public Invocation invocation { get; private set; }
        public override void Initiate(Invocation invocation) => this.invocation = invocation;
    }

    public class ExampleLoader : LoaderScreenController
    {
        public override void SetDownloadItem(string name) => Utils.log("loader.item " + name);
        public override void LoadValueChanged(string name, float percent) => Utils.log("loader.progress " + name + " " + percent);
    }

    /// <summary>The scene's screens: each one an object named after it, with its controller.</summary>
    public class ExampleNavigatorView : NavigatorMonoBehaviour
    {
        /// <summary>
        /// Popups and any screen shown over the loader go under the front canvas; the rest go under
        /// the back one. The new object is named after the screen's id, gets the screen's
        /// controller type, and is started with the invocation if it is a popup, or with its carry
        /// if not.
        /// </summary>
        public override void trigger(Invocation invocation)
        {
            var popup = invocation.Screen is PopupScreen;
            var screen = AddGameObject(popup || invocation.overLoader ? (Component)frontCanvasParent : backCanvasParent, invocation.Screen.id);
            var controller = screen.AddComponent(invocation.Screen.screenController);
            if (popup) (popupController = (PopupScreenController)controller).Initiate(invocation);
            else (secondaryController = (SecondaryScreenController)controller).Initiate(invocation.carry);
            // |= keeps this true once any screen has been shown over the loader. This method never
            // sets it back to false.
            hasOverLoader |= invocation.overLoader;
            Utils.log("navigator.show " + invocation.Screen.id);
        }

        public override LoaderScreenController triggerLoader(LoaderScreen loaderScreen)
        {
            // The loader always goes under the front canvas, named after its id, with the
            // controller type its screen names.
            loaderGameObject = AddGameObject(frontCanvasParent, loaderScreen.id);
            return loaderController = (LoaderScreenController)loaderGameObject.AddComponent(loaderScreen.ControllerType);
        }
    }

    public class ExampleLocales : LocaleManager
    {
        /// <summary>
        /// The three locales, passed to the base in this order, starting with EN_US.
        /// </summary>
        public ExampleLocales() : base(Locale.EN_US, Locale.PT_BR, Locale.ES_ES) { }
        /// <summary>
        /// Voice uses the same locale as translation, and the same code.
        /// </summary>
        public override Locale resolveVoiceLocale(Locale locale) => locale;
        public override string resolveVoiceLocaleCode(Locale translationLocale) => translationLocale.code;
    }

    /// <summary>What was collected is added to the money and sent to the server as a diff.</summary>
    public class ExampleStats : MainStats
    {
        /// <summary>
        /// The first amount is cloned, so the stored money is a separate object from the source.
        /// Later amounts go through sum, which returns a new object. For example, adding 5 coins
        /// and then 3 gives money 8 and pushes two diffs, one of 5 and one of 3. The source must be
        /// StatsMoney for the casts to hold.
        /// </summary>
        protected override void add(StatsMoneySource source)
        {
            money = money == null ? (StatsMoney)source.clone() : money.sum(source);
            Dispatcher.ME.pushStatsDiffs(new StatsDiffs((StatsMoney)source, null));
        }
    }

    /// <summary>The game's money: coins.</summary>
    public class ExampleMoney : StatsMoney
    {
        public int coins { get; private set; }

        public ExampleMoney() { }
        public ExampleMoney(int coins, StatsAction action = null) : base(action) { this.coins = coins; }

        /// <summary>
        /// The cast truncates toward zero: 7 coins times 1.5 gives 10, and -7 times 1.5 gives -10.
        /// </summary>
        public override Multipliable multiply(double m) => new ExampleMoney((int)(coins * m), action);
        /// <summary>
        /// The argument is cast to ExampleMoney, so any other money class throws
        /// InvalidCastException. The result keeps this object's action, not the argument's.
        /// </summary>
        public override StatsMoney sum(StatsMoneySource money) => new ExampleMoney(coins + ((ExampleMoney)money).coins, action);
        public override StatsMoney subtract(StatsMoneySource money) => new ExampleMoney(coins - ((ExampleMoney)money).coins, action);
        /// <summary>
        /// Only zero coins counts as nil, so negative amounts from invert or subtract are not nil.
        /// </summary>
        public override bool nil => coins == 0;
        public override StatsMoneySource clone() => new ExampleMoney(coins, action);
        public override StatsMoneySource invert() => new ExampleMoney(-coins, action);
        /// <summary>
        /// Compares coins only, so two amounts with different actions are still equal.
        /// </summary>
        public override bool Equals(StatsMoney money) => money is ExampleMoney m && m.coins == coins;
        public override string contents => coins + base.contents;

        /// <summary>
        /// Reads in the order WriteExternal writes: the base's fields first, then coins as one int.
        /// Changing one side's order breaks the other.
        /// </summary>
        public override void ReadExternal(IDataInput input)
        {
            base.ReadExternal(input);
            coins = input.ReadInt();
        }

        public override void WriteExternal(IDataOutput output)
        {
            base.WriteExternal(output);
            output.WriteInt(coins);
        }
    }

    public class ExampleUser : User
    {
        /// <summary>
        /// First and last names are kept apart from namee, which propagate sets to the first name
        /// alone.
        /// </summary>
        string first, last;
        protected override string firstNamee => first;
        protected override string lastNamee => last;

        public override void propagate(ProflPropagate propagate)
        {
            first = namee = propagate.firstName;
            last = propagate.lastName;
            pix = propagate.pix;
        }

        /// <summary>
        /// Reads pid, uid, first, last, namee and pix in that order, which must match the order the
        /// data was written.
        /// </summary>
        public override void ReadExternal(IDataInput input)
        {
            pid = input.ReadInt();
            uid = input.Read<string>();
            first = input.Read<string>();
            last = input.Read<string>();
            namee = input.Read<string>();
            pix = input.ReadInt();
        }
    }

    /// <summary>The player whom the server welcomed: its user, how often it logged in and its language.</summary>
    public class ExamplePlayer : Player
    {
        public override void ReadExternal(IDataInput input)
        {
            // Reads the user, the login count as an int and the locale, in that order.
            uinfo = input.Read<User>();
            loginCount = input.ReadInt();
            translationLocale = Locale.read(input);
        }
    }

    public class ExampleProfl : ProflController
    {
        /// <summary>
        /// MIN_PIX and MAX_PIX bound the pix number, and AVATAR_LIST holds four names.
        /// </summary>
        protected override int MIN_PIX => 1;
        protected override int MAX_PIX => 4;
        public override string GUEST_NAME => "Guest";
        public override string AVATAR_DEFAULT => "avatar0";
        public override string[] AVATAR_LIST => new[] { "avatar1", "avatar2", "avatar3", "avatar4" };
    }

    /// <summary>The ad network's stand-in: like DummyAdEngine, it has no video, and it says so.</summary>
    public class ExampleAds : DummyAdEngine
    {
        /// <summary>
        /// Reads the platform from BaseProfile.ME, so the profile must be built before the
        /// factory's createAdEngine runs.
        /// </summary>
        public ExampleAds() : base(BaseProfile.ME.platform, null, null) { }

        /// <summary>
        /// The base request runs first. Then the engine reports no video, with the message "none",
        /// to whatever is subscribed, which start wired to AdsController.
        /// </summary>
        public override void RequestRewardBasedVideo(bool shouldShow = false)
        {
            base.RequestRewardBasedVideo(shouldShow);
            VIDEO_AVAILABLE_CALLBACK?.Invoke(this, new VideoAvailableEventArgs { isAvailable = false, message = "none" });
        }
    }

    public class ExampleDictio : StaticDictio { }

    public class ExampleShake : NativeShake
    {
        public override void OnShake() => Utils.log("shake");
    }

    public class ExamplePlatform : PlatformCom
    {
        /// <summary>An answered dialog lets the next one show.</summary>
        public override void onReply(string methodName, bool success, string answer)
        {
            // Clearing dialogOn on any answer, whether or not it succeeded, lets the next dialog
            // show.
            dialogOn = false;
            Utils.log("platform." + methodName + " " + success + " " + answer);
        }
    }

    /// <summary>
    /// Sizes the screens for the device: a tablet takes the M1 sizes, a long phone the M3 ones and
    /// any other phone the M2 ones, each the nearest to the screen's width.
    /// </summary>
    public class ExampleVariants : VariantController
    {
        public override string variant => currentVariant.spriteName;
        public override Vector2 CanvasScale => GetSizeVariant();
        /// <summary>
        /// Long screens match on 0 and all others on 1.
        /// </summary>
        public override float CanvasAspectMatch => DeviceIsLongRatio ? 0 : 1;
        public override int ratioFix => DeviceIsLongRatio ? 1 : 0;
        public override float PixelsPerUnit => 100;

        public override void Initiate()
        {
            screen = DeviceScreen();
            screenDPI = UnityEngine.Screen.dpi;
            deviceInches = CalcInches();
            // The longer side is divided by the shorter one, so the result holds in either
            // orientation. A 2340 by 1080 screen gives about 2.17, which is then compared with
            // LONG_RATIO.
            DeviceIsLongRatio = Mathf.Max(screen.x, screen.y) / Mathf.Min(screen.x, screen.y) >= LONG_RATIO;
            DeviceIsTablet = deviceInches >= TABLET_SIZE;
            DeviceIsMobile = !DeviceIsTablet;
            // The tablet test comes first, so a long-ratio tablet still takes M1.
            SetWhichM(DeviceIsTablet ? "M1" : DeviceIsLongRatio ? "M3" : "M2");
            Utils.log("variants " + this);
        }

        public override void SetRatioContainer(RectTransform rectTransform) => rectTransform.sizeDelta = CanvasScale;
        /// <summary>
        /// Only long-ratio devices are scaled, by canvas width over screen width. A canvas 1080
        /// wide on a screen 2160 wide scales by 0.5; everything else keeps a scale of 1.
        /// </summary>
        public override void ApplyRatioFix(RectTransform rectTransform) => rectTransform.localScale = Vector3.one * (ratioFix == 1 ? CanvasScale.x / screen.x : 1);
        /// <summary>
        /// The orthographic size is half the canvas height in world units. A canvas 1920 high at
        /// 100 pixels per unit gives 9.6.
        /// </summary>
        public override void SetAspectCamera() => Camera.main.orthographicSize = CanvasScale.y / PixelsPerUnit / 2;
    }

    public class ExampleVersions : VersionController
    {
        /// <summary>
        /// Does nothing: the versions are the fixed values below.
        /// </summary>
        public override void initiate() { }
        public override string ProjectVersion => "1.0.0";
        public override string AssetVersion => "1";
    }
}
