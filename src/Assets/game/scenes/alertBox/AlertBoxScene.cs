/*
 * Shows an alert box with a title, a message, optional positive and negative buttons and an
 * optional auto-close timer. It reports which button closed the box through one callback.
 * AlertBoxModel and AlertBoxButtonModel expose texts as atoms to the view and route close and
 * click events back to that callback.
 */
using System;
using CodeWriter.Async;
using Assets.game.views.alertBox;

namespace Assets.game.scenes.alertBox
{
	class AlertBoxScene : SingleViewScene<AlertBoxView, IAlertBoxModel>
	{
		private Action<AlertBoxButton> m_callback;

		public AlertBoxScene(string title, string message, string positive = null, string negative = null, Action<AlertBoxButton> callback = null, float timer = 0f)
		{
			// Without a callback, any button, back press or timer just routes back from this
			// scene.
			if (callback == null) callback = button => router.RouteBack(this);
			m_callback = callback;

			// A timer of 0.01 seconds or less counts as none. For example, 0 leaves it off, while
			// 3 reports Close after three seconds.
			bool timerEnable = timer > 0.01f;
			if (timerEnable)
			{
				Future.Delayed(timer).Then(OnTimer);
			}

			// Null or empty button text leaves that button model null. Each button and the close
			// action call the same callback with their own AlertBoxButton value.
			CreateView(Defines.UI.AlertBox, new AlertBoxModel(title, message, () => callback(AlertBoxButton.Close), timerEnable)
			{
				positive = string.IsNullOrEmpty(positive) ? null : new AlertBoxButtonModel(positive, () => callback(AlertBoxButton.Positive)),
				negative = string.IsNullOrEmpty(negative) ? null : new AlertBoxButtonModel(negative, () => callback(AlertBoxButton.Negative)),
			});
        }

		/// <summary>
		/// Back presses report Close through the callback instead of routing back directly, so a
		/// custom callback decides what happens.
		/// </summary>
		protected override void OnBack()
		{
			m_callback(AlertBoxButton.Close);
		}

		private void OnTimer()
		{
			// The timer acts only if the view is still active, so an alert already closed by the
			// user is not reported a second time.
			if (view.IsActive())
			{
				OnBack();
			}
		}
	}

	class AlertBoxModel : IAlertBoxModel
	{
		private Action m_closeCallback;

		public AlertBoxModel(string title, string message, Action callback, bool timer = false)
		{
			m_closeCallback = callback;
			this.title = Atom.Value(title);
			this.message = Atom.Value(message);
			this.timer = Atom.Value(timer);
		}

		public IAtom<string> title { get; private set; }
		public IAtom<string> message { get; private set; }
		public IAtom<bool> timer { get; private set; }
		
		public IAlertBoxButtonModel positive { get; set; }
		public IAlertBoxButtonModel negative { get; set; }

		public void OnClose()
		{
			m_closeCallback();
		}
	}

	class AlertBoxButtonModel : IAlertBoxButtonModel
	{
		private Action m_clickCallback;

		public AlertBoxButtonModel(string text, Action callback)
		{
			m_clickCallback = callback;
			this.text = Atom.Value(text);
		}

		public IAtom<string> text { get; private set; }

		public void OnClick()
		{
			m_clickCallback();
		}
	}
}
