/*
 * Starts a Facebook login with profile and friends read permissions. Once logged in, it hands the
 * access token to profile_link_Post as account type "1" to link the account.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class Facebook_login: MonoBehaviour{

	public profile_link_Post _profile_link_Post;

	public void OnFacebook() {
		List<string> permissions = new List<string>() { "public_profile", "user_friends" };
		FB.LogInWithReadPermissions (permissions, AuthCallBack);
	}

	private void AuthCallBack(ILoginResult result) {

		// A cancelled login, or one that ends without a session, sends nothing.
		if (result.Cancelled) {
			return;
		}

		if (FB.IsLoggedIn) {
			string accessToken = AccessToken.CurrentAccessToken.TokenString;
			_profile_link_Post.access_token = accessToken;
			// Facebook supplies no secret here, whereas Twitter_login fills one and uses type "2".
			_profile_link_Post.access_secret = string.Empty;
			_profile_link_Post.account_type = "1";
			_profile_link_Post.post_make ();
		}
	}
}
