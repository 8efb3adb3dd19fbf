/*
 * Holds the game screen's view-model data: the score atom, the sub-panel models, the pointer model
 * and a settings callback. OnSettingsClick forwards to that callback and does nothing when none is
 * set.
 */
using System;
using CodeWriter.Async;

namespace Assets.game.views.game
{
    public class GameModel : IGameModel
    {
        public CodeWriter.Async.IAtom<string> score { get; set; }

        public ISpeedsPanel speedsPanel { get; set; }
        public IQuestPanel questPanel { get; set; }
        public IEventsPanel eventsPanel { get; set; }
        public IGamePointerViewModel pointer { get; set; }
        public ISkillPanel skillPanel { get; set; }
        public Action onSettingsClick { get; set; }

        public void OnSettingsClick()
        {
            if (onSettingsClick != null)
            {
                onSettingsClick();
            }
        }
    }
}
