/*
 * Decides when ads are shown and forwards each request to AndroidProxy; each ad call returns early
 * once UserInfo reports the remove-ads purchase. A counter rises toward a trigger line that grows
 * after every trigger. Two timers, based on real time since startup, space out focus ads and idle
 * ads. Init sets the counter to 0 and the first line to 4.
 */
using UnityEngine;
public class AdsManager
{
    static float curCount;
    static float triggerLine;
    public static readonly bool NoUnityAds = true;
    public static readonly float MinAdsIntervalTimeFocus = 3;
    public static readonly float MinAdsIntervalTimeIdle = 30;
    /// <summary>
    /// Starting at minus the focus interval lets the first focus ad show as soon as any real time
    /// has passed.
    /// </summary>
    static float lastScreenFocusTimer = -MinAdsIntervalTimeFocus;
    /// <summary>
    /// Stamped when the class is first initialized, so the first idle ad comes no sooner than 30
    /// seconds after that.
    /// </summary>
    static float lastScreenIdleTimer = Time.realtimeSinceStartup;

    public static void Init()
    {
        curCount = 0;
        triggerLine = 4;
    }

    /// <summary>
    /// Adds value to the counter, and with onlyAdd it never triggers. Otherwise, reaching the line
    /// resets the counter and raises the line by 1. After Init, four calls with 1 return true on
    /// the fourth, and then five more are needed.
    /// </summary>
    public static bool AddAndCheckTrigger(float value, bool onlyAdd = false)
    {
        if (UserInfo.IsBuyedRemoveAds())
            return false;
        curCount += value;
        if (onlyAdd)
        {
            return false;
        }
        else
        {
            if (curCount >= triggerLine)
            {
                curCount = 0;
                triggerLine += 1;
                return true;
            }
            return false;
        }
    }

    public static void PlayBannerAds()
    {
        Debug.Log("PlayBannerAds");
        if (UserInfo.IsBuyedRemoveAds())
            return;
        AndroidProxy.ShowBannerAd();
    }

    public static void PlayStartupAds()
    {
        Debug.Log("PlayStartupAds");
        if (UserInfo.IsBuyedRemoveAds())
            return;
        AndroidProxy.ShowSplashAd();
    }

    public static void PlayScreenFocusAds()
    {
        Debug.Log("OnPlayScreenFocusAdsCheck");
        if (UserInfo.IsBuyedRemoveAds())
            return;
        // The stamp moves only when an ad is requested, so calls within 3 seconds of the last
        // focus ad are dropped.
        if (Time.realtimeSinceStartup - lastScreenFocusTimer > MinAdsIntervalTimeFocus)
        {
            lastScreenFocusTimer = Time.realtimeSinceStartup;
            Debug.Log("PlayScreenFocusAds");
            AndroidProxy.ShowInterstitialAd1();
        }
    }

    public static void PlayScreenIdleAds()
    {
        Debug.Log("PlayScreenIdleAds");
        if (UserInfo.IsBuyedRemoveAds())
            return;
        AndroidProxy.ShowInterstitialAd3();
    }

    public static void PlayLevelAds()
    {
        Debug.Log("PlayLevelAds");
        if (UserInfo.IsBuyedRemoveAds())
            return;
        AndroidProxy.ShowInterstitialAd2();
    }

    public static void PlayGuideAds()
    {
        Debug.Log("PlayGuideAds");
        if (UserInfo.IsBuyedRemoveAds())
            return;
        AndroidProxy.ShowVideoAd();
    }


    public static void UpdateIdleTimer()
    {
        Debug.Log("UpdateIdleTimer");
        lastScreenIdleTimer = Time.realtimeSinceStartup;
    }

    public static void CheckIdleTimer()
    {
        // If more than 30 seconds have passed since the last UpdateIdleTimer call or idle ad, this
        // restarts the timer and requests an idle ad. The timer restarts even when the purchase
        // suppresses the ad.
        if (Time.realtimeSinceStartup - lastScreenIdleTimer > MinAdsIntervalTimeIdle)
        {
            lastScreenIdleTimer = Time.realtimeSinceStartup;
            PlayScreenIdleAds();
        }
    }
}
