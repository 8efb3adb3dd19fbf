/*
 * Runs one roulette spin as a chain of futures. First it charges the gold or ticket fee and waits
 * for the caller's onFeeTaken callback. It then advances the fee index and picks a category and an
 * item through named switchers, offering only what can still drop. The chosen item becomes an
 * award, granted via GrantAwardCommand; the chain then updates item amounts, saves storage and
 * yields the award. Knife choices come from atoms listing roulette-droppable knives the account
 * lacks, grouped by rarity key, and the award is kept in a field shared by the steps.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CodeWriter.Async;
using CodeWriter.Logging;
using CodeWriter.Switchers;
using CodeWriter.Storage;
using CodeWriter.Unity;
using Assets.game.model.knife;
using Assets.game.model.shared.award;
using Assets.game.logic.analytics;
using Assets.game.logic.roulette;
using Assets.game.logic.knivesRepo;
using Assets.game.logic.account;

namespace Assets.game.commands
{
    public enum SpinType
    {
        Gold,
        Ticket,
    }

    /// <summary>
    /// onFeeTaken lets the caller run work after the fee is paid and before the prize is picked;
    /// when it is null, the chain continues with a completed future.
    /// </summary>
    public sealed class SpinRouletteCommand : ICommand<AwardDef>
    {
        public SpinRouletteCommand(SpinType spinType)
        {
            this.spinType = spinType;
        }

        public SpinType spinType { get; private set; }

        /// <summary>
        /// Callback once the spin fee is taken.
        /// </summary>
        public Func<Future> onFeeTaken { get; set; }
    }

    [CommandHandler(typeof(SpinRouletteCommand))]
    public sealed class SpinRouletteCommandHandler : ICommandHandler<SpinRouletteCommand, AwardDef>, IHasWrapper
    {
        private static readonly CodeWriter.Logging.ILog m_log = LogManager.GetLogger<SpinRouletteCommandHandler>();

        private readonly KnivesRepo m_knivesRepo = Locator.Resolve<KnivesRepo>();
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        private readonly Roulette m_roulette = Locator.Resolve<Roulette>();
        private readonly IAccount m_account = Locator.Resolve<IAccount>();
        private readonly ISwitcher<RouletteCategory> m_categorySwitcher = Locator.Resolve<ISwitcher<RouletteCategory>>(Defines.ServiceNames.Switcher.ROULETTE_CATEGORY);
        private readonly ISwitcher<RouletteItem> m_itemSwitcher = Locator.Resolve<ISwitcher<RouletteItem>>(Defines.ServiceNames.Switcher.ROULETTE_ITEM);
        private readonly ISwitcher<string> m_knifeSwitcher = Locator.Resolve<ISwitcher<string>>(Defines.ServiceNames.Switcher.ROULETTE_KNIVES);
        private readonly IStorage m_storage = Locator.Resolve<IStorage>();
        private readonly IAppContext m_context = Locator.Resolve<IAppContext>();

        /// <summary>
        /// Knives flagged droppableFromRoulette that the account does not own; Where is deferred,
        /// so ownership is tested each time the result is enumerated.
        /// </summary>
        private readonly IAtom<IEnumerable<KnifeDef>> m_droppableKnives;
        /// <summary>
        /// Keyed by rarity key; looking up an item's knifeRarity that is not among AllKnifeRarities
        /// throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, IAtom<IEnumerable<KnifeDef>>> m_droppableKnivesByRarity = new Dictionary<string, IAtom<IEnumerable<KnifeDef>>>();

        /// <summary>
        /// Set in the selection step and read by the final step to log and return the award.
        /// </summary>
        private AwardDef m_reward;

        public SpinRouletteCommandHandler()
        {
            m_droppableKnives = Atom.Func(() =>
            {
                // Knives which can be grabbed from roulette and which aren't unlocked yet
                return m_knivesRepo.GetKnives().Where(k => k.droppableFromRoulette).Where(k => !m_account.HasKnife(k.key));
            });

            var rarities = KnifeUtils.AllKnifeRarities;
            foreach (var rarity in rarities)
            {
                // Each lambda captures its own rarity, since foreach variables are fresh per
                // iteration in C# 5 and later.
                m_droppableKnivesByRarity.Add(rarity.GetRarityKey(), Atom.Func(() => m_droppableKnives.value.Where(k => k.rarity == rarity)));
            }
        }

        public object CreateWrapper()
        {
            return new HandlerWrapper<SpinRouletteCommandHandler, SpinRouletteCommand, AwardDef>(this);
        }

        public Future<AwardDef> Execute(SpinRouletteCommand command)
        {
            return Future.Run(() =>
            {
                m_roulette.UpdateItemsAmounts(m_account.spinGoldFee.value);
                switch (command.spinType)
                {
                    case SpinType.Gold:
                        var goldFee = m_account.spinGoldFee.value;
                        // For example, 90 gold against a fee of 100 throws
                        // NotEnoughCurrencyException before anything is deducted.
                        if (m_account.gold.value < goldFee)
                        {
                            throw new NotEnoughCurrencyException("gold", goldFee, m_account.gold.value);
                        }

                        m_account.gold.value -= goldFee;

                        m_analytics.SpinRouletteGold(goldFee);
                        break;

                    case SpinType.Ticket:
                        var ticketsFee = m_account.spinTicketsFee.value;
                        if (m_account.tickets.value < ticketsFee)
                        {
                            throw new NotEnoughCurrencyException("ticket", ticketsFee, m_account.tickets.value);
                        }

                        m_account.tickets.value -= ticketsFee;

                        m_analytics.SpinRouletteTicket();
                        break;

                    default:
                        throw new System.ArgumentException("Unknown spinType: " + command.spinType);
                }
            }).Then(() => command.onFeeTaken?.Invoke() ?? Future.Value()).Then(() => // Wait some animations
            {
                // Index fee increment
                switch (command.spinType)
                {
                    case SpinType.Gold:
                        // Runs only after the fee is charged and the callback has finished, so the
                        // fee read above predates this increment.
                        m_account.IncrementGoldFeeIndex();
                        break;
                    case SpinType.Ticket:
                        m_account.IncrementTicketFeeIndex();
                        break;
                }

                m_roulette.Refresh();

                // Find droppable knives
                var availableCategories = m_roulette.GetCategories().Where(c => c.type != "knife" || m_droppableKnives.value.Any()).ToArray();

                var selectedRouletteCategory = m_categorySwitcher.Switch(availableCategories);

                // Knife items are also filtered by rarity, so an item is left out when every
                // droppable knife of its rarity is already owned.
                var availableRouletteItems = m_roulette.GetItems(selectedRouletteCategory).Where(o => o.type != "knife" || m_droppableKnivesByRarity[o.knifeRarity].value.Any()).ToArray();

                var selectedRouletteItem = m_itemSwitcher.Switch(availableRouletteItems);

                // goods rises once per spin that picks this category, and both updates happen
                // before the award is granted.
                selectedRouletteCategory.goods++;
                selectedRouletteCategory.RecalculateProbabilities(selectedRouletteItem);

                switch (selectedRouletteItem.type)
                {
                    case "knife":
                        // Collects the still-droppable keys of the item's rarity; the knife
                        // switcher picks one, and the repo turns that key back into a definition.
                        var knives = m_droppableKnivesByRarity[selectedRouletteItem.knifeRarity].value.Select(k => k.key).ToArray();
                        var knifeKey = m_knifeSwitcher.Switch(knives);
                        var knife = m_knivesRepo.GetKnife(knifeKey);

                        m_reward = AwardDef.NewKnifeAward(knife.key);
                        m_analytics.RouletteWinKnife(knife.rarity, knife.key);
                        break;
                    case "gold":
                        var goldAmount = selectedRouletteItem.amount.Get();
                        m_reward = AwardDef.NewGoldAward(goldAmount);
                        break;
                    case "ticket":
                        var ticketsAmount = selectedRouletteItem.amount.Get();
                        m_reward = AwardDef.NewTicketAward(ticketsAmount);
                        break;
                    default:
                        // By this point the fee has been charged and the fee index advanced.
                        throw new Exception("Unknown award type " + selectedRouletteItem.type);
                }

                // Returning the grant's future makes the next step wait until the award is
                // applied.
                return m_context.ExecuteCommand(new GrantAwardCommand(m_reward));
            }).Then(() =>
            {
                // Amounts are updated again with the current gold fee, and then storage is saved
                // once, after the charge, index change, grant and update.
                m_roulette.UpdateItemsAmounts(m_account.spinGoldFee.value);
                m_storage.Save();

                m_log.DebugFormat("Roulette spin: spinType={0}, reward={1}", command.spinType, m_reward);

                return Future.Value(m_reward);
            });
        }
    }
}
