/*
 * One text atom and a close callback.
 */
using CodeWriter.Async;

namespace Assets.game.views.pvpLock
{
  public interface IPvpLockModel
  {
    IAtom<string> text { get; }
    void OnCloseClick();
  }
}
