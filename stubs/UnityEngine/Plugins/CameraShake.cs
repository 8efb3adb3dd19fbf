// Stands in for the CameraShake utility: the camera is not moved (nothing is rendered).
using UnityEngine;

namespace Utilities.CameraShake
{
    public class CameraShake : MonoBehaviour
    {
        public void Shake(string presetName) { }
    }
}
