/*
 * Holds the atom of panel models shown on the sets page of the collection.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.collection
{
	public class CollectionSetsViewModel : ICollectionSetsViewModel
	{
		public IAtom<ICollectionPanelViewModel[]> panels
		{
			get;
			set;
		}
	}
}
