/*
 * Holds collection counts set once in the constructor and forwards OnClose to the given callback,
 * which may be null.
 */
using System;

namespace Assets.game.views.pvp
{
  public class PvpViewModel : IPvpViewModel
  {
    public int CollectionComplete { get; private set; }
    public int CollectionCount { get; private set; }

    private readonly Action _onClose;

    public PvpViewModel(int collectionComplete, int collectionCount, Action onClose)
    {
      CollectionComplete = collectionComplete;
      CollectionCount = collectionCount;
      _onClose = onClose;
    }

    public void OnClose()
    {
      _onClose?.Invoke();
    }
  }
}
