/*
 * Data for one level tile: preview sprite, revealed, active and isNew flags, requirement text, and
 * a select callback that OnSelectClick fires through TryInvoke.
 */
using CodeWriter.Async;
using System;
using UnityEngine;

namespace Assets.game.views.collection
{
	public class CollectionLevelViewModel : ICollectionLevelViewModel
	{
		public string key
		{
			get;
			set;
		}
		
		public IAtom<Sprite> preview
		{
			get;
			set;
		}

		public IAtom<bool> revealed
		{
			get;
			set;
		}

		public IAtom<bool> active
		{
			get;
			set;
		}

		public IAtom<bool> isNew
		{
			get;
			set;
		}

		public IAtom<string> requirement
		{
			get;
			set;
		}

		public Action onSelectClick
		{
			get;
			set;
		}

		public void OnSelectClick()
		{
			onSelectClick.TryInvoke();
		}
	}
}
