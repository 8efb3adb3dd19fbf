/*
 * Binds the main menu screen to an IMainMenuModel. Awake wires every button to the matching model
 * method, Activate binds the bonus child view, and Render copies the model's atom values into
 * texts, images, the quest slider and the visibility of conditional elements. Handlers read model
 * at click time, so they follow whichever model is bound.
 */
using CodeWriter.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.mainMenu
{
  public sealed class MainMenuView : LegacyUIAnimatedView<IMainMenuModel> 
  {
    public CanvasGroup m_newCollectionGroup;

    public GameObject m_spinAnimRoot;

    [HeaderAttribute("Buttons")]
    public Button m_playButton;
    public Button m_leaderboardButton;
    public Button m_rouletteButton;
    public Button m_collectionButton;
    public Button m_settingsButton;
    public Button m_topButton;
    public Button m_knifeButton;
    public Button m_vkButton;
    public Button m_fbButton;
    public Button m_starterpackButton;
    public Button m_pvpButton;
    public Button m_skipQuestButton;
    public MonoBehaviour m_rouletteLightning;

    [HeaderAttribute("Images")]
    public Image m_knife;

    [HeaderAttribute("Texts")]
    public TMP_Text m_bestScore;
    public TMP_Text m_newCollection;
    public TMP_Text m_starterpackTimeLeft;
    
    [HeaderAttribute("Quest")]
    public TMP_Text m_questTitle;
    public TMP_Text m_questText;
    public TMP_Text m_questNumber;
    public Slider m_questSlider;

    public MainMenuBonusView m_bonusView;

    protected override void Awake()
    {
      base.Awake();
      m_playButton.onClick.AddListener(PlayClick);
      m_leaderboardButton.onClick.AddListener(LeaderboardClick);
      m_rouletteButton.onClick.AddListener(RouletteClick);
      m_collectionButton.onClick.AddListener(CollectionClick);
      m_settingsButton.onClick.AddListener(SettingsClick);
      m_topButton.onClick.AddListener(OnTopButtonClicked);
      m_knifeButton.onClick.AddListener(KnifeClick);
      m_vkButton.onClick.AddListener(() => model.OnVkClick());
      m_fbButton.onClick.AddListener(() => model.OnFbClick());
      m_starterpackButton.onClick.AddListener(() => model.OnStarterpackClick());
      m_pvpButton.onClick.AddListener(() => model.OnPvpClick());
      m_skipQuestButton.onClick.AddListener(() => model.OnSkipQuestClick());
    }

    protected override void Activate()
    {
      // Reads bonus once at activation; SetModel throws on a null value or if the bonus view still
      // holds a model, which the ResetModel in Deactivate prevents on the next activation.
      m_bonusView.SetModel(model.bonus.value);
    }

    protected override void Deactivate()
    {
      base.Deactivate();
      m_bonusView.ResetModel();
    }

    protected override void Render()
    {
      // Concatenating with an empty string turns the int score into text.
      m_bestScore.text = "" + model.bestScore.value;
      m_knife.sprite = model.knifeSprite.value;
      m_newCollection.text = model.newCollection.value;
      // The group is hidden only for an exactly empty string; null differs from string.Empty and
      // so shows it.
      m_newCollectionGroup.alpha = (model.newCollection.value != string.Empty) ? 1 : 0;
      
      var canSpin = model.canSpin.value;
      // SetActive is called only on an actual change, while the lightning component's enabled flag
      // is set on every render.
      if(m_spinAnimRoot.activeSelf != canSpin)
        m_spinAnimRoot.SetActive(canSpin);
      m_rouletteLightning.enabled = canSpin;

      m_questTitle.text = model.questTitle.value;
      m_questText.text = model.questText.value;
      m_questNumber.text = model.questNumber.value;
      m_questSlider.value = model.questProgress.value;
      // The skip-quest button is shown only while the quest can be closed.
      m_skipQuestButton.gameObject.SetActive(model.questCanClose.value);

      m_starterpackTimeLeft.text = model.starterpackTimeLeft.value;
      // Starter pack button visibility follows starterpackActive on each render.
      m_starterpackButton.gameObject.SetActive(model.starterpackActive.value);
    }

    void LikeClick()
    {
    }

    /// <summary>
    /// These private handlers forward clicks to the model; Awake registers them as listeners.
    /// </summary>
    void SettingsClick()
    {
      model.OnSettingsClick();
    }

    void OnTopButtonClicked()
    {
      model.OnTopButtonClicked();
    }

    void PlayClick()
    {
      model.OnPlayClick();
    }

    void RouletteClick()
    {
      model.OnRouletteClick();
    }

    void LeaderboardClick()
    {
      model.OnLeaderBoardClick();
    }

    void CollectionClick()
    {
      model.OnCollectionClick();
    }

    void KnifeClick()
    {
      model.OnKnifeClick();
    }
  }
}
