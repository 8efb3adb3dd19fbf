/*
 * GameResultView shows the end-of-game screen: scores, the ad reward, a roulette hint, an optional
 * skill reward icon and the current quest. Awake wires each button to a model method and records
 * where the ad and replay buttons sit in the layout. Render reapplies every atom and places those
 * two buttons from the recorded positions. GameResultModel is a settable holder whose On methods
 * forward each click to the matching delegate.
 */
using System;
using Assets.utils;
using CodeWriter.Async;
using CodeWriter.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.game.views.gameResult
{
    public sealed class GameResultView : LegacyUIAnimatedView<IGameResultModel>
    {
        public GameObject m_spinAnimRoot;

        [Header("Texts")]
        public TMP_Text m_score;

        public TMP_Text m_bestScore;
        public TMP_Text m_adsAward;

        [Header("Buttons")]
        public Button m_backButton;

        public Button m_collectionButton;
        public Button m_adsButton;
        public Button m_replayButton;
        public Button m_rouletteButton;

        [Header("Skill Ads")]
        public GameObject m_skillRoot;

        public Image m_skillImage;
        public Transform m_skillPoint;
        public UnityEvent m_onSkill = new UnityEvent();

        [Header("Quest")]
        public TMP_Text m_questTitle;

        public TMP_Text m_questText;
        public TMP_Text m_questNumber;
        public Slider m_questSlider;
        public Button m_questSkipButton;

        private Vector3 m_adsButtonPosition;
        private Vector3 m_playButtonPosition;

        /// <summary>
        /// Both points are world positions cut to Vector2, exposed so effects such as the skill
        /// reward can fly to or from these buttons.
        /// </summary>
        public Vector2 adsPoint
        {
            get { return m_adsButton.transform.position; }
        }

        public Vector2 skillAdsPoint
        {
            get { return m_skillPoint.position; }
        }

        protected override void Awake()
        {
            base.Awake();

            m_backButton.onClick.AddListener(OnBackClick);
            m_adsButton.onClick.AddListener(OnAdsClick);
            m_replayButton.onClick.AddListener(OnReplayClick);
            m_collectionButton.onClick.AddListener(OnCollectionClick);
            m_rouletteButton.onClick.AddListener(OnRouletteClick);
            m_questSkipButton.onClick.AddListener(() => { model.OnQuestSkip(); });

            // The positions are read once here, before Render moves anything. Later Renders
            // therefore always place the buttons from the original layout and never drift.
            m_adsButtonPosition = ((RectTransform) m_adsButton.transform).anchoredPosition;
            m_playButtonPosition = ((RectTransform) m_replayButton.transform).anchoredPosition;
        }

        protected override void Render()
        {
            m_score.text = model.score.value;
            m_bestScore.text = model.bestScore.value;
            m_adsAward.text = model.adsAward.value;

            // When ads are available, the two buttons swap places: the ad button takes the replay
            // button's slot and replay moves to the ad slot. Otherwise the ad button is hidden and
            // replay returns to its own slot.
            var isAdsAvailable = model.isAdsAvailable.value;
            m_adsButton.gameObject.SetActive(isAdsAvailable);
            ((RectTransform) m_adsButton.transform).anchoredPosition
                = isAdsAvailable ? m_playButtonPosition : m_adsButtonPosition;
            ((RectTransform) m_replayButton.transform).anchoredPosition
                = isAdsAvailable ? m_adsButtonPosition : m_playButtonPosition;

            // The spin animation root is toggled only when its state changes.
            var canSpinRoulette = model.canSpinRoulette.value;
            if (m_spinAnimRoot.activeSelf != canSpinRoulette)
            {
                m_spinAnimRoot.SetActive(canSpinRoulette);
            }

            // When the skill is hidden, the previous sprite stays on the image, because the sprite
            // is assigned only when an icon exists.
            RenderSkillIcon();

            m_questTitle.text = model.questTitle.value;
            m_questText.text = model.questText.value;
            m_questNumber.text = model.questNumber.value;
            m_questSlider.value = model.questProgress.value;
            // The quest skip button follows questCanClose, so skipping is offered only when the
            // model allows it.
            m_questSkipButton.gameObject.SetActive(model.questCanClose.value);
        }

        private void RenderSkillIcon()
            {
                var skillIcon = model.skillAdsIcon.value;

                var showSkill = skillIcon != null;
                if (showSkill != m_skillRoot.activeSelf)
                {
                    m_skillRoot.SetActive(showSkill);
                }

                if (showSkill)
                {
                    m_skillImage.sprite = skillIcon;
                }
            }

        public void OnSkillUsed()
        {
            m_onSkill.Invoke();
        }

        /// <summary>
        /// The back button goes to the model's menu action.
        /// </summary>
        private void OnBackClick()
        {
            model.OnMenuClick();
        }

        private void OnAdsClick()
        {
            model.OnAdsClick();
        }

        /// <summary>
        /// The replay button maps to the model's play action.
        /// </summary>
        private void OnReplayClick()
        {
            model.OnPlayClick();
        }

        private void OnCollectionClick()
        {
            model.OnCollectionClick();
        }

        private void OnRouletteClick()
        {
            model.OnRouletteClick();
        }
    }

    public class GameResultModel : IGameResultModel
    {
        /// <summary>
        /// The atoms and delegates all have public setters, so the creator must assign each one the
        /// view reads before the view renders or is clicked.
        /// </summary>
        public IAtom<string> adsAward { get; set; }
        public IAtom<string> bestScore { get; set; }
        public IAtom<bool> canSpinRoulette { get; set; }
        public IAtom<bool> isAdsAvailable { get; set; }
        public IAtom<string> score { get; set; }
        public IAtom<Sprite> skillAdsIcon { get; set; }
        public IAtom<string> questTitle { get; set; }
        public IAtom<string> questText { get; set; }
        public IAtom<string> questNumber { get; set; }
        public IAtom<float> questProgress { get; set; }
        public IAtom<bool> questCanClose { get; set; }

        public Action onAdsClick { get; set; }
        public Action onCollectionClick { get; set; }
        public Action onMenuClick { get; set; }
        public Action onPlayClick { get; set; }
        public Action onRouletteClick { get; set; }
        public Action onQuestSkip { get; set; }

        public void OnAdsClick()
        {
            onAdsClick.TryInvoke();
        }

        public void OnCollectionClick()
        {
            onCollectionClick.TryInvoke();
        }

        public void OnMenuClick()
        {
            onMenuClick.TryInvoke();
        }

        public void OnPlayClick()
        {
            onPlayClick.TryInvoke();
        }

        public void OnRouletteClick()
        {
            onRouletteClick.TryInvoke();
        }

        public void OnQuestSkip()
        {
            onQuestSkip.TryInvoke();
        }
    }
}
