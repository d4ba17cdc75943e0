/*
 * Top bar for the home and battle screens. Start registers the instance and, on Android or the
 * Windows editor, hides the shop and exit buttons. Shop and remove-ads buttons both open the shop.
 * ShowBtnInBattle plays or rewinds the exit tween, and on Android it also shows or hides the retry
 * and exit buttons. Exit and retry hand off to the UIGame screen's return and restart handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FYUI;

public class UITopBar : UIBase
{
    private static UITopBar m_Instance;
    public static UITopBar Instance
    {
        get { return m_Instance; }
    }

    public DOTweenAnimation aniBtnAds;  // 购买去广告的正弦摆动
    public DOTweenAnimation aniBtnExit;
    public GameObject objBtnShop;       // 购物车按钮
    public GameObject objBtnRetry;      

    protected override void Start()
    {
        m_Instance = this;
        base.Start();

        // InitUI only hides buttons, so nothing here shows them again on those platforms.
        InitUI();
    }

    public override void Open(object parameterOpen = null)
    {
        base.Open();
    }

    private void InitUI()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
        {
            objBtnShop.SetActive(false);
            aniBtnExit.gameObject.SetActive(false);
        }
    }

    public void OnClickBtnShop()
    {
        UIManager.OpenUI(FYUI.UIType.UIShop, CanvasType.Normal);
    }

    /// <summary>
    /// Goes to the same shop as the shop button.
    /// </summary>
    public void OnClickBtnRemoveAds()
    {
        UIManager.OpenUI(FYUI.UIType.UIShop, CanvasType.Normal);
    }

    public void OnClickBtnGuide()
    {
        UIManager.OpenUI(FYUI.UIType.UIHintAtHomePage, CanvasType.Normal);
    }

    public void ShowBtnInBattle(bool b)
    {
        if (b == true)
        {
            // On other platforms only the tween changes, and the buttons keep their current
            // visibility.
            if (Application.platform == RuntimePlatform.Android)
            {
                objBtnRetry.SetActive(true);
                aniBtnExit.gameObject.SetActive(true);
            }
            aniBtnExit.DOPlay();
        }
        else
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                objBtnRetry.SetActive(false);
                aniBtnExit.gameObject.SetActive(false);
            }
            // Rewinding sends the exit tween back to its start, ready for the next battle.
            aniBtnExit.DORewind();
        }
    }

    public void OnClickBtnExit()
    {
        (UIManager.GetUI(FYUI.UIType.UIGame) as UIGame).OnClickBtnReturn();
    }
    public void OnClickBtnRetry()
    {
        (UIManager.GetUI(FYUI.UIType.UIGame) as UIGame).OnClickBtnRestart();
    }

    protected override void OnDestroy()
    {
        // Clearing the instance stops other code reaching a destroyed bar through Instance.
        m_Instance = null;
        base.OnDestroy();
    }
}
