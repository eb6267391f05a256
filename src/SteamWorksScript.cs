/*
 * Logs the Steam persona name at start and unlocks achievements by name, doing nothing when Steam
 * is not initialized.
 */
using UnityEngine;
using Steamworks;

public class SteamWorksScript : MonoBehaviour
{

    public static string ACHIEVEMENT_1 = "PUSH_PUSH";

    void Start()
    {
        if (SteamManager.Initialized)
        {
            string name = SteamFriends.GetPersonaName();
            Debug.Log(name);
        }
    }

    /// <summary>
    /// Sets the achievement, stores stats so the change is persisted, then runs Steam callbacks to
    /// handle the results.
    /// </summary>
    public static void UnlockAchievement(string name)
    {
       if (SteamManager.Initialized)
        {
            SteamUserStats.SetAchievement(name);
            SteamUserStats.StoreStats();
            SteamAPI.RunCallbacks();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
