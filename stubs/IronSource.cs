// Stands in for the ad mediation SDK: rewarded videos are always available and end at once, rewarded.
using System;
using UnityEngine;

public class IronSourcePlacement
{
    private readonly string name;
    private readonly string rewardName;
    private readonly int rewardAmount;

    public IronSourcePlacement(string name, string rewardName, int rewardAmount)
    {
        this.name = name;
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
    }

    public override string ToString()
    {
        return name + " : " + rewardName + " : " + rewardAmount;
    }
}

public class IronSourceError
{
    private readonly int code;
    private readonly string description;

    public IronSourceError(int code, string description)
    {
        this.code = code;
        this.description = description;
    }

    public override string ToString()
    {
        return code + " : " + description;
    }
}

public static class IronSourceEvents
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    static IronSourceEvents()
    {
        // A reset is a fresh start of the app: handlers of destroyed controllers must not hear later videos.
        Engine.Resetting += delegate
        {
            onRewardedVideoAdOpenedEvent = null;
            onRewardedVideoAdClosedEvent = null;
            onRewardedVideoAvailabilityChangedEvent = null;
            onRewardedVideoAdStartedEvent = null;
            onRewardedVideoAdEndedEvent = null;
            onRewardedVideoAdRewardedEvent = null;
            onRewardedVideoAdShowFailedEvent = null;
        };
    }

    internal static void AvailabilityChanged(bool available)
    {
        onRewardedVideoAvailabilityChangedEvent?.Invoke(available);
    }

    internal static void PlayVideo(IronSourcePlacement placement)
    {
        onRewardedVideoAdOpenedEvent?.Invoke();
        onRewardedVideoAdStartedEvent?.Invoke();
        onRewardedVideoAdEndedEvent?.Invoke();
        onRewardedVideoAdRewardedEvent?.Invoke(placement);
        onRewardedVideoAdClosedEvent?.Invoke();
    }

    internal static void ShowFailed(IronSourceError error)
    {
        onRewardedVideoAdShowFailedEvent?.Invoke(error);
    }
}

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    private bool initialized;

    static IronSource()
    {
        Engine.Resetting += delegate { Agent.initialized = false; };
    }

    public void init(string appKey)
    {
        if (initialized)
            return;
        initialized = true;
        Debug.Log("IronSource: initialized");
        // The first video is ready one frame later, once the caller has hooked its events.
        Action announce = null;
        announce = delegate
        {
            Engine.AfterUpdate -= announce;
            if (initialized)
                IronSourceEvents.AvailabilityChanged(true);
        };
        Engine.AfterUpdate += announce;
    }

    /// <summary>
    /// Does nothing, unlike the SDK, which then watches network changes to update video
    /// availability.
    /// </summary>
    public void shouldTrackNetworkState(bool track)
    {
    }

    /// <summary>
    /// Prints a fixed line, unlike the SDK, which checks the installed adapters and logs what it
    /// finds.
    /// </summary>
    public void validateIntegration()
    {
        Debug.Log("IronSource: integration valid (stand-in)");
    }

    /// <summary>
    /// Does nothing, unlike the SDK, which needs this call to pause and resume its work with the
    /// app.
    /// </summary>
    public void onApplicationPause(bool isPaused)
    {
    }

    public void showRewardedVideo()
    {
        if (!initialized)
        {
            IronSourceEvents.ShowFailed(new IronSourceError(508, "Init was not called"));
            return;
        }
        Debug.Log("IronSource: rewarded video played");
        IronSourceEvents.PlayVideo(new IronSourcePlacement("DefaultRewardedVideo", "Virtual Item", 1));
    }
}
