/*
 * Carries loading progress as an int atom.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.preloader
{
    public class PreloaderViewModel : IPreloaderViewModel
    {
        public IAtom<int> progress { get; set; }
    }
}
