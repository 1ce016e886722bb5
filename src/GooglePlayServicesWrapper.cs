using UnityEngine;
using System;
using GooglePlayGames;

/// <summary>
/// Singleton wrapper class for import of Google Play Games via the Play Games Plugin for Unity.
/// </summary>
public class GooglePlayServicesWrapper
{
    /// <summary>
    /// GooglePlayServicesWrapper instance (singleton).
    /// </summary>
    private static GooglePlayServicesWrapper instance;

    /// <summary>
    /// The ID of the leaderboard where the score is posted.
    /// </summary>
    public string leaderboardId = string.Empty;

    /// <summary>
    /// Whether we are currently in the process of authenticating.
    /// </summary>
    private bool authenticating;

    /// <summary>
    /// Prevents instance from being instantiated externally.
    /// </summary>
    private GooglePlayServicesWrapper()
	{
	}

    /// <summary>
    /// Gets a persistent GooglePlayServicesWrapper instance (singleton).
    /// </summary>
    /// <value>The GooglePlayServicesWrapper instance.</value>
    public static GooglePlayServicesWrapper Instance
    {
        get
        {
            // Created on first access and kept for the rest of the process.
            if (instance == null)
            {
                instance = new GooglePlayServicesWrapper();
            }
			
			return instance;
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="GooglePlayServicesWrapper"/>
	/// is authenticating.
	/// </summary>
	/// <value><c>true</c> if authenticating; otherwise, <c>false</c>.</value>
	public bool Authenticating
	{
		get
		{
			return authenticating;
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="GooglePlayServicesWrapper"/>
	/// user is authenticated.
	/// </summary>
	/// <value><c>true</c> if authenticated; otherwise, <c>false</c>.</value>
	public bool Authenticated
	{
		get
		{
			return Social.localUser.authenticated;
		}
	}
	
	/// <summary>
	/// Authenticates the user via the Google Play Games service.
	/// </summary>
	/// <param name="callback">A callback function that is called after the user has been authenticated.</param>
	public void SignIn(Action<bool> callback)
	{
		// Repeated calls are dropped, and the callback is not invoked for them.
		if (Authenticated || authenticating)
		{
			Debug.LogWarning("Ignoring repeated call to Authenticate().");
			return;
		}

		// Enable debugging output (recommended)
        PlayGamesPlatform.DebugLogEnabled = true;

        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();

        // Set before the asynchronous sign-in so a second call is rejected; it is cleared in the
        // callback whatever the outcome.
        authenticating = true;
        Social.localUser.Authenticate((bool success) =>
		{
            authenticating = false;

			if (success)
			{
            	// authentication succeeded
           		callback(true);
			}
			else
			{
 				// authentication failed -- UI should update to show signed-out state
				callback(false);
			}
        });
    }
 
	/// <summary>
	/// Signs out from the Google Play Games services.
	/// </summary>
	public void SignOut()
	{
		((PlayGamesPlatform) Social.Active).SignOut();
	}
	
	/// <summary>
	/// Posts a score to the specified leaderboard.
	/// </summary>
	/// <param name="score">The score.</param>
	/// <param name="leaderboardId">The ID of the leaderboard.</param>
	public void PostToLeaderboard(int score, string leaderboardId)
	{
		// Every positive score is sent; the service keeps each leaderboard's best.
		if (Authenticated && score > 0)
		{
			Social.ReportScore(score, leaderboardId, (bool success) =>
        	{   
        	});
		}
	}
	
	/// <summary>
	/// Shows the Google Play social overlay with the stored leaderboard ID.
	/// </summary>
	public void ShowLeaderboard()
	{
		ShowLeaderboard(leaderboardId);
	}
	
	/// <summary>
	/// Shows the Google Play social overlay with the specified leaderboard.
	/// </summary>
	/// <param name="leaderboardId">The ID of the leaderboard.</param>
	public void ShowLeaderboard(string leaderboardId)
	{
		// The id is stored even when not signed in, so the parameterless overload uses it later.
		this.leaderboardId = leaderboardId;
		if (Authenticated)
		{
			((PlayGamesPlatform) Social.Active).ShowLeaderboardUI(leaderboardId);
		}
	}
}
