/*
 * Holds the main menu's state as settable atoms and its button handlers as settable actions, all
 * filled in from outside. Each On* method forwards a click to its matching action through
 * TryInvoke, which is how MainMenuView reaches the actions.
 */
using CodeWriter.Async;
using System;
using UnityEngine;

namespace Assets.game.views.mainMenu
{
  public class MainMenuModel : IMainMenuModel
  {
    public IAtom<int> bestScore { get; set; }
    public IAtom<bool> canSpin { get; set; }
    public IAtom<Sprite> knifeSprite { get; set; }
    public IAtom<string> newCollection { get; set; }

    /// <summary>
    /// Quest panel state; questCanClose controls whether MainMenuView shows the skip-quest button.
    /// </summary>
    public IAtom<string> questTitle { get; set; }
    public IAtom<string> questText { get; set; }
    public IAtom<string> questNumber { get; set; }
    public IAtom<float> questProgress { get; set; }
    public IAtom<bool> questCanClose { get; set; }

    /// <summary>
    /// Starter pack state; starterpackActive toggles the starter pack button in MainMenuView.
    /// </summary>
    public IAtom<string> starterpackTimeLeft { get; set; }
    public IAtom<bool> starterpackActive { get; set; }
    public IAtom<Sprite> starterpackKnife { get; set; }

    /// <summary>
    /// Read once by MainMenuView.Activate and bound to its bonus child view.
    /// </summary>
    public IAtom<IMainMenuBonusViewModel> bonus { get; set; }

    public Action onCollectionClick { get; set; }
    public Action onKnifeClick { get; set; }
    public Action onLeaderboardClick { get; set; }
    public Action onPlayClick { get; set; }
    public Action onRouletteClick { get; set; }
    public Action onSettingsClick { get; set; }
    public Action onVkClick { get; set; }
    public Action onFbClick { get; set; }
    public Action onStarterpackClick { get; set; }
    public Action onPvpClick { get; set; }
    public Action onSkipQuestClick { get; set; }
    public Action onTopButtonClick { get; set; }

    public void OnCollectionClick()
    {
      onCollectionClick.TryInvoke();
    }

    public void OnKnifeClick()
    {
      onKnifeClick.TryInvoke();
    }

    /// <summary>
    /// Forwards to onLeaderboardClick; the method name's capital B differs from the property's
    /// casing.
    /// </summary>
    public void OnLeaderBoardClick()
    {
      onLeaderboardClick.TryInvoke();
    }

    public void OnPlayClick()
    {
      onPlayClick.TryInvoke();
    }

    public void OnRouletteClick()
    {
      onRouletteClick.TryInvoke();
    }

    public void OnSettingsClick()
    {
      onSettingsClick.TryInvoke();
    }

    public void OnVkClick()
    {
      onVkClick.TryInvoke();
    }

    public void OnFbClick()
    {
      onFbClick.TryInvoke();
    }

    public void OnStarterpackClick()
    {
      onStarterpackClick.TryInvoke();
    }

    public void OnPvpClick()
    {
      onPvpClick.TryInvoke();
    }

    public void OnSkipQuestClick()
    {
      onSkipQuestClick.TryInvoke();
    }

    /// <summary>
    /// Forwards to onTopButtonClick despite the method's Clicked suffix.
    /// </summary>
    public void OnTopButtonClicked()
    {
      onTopButtonClick.TryInvoke();
    }
  }
}
