/*
 * Exposes score and best score atoms, plus an ads callback and a close callback.
 */
using System;
using CodeWriter.Async;

namespace Assets.game.views.ContinueAfterFail
{
	public interface IContinueAfterFailModel
	{
		IAtom<int> score { get; }
		IAtom<int> bestScore { get; }
		Action ShowAds { get; }
		Action Close { get; }
	}
}
