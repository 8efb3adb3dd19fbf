/*
 * Runs the collection screen's three tabs. Header buttons call SetPage with 0 for knives, 1 for
 * sets and 2 for levels. SetPage disables the current tab's button, enables only the chosen page's
 * canvas, and binds that page to its sub-model while unbinding the other two, so one page at a
 * time holds a model. Render fills the badge texts, and Deactivate unbinds all three pages.
 */
using CodeWriter.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.collection
{
	public sealed class CollectionView : LegacyUIAnimatedView<ICollectionViewModel>
	{
		[Header("Header")]
		
		public Button m_knivesButton;
		
		public Button m_levelsButton;
		
		public Button m_setsButton;
		
		public TMP_Text m_newKnives;
		
		public TMP_Text m_newKnifeSets;
		
		public TMP_Text m_newLevels;
		
		public CanvasGroup m_newKnivesGroup;
		
		public CanvasGroup m_newKnifeSetsGroup;
		
		public CanvasGroup m_newLevelsGroup;
		
		[Header("Sub views")]
		
		public CollectionKnivesView m_knivesView;
		
		public CollectionSetsView m_setsView;
		
		public CollectionLevelsView m_levelsView;

		protected override void Awake()
		{
			base.Awake();
			
			m_knivesButton.onClick.AddListener(() => SetPage(0));
			m_setsButton.onClick.AddListener(() => SetPage(1));
			m_levelsButton.onClick.AddListener(() => SetPage(2));
		}

		protected override void Activate()
		{
			base.Activate();
		}

		protected override void Deactivate()
		{
			base.Deactivate();
			m_knivesView.ResetModel();
			m_setsView.ResetModel();
			m_levelsView.ResetModel();
		}

		protected override void Render()
		{
			base.Render();
			
			m_newKnives.text = model.newKnives.value;
			m_newKnifeSets.text = model.newKnifeSets.value;
			m_newLevels.text = model.newLevels.value;
			
			// A badge is hidden through alpha rather than deactivation, and only when its text is
			// exactly empty.
			m_newKnivesGroup.alpha = model.newKnives.value == string.Empty ? 0 : 1;
			m_newKnifeSetsGroup.alpha = model.newKnifeSets.value == string.Empty ? 0 : 1;
			m_newLevelsGroup.alpha = model.newLevels.value == string.Empty ? 0 : 1;
		}

		private void SetPage(int index)
		{
			m_knivesButton.interactable = index != 0;
			m_setsButton.interactable = index != 1;
			m_levelsButton.interactable = index != 2;
			
			m_knivesView.canvas.enabled = index == 0;
			m_setsView.canvas.enabled = index == 1;
			m_levelsView.canvas.enabled = index == 2;
			
			if (index == 0)
			{
				m_knivesView.SetModel(model.knives);
				m_setsView.ResetModel();
				m_levelsView.ResetModel();
			}
			else if (index == 1)
			{
				m_knivesView.ResetModel();
				m_setsView.SetModel(model.sets);
				m_levelsView.ResetModel();
			}
			else
			{
				m_knivesView.ResetModel();
				m_setsView.ResetModel();
				m_levelsView.SetModel(model.levels);
			}
		}

		internal void SetTab(int tab)
		{
			// Tabs are numbered from 1, so tab 1 opens knives, tab 2 sets and tab 3 levels.
			SetPage(tab - 1);
		}
	}
}
