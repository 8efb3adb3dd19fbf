/*
 * Shows one knife at a time out of the list in props and lets the player page through it, buy,
 * select and read the skill. A mutable index atom feeds a derived knife atom, and every field of
 * the view model is a function of that knife, so stepping the index changes what each field
 * reports.
 */
using System;
using System.Linq;
using Assets.game.logic.account;
using Assets.game.logic.knivesRepo;
using Assets.game.model.knife;
using Assets.game.model.shared.award;
using Assets.game.scenes.helpers;
using Assets.game.views.collectionDetails;
using CodeWriter.Async;
using CodeWriter.Localization;
using CodeWriter.resources;
using CodeWriter.Unity;

namespace Assets.game.scenes.knifeDetails
{
    class KnifeDetailsScene : SingleViewScene<CollectionDetailsView, ICollectionDetailsModel>
    {
        private readonly KnivesRepo m_knivesRepo = Locator.Resolve<KnivesRepo>();
        private readonly ResourcesService m_resources = Locator.Resolve<ResourcesService>();
        private readonly IAccount m_account = Locator.Resolve<IAccount>();
        private readonly PriceHelper m_priceHelper = new PriceHelper();
        /// <summary>
        /// Position in props.knives; it starts at props.currentKnifeIndex, which must lie within
        /// the array, since only onPrev and onNext clamp it.
        /// </summary>
        private readonly Atom<int> m_index;
        private readonly IAtom<KnifeDef> m_knife;

        public KnifeDetailsScene(KnifeDetailsProps props)
        {
            m_index = Atom.Value(props.currentKnifeIndex);
            // props.knives holds the keys passed to GetKnife; the current def is looked up from
            // the index each time this atom is evaluated.
            m_knife = Atom.Func(() => m_knivesRepo.GetKnife(props.knives[m_index.value]));

            // onPrev and onNext clamp to 0 and Length - 1: with 5 knives at index 4, onNext keeps
            // 4 and isLast stays true. canBuy needs the price helper's approval and that the knife
            // is not owned; speeds has one flag per entry of AllKnifeModes, true where the knife's
            // modes contain it; a null skillIcon gives a null sprite.
            CreateView(Defines.UI.CollectionDetails, new CollectionDetailsModel
            {
                isFirst = Atom.Func(() => m_index.value == 0),
                isLast = Atom.Func(() => m_index.value == props.knives.Length - 1),
                knife = Atom.Func(() => m_knife.value.key),
                knifeRarity = Atom.Func(() => KnifeUtils.GetRarityKey(m_knife.value.rarity)),
                knifeSprite = Atom.Func(() => m_resources.LoadSprite(m_knife.value.preview)),
                skillIcon = Atom.Func(() => m_knife.value.skillIcon != null ? m_resources.LoadSprite(m_knife.value.skillIcon) : null),
                speeds = Atom.Func(() => KnifeUtils.AllKnifeModes.Select(m => Array.IndexOf(m_knife.value.modes, m) != -1).ToArray()),
                price = Atom.Func(() => m_priceHelper.GetLocalizedPrice(m_knife.value.key, m_knife.value.price)),
                canBuy = Atom.Func(() => m_priceHelper.CanBuy(m_knife.value.key, m_knife.value.price) && !m_account.HasKnife(m_knife.value.key)),
                requirement = Atom.Func(() => m_priceHelper.GetLocalizedRequirement(AwardDef.NewKnifeAward(m_knife.value.key))),
                revealed = Atom.Func(() => m_account.HasKnife(m_knife.value.key)),
                selected = Atom.Func(() => m_account.activeKnife.value == m_knife.value.key),
                onPrev = () => m_index.value = Math.Max(m_index.value - 1, 0),
                onNext = () => m_index.value = Math.Min(m_index.value + 1, props.knives.Length - 1),
                onBuy = () => props.onBuyClick.TryInvoke(m_knife.value),
                onSelect = () => props.onSelectClick.TryInvoke(m_knife.value),
                onSkill = ShowSkill,
                onClose = () => router.RouteBack(this)
            });
        }

        /// <summary>
        /// Localizes the current knife's skillTooltip as the alert message, with a localized title
        /// and OK label.
        /// </summary>
        private void ShowSkill()
        {
            var title = Localization.Localize("SKILL_POPUP_TITLE");
            var ok = Localization.Localize("SKILL_POPUP_OK");
            var message = Localization.Localize(m_knife.value.skillTooltip);
            router.Alert(title, message, true, ok);
        }
    }
}
