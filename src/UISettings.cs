/*
 * Settings popup for volume, language, level editor entry, data sync and outside pages. Volume
 * changes apply live but are saved only on Close. Opening starts a coroutine that shows the sync
 * credential id, and Close stops it.
 */
using UnityEngine;
using UnityEngine.UI;
using GameToolkit.Localization;
using System.Collections;
using FYUI;
/// <summary>
/// 声音设置界面
/// </summary>
public class UISettings : UIPopupBase
{
    public Button btnLevelEditor;
    public Slider sliderSound;

    public Text textAwsId;
    private Coroutine getCredentialIdCoroutine;
    public override void Open(object parameterOpen = null)
    {
        base.Open(parameterOpen);
        // The level editor can be opened only when no Game instance exists.
        btnLevelEditor.interactable = Game.Instance() == null;
        sliderSound.value = AudioListener.volume;
        getCredentialIdCoroutine = StartCoroutine(GetCredentialId());
    }

    private IEnumerator GetCredentialId()
    {
        textAwsId.text = AWSSDK.Examples.CognitoSyncManagerSample.Instance.GetCredentialId();
        yield return null;
    }

    public void OnClickBtnLevelEditor()
    {
        UIManager.CloseUI(UIType.UIWarStart);
        UIManager.CloseUI(UIType.UIMainMenu);
        // Closes the start and main menus, then starts a Game with level -1 and an empty map code.
        new Game(-1, UILevelMap.ChapterMode.Normal, string.Empty);
    }

    public void OnChangeLanguage()
    {
        // Toggles between English and simplified Chinese; any other current language switches to
        // English. The choice is saved.
        if (Localization.Instance.CurrentLanguage == SystemLanguage.English)
        {
            Localization.Instance.CurrentLanguage = SystemLanguage.ChineseSimplified;
            UserInfo.SaveLanguageInfo("Chinese");
        }
        else
        {
            Localization.Instance.CurrentLanguage = SystemLanguage.English;
            UserInfo.SaveLanguageInfo("English");
        }
    }

    public void OnChangeSoundVolume()
    {
        AudioListener.volume = sliderSound.value;
    }

    public void GoToStudioLink()
    {
        Application.OpenURL(Main.StudioLink);
    }

    public void OnReview()
    {
        Application.OpenURL(Main.StudioGameLink);
    }

    public void OnSyncData()
    {
        // Sync starts only when logged in, with a loading screen opened first.
        if (AWSSDK.Examples.CognitoSyncManagerSample.Instance.isLogInGame)
        {
            UIManager.OpenUI(UIType.UILoaddingSync, CanvasType.LayerMsg);
            AWSSDK.Examples.CognitoSyncManagerSample.Instance.SynchronizeOnConnectivity();
        }
    }

    public override void Close()
    {
        (UIManager.GetUI(UIType.UIBottomBar) as UIBottomBar).OnSettingUIClose();
        base.Close();
        UserInfo.SaveVolume(AudioListener.volume);
        StopCoroutine(getCredentialIdCoroutine);
    }

    public void OnQuit()
    {
        Application.Quit();
    }
}
