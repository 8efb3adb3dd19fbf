/*
 * A cancel callback and a timer whose time is exposed as a string atom.
 */
using CodeWriter.Async;

namespace Assets.game.views.pvpSearch
{
  public interface IPvpSearchViewModel
  {
    IPvpSearchTimerViewModel timer { get; }
    void OnCancel();
  }

  public interface IPvpSearchTimerViewModel
  {
    IAtom<string> time { get; }
  }
}
