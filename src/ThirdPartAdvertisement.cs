/*
 * Wraps rewarded-video and interstitial ad SDKs behind static entry points, and sends analytics
 * events. Init attaches a UplTVAds component to the GameInit object and calls InitAds. PlayVideo
 * and PlayInterstitial do nothing until an SDK init callback sets g_Init. A play request stores
 * the ad type and the caller's callback in static fields; later SDK callbacks call it with true on
 * reward or false on failure, then reset the fields through ClearFlag. LoadDict is static and
 * shared by both subclasses, records per ad type whether a video is loaded, and backs isReady.
 * ThirdPartEventTool separately starts AppsFlyer and forwards events only after its own Init has
 * run.
 */
using UnityEngine;
using System.Collections.Generic;

///////////////////////////////////////////////////////////////////////////
/// 
/// 广告工具
/// 
public class ThirdPartAdvertisement : MonoBehaviour
{
    /// <summary>
    /// Static, so both subclasses share one table. An entry appears only when a load callback
    /// writes it, and a missing key counts as not ready.
    /// </summary>
    protected static Dictionary<AdvertiseType, bool> LoadDict = new Dictionary<AdvertiseType, bool>();

    /// <summary>
    /// Set once by Init, and every static entry point dispatches through it, so a second Init call
    /// does nothing.
    /// </summary>
    protected static ThirdPartAdvertisement g_Instance = null;
    /// <summary>
    /// Holds only the latest PlayVideo caller's callback. A new request overwrites a pending one,
    /// so an earlier caller never hears its result.
    /// </summary>
    protected static System.Action<bool> g_VideoCallBack = null;
    protected static System.Action<bool> g_InterstitialCallBack = null;
    /// <summary>
    /// Invail marks that no video request is pending. Load callbacks compare against this to decide
    /// whether the video they just loaded should be shown.
    /// </summary>
    protected static AdvertiseType g_eCurAdvertiseType = AdvertiseType.Invail;
    /// <summary>
    /// Set only by the SDK init callbacks, not by Init itself. Play calls made between Init and
    /// that callback are dropped without calling their callback.
    /// </summary>
    protected static bool g_Init = false;

    /// <summary>
    /// Resets only the video request state. The interstitial callback is nulled separately, right
    /// where it fires.
    /// </summary>
    protected static void ClearFlag()
    {
        g_VideoCallBack = null;
        g_eCurAdvertiseType = AdvertiseType.Invail;
    }

    public static void Init()
    {
        if (g_Instance == null)
        {
            // The concrete component added here decides which ad platform runs behind the static
            // API.
            g_Instance = NGUITools.AddMissingComponent<UplTVAds>(GameInit.g_Init.gameObject);
            g_Instance.InitAds();
        }
    }

    /// <summary>
    /// When the SDK is not initialized the callback is never invoked, so the caller gets no answer
    /// at all.
    /// </summary>
    public static void PlayVideo(AdvertiseType eType, System.Action<bool> CallBack = null)
    {
        if (g_Init && g_Instance != null)
        {
            g_eCurAdvertiseType = eType;
            g_VideoCallBack = CallBack;
            g_Instance.PlayVideo(eType);
        }
    }

    public static void PlayInterstitial(System.Action<bool> CallBack = null)
    {
        if (g_Init && g_Instance != null)
        {
            g_InterstitialCallBack = CallBack;
            g_Instance.PlayInterstitial();
        }
    }

    /// <summary>
    /// Does not check g_Init. It returns false before Init and otherwise reflects whatever LoadDict
    /// holds.
    /// </summary>
    public static bool isVideoReady(AdvertiseType eType)
    {
        if (g_Instance == null)
        {
            return false;
        }
        return g_Instance.isReady(eType);
    }

    public virtual void InitAds()
    {
    }

    public virtual void PlayVideo(AdvertiseType eType)
    {
    }

    public virtual void PlayInterstitial()
    {
    }

    public virtual AdvertiseType GetAdsTypeByUnitID(string ID)
    {
        return AdvertiseType.Invail;
    }
    public virtual string GetUnitIDByAdsType(AdvertiseType eType)
    {
        return string.Empty;
    }

