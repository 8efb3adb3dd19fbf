/*
 * Holds the atom of panel models shown on the levels page of the collection.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.collection
{
	public class CollectionLevelsViewModel : ICollectionLevelsViewModel
	{
		public IAtom<ICollectionPanelViewModel[]> panels
		{
			get;
			set;
		}
	}
}
