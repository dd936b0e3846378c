/*
 * Wraps Google Play Games sign-in, leaderboards and achievements, tracking sign-in progress in
 * status. InitializeGooglePlayGames configures and activates the platform and then calls SignIn,
 * whose callback sets status to signIn or failed. Reports and UI calls act only while status is
 * signIn; when not signed in, the show methods start sign-in instead. The object survives scene
 * loads.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using CodeStage.AntiCheat.ObscuredTypes;

public class GPGSController : SingletonBehaviour<GPGSController> {

    public enum GPGSStatus
    {
        nope,
        authenticating,
        signIn,
        failed
    }
    public GPGSStatus status = GPGSStatus.nope;

    private string leaderboardID_reachedLevel = "YOUR_LEADERBOARD_ID_REACHED_LEVEL";
    private string leaderboardID_score = "YOUR_LEADERBOARD_ID_SCORE";

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void InitializeGooglePlayGames()
    {
        // Ignores repeat calls while signed in or while a sign-in is in progress, so a failed
        // state can retry.
        if (status == GPGSStatus.signIn || status == GPGSStatus.authenticating) { return; }

        PlayGamesClientConfiguration config = new
        PlayGamesClientConfiguration.Builder()
        .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true; 
        // Activate makes Play Games the Social platform, so Social.localUser and the Social calls
        // below go through it.
        PlayGamesPlatform.Activate();
        SignIn();
    }

    public void SignIn()
    {
        // Set before authenticating so that overlapping calls to InitializeGooglePlayGames return
        // early until the callback runs.
        status = GPGSStatus.authenticating;
        Social.localUser.Authenticate((bool success) => {
            if (success)
            {
                status = GPGSStatus.signIn;
            }
            else {
                status = GPGSStatus.failed;
            }
        });
    }

    public void ShowLeaderboard()
    {
        if (status == GPGSStatus.signIn)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
        else {
            // The leaderboard is not shown after sign-in succeeds, so the player has to ask again.
            InitializeGooglePlayGames();
        }
    }

    public void ReportReachedLevel2Leaderboard(ObscuredInt level)
    {
        if (status == GPGSStatus.signIn) {
            // The success flag is ignored, so a failed report is not retried.
            Social.ReportScore(level, leaderboardID_reachedLevel, (bool success) => {
            });
        }
    }

    public void ReportScore2Leaderboard(ObscuredInt score)
    {
        if (status == GPGSStatus.signIn) {
            Social.ReportScore(score, leaderboardID_score, (bool success) => {
            });
        }
    }



    public void ShowAchievement()
    {
        if (status == GPGSStatus.signIn)
        {
            Social.ShowAchievementsUI();
        }
        else {
            InitializeGooglePlayGames();
        }
    }

    public void UnlockingAchievement(string id)
    {
        // The local flag makes each achievement report only once per device, once a report
        // succeeds.
        if (status == GPGSStatus.signIn && PlayerPrefs.GetInt(id) != 1)
        {
            Social.ReportProgress(id, 100.0f, (bool success) => {
                if (success) { PlayerPrefs.SetInt(id, 1); }
            });
        }
    }

}
