/*
 * Extends the IAP product widget. When a receipt is confirmed, the purchase button is swapped for
 * an "owned" marker, and OnPurchaseComplete is sent upward with the product ID. Error keys are
 * routed to matching logger calls.
 */
using UnityEngine;
using UnityEngine.UI;
using FYUI;
using FYCommon;

/// <summary>
/// 这个类只是为了逻辑处理后的报错
/// </summary>
public class UIShopPurchaseItem : IAPProductUI
{
    public GameObject ImageBuyed;

    public void DoHasReceipt(bool b)
    {
        //如果已经显示了已购买标志
        if (ImageBuyed.activeSelf == true)
        {
            return;
        }

        purchaseButton.gameObject.SetActive(!b);

        ImageBuyed.SetActive(b);
    }

    protected override void IsHasReceipt(bool b)
    {
        DoHasReceipt(b);
        if (b == true)
        {
            this.SendMessageUpwards("OnPurchaseComplete", m_ProductID);
        }
    }

    protected override void LogError(string s, string s2 = "")
    {
        // The base handling always runs first, then exactly one extra log call is made for each
        // key.
        base.LogError(s, s2);

        if (s == "PurchaseErrorNotInitialized")
        {
            GameLogger.LogPurchaseError(s);
            return;
        }

        if (s == "PurchaseErrorByProduct")
        {
            GameLogger.LogPurchaseErrorByProduct(s2);
            return;
        }

        GameLogger.Log(s);
    }
}
