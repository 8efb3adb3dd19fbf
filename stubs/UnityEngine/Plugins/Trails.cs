// Stands in for the Pigeon Coop Toolkit trail plug-in: trail state only, nothing is drawn.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    public class TrailGroup : MonoBehaviour
    {
        public bool Emit = true;
        public void ClearSystem(bool emitState) => Emit = emitState;
    }
}
