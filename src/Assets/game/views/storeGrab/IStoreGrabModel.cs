/*
 * Award pickup view model: title, currency amount and icon key, knife and level images, and a grab
 * handler taking a Vector2 position.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.storeGrab {
    public interface IStoreGrabModel {
        IAtom<string> title { get; }
        IAtom<string> currencyAmount { get; }
        IAtom<string> currencyIcon { get; }
        IAtom<Sprite> knifeIcon { get; }
        IAtom<Sprite> levelPreview { get; }
        void OnGrabClick(Vector2 position);
    }
}
