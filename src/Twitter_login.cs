/*
 * Links the account through Twitter by reusing an existing session or logging in, then passes the
 * token and secret to profile_link_Post as account type "2". A failed login is only logged.
 */
using UnityEngine;
using UnityEngine.UI;
using Fabric.Twitter;


public class Twitter_login : MonoBehaviour
{
	public profile_link_Post _profile_link_Post;

	public void OnTwitter()
	{
		TwitterSession session = Twitter.Session;
		if (session == null)
		{
			Twitter.LogIn(OnTwitterLoginSuccess, OnTwitterLoginFailure);
		}
		else
		{
			// An existing session skips the login prompt and is linked directly.
			OnTwitterLoginSuccess (session);
		}
	}

	private void OnTwitterLoginSuccess (TwitterSession session) {

		_profile_link_Post.access_token = session.authToken.token;
		_profile_link_Post.access_secret = session.authToken.secret;
		_profile_link_Post.account_type = "2";
		_profile_link_Post.post_make ();
	}

	private void OnTwitterLoginFailure (Fabric.Twitter.ApiError error) {
		Debug.Log ("ng");
		Debug.Log (error.message);

	}
}
