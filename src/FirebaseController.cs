/*
 * Holds game tuning values such as ad start levels, per-feature counts, coin rewards and
 * notification texts, with built-in defaults that Firebase Remote Config can replace. Start checks
 * Firebase dependencies asynchronously, and only when they are available does FetchDataAsync fetch
 * and FetchComplete activate the values and copy each key into its field. Until that happens, or
 * when the fetch is cancelled or fails, the getters return the field initializers. The object
 * survives scene loads, so the fetched values last for the whole session.
 */
using Firebase;
using System.Threading.Tasks;
using UnityEngine;

using Firebase.RemoteConfig;

public class FirebaseController : SingletonBehaviour<FirebaseController> {

    /// <summary>
    /// These defaults are what the getters return until a fetch succeeds.
    /// </summary>
    private int firstFullScreenLevel = 10;
    private int firstBannerLevel = 6;
    private int firstRatingLevel = 6;
    private int candyWheelActivationTimer = 120;
    private int localNotifAfterDays = 1;
    private string localNotifMessage1 = "Play the sweetest Match 3 Game!";
    private string localNotifMessage2 = "It is time to play Sugar Snap!";
    private string localNotifMessage3 = "Play the sweetest Match 3 Game!";

    /// <summary>
    /// Per-feature counts returned by GetRVCount, selected by RVCountType.
    /// </summary>
    private int RVCount_KeepPlayFirst = 1;
    private int RVCount_KeepPlaySecond = 2;
    private int RVCount_KeepPlayThird = 3;
    private int RVCount_BubbleGum = 2;
    private int RVCount_GummyBear = 3;
    private int RVCount_CandyCane = 4;
    private int RVCount_Lollipop = 5;
    private int RVCount_Topping = 4;
    private int RVCount_Spin2x = 2;
    private int RVCount_Chest2x = 2;

    private int chestCoinMin = 5;
    private int chestCoinMax = 25;
    private int spinCoinReward = 25;

    private int interstitialLevelCnt = 3;

    /// <summary>
    /// Stays at UnavailableOther until the dependency check completes.
    /// </summary>
    private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

