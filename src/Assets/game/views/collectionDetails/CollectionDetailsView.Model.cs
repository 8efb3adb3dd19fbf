/*
 * Data for the knife detail popup: atoms for navigation (isFirst, isLast), the shown knife's
 * rarity, sprite, price, speed flags and skill icon, its revealed, selected and canBuy state and
 * requirement text, plus six callbacks. The view's buttons call the On…Click methods, and each
 * fires its callback through TryInvoke.
 */
using CodeWriter.Async;
using System;
using UnityEngine;

namespace Assets.game.views.collectionDetails
{
	public class CollectionDetailsModel : ICollectionDetailsModel
	{
		public IAtom<bool> isFirst
		{
			get;
			set;
		}

		public IAtom<bool> isLast
		{
			get;
			set;
		}

		public IAtom<string> knife
		{
			get;
			set;
		}

		public IAtom<string> knifeRarity
		{
			get;
			set;
		}

		public IAtom<Sprite> knifeSprite
		{
			get;
			set;
		}

		public IAtom<string> price
		{
			get;
			set;
		}

		public IAtom<bool> revealed
		{
			get;
			set;
		}

		public IAtom<bool> selected
		{
			get;
			set;
		}

		public IAtom<Sprite> skillIcon
		{
			get;
			set;
		}

		/// <summary>
		/// One flag per speed marker; the view indexes it by marker position, so it needs at least
		/// as many entries as the view has markers.
		/// </summary>
		public IAtom<bool[]> speeds
		{
			get;
			set;
		}

		public IAtom<bool> canBuy
		{
			get;
			set;
		}

		public IAtom<string> requirement
		{
			get;
			set;
		}

		public Action onBuy { get; set; }

		public Action onClose { get; set; }

		public Action onNext { get; set; }

		public Action onPrev { get; set; }

		public Action onSelect { get; set; }

		public Action onSkill { get; set; }

		public void OnBuyClick()
		{
			onBuy.TryInvoke();
		}

		public void OnCloseClick()
		{
			onClose.TryInvoke();
		}

		public void OnNextClick()
		{
			onNext.TryInvoke();
		}

		public void OnPrevClick()
		{
			onPrev.TryInvoke();
		}

		public void OnSelectClick()
		{
			onSelect.TryInvoke();
		}

		public void OnSkillClick()
		{
			onSkill.TryInvoke();
		}
	}
}
