/*
 * Runs the shop popup for removing ads. Each time it is enabled, it marks the remove-ads item as
 * owned if UserInfo says it was bought. It also shows or hides the restore button as IAPManager
 * decides for the platform. Purchase items report success by sending the OnPurchaseComplete
 * message up the hierarchy, and the shop shows a tip and records the purchase. The restore button
 * calls straight through to IAPManager.
 */
using UnityEngine;
using UnityEngine.UI;
using FYCommon;
using FYUI;

/// <summary>
/// 皮肤商城
/// </summary>
public class UIShop : UIPopupBase
{
    public UIShopPurchaseItem itemRemoveAds;

    public GameObject objRestoreButton;
    void OnEnable()
    {
        // Both checks run on every enable, so reopening the popup reflects purchases made since it
        // was last shown.
        CheckPurchaseStatus();

        CheckRestoreButtonStatus();
    }

    public override void Open(object parameterOpen = null)
    {
        base.Open(parameterOpen);
    }

    public void OnPurchaseComplete(string productID)
    {
        // Only the "remove_ads" product is handled here, and any other ID is ignored.
        if (productID == "remove_ads")
        {
            UIManager.OpenUI(FYUI.UIType.UIShopTip, CanvasType.IPadNormal, DataManager.GetText("PurchaseTipRemoveAdsBuySucess"));
            UserInfo.DoBuyedRemoveAds(true);
        }
    }

    private void CheckPurchaseStatus()
    {
        if (UserInfo.IsBuyedRemoveAds() == true)
        {
            itemRemoveAds.DoHasReceipt(true);
        }
    }

    /// <summary>
    /// Restore按钮在iOS和Android的行为不一样
    /// </summary>
    private void CheckRestoreButtonStatus()
    {
        // With no IAPManager, the restore button keeps whatever active state it already had.
        if (IAPManager.Instance == null)
        {
            GameLogger.Log("IAPManager.m_Instance == null");
            return;
        }

        bool b = IAPManager.Instance.NeedRestoreButton();
        objRestoreButton.gameObject.SetActive(b);
        if (!b)
        {
            GameLogger.Log("RestoreButton Unactived On:\n" + Application.platform);
        }
    }

    public void OnButtonRestore()
    {
        if (IAPManager.Instance == null)
        {
            GameLogger.Log("IAPManager.m_Instance == null");
            return;
        }
        IAPManager.Instance.OnRestore();
    }
}
