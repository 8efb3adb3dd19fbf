/*
 * Shows a plus image for the Plus separator type and an equals image for any other value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.collection
{
    public sealed class CollectionPanelSeparatorView : LegacyUIView<CollectionViewSeparatorType>
    {
        public ImageSet m_imageSet;
        
        protected override void Render()
        {
            base.Render();

            m_imageSet.SetImage(model == CollectionViewSeparatorType.Plus ? "plus" : "equals");
        }
    }
}
