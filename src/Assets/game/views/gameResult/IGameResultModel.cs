/*
 * The game result screen: score texts, ads and roulette flags, a skill icon and quest fields as
 * atoms, with one callback per button and one for skipping the quest. The five quest fields match
 * IQuestPanel's members in type and order.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.gameResult
{
    public interface IGameResultModel
    {
        IAtom<string> adsAward { get; }
        IAtom<string> bestScore { get; }
        IAtom<string> score { get; }
        IAtom<bool> canSpinRoulette { get; }
        IAtom<bool> isAdsAvailable { get; }
        IAtom<Sprite> skillAdsIcon { get; }
        IAtom<string> questTitle { get; }
        IAtom<string> questText { get; }
        IAtom<string> questNumber { get; }
        IAtom<float> questProgress { get; }
        IAtom<bool> questCanClose { get; }
        void OnAdsClick();
        void OnCollectionClick();
        void OnMenuClick();
        void OnPlayClick();
        void OnRouletteClick();
        void OnQuestSkip();
    }
}
