/*
 * Starter pack offer view model: title, price and ticket text, a knife icon, and buy and close
 * handlers.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.starterpack {
    public interface IStarterpackViewModel {
        IAtom<string> title { get; }
        IAtom<string> price { get; }
        IAtom<string> tickets { get; }
        IAtom<Sprite> knifeIcon { get; }
        void OnBuyClick();
        void OnCloseClick();
    }
}
