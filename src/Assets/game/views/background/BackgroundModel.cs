/*
 * Plain model holding settable visibility atoms for the ground and its shadow.
 */
using CodeWriter.Async;
using UnityEngine;


namespace Assets.game.views.background
{
    public class BackgroundModel : IBackgroundModel
    {
        public IAtom<bool> isGroundVisible { get; set; }
        public IAtom<bool> isShadowVisible { get; set; }
    }
}
