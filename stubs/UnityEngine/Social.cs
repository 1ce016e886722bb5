// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): until another
// platform is activated, Social.Active is a local platform whose user stays signed out.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }

    public class Local : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return false; } }
        /// <summary>
        /// Sign-in always fails here and the user stays signed out, whereas Unity's own local
        /// platform signs the user in and answers true.
        /// </summary>
        public void Authenticate(Action<bool> callback) { callback(false); }
        public void ReportScore(long score, string board, Action<bool> callback) { callback(false); }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        static ISocialPlatform active;
        public static ISocialPlatform Active { get { return active ?? (active = new Local()); } set { active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
    }
}
