// Stand-in for Dark Tonic's Master Audio plug-in (the sound device): plain. PlaySound prints the sound's name; the
// mute calls keep the muted buses and the playlist state in public statics and print them. Engine.OnReset clears them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        public static HashSet<string> MutedBuses = new HashSet<string>();
        public static bool PlaylistMuted;

        static MasterAudio()
        {
            Engine.OnReset += () =>
            {
                MutedBuses.Clear();
                PlaylistMuted = false;
            };
        }

        private static void Print(string pText)
        {
            if (!Debug.Quiet)
            {
                Console.WriteLine(pText);
            }
        }

        public static void PlaySound(string pSound)
        {
            Print("[Sound] " + pSound);
        }

        public static void MuteBus(string pBus)
        {
            MutedBuses.Add(pBus);
            Print("[Sound] bus " + pBus + " muted");
        }

        public static void UnmuteBus(string pBus, bool pCheckMute)
        {
            MutedBuses.Remove(pBus);
            Print("[Sound] bus " + pBus + " on");
        }

        public static void MutePlaylist()
        {
            PlaylistMuted = true;
            Print("[Sound] music muted");
        }

        public static void UnmutePlaylist()
        {
            PlaylistMuted = false;
            Print("[Sound] music on");
        }
    }
}
