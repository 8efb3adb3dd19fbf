namespace Assets.game.views.collection
{
    public abstract class CollectionItemView<TCollectionItemView> : LegacyUIView<TCollectionItemView>, ICollectionItemView
        where TCollectionItemView : ICollectionItemViewModel
    {
        protected CollectionItemView()
        {
        }

        ICollectionItemViewModel IView<ICollectionItemViewModel>.model => model;

        public void SetModel(ICollectionItemViewModel model)
        {
            base.SetModel((TCollectionItemView) model);
        }
    }
}
