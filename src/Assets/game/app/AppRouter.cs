/*
 * Opens the game's scenes on a router stack and returns futures that complete when a transition or
 * dialog finishes. Most Open methods go through OpenLoader, which shows a LoaderScene running an
 * action that calls SetScene or PushScene. That future completes when the load finishes, and the
 * loader is dropped in either outcome. The quest, grab, rate-us and alert methods push a scene
 * directly and complete when it closes or reports a result. Every created scene receives the App
 * before onSceneCreated listeners run.
 */
using System;
using CodeWriter.Async;
using CodeWriter.Unity;
using Assets.game.scenes.alertBox;
using Assets.game.scenes.authors;
using Assets.game.scenes.collection;
using Assets.game.scenes.game.singlePlayer.single;
using Assets.game.scenes.knifeDetails;
using Assets.game.scenes.leaderboard;
using Assets.game.scenes.loader;
using Assets.game.scenes.main;
using Assets.game.scenes.questCompleted;
using Assets.game.scenes.questNext;
using Assets.game.scenes.rateUs;
using Assets.game.scenes.roulette;
using Assets.game.scenes.settings;
using Assets.game.scenes.starterpack;
using Assets.game.scenes.store;
using Assets.game.scenes.storeGrab;
using Assets.game.scenes.startVideo;
using Assets.game.scenes.dailyBonus;
using Assets.game.scenes.pvpMenu;
using Assets.game.scenes.pvpSearch;
using Assets.game.scenes.pvpLock;
using Assets.game.scenes.vkPromo;
using Assets.game.scenes.game.twoPlayer.pvp;
using Assets.game.model.shared.award;
using Assets.game.logic.tutorial;

namespace Assets.game.app {
  class AppRouter : Router<IAppScene>, IAppRouter {
    readonly App m_app;
    public AppRouter(App app) {
      m_app = app;
    }
    /// <summary>
    /// Compares the exact active type, so a subclass of StoreScene would not count.
    /// </summary>
    public bool currentSceneIsStore {
      get { return activeSceneType == typeof(StoreScene); }
    }
    public event Action<IAppScene> onSceneCreated;
    public event Action<IAppScene> onSceneResumed;
    /// <summary>
    /// Injects the App right after base creation, so the scene already has it when onSceneCreated
    /// subscribers see it.
    /// </summary>
    protected override void OnCreated(IAppScene scene) {
      base.OnCreated(scene);
      scene.SetApp(m_app);
      if (onSceneCreated != null)
        onSceneCreated(scene);
    }
    protected override void OnResumed(IAppScene scene) {
      base.OnResumed(scene);
      if (onSceneResumed != null)
        onSceneResumed(scene);
    }
    /// <summary>
    /// The action gets a progress callback from the loader. The returned future follows the load's
    /// success or failure, and WhenComplete drops the loader scene in both cases.
    /// </summary>
    public CodeWriter.Async.Future OpenLoader(Func<Action<float>, CodeWriter.Async.Future> action) {
      var completer = new Completer();
      var scene = new LoaderScene();
      scene.Load(action)
        .Then(() => completer.Complete())
        .Catch(ex => completer.CompleteException(ex))
        .WhenComplete(() => scene.Drop());
      return completer.future;
    }
    public CodeWriter.Async.Future OpenAuthors() {
      return OpenLoader(progress => {
        PushScene(() => new AuthorsScene());
        return Future.Value();
      });
    }
    public CodeWriter.Async.Future OpenCollection(int tab = 1) {
      return OpenLoader(progress => {
        PushScene(() => new CollectionScene(tab));
        return Future.Value();
      });
    }
    public CodeWriter.Async.Future OpenMainMenu(SceneReferrer referrer = SceneReferrer.Unknown) {
      return OpenLoader(progress => {
        // Uses SetScene rather than PushScene, as do the playground, start video and PvP game
        // routes.
        SetScene(() => new MainMenuScene(referrer));
        return Future.Value();
      });
    }
    public CodeWriter.Async.Future OpenPlayground() {
      return OpenLoader(progress => {
        // The scene is chosen when the factory runs. The basic tutorial game is used until that
        // tutorial is completed, then the speed tutorial until it is completed, and only then the
        // regular single-player game.
        SetScene(() => {
          var tutorial = Locator.Resolve<Tutorial>();
          if (!tutorial.Get(Defines.Tutorial.Game).completed)
            return new TutorialSinglePlayerGameScene();

          if (!tutorial.Get(Defines.Tutorial.GameSpeed).completed)
            return new TutorialSpeedSinglePlayerGameScene();

          return new SinglePlayerGameScene();
        });
        return Future.Value();
      });
    }
    public CodeWriter.Async.Future OpenRoulette() {
      return OpenLoader(progress => {
        PushScene(() => new RouletteScene());
        return Future.Value();
      });
    }
    public CodeWriter.Async.Future OpenSettings() {
      return OpenLoader(progress => {
        PushScene(() => new SettingsScene());
        return Future.Value();
      });
    }
    public CodeWriter.Async.Future OpenStore() {
      return OpenLoader(progress => {
        PushScene(() => new StoreScene());
        return Future.Value();
      });
    }
    public CodeWriter.Async.Future OpenStarterpack() {
      return OpenLoader(progress => {
        // overlay: false is passed here as for knife details, the PvP lock, quest dialogs, rate-us
        // and alerts. The other loader-based pushes use the default.
        PushScene(() => new StarterpackScene(), overlay: false);
        return Future.Value();
      });
    }
    public CodeWriter.Async.Future OpenStartVideo() {
      return OpenLoader(progress => {
        SetScene(() => new StartVideoScene());
        return Future.Value();
      });
    }
    public CodeWriter.Async.Future ShowKnifeDetails(KnifeDetailsProps props) {
      return OpenLoader(progress => {
        PushScene(() => new KnifeDetailsScene(props), overlay: false);
        return Future.Value();
      });
    }
    public CodeWriter.Async.Future OpenWeekBonus() {
      return OpenLoader(progress => {
        PushScene(() => new WeekBonusScene());
        return Future.Value();
      });
    }

