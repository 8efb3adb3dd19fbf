/*
 * Holds the atom of panel models shown on the knives page of the collection.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.collection
{
	public class CollectionKnivesViewModel : ICollectionKnivesViewModel
	{
		public IAtom<ICollectionPanelViewModel[]> panels
		{
			get;
			set;
		}
	}
}
