/*
 * One store entry: amount and price atoms for display, plus an onBuy action run through TryInvoke
 * when the entry's buy button is clicked.
 */
using CodeWriter.Async;
using Assets.utils;
using System;


namespace Assets.game.views.store {
    public class StoreItemModel : IStoreItemModel {
        public IAtom<string> amount { get; set; }
        public IAtom<string> price { get; set; }
        public Action onBuy { get; set; }

        public void OnBuyClick() {
            ActionExtensions.TryInvoke(onBuy);
        }
    }
}
