// Stand-in for Steamworks.NET: Steam is not running here, so nobody is signed in, no ticket is issued and no callback arrives.
using System;
using System.Text;

namespace Steamworks
{
    public enum EResult { k_EResultOK = 1 }

    public struct AppId_t
    {
        public static readonly AppId_t Invalid = new AppId_t(0);

        public uint m_AppId;

        public AppId_t(uint value) { m_AppId = value; }

        public static explicit operator uint(AppId_t that) { return that.m_AppId; }
    }

    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong id) { m_SteamID = id; }

        public override string ToString() { return m_SteamID.ToString(); }
    }

    public struct HAuthTicket
    {
        public static readonly HAuthTicket Invalid = new HAuthTicket(0);

        public uint m_HAuthTicket;

        public HAuthTicket(uint value) { m_HAuthTicket = value; }
    }

    public struct GetAuthSessionTicketResponse_t
    {
        public EResult m_eResult;
    }

    public struct MicroTxnAuthorizationResponse_t
    {
        public uint m_unAppID;
        public ulong m_ulOrderID;
        public byte m_bAuthorized;
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t { }

    public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

    /// <summary>A registered handler for one kind of Steam callback.</summary>
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        readonly DispatchDelegate m_Func;

        Callback(DispatchDelegate func) { m_Func = func; }

        public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(func); }
    }

    public static class SteamAPI
    {
        /// <summary>No Steam client is running.</summary>
        public static bool IsSteamRunning() { return false; }

        public static bool Init() { return false; }

        public static void Shutdown() { }

        /// <summary>No Steam client sends results here, so there is nothing to dispatch.</summary>
        public static void RunCallbacks() { }

        /// <summary>The game was not started through Steam, so Steam would relaunch it.</summary>
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID) { return true; }
    }

    public static class SteamClient
    {
        static SteamAPIWarningMessageHook_t s_Hook;

        public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction) { s_Hook = pFunction; }
    }

    public static class SteamFriends
    {
        /// <summary>Nobody is signed in, so there is no persona name.</summary>
        public static string GetPersonaName() { return string.Empty; }
    }

    public static class SteamUser
    {
        /// <summary>Nobody is signed in: no ticket is written and the handle is invalid.</summary>
        public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
        {
            pcbTicket = 0;
            return HAuthTicket.Invalid;
        }

        /// <summary>Nobody is signed in, so the ID is the nil one (0).</summary>
        public static CSteamID GetSteamID() { return new CSteamID(0); }
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats() { return false; }

        public static bool SetAchievement(string pchName) { return false; }

        public static bool StoreStats() { return false; }
    }

    public static class Packsize
    {
        public static bool Test() { return true; }
    }

    public static class DllCheck
    {
        public static bool Test() { return true; }
    }
}
