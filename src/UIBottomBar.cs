using UnityEngine;
using UnityEngine.UI;
using FYUI;

public class UIBottomBar : UIBase
{
    public GameObject objBtnGuide;
    public Button btnSettings;

    public GameObject GetObjBtnGuide()
    {
        return objBtnGuide;
    }

    /// <summary>
    /// The settings button stays off while its popup is open; UISettings turns it back on.
    /// </summary>
    public void OnClickBtnSettings()
    {
        btnSettings.interactable = false;
        UIManager.OpenUI(UIType.UISettings, CanvasType.UIPopup);
    }

    public void OnSettingUIClose()
    {
        btnSettings.interactable = true;
    }

    public void OnClickBtnGuide()
    {
        UIManager.OpenUI(UIType.UIGuide, CanvasType.UIPopup);
    }
}
