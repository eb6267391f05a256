// Stand-in of MasterAudio (DarkTonic.MasterAudio), an audio device: it plays nothing, but records
// and prints every sound played or stopped, keeps bus and playlist mutes, and the playlist
// controllers with their current playlist. Every sound is on the "sfx" bus; a muted bus plays
// nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        static readonly HashSet<string> mutedBuses = new HashSet<string>();

        public static readonly List<string> PlayedSounds = new List<string>();
        public static readonly List<string> StoppedSounds = new List<string>();
        public static bool PlaylistsMuted { get; private set; }

        /// <summary>
        /// Only sType is used and the bus is always "sfx", so volume, pitch, delay and variation
        /// have no effect, unlike MasterAudio.
        /// </summary>
        public static bool PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
        {
            if (mutedBuses.Contains("sfx")) return false;
            PlayedSounds.Add(sType);
            Console.WriteLine("sound: " + sType);
            return true;
        }

        public static void StopAllOfSound(string sType)
        {
            StoppedSounds.Add(sType);
            Console.WriteLine("sound stopped: " + sType);
        }

        public static void MuteBus(string busName) { mutedBuses.Add(busName); }
        public static void UnmuteBus(string busName) { mutedBuses.Remove(busName); }
        public static void MutePlaylist() { PlaylistsMuted = true; }
        public static void UnmutePlaylist() { PlaylistsMuted = false; }

        internal static void Reset()
        {
            mutedBuses.Clear();
            PlayedSounds.Clear();
            StoppedSounds.Clear();
            PlaylistsMuted = false;
        }
    }

    public class PlaylistController : MonoBehaviour
    {
        static readonly List<PlaylistController> instances = new List<PlaylistController>();

        public bool loopPlaylist;
        public string PlaylistName { get; private set; }

        public static List<PlaylistController> Instances
        {
            get
            {
                instances.RemoveAll(p => p == null);
                return instances;
            }
        }

        void Awake() { instances.Add(this); }

        /// <summary>
        /// playFirstClip is ignored and no clip plays.
        /// </summary>
        public void ChangePlaylist(string playlistName, bool playFirstClip = true)
        {
            PlaylistName = playlistName;
            Console.WriteLine("playlist: " + playlistName + (MasterAudio.PlaylistsMuted ? " (muted)" : ""));
        }
    }
}
