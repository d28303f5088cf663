// Stand-in for the UPLTV ("Polymer") ad SDK: answers as the service does when all goes well, at once, through the game's callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Polymer
{
    /// <summary>The callbacks the game registers with the SDK.</summary>
    public static class UPSDK
    {
        public static Action<bool, string> UPSDKInitFinishedCallback;

        public static Action<string, string> UPRewardDidOpenCallback;
        public static Action<string, string> UPRewardDidClickCallback;
        public static Action<string, string> UPRewardDidCloseCallback;
        public static Action<string, string> UPRewardDidGivenCallback;
        public static Action<string, string> UPRewardDidAbandonCallback;

        public static Action<string, string> UPInterstitialDidShowCallback;
        public static Action<string, string> UPInterstitialDidCloseCallback;
        public static Action<string, string> UPInterstitialDidClickCallback;

        public static Action<string> UPExitAdDidShowCallback;
        public static Action<string> UPExitAdDidClickCallback;
        public static Action<string> UPExitAdDidClickMoreCallback;
        public static Action<string> UPExitAdOnExitCallback;
        public static Action<string> UPExitAdOnCancelCallback;
    }

    /// <summary>The SDK's calls.</summary>
    public static class PolyBaseApi
    {
        const string RewardPlacement = "reward";

        static bool sRewardLoaded;
        static readonly HashSet<string> sInterstitialsLoaded = new HashSet<string>();

        /// <summary>Starts the SDK; reports success through UPSDKInitFinishedCallback.</summary>
        public static string initPolyAdSDK(int zone)
        {
            Debug.Log("[ads] init zone " + zone);
            Action<bool, string> done = UPSDK.UPSDKInitFinishedCallback;
            if (done != null) done(true, "init success");
            return "init started";
        }

        /// <summary>Registers the reward-video load callbacks; the video loads and success is reported.</summary>
        public static void setRewardVideoLoadCallback(Action<string, string> success, Action<string, string> fail)
        {
            Debug.Log("[ads] load reward video");
            sRewardLoaded = true;
            if (success != null) success(RewardPlacement, "reward video loaded");
        }

        /// <summary>True once a reward video has loaded.</summary>
        public static bool isRewardReady()
        {
            return sRewardLoaded;
        }

        /// <summary>Shows a loaded reward video: reports open, reward given, then close.</summary>
        public static void showRewardAd(string placement)
        {
            if (!sRewardLoaded)
            {
                Debug.Log("[ads] reward video not ready " + placement);
                return;
            }
            Debug.Log("[ads] show reward video " + placement);
            Call(UPSDK.UPRewardDidOpenCallback, placement, "reward video opened");
            Call(UPSDK.UPRewardDidGivenCallback, placement, "reward given");
            Call(UPSDK.UPRewardDidCloseCallback, placement, "reward video closed");
        }

        /// <summary>Registers the load callbacks of an interstitial; it loads and success is reported.</summary>
        public static void setIntersitialLoadCallback(string placement, Action<string, string> success, Action<string, string> fail)
        {
            Debug.Log("[ads] load interstitial " + placement);
            sInterstitialsLoaded.Add(placement ?? "");
            if (success != null) success(placement, "interstitial loaded");
        }

        /// <summary>True once the interstitial of that placement has loaded.</summary>
        public static bool isInterstitialReady(string placement)
        {
            return sInterstitialsLoaded.Contains(placement ?? "");
        }

        /// <summary>Shows a loaded interstitial: reports show, then close.</summary>
        public static void showIntersitialAd(string placement)
        {
            if (!isInterstitialReady(placement))
            {
                Debug.Log("[ads] interstitial not ready " + placement);
                return;
            }
            Debug.Log("[ads] show interstitial " + placement);
            Call(UPSDK.UPInterstitialDidShowCallback, placement, "interstitial shown");
            Call(UPSDK.UPInterstitialDidCloseCallback, placement, "interstitial closed");
        }

        static void Call(Action<string, string> callback, string placement, string msg)
        {
            if (callback != null) callback(placement, msg);
        }
    }
}
