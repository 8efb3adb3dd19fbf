/*
 * View model for a knife day tile in the week bonus list. Unlike the currency tile, its type key
 * comes from the award type, and it adds an icon instead of an amount.
 */
using Assets.game.logic.knivesRepo;
using Assets.game.model.shared.award;
using Assets.game.views.weekBonus;
using Assets.game.views.weekBonus.items;
using CodeWriter.Async;
using CodeWriter.resources;
using CodeWriter.Unity;
using UnityEngine;

namespace Assets.game.scenes.dailyBonus
{
    class WeekBonusKnifeItemViewModel : IWeekBonusKnifeItemViewModel
    {
        private readonly ResourcesService m_resources = Locator.Resolve<ResourcesService>();
        private readonly KnivesRepo m_knivesRepo = Locator.Resolve<KnivesRepo>();

        public WeekBonusKnifeItemViewModel(AwardDef award, int dayNum, Atom<int> currentDay)
        {
            type = Atom.Func(()=>AwardUtils.GetAwardTypeKey(award.type));
            day = Atom.Func(() => DayFormatter.GetDay(dayNum));
            state = Atom.Func(()=>WeekBonusItemStateUtils.GetWeekBonusItemState(dayNum, currentDay.value));
            // The icon is the preview sprite of the knife whose key the award holds, loaded
            // through ResourcesService.
            icon = Atom.Func(()=>m_resources.LoadSprite(m_knivesRepo.GetKnife(award.awardKey).preview));
        }

        public IAtom<string> type { get; set; }

        public IAtom<string> day { get; set; }

        public IAtom<WeekBonusItemState> state { get; set; }

        public string key { get; set; }

        public IAtom<Sprite> icon { get; set; }
    }
}
