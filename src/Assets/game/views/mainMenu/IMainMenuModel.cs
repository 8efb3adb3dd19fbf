/*
 * The main menu model: best score, spin flag, knife sprite and a new-collection string; a quest
 * block whose fields match the game's quest panel; a starter pack time and flag; and a bonus whose
 * whole model sits inside an atom, so the model itself can be replaced. One callback covers each
 * menu button.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.mainMenu
{
  public interface IMainMenuModel
  {
    IAtom<int> bestScore { get; }
    IAtom<bool> canSpin { get; }
    IAtom<Sprite> knifeSprite { get; }
    IAtom<string> newCollection { get; }

    IAtom<string> questTitle { get; }
    IAtom<string> questText { get; }
    IAtom<string> questNumber { get; }
    IAtom<float> questProgress { get; }
    IAtom<bool> questCanClose { get; }

    IAtom<string> starterpackTimeLeft { get; }
    IAtom<bool> starterpackActive { get; }

    IAtom<IMainMenuBonusViewModel> bonus { get; }

    void OnCollectionClick();
    void OnKnifeClick();
    void OnLeaderBoardClick();
    void OnPlayClick();
    void OnRouletteClick();
    void OnSettingsClick();
    void OnVkClick();
    void OnFbClick();
    void OnStarterpackClick();
    void OnPvpClick();
    void OnSkipQuestClick();
    void OnTopButtonClicked();
  }

  public interface IMainMenuBonusViewModel
  {
    IAtom<string> timeLeft { get; }
    IAtom<bool> ready { get; }
    void OnGrab();
  }
}
