/*
 * Base for typed collection item views that also exposes them through the untyped item view
 * interface.
 */
namespace Assets.game.views.collection
{
    public abstract class CollectionItemView<TCollectionItemViewModel> : LegacyUIView<TCollectionItemViewModel>, ICollectionItemView
        where TCollectionItemViewModel : ICollectionItemViewModel
    {
        protected CollectionItemView()
        {
        }

        ICollectionItemViewModel IView<ICollectionItemViewModel>.model => model;

        /// <summary>
        /// Casts to the typed model, so a model of another type throws.
        /// </summary>
        public void SetModel(ICollectionItemViewModel model)
        {
            base.SetModel((TCollectionItemViewModel) model);
        }
    }
}