    public virtual bool isReady(AdvertiseType eType)
    {
        // The ContainsKey check comes first, so a type with no load result yet returns false
        // instead of throwing KeyNotFoundException.
        return LoadDict.ContainsKey(eType) && LoadDict[eType];
    }
}

///////////////////////////////////////////////////////////////////////////
/// 
/// mopub广告平台
/// 
public class MopubAds : ThirdPartAdvertisement
{
    public override void InitAds()
    {
        base.InitAds();
        MopubInit();
    }

    public override void PlayVideo(AdvertiseType eType)
    {
        base.PlayVideo(eType);
        PlayMopubVideo(eType);
    }

    /// <summary>
    /// The inverse of GetUnitIDByAdsType for five types. multiweapon shares the shopcoin unit ID,
    /// so any event for that unit resolves to shopcoin.
    /// </summary>
    public override AdvertiseType GetAdsTypeByUnitID(string adUnitId)
    {
        switch (adUnitId)
        {
            case "MOPUB_SHOPCOIN_AD_UNIT_ID":
                return AdvertiseType.shopcoin;
            case "MOPUB_DOUBLECOIN_AD_UNIT_ID":
                return AdvertiseType.doublecoin;
            case "MOPUB_FREECOIN_AD_UNIT_ID":
                return AdvertiseType.freecoin;
            case "MOPUB_OFFLINEREWARD_AD_UNIT_ID":
                return AdvertiseType.offlinereward;
            case "MOPUB_REVIVEREWARD_AD_UNIT_ID":
                return AdvertiseType.revivereward;
            default:
                return AdvertiseType.Invail;
        }
    }

    public override string GetUnitIDByAdsType(AdvertiseType eType)
    {
        switch (eType)
        {
            case AdvertiseType.freecoin:
                return "MOPUB_FREECOIN_AD_UNIT_ID";
            case AdvertiseType.doublecoin:
                return "MOPUB_DOUBLECOIN_AD_UNIT_ID";
            case AdvertiseType.offlinereward:
                return "MOPUB_OFFLINEREWARD_AD_UNIT_ID";
            case AdvertiseType.revivereward:
                return "MOPUB_REVIVEREWARD_AD_UNIT_ID";
            case AdvertiseType.shopcoin:
                return "MOPUB_SHOPCOIN_AD_UNIT_ID";
            case AdvertiseType.multiweapon:
                return "MOPUB_SHOPCOIN_AD_UNIT_ID";
            default:
                return string.Empty;
        }
    }

    #region Mopub
    public void MopubInit()
    {
        MoPubManager.OnRewardedVideoLoadedEvent += onRewardedVideoLoaded;
        MoPubManager.OnRewardedVideoFailedEvent += onRewardedVideoFailed;
        MoPubManager.OnRewardedVideoExpiredEvent += onRewardedVideoExpired;
        MoPubManager.OnRewardedVideoShownEvent += onRewardedVideoShown;
        MoPubManager.OnRewardedVideoFailedToPlayEvent += onRewardedVideoFailedToPlay;
        MoPubManager.OnRewardedVideoReceivedRewardEvent += onRewardedVideoReceivedReward;
        MoPubManager.OnRewardedVideoClosedEvent += onRewardedVideoClosed;
        MoPubManager.OnRewardedVideoLeavingApplicationEvent += onRewardedVideoLeavingApplication;

        MoPubManager.OnSdkInitializedEvent += onSDKInit;

        var sdkConfig = new MoPubBase.SdkConfiguration();
        // The shopcoin unit serves as the main unit ID for SDK initialization.
        sdkConfig.AdUnitId = GetUnitIDByAdsType(AdvertiseType.shopcoin);
        sdkConfig.MediationSettings = new[] { new MoPubBase.MediationSetting.AdMob() {{ "npa", "1" }} };

        // initialize the SDK with your main AdUnitId
        MoPubAndroid.InitializeSdk(sdkConfig);

        // request ads from one or more AdUnitIds
        List<string> adList = new List<string>();
        // Casts the enum values between advertiseStart and advertiseEnd (2 through 7) into types, so
        // a member added inside that range is preloaded too. Any value with no mapping adds an
        // empty string.
        for (int i = (int)AdvertiseType.advertiseStart + 1; i < (int)AdvertiseType.advertiseEnd; i++)
        {
            adList.Add(GetUnitIDByAdsType((AdvertiseType)i));
        }
        // Requests every unit in the range in one call. Each resulting loaded event then fills
        // LoadDict.
        MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(adList.ToArray());
    }

