// Stands in for the CameraShake utility: records the shakes asked for; the camera is not moved (nothing is rendered).
using System.Collections.Generic;
using UnityEngine;

namespace Utilities.CameraShake
{
    public class CameraShake : MonoBehaviour
    {
        [System.NonSerialized] public readonly List<string> shakes = new List<string>();
        public void Shake(string presetName) => shakes.Add(presetName);
    }
}
