/*
 * Top-level collection model: one sub-model for each page (knives, levels, sets) and three text
 * atoms for the tab badges, where the view hides any badge whose text is empty.
 */
using CodeWriter.Async;

namespace Assets.game.views.collection
{
	public class CollectionViewModel : ICollectionViewModel
	{
		public ICollectionKnivesViewModel knives
		{
			get;
			set;
		}

		public ICollectionLevelsViewModel levels
		{
			get;
			set;
		}

		public ICollectionSetsViewModel sets
		{
			get;
			set;
		}

		public IAtom<string> newKnifeSets
		{
			get;
			set;
		}

		public IAtom<string> newKnives
		{
			get;
			set;
		}

		public IAtom<string> newLevels
		{
			get;
			set;
		}
	}
}
