/*
 * Store view model: a fixed array of items, each with amount, price and a buy handler.
 */
using CodeWriter.Async;

namespace Assets.game.views.store {
    public interface IStoreViewModel {
        IStoreItemModel[] items { get; }
    }

    public interface IStoreItemModel {
        IAtom<string> amount { get; }
        IAtom<string> price { get; }
        void OnBuyClick();
    }
}
