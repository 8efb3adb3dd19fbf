// Stands in for the framework's audio (CodeWriter.Audio): events, a player per event, groups that can be muted; keeps the mute state only, nothing is heard.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CodeWriter.Audio
{
    public class AudioEvent : ScriptableObject
    {
    }

    public class AudioPlayer
    {
        public void Play()
        {
        }

        public void Stop()
        {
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
                    GetPlayer(e.name);
        }

        public static AudioPlayer GetPlayer(string id)
        {
            AudioPlayer player;
            if (!s_players.TryGetValue(id, out player))
                s_players[id] = player = new AudioPlayer();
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
