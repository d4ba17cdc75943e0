/*
 * Popup shown after a loss. Restart and return forward to the open UIGame; the guide button opens
 * UIGuide with empty steps, which shows the level video.
 */
using UnityEngine;
using UnityEngine.UI;
using FYUI;

public class UILose : UIPopupBase
{
    public void OnClickBtnRestart()
    {
        (UIManager.GetUI(UIType.UIGame) as UIGame).OnClickBtnRestart();
    }

    public void OnClickBtnReturn()
    {
        (UIManager.GetUI(UIType.UIGame) as UIGame).OnClickBtnReturn();
    }

    public void OnClickBtnGuide()
    {
        UIGuide.GuideData gd = new UIGuide.GuideData(new int[0]);
        UIManager.OpenUI(UIType.UIGuide, CanvasType.UIPopup, gd);
    }
}
