/*
 * Answers shop-display questions about items: whether a price type can be paid, how the price
 * should read in the current language, and what unlocks a knife or level award. It reads from the
 * ads store, the purchase store, quests, the knife, level and knife-set repositories and a named
 * roulette SkinnerBox, all resolved from the Locator when the helper is created.
 */
using System;
using Assets.game.logic.adsStore;
using Assets.game.logic.skinnerBox;
using Assets.game.model.knife;
using Assets.game.model.level;
using Assets.game.model.shared.award;
using Assets.game.model.shared.price;
using CodeWriter.Localization;
using CodeWriter.Purchasing;
using CodeWriter.Unity;
using Assets.game.logic.knifeSetsRepo;
using Assets.game.logic.knivesRepo;
using Assets.game.logic.levelsRepo;
using Assets.game.logic.quests;

using PriceType = Assets.game.model.shared.price.PriceType;

namespace Assets.game.scenes.helpers
{
    class PriceHelper
    {
        private readonly AdsStore m_adsStore = Locator.Resolve<AdsStore>();
        private readonly IStore m_store = Locator.Resolve<IStore>();
        private readonly Quests m_quests = Locator.Resolve<Quests>();
        private readonly KnivesRepo m_knivesRepo = Locator.Resolve<KnivesRepo>();
        private readonly LevelsRepo m_levelsRepo = Locator.Resolve<LevelsRepo>();
        private readonly KnifeSetsRepo m_knifeSetsRepo = Locator.Resolve<KnifeSetsRepo>();
        private readonly SkinnerBox m_rouletteSkinnerBox = Locator.Resolve<SkinnerBox>(Defines.ServiceNames.RouletteSkinnerBox);

        public PriceHelper()
        {
        }

        /// <summary>
        /// Free items are never buyable; every other listed price type is; an unrecognized type
        /// throws.
        /// </summary>
        public bool CanBuy(string itemKey, PriceDef priceDef)
        {
            switch (priceDef.type)
            {
                case PriceType.Free:
                    return false;
                case PriceType.Ads:
                    return true;
                case PriceType.IAP:
                    return true;
                case PriceType.Tickets:
                    return true;
                default:
                    throw new ArgumentException("Unknown price type " + priceDef.type);
            }
        }

        public string GetLocalizedPrice(string itemKey, PriceDef priceDef)
        {
            switch (priceDef.type)
            {
                case PriceType.Ads:
                    // Ads prices show how many views are left, as reported by the ads store for
                    // this item and required amount.
                    var left = m_adsStore.Left(itemKey, priceDef.amount);
                    return Localization.Localize("PRICE_ADS", "num", left);
                case PriceType.IAP:
                    // An IAP product the store already reports as held shows the restore text
                    // instead of a price; otherwise the store's price, or the unavailable text
                    // when it returns null.
                    if (m_store.HasProduct(itemKey))
                    {
                        return Localization.Localize("KNIFE_RESTORE");
                    }
                    return m_store.GetProductPrice(itemKey) ?? Localization.Localize("PRICE_UNAVAILABLE");
                case PriceType.Tickets:
                    return Localization.Localize("PRICE_TICKET", "num", priceDef.amount);
                case PriceType.Free:
                    return string.Empty;
                default:
                    throw new ArgumentException("Unknown price type " + priceDef.type);
            }
        }

        /// <summary>
        /// Checks in priority order and returns the first match: a knife whose price is not Free,
        /// which yields an empty string because its price is shown instead; the knife's or level's
        /// own requirement text; membership in a knife set; a roulette award; a quest extra award
        /// with its target; and finally the nothing-required text. For example a Free knife with no
        /// requirement that belongs to a set returns COLLECTION_SET_AWARD.
        /// </summary>
        public string GetLocalizedRequirement(AwardDef awardDef)
        {
            var isKnife = awardDef.type == AwardType.Knife;
            var isLevel = awardDef.type == AwardType.Level;

            var knife = isKnife ? m_knivesRepo.GetKnife(awardDef.awardKey) : null;
            var level = isLevel ? m_levelsRepo.GetLevel(awardDef.awardKey) : null;
            if (knife != null && knife.price.type != PriceType.Free)
            {
                // price instead of requirement
                return string.Empty;
            }
            if (knife != null && knife.requirement != null)
            {
                return Localization.Localize(knife.requirement);
            }
            if (level != null && level.requirement != null)
            {
                return Localization.Localize(level.requirement);
            }

            if (isKnife || isLevel)
            {
                if (m_knifeSetsRepo.IsAward(awardDef))
                {
                    return Localization.Localize("COLLECTION_SET_AWARD");
                }
            }

            if (isKnife || isLevel)
            {
                if (m_rouletteSkinnerBox.IsAward(awardDef))
                {
                    return Localization.Localize("COLLECTION_ROULETTE_BOX_AWARD");
                }
            }

            int questTarget;
            // Unlike the set and roulette checks, the quest check runs for any award type.
            if (m_quests.IsQuestExtraAward(awardDef, out questTarget))
            {
                return Localization.Localize("COLLECTION_QUEST_REQUIRED", "num", questTarget);
            }

            return Localization.Localize("COLLECTION_NOTHING_REQUIRED");
        }
    }
}
