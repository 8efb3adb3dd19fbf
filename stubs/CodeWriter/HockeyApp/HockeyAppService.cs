// Stands in for the HockeyApp crash reporter (CodeWriter.HockeyApp): only logs that it started; sends nothing.
using UnityEngine;

namespace CodeWriter.HockeyApp
{
    public class HockeyAppSettings : ScriptableObject
    {
    }

    public class HockeyAppService
    {
        public HockeyAppService(string appId, HockeyAppSettings settings)
        {
            Debug.Log("HockeyApp stand-in: crash reports for app " + appId + " are only logged");
        }
    }
}
