/*
 * Models a collection screen as three pages. Each page is an atom holding an array of panels, and
 * each panel carries title texts, a revealed flag and an atom of item models. Items share only a
 * string key from IHasKey. The knife, level, bonus and currency kinds each add their own atoms and
 * click callbacks, so a renderer has to check an item model's runtime type to know which fields
 * exist. Three string atoms on the root sit beside the pages, one for each content kind.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.collection
{
	public interface ICollectionViewModel
	{
		ICollectionKnivesViewModel knives { get; }
		ICollectionLevelsViewModel levels { get; }
		ICollectionSetsViewModel sets { get; }
		IAtom<string> newKnives { get; }
		IAtom<string> newKnifeSets { get; }
		IAtom<string> newLevels { get; }
	}

	public interface ICollectionPageViewModel
	{
		IAtom<ICollectionPanelViewModel[]> panels { get; }
	}

	public interface ICollectionKnivesViewModel : ICollectionPageViewModel
	{
	}

	public interface ICollectionLevelsViewModel : ICollectionPageViewModel
	{
	}

	public interface ICollectionSetsViewModel : ICollectionPageViewModel
	{
	}

	public interface ICollectionPanelViewModel : IHasKey
	{
		IAtom<string> title { get; }
		IAtom<string> revealedTitle { get; }
		IAtom<bool> revealed { get; }
		IAtom<ICollectionItemViewModel[]> items { get; }
	}

	public interface ICollectionItemViewModel : IHasKey
	{
	}

	public interface ICollectionItemView : IView<ICollectionItemViewModel>
	{
	}

	public interface ICollectionKnifeViewModel : ICollectionItemViewModel
	{
		IAtom<bool> active { get; }
		IAtom<bool> canBuy { get; }
		IAtom<bool> isNew { get; }
		IAtom<bool> revealed { get; }
		IAtom<string> price { get; }
		IAtom<string> rarity { get; }
		IAtom<string> requirement { get; }
		/// <summary>
		/// Speeds are an int array here, while the details model gives them as a bool array.
		/// </summary>
		IAtom<int[]> speeds { get; }
		IAtom<Sprite> sprite { get; }
		IAtom<Sprite> skillIcon { get; }
		void OnBuyClick();
		void OnOpenClick();
		void OnSelectClick();
	}

	public interface ICollectionLevelViewModel : ICollectionItemViewModel
	{
		IAtom<Sprite> preview { get; }
		IAtom<bool> revealed { get; }
		IAtom<bool> active { get; }
		IAtom<bool> isNew { get; }
		IAtom<string> requirement { get; }
		void OnSelectClick();
	}

	public interface ICollectionBonusViewModel : ICollectionItemViewModel
	{
		IAtom<bool> revealed { get; }
		void OnGrabClick();
		void OnInfoClick();
	}

	public interface ICollectionCurrencyViewModel : ICollectionItemViewModel
	{
		IAtom<int> amount { get; }
		IAtom<string> type { get; }
	}

	/// <summary>
	/// Two separator kinds, Plus and Equals.
	/// </summary>
	public enum CollectionViewSeparatorType
	{
		Plus,
		Equals
	}
}