    /// <summary>
    /// Only requests the video. It is shown later in onRewardedVideoLoaded, once the loaded unit's
    /// type matches g_eCurAdvertiseType. The notice stays on until a shown, failed, closed or
    /// reward event turns it off.
    /// </summary>
    public void PlayMopubVideo(AdvertiseType eType)
    {
        string adUnitID = GetUnitIDByAdsType(eType);
        MainUI.EnableVideoNotice(true);
        MoPubAndroid.RequestRewardedVideo(adUnitID);
    }

    void onSDKInit(string adUnitId)
    {
        DebugLogger.ShowLog("Mopub init Success adUnitId:" + adUnitId, LogLevel.Normal);
        // From here on, the static PlayVideo calls pass their g_Init check.
        g_Init = true;
    }
    void onRewardedVideoLoaded(string adUnitId)
    {
        DebugLogger.ShowLog("Video loaded: id" + adUnitId, LogLevel.Normal);
        AdvertiseType eType = GetAdsTypeByUnitID(adUnitId);
        // Records the load for any unit, not just the requested one, so isReady also sees
        // preloaded units.
        LoadDict[eType] = true;
        // For example, after PlayVideo(doublecoin), a shopcoin load only updates LoadDict, while
        // the doublecoin load shows the video.
        if (eType == g_eCurAdvertiseType)
        {
            MoPubAndroid.ShowRewardedVideo(adUnitId);
        }
    }

    void onRewardedVideoFailed(string adUnitId, string errorMsg)
    {
        DebugLogger.ShowLog("Video Fail: id" + adUnitId + " errorMsg:" + errorMsg, LogLevel.Normal);
        AdvertiseType eType = GetAdsTypeByUnitID(adUnitId);
        LoadDict[eType] = false;
        // Events for the multiweapon request arrive under the shopcoin unit and resolve to
        // shopcoin, so a pending multiweapon request is matched explicitly here.
        if (eType == g_eCurAdvertiseType || g_eCurAdvertiseType == AdvertiseType.multiweapon)
        {
            MainUI.EnableVideoNotice(false);
            if (g_VideoCallBack != null)
            {
                g_VideoCallBack(false);
            }
        }
    }

    void onRewardedVideoExpired(string adUnitId)
    {
        DebugLogger.ShowLog("Video Expired: id" + adUnitId, LogLevel.Normal);
        LoadDict[GetAdsTypeByUnitID(adUnitId)] = false;
        // Requests the unit again. If its type is still the pending request, the next loaded event
        // shows it.
        MoPubAndroid.RequestRewardedVideo(adUnitId);
    }

    void onRewardedVideoShown(string adUnitId)
    {
        DebugLogger.ShowLog("Video Shown: id" + adUnitId, LogLevel.Normal);
        MainUI.EnableVideoNotice(false);
    }

    void onRewardedVideoFailedToPlay(string adUnitId, string errorMsg)
    {
        DebugLogger.ShowLog("Video Failed To Play: id" + adUnitId + " errorMsg:" + errorMsg, LogLevel.Normal);
        MainUI.EnableVideoNotice(false);
        ClearFlag();
    }

    void onRewardedVideoReceivedReward(string adUnitId, string label, float val)
    {
        DebugLogger.ShowLog("Video Received Reward: id" + adUnitId, LogLevel.Normal);
        // The callback must run before ClearFlag, because ClearFlag nulls it.
        if (g_VideoCallBack != null)
        {
            g_VideoCallBack(true);
        }
        ClearFlag();
        MainUI.EnableVideoNotice(false);
    }

    void onRewardedVideoClosed(string adUnitId)
    {
        DebugLogger.ShowLog("Video Video Closed: id" + adUnitId, LogLevel.Normal);
        MainUI.EnableVideoNotice(false);
    }

    void onRewardedVideoLeavingApplication(string adUnitId)
    {
        DebugLogger.ShowLog("Video Video Leaving Application: id" + adUnitId, LogLevel.Normal);
        // Clears the pending request, so later events for this unit no longer reach the caller's
        // callback.
        ClearFlag();
    }
    #endregion
}

