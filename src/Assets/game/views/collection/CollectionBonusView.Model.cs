/*
 * Data for a bonus collection tile: its key, a revealed atom, and grab and info callbacks fired
 * through TryInvoke by the click methods, plus a hook the view calls with itself on render.
 */
using CodeWriter.Async;
using System;

namespace Assets.game.views.collection
{
	public class CollectionBonusViewModel : ICollectionBonusViewModel
	{
		public string key
		{
			get;
			set;
		}

		public IAtom<bool> revealed
		{
			get;
			set;
		}

		public Action onGrabClick
		{
			get;
			set;
		}

		public Action onInfoClick
		{
			get;
			set;
		}

		public void OnGrabClick()
		{
			onGrabClick.TryInvoke();
		}

		public void OnInfoClick()
		{
			onInfoClick.TryInvoke();
		}

		public Action<object> OnConstruct
		{
			get;
			set;
		}
	}
}
