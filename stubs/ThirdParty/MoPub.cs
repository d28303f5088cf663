// Stand-in for the MoPub ad SDK (MoPubManager events, MoPubBase, MoPubAndroid): answers as the service does when all goes well, at once, through its events.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The SDK's events.</summary>
public static class MoPubManager
{
    // Failure and leave events are only raised when something goes wrong, which never happens here.
#pragma warning disable 67
    public static event Action<string, string> OnRewardedVideoFailedEvent;
    public static event Action<string> OnRewardedVideoExpiredEvent;
    public static event Action<string, string> OnRewardedVideoFailedToPlayEvent;
    public static event Action<string> OnRewardedVideoLeavingApplicationEvent;
#pragma warning restore 67

    public static event Action<string> OnSdkInitializedEvent;
    public static event Action<string> OnRewardedVideoLoadedEvent;
    public static event Action<string> OnRewardedVideoShownEvent;
    public static event Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
    public static event Action<string> OnRewardedVideoClosedEvent;

    internal static void SdkInitialized(string adUnitId) { Raise(OnSdkInitializedEvent, adUnitId); }
    internal static void RewardedVideoLoaded(string adUnitId) { Raise(OnRewardedVideoLoadedEvent, adUnitId); }
    internal static void RewardedVideoShown(string adUnitId) { Raise(OnRewardedVideoShownEvent, adUnitId); }
    internal static void RewardedVideoClosed(string adUnitId) { Raise(OnRewardedVideoClosedEvent, adUnitId); }

    internal static void RewardedVideoReceivedReward(string adUnitId, string label, float amount)
    {
        Action<string, string, float> handler = OnRewardedVideoReceivedRewardEvent;
        if (handler != null) handler(adUnitId, label, amount);
    }

    static void Raise(Action<string> handler, string adUnitId)
    {
        if (handler != null) handler(adUnitId);
    }
}

/// <summary>The SDK's shared types.</summary>
public class MoPubBase
{
    /// <summary>What the SDK is started with.</summary>
    public class SdkConfiguration
    {
        public string AdUnitId;
        public MediationSetting[] MediationSettings;
    }

    /// <summary>Settings for one mediated network, as key/value pairs.</summary>
    public class MediationSetting : Dictionary<string, object>
    {
        public class AdMob : MediationSetting
        {
        }
    }
}

/// <summary>The SDK's calls on Android.</summary>
public class MoPubAndroid : MoPubBase
{
    /// <summary>Starts the SDK; reports OnSdkInitializedEvent with the configuration's ad unit.</summary>
    public static void InitializeSdk(SdkConfiguration config)
    {
        string adUnitId = config != null ? config.AdUnitId : null;
        Debug.Log("[ads] mopub init " + adUnitId);
        MoPubManager.SdkInitialized(adUnitId);
    }

    /// <summary>Prepares the reward-video plug-ins of these ad units.</summary>
    public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnitIds)
    {
        Debug.Log("[ads] mopub plugins for " + (adUnitIds != null ? string.Join(", ", adUnitIds) : ""));
    }

    /// <summary>Loads a reward video; reports OnRewardedVideoLoadedEvent.</summary>
    public static void RequestRewardedVideo(string adUnitId)
    {
        Debug.Log("[ads] mopub request reward video " + adUnitId);
        MoPubManager.RewardedVideoLoaded(adUnitId);
    }

    /// <summary>Shows a reward video: reports shown, reward received (1 "coin"), then closed.</summary>
    public static void ShowRewardedVideo(string adUnitId)
    {
        Debug.Log("[ads] mopub show reward video " + adUnitId);
        MoPubManager.RewardedVideoShown(adUnitId);
        MoPubManager.RewardedVideoReceivedReward(adUnitId, "coin", 1f);
        MoPubManager.RewardedVideoClosed(adUnitId);
    }
}
