/*
 * Week bonus screen: the constructor builds one view model and hands it to CreateView. The model's
 * atoms read the WeekBonus service for grab availability, countdown text and the per-day item
 * tiles. The grab action runs GrabWeekBonusCommand and then leaves the scene.
 */
using System;
using System.Linq;
using Assets.game.logic.weekBonus;
using Assets.game.model.shared.award;
using Assets.game.scenes.commands;
using Assets.game.views.weekBonus;
using Assets.game.views.weekBonus.items;
using CodeWriter.Async;
using CodeWriter.Localization;
using CodeWriter.Unity;

namespace Assets.game.scenes.dailyBonus
{
    class WeekBonusScene : SingleViewScene<WeekBonusView, IWeekBonusViewModel>
    {
        private readonly WeekBonus m_weekBonus = Locator.Resolve<WeekBonus>();

        public WeekBonusScene()
        {
            CreateView(Defines.UI.WeekBonus, CreateWeekBonusViewModel());
            
        }

        private IWeekBonusViewModel CreateWeekBonusViewModel()
        {
            return new WeekBonusViewModel
            {
                canGrab = Atom.Func(()=>m_weekBonus.canGetNextBonus.value),
                timeLeft = Atom.Func(() =>
                    {
                        var tl = m_weekBonus.timeToNextBonus.value;
                        // When no remaining time is available, the label is an empty string.
                        if (tl == null) return string.Empty;
                        // Hours are whole TotalHours, while minutes and seconds are components. So
                        // 1 day 2 h 5 min gives hours 26 and key TIME_H_M, 4 min 10 s gives
                        // TIME_M_S, and 40 s gives TIME_S.
                        var hours = (int)tl.Value.TotalHours;
                        var min = tl.Value.Minutes;
                        var sec = tl.Value.Seconds;

                        var key = hours >= 1 ? "TIME_H_M" : (min >= 1 ? "TIME_M_S" : "TIME_S");
                        return Localization.Localize(key,
                            "hour", hours, "min", min, "sec", sec);
                    }),
                items = Atom.Func(()=>
                {
                    // Days run from 1 to daysCount inclusive, so 7 yields days 1 to 7, each with
                    // its own award.
                    return Enumerable.Range(1, m_weekBonus.daysCount)
                        .Select(day => CreateItemViewModel(m_weekBonus.GetAwardByDay(day), day))
                        .ToArray();
                }),
                onGrab = () =>
                {
                    context.ExecuteCommand(new GrabWeekBonusCommand())
                        .WhenComplete(() =>router.RouteBack(this));
                }
            };
        }

        private IWeekBonusItemViewModel CreateItemViewModel(AwardDef awardDef, int day)
        {
            // Gold and Ticket share the currency tile, and any other award type throws
            // ArgumentException from inside the items lambda.
            switch (awardDef.type)
            {
                case AwardType.Knife: return CreateKnifeItemViewModel(awardDef, day);
                case AwardType.Gold: 
                case AwardType.Ticket: 
                    return CreateCurrencyItemViewModel(awardDef, day);
                default: throw new ArgumentException(awardDef.type + "not supported in weekBonus");
            }

        }

        private IWeekBonusItemViewModel CreateKnifeItemViewModel(AwardDef awardDef, int day)
        {
            // Every tile gets the same currentDay atom, so all their states come from one shared
            // value.
            return new WeekBonusKnifeItemViewModel(awardDef, day, m_weekBonus.currentDay);
        }

        private IWeekBonusItemViewModel CreateCurrencyItemViewModel(AwardDef awardDef, int day)
        {
            return new WeekBonusCurrencyItemViewModel(awardDef, day, m_weekBonus.currentDay);
        }
    }
}
