/*
 * Boots the game scene and checks its screens and managers: the start screen, the level map's
 * stars, locks, chapter paging and modes, the guide, the top bar, the logger's message boxes, the
 * level data, the ad calls to the Android bridge, unit animation events and how UIManager reuses
 * screens. Progress is set with UserInfo.SaveLevelStar before a screen opens. Input goes through
 * Scene.Tap and time through Player.Run and Player.Step, and results are read from the screens'
 * fields and from child objects found by path.
 */
using System.Linq;
using DG.Tweening;
using FYUI;
using GalroLin;
using GameToolkit.Localization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FrameworkTests : EngineTest
{
    [Fact]
    public void StartScreenPlaysItsTweensRestartsTheSmokeAndOpensTheLevelMap()
    {
        // OnUIStart is called on what Boot returns, which puts up the start screen.
        Scene.Boot().OnUIStart();
        var start = Scene.UI<UIStart>(UIType.UIStart);
        bool played = false;
        start.objs[1].GetComponent<DOTweenAnimation>().onComplete.AddListener(() => played = true);
        var smoke = start.fxPaoSmoke.AddComponent<EnableCounter>();
        // Zeroed so that only enables after this point count: one smoke restart within 1.5 s, and
        // a second within the next 12 s.
        smoke.count = 0;
        Player.Run(1.5f, 0.1f);
        Assert.True(played);
        Assert.Equal(1, smoke.count);
        Player.Run(12, 0.5f);
        Assert.Equal(2, smoke.count);

        // Half alpha on the startup group is copied to the alpha of the smis colours and switches
        // the smis animations off; full alpha switches them back on.
        start.cgStartup.alpha = 0.5f;
        start.OnUpdateBtnStartFade();
        Assert.Equal(0.5f, start.smis[0].color.a);
        Assert.False(start.smisAni[0].enabled);
        start.cgStartup.alpha = 1;
        start.OnUpdateBtnStartFade();
        Assert.True(start.smisAni[0].enabled);

        // A FEI_XIANG animation event spawns a bubble effect as a child of the start screen.
        start.GetComponentInChildren<OnAniEventDispatch>().DispatchAniEvent(OnAniEventDispatch.ANI_EVENT_TYPE.FEI_XIANG);
        Assert.True(start.transform.Find("fxXiangBubble(Clone)").gameObject.activeSelf);

        // Starting opens the level map, the top bar and UIShouXing, asks for a banner ad, removes
        // the bubble and hides the smoke, which is then not restarted over the next 13 seconds.
        Scene.Tap("UIStart/bgTop/BtnStart");
        Player.Step();
        Assert.True(Scene.UI<UILevelMap>(UIType.UILevelMap).IsOpen);
        Assert.True(Scene.UI<UITopBar>(UIType.UITopBar).IsOpen);
        Assert.True(UIManager.GetUI(UIType.UIShouXing).IsOpen);
        Assert.Contains("ShowBannerAd", Player.androidCalls);
        Assert.Null(start.transform.Find("fxXiangBubble(Clone)"));
        Assert.False(start.fxPaoSmoke.activeSelf);
        Player.Run(13, 0.5f);
        Assert.Equal(2, smoke.count);
    }

    static Transform Item(UILevelMap map, int chapter, int number)
    {
        // Level items are numbered from 1 within each chapter's grid.
        return map.TsGrid[chapter].Find("GridLevel/LevelItem (" + number + ")");
    }

    static UILevelMap OpenLevelMap(object parameter = null)
    {
        Scene.Boot().OnUIStart();
        // The parameter is passed to the map as it opens, and half a second of frames runs before
        // the map is returned.
        var map = (UILevelMap)UIManager.OpenUI(UIType.UILevelMap, CanvasType.Normal, parameter);
        Player.Run(0.5f, 0.1f);
        return map;
    }

    [Fact]
    public void LevelMapDrawsStarsLocksAndFocusFromProgress()
    {
        // Thirteen levels are done, level 0 with 3 stars and the rest with 1, so index 13 is the
        // next level to play.
        for (int i = 0; i <= 12; i++) UserInfo.SaveLevelStar(i, 0, i == 0 ? 3 : 1);
        var map = OpenLevelMap();
        // Three stars show StarSourceSprite[2].
        Assert.Same(map.StarSourceSprite[2], Item(map, 0, 1).Find("Image").GetComponent<Image>().sprite);
        // Item 1 of chapter 1 is labelled 13, so each chapter holds 12 levels.
        Assert.Equal("13", Item(map, 1, 1).Find("TextLevelItem").GetComponent<Text>().text);
        // Item 2 of chapter 1 is the next level: it is open, has no star image and carries the
        // focus effect, while item 3 is locked.
        Assert.True(Item(map, 1, 2).GetComponent<Button>().interactable);
        Assert.False(Item(map, 1, 2).Find("Image").gameObject.activeSelf);
        Assert.False(Item(map, 1, 3).GetComponent<Button>().interactable);
        Assert.True(Item(map, 1, 3).Find("ImageLock").gameObject.activeSelf);
        Assert.Same(Item(map, 1, 2), map.FxLevelGridFocus.transform.parent);
        // Chapter 1's lock mask is off because it has an open level; chapter 2's mask is on.
        Assert.False(map.TsGrid[1].Find("ImageLockMask").gameObject.activeSelf);
        Assert.True(map.TsGrid[2].Find("ImageLockMask").gameObject.activeSelf);

    }

    [Fact]
    public void LevelMapPagesChaptersWithArrowsDotsAndTheLanguage()
    {
        // Twelve levels are done, so the map opens on chapter index 1, shown as "Chapter 2".
        for (int i = 0; i < 12; i++) UserInfo.SaveLevelStar(i, 0, 1);
        var map = OpenLevelMap();
        Assert.True(map.TsChapterPageDots[1].isOn);
        Assert.Equal("Chapter 2", map.TextChapter.text);
        Scene.Tap("UILevelMap/BtnChapterRight");
        // Each tap turns one page, and a second of frames runs before the checks.
        Player.Run(1, 0.1f);
        Assert.True(map.TsChapterPageDots[2].isOn);
        Scene.Tap("UILevelMap/BtnChapterRight");
        Player.Run(1, 0.1f);
        // Chapter 4 is the last page, so its right arrow is hidden.
        Assert.False(map.TsChapterRight.gameObject.activeSelf);
        Assert.Equal("Chapter 4", map.TextChapter.text);
        // Changing the language rewrites the chapter title at once, without reopening the map.
        Localization.Instance.CurrentLanguage = SystemLanguage.ChineseSimplified;
        Assert.Equal("章节 4", map.TextChapter.text);
        // Three pages to the left reach chapter 1, where the left arrow is hidden.
        for (int i = 0; i < 3; i++)
        {
            Scene.Tap("UILevelMap/BtnChapterLeft");
            Player.Run(1, 0.1f);
        }
        Assert.False(map.TsChapterLeft.gameObject.activeSelf);
        Assert.True(map.TsChapterPageDots[0].isOn);
    }

    [Fact]
    public void LevelMapChangesModeAfterTheRewindAndRewardsTheLastLevelOnce()
    {
        var map = OpenLevelMap();
        // Extra mode switches the grid sprites to LevelGridSprite[1], shows the second chapter tip
        // and turns on the start screen's background effect.
        Scene.Tap("UILevelMap/BtnModeExtra");
        Assert.Same(map.LevelGridSprite[1], Item(map, 0, 1).GetComponent<Image>().sprite);
        Assert.True(map.TextChapterTips[1].gameObject.activeSelf);
        Assert.False(map.TextChapterTips[0].gameObject.activeSelf);
        Assert.True(Scene.UI<UIStart>(UIType.UIStart).bgFx.activeSelf);

        Scene.Tap("UILevelMap/BtnModeNormal");
        for (int i = 0; i < 48; i++) UserInfo.SaveLevelStar(i, 0, 2);
        // All 48 levels are done and a passing result for level 47, the last, is given: the map
        // turns to chapter index 3, opens the reward and marks every level as passed.
        UIManager.OpenUI(UIType.UILevelMap, CanvasType.Normal, new GameResult(47, true));
        Player.Run(2, 0.1f);
        Assert.True(map.TsChapterPageDots[3].isOn);
        Assert.True(UIManager.GetUI(UIType.UIReward).IsOpen);
        Assert.True(UserInfo.IsHasedPassedAllLevels());
        UIManager.CloseUI(UIType.UIReward);
        // The same result a second time must not reopen the reward, so it is given only once.
        UIManager.OpenUI(UIType.UILevelMap, CanvasType.Normal, new GameResult(47, true));
        Assert.False(UIManager.GetUI(UIType.UIReward).IsOpen);
    }

    [Fact]
    public void GuidePlaysAStepListThroughThenOffersTabsLockedByProgress()
    {
        Scene.Boot();
        // Given a step list, the guide runs those steps in order with its row of tabs hidden.
        var guide = (UIGuide)UIManager.OpenUI(UIType.UIGuide, CanvasType.UIPopup, new UIGuide.GuideData(new[] { 1, 2, 3 }));
        Assert.Equal(DataManager.GetText("GuideTitle_1"), guide.TextTitle.text);
        Assert.False(guide.ObjToggles.activeSelf);
        // The video starts playing after one frame.
        Player.Step();
        Assert.True(guide.Vp.isPlaying);
        for (int step = 2; step <= 3; step++)
        {
            Scene.Tap("UIGuide/Panel/BtnNext");
            // Each Next is followed by 1.1 s of frames before the step's text is read.
            Player.Run(1.1f, 0.1f);
            Assert.Equal(DataManager.GetText("GuideDes_" + step), guide.TextDes.text);
        }
        // Next on the last step closes the guide and deactivates its object.
        Scene.Tap("UIGuide/Panel/BtnNext");
        Player.Run(0.5f, 0.1f);
        Assert.False(guide.IsOpen);
        Assert.False(guide.gameObject.activeSelf);

        // Taken before reopening; the reopened guide uses these same objects.
        var tab = guide.ObjToggles.transform.Find("Toggle_3");
        // Opened with no data, the guide shows tabs: Toggle_1 is on, the title is hidden, Toggle_3
        // is locked behind its mask and Toggle_0 is not interactable.
        UIManager.OpenUI(UIType.UIGuide, CanvasType.UIPopup);
        Assert.True(guide.ObjToggles.transform.Find("Toggle_1").GetComponent<Toggle>().isOn);
        Assert.False(guide.TextTitle.gameObject.activeSelf);
        Assert.False(tab.GetComponent<Toggle>().interactable);
        Assert.True(tab.Find("ImageMask").gameObject.activeSelf);
        Assert.False(guide.ObjToggles.transform.Find("Toggle_0").GetComponent<Toggle>().interactable);

        // Saving stars for every level below guide 3's level id unlocks its tab the next time the
        // guide opens.
        int guideLevel = DataManager.GetGuideData(3).levelData.LevelId;
        for (int i = 0; i < guideLevel; i++) UserInfo.SaveLevelStar(i, 0, 1);
        Scene.Tap("UIGuide/Panel/BtnClose");
        UIManager.OpenUI(UIType.UIGuide, CanvasType.UIPopup);
        Assert.True(tab.GetComponent<Toggle>().interactable);
        Assert.False(tab.Find("ImageMask").gameObject.activeSelf);
        Scene.Tap("UIGuide/Panel/Toggles/Toggle_3");
        Assert.Equal(DataManager.GetText("GuideDes_3"), guide.TextDes.text);
    }

    [Fact]
    public void TopBarHidesShopAndExitOnAndroidAndShowsBattleButtons()
    {
        Scene.Boot();
        Player.platform = RuntimePlatform.Android;
        var bar = (UITopBar)UIManager.OpenUI(UIType.UITopBar, CanvasType.Normal);
        Player.Step();
        // On Android the shop and exit buttons are hidden after one frame.
        Assert.False(bar.objBtnShop.activeSelf);
        Assert.False(bar.aniBtnExit.gameObject.activeSelf);
        // In battle both retry and exit are shown; out of battle retry is hidden.
        bar.ShowBtnInBattle(true);
        Assert.True(bar.objBtnRetry.activeSelf && bar.aniBtnExit.gameObject.activeSelf);
        bar.ShowBtnInBattle(false);
        Assert.False(bar.objBtnRetry.activeSelf);
        Scene.Tap("UITopBar/BtnGuide");
        Assert.True(UIManager.GetUI(UIType.UIHintAtHomePage).IsOpen);
        Scene.Tap("UITopBar/BtnRemoveAds");
        Assert.True(UIManager.GetUI(UIType.UIShop).IsOpen);
    }

    static string Confirm()
    {
        return Scene.UI<UIMessageBox>(UIType.UIConfirm).text.text;
    }

    [Fact]
    public void GameLoggerShowsMessagesAndSyncMessagesOnlyWhileSyncing()
    {
        Scene.Boot();
        GameLogger.Instance.OnPurchaseFailed("no money");
        // A failed purchase shows a fixed line, a newline and then the reason.
        Assert.Equal("The purchase failed.\nno money", Confirm());
        GameLogger.LogPurchaseErrorByProduct("gold");
        Assert.Equal("This product can't be bought: gold", Confirm());
        GameLogger.LogPurchaseError("PurchaseErrorNotInitialized");
        Assert.Equal("The store is not ready yet.", Confirm());
        GameLogger.Instance.OnTransactionsRestored(false);
        Assert.Equal("Nothing was restored.", Confirm());

        UIManager.OpenUI(UIType.UILoaddingSync, CanvasType.LayerMsg);
        // LogSync shows a message only while the sync loading screen is open, so after that screen
        // closes the box still holds "synced".
        GameLogger.LogSync("synced");
        Assert.Equal("synced", Confirm());
        UIManager.CloseUI(UIType.UILoaddingSync);
        GameLogger.LogSync("quiet");
        Assert.Equal("synced", Confirm());

        // The waiting screen opens and closes with the flag.
        GameLogger.Instance.OnShowWaitingProcess(true);
        Assert.True(UIManager.GetUI(UIType.UIWaiting).IsOpen);
        GameLogger.Instance.OnShowWaitingProcess(false);
        Assert.False(UIManager.GetUI(UIType.UIWaiting).IsOpen);
    }

    [Fact]
    public void GameDataHoldsPlayableLevelsOfBothModesGuidesAndTexts()
    {
        Scene.Boot();
        // For each mode and each of the 48 levels, the map code after its first three characters
        // is scanned; every character whose ToBaseNNumInt value is above 31 must name a unit, with
        // exactly one castle and at least one unit on side My.
        foreach (var mode in new[] { UILevelMap.ChapterMode.Normal, UILevelMap.ChapterMode.Extra })
            for (int i = 0; i < 48; i++)
            {
                string code = DataManager.GetLevelData(i, mode).MapCode;
                var units = code.Substring(3).Where(c => NDecimalSystem.ToBaseNNumInt(c.ToString()) > 31)
                    .Select(c => UnitManager.GetUnit(c.ToString())).ToList();
                Assert.DoesNotContain(null, units);
                Assert.Single(units, u => u.type == Unit.UNIT_TYPE.Castle);
                Assert.Contains(units, u => u.side == Unit.SIDE_TYPE.My);
            }
        // Only levels 0 to 47 exist, so 48 gives null.
        Assert.Null(DataManager.GetLevelData(48, UILevelMap.ChapterMode.Normal));
        Assert.Equal(UILevelMap.ChapterMode.Normal, DataManager.GetGuideData(1).mode);
        Assert.Equal("1", DataManager.GetGuideData(1).levelData.GuideCode);
        Assert.Equal("Chapter", DataManager.GetText("Chapter"));
        // An unknown text key gives an empty string, not an error.
        Assert.Equal("", DataManager.GetText("NoSuchText"));
        Localization.Instance.CurrentLanguage = SystemLanguage.ChineseSimplified;
        Assert.Equal("章节", DataManager.GetText("Chapter"));
        // None of the steps above may have logged an error.
        Assert.Empty(Player.errors);
    }

    [Fact]
    public void AdsReachTheAndroidBridgeOnTriggersFocusAndIdleUntilRemoveAdsIsBought()
    {
        Scene.Boot();
        // Booting asks only for the splash ad.
        Assert.Equal(new[] { "ShowSplashAd" }, Player.androidCalls);
        Assert.False(AdsManager.AddAndCheckTrigger(3));
        Assert.False(AdsManager.AddAndCheckTrigger(5, true));
        Assert.True(AdsManager.AddAndCheckTrigger(0));
        Assert.False(AdsManager.AddAndCheckTrigger(4));
        Assert.True(AdsManager.AddAndCheckTrigger(1));
        AdsManager.PlayBannerAds();
        AdsManager.PlayLevelAds();
        AdsManager.PlayGuideAds();
        // Each Play call makes one bridge call: a banner, interstitial 2 for a level, and a video
        // for the guide.
        Assert.Equal(new[] { "ShowSplashAd", "ShowBannerAd", "ShowInterstitialAd2", "ShowVideoAd" }, Player.androidCalls);

        Player.Run(4);
        Player.androidCalls.Clear();
        // Two focus gains after 4 s give one ShowInterstitialAd1, not two.
        Player.SetFocus(true);
        Player.SetFocus(true);
        Assert.Equal(new[] { "ShowInterstitialAd1" }, Player.androidCalls);

        Player.androidCalls.Clear();
        // A click every 5 s for 40 s keeps the idle ad away; then 31 s without input brings
        // ShowInterstitialAd3.
        for (int i = 0; i < 8; i++)
        {
            Player.ClickMouse(0);
            Player.Run(5);
        }
        Assert.Empty(Player.androidCalls);
        Player.Run(31);
        Assert.Equal(new[] { "ShowInterstitialAd3" }, Player.androidCalls);

        // Once remove-ads is bought, no call reaches the bridge and triggers report false.
        UserInfo.DoBuyedRemoveAds(true);
        Player.androidCalls.Clear();
        AdsManager.PlayStartupAds();
        AdsManager.PlayBannerAds();
        AdsManager.PlayScreenIdleAds();
        Player.Run(4);
        Player.SetFocus(true);
        Assert.False(AdsManager.AddAndCheckTrigger(100));
        Assert.Empty(Player.androidCalls);
    }

    [Fact]
    public void UnitSoundAndDieEventsComeThroughTheAnimatorsDispatcher()
    {
        Scene.Boot();
        // Unit prefab "O" is instantiated and given one frame before its animator's dispatcher is
        // used.
        var che = Object.Instantiate(UnitManager.GetPrefab("O")).GetComponent<Unit>();
        Player.Step();
        var dispatch = che.animator.GetComponent<OnAniEventDispatch>();
        var audio = che.GetComponent<AudioSource>();
        // The wheel sound sets clip Unit_Wheel, looping and playing; the attack-cast sound
        // replaces it without looping; the stop event stops and disables the source.
        dispatch.DispatchAniEvent(OnAniEventDispatch.ANI_EVENT_TYPE.ANI_EVENT_SOUND_WHEEL);
        Assert.Equal("Unit_Wheel", audio.clip.name);
        Assert.True(audio.loop && audio.isPlaying && audio.enabled);
        dispatch.DispatchAniEvent(OnAniEventDispatch.ANI_EVENT_TYPE.ANI_EVENT_SOUND_SHI_ATTACK_CAST);
        Assert.Equal("Unit_Shi_Attack_Cast", audio.clip.name);
        Assert.False(audio.loop);
        dispatch.DispatchAniEvent(OnAniEventDispatch.ANI_EVENT_TYPE.ANI_EVENT_SOUND_STOP);
        Assert.False(audio.isPlaying || audio.enabled);
        // The die event destroys the unit, and after a frame it compares equal to null.
        dispatch.DispatchAniEvent(OnAniEventDispatch.ANI_EVENT_TYPE.ANI_EVENT_DIE);
        Player.Step();
        Assert.True(che == null);
    }

    [Fact]
    public void UIManagerReusesScreensClosesPopupsAndReportsAMissingPrefab()
    {
        var settings = UIManager.OpenUI(UIType.UIReward, CanvasType.UIPopup);
        // Opening a screen that is already open returns the same instance.
        Assert.Same(settings, UIManager.OpenUI(UIType.UIReward, CanvasType.UIPopup));
        var bar = UIManager.OpenUI(UIType.UITopBar, CanvasType.Normal);
        // Popups are parented under the canvas named UIPopup.
        Assert.Equal("UIPopup", settings.transform.parent.name);
        // Closing all popups leaves a Normal screen open.
        UIManager.CloseAllPopupUI();
        Assert.False(settings.IsOpen);
        Assert.True(bar.IsOpen);
        // After DestroyUI, opening makes a new instance, and the old one is gone after a frame.
        UIManager.DestroyUI(UIType.UITopBar);
        Assert.NotSame(bar, UIManager.OpenUI(UIType.UITopBar, CanvasType.Normal));
        Player.Step();
        Assert.True(bar == null);

        Player.Reset();
        // An unknown type has no prefab, so OpenUI returns null and logs the type's number.
        Assert.Null(UIManager.OpenUI((UIType)(-1), CanvasType.UIPopup));
        Assert.Contains("UIManager OpenUI error:-1", Player.errors);
    }
}
