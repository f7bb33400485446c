// Stand-in for the Facebook SDK for Unity (Facebook.Unity), used for sign-in. No network: a log-in
// succeeds at once with a made-up local token, unless a test sets StandInFacebook.Cancel.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; private set; }

        internal AccessToken(string token) { TokenString = token; }
    }

    // Test switch: while true, every log-in is cancelled as if by the user.
    public static class StandInFacebook
    {
        public static bool Cancel;
    }

    class LoginResult : ILoginResult
    {
        public AccessToken AccessToken { get; set; }
        public bool Cancelled { get; set; }
    }

    public static class FB
    {
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var result = new LoginResult();
            if (StandInFacebook.Cancel)
                result.Cancelled = true;
            else
                result.AccessToken = AccessToken.CurrentAccessToken = new AccessToken("standin-fb-" + Guid.NewGuid().ToString("N"));
            if (callback != null) callback(result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }
    }
}
