/*
 * Holds the store item models that StoreView binds to its item views by index.
 */
using CodeWriter.Async;

namespace Assets.game.views.store {
    public class StoreViewModel : IStoreViewModel {
        public IStoreItemModel[] items { get; set; }
    }
}
