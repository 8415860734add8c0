// Stands in for UnityEngine.SocialPlatforms: the interfaces of the social API, with the members the scripts use.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    /// <summary>
    /// This stub's local user has only friends, unlike Unity's, which also declares authenticated,
    /// underage, Authenticate and LoadFriends.
    /// </summary>
    public interface ILocalUser : IUserProfile
    {
        IUserProfile[] friends { get; }
    }

    public interface IAchievement
    {
        void ReportProgress(Action<bool> callback);
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        bool hidden { get; }
        DateTime lastReportedDate { get; }
    }

    public interface IAchievementDescription
    {
        string id { get; set; }
        string title { get; }
        Texture2D image { get; }
        string achievedDescription { get; }
        string unachievedDescription { get; }
        bool hidden { get; }
        int points { get; }
    }
}
