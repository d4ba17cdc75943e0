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
        Assert.Equal(new[] { "ShowSplashAd" }, Player.androidCalls);
        var startup = UIManager.GetUI(UIType.UIStartup);
        Assert.True(startup.IsOpen);

        Player.Step();
        UIStartup.Instance.OnPlayOver();
        Assert.False(startup.IsOpen);
        Assert.True(UIManager.GetUI(UIType.UIStart).IsOpen);
        Assert.True(UIManager.GetUI(UIType.UIBottomBar).IsOpen);
    }

    [Fact]
    public void SettingsOfferTheEditorOutsideALevelAndSaveLanguageAndVolume()
    {
        Scene.Boot().OnUIStart();
        var bar = Scene.UI<UIBottomBar>(UIType.UIBottomBar);
        bar.OnClickBtnGuide();
        Assert.True(UIManager.GetUI(UIType.UIGuide).IsOpen);
        bar.OnClickBtnSettings();
        var settings = Scene.UI<UISettings>(UIType.UISettings);
        Assert.True(settings.btnLevelEditor.interactable);
        Assert.False(bar.btnSettings.interactable);
        Assert.Equal("", settings.textAwsId.text);
        settings.OnSyncData();
        Assert.Null(UIManager.GetUI(UIType.UILoaddingSync));
        UserInfo.SaveLevelStar(0, 0, 1);
        Assert.Equal("", CognitoSyncManagerSample.GetLevelInfo());

        settings.OnChangeLanguage();
        Assert.Equal(SystemLanguage.ChineseSimplified, Localization.Instance.CurrentLanguage);
        Assert.Equal("Chinese", UserInfo.GetLanguageInfo());
        settings.OnChangeLanguage();
        Assert.Equal("English", UserInfo.GetLanguageInfo());
        settings.sliderSound.value = 0.4f;
        settings.OnChangeSoundVolume();
        Assert.Equal(0.4f, AudioListener.volume);
        Assert.Equal(1f, UserInfo.GetVolume());
        settings.Close();
        Assert.Equal(0.4f, UserInfo.GetVolume());
        Assert.True(bar.btnSettings.interactable);

        settings.GoToStudioLink();
        settings.OnReview();
        Assert.Equal(new[] { Main.StudioLink, Main.StudioGameLink }, Player.openedUrls);
        settings.OnClickBtnLevelEditor();
        Assert.True(UIManager.GetUI(UIType.UIMapEdit).IsOpen);
        bar.OnClickBtnSettings();
        Assert.False(settings.btnLevelEditor.interactable);
        settings.OnQuit();
        Assert.True(Player.quitRequested);
    }
}
