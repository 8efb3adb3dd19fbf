/*
 * Settable holder for the knife's reactive values that KnifeView reads when rendering.
 */
using CodeWriter.Async;

namespace Assets.game.views.game
{
    public class KnifeModel : IKnifeModel
    {
        public IAtom<float> compression { get; set; }
        public IAtom<float> scale { get; set; }
        public IAtom<bool> isFlying { get; set; }
        public IAtom<bool> isFalling { get; set; }
    }
}
