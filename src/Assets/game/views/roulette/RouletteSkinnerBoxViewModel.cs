/*
 * Holds the skinner box progress atoms and the callbacks that RouletteSkinnerBoxView's buttons
 * trigger.
 */
using CodeWriter.Async;
using Assets.utils;
using System;

namespace Assets.game.views.roulette {
    public class RouletteSkinnerBoxViewModel : IRouletteSkinnerBoxViewModel {
        public IAtom<float> progress { get; set; }
        public IAtom<bool> hasNextAward { get; set; }
        public IAtom<string> progressTitle { get; set; }
        public Action onFull { get; set; }
        public Action onOpenChest { get; set; }
        public Action onInfoClick { get; set; }

        public void OnFull() {
            // Invokes onFull directly rather than through TryInvoke, so onFull must be assigned
            // before OnFull is called.
            onFull.Invoke();
        }

        public void OnOpenChest() {
            ActionExtensions.TryInvoke(onOpenChest);
        }

        public void OnInfoClick() {
            ActionExtensions.TryInvoke(onInfoClick);
        }
    }
}
