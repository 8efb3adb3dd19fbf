/*
 * Data for one knife tile in the collection: atoms for the flags active, revealed, canBuy and
 * isNew, for price, rarity, speeds, sprites and requirement text, and three click callbacks. Each
 * On…Click method invokes its callback with a null-conditional call, so an unset callback makes
 * that click do nothing.
 */
using CodeWriter.Async;
using System;
using UnityEngine;

namespace Assets.game.views.collection
{
	public class CollectionKnifeViewModel : ICollectionKnifeViewModel
	{
		public string key
		{
			get;
			set;
		}

		public IAtom<bool> active
		{
			get; 
			set;
		}

		public IAtom<bool> canBuy
		{
			get; 
			set;
		}

		public IAtom<bool> isNew
		{
			get; 
			set;
		}

		public IAtom<string> price
		{
			get; 
			set;
		}

		public IAtom<string> rarity
		{
			get; 
			set;
		}

		public IAtom<bool> revealed
		{
			get;
			set;
		}

		/// <summary>
		/// The view reads these as 1-based slot numbers in ascending order; e.g. {1, 3} lights
		/// slots 0 and 2.
		/// </summary>
		public IAtom<int[]> speeds
		{
			get; 
			set;
		}

		public IAtom<Sprite> sprite
		{
			get; 
			set;
		}

		public IAtom<Sprite> skillIcon
		{
			get;
			set;
		}

		public IAtom<string> requirement
		{
			get;
			set;
		}

		public Action onBuyClick
		{
			get;
			set;
		}

		public Action onOpenClick
		{
			get;
			set;
		}

		public Action onSelectClick
		{
			get;
			set;
		}

		public void OnBuyClick()
		{
			onBuyClick?.Invoke();
		}

		public void OnOpenClick()
		{
			onOpenClick?.Invoke();
		}

		public void OnSelectClick()
		{
			onSelectClick?.Invoke();
		}
	}
}
