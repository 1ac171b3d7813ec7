/*
 * Connects to Google Play Games and reports to and shows the total-floors leaderboard. Start
 * builds a default configuration, activates the platform and authenticates the local user, storing
 * the result in loggedIn. ShowLeaderboardGeneral reports GameManager's floor count and opens the
 * leaderboard UI only from the report's success callback, so a failed report shows nothing. If the
 * user is not logged in, it authenticates first.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GooglePlayManager : SingletonPermanent<GooglePlayManager>
{
    private string leaderboardID = "YOUR_LEADERBOARD_ID";

    public bool loggedIn;

    private void Start()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()                                                
                                               .Build();

        PlayGamesPlatform.InitializeInstance(config);
        // recommended for debugging:
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();


        Social.localUser.Authenticate((bool success) =>
        {
            // This is the only place loggedIn is set, so a later successful authentication in
            // ShowLeaderboardGeneral does not change it.
            loggedIn = success;
        });
    }

    public void PostScoreTotalFloors(long pScore, System.Action pCallback = null)
    {
        Social.ReportScore(pScore, leaderboardID, (bool success) =>
        {
            // handle success or failure

            if(success && pCallback!=null)
            {
                pCallback();
            }
        });
    }

    public void ShowLeaderboardTotalFloors()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID);
    }

    public void ShowLeaderboardGeneral()
    {
        if(loggedIn)
        {
            PostScoreTotalFloors(GameManager.Instance.GetFloorCount(), () =>
            {
                Social.ShowLeaderboardUI();
            });
        }
        else
        {
            // The authentication result is ignored, so the score is posted either way, and the
            // post's own success check decides whether the UI opens.
            Social.localUser.Authenticate((bool success) =>
            {
                PostScoreTotalFloors(GameManager.Instance.GetFloorCount(), () =>
                {
                    Social.ShowLeaderboardUI();
                });
            });
        }
    }
}
