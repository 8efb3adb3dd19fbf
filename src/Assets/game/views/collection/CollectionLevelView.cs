/*
 * Renders one level tile much like the knife tile, but with a fixed background key and no price or
 * speeds. Awake wires the optional select button to the model, and Render sets every element
 * itself.
 */
using CodeWriter.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.collection
{
	public sealed class CollectionLevelView : CollectionItemView<ICollectionLevelViewModel>
	{
		[NotNull]
		public ImageSet m_bgImageSet;
		
		[NotNull]
		public Image m_previewImage;
		
		public TMP_Text m_revealed;

		[Header("Buttons")]
		
		public Button m_selectButton;
		
		public GameObject m_newLabel;

		public GameObject m_lockRoot;

		public TMP_Text m_requirementText;

		protected override void Awake()
		{
			base.Awake();

			if (m_selectButton)
			{
				m_selectButton.onClick.AddListener(() => model.OnSelectClick());
			}
		}

		protected override void Render()
		{
			m_previewImage.sprite = model.preview.value;

			// The background key is fixed: "common", or "common_g" when the level is neither
			// revealed nor active.
			var rarity = "common";
			var locked = !model.revealed.value && !model.active.value; 
			
			if (locked)
			{
				rarity += "_g";
			}

			if (m_lockRoot)
			{
				m_lockRoot.SetActive(locked);
			}
			
			if (m_bgImageSet)
			{
				m_bgImageSet.SetImage(rarity);
			}
			
			if (m_newLabel)
			{
				m_newLabel.SetActive(model.isNew.value);
			}
			
			var revealed = model.revealed.value;
			var active = model.active.value;

			if (m_selectButton)
			{
				m_selectButton.gameObject.SetActive(revealed && !active);
			}

			if (m_revealed)
			{
				// With a select button present, the revealed label marks only the active level,
				// while the button covers levels that are revealed but inactive.
				m_revealed.gameObject.SetActive(revealed && (active || !m_selectButton));
			}

			if (m_requirementText)
			{
				m_requirementText.text = model.revealed.value ? string.Empty : model.requirement.value;
			}
		}
	}
}