///////////////////////////////////////////////////////////////////////////
/// 
/// upltv广告平台
/// 
public class UplTVAds : ThirdPartAdvertisement
{
    #region 展示平台
    const string cfg_InterstitialId = "";

    /// <summary>
    /// Stays false until actionForIntsLoadSuccess runs, and actionForIntsLoadFail sets it back to
    /// false.
    /// </summary>
    bool m_bInterstitialLoaded = false;
    public override void InitAds()
    {
        base.InitAds();
        upltvInit();
    }

    /// <summary>
    /// There are three cases. With no LoadDict entry yet, nothing happens now: the request stays
    /// stored and actionForRewardLoadSuccess replays it. With true, the video is shown. With false,
    /// the caller is told it failed at once.
    /// </summary>
    public override void PlayVideo(AdvertiseType eType)
    {
        base.PlayVideo(eType);
        if (LoadDict.ContainsKey(eType))
        {
            if (LoadDict[eType])
            {
                PlayUplTVVideo(eType);
            }
            else
            {
                if (g_VideoCallBack != null)
                {
                    g_VideoCallBack(false);
                }
                MainUI.EnableVideoNotice(false);
                ClearFlag();
            }
        }
    }

    /// <summary>
    /// These names equal the enum names that PlayUplTVVideo passes as placements, so a placeId maps
    /// back to its AdvertiseType.
    /// </summary>
    public override AdvertiseType GetAdsTypeByUnitID(string ID)
    {
        switch (ID)
        {
            case "freecoin":
                return AdvertiseType.freecoin;
            case "offlinereward":
                return AdvertiseType.offlinereward;
            case "revivereward":
                return AdvertiseType.revivereward;
            case "shopcoin":
                return AdvertiseType.shopcoin;
            case "doublecoin":
                return AdvertiseType.doublecoin;
            default:
                return AdvertiseType.Invail;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void upltvInit()
    {
        // Callbacks are registered only while the SDK is not yet initialized. LoadDict.Clear drops
        // any load flags left from earlier.
        if (!g_Init)
        {
            LoadDict.Clear();
            // Assignment replaces any earlier handler, rather than adding one as the MoPub events
            // do with +=.
            Polymer.UPSDK.UPSDKInitFinishedCallback = actionForSdkInitFinish;
            Polymer.UPSDK.UPRewardDidOpenCallback = actionForSdkRewardDidOpen;
            Polymer.UPSDK.UPRewardDidClickCallback = actionForSdkRewardDidClick;
            Polymer.UPSDK.UPRewardDidCloseCallback = actionForSdkRewardDidClose;
            Polymer.UPSDK.UPRewardDidGivenCallback = actionForSdkRewardDidGiven;
            Polymer.UPSDK.UPRewardDidAbandonCallback = actionForSdkRewardDidAbandon;

            Polymer.UPSDK.UPInterstitialDidShowCallback = UPInterstitialDidShowCallback;
            Polymer.UPSDK.UPInterstitialDidCloseCallback = UPInterstitialDidCloseCallback;
            Polymer.UPSDK.UPInterstitialDidClickCallback = UPInterstitialDidClickCallback;
            Polymer.UPSDK.UPExitAdDidShowCallback = actionForSdkExitAdDidShow;
            Polymer.UPSDK.UPExitAdDidClickCallback = actionForSdkExitAdDidClick;
            Polymer.UPSDK.UPExitAdDidClickMoreCallback = actionForSdkExitAdDidClickMore;
            //退出界面的时候
            Polymer.UPSDK.UPExitAdOnExitCallback = actionForSdkExitAdOnExit;
            Polymer.UPSDK.UPExitAdOnCancelCallback = actionForSdkExitAdOnExit;
            // The returned string is only logged. Success is reported later through
            // actionForSdkInitFinish.
            string initResult = Polymer.PolyBaseApi.initPolyAdSDK(0);
            Debug.Log("initPolyAdSDK ====> " + initResult);
        }
    }

    /// <summary>
    /// 视频：预加载
    /// </summary>
    public void LoadUpLtvVideo()
    {
        // Runs only after init succeeds. Load results arrive through actionForRewardLoadSuccess
        // and actionForRewardLoadFail, which set the flags for every type at once.
        Polymer.PolyBaseApi.setRewardVideoLoadCallback(actionForRewardLoadSuccess, actionForRewardLoadFail);
    }

    /// <summary>
    /// 插屏：预下载
    /// </summary>
    public void LoadUpLtvInterstitial()
    {
        Polymer.PolyBaseApi.setIntersitialLoadCallback("", actionForIntsLoadSuccess, actionForIntsLoadFail);
    }

    public void PlayUplTVVideo(AdvertiseType eType)
    {
        MainUI.EnableVideoNotice(true);
        // The enum name is used as the placement. For example, AdvertiseType.freecoin shows
        // placement "freecoin".
        Polymer.PolyBaseApi.showRewardAd(eType.ToString());
    }

    public override void PlayInterstitial()
    {
        base.PlayInterstitial();
        // If the interstitial is not loaded, the caller hears false at once. If it is loaded, the
        // callback waits for UPInterstitialDidCloseCallback.
        if (m_bInterstitialLoaded)
        {
            Polymer.PolyBaseApi.showIntersitialAd("");
        }
        else if (g_InterstitialCallBack != null)
        {
            g_InterstitialCallBack(false);
            g_InterstitialCallBack = null;
        }
    }

    /// <summary>
    /// Asks the SDK directly, whereas isReady reads the cached LoadDict flags.
    /// </summary>
    public bool IsUplTVReady()
    {
        return Polymer.PolyBaseApi.isRewardReady();
    }
    #endregion
    #region 回调接口

    void actionForSdkExitAdDidShow(string msg)
    {
        Debug.Log("===> actionForSdkExitAdDidShow Callback");
    }

    void actionForSdkExitAdDidClick(string msg)
    {
        Debug.Log("===> actionForSdkExitAdDidClick Callback");
    }

    void actionForSdkExitAdDidClickMore(string msg)
    {
        Debug.Log("===> actionForSdkExitAdDidClickMore Callback");
    }
    void actionForSdkExitAdOnExit(string msg)
    {
        Debug.Log("===> actionForSdkExitAdOnExit Callback");
    }
    void actionForSdkExitAdDidOnCancel(string msg)
    {
        Debug.Log("===> actionForSdkExitAdDidOnCancel Callback");
    }

    void actionForSdkRewardDidOpen(string placeId, string msg)
    {
        // The ad is on screen, so the loading notice is no longer needed.
        MainUI.EnableVideoNotice(false);
        Debug.Log("===> actionForSdkRewardDidOpen Callback at: " + placeId);
    }

    void actionForSdkRewardDidClick(string placeId, string msg)
    {
        Debug.Log("===> actionForSdkRewardDidClick Callback at: " + placeId);
    }

    void actionForSdkRewardDidClose(string placeId, string msg)
    {
        MainUI.EnableVideoNotice(false);
        Debug.Log("===> actionForSdkRewardDidClose Callback at: " + placeId);
    }

    void actionForSdkRewardDidGiven(string placeId, string msg)
    {
        MainUI.EnableVideoNotice(false);
        Debug.Log("===> actionForSdkRewardDidGiven Callback at: " + placeId);
        // A granted reward reports success. The result fires once, because ClearFlag then nulls
        // the callback.
        if (g_VideoCallBack != null)
        {
            g_VideoCallBack(true);
        }
        ClearFlag();
    }

    void actionForSdkRewardDidAbandon(string placeId, string msg)
    {
        MainUI.EnableVideoNotice(false);
        Debug.Log("===> actionForSdkRewardDidAbandon Callback at: " + placeId);
        // An abandoned video reports failure to the caller before the request is cleared.
        if (g_VideoCallBack != null)
        {
            g_VideoCallBack(false);
        }
        ClearFlag();
    }


    void actionForSdkInitFinish(bool result, string msg)
    {
        Debug.Log("===> actionForSdkInitFinish Callback r: " + result + ", msg: " + msg);
        // On a false result g_Init stays false, and play requests keep being dropped.
        g_Init = result;
        if (g_Init)
        {
            LoadUpLtvVideo();
        }
    }

    void actionForRewardLoadFail(string placeId, string msg)
    {
        Debug.Log("===> actionForRewardLoadFail Callback at: " + placeId + ", fail reason: " + msg);
        // A single load result covers every type in the range, because the reward load callback is
        // not tied to one type.
        for (int i = (int)AdvertiseType.advertiseStart + 1; i < (int)AdvertiseType.advertiseEnd; i++)
        {
            LoadDict[(AdvertiseType)i] = false;
        }
        MainUI.EnableVideoNotice(false);
        // A request waiting for the load is told that it failed.
        if (g_VideoCallBack != null)
        {
            g_VideoCallBack(false);
        }
        ClearFlag();
    }

    void actionForRewardLoadSuccess(string placeId, string msg)
    {
        Debug.Log("===> actionForRewardLoadSuccess Callback at: " + placeId);
        // For example, PlayVideo(revivereward) before any load finds no LoadDict key and waits.
        // This loop sets every flag true, and g_eCurAdvertiseType is still revivereward, so the
        // request replays with its saved callback and the video is shown.
        for (int i = (int)AdvertiseType.advertiseStart + 1; i < (int)AdvertiseType.advertiseEnd; i++)
        {
            LoadDict[(AdvertiseType)i] = true;
        }
        if (g_eCurAdvertiseType != AdvertiseType.Invail)
        {
            // Goes through the static entry point, which re-checks g_Init and stores the same type
            // and callback again.
            PlayVideo(g_eCurAdvertiseType, g_VideoCallBack);
        }
    }

    void UPInterstitialDidShowCallback(string placeId, string msg)
    {
        Debug.Log("===> UPInterstitialDidShowCallback Callback at: " + placeId);
    }

    void UPInterstitialDidCloseCallback(string placeId, string msg)
    {
        Debug.Log("===> UPInterstitialDidCloseCallback Callback at: " + placeId);

        // Nulled after invoking, so each interstitial request gets exactly one result.
        if (g_InterstitialCallBack != null)
        {
            g_InterstitialCallBack(true);
            g_InterstitialCallBack = null;
        }
    }

    void UPInterstitialDidClickCallback(string placeId, string msg)
    {
        Debug.Log("===> UPInterstitialDidClickCallback Callback at: " + placeId);
    }

    void actionForIntsLoadFail(string placeId, string msg)
    {
        Debug.Log("===> actionForIntsLoadFail Callback at: " + placeId);
        m_bInterstitialLoaded = false;
        if (g_InterstitialCallBack != null)
        {
            g_InterstitialCallBack(false);
            g_InterstitialCallBack = null;
        }
    }

    void actionForIntsLoadSuccess(string placeId, string msg)
    {
        Debug.Log("===> actionForIntsLoadSuccess Callback at: " + placeId);
        m_bInterstitialLoaded = true;
        // A pending interstitial request is shown as soon as it loads, because PlayInterstitial
        // now sees the loaded flag.
        if (g_InterstitialCallBack != null)
        {
            PlayInterstitial();
        }
    }
    #endregion
}

/// <summary>
/// Sends game events to AppsFlyer. Nothing is sent until Init has run.
/// </summary>
public class ThirdPartEventTool
{
    static bool IsEventInit = false;

    const string szDevKey = "APPSFLYER_DEV_KEY";

    public static void Init()
    {
        AppsFlyer.setAppsFlyerKey(szDevKey);
        AppsFlyer.setAppID(Application.identifier);
        AppsFlyer.init(szDevKey,
                            "AppsFlyerTrackerCallbacks");
        // The flag is set last. SendEvent silently drops any event that arrives before this point.
        IsEventInit = true;
    }

    /// <summary>
    /// The enum member's name becomes the event name.
    /// </summary>
    private static void SendEvent(ThirdPartEventType eType, Dictionary<string, string> paramDict)
    {
        if (IsEventInit)
        {
            AppsFlyer.trackRichEvent(eType.ToString(), paramDict);
        }
    }

    private static void SendEvent(string eEvent, Dictionary<string, string> paramDict)
    {
        if (IsEventInit)
        {
            AppsFlyer.trackRichEvent(eEvent, paramDict);
        }
    }

    public static void UnitLevel(int Level, int Stage)
    {
        // For example, UnitLevel(3, 2) sends the event "3-2" with no parameters.
        SendEvent(Level.ToString() + "-" + Stage.ToString(), null);
    }

    public static void UnitEvent(ThirdPartEventType eType)
    {
        SendEvent(eType, null);
    }
}
