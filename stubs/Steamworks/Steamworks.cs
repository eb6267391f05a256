// Stand-in of Steamworks.NET (Steamworks) and its SteamManager script, a sign-in service: always
// initialized, the persona name is the machine's user name, achievements are kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamFriends
    {
        public static string GetPersonaName() { return Environment.UserName; }
    }

    public static class SteamUserStats
    {
        static readonly HashSet<string> achieved = new HashSet<string>();

        public static bool SetAchievement(string pchName)
        {
            achieved.Add(pchName);
            return true;
        }
        public static bool StoreStats() { return true; }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achieved.Contains(pchName);
            return true;
        }

        internal static void Reset() { achieved.Clear(); }
    }

    public static class SteamAPI
    {
        public static void RunCallbacks() { }
    }
}

public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get { return true; } }
}
