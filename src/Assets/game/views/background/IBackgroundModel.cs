/*
 * Exposes a single boolean atom for whether the ground is visible.
 */
using CodeWriter.Async;

namespace Assets.game.views.background
{
    public interface IBackgroundModel
    {
        IAtom<bool> isGroundVisible { get; }
    }
}
