/*
 * Boots the game on the first scene's object. Awake creates the persistent manager objects, inits
 * the data, unit and ad managers, and restores language and volume. Start then plays the startup
 * ads and opens the startup screen, which OnUIStart swaps for the start screen and the bottom bar.
 * Each frame it checks the ad idle timer and resets it on a left-button press, and regaining focus
 * plays ads.
 */
using UnityEngine;
using FYUI;
using FYCommon;
using GameToolkit.Localization;
using AWSSDK.Examples;

/// <summary>
/// The first scene's object. It makes the singletons the scripts look up, loads the data, puts the
/// saved settings back and opens the startup screen.
/// </summary>
public class Main : MonoBehaviour
{
    private static Main m_Instance;
    public static Main Instance
    {
        get { return m_Instance; }
    }

    public static readonly string StudioLink = "https://studio.example/";
    public static readonly string StudioGameLink = "https://store.example/app/board-game";

    void Awake()
    {
        m_Instance = this;
        DontDestroyOnLoad(gameObject);

        // These are made first, so their Instance is set before any screen opens; IAPProductUI
        // reads IAPManager.Instance in its Awake.
        new GameObject("GameLogger").AddComponent<GameLogger>();
        new GameObject("AndroidProxy").AddComponent<AndroidProxy>();
        new GameObject("MainThreadDispatcher").AddComponent<MainThreadDispatcher>();
        new GameObject("CognitoSyncManager").AddComponent<CognitoSyncManagerSample>();
        new GameObject("IAPManager").AddComponent<IAPManager>();

        DataManager.Init();
        UnitManager.Init();
        AdsManager.Init();

        string language = UserInfo.GetLanguageInfo();
        // Any other saved value leaves the language Localization already has.
        if (language == "Chinese")
        {
            Localization.Instance.CurrentLanguage = SystemLanguage.ChineseSimplified;
        }
        else if (language == "English")
        {
            Localization.Instance.CurrentLanguage = SystemLanguage.English;
        }
        AudioListener.volume = UserInfo.GetVolume();
    }

    void Start()
    {
        AdsManager.PlayStartupAds();
        UIManager.OpenUI(UIType.UIStartup, CanvasType.Normal);
    }

    /// <summary>
    /// Called when the startup animation ends.
    /// </summary>
    public void OnUIStart()
    {
        UIManager.CloseUI(UIType.UIStartup);
        UIStart uiStart = UIManager.OpenUI(UIType.UIStart, CanvasType.Normal) as UIStart;
        // OpenUI gives null for a missing prefab, and the cast gives null when the screen is not a
        // UIStart.
        if (uiStart != null)
        {
            uiStart.OnActive();
        }
        UIManager.OpenUI(UIType.UIBottomBar, CanvasType.UIMain);
    }

    void Update()
    {
        AdsManager.CheckIdleTimer();
        if (Input.GetMouseButtonDown(0))
        {
            AdsManager.UpdateIdleTimer();
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            AdsManager.PlayScreenFocusAds();
        }
    }
}
