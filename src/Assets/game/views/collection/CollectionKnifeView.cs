/*
 * Renders one knife tile from its model: sprite, rarity background, lock overlay, price, buttons,
 * new label, skill icon, requirement text and a centred row of speed markers. Most references are
 * checked before use so a prefab may leave them out, but m_image, m_lockRoot, m_price and the
 * speed arrays are used directly. Awake wires whichever buttons are present to the model's click
 * methods.
 */
using CodeWriter.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.collection
{
	public sealed class CollectionKnifeView : CollectionItemView<ICollectionKnifeViewModel>
	{
		public Image m_image;

		public ImageSet m_bgImageSet;
		
		[Header("Speeds")]
		
		public RectTransform m_speedViewParent;
		
		public float m_speedsSpace;
		
		public GameObject[] m_speedRoots;
		
		public RectTransform[] m_speeds;
		
		[Header("Buttons")]
		
		public Button m_selectButton;
		
		public Button m_buyButton;
		
		public Button m_showButton;
		
		[Header("Texts")]
		
		public TMP_Text m_price;
		
		public TMP_Text m_revealed;
		
		public TMP_Text m_requirementText;

		public GameObject m_newLabel;

		[Header("Custom")]

		public GameObject m_skillRoot;
		
		public Image m_skillImage;
		
		public GameObject m_lockRoot;

		public Vector2 size => rectTransform.sizeDelta;

		protected override void Awake()
		{
			base.Awake();

			if (m_selectButton)
			{
				m_selectButton.onClick.AddListener(() => model.OnSelectClick());
			}

			if (m_buyButton)
			{
				m_buyButton.onClick.AddListener(() => model.OnBuyClick());
			}

			if (m_showButton)
			{
				m_showButton.onClick.AddListener(() => model.OnOpenClick());
			}
		}

		protected override void Render()
		{
			base.Render();

			m_image.sprite = model.sprite.value;

			var rarity = model.rarity.value;
			// A tile is locked only when it is neither revealed nor active; locked tiles append
			// "_g" to the background key, e.g. "rare" becomes "rare_g".
			var locked = !model.revealed.value && !model.active.value; 
			
			if (locked)
			{
				rarity += "_g";
			}

			m_lockRoot.SetActive(locked);

			if (m_bgImageSet)
			{
				m_bgImageSet.SetImage(rarity);
			}

			var revealed = model.revealed.value;
			var active = model.active.value;
			
			// Price text is refreshed only while unrevealed; a revealed tile keeps whatever text
			// it last had.
			if (!revealed)
			{
				m_price.text = model.price.value;
			}

			if (m_revealed)
			{
				// With a select button present, the revealed label marks only the active knife;
				// without one it shows for every revealed knife.
				m_revealed.gameObject.SetActive(revealed && (active || !m_selectButton));
			}

			if (m_buyButton)
			{
				m_buyButton.gameObject.SetActive(model.canBuy.value && !revealed);
			}

			if (m_selectButton)
			{
				m_selectButton.gameObject.SetActive(revealed && !active);
			}
			
			if (m_newLabel)
			{
				m_newLabel.SetActive(model.isNew.value);
			}
			
			RenderSkill();
			RenderSpeeds();
			
			if (m_requirementText)
			{
				m_requirementText.text = revealed ? string.Empty : model.requirement.value;
			}
		}

		private void RenderSkill()
		{
			var icon = model.skillIcon.value;
			
			if (m_skillRoot)
			{
				m_skillRoot.SetActive(icon != null);
			}

			if (m_skillImage)
			{
				m_skillImage.sprite = icon;
			}
		}

		private void RenderSpeeds()
		{
			var speeds = model.speeds.value;

			var useWidth = rectTransform.sizeDelta.x;
			// Every speed slot is taken to be as wide as the first, so m_speeds must hold at least
			// one entry.
			var itemWidth = m_speeds[0].sizeDelta.x;
			
			var width = itemWidth * speeds.Length;
			var space = (speeds.Length - 1) * m_speedsSpace;
			// Left edge that centres the shown markers: e.g. a 300-wide tile, two 40-wide markers
			// and spacing 10 give (300 - 80 - 10) / 2 = 105.
			var left = (useWidth - width - space) / 2;
			
			var current = 0;
			
			for (var i = 0; i < m_speeds.Length; i++)
			{
				// Entries are consumed in order, so slot i shows only when the next unused entry
				// equals i + 1; e.g. {1, 3} shows slots 0 and 2.
				var active = current < speeds.Length && speeds[current] - 1 == i;
				
				m_speedRoots[i].SetActive(active);

				if (!active)
				{
					continue;
				}

				var item = m_speeds[i];
				
				var pos = item.anchoredPosition;

				// Markers are placed by their rank among the shown ones, not by slot index, so for
				// {1, 3} slot 2 lands at left + itemWidth + space.
				pos.x = left + current * (itemWidth + m_speedsSpace);

				item.anchoredPosition = pos;
				
				current++;
			}
		}
	}
}
