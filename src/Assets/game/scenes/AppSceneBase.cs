/*
 * Base for app scenes. It stores the App and router, forwards back presses and pause changes to
 * virtual hooks, and runs queued asynchronous steps one after another. SetApp must be called
 * before the currency helpers, since they all go through the App it stores. Subclasses choose
 * header visibility by overriding three nullable properties, which are applied on SetApp and on
 * each resume.
 */
using System;
using CodeWriter.Async;
using CodeWriter.Unity;
using Assets.game.app;
using OEPFramework;
using UnityEngine;

namespace Assets.game.scenes
{
	abstract class AppSceneBase : LoopBehaviour, IAppScene
	{
		private App m_app;
		/// <summary>
		/// This is resolved when the scene is constructed, so IAppRouter must be registered in
		/// Locator before any scene is created.
		/// </summary>
		private readonly IAppRouter m_router = Locator.Resolve<IAppRouter>();

		/// <summary>
		/// This is the tail of the serial step chain. Starting with a completed future lets the
		/// first Execute step run at once.
		/// </summary>
		private Future m_chain = Future.Value();

		protected AppSceneBase()
		{
		}

		public IAppRouter router { get { return m_router; } }

		/// <summary>
		/// null leaves the matching header element as it is, while true or false sets it. All three
		/// return null here, so a base scene changes nothing.
		/// </summary>
		protected virtual bool? backButtonVisible { get { return null; } }
		protected virtual bool? goldVisible { get { return null; } }
		protected virtual bool? ticketsVisible { get { return null; } }

		void IAppScene.SetApp(App app)
		{
			m_app = app;
			UpdateHeaderView();
        }

		void IAppScene.Back()
		{
			OnBack();
		}

		protected virtual void OnBack()
		{
			router.RouteBack(this);
		}

		public void Toast(string message)
		{
			m_app.currenciesView.Toast(message);
		}

		public void SimulateCurrency(string type, int amount, Vector2 position)
		{
			m_app.currenciesView.SimulateCurrency(type, amount, position);
            CodeWriter.Audio.Audio.GetPlayer(Defines.Audio.CURRENCY).Play();
        }

		protected void UpdateAmounts()
		{
			m_app.currenciesModel.UpdateAmounts();
		}

		protected void FreezeAmounts()
		{
			m_app.currenciesModel.FreezeAmounts();
		}

		protected void Execute(Func<Future> then)
		{
			// Each call appends a step that starts only after the previous step's future
			// completes, and the step is skipped if the scene is dropped by then. For example,
			// Execute(A) followed by Execute(B) starts B only once A's future completes.
			m_chain = m_chain.Then(() =>
			{
				if (dropped)
					return Future.Value();

				var c = new Completer();
				then().WhenComplete(c.Complete);
				return c.future;
			});
		}

		protected void Execute(Func<bool> when, Func<Future> then)
		{
			// when is evaluated at the step's turn, not at the call, so it sees state left by
			// earlier steps.
			m_chain = m_chain.Then(() =>
			{
				if (dropped || !when())
					return Future.Value();

				var c = new Completer();
				then().WhenComplete(c.Complete);
				return c.future;
			});
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnResume()
		{
		}

		void IScene.SetPaused(bool flag)
		{
			if (flag)
			{
				OnPause();
			}
			else
			{
				// The header is refreshed before OnResume so this scene's visibility choices are
				// applied again to currenciesModel when it returns from pause.
				UpdateHeaderView();
				OnResume();
			}
		}

		private void UpdateHeaderView()
		{
			if (backButtonVisible != null)
				m_app.currenciesModel.SetBackVisible(backButtonVisible.Value);

			if (goldVisible != null)
				m_app.currenciesModel.SetGoldVisible(goldVisible.Value);

			if (ticketsVisible != null)
				m_app.currenciesModel.SetTicketVisible(ticketsVisible.Value);
		}
	}
}
