/*
 * Holds the PvP lock message atom and forwards the close click to onClose.
 */
using System;
using CodeWriter.Async;

namespace Assets.game.views.pvpLock
{
  public class PvpLockModel : IPvpLockModel
  {
    public IAtom<string> text { get; set; }
    public Action onClose { get; set; }

    public void OnCloseClick()
    {
      onClose.TryInvoke();
    }
  }
}
