/*
 * Defines the command and handler for claiming a knife set's reward. If the set is already marked
 * grabbed, the handler returns a completed future. Otherwise it logs, reports the claim to
 * analytics and records the set as grabbed on the account. It then issues a GrantAwardCommand with
 * the set's award through the app context and returns that command's future.
 */
using CodeWriter.Async;
using CodeWriter.Logging;
using CodeWriter.Unity;
using Assets.game.logic.analytics;
using Assets.game.logic.account;
using Assets.game.logic.knifeSetsRepo;
using Assets.game.interactors;

namespace Assets.game.commands
{
    public sealed class RevealKnifeSetCommand : ICommand
    {
        public RevealKnifeSetCommand(string knifeSet)
        {
            this.knifeSet = knifeSet;
        }

        public string knifeSet { get; private set; }
    }

    [CommandHandler(typeof(RevealKnifeSetCommand))]
    public sealed class RevealKnifeSetCommandHandler : ICommandHandler<RevealKnifeSetCommand>, IHasWrapper
    {
        private static readonly CodeWriter.Logging.ILog m_log = LogManager.GetLogger<RevealKnifeSetCommandHandler>();

        private readonly IAccount m_account = Locator.Resolve<IAccount>();
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        private readonly KnifeSetsRepo m_knifeSetsRepo = Locator.Resolve<KnifeSetsRepo>();
        private readonly KnifeSetsInteractor m_knifeSetsInteractor = Locator.Resolve<KnifeSetsInteractor>();
        private readonly IAppContext m_context = Locator.Resolve<IAppContext>();

        public object CreateWrapper()
        {
            return new HandlerWrapper<RevealKnifeSetCommandHandler, RevealKnifeSetCommand>(this);
        }

        public Future Execute(RevealKnifeSetCommand command)
        {
            // A set already listed in the account's grabbed sets returns here, so claiming it
            // again yields no second award.
            var isGrabbed = m_knifeSetsInteractor.IsGrabbed(command.knifeSet);
            if (isGrabbed.value)
            {
                return Future.Value();
            }

            m_log.DebugFormat("KnifeSet {0} revealed", command.knifeSet);
            m_analytics.GrabCollectionReward(command.knifeSet);
            // The set is recorded before the grant is issued, so it counts as grabbed even if
            // granting the award later fails.
            m_account.AddGrabbedKnifeSet(command.knifeSet);

            var knifeSetDef = m_knifeSetsRepo.GetKnifeSet(command.knifeSet);

            return m_context.ExecuteCommand(new GrantAwardCommand(knifeSetDef.award));
        }
    }
}
