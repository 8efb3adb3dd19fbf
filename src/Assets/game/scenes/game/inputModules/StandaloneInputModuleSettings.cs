/*
 * Holds serialized input tuning: the tap-time threshold and a list of per-knife-mode entries, each
 * with a charge period and curve, looked up by a linear scan.
 */
using Assets.game.model.knife;
using System;
using UnityEngine;

namespace Assets.game.scenes.game.inputModules
{
    public sealed class StandaloneInputModuleSettings : ScriptableObject
    {
        [SerializeField]
        private float m_tapTime = 0.08f;

        [SerializeField]
        private Setting[] m_settings = new Setting[0];

        public float tapTime { get { return m_tapTime; } }
        public Setting[] items { get { return m_settings; } }

        public Setting GetSettings(KnifeMode knifeMode)
        {
            for (int a = 0; a < m_settings.Length; a++)
            {
                if (m_settings[a].knifeMode == knifeMode)
                    return m_settings[a];
            }

            // The first entry with a matching mode wins and later duplicates are ignored; a
            // missing mode throws rather than returning a default.
            throw new ArgumentException("Unknown knifeMode " + knifeMode);
        }

        [Serializable]
        public struct Setting
        {
            public KnifeMode knifeMode;
            public float period;
            public AnimationCurve curve;
        }
    }
}
