/*
 * Supplies a pointer view model whose atoms are built from functions that always return false and
 * Vector2.zero, so nothing ever reads as pressed.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.scenes.game
{
	internal class NullGamePointerViewModel : Assets.game.views.game.IGamePointerViewModel
	{
		public NullGamePointerViewModel()
		{
			isPointerPressed = Atom.New<bool>(next => false);
			pointerStartPoint = Atom.New<Vector2>(next => Vector2.zero);
			pointerEndPoint = Atom.New<Vector2>(next => Vector2.zero);
		}

		public IAtom<bool> isPointerPressed { get; private set; }
		public IAtom<Vector2> pointerStartPoint { get; private set; }
		public IAtom<Vector2> pointerEndPoint { get; private set; }
	}
}
