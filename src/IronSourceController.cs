/*
 * Drives IronSource rewarded videos. Start initializes the SDK and subscribes the event handlers.
 * ShowRewardedVideo records which reward to grant and mutes the music. The rewarded and closed
 * events together decide when RewardUser passes the reward on to the matching game controller.
 * Availability from the SDK is exposed through IsRewardedVideoAvailable, and the object survives
 * scene loads.
 */
using UnityEngine;

public class IronSourceController : SingletonBehaviour<IronSourceController> {

    private bool isRewardedVideoAvailable = false;
    private bool isRewardedVideoWatched = false;
    /// <summary>
    /// Both this flag and isRewardedVideoWatched are reset on each show; whichever of the closed
    /// and rewarded events arrives second grants the reward.
    /// </summary>
    private bool isVideoClosed;

    private float lastInterstitialShowTime;
    public RewardType rewardType;
    private bool isRestarting = false;
    public bool IsRestarting {
        get {return isRestarting;}
    }

    public bool IsRewardedVideoAvailable {
        get {return isRewardedVideoAvailable;}
    }

    // Use this for initialization
    void Start()
    {
        IronSource.Agent.init("YOUR_IRONSOURCE_APP_KEY");

        IronSource.Agent.shouldTrackNetworkState(true);
        IronSource.Agent.validateIntegration();
        
        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;

        DontDestroyOnLoad(gameObject);
    }

    void OnApplicationPause(bool isPaused)
	{                 
		// Forwards the application's pause state to the SDK.
		IronSource.Agent.onApplicationPause(isPaused);		
    }

    void RewardedVideoAdOpenedEvent()
    {
    }

    void RewardedVideoAdClosedEvent()
    {
        Debug.Log("ClosedEvent,  isRewardedVideoWatched: " + isRewardedVideoWatched);
        isVideoClosed = true;
        // The music comes back whether or not the video was watched to its end.
        if (UserSettings.instance.IsMusicOn()) { BGMusicController.instance.VolumeOn(); }
        // If the rewarded event came first, the reward is granted here; if this event comes first,
        // the rewarded event grants it instead. Each order gives one reward per video.
        if (isRewardedVideoWatched) { RewardUser(); }
    }

    void RewardedVideoAvailabilityChangedEvent(bool available)
    {
        // Updated only by this event; it starts false until the SDK reports.
        isRewardedVideoAvailable = available;
        Debug.Log("IronSource rewardedVideo available: " + available);
    }

    void RewardedVideoAdStartedEvent()
    {
    }

    void RewardedVideoAdEndedEvent()
    {
    }

    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        if (UserSettings.instance.IsMusicOn()) { BGMusicController.instance.VolumeOn(); }
    }
    
    public void ShowRewardedVideo(RewardType rt)
    {
        // Clearing both flags stops a previous video's state from granting a reward for this one.
        isRewardedVideoWatched = false;
        isVideoClosed = false;

        rewardType = rt;
        // Music is turned back on when the video closes or fails to show.
        BGMusicController.instance.VolumeOff();
        IronSource.Agent.showRewardedVideo();
    }

    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        isRewardedVideoWatched = true;

        Debug.Log("RewardedEvent,  isRewardedVideoWatched: " + isRewardedVideoWatched);
        // Grants the reward only if the video already closed; otherwise the closed event will do
        // it.
        if (isVideoClosed) { RewardUser(); }
    }


    private void RewardUser() {

        //if the bgmusic is on then play it again after the video
        if (UserSettings.instance.IsMusicOn())
        {
            BGMusicController.instance.VolumeOn();
        }

        // A reward type without a case here grants nothing.
        switch (rewardType)
        {
            case RewardType.Spin:
                CandyWheelScript.instance.Spin();
                break;
            case RewardType.Ability:
                AbilityController.instance.MiniTransactionVideoReward();
                break;
            case RewardType.KeepPlaying:
                UIGameScene.instance.OutOfMovesRVWatched();
                break;
            case RewardType.Chest2x:
                ChestScript.instance.Chest2xRVWatched();
                break;
            case RewardType.Spin2x:
                CandyWheelScript.instance.Spin2xRVWatched();
                break;
        }
    }
}
