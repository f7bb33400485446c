// Stand-in for Fabric's Twitter kit for Unity (Fabric.Twitter), used for sign-in. No network: a
// log-in succeeds at once with a made-up local token and secret.
using System;

namespace Fabric.Twitter
{
    public class TwitterAuthToken
    {
        public string token;
        public string secret;
    }

    public class TwitterSession
    {
        public TwitterAuthToken authToken;
    }

    public class ApiError
    {
        public string message;
    }

    // A tweet card; only named as a parameter type by the game's code.
    public abstract class Card
    {
    }

    public static class Twitter
    {
        public static TwitterSession Session { get; private set; }

        public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
        {
            string id = Guid.NewGuid().ToString("N");
            Session = new TwitterSession {
                authToken = new TwitterAuthToken { token = "standin-tw-" + id, secret = "standin-secret-" + id }
            };
            if (successCallback != null) successCallback(Session);
        }

        public static void LogOut()
        {
            Session = null;
        }
    }
}
