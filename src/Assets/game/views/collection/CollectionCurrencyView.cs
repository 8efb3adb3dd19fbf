/*
 * Shows a currency reward tile from its model: the amount as text, the gold icon when type is
 * "gold", the ticket icon when it is "ticket", and neither for any other string.
 */
using CodeWriter.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.collection
{
	public sealed class CollectionCurrencyView : CollectionItemView<ICollectionCurrencyViewModel>
	{
		public TMP_Text m_amount;
		
		public GameObject m_gold;
		
		public GameObject m_ticket;

		protected override void Render()
		{
			base.Render();

			m_amount.text = model.amount.value.ToString();
			m_gold.SetActive(model.type.value == "gold");
			m_ticket.SetActive(model.type.value == "ticket");
		}
	}
	
	public class CollectionCurrencyViewModel : ICollectionCurrencyViewModel
	{
		public string key
		{
			get;
			set;
		}

		public IAtom<int> amount
		{
			get;
			set;
		}

		public IAtom<string> type
		{
			get;
			set;
		}
	}
}
