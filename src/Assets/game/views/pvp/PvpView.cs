/*
 * Hosts the PvP screen. Both close buttons lead to the model's OnClose, and Activate re-enables
 * them and fills the localized collection progress. Each enable hides the find-fight subview and
 * the placeholder. FindRandomEnemyClick starts the search timer and raises FindRandomEnemy, and
 * AnyClick shows the placeholder and records the click in local storage.
 */
using System;
using CodeWriter.Localization;
using CodeWriter.Storage;
using CodeWriter.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.pvp
{
  public class PvpView : LegacyUIAnimatedView<IPvpViewModel>
  {
    /// <summary>
    /// Local storage key written by AnyClick.
    /// </summary>
    private const string HaveOneClick = "PvpViewHaveOneClick";

    [SerializeField] [NotNull] Button _closeButton;
    [SerializeField] [NotNull] Button _closeButtonInPlaceholder;
    [SerializeField] [NotNull] Button _searchApponentBtn;
    [SerializeField][NotNull] TextMeshProUGUI _collectionProgressLabel;
    [NotNull] public FindFightView m_findFightView;
    [NotNull] public FightResultView m_fightResultView;
    [NotNull] public GameObject m_placeHolderRoot;
    private IStorage _localStorage;

    public event Action<PvpView> FindRandomEnemy;

    protected override void Awake()
    {
      base.Awake();
      _closeButtonInPlaceholder.onClick.AddListener(OnClose);
      _closeButton.onClick.AddListener(OnClose);
      _localStorage = Locator.Resolve<IStorage>(Defines.ServiceNames.LocalStorage);
    }

    private void OnClose()
    {
      // Both buttons are disabled before the callback, so further clicks do nothing until Activate
      // re-enables them.
      _closeButton.interactable = _closeButtonInPlaceholder.interactable = false;
      model.OnClose();
    }

    protected override void OnEnable()
    {
      base.OnEnable();

      m_findFightView.gameObject.SetActive(false);
      m_placeHolderRoot.SetActive(false);
    }

    protected override void Activate()
    {
      base.Activate();
      _closeButtonInPlaceholder.interactable = _closeButton.interactable = true;
      // Passes the complete and total counts as the named arguments current and need.
      _collectionProgressLabel.text = Localization.Localize("PVP_VIEW_HAVE_COLLECTION", "current", model.CollectionComplete, "need", model.CollectionCount);
    }

    public void FindRandomEnemyClick()
    {
      // The timer is reset and the labels are set before the subview becomes visible.
      m_findFightView.StartTimer();
      m_findFightView.gameObject.SetActive(true);
      FindRandomEnemy.TryInvoke(this);
    }

    public void AnyClick()
    {
      m_placeHolderRoot.SetActive(true);
      _localStorage.SetInt(HaveOneClick, 1);
    }
  }
}
