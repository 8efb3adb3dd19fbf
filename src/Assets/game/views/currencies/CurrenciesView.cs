/*
 * Currency bar holding gold and ticket sub-views. Activate binds each sub-view to its model taken
 * from this view's model, and Deactivate unbinds them. Render toggles the bad-internet indicator
 * and the back button. Toast raises a UnityEvent carrying the text for its listeners, and
 * SimulateCurrency routes a particle burst to the matching sub-view.
 */
using CodeWriter.Async;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.game.views.currencies
{
	public sealed class CurrenciesView : LegacyUIAnimatedView<ICurrenciesModel>
	{
		[Serializable]
		public class ToastEvent : UnityEvent<string>
		{
		}

		public Button m_backButton;
		
		public CurrencyView m_goldView;
		
		public CurrencyView m_ticketView;

		public GameObject m_badInternet;

		public ToastEvent m_onToast = new ToastEvent();

		public CurrencyView gold => m_goldView;

		public CurrencyView ticket => m_ticketView;

		protected override void Awake()
		{
			base.Awake();
			
			m_backButton.onClick.AddListener(OnBackClick);
		}

		protected override void Activate()
		{
			m_goldView.SetModel(model.goldModel);
			m_ticketView.SetModel(model.ticketModel);
		}

		protected override void Deactivate()
		{
			m_goldView.ResetModel();
			m_ticketView.ResetModel();
		}

		protected override void Render()
		{
			m_badInternet.SetActive(model.badInternet.value);
			
			m_backButton.gameObject.SetActive(model.backVisible.value);
		}

		public void Toast(string text)
		{
			m_onToast.Invoke(text);
		}
		
		public void SimulateCurrency(string item, int amount, Vector3 position)
		{
			// Only "gold" and "ticket" are handled; any other item string does nothing.
			switch (item)
			{
				case "gold":
					m_goldView.Simulate(amount, position);
					break;
				case "ticket":
					m_ticketView.Simulate(amount, position);
					break;
			}
		}

		private void OnBackClick()
		{
			model.OnBackClick();
		}
	}
}
