// Stand-in for Unity's Social API: no social platform on this desktop build; the local user is never authenticated,
// so every request calls back false (or with nothing loaded).
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement { }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    class LocalUser : ILocalUser
    {
        public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        public static void ResetAllAchievements(Action<bool> callback) { callback?.Invoke(false); }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        static readonly ILocalUser s_LocalUser = new LocalUser();

        public static ILocalUser localUser { get { return s_LocalUser; } }
        public static void LoadAchievements(Action<IAchievement[]> callback) { callback?.Invoke(new IAchievement[0]); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
        public static void ShowAchievementsUI() { }
    }
}
