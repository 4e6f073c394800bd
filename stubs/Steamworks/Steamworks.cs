// Stand-in for Steamworks.NET (namespace Steamworks) and its SteamManager sample: there is no Steam client on this
// machine. SteamAPI.Init fails, so SteamManager.Initialized is false; RestartAppIfNecessary answers true (the game
// was not started by Steam and must be relaunched through it); nothing is subscribed; calls that need an initialised
// API throw InvalidOperationException as Steamworks.NET does. The ownership check in src/Steamworks/SteamSubscribe.cs
// therefore never passes.
using System;
using UnityEngine;

namespace Steamworks
{
    [Serializable]
    public struct AppId_t : IEquatable<AppId_t>
    {
        public static readonly AppId_t Invalid = new AppId_t(0);
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
        public static explicit operator AppId_t(uint value) => new AppId_t(value);
        public static explicit operator uint(AppId_t that) => that.m_AppId;
        public bool Equals(AppId_t other) => m_AppId == other.m_AppId;
        public override bool Equals(object o) => o is AppId_t a && Equals(a);
        public override int GetHashCode() => m_AppId.GetHashCode();
        public override string ToString() => m_AppId.ToString();
    }

    public static class SteamAPI
    {
        internal static bool initialized;
        public static bool Init() { Debug.LogWarning("[Steamworks] SteamAPI.Init failed: no Steam client is running on this machine."); return initialized = false; }
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID) => true;
        public static bool IsSteamRunning() => false;
        public static void RunCallbacks() { }
        public static void Shutdown() { initialized = false; }
        internal static void Check() { if (!initialized) throw new InvalidOperationException("Steamworks is not initialized."); }
    }

    public static class SteamApps
    {
        public static bool BIsSubscribed() => false;
        public static bool BIsSubscribedApp(AppId_t appID) => false;
        public static string GetCurrentGameLanguage() { SteamAPI.Check(); return ""; }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() { SteamAPI.Check(); return ""; }
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats() { SteamAPI.Check(); return false; }
    }
}

public class SteamManager : MonoBehaviour
{
    static SteamManager s_instance;
    bool m_bInitialized;
    public static bool Initialized => s_instance != null && s_instance.m_bInitialized;

    void Awake()
    {
        if (s_instance != null) { Destroy(gameObject); return; }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bInitialized = Steamworks.SteamAPI.Init();
    }

    void OnDestroy()
    {
        if (s_instance != this) return;
        s_instance = null;
        if (m_bInitialized) Steamworks.SteamAPI.Shutdown();
    }
}
