/*
 * Runs automatically after the first scene loads. When Steam is initialized, it logs the player's
 * persona name and requests the current user's stats.
 */
using UnityEngine;
using Steamworks;

public class SteamworksInitializer
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    static void OnAfterSceneLoadRuntimeMethod()
    {
        if(SteamManager.Initialized)
        {
            string playerName = SteamFriends.GetPersonaName();
            Debug.Log("SteamManager Initalized: UserName = " + playerName);

            if(SteamUserStats.RequestCurrentStats())
            {
                Debug.Log("SteamwroksInitailzer: User Stats Received");
            }
        }
    }
}
