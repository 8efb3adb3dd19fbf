/*
 * Boots the game and owns its lifetime. The constructor shows a preloader, then chains futures
 * that register core services in the Locator, connect and sync, download the config, build every
 * config-driven logic service, and set up the store and roulette overrides. Once UI preloading
 * finishes it opens the first scene. After startup the same object routes unhandled errors to
 * localized alerts, schedules local notifications on pause or quit, saves storage, and turns
 * restored purchases into award commands. The steps must run in this order because later services
 * read config nodes and services that earlier steps provide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CodeWriter.Ads;
using CodeWriter.Async;
using CodeWriter.Audio;
using CodeWriter.Config;
using CodeWriter.Config.Resources;
using CodeWriter.Config.Web;
using CodeWriter.HockeyApp;
using CodeWriter.Localization;
using CodeWriter.Logging;
using CodeWriter.Logging.Unity;
using CodeWriter.Purchasing;
using CodeWriter.Purchasing.Unity;
using CodeWriter.Quests;
using CodeWriter.resources;
using CodeWriter.Security.Crypt;
using CodeWriter.Social;
using CodeWriter.Social.GooglePlay;
using CodeWriter.Storage;
using CodeWriter.Storage.Json;
using CodeWriter.Switchers;
using CodeWriter.Switchers.Probability;
using CodeWriter.Switchers.Random;
using CodeWriter.Switchers.Single;
using CodeWriter.Unity;
using CodeWriter.Unity.Diagnostics;
using Assets.game.commands;
using Assets.game.interactors;
using Assets.game.logic;
using Assets.game.logic.account;
using Assets.game.logic.account.local;
using Assets.game.logic.analytics;
using Assets.game.logic.analytics.AppMetrica;
using Assets.game.logic.ads;
using Assets.game.logic.adsStore;
using Assets.game.logic.adsTimeBonus;
using Assets.game.logic.knifeSetsRepo;
using Assets.game.logic.knivesRepo;
using Assets.game.logic.levelsRepo;
using Assets.game.logic.quests;
using Assets.game.logic.rateUs;
using Assets.game.logic.roulette;
using Assets.game.logic.server;
using Assets.game.logic.skinnerBox;
using Assets.game.logic.starterpack;
using Assets.game.logic.storeRepo;
using Assets.game.logic.stats;
using Assets.game.logic.tutorial;
using Assets.game.logic.weekBonus;
using Assets.game.model.ads;
using Assets.game.model.adsTimeBonus;
using Assets.game.model.hockeyapp;
using Assets.game.model.knife;
using Assets.game.model.knifeSet;
using Assets.game.model.level;
using Assets.game.model.quests;
using Assets.game.model.roulette;
using Assets.game.model.shared.award;
using Assets.game.model.skinnerBox;
using Assets.game.model.starterpack;
using Assets.game.model.store;
using Assets.game.model.weekBonus;
using Assets.game.scenes;
using Assets.game.scenes.commands;
using Assets.game.views.currencies;
using Assets.game.views.preloader;
using OEPFramework;
using SimpleAndroidNotifications;
using UnityEngine;
using Random = System.Random;

namespace Assets.game.app
{
    class App : LoopBehaviour
    {
        /// <summary>
        /// Router used for scene navigation and alerts; created in the constructor, so it is
        /// available to error handlers before any other service exists.
        /// </summary>
        private AppRouter m_router;
        private AppSettings m_app;
        private ISocialManager m_social;
        private IServer m_server;
        private IConfig m_config;
        private IStorage m_storage;
        private IStorage m_localStorage;
        private Tutorial m_tutorial;
        private HockeyAppService m_hockeyApp;
        private QuestSystem m_questSystem;
        private IAdsService m_adsService;
        private Stats m_stats;
        private StoreRepo m_storeRepo;
        private IStore m_store;
        private IAccount m_account;
        /// <summary>
        /// Kept as concrete SwitcherOverride references, not only as the registered ISwitcher, so
        /// AddRouletteOverrideKnife can push conditional overrides onto them after registration.
        /// </summary>
        private SwitcherOverride<string> m_knifeSwitcher;
        private SwitcherOverride<RouletteCategory> m_categorySwitcher;
        private AdsTimeBonus m_adsTimeBonus;
        private WeekBonus m_weekBonus;
        private Starterpack m_starterpack;
        private Ads m_ads;
        private AppContext m_context;
        private PreloaderView m_preloaderView;
        /// <summary>
        /// Returned by UIViews.PreloadAsync; the startup chain polls it through Future.DoWhile and
        /// only calls ConstructApp after it stops returning true.
        /// </summary>
        private Func<bool> m_isViewsPreloading;
        /// <summary>
        /// Preloader progress value; SetProgress writes it and the preloader view model reads the
        /// same atom, so each startup step moves the bar.
        /// </summary>
        private Atom<int> m_progressAtom = Atom.Value<int>();

        public CurrenciesModel currenciesModel { get; private set; }
        public CurrenciesView currenciesView { get; private set; }

        /// <summary>
        /// Runs the synchronous setup first: logger, settings, resources, UI root, localization,
        /// router, error hooks, preloader and audio. The remaining startup runs as an asynchronous
        /// future chain.
        /// </summary>
        public App()
        {
            FPSCounter.Show();

            // Assigned before anything else so every later service gets a logger from this
            // factory.
            LogManager.factory = GetLogger();
            m_app = Resources.Load<AppSettings>(Defines.System.App);

            Locator.Register(m_app);
            Locator.Register(new ResourcesService(m_app.resourceAtlases));

            // All views created through UIViews are placed under the root of the first Canvas
            // found in the scene; a scene without a Canvas throws here.
            UIViews.root = UnityEngine.Object.FindObjectOfType<Canvas>().rootCanvas.transform;
            Localization.Initialize(Resources.Load<LocalizationSettings>(Defines.System.Localization));

            m_router = new AppRouter(this);
            Locator.Register<IAppRouter>(m_router);

            // Both hooks send errors to ShowError through the router, which is why the router is
            // created just above.
            Future.UnobservedError += OnFutureUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += OnDomainUnhandledException;
            // Passing false takes only the cancel branches: RegisterAdsBonusNotification does not
            // touch m_adsTimeBonus, and the && in RegisterWeekBonusNotification skips m_weekBonus,
            // so calling this before those objects exist does not throw. It clears notifications
            // left from a previous session.
            RegisterNotifications(false);

            m_preloaderView = UIViews.Resolve<PreloaderView, IPreloaderViewModel>(
                Defines.UI.Preloader,
                new PreloaderViewModel
                {
                    progress = m_progressAtom
                });

            m_preloaderView.Show();

            // audio 
            AudioEvent[] audios = Defines.Audio.PATHS.Select(Resources.Load<AudioEvent>).ToArray();
            CodeWriter.Audio.Audio.Init(audios);

            Prepool.Initialize("Prepool");
            // Starts loading every UI view in the background while the service chain below runs;
            // the chain waits on it only at the end.
            m_isViewsPreloading = UIViews.PreloadAsync(Defines.UI.All);

            // Each Then waits for the previous step's future. RegisterLogic must follow SetupCore
            // because the repositories read config nodes that DownloadConfig fills in. An
            // exception anywhere ends the chain, and its error is routed to
            // OnFutureUnhandledException.
            Future.Value()
                  .Then(() => SetProgress(40))
                  .Then(RegisterCore)
                  .Then(SetupCore)
                  .Then(RegisterLogic)
                  .Then(SetupLogic)
                  .Then(() => Future.DoWhile(m_isViewsPreloading))
                  .Then(ConstructApp);
        }

        /// <summary>
        /// Registers services that need no downloaded config: storages, social, server, config,
        /// tutorial, ads service, analytics, quests and the app context. Fields are set inline so
        /// later steps can use them directly without resolving them from the Locator.
        /// </summary>
        private void RegisterCore()
        {
            Locator.Register(m_storage = GetStorage(m_app));
            // Registered under a service name so it can be told apart from the main progress
            // storage registered just above with the same IStorage type.
            Locator.Register(m_localStorage = GetLocalStorage(), Defines.ServiceNames.LocalStorage);

            Locator.Register(m_social = GetSocial());

            Locator.Register(m_server = GetServer(m_app));
            Locator.Register(m_config = GetConfig(m_app));
            Locator.Register(m_tutorial = GetTutorial());
            // Needs m_config, so it must follow GetConfig; at this point the config holds only
            // what was available before the download.
            Locator.Register(m_adsService = GetAdsService(m_config, m_tutorial));
            Locator.Register(GetAnalytics());
            Locator.Register(m_questSystem = GetQuestSystem(m_storage));

            Locator.Register((IAppContext)(m_context = new AppContext()));
        }

        /// <summary>
        /// Runs the network-facing startup steps in sequence, moving the preloader from 50 to 90.
        /// </summary>
        private Future SetupCore()
        {
            return Future.Run(() =>
                {
                    SetProgress(50);
                    return SetupHockeyApp(m_app);
                })
                .Then(() =>
                {
                    SetProgress(60);
                    return new CheckForUpdatesCommand(m_app.updateLink).Execute();
                })
                .Then(() =>
                {
                    SetProgress(70);
                    // A player who has not finished the Game tutorial skips login entirely.
                    // Otherwise the login is interactive only while the SocialConnect tutorial is
                    // incomplete, and that tutorial is marked complete once the login future
                    // finishes. From then on every startup logs in silently.
                    if (!m_tutorial.Get(Defines.Tutorial.Game).completed)
                    {
                        return Future.Value();
                    }
                    else
                    {
                        bool silent = m_tutorial.Get(Defines.Tutorial.SocialConnect).completed;
                        return new LoginCommand()
                                .SetSilent(silent)
                                .SetShowLock(false)
                                .Execute().WhenComplete(() => m_tutorial.Get(Defines.Tutorial.SocialConnect).Complete());
                    }
                })
                .Then(() =>
                {
                    SetProgress(80);
                    // Runs after login so progress is synced for whichever account the login step
                    // produced.
                    return new SyncProgressCommand().Execute();
                })
                .Then(() =>
                {
                    SetProgress(90);
                    return DownloadConfig();
                });
        }

        /// <summary>
        /// Builds the gameplay services from config sections, registers the three roulette
        /// switchers under distinct names, then auto-registers interactors and command handlers.
        /// </summary>
        private void RegisterLogic()
        {
            SetProgress(95);

            Locator.Register(m_stats = new Stats());

            Locator.Register(GetLevelsRepo(m_config));
            Locator.Register(GetKnivesRepo(m_config));
            Locator.Register(GetKnifeSetsRepo(m_config));
            // The three switchers share generic ISwitcher interfaces, so each needs its own
            // service name for Resolve to tell them apart.
            Locator.Register<ISwitcher<RouletteCategory>>(m_categorySwitcher = GetRouletteCategorySwitcher(), Defines.ServiceNames.Switcher.ROULETTE_CATEGORY);
            Locator.Register<ISwitcher<RouletteItem>>(GetRouletteItemSwitcher(), Defines.ServiceNames.Switcher.ROULETTE_ITEM);
            Locator.Register<ISwitcher<string>>(m_knifeSwitcher = GetRouletteKnifeSwitcher(), Defines.ServiceNames.Switcher.ROULETTE_KNIVES);
            Locator.Register(GetRoulette(m_config));
            Locator.Register(GetRouletteSkinnerBox(m_config), Defines.ServiceNames.RouletteSkinnerBox);


            Locator.Register(m_account = GetAccount(m_config));
            Locator.Register(m_store = GetStore());
            Locator.Register(m_ads = GetAds(m_config));
            // An ads failure while caching the first interstitial is only logged, so startup
            // continues without a cached ad instead of stopping the chain.
            try
            {
                m_ads.CacheInterstitial();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            Locator.Register(m_storeRepo = GetStoreRepo(m_config));
            Locator.Register(m_adsTimeBonus = GetAdsTimeBonus(m_config));
            Locator.Register(m_weekBonus = GetWeekBonus(m_config));
            Locator.Register(GetAdsStore());

            Locator.Register(m_starterpack = GetStarterpack(m_config));
            Locator.Register(GetQuests(m_config));
            Locator.Register(GetRateUs());

            // Reflection scan of every type in all loaded assemblies for InteractorAttribute. Each
            // match is built with Activator.CreateInstance, so it needs a public parameterless
            // constructor or this step throws. It is registered under attribute.type, not its own
            // type.
            IEnumerable<Type> interactorTypes = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(asm => asm.GetTypes())
                .Where(type => type.GetCustomAttributes(typeof(InteractorAttribute), false).Length > 0);

            foreach (Type type in interactorTypes)
            {
                InteractorAttribute attribute = (InteractorAttribute)type.GetCustomAttributes(typeof(InteractorAttribute), false)[0];
                object instance = Activator.CreateInstance(type);

                Locator.Register(attribute.type, instance);
            }

            // Called last so command handlers can resolve every service and interactor registered
            // above.
            m_context.RegisterCommandHandlers();
        }

        /// <summary>
        /// Initializes the store first, then installs the roulette overrides, which depend on the
        /// account registered in RegisterLogic.
        /// </summary>
        private Future SetupLogic()
        {
            SetProgress(99);
            return Future.Value()
                .Then(InitStore)
                .Then(SetRouletteOverridesForSecondKnife);
        }

        private Future DownloadConfig()
        {
            // Only a WebConfig downloads anything; with any other IConfig this resolves at once
            // and keeps the current values.
            WebConfig webConfig = m_config as WebConfig;
            if (webConfig != null)
            {
                return webConfig.Load(Defines.Config.All.ToArray());
            }
            else
            {
                return Future.Value();
            }
        }

        /// <summary>
        /// Builds the crash-reporting service from the "hockeyapp" config node and local settings;
        /// only m_hockeyApp is written, and it is not read again in this class.
        /// </summary>
        private Future SetupHockeyApp(AppSettings appSettings)
        {
            return Future.Run(() =>
            {
                HockeyAppSettings settings = Resources.Load<HockeyAppSettings>(Defines.System.HockeyApp);
                HockeyAppDef def = new HockeyAppDef(m_config.GetRawNode("hockeyapp"));
                m_hockeyApp = new HockeyAppService(def.appID, settings);
            });
        }

        private Future InitStore()
        {
            // Attached before Initialize starts, so any restore event raised while the store
            // initializes also reaches OnProductRestored.
            m_store.productRestored += OnProductRestored;
            UnityStore unityStore = m_store as UnityStore;
            // Initializes only a UnityStore that is not yet initialized, using product settings
            // from Resources and the "iap" config entry parsed as JSON. Any other store resolves
            // immediately.
            if (unityStore != null && !unityStore.isInitialized)
            {
                UnityStoreProductsSettings store = Resources.Load<UnityStoreProductsSettings>(Defines.System.UnityStore);
                IAPData data = JsonUtility.FromJson<IAPData>(m_config.Get("iap"));
                return unityStore.Initialize(store, data);
            }
            else
            {
                return Future.Value();
            }
        }

        private void SetRouletteOverridesForSecondKnife()
        {
            AddRouletteOverrideKnife("knife04", "rare");
        }

        /// <summary>
        /// While the account lacks the given knife, forces the roulette to offer it. The category
        /// switcher always yields a one-item knife category of the given rarity, and the knife
        /// switcher always yields that knife.
        /// </summary>
        private void AddRouletteOverrideKnife(string knife, string rarity)
        {
            // One closure is shared by both overrides and can be checked again each time the
            // roulette asks, so both overrides stop applying together once the player owns the
            // knife.
            Func<bool> condition = () => !m_account.HasKnife(knife);
            // Checked once now as well, so an account that already owns the knife gets no override
            // at all.
            if (condition())
            {
                Roulette roulette = Locator.Resolve<Roulette>();
                m_knifeSwitcher
                    .Override(
                        new SingleSwitcher<string>(knife),
                        condition
                    );
                // Built directly from an inline definition rather than from config, with one
                // "knife" item of amount 1 and "single" amount type at the requested rarity.
                RouletteCategory overrideCategory = new RouletteCategory(
                    roulette,
                    new RouletteCategoryDef
                    {
                        type = "knife",
                        items = new[]
                        {
                            new RouletteItemDef
                            {
                                type = "knife",
                                amountType = "single",
                                amount = 1,
                                knifeRarity = rarity
                            }
                        }
                    }
                    );
                m_categorySwitcher
                    .Override(
                        new SingleSwitcher<RouletteCategory>(
                            overrideCategory
                        ),
                        condition
                    );
            }
        }

        /// <summary>
        /// Shows the currencies bar, opens the first scene, and only then hides the preloader and
        /// starts the runtime hooks.
        /// </summary>
        private Future ConstructApp()
        {
            return Future.Run(() =>
            {
                currenciesModel = new CurrenciesModel(AddCurrency) { onBackClick = OnRouteBack };
                currenciesView = UIViews.Resolve<CurrenciesView, ICurrenciesModel>(
                    Defines.UI.Currencies,
                    currenciesModel);

                currenciesView.Show();

            }).Then(() => 
                {
                    // Same tutorial flag as in SetupCore: new players go straight to the
                    // playground, others to the main menu with the preloader as referrer.
                    if (!m_tutorial.Get(Defines.Tutorial.Game).completed)
                    {
                        return m_router.OpenPlayground();
                    }
                    else
                    {
                        return m_router.OpenMainMenu(SceneReferrer.Preloader);
                    }
                })
                .Then(() => Future.Delayed(0.1f))
                .Then(() =>
                {
                    m_preloaderView.HideAndDrop();

                    // From here on OnUpdate runs every frame to handle the back key.
                    LoopOn(Loops.UPDATE, OnUpdate);

                    Audio.GetPlayer(Defines.Audio.MENU_THEME).Play();

                    m_stats.Start();
                    // Lifecycle hooks are connected only after startup, so pause or quit before
                    // this point does not save storage or stop stats.
                    Engine.applicationQuit.Connect(OnApplicationQuit);
                    Engine.applicationPause.Connect(OnApplicationPause);

                    // Banner visibility is checked again on every scene creation and resume.
                    m_router.onSceneCreated += scene =>
                    {
                        m_ads.CheckBanner();
                    };
                    m_router.onSceneResumed += scene =>
                    {
                        m_ads.CheckBanner();
                    };
                });
        }

        private void OnDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ShowError((Exception)e.ExceptionObject);
        }

        /// <summary>
        /// Tries the specific handlers in order; each returns true if it dealt with the error.
        /// Anything not handled is logged and shown as a generic error alert.
        /// </summary>
        private void OnFutureUnhandledException(Exception ex)
        {
            if (ex is AdsNotAvailableException && HandleAdsNotAvailableException((AdsNotAvailableException)ex))
            {
                return;
            }
            if (ex is StoreException && HandleStoreException((StoreException)ex))
            {
                return;
            }
            // Cancellations are always treated as handled, so they produce neither a log entry nor
            // an alert.
            if (ex is OperationCanceledException && HandleOperationCancelled((OperationCanceledException)ex))
            {
                return;
            }
            // HandleInvalidOperationException returns false, so these errors still reach the
            // generic log and alert below.
            if (ex is InvalidOperationException && HandleInvalidOperationException((InvalidOperationException)ex))
            {
                return;
            }

            Debug.LogException(ex);
            ShowError(ex);
        }

        private bool HandleInvalidOperationException(InvalidOperationException ex)
        {
            return false;
        }

        private bool HandleOperationCancelled(OperationCanceledException ex)
        {
            return true;
        }

        /// <summary>
        /// Failed purchases, an uninitialized store and user cancellation all show the same
        /// localized purchase-failed alert. Other store errors fall through to the generic error
        /// alert.
        /// </summary>
        private bool HandleStoreException(StoreException ex)
        {
            if (ex.error == StoreError.PurchaseFailled ||
                ex.error == StoreError.NotInitalized ||
                ex.error == StoreError.CanceledByUser)
            {
                string title = Localization.Localize("PURCHASEFAILED_TITLE");
                string errorMessage = Localization.Localize("PURCHASEFAILED_DESC");
                string okText = Localization.Localize("PURCHASEFAILED_OK");
                m_router.Alert(title, errorMessage, true, okText);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Always handled. The message differs when ads are still loading, so the player sees the
        /// "fast" text instead of the plain unavailable text.
        /// </summary>
        private bool HandleAdsNotAvailableException(AdsNotAvailableException ex)
        {
            string title = Localization.Localize("NO_ADS_AVAILABLE_TITLE");
            string errorMessage;
            if (ex.IsAdsLoading)
            {
                errorMessage = Localization.Localize("NO_ADS_AVAILABLE_FAST_DESC");
            }
            else
            {
                errorMessage = Localization.Localize("NO_ADS_AVAILABLE_DESC");
            }
            string okText = Localization.Localize("NO_ADS_AVAILABLE_OK");
            m_router.Alert(title, errorMessage, true, okText);
            return true;
        }

        /// <summary>
        /// Shows a localized error alert with the exception message filled into the "message"
        /// parameter of ERROR_DESC. An AtomCorruptedException gets a fixed text instead of its own
        /// message.
        /// </summary>
        private void ShowError(Exception ex)
        {
            string errorMessage = ex.Message;
            if (ex is AtomCorruptedException)
            {
                errorMessage = "Storage out of sync";
            }

            string title = Localization.Localize("ERROR_TITLE");
            string desc = Localization.Localize("ERROR_DESC", "message", errorMessage);
            m_router.Alert(title, desc);
        }

        /// <summary>
        /// Schedules notifications for the time away, stops stats, and persists progress before
        /// exit.
        /// </summary>
        private void OnApplicationQuit(params object[] args)
        {
            RegisterNotifications(true);
            m_stats.Stop();
            m_storage.Save();
        }

        /// <summary>
        /// args[0] is the pause flag. Pausing schedules notifications and stops stats; resuming
        /// cancels them and restarts stats. Storage is saved in both cases.
        /// </summary>
        private void OnApplicationPause(params object[] args)
        {
            bool pause = (bool)args[0];
            RegisterNotifications(pause);

            if (pause)
            {
                m_stats.Stop();
            }
            else
            {
                m_stats.Start();
            }

            m_storage.Save();
        }

        /// <summary>
        /// true schedules both bonus notifications and false cancels both; the two share no state.
        /// </summary>
        private void RegisterNotifications(bool on)
        {
            RegisterAdsBonusNotification(on);
            RegisterWeekBonusNotification(on);
        }

        private void RegisterAdsBonusNotification(bool on)
        {
            if (on)
            {
                string name = Localization.Localize("NOTIFICATION_BONUS");
                // The delay is the remaining ad-bonus time. Zero means the bonus is ready now, so
                // a fixed 5-minute delay is used; for example, 0 becomes 5 minutes and 12 minutes
                // stays 12 minutes.
                TimeSpan delay = m_adsTimeBonus.timeLeft.value;
                if (delay == TimeSpan.Zero)
                {
                    delay = TimeSpan.FromMinutes(5d);
                }
                RegisterNotification(Defines.Notification.AdsBonusId, name, delay);
            }
            else
            {
                CancelNotification(Defines.Notification.AdsBonusId);
            }
        }

        private void RegisterWeekBonusNotification(bool on)
        {
            // A null time to the next bonus takes the cancel branch, as does on == false.
            if (on && m_weekBonus.timeToNextBonus.value != null)
            {
                // On day 1 of the week bonus the first-daily text is used; any other day uses the
                // regular daily text.
                string name = m_weekBonus.currentDay.value == 1 ? Localization.Localize("NOTIFICATION_FIRST_DAILY_BONUS") : Localization.Localize("NOTIFICATION_DAILY_BONUS");
                TimeSpan delay = m_weekBonus.timeToNextBonus.value.Value;
                if (delay == TimeSpan.Zero)
                {
                    // A zero delay means the bonus is already available, so the reminder is sent
                    // after 30 minutes instead of at once.
                    delay = TimeSpan.FromMinutes(30d);
                }
                RegisterNotification(Defines.Notification.WeekBonusId, name, delay);
            }
            else
            {
                CancelNotification(Defines.Notification.WeekBonusId);
            }
        }

        private static void CancelNotification(int id)
        {
            NotificationManager.Instance.Cancel(id);
        }

        /// <summary>
        /// Sends one local notification with the product name as title and the message as both text
        /// and ticker; reusing an id from Defines.Notification lets CancelNotification remove it
        /// later.
        /// </summary>
        private static void RegisterNotification(int id, string message, TimeSpan delay)
        {
            NotificationManager.Instance.Send(
                new NotificationParams
                {
                    Id = id,
                    Delay = delay,

                    Title = Application.productName,
                    Message = message,
                    Ticker = message,

                    Sound = true,
                    Vibrate = false,
                    Light = false,

                    SmallIcon = default(NotificationIcon),
                    SmallIconColor = new Color(0.2f, 0.266666680f, 0.266666680f),
                });
        }

        /// <summary>
        /// Marks the account as a purchaser, then grants the award that matches the product type
        /// from the store repo. Unknown types only set the flag.
        /// </summary>
        private void OnProductRestored(string productId)
        {
            m_account.hasPurchases.value = true;

            string type = m_storeRepo.GetProductType(productId);
            switch (type)
            {
                case "knife":
                    m_context.ExecuteCommand(new GrantAwardCommand(AwardDef.NewKnifeAward(productId)));
                    break;
                case "level":
                    m_context.ExecuteCommand(new GrantAwardCommand(AwardDef.NewLevelAward(productId)));
                    break;
                case "starterpack":
                    // A starterpack restores its contents by calling this method again for each
                    // award key, so every key must itself be a product id known to the store repo.
                    // Empty keys are skipped, and a nested starterpack key would recurse again.
                    IStarterpackItem starterpack = m_starterpack.GetItem(productId);
                    foreach (AwardDef award in starterpack.awards)
                    {
                        if (!string.IsNullOrEmpty(award.awardKey))
                            OnProductRestored(award.awardKey);
                    }
                    break;
                default:
                    break;
            }
        }

        private void SetProgress(int progress)
        {
            m_progressAtom.value = progress;
        }

        /// <summary>
        /// Opens the store from the currencies bar unless the store is already the current scene,
        /// so repeated taps do not stack store scenes.
        /// </summary>
        private void AddCurrency(string name)
        {
            if (!m_router.currentSceneIsStore)
            {
                m_router.OpenStore();
            }
        }

        /// <summary>
        /// Delegates back navigation to the active scene; both the currencies bar back button and
        /// the Escape key end here.
        /// </summary>
        private void OnRouteBack()
        {
            m_router.activeScene.Back();
        }

        private void OnUpdate()
        {
            // Unity reports the Android back button as KeyCode.Escape, so this covers both it and
            // a keyboard Escape.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                OnRouteBack();
            }
        }

        private static ILogFactory GetLogger()
        {
            return new UnityLoggerFactory
            {
                logType = UnityLoggerFactory.LogType.Development
            };
        }

        private static IStore GetStore()
        {
            return new UnityStore();
        }

        private static AdsStore GetAdsStore()
        {
            return new AdsStore();
        }

        private static QuestSystem GetQuestSystem(IStorage storage)
        {
            QuestSystemSettings settings = Resources.Load<QuestSystemSettings>(Defines.System.QuestSystem);
            return new QuestSystem(settings, storage);
        }

        private static IAnalytics GetAnalytics()
        {
            return new AppMetricaAnalytics();
        }

        private static IStorage GetLocalStorage()
        {
            return new PlayerPrefsStorage();
        }

        /// <summary>
        /// Progress file path under persistent data, with a slash inserted if needed; for example
        /// "/data/files" and "save.json" give "/data/files/save.json". The file is read and written
        /// through XorCrypt with the key from settings.
        /// </summary>
        private static IStorage GetStorage(AppSettings app)
        {
            string path = Application.persistentDataPath;
            if (!path.EndsWith("/"))
            {
                path += "/";
            }
            path += app.progressPath;

            return new JsonFileStorage(path, new XorCrypt(app.progressCryptKey));
        }

        public static ISocialManager GetSocial()
        {
            GooglePlaySocialSettings settings = Resources.Load<GooglePlaySocialSettings>(Defines.System.GooglePlay);
            return new GooglePlaySocialManager(settings);
        }

        /// <summary>
        /// Name and build number are read from the cloud build manifest in Resources. The WebConfig
        /// gets the version and config URLs, a XorCrypt with the data key, and a ResourcesConfig
        /// keyed by the manifest target name.
        /// </summary>
        private static IConfig GetConfig(AppSettings app)
        {
            string appName = app.applicationName;
            int appBuild = app.applicationBuild;
            string cryptKey = app.dataCryptKey;
            string configUrl = app.serverConfigUrl;
            string versionUrl = app.serverVersionUrl;

            TextAsset manifestText = (TextAsset)Resources.Load(Defines.System.UnityCloudBuildManifest);
            // Throws here if the manifest resource is missing, since manifestText would be null.
            CloudBuildManifest manifest = JsonUtility.FromJson<CloudBuildManifest>(manifestText.text);
            appName = manifest.cloudBuildTargetName;
            appBuild = manifest.buildNumber;

            return new WebConfig(appName, appBuild, versionUrl, configUrl, new XorCrypt(cryptKey), new ResourcesConfig(appName));
        }

        /// <summary>
        /// The Appodeal key is read from the AdsAdmob config node, so this needs the config
        /// registered first.
        /// </summary>
        private static IAdsService GetAdsService(IConfig config, Tutorial tutorial)
        {
            bool isTest = IsAdsTesting();
            AdmobAdsDef def = new AdmobAdsDef(config.GetRawNode(Defines.Config.AdsAdmob));
            return new CodeWriter.Ads.Appodeal.AppodealAdsService(def.appodealKey, isTest);
        }

        private static bool IsAdsTesting()
        {
            return false;
        }

        private static IServer GetServer(AppSettings app)
        {
            return new OfflineServer(app.serverApiUrl, app.serverCryptKey, 5);
        }

        private static StoreRepo GetStoreRepo(IConfig config)
        {
            RawNode node = config.GetRawNode(Defines.Config.Store);
            StoreDef def = new StoreDef(node);
            return new StoreRepo(def);
        }

        private static KnivesRepo GetKnivesRepo(IConfig config)
        {
            RawNode node = config.GetRawNode(Defines.Config.Knives);
            KnivesRepoDef def = new KnivesRepoDef(node);
            return new KnivesRepo(def);
        }

        private static LevelsRepo GetLevelsRepo(IConfig config)
        {
            RawNode node = config.GetRawNode(Defines.Config.Levels);
            LevelsRepoDef def = new LevelsRepoDef(node);
            return new LevelsRepo(def);
        }

        private static KnifeSetsRepo GetKnifeSetsRepo(IConfig config)
        {
            RawNode node = config.GetRawNode(Defines.Config.KnifeSets);
            KnifeSetsDef def = new KnifeSetsDef(node);
            return new KnifeSetsRepo(def);
        }

        private static WeekBonus GetWeekBonus(IConfig config)
        {
            RawNode node = config.GetRawNode(Defines.Config.WeekBonus);
            WeekBonusDef def = new WeekBonusDef(node);
            return new WeekBonus(def);
        }

        private static IAccount GetAccount(IConfig config)
        {
            LocalAccountSettings settings = config.GetScriptableObject<LocalAccountSettings>(Defines.Config.Account);
            return new LocalAccount(settings);
        }

        private static Ads GetAds(IConfig config)
        {
            RawNode node = config.GetRawNode(Defines.Config.Ads);
            AdsDef def = new AdsDef(node);
            return new Ads(def);
        }

        private static Tutorial GetTutorial()
        {
            return new Tutorial();
        }

        private static RateUs GetRateUs()
        {
            return new RateUs();
        }

        private static Quests GetQuests(IConfig config)
        {
            RawNode node = config.GetRawNode(Defines.Config.Quests);
            QuestsDef def = new QuestsDef(node);
            return new Quests(def);
        }

        private static Starterpack GetStarterpack(IConfig config)
        {
            RawNode node = config.GetRawNode(Defines.Config.Starterpack);
            StarterpackDef def = new StarterpackDef(node);
            return new Starterpack(def);
        }

        private static AdsTimeBonus GetAdsTimeBonus(IConfig config)
        {
            RawNode node = config.GetRawNode(Defines.Config.AdsTimeBonus);
            AdsTimeBonusDef def = new AdsTimeBonusDef(node);
            return new AdsTimeBonus(def);
        }

        /// <summary>
        /// Both roulette switchers choose by probability, and each is wrapped in SwitcherOverride
        /// so conditional overrides can take precedence.
        /// </summary>
        private static SwitcherOverride<RouletteCategory> GetRouletteCategorySwitcher()
        {
            return SwitcherOverride.From<RouletteCategory>(new ProbabilitySwitcher<RouletteCategory>());
        }

        private static SwitcherOverride<RouletteItem> GetRouletteItemSwitcher()
        {
            return SwitcherOverride.From<RouletteItem>(new ProbabilitySwitcher<RouletteItem>());
        }

        /// <summary>
        /// Knife choice is uniformly random rather than weighted, again wrapped so
        /// AddRouletteOverrideKnife can force a specific knife.
        /// </summary>
        private static SwitcherOverride<string> GetRouletteKnifeSwitcher()
        {
            return SwitcherOverride.From<string>(new RandomSwitcher<string>());
        }

        private static Roulette GetRoulette(IConfig config)
        {
            RawNode node = config.GetRawNode(Defines.Config.Roulette);
            RouletteDef def = new RouletteDef(node);
            return new Roulette(def);
        }

        private static SkinnerBox GetRouletteSkinnerBox(IConfig config)
        {
            RawNode node = config.GetRawNode(Defines.Config.RouletteSkinnerBox);
            SkinnerBoxDef def = new SkinnerBoxDef(node);
            return new SkinnerBox(def);
        }

    }
}
