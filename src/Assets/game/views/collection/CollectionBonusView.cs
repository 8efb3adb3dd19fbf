/*
 * Renders a bonus collection tile whose buttons forward clicks to the model and whose grab or
 * locked group shows according to the revealed atom.
 */
using CodeWriter.Async;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.collection
{
	public sealed class CollectionBonusView : CollectionItemView<ICollectionBonusViewModel>
	{
		public Button m_grabButton;
		
		public Button m_infoButton;
		
		public GameObject m_grabGroup;
		
		public GameObject m_lockedGroup;

		protected override void Awake()
		{
			base.Awake();
			
			m_grabButton.onClick.AddListener(() => model.OnGrabClick());
			m_infoButton.onClick.AddListener(() => model.OnInfoClick());
		}

		protected override void Render()
		{
			base.Render();

			// The cast gives null for any other implementation of the interface, so OnConstruct is
			// called, with this view, only for the concrete model.
			var bindable = model as CollectionBonusViewModel;

			if (bindable?.OnConstruct != null)
			{
				bindable.OnConstruct(this);
			}

			var revealed = model.revealed.value;
			
			m_grabGroup.SetActive(revealed);
			m_lockedGroup.SetActive(!revealed);
			
			m_grabButton.interactable = model.revealed.value;
		}
	}
}
