/*
 * PvpGameModel holds what a PvP match screen shows: score, name, rating and time atoms, plus the
 * speeds, events, pointer and skill sub-models. It keeps the references passed to its constructor
 * and creates none of them. OnIntroCompleted forwards to the delegate supplied by the creator.
 */
using System;
using Assets.game;
using Assets.game.views.pvp;
using Assets.utils;
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.game.pvp
{
    public class PvpGameModel : IPvpGameModel
    {
        /// <summary>
        /// The values are exposed as given, so the creator keeps ownership of the atoms and
        /// sub-panels and can update them while the screen runs.
        /// </summary>
        public PvpGameModel(
            IAtom<string> leftScore,
            IAtom<string> rightScore,
            IAtom<string> leftName,
            IAtom<string> leftRating,
            IAtom<string> time,
            ISpeedsPanel speedsPanel,
            IEventsPanel eventsPanel,
            IGamePointerViewModel pointer,
            ISkillPanel skillPanel,
            Action onIntroCompleted)
        {
            this.leftScore = leftScore;
            this.rightScore = rightScore;
            this.leftName = leftName;
            this.leftRating = leftRating;
            this.time = time;
            this.speedsPanel = speedsPanel;
            this.eventsPanel = eventsPanel;
            this.pointer = pointer;
            this.skillPanel = skillPanel;
            this.onIntroCompleted = onIntroCompleted;
        }

        public IAtom<string> leftScore { get; private set; }
        public IAtom<string> rightScore { get; private set; }
        public IAtom<string> leftName { get; private set; }
        public IAtom<string> leftRating { get; private set; }
        public IAtom<string> time { get; private set; }
        public ISpeedsPanel speedsPanel { get; private set; }
        public IEventsPanel eventsPanel { get; private set; }
        public IGamePointerViewModel pointer { get; private set; }
        public ISkillPanel skillPanel { get; private set; }
        public Action onIntroCompleted { get; private set; }

        /// <summary>
        /// The view calls this when its intro finishes. The work that follows lives in the supplied
        /// delegate.
        /// </summary>
        public void OnIntroCompleted()
        {
            onIntroCompleted.TryInvoke();
        }
    }
}
