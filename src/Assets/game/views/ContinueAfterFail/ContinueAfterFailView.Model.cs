/*
 * Holds what the continue-after-fail screen reads: two score atoms to display and two actions its
 * buttons trigger.
 */
using System;
using CodeWriter.Async;

namespace Assets.game.views.ContinueAfterFail
{
	public class ContinueAfterFailModel : IContinueAfterFailModel
	{
		public IAtom<int> score
		{
			get;
			set;
		}

		public IAtom<int> bestScore
		{
			get;
			set;
		}

		public Action ShowAds
		{
			get;
			set;
		}

		public Action Close
		{
			get;
			set;
		}
	}
}
