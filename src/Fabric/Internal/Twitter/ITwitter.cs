using Fabric.Twitter;

namespace Fabric.Internal.Twitter
{
	// This interface represents Fabric Twitter - we will keep all implementation in Cross-platform assembly - Fabric.Internal.Twitter.dll

	internal interface ITwitter
	{
		/// <summary>
		/// Login user using web view.
		/// </summary>
		void LogIn();

		/// <summary>
		/// Log out user from fabric plug-in.
		/// </summary>
		void LogOut();

		/// <summary>
		/// Get cached user session. If user is logged in this will give you instance of session.
		/// Otherwise, this instance will contains empty string.
		/// </summary>
		/// <returns></returns>
		TwitterSession Session();

		/// <summary>
		/// Request user email. This will request email permission if it don't exits.
		/// </summary>
		/// <param name="session">Current user session.</param>
		void RequestEmail(TwitterSession session);

		/// <summary>
		/// Starts composer activity to post tweet using logged in user.
		/// </summary>
		/// <param name="session">Current user session</param>
		/// <param name="card">Twitter's Card object - refer to Card class</param>
		/// <param name="hashtags">Array of hashtags where each hashtag must start with #.</param>
		void Compose(TwitterSession session, Card card, string[] hashtags);
	}
}
