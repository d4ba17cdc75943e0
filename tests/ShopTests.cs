/*
 * Checks the remove-ads item of the shop against the test store. It covers a store that is not yet
 * ready, a declined payment, an unknown product, a paid purchase that hides the ads, and restoring
 * on Apple's platform. Confirm reads the confirm box, and OpenShop opens the shop and runs one
 * frame.
 */
using FYUI;
using Store;
using UnityEngine;
using Xunit;

public class ShopTests : EngineTest
{
    static string Confirm()
    {
        return Scene.UI<UIMessageBox>(UIType.UIConfirm).text.text;
    }

    static UIShop OpenShop()
    {
        var shop = (UIShop)UIManager.OpenUI(UIType.UIShop, CanvasType.Normal);
        Player.Step();
        return shop;
    }

    [Fact]
    public void BuyingRemoveAdsUnpaidFailsAndAdsStay()
    {
        // Main has not run a frame yet, so the first tap finds the store not ready.
        new GameObject("Main").AddComponent<Main>();
        var item = ((UIShop)UIManager.OpenUI(UIType.UIShop, CanvasType.Normal)).itemRemoveAds;
        Scene.Tap("UIShop/ItemRemoveAds/BtnBuy");
        Assert.Equal("The store is not ready yet.", Confirm());
        Player.Step();
        Scene.Tap("UIShop/ItemRemoveAds/BtnBuy");
        // A waiting overlay covers the pending purchase until the next frame.
        Assert.True(UIManager.GetUI(UIType.UIWaiting).IsOpen);
        Player.Step();
        Assert.False(UIManager.GetUI(UIType.UIWaiting).IsOpen);
        Assert.StartsWith("The purchase failed.\nPaymentDeclined", Confirm());
        // After the failure the item still offers the buy button, and banner ads still play.
        Assert.False(item.ImageBuyed.activeSelf);
        Assert.True(item.purchaseButton.gameObject.activeSelf);
        Assert.False(UserInfo.IsBuyedRemoveAds());
        AdsManager.PlayBannerAds();
        Assert.Contains("ShowBannerAd", Player.androidCalls);

        item.m_ProductID = "gold";
        Scene.Tap("UIShop/ItemRemoveAds/BtnBuy");
        Assert.Equal("This product can't be bought: gold", Confirm());
    }

    [Fact]
    public void APaidPurchaseMarksItBoughtAndSilencesTheAds()
    {
        Scene.Boot();
        var item = OpenShop().itemRemoveAds;
        AppStore.MarkPaid("remove_ads");
        // The calls are cleared here so the final Empty assert covers only the two ad requests
        // below.
        Player.androidCalls.Clear();
        Scene.Tap("UIShop/ItemRemoveAds/BtnBuy");
        Player.Step();
        Assert.True(item.ImageBuyed.activeSelf);
        Assert.False(item.purchaseButton.gameObject.activeSelf);
        Assert.Equal("Ads are removed. Thank you!", Scene.UI<UIMessageBox>(UIType.UIShopTip).text.text);
        Assert.True(UserInfo.IsBuyedRemoveAds());
        AdsManager.PlayBannerAds();
        AdsManager.PlayLevelAds();
        Assert.Empty(Player.androidCalls);
    }

    [Fact]
    public void RestoreIsOfferedOnApplesStoresAndGivesBackWhatIsPaid()
    {
        Scene.Boot();
        // The Restore button is hidden on the default platform.
        Assert.False(OpenShop().objRestoreButton.activeSelf);
        UIManager.CloseUI(UIType.UIShop);
        Player.platform = RuntimePlatform.IPhonePlayer;
        var shop = OpenShop();
        Assert.True(shop.objRestoreButton.activeSelf);
        Scene.Tap("UIShop/BtnRestore");
        Player.Step();
        // Restoring with nothing paid reports that nothing was restored.
        Assert.Equal("Nothing was restored.", Confirm());
        AppStore.MarkPaid("remove_ads");
        Scene.Tap("UIShop/BtnRestore");
        Player.Step();
        Assert.Equal("Your purchases are restored.", Confirm());
        Assert.True(shop.itemRemoveAds.ImageBuyed.activeSelf);
        Assert.True(UserInfo.IsBuyedRemoveAds());
    }
}
