/*
 * Binds a fixed set of store item views to the model's items by index on activation and clears
 * them on deactivation.
 */
namespace Assets.game.views.store {
    public class StoreView : LegacyUIAnimatedView<IStoreViewModel> {
        public StoreItemView[] m_itemViews;

        protected override void Activate() {
            for (int i = 0; i < m_itemViews.Length; i++) {
                // model.items needs at least as many entries as m_itemViews; any extra items get
                // no view.
                m_itemViews[i].SetModel(model.items[i]);
            }
        }

        protected override void Deactivate() {
            for (int i = 0; i < m_itemViews.Length; i++) {
                m_itemViews[i].ResetModel();
            }
        }
    }
}
