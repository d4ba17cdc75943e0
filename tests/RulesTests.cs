/*
 * Unit checks of the pieces the game rests on. They cover the base-64 digits of map codes, unit
 * ordering, board distance, timers, and saved level progress.
 */
using System.Collections.Generic;
using GalroLin;
using UnityEngine;
using Xunit;

public class RulesTests : EngineTest
{
    [Fact]
    public void MapCodeDigitsAreBase64AndUnitCodesSitAbove31()
    {
        Assert.Equal("0", NDecimalSystem.ToBaseNStringInt(0));
        Assert.Equal("v", NDecimalSystem.ToBaseNStringInt(31));
        Assert.Equal("_", NDecimalSystem.ToBaseNStringInt(63));
        // Digits run up to 63 ("_"), so 64 needs two digits.
        Assert.Equal("10", NDecimalSystem.ToBaseNStringInt(64));
        // Every 7th number below 200 survives a round trip.
        for (int n = 0; n < 200; n += 7)
            Assert.Equal(n, NDecimalSystem.ToBaseNNumInt(NDecimalSystem.ToBaseNStringInt(n)));
        var che = new GameObject().AddComponent<UnitChe>();
        che.side = Unit.SIDE_TYPE.Opposite;
        // An enemy Che's code is 50, above 31, so it cannot be mistaken for a gap digit.
        Assert.Equal(50, NDecimalSystem.ToBaseNNumInt(UnitManager.GetCode(che)));
    }

    [Fact]
    public void UnitsOrderByTypeAndSameTypesAreEqual()
    {
        var bing = new GameObject().AddComponent<UnitBing>();
        var che = new GameObject().AddComponent<UnitChe>();
        Assert.Equal(0, bing.CompareTo(bing));
        Assert.Equal(0, bing.CompareTo(new GameObject().AddComponent<UnitBing>()));
        // Comparison is antisymmetric across types.
        Assert.Equal(-che.CompareTo(bing), bing.CompareTo(che));
    }

    [Fact]
    public void DistanceCountsADiagonalStepAsOne()
    {
        // dx is 1 and dy is 2, so the larger of the two gives 2.
        Assert.Equal(2f, Int2.Distance(new Int2(4, 4), new Int2(5, 6)));
        Assert.Equal(3f, Int2.Distance(new Int2(0, 3), new Int2(0, 0)));
        Assert.Equal("(1, 2)", new Int2(1, 2).ToString());
    }

    [Fact]
    public void TimersTickOnTimeRepeatAndClear()
    {
        var ticks = new List<string>();
        TimerManager.SetTimeout(0.25f, () => ticks.Add("once"));
        var interval = TimerManager.SetInterval(0.1f, 3, 200, false, () => ticks.Add("end"), () => ticks.Add("tick"));
        // The count -1 never ends. With true, the timer ticks once at once, as the first assert
        // shows.
        var forever = TimerManager.SetInterval(0, -1, 100, true, () => ticks.Add("cleared"), () => ticks.Add("f"));
        Assert.Equal(new[] { "f" }, ticks);
        ticks.Clear();
        Player.Run(0.6f, 0.05f);
        Assert.Equal(3, ticks.FindAll(t => t == "tick").Count);
        Assert.Single(ticks.FindAll(t => t == "once"));
        Assert.Equal("end", ticks.FindLast(t => t != "f" && t != "tick" && t != "once"));
        int count = ticks.Count;
        // Clearing with true runs the end callback one last time, and the timer adds nothing after
        // that.
        TimerManager.ClearTimer(forever.id, true);
        Player.Run(1, 0.05f);
        Assert.Equal(count + 1, ticks.Count);
        Assert.Equal("cleared", ticks[count]);
    }

    [Fact]
    public void ProgressKeepsTheBestStarsAndTheFocusStopsAtTheLastLevel()
    {
        UserInfo.SaveLevelStar(0, 1, 2);
        // A lower result never overwrites a higher one.
        UserInfo.SaveLevelStar(0, 1, 1);
        Assert.Equal(2, UserInfo.GetLevelStar(0, 1));
        Assert.Equal(0, UserInfo.GetLevelStar(0, 0));
        Assert.Equal(1, UserInfo.GetModeFocusLevel(1));
        // The sync string fills mode 0 with 3 stars. Level 1 of mode 1 keeps its 2, because sync
        // does not lower it either.
        UserInfo.OnSyncLevelInfo(new string('3', 48) + "1");
        Assert.Equal(2, UserInfo.GetLevelStar(0, 1));
        Assert.Equal(3, UserInfo.GetLevelStar(47, 0));
        // The focus stops at 47, the last level, and does not move past it.
        Assert.Equal(47, UserInfo.GetModeFocusLevel(0));
        // 48 levels at 3 stars each plus the 2 stars kept in mode 1 gives 146.
        Assert.Equal(48 * 3 + 2, UserInfo.GetAllStarCount());
        // Reset leaves the saved progress in place.
        Player.Reset();
        Assert.Equal(2, UserInfo.GetLevelStar(0, 1));
    }
}
