/*
 * Forwards ad requests from game code to the running Android activity: the first instance's Awake
 * gets the current activity through UnityPlayer and keeps it in a static field, and each static
 * Show method logs, then calls the Java method of the same name on it.
 */
using UnityEngine;
public class AndroidProxy : MonoBehaviour {

    private static GameObject singleGameObject;
    static AndroidJavaObject androidJavaObject;

    // Use this for initialization
    void Awake () {
        // Only the first instance survives scene loads and fetches the activity; any later copy
        // destroys itself.
        if (singleGameObject == null)
        {
            singleGameObject = gameObject;
            DontDestroyOnLoad(singleGameObject);
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            androidJavaObject = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
        else
        {
            Destroy(gameObject);
        }

    }

    public static void ShowBannerAd() {
        Debug.Log("ShowBannerAd Called!");
        // Awake must have run first, because the activity reference is set only there.
        androidJavaObject.Call("ShowBannerAd");
    }

    public static void ShowSplashAd() {
        Debug.Log("ShowSplashAd Called!");
        androidJavaObject.Call("ShowSplashAd");
    }

    public static void ShowInterstitialAd1() {
        Debug.Log("ShowInterstitialAd1 Called!");
        androidJavaObject.Call("ShowInterstitialAd1");
    }

    public static void ShowInterstitialAd2() {
        Debug.Log("ShowInterstitialAd2 Called!");
        androidJavaObject.Call("ShowInterstitialAd2");
    }

    public static void ShowInterstitialAd3() {
        Debug.Log("ShowInterstitialAd3 Called!");
        androidJavaObject.Call("ShowInterstitialAd3");
    }

    public static void ShowVideoAd() {
        Debug.Log("ShowVideoAd Called!");
        androidJavaObject.Call("ShowVideoAd");
    }

}