    public CodeWriter.Async.Future OpenPvpMenu() {
      return OpenLoader(progress => {
        PushScene(() => new PvpMenuScene());
        return Future.Value();
      });
    }

    public CodeWriter.Async.Future OpenPvpSearch() {
      return OpenLoader(progress => {
        PushScene(() => new PvpSearchScene());
        return Future.Value();
      });
    }

    public CodeWriter.Async.Future OpenPvpLock() {
      return OpenLoader(progress => {
        PushScene(() => new PvpLockScene(), overlay: false);
        return Future.Value();
      });
    }

    public CodeWriter.Async.Future OpenLeaderboard() {
      return OpenLoader(progress => {
        PushScene(() => new LeaderboardScene());
        return Future.Value();
      });
    }

    public CodeWriter.Async.Future OpenVkPromo() {
      return OpenLoader(progress => {
        PushScene(() => new VkPromoScene());
        return Future.Value();
      });
    }

    public CodeWriter.Async.Future OpenVkLeaderboard() {
      return OpenLoader(progress => {
        PushScene(() => new VkLeaderboardScene());
        return Future.Value();
      });
    }

    public CodeWriter.Async.Future OpenPvpGame() {
      return OpenLoader(progress => {
        SetScene(() => PvpSceneFactory.CreateLocalVsServer());
        return Future.Value();
      });
    }

    public CodeWriter.Async.Future ShowQuestCompleted() {
      // Completes only from onClose, with no loader scene involved.
      var completer = new Completer();
      PushScene(() => new QuestCompletedScene(), overlay: false, onClose: () => completer.Complete());
      return completer.future;
    }

    public CodeWriter.Async.Future ShowQuestNext() {
      var completer = new Completer();
      PushScene(() => new QuestNextScene(), overlay: false, onClose: () => completer.Complete());
      return completer.future;
    }

    public CodeWriter.Async.Future OpenGrab(string title, AwardDef awardDef, bool overlay = true) {
      var completer = new Completer();
      IAppScene scene = null;
      // The closure reads scene, which is assigned inside the factory, so onGrab works only after
      // the scene has been created.
      var onGrab = new Action(() => RouteBack(scene));
      // The overlay flag goes both to the scene and to PushScene. The future completes from
      // onClose, not from onGrab.
      PushScene(() => scene = new StoreGrabScene(title, awardDef, onGrab, overlay), overlay: overlay, onClose: () => {
        completer.Complete();
      });
      return completer.future;
    }

    public CodeWriter.Async.Future<int?> OpenRateUs() {
      var completer = new Completer<int?>();
      IAppScene scene = null;
      // RateUsScene completes the completer itself with a nullable int. After that the router
      // routes back from the scene.
      PushScene(() => scene = new RateUsScene(completer), overlay: false);
      return completer.future.Then(() => RouteBack(scene));
    }

    public CodeWriter.Async.Future<AlertButton> Alert(string title, string message, bool cancellable = true, string positive = null, string negative = null, float timer = 0) {
      var completer = new Completer<AlertButton>();
      // Stays Cancel if the scene closes without a handled button.
      var resultButton = AlertButton.Cancel;

      IAppScene scene = null;
      PushScene(() => scene = new AlertBoxScene(title, message, positive, negative, button => {
        // In a non-cancellable alert a Cancel press is ignored, so the result stays unchanged and
        // the dialog stays open.
        if (!cancellable && button == AlertBoxButton.Cancel)
          return;

        // A Cancel press in a cancellable alert matches no case, keeps the Cancel default and
        // still closes. Close also maps to Cancel.
        switch (button) {
          case AlertBoxButton.Positive:
            resultButton = AlertButton.Positive;
            break;
          case AlertBoxButton.Negative:
            resultButton = AlertButton.Negative;
            break;
          case AlertBoxButton.Close:
            resultButton = AlertButton.Cancel;
            break;
        }

        RouteBack(scene);
      }, timer: timer), overlay: false, onClose: () => {
        // The result is delivered on close, so it is whatever the last handled button set.
        completer.Complete(resultButton);
      });
      return completer.future;
    }
    void IAppRouter.RouteBack(IAppScene scene) {
      RouteBack(scene);
    }
  }
}
