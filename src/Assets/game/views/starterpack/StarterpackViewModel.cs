/*
 * Holds the starter pack offer's display atoms and its buy and close actions; the On methods pass
 * button clicks on to those actions through TryInvoke.
 */
using CodeWriter.Async;
using Assets.utils;
using System;
using UnityEngine;

namespace Assets.game.views.starterpack {
    public class StarterpackViewModel : IStarterpackViewModel {
        public IAtom<string> title { get; set; }
        public IAtom<string> price { get; set; }
        public IAtom<Sprite> knifeIcon { get; set; }
        public IAtom<string> tickets { get; set; }

        public Action onBuyClick { get; set; }
        public Action onCloseClick { get; set; }

        public void OnBuyClick() {
            ActionExtensions.TryInvoke(onBuyClick);
        }

        public void OnCloseClick() {
            ActionExtensions.TryInvoke(onCloseClick);
        }
    }
}
