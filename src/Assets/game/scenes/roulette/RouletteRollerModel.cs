/*
 * Drives the contents of the roulette reel. Random reel items are drawn from the Roulette
 * categories and items. Knife options are left out when no roulette-visible knife that the player
 * lacks remains. Each draw avoids the winning reward and recent draws. Roll clears that history
 * and raises roll, while SetReward records the won reward and its item model for
 * GetLastWinnedItem. Item models are pooled: callers return them through ReuseModel, and later
 * requests take from that queue before creating new ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeWriter.Async;
using CodeWriter.Localization;
using CodeWriter.Unity;

using Assets.game.views.roulette;
using Assets.game.logic.roulette;
using Assets.game.model.shared.award;
using Assets.game.model.knife;
using Assets.game.logic.knivesRepo;
using Assets.game.logic.account;

namespace Assets.game.scenes.roulette
{
    class RouletteRollerModel : IRouletteRollerModel
    {
        public event Action roll;

        private readonly KnivesRepo m_knivesRepo = Locator.Resolve<KnivesRepo>();
        private readonly IAccount m_account = Locator.Resolve<IAccount>();
        private readonly Roulette m_roulette = Locator.Resolve<Roulette>();

        /// <summary>
        /// Compares rewards for the repeat checks in CanBeNextReward.
        /// </summary>
        private SpinRewardHumanComparer m_rewardComparer = new SpinRewardHumanComparer();

        /// <summary>
        /// History of recent random draws, which GetRandomItem keeps to at most six entries.
        /// </summary>
        private Queue<AwardDef> m_lastRewards = new Queue<AwardDef>();
        private AwardDef m_winnedReward;
        private RouletteRollerItemModel m_winnedItemModel;
        // Allows to track only visible items
        private IAtom<IEnumerable<KnifeDef>> m_visibleKnives;
        /// <summary>
        /// Models returned through ReuseModel; they are handed out again before any new model is
        /// made.
        /// </summary>
        private Queue<RouletteRollerItemModel> m_modelsPool = new Queue<RouletteRollerItemModel>();
        /// <summary>
        /// Per-rarity filters over m_visibleKnives, keyed by GetRarityKey, which is the key that
        /// roulette items give in knifeRarity.
        /// </summary>
        private Dictionary<string, IAtom<IEnumerable<KnifeDef>>> m_visibleKnivesByRarity = new Dictionary<string, IAtom<IEnumerable<KnifeDef>>>();

        public RouletteRollerModel()
        {
            // Updates the roulette's item amounts using the account's current spin gold fee before
            // any draw.
            m_roulette.UpdateItemsAmounts(m_account.spinGoldFee.value);

            // Feature required to show only knives, not owned by player
            m_visibleKnives = Atom.Func(() =>
                m_knivesRepo.GetKnives()
                            .Where(k => k.visibleInRoulette)
                            .Where(k => !m_account.HasKnife(k.key)),
            AtomRefreshStrategy.Persistent);

            var rarities = KnifeUtils.AllKnifeRarities;
            foreach (KnifeRarity rarity in rarities)
            {
                m_visibleKnivesByRarity.Add(rarity.GetRarityKey(), Atom.Func(
                    () => m_visibleKnives.value.Where(k => k.rarity == rarity),
                    AtomRefreshStrategy.Persistent
                ));
            }
        }

        public void SetReward(AwardDef reward)
        {
            m_winnedReward = reward;
            m_winnedItemModel = GetRouletteRollerItemModel(m_winnedReward);
        }

        public void Roll()
        {
            m_lastRewards.Clear();
            // Setting a zero-gold winning reward means draws made during the roll are compared
            // against that award until SetReward replaces it.
            SetReward(AwardDef.NewGoldAward(0));

            if (roll != null)
                roll();
        }

        public IRouletteRollerItemModel GetLastWinnedItem()
        {
            return m_winnedItemModel;
        }

        public IRouletteRollerItemModel GetRandomItem()
        {
            AwardDef reward;
            var times = 0;
            // The loop redraws while CanBeNextReward rejects the result. The check times++ < 5
            // allows at most six draws, and the sixth is kept even if it is rejected.
            do
            {
                // Knife categories are skipped when no visible knife remains. Below, knife items
                // whose rarity has no visible knife are skipped, so GetRandomElement has a knife
                // to pick for any knife item.
                var categories = m_roulette.GetCategories()
                             .Where(c => c.type != "knife" || m_visibleKnives.value.Any())
                             .ToArray();
                var randomCategory = categories[UnityEngine.Random.Range(0, categories.Length)];

                var items = m_roulette.GetItems(randomCategory)
                                      .Where(o => o.type != "knife" || m_visibleKnivesByRarity[o.knifeRarity].value.Any())
                                      .ToArray();
                var randomItem = items[UnityEngine.Random.Range(0, items.Length)];

                reward = GetRandomElement(randomItem);

            } while (times++ < 5 && !CanBeNextReward(reward));

            // Dequeuing only above five, before enqueueing, caps the queue at six: at six entries,
            // one is removed and one is added.
            if (m_lastRewards.Count > 5)
                m_lastRewards.Dequeue();

            m_lastRewards.Enqueue(reward);

            return GetRouletteRollerItemModel(reward);
        }

        /// <summary>
        /// A draw is rejected if it equals the winning reward, matches the most recent draw in type
        /// and amount, or equals any draw in the history. With an empty history, only the winner
        /// check applies.
        /// </summary>
        private bool CanBeNextReward(AwardDef reward)
        {
            if (m_rewardComparer.Equals(reward, m_winnedReward))
                return false;
            if (m_lastRewards.Count == 0)
                return true;
            if (m_rewardComparer.TypeAmountEquals(reward, m_lastRewards.Last()))
                return false;
            return m_lastRewards.All(last => !m_rewardComparer.Equals(last, reward));
        }

        /// <summary>
        /// The model must be a RouletteRollerItemModel, because the cast throws otherwise.
        /// </summary>
        public void ReuseModel(IRouletteRollerItemModel model)
        {
            m_modelsPool.Enqueue((RouletteRollerItemModel) model);
        }

        /// <summary>
        /// Pooled models are reused as they are, with only their reward replaced; their derived
        /// atoms then read the new reward.
        /// </summary>
        private RouletteRollerItemModel GetRouletteRollerItemModel(AwardDef awardDef)
        {
            var res = m_modelsPool.Count > 0 
                ? m_modelsPool.Dequeue()
                : new RouletteRollerItemModel();
            res.reward.value = awardDef;
            return res;
        }

        /// <summary>
        /// Knife items pick a random visible, unowned knife of the item's rarity as awardKey, and
        /// other types leave awardKey null. The amount comes from item.amount.Get() on each draw.
        /// </summary>
        private AwardDef GetRandomElement(RouletteItem item)
        {
            string awardKey = null;
            if (item.type == "knife")
            {
                var knives = m_visibleKnivesByRarity[item.knifeRarity].value.ToArray();
                awardKey = knives[UnityEngine.Random.Range(0, knives.Length)].key;
            }
            return new AwardDef()
            {
                type = AwardUtils.GetAwardType(item.type),
                amount = item.amount.Get(),
                awardKey = awardKey
            };
        }

        /// <summary>
        /// Forwards the view's roll start to onRollBegin, if it is set; OnRollEnd does the same
        /// with onRollEnd.
        /// </summary>
        public void OnRollBegin()
        {
            if (onRollBegin != null)
            {
                onRollBegin();
            }
        }

        public Action onRollBegin = null;

        public void OnRollEnd()
        {
            if (onRollEnd != null)
            {
                onRollEnd();
            }
        }

        public Action onRollEnd = null;
    }
}
