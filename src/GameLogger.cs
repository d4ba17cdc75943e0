/*
 * Shows game messages, purchase errors and a waiting indicator through the FYUI dialog layer,
 * using one persistent instance reached through static wrappers. Purchase texts are looked up by
 * key in DataManager, so DataManager.Init has to have run.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameLogger : MonoBehaviour
{
    public static GameLogger Instance { get; private set; }

	// Use this for initialization
	void Awake () {
        DontDestroyOnLoad(this.gameObject);
        Instance = this;
	}
	
    public void OnPurchaseFailed(string reson)
    {
        // Shows the localized failure text, then the raw reason on a new line.
        FYUI.UIManager.OpenUI( FYUI.UIType.UIConfirm, FYUI.CanvasType.LayerMsg,  DataManager.GetText("PurchaseFailed")+"\n"+reson);
    }

    public void OnPurchaseError(string reson)
    {
        // The reason itself is used as the localization key, so an unknown key shows an empty
        // dialog.
        FYUI.UIManager.OpenUI( FYUI.UIType.UIConfirm, FYUI.CanvasType.LayerMsg, DataManager.GetText(reson));
    }

    public void OnPurchaseErrorByProduct(string id)
    {
        FYUI.UIManager.OpenUI( FYUI.UIType.UIConfirm, FYUI.CanvasType.LayerMsg, DataManager.GetText("PurchaseErrorByProduct")+id);
    }

    
    public void OnTransactionsRestored(bool sucess)
    {
        if(sucess)
        {
            FYUI.UIManager.OpenUI( FYUI.UIType.UIConfirm, FYUI.CanvasType.LayerMsg, DataManager.GetText("PurchaseRestoredSucessful"));
        }
        else
        {
            FYUI.UIManager.OpenUI( FYUI.UIType.UIConfirm, FYUI.CanvasType.LayerMsg, DataManager.GetText("PurchaseRestoredFailure"));
        }
    }

    public void GameLog(string s)
    {
        FYUI.UIManager.OpenUI( FYUI.UIType.UIConfirm, FYUI.CanvasType.LayerMsg, s);
    }

    public static void Log(string s)
    {

        // Messages are dropped while no instance exists.
        if (Instance!=null)
        {
            Instance.GameLog(s);
        }
    }
    public static void LogSync(string s)
    {

        if (Instance != null)
        {
            // Sync messages show only while the sync loading screen is open.
            FYUI.UIBase ui = FYUI.UIManager.GetUI(FYUI.UIType.UILoaddingSync);
            if(ui != null && ui.IsOpen)
            {
                Instance.GameLog(s);
            }
        }
    }

    public static void LogPurchaseError(string s)
    {

        if (Instance!=null)
        {
            Instance.OnPurchaseError(s);
        }
    }

    public static void LogPurchaseErrorByProduct(string s)
    {

        if (Instance!=null)
        {
            Instance.OnPurchaseErrorByProduct(s);
        }
    }

    public void OnShowWaitingProcess(bool b)
    {
        if(b)
        {
            // true opens the waiting overlay and false closes it.
            FYUI.UIManager.OpenUI( FYUI.UIType.UIWaiting, FYUI.CanvasType.LayerMsg, null);
        }
        else
        {
            FYUI.UIManager.CloseUI( FYUI.UIType.UIWaiting);
        }
        
    
    }
}
