/*
 * Display model for one roulette slot. A single reward atom drives four derived atoms: the type
 * key, the localized amount, the knife rarity key and the knife preview sprite.
 * RouletteRollerModel pools these models and reuses one by assigning reward.value, which the
 * derived atoms read.
 */
using System;
using CodeWriter.Async;
using CodeWriter.Localization;
using CodeWriter.resources;
using CodeWriter.Unity;
using UnityEngine;

using Assets.game.logic.roulette;
using Assets.game.views.roulette;
using Assets.game.model.shared.award;
using Assets.game.model.knife;
using Assets.game.logic.knivesRepo;

namespace Assets.game.scenes.roulette
{
    class RouletteRollerItemModel : IRouletteRollerItemModel
    {
        private readonly KnivesRepo m_knivesRepo = Locator.Resolve<KnivesRepo>();
        private readonly ResourcesService m_resources = Locator.Resolve<ResourcesService>();

        public RouletteRollerItemModel()
        {
            // Starts as null; the derived atoms dereference reward.value, so a reward must be
            // assigned before they are read.
            reward = Atom.Value<AwardDef>(null, AtomRefreshStrategy.Persistent);

            type = Atom.Func<string>(() => {
                return AwardUtils.GetAwardTypeKey(reward.value.type);
            }, AtomRefreshStrategy.Persistent);

            amount = Atom.Func<string>(() => {
                return Localization.Localize("ROULETTE_AMOUNT", "num", reward.value.amount);
            }, AtomRefreshStrategy.Persistent);

            knifeRarity = Atom.Func(() => {
                // Rewards that are not knives use the "default" rarity key here and a null sprite
                // below.
                if (reward.value.type != AwardType.Knife)
                {
                    return "default";
                }
                // For knife rewards, awardKey holds the knife key, which is looked up in the
                // knives repository for rarity and preview.
                var knife = m_knivesRepo.GetKnife(reward.value.awardKey);
                return knife.rarity.GetRarityKey();
            }, AtomRefreshStrategy.Persistent);

            knifeSprite = Atom.Func(() => {
                if (reward.value.type != AwardType.Knife)
                {
                    return null;
                }
                var knife = m_knivesRepo.GetKnife(reward.value.awardKey);
                return m_resources.LoadSprite(knife.preview);
            }, AtomRefreshStrategy.Persistent);
        }

        public Atom<AwardDef> reward { get; private set; }
        public IAtom<string> knifeRarity { get; private set; }
        public IAtom<Sprite> knifeSprite { get; private set; }
        public IAtom<string> amount { get; private set; }
        public IAtom<string> type { get; private set; }
    }
}