    void Start()
    {
        FirebaseApp.LogLevel = LogLevel.Info;

        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {
                // The fetch starts only when dependencies are available; otherwise the defaults
                // stay in place for the session.
                FetchDataAsync();
            }
            else
            {
                Debug.Log("Could not resolve all Firebase dependencies: " + dependencyStatus);
            }
        });

        // Keeps this object, and therefore the fetched values, when a new scene loads.
        DontDestroyOnLoad(gameObject);
    }


    public Task FetchDataAsync()
    {
        Debug.Log("Fetching data...");
        System.Threading.Tasks.Task fetchTask =
       FirebaseRemoteConfig.FetchAsync(System.TimeSpan.Zero);
        // The returned task finishes only after FetchComplete has run.
        return fetchTask.ContinueWith(FetchComplete);
    }

    void FetchComplete(Task fetchTask)
    {
        // Cancelled and faulted are checked first because a task in either state also reports
        // IsCompleted as true.
        if (fetchTask.IsCanceled)
        {
            Debug.Log("Fetch canceled.");
        }
        else if (fetchTask.IsFaulted)
        {
            Debug.Log("Fetch encountered an error.");
        }
        else if (fetchTask.IsCompleted)
        {
            Debug.Log("Fetch completed successfully!");

            // Activation makes the fetched values visible to GetValue, so it has to come before
            // the reads below.
            FirebaseRemoteConfig.ActivateFetched();
            // Each long is cast to int without a check, so a value outside the int range would
            // wrap around.
            firstFullScreenLevel = (int) FirebaseRemoteConfig.GetValue("firstFullScreenLevel").LongValue;
            firstBannerLevel = (int)FirebaseRemoteConfig.GetValue("firstBannerLevel").LongValue;
            firstRatingLevel = (int)FirebaseRemoteConfig.GetValue("firstRatingLevel").LongValue;
            candyWheelActivationTimer = (int)FirebaseRemoteConfig.GetValue("candyWheelActivationTimer").LongValue;
            localNotifAfterDays = (int)FirebaseRemoteConfig.GetValue("local_notification_after_days").LongValue;
            localNotifMessage1 = FirebaseRemoteConfig.GetValue("local_notification_message_1").StringValue;
            localNotifMessage2 = FirebaseRemoteConfig.GetValue("local_notification_message_2").StringValue;
            localNotifMessage3 = FirebaseRemoteConfig.GetValue("local_notification_message_3").StringValue;

            RVCount_KeepPlayFirst = (int) FirebaseRemoteConfig.GetValue("KeepPlay_RV_first").LongValue;
            RVCount_KeepPlaySecond = (int) FirebaseRemoteConfig.GetValue("KeepPlay_RV_second").LongValue;
            RVCount_KeepPlayThird = (int) FirebaseRemoteConfig.GetValue("KeepPlay_RV_third").LongValue;
            RVCount_BubbleGum = (int) FirebaseRemoteConfig.GetValue("B_BubbleGum_RV").LongValue;
            RVCount_GummyBear = (int) FirebaseRemoteConfig.GetValue("B_GummyBear_RV").LongValue;
            RVCount_CandyCane = (int) FirebaseRemoteConfig.GetValue("B_CandyCane_RV").LongValue;
            RVCount_Lollipop = (int) FirebaseRemoteConfig.GetValue("B_Lollipop_RV").LongValue;
            RVCount_Topping = (int) FirebaseRemoteConfig.GetValue("B_Topping_RV").LongValue;
            RVCount_Spin2x = (int) FirebaseRemoteConfig.GetValue("Spin_RV").LongValue;
            RVCount_Chest2x = (int) FirebaseRemoteConfig.GetValue("Chest_RV").LongValue;

            chestCoinMin = (int)FirebaseRemoteConfig.GetValue("Chest_Coin_Min").LongValue;
            chestCoinMax = (int)FirebaseRemoteConfig.GetValue("Chest_Coin_Max").LongValue;
            spinCoinReward = (int)FirebaseRemoteConfig.GetValue("Spin_Coin_Reward").LongValue;

            interstitialLevelCnt = (int)FirebaseRemoteConfig.GetValue("Interstitial_Level_Count").LongValue;
        }

        // The switch below only logs the state of the last fetch and does not change any field.
        var info = FirebaseRemoteConfig.Info;
        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                FirebaseRemoteConfig.ActivateFetched();
                Debug.Log(string.Format("Remote data loaded and ready, last fetch time: {0}", info.FetchTime));
                break;
            case LastFetchStatus.Failure:
                switch (info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:
                        Debug.Log("Fetch failed for unknown reason");
                        break;
                    case FetchFailureReason.Throttled:
                        // ThrottledEndTime is the time before which further fetches are refused.
                        Debug.Log(string.Format("Fetch throttled until {0}", info.ThrottledEndTime));
                        break;
                }
                break;
            case LastFetchStatus.Pending:
                Debug.Log("Latest Fetch call still pending.");
                break;
        }
    }
    


    public int GetFirstFullScreenLevel()
    {
        return firstFullScreenLevel;
    }

    public int GetFirstBannerLevel()
    {
        return firstBannerLevel;
    }

    public int GetFirstRatingLevel()
    {
        return firstRatingLevel;
    }

    public int GetCandyWheelActivationTimer()
    {
        return candyWheelActivationTimer;
    }

    public int GetLocalNotifAfterDays()
    {
        return localNotifAfterDays;
    }

    /// <summary>
    /// Random.value falls in 0 to 1. Below 0.34 gives message 1 and below 0.67 gives message 2, so
    /// 0.5 picks message 2 and 0.9 picks message 3.
    /// </summary>
    public string GetLocalNotifMessage()
    {
        float randomFloat = UnityEngine.Random.value;

        if (randomFloat < 0.34f)
        {
            return localNotifMessage1;
        }
        else if (randomFloat < 0.67f)
        {
            return localNotifMessage2;
        }
        else
        {
            return localNotifMessage3;
        }
    }




    public int GetRVCount(RVCountType type)
    {
        // Any RVCountType not listed below returns 1.
        int ret = 1;
        switch (type)
        {
            case RVCountType.KeepPlayFirst:
                ret = RVCount_KeepPlayFirst;
                break;
            case RVCountType.KeepPlaySecond:
                ret = RVCount_KeepPlaySecond;
                break;
            case RVCountType.KeepPlayThird:
                ret = RVCount_KeepPlayThird;
                break;
            case RVCountType.BubbleGum:
                ret = RVCount_BubbleGum;
                break;
            case RVCountType.GummyBear:
                ret = RVCount_GummyBear;
                break;
            case RVCountType.CandyCane:
                ret = RVCount_CandyCane;
                break;
            case RVCountType.Lollipop:
                ret = RVCount_Lollipop;
                break;
            case RVCountType.Topping:
                ret = RVCount_Topping;
                break;
            case RVCountType.Spin2x:
                ret = RVCount_Spin2x;
                break;
            case RVCountType.Chest2x:
                ret = RVCount_Chest2x;
                break;
        }

        return ret;
    }

    public int GetChestCoinMin()
    {
        return chestCoinMin;
    }

    public int GetChestCoinMax()
    {
        return chestCoinMax;
    }

    public int GetSpinCoinReward()
    {
        return spinCoinReward;
    }

    public int GetInterstitialLevelCnt()
    {
        return interstitialLevelCnt;
    }
}
