// Stand-in for the Facebook SDK's sign-in (Facebook's SDK and service are not available here): initialises and logs in this machine's user at once.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result);

    public interface ILoginResult
    {
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            onInitComplete();
        }

        /// <summary>Marks an app start for Facebook's analytics; there is nothing to count here.</summary>
        public static void ActivateApp()
        {
        }

        /// <summary>Logs in the computer's user, granting what was asked; the token is the same on every run, and the GameSparks stand-in keeps one account per token.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string user = Environment.UserName;
            AccessToken.CurrentAccessToken = new AccessToken("fb-" + user, user, new List<string>(permissions));
            callback(new LoginResult());
        }

        class LoginResult : ILoginResult
        {
        }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; }
        public string UserId { get; }
        public IEnumerable<string> Permissions { get; }

        internal AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            Permissions = permissions;
        }
    }
}
