/*
 * Data for a grab screen: a title plus a knife icon, a level preview or a currency amount with its
 * icon. OnGrabClick passes a position on to onGrab.
 */
using CodeWriter.Async;
using Assets.utils;
using System;
using UnityEngine;


namespace Assets.game.views.storeGrab {
    public class StoreGrabModel : IStoreGrabModel {
        public IAtom<string> currencyAmount { get; set; }
        public IAtom<string> currencyIcon { get; set; }
        public IAtom<Sprite> knifeIcon { get; set; }
        public IAtom<string> title { get; set; }
        public IAtom<Sprite> levelPreview { get; set; }
        public Action<Vector2> onGrab { get; set; }

        public void OnGrabClick(Vector2 position) {
            ActionExtensions.TryInvoke(onGrab, position);
        }
    }
}
