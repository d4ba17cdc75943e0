/*
 * Boot creates the logging, sync, store, Android proxy and dispatcher objects. It loads level data
 * and unit prefabs, restores the saved language and volume, and asks for a splash ad. The startup
 * screen then gives way to the start screen and bottom bar after 2.1 seconds. The settings test
 * checks language, volume, links, the editor button and quit.
 */
using AWSSDK.Examples;
using FYCommon;
using FYUI;
using GameToolkit.Localization;
using UnityEngine;
using Xunit;

public class StartTests : EngineTest
{
    [Fact]
    public void StartMakesTheManagersLoadsDataPutsSettingsBackAndOpensTheStartScreen()
    {
        // Settings are saved before boot, so the asserts show that boot restores them.
        UserInfo.SaveLanguageInfo("Chinese");
        UserInfo.SaveVolume(0.25f);
        Scene.Boot();
        Assert.NotNull(GameLogger.Instance);
        Assert.NotNull(CognitoSyncManagerSample.Instance);
        Assert.NotNull(IAPManager.Instance);
        Assert.NotNull(GameObject.Find("AndroidProxy").GetComponent<AndroidProxy>());
        Assert.NotNull(GameObject.Find("MainThreadDispatcher").GetComponent<MainThreadDispatcher>());
        Assert.NotNull(DataManager.GetLevelData(47, UILevelMap.ChapterMode.Extra));
        Assert.NotNull(UnitManager.GetPrefab("_"));
        Assert.Equal(SystemLanguage.ChineseSimplified, Localization.Instance.CurrentLanguage);
        Assert.Equal(0.25f, AudioListener.volume);
        // The splash ad is the only Android call at boot.
        Assert.Equal(new[] { "ShowSplashAd" }, Player.androidCalls);
        var startup = UIManager.GetUI(UIType.UIStartup);
        Assert.True(startup.IsOpen);

        Player.Run(2.1f);
        Assert.False(startup.IsOpen);
        Assert.True(UIManager.GetUI(UIType.UIStart).IsOpen);
        Assert.True(UIManager.GetUI(UIType.UIBottomBar).IsOpen);
    }

    [Fact]
    public void SettingsOfferTheEditorOutsideALevelAndSaveLanguageAndVolume()
    {
        Scene.Boot().OnUIStart();
        var bar = Scene.UI<UIBottomBar>(UIType.UIBottomBar);
        Scene.Tap("UIBottomBar/BtnGuide");
        Assert.True(UIManager.GetUI(UIType.UIGuide).IsOpen);
        Scene.Tap("UIBottomBar/BtnSettings");
        var settings = Scene.UI<UISettings>(UIType.UISettings);
        Assert.True(settings.btnLevelEditor.interactable);
        // The settings button stays disabled while settings are open, and closing them enables it
        // again.
        Assert.False(bar.btnSettings.interactable);
        Assert.Equal("", settings.textAwsId.text);
        // Without an AWS id, sync opens no loading popup and the level info stays empty.
        Scene.Tap("UISettings/BtnSync");
        Assert.Null(UIManager.GetUI(UIType.UILoaddingSync));
        UserInfo.SaveLevelStar(0, 0, 1);
        Assert.Equal("", CognitoSyncManagerSample.GetLevelInfo());

        // Each toggle flips the language, saving Chinese and then English.
        Scene.Tap("UISettings/ToggleLanguage");
        Assert.Equal(SystemLanguage.ChineseSimplified, Localization.Instance.CurrentLanguage);
        Assert.Equal("Chinese", UserInfo.GetLanguageInfo());
        Scene.Tap("UISettings/ToggleLanguage");
        Assert.Equal("English", UserInfo.GetLanguageInfo());
        // The slider changes the volume at once, but the volume is saved only when settings close.
        Assert.Null(Player.Slide("UISettings/SliderSound", 0.4f));
        Assert.Equal(0.4f, AudioListener.volume);
        Assert.Equal(1f, UserInfo.GetVolume());
        Scene.Tap("UISettings/BtnClose");
        Assert.Equal(0.4f, UserInfo.GetVolume());
        Assert.True(bar.btnSettings.interactable);

        Scene.Tap("UIBottomBar/BtnSettings");
        Scene.Tap("UISettings/BtnStudio");
        Scene.Tap("UISettings/BtnReview");
        Assert.Equal(new[] { Main.StudioLink, Main.StudioGameLink }, Player.openedUrls);
        Scene.Tap("UISettings/BtnLevelEditor");
        Assert.True(UIManager.GetUI(UIType.UIMapEdit).IsOpen);
        // Settings opened while the editor is up disable the editor button.
        bar.OnClickBtnSettings();
        Assert.False(settings.btnLevelEditor.interactable);
        Scene.Tap("UISettings/BtnQuit");
        Assert.True(Player.quitRequested);
    }
}
