/*
 * Applies one award to the account inside Future.Run. Gold and ticket amounts are added to their
 * balances, and gold also advances the quest gold property. Knife and level keys are appended only
 * when the account lacks them, and any other award type throws. Other handlers reach this one by
 * passing a GrantAwardCommand to ExecuteCommand, and CreateWrapper exposes it through the typed
 * wrapper.
 */
using System;
using System.Linq;
using CodeWriter.Async;
using CodeWriter.Logging;
using CodeWriter.Quests;
using CodeWriter.Unity;
using Assets.game.model.knife;
using Assets.game.model.level;
using Assets.game.model.shared.award;
using Assets.game.logic.analytics;
using Assets.game.logic.account;

namespace Assets.game.commands
{
    [CommandHandler(typeof(GrantAwardCommand))]
    public sealed class GrantAwardCommandHandler : ICommandHandler<GrantAwardCommand>, IHasWrapper
    {
        private static readonly CodeWriter.Logging.ILog m_log = LogManager.GetLogger<GrantAwardCommand>();

        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        private readonly QuestSystem m_questSystem = Locator.Resolve<QuestSystem>();
        private readonly IAccount m_account = Locator.Resolve<IAccount>();

        public object CreateWrapper()
        {
            return new HandlerWrapper<GrantAwardCommandHandler, GrantAwardCommand>(this);
        }

        public Future Execute(GrantAwardCommand command)
        {
            return Future.Run(() =>
            {
                switch (command.awardDef.type)
                {
                    case AwardType.Gold:
                        m_account.gold.value += command.awardDef.amount;
                        // Only gold awards feed the quest gold property; ticket awards leave it
                        // untouched.
                        m_questSystem.IncrementProperty(QuestDefines.Properties.Gold, command.awardDef.amount);
                        break;
                    case AwardType.Ticket:
                        m_account.tickets.value += command.awardDef.amount;
                        break;
                    case AwardType.Knife:
                        // The HasKnife check keeps a repeat award from reporting a second unlock
                        // to analytics; Union alone would already drop a duplicate key.
                        if (!m_account.HasKnife(command.awardDef.awardKey))
                        {
                            // A new array is assigned to value rather than the old one being
                            // edited, so the account's stored array is replaced.
                            m_account.knives.value = m_account.knives.value.Union(new[] {command.awardDef.awardKey}).ToArray();
                            m_analytics.KnifeUnlocked(command.awardDef.awardKey);
                        }
                        break;
                    case AwardType.Level:
                        if (!m_account.HasLevel(command.awardDef.awardKey))
                        {
                            m_account.levels.value = m_account.levels.value.Union(new[] {command.awardDef.awardKey}).ToArray();
                        }
                        break;
                    default:
                        // Thrown before the debug log, so an unknown type leaves the account
                        // unchanged and logs nothing.
                        throw new ArgumentOutOfRangeException("awardDef.type", "Unknown: " + command.awardDef.type);
                }

                m_log.DebugFormat("Completed, award={0}", command.awardDef);
            });
        }
    }
}
