/*
 * Levels page of the collection; its body is empty, so its behaviour comes from
 * CollectionPageView.
 */
using UnityEngine;

namespace Assets.game.views.collection
{
	public sealed class CollectionLevelsView : CollectionPageView<ICollectionLevelsViewModel>
	{
		
	}
}
