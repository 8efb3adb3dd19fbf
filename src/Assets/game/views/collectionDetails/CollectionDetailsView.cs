/*
 * Shows the detail popup for one knife. Awake routes the six buttons to the model's click methods.
 * Render sets the rarity background and knife sprite, enables prev and next from isFirst and
 * isLast, picks which of the active, use and buy groups shows, and fills the price, speed markers,
 * skill icon and requirement text.
 */
using CodeWriter.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.collectionDetails
{
	public sealed class CollectionDetailsView : LegacyUIAnimatedView<ICollectionDetailsModel>
	{
		public GameObject m_activeGroup;

		public GameObject m_buyGroup;
		
		public GameObject m_useGroup;

		public Button m_prevButton;
		
		public Button m_nextButton;
		
		public Button m_closeButton;
		
		public Button m_buyButton;
		
		public Button m_useButton;
		
		public TMP_Text m_priceText;
		
		public Image m_knifeImage;
		
		public ImageSet m_rarityImageSet;
		
		public GameObject[] m_speeds;

		public TMP_Text m_requirementText;

		[Header("Skill")]
		
		public GameObject m_skillRoot;
		
		public Image m_skillImage;
		
		public Button m_skillButton;

		protected override void Awake()
		{
			base.Awake();
			
			m_prevButton.onClick.AddListener(() => model.OnPrevClick());
			m_nextButton.onClick.AddListener(() => model.OnNextClick());
			m_closeButton.onClick.AddListener(() => model.OnCloseClick());
			m_buyButton.onClick.AddListener(() => model.OnBuyClick());
			m_useButton.onClick.AddListener(() => model.OnSelectClick());
			m_skillButton.onClick.AddListener(() => model.OnSkillClick());
		}

		protected override void Render()
		{
			m_rarityImageSet.SetImage(model.knifeRarity.value);
			
			m_knifeImage.gameObject.SetActive(false);
			m_knifeImage.sprite = model.knifeSprite.value;
			m_knifeImage.gameObject.SetActive(true);

			m_prevButton.interactable = !model.isFirst.value;
			m_nextButton.interactable = !model.isLast.value;

			var revealed = model.revealed.value;
			var selected = model.selected.value;
			
			// A revealed knife shows the active group when selected and the use group otherwise;
			// an unrevealed knife shows the buy group only if canBuy, and otherwise none of the
			// three.
			m_activeGroup.SetActive(revealed && selected);
			m_useGroup.SetActive(revealed && !selected);
			m_buyGroup.SetActive(model.canBuy.value && !revealed);

			// Price text is refreshed only for unrevealed knives.
			if (!revealed)
			{
				m_priceText.text = model.price.value;
			}

			var speeds = model.speeds.value;
			
			// speeds needs at least m_speeds.Length entries or the indexing throws; extra entries
			// are ignored.
			for (var i = 0; i < m_speeds.Length; i++)
			{
				m_speeds[i].SetActive(speeds[i]);
			}
			
			var icon = model.skillIcon.value;
			
			if (m_skillRoot)
			{
				m_skillRoot.SetActive(icon != null);
			}

			if (m_skillImage)
			{
				m_skillImage.sprite = icon;
			}

			if (m_requirementText)
			{
				m_requirementText.text = revealed ? string.Empty : model.requirement.value;
			}
		}
	}
}
