/*
 * Claims the current day's week bonus. It fails if no bonus is available, otherwise it looks up
 * that day's award, advances the bonus and reports it to analytics. It then grants the award
 * through GrantAwardCommand and shows the grab scene.
 */
using CodeWriter.Async;
using CodeWriter.Unity;
using Assets.game.logic.weekBonus;
using Assets.game.commands;
using Assets.game.logic.analytics;
using CodeWriter.Localization;

namespace Assets.game.scenes.commands {
  public sealed class GrabWeekBonusCommand : ICommand {}

  [CommandHandler(typeof(GrabWeekBonusCommand))]
  public sealed class GrabWeekBonusCommandHandler : ICommandHandler<GrabWeekBonusCommand>, IHasWrapper {
    readonly WeekBonus m_weekBonus = Locator.Resolve<WeekBonus>();
    readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
    readonly IAppRouter m_router = Locator.Resolve<IAppRouter>();
    readonly IAppContext m_context = Locator.Resolve<IAppContext>();

    public object CreateWrapper() {
      return new HandlerWrapper<GrabWeekBonusCommandHandler, GrabWeekBonusCommand>(this);
    }

    public Future Execute(GrabWeekBonusCommand command) {
      return Future.Run(() => {
        if (!m_weekBonus.canGetNextBonus.value)
          throw new System.InvalidOperationException();

        // The day is read before ActivateNextBonus, so the award and the analytics use the day
        // being claimed.
        var currentDay = m_weekBonus.currentDay.value;

        var award = m_weekBonus.GetAwardByDay(currentDay);
        m_weekBonus.ActivateNextBonus();
        m_analytics.TakeDailyBonus(currentDay);

        return Future.Value()
          .Then(() => m_context.ExecuteCommand(new GrantAwardCommand(award)))
          .Then(() => {
            // The returned future completes when the grab scene closes.
            var title = Localization.Localize("DAILYBONUS_REWARD_TITLE");
            return m_router.OpenGrab(title, award);
          });
      });
    }
  }
}
