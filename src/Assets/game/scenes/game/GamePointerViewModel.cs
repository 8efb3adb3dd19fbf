/*
 * Passes the input module's pressed flag and drag start and end points through to the game view,
 * returning the module's own atoms.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.scenes.game
{
	internal class GamePointerViewModel : Assets.game.views.game.IGamePointerViewModel
	{
		private readonly IPointerInputModule m_input;

		public GamePointerViewModel(IPointerInputModule input)
		{
			m_input = input;
		}

		public IAtom<bool> isPointerPressed { get { return m_input.isPointerPressed; } }
		public IAtom<Vector2> pointerStartPoint { get { return m_input.startPoint; } }
		public IAtom<Vector2> pointerEndPoint { get { return m_input.endPoint; } }
	}
}
