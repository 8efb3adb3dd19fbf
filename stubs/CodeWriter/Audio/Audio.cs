// Stands in for the framework's audio (CodeWriter.Audio): events, a player per event, tagged groups that can be muted; keeps state only, nothing is heard.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CodeWriter.Audio
{
    public class AudioEvent : ScriptableObject
    {
        [SerializeField] string[] m_tags;

        public string[] tags { get { return m_tags ?? new string[0]; } }
    }

    public class AudioPlayer
    {
        readonly AudioEvent m_event;

        internal AudioPlayer(AudioEvent audioEvent)
        {
            m_event = audioEvent;
        }

        public bool isPlaying { get; private set; }

        public bool isMuted
        {
            get { return m_event != null && Array.Exists(m_event.tags, Audio.isGroupMuted); }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public static class Audio
    {
        const string MutedKey = "Audio.muted.";

        static readonly Dictionary<string, AudioPlayer> s_players = new Dictionary<string, AudioPlayer>();

        public static event Action<string, bool> groupMutedChanged;

        public static void Init(AudioEvent[] events)
        {
            foreach (var e in events)
                if (e != null)
                    s_players[e.name] = new AudioPlayer(e);
        }

        public static AudioPlayer GetPlayer(string id)
        {
            AudioPlayer player;
            if (!s_players.TryGetValue(id, out player))
                s_players[id] = player = new AudioPlayer(null);
            return player;
        }

        public static bool isGroupMuted(string group)
        {
            return PlayerPrefs.GetInt(MutedKey + group, 0) != 0;
        }

        public static void SetGroupMuted(string group, bool muted)
        {
            if (isGroupMuted(group) == muted)
                return;
            PlayerPrefs.SetInt(MutedKey + group, muted ? 1 : 0);
            if (groupMutedChanged != null)
                groupMutedChanged(group, muted);
        }
    }
}
