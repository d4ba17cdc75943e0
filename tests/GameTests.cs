/*
 * Drives whole levels through the scene's own UI and checks the board, step count, popups and
 * saved stars. At reads whichever piece stands on a square. Move taps a source and a target grid
 * cell and then runs the game clock so the move can play out. Range and Squares turn move ranges
 * and expected squares into sets, so they compare without regard to order. Play and Code start a
 * game from a map code built from a list of pieces. Each test boots Main before it creates a Game.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FYUI;
using GalroLin;
using UnityEngine;
using Xunit;

public class GameTests : EngineTest
{
    // Level 0: castle (2,1), My Bing (2,3), enemy Che (6,5); limits 2 stars 4, 3 stars 2.
    // Level 1: castle (5,0), enemy Che (1,1), My Che (6,5).
    static Unit At(int x, int y)
    {
        // Both sides are searched; an empty square gives null, which the tests use to check that a
        // square was vacated.
        return Game.GetPosUnit(x, y, Unit.SIDE_TYPE.All);
    }

    static void Move(int fromX, int fromY, int toX, int toY, float seconds = 1)
    {
        // Grid cells are numbered row by row: y times MAP_X_MAX plus x.
        Scene.Tap("UIGame/Grids/" + (fromY * Game.MAP_X_MAX + fromX));
        // The first tap selects the piece and the second names its target; a target the piece
        // cannot reach leaves the step count unchanged.
        Scene.Tap("UIGame/Grids/" + (toY * Game.MAP_X_MAX + toX));
        // Game time runs in 0.05-second frames. The default of one second covers a plain move, and
        // tests with captures or shots pass a longer time.
        Player.Run(seconds, 0.05f);
    }

    static HashSet<Int2> Range(int x, int y)
    {
        return new HashSet<Int2>(At(x, y).GetMoveRange());
    }

    static HashSet<Int2> Squares(params int[] xy)
    {
        // The arguments are read as (x, y) pairs, and an odd trailing value is dropped by the
        // integer division. For example, Squares(1, 0, 0, 1) gives {(1,0), (0,1)}.
        return new HashSet<Int2>(Enumerable.Range(0, xy.Length / 2).Select(i => new Int2(xy[2 * i], xy[2 * i + 1])));
    }

    static Game Play(string code)
    {
        Scene.Boot();
        // Level -2 with a code is the same level the editor's Test button reaches, as the editor
        // test asserts.
        var game = new Game(-2, UILevelMap.ChapterMode.Normal, code);
        // One frame lets the game lay out the board before any square is read.
        Player.Step();
        return game;
    }

    [Fact]
    public void LevelFromTheMapIsWonWithStarsSavedAndShown()
    {
        Scene.Boot().OnUIStart();
        Scene.Tap("UIStart/bgTop/BtnStart");
        var map = Scene.UI<UILevelMap>(UIType.UILevelMap);
        Player.Step();
        // Item "(1)" in the first grid opens level 0.
        Scene.Tap("UILevelMap/PanelLevel/Grid0/GridLevel/LevelItem (1)");
        Player.Step();
        Assert.Equal(0, Game.Instance().CurLevel);
        Assert.True(UIManager.GetUI(UIType.UIGuide).IsOpen);
        // textStar2 shows level 0's two-star limit of 4.
        Assert.Equal("4", Scene.UI<UIGame>(UIType.UIGame).textStar2.text);

        Move(2, 3, 2, 2);
        Assert.Equal(Unit.UNIT_TYPE.Bing, At(2, 2).type);
        Assert.Null(At(2, 3));
        var castle = (UnitCastle)At(2, 1);
        // Taking the castle on the second step wins the level.
        Move(2, 2, 2, 1);
        Assert.True(castle.animator.GetBool("flagToRed"));
        var fireworks = castle.GetComponentInChildren<ParticleSystem>();
        Assert.True(fireworks.gameObject.activeSelf);
        Assert.Equal(Game.MAP_FIREWORK_LIFETIME_Y[1], fireworks.main.startLifetime);
        // The stars are saved as soon as the castle falls. Two steps is within the three-star
        // limit of 2, so the level earns 3.
        Assert.Equal(3, UserInfo.GetLevelStar(0, 0));
        // The win popup is delayed; it only appears after the two seconds run below.
        Assert.Null(UIManager.GetUI(UIType.UIWin));
        Player.Run(2);
        var win = Scene.UI<UIWin>(UIType.UIWin);
        Assert.Equal("2", win.step.text);
        Assert.Equal("3", win.star.text);
        Assert.True(win.titleStars[2].gameObject.activeSelf);

        Scene.Tap("UIWin/BtnNextLevel");
        Player.Step();
        Assert.Equal(1, Game.Instance().CurLevel);
        Assert.False(win.IsOpen);
        // Restart keeps the level that Next Level moved to.
        Scene.Tap("UIGame/BtnRestart");
        Player.Step();
        Assert.Equal(1, Game.Instance().CurLevel);
        Scene.Tap("UITopBar/BtnExit");
        Player.Step();
        Assert.Null(Game.Instance());
        Assert.True(map.IsOpen);
        // The level-0 item now shows its Image, because the win was saved.
        Assert.True(map.TsGrid[0].Find("GridLevel/LevelItem (1)/Image").gameObject.activeSelf);
    }

    [Fact]
    public void LosingTheLastPieceOpensTheLosePopupWithRestartReturnAndHint()
    {
        Scene.Boot();
        new Game(1, UILevelMap.ChapterMode.Normal);
        Player.Step();
        var che = At(6, 5);
        // Once the player's Che moves to (1,5), the enemy Che at (1,1) can take it, and no piece
        // of the player's side remains.
        Move(6, 5, 1, 5, 2);
        // A destroyed Unity object compares equal to null, while the C# reference can still read
        // IsDying.
        Assert.True(che.IsDying && che == null);
        Assert.Equal(Unit.SIDE_TYPE.Opposite, At(1, 5).side);
        var lose = Scene.UI<UILose>(UIType.UILose);
        Assert.True(lose.IsOpen);

        Scene.Tap("UILose/BtnGuide");
        var guide = Scene.UI<UIGuide>(UIType.UIGuide);
        Player.Step();
        Assert.Same(Resources.Load<UnityEngine.Video.VideoClip>("LevelMovie/levelVideo_2"), guide.Vp.clip);
        Assert.False(guide.Vp.isPlaying);
        Assert.True(guide.BtnLevelClearance.interactable);
        // Tapping the clearance button plays the video, unlocks the hint for level 1 and asks the
        // Android side for a video ad.
        Scene.Tap("UIGuide/Panel/BtnLevelClearance");
        Assert.True(guide.Vp.isPlaying);
        Assert.True(UserInfo.CheckLevelHint(1));
        Assert.Equal("Hint unlocked", guide.TextLevelClearance.text);
        Assert.Contains("ShowVideoAd", Player.androidCalls);

        Scene.Tap("UILose/BtnRestart");
        Player.Step();
        // Restart rebuilds the board, so the Che is back and the step count is zero.
        Assert.Equal(Unit.SIDE_TYPE.My, At(6, 5).side);
        Assert.Equal(0, Game.Instance().CurStep);
        Scene.Tap("UIGame/BtnReturn");
        Player.Step();
        Assert.Null(Game.Instance());
        Assert.True(UIManager.GetUI(UIType.UILevelMap).IsOpen);
    }

    // A map code of pieces given as x, y and the unit's code digit.
    static string Code(params (int x, int y, char unit)[] units)
    {
        // After a leading 0, the two digits set the two-star and three-star limits, both to 9
        // here. The editor test below shows this digit order.
        string code = "099";
        int last = 0;
        // Squares are numbered y*8+x. For example, Code((2,1,'_'), (2,3,'w'), (6,5,'O')) gives
        // "099a_fwjO". The gap of 10 encodes as "a" and puts '_' at square 10. The gap 15 gives
        // "f", placing 'w' at 26. The gap 19 gives "j", placing 'O' at 46.
        foreach (var u in units.OrderBy(u => u.y * 8 + u.x))
        {
            int gap = u.y * 8 + u.x - last;
            // A gap digit is capped at 31 ("v"), because unit codes sit above 31. Longer gaps are
            // written as repeated "v"s followed by the rest.
            for (; gap > 31; gap -= 31) code += "v";
            // Adjacent pieces have a gap of 0, which writes no digit.
            code += (gap > 0 ? NDecimalSystem.ToBaseNStringInt(gap) : "") + u.unit;
            // last points just past this piece, so the next gap counts only the empty squares
            // between the two pieces.
            last = u.y * 8 + u.x + 1;
        }
        return code;
    }

    [Fact]
    public void PiecesMoveWithinTheBoardAndStopAtPiecesAndEnemiesStrikeInRange()
    {
        var game = Play(Code((7, 0, '_'), (0, 0, 'w'), (3, 9, 'y'), (3, 6, 'B'), (6, 9, 'M'), (7, 9, 'z'), (1, 8, 'A'), (3, 2, 'O')));
        Assert.Equal(Squares(1, 0, 0, 1), Range(0, 0));
        // The range runs along the whole row but stops at (3,7), short of the player's own piece
        // at (3,6).
        Assert.Equal(Squares(3, 8, 3, 7, 2, 9, 1, 9, 0, 9, 4, 9, 5, 9, 6, 9), Range(3, 9));
        Assert.Equal(Squares(2, 5, 4, 5, 2, 7, 4, 7), Range(3, 6));
        Assert.Equal(Squares(5, 8, 6, 7), Range(7, 9));
        Assert.Equal(Squares(3, 6), Range(1, 8));
        var che = At(3, 2);
        // The enemy Che at (3,2) has already picked the piece at (3,6) as its target before any
        // move is made.
        Assert.True(che.HasTarget());
        Assert.Same(At(3, 6), che.TargetFinded);
        // The enemy's range runs down its column to include (3,6), the square it attacks.
        Assert.Equal(Squares(3, 1, 3, 0, 2, 2, 1, 2, 0, 2, 4, 2, 5, 2, 6, 2, 7, 2, 3, 3, 3, 4, 3, 5, 3, 6), Range(3, 2));

        Move(1, 8, 3, 6);
        Move(1, 8, 2, 7);
        // Neither pair of taps counts as a step.
        Assert.Equal(0, game.CurStep);
        var shi = At(3, 6);
        var ma = At(7, 9);
        // One player move lets the enemy pieces strike. The pieces at (7,9) and (3,6) die, the
        // attackers take their squares, and (3,2) is left empty.
        Move(0, 0, 1, 0, 2);
        Assert.Equal(1, game.CurStep);
        Assert.True(ma.IsDying && ma.animator.GetBool("die"));
        Assert.True(ma == null && shi == null);
        Assert.True(shi.IsDying);
        Assert.Equal(Unit.UNIT_TYPE.Bing, At(7, 9).type);
        Assert.Equal(Unit.UNIT_TYPE.Che, At(3, 6).type);
        Assert.Null(At(3, 2));
    }

    [Fact]
    public void PaoJumpsOneScreenToShootAndAnEnemyPaoShootsBack()
    {
        var game = Play(Code((7, 0, '_'), (0, 9, 'x'), (0, 6, 'w'), (0, 3, 'O'), (4, 9, 'N'), (4, 7, 'M'), (4, 5, 'B')));
        // The Pao slides up to (0,7), jumps the piece at (0,6) to reach the target at (0,3), and
        // slides along the row until it stops short of (4,9).
        Assert.Equal(Squares(0, 8, 0, 7, 0, 3, 1, 9, 2, 9, 3, 9), Range(0, 9));
        var pao = (UnitPao)At(0, 9);
        var che = At(0, 3);
        var shi = At(4, 5);
        // 0.6 seconds leaves the shot in flight, so the target is still alive.
        Move(0, 9, 0, 3, 0.6f);
        Assert.True(pao.Shoot.activeSelf);
        Assert.False(che.IsDying);
        Player.Run(3, 0.05f);
        Assert.True(che.IsDying);
        Assert.False(pao.Shoot.activeSelf);
        Assert.Same(pao, At(0, 3));
        // The positions are compared through ToString, at display precision rather than as exact
        // floats.
        Assert.Equal(new Vector3(Game.MAP_POS_X[0], Game.MAP_POS_Y[3]).ToString(), pao.transform.position.ToString());
        Assert.True(shi.IsDying);
        // The enemy Pao answers by taking the piece at (4,5).
        Assert.Equal(Unit.UNIT_TYPE.Pao, At(4, 5).type);
        Assert.Equal(Unit.SIDE_TYPE.My, At(0, 6).side);
        Assert.Equal(1, game.CurStep);
    }

    [Fact]
    public void MapEditorFillsTheBoardRecomputesTheCodeTestsAndShares()
    {
        Scene.Boot();
        // Level -1 with an empty code opens the map editor.
        new Game(-1, UILevelMap.ChapterMode.Normal, string.Empty);
        var editor = Scene.UI<UIMapEdit>(UIType.UIMapEdit);
        Player.Step();
        string toast() => Scene.UI<UIMessageBox>(UIType.UIToastBox).text.text;
        foreach (var bad in new[] { ("01", "This map code is not valid."), ("000w", "The map needs a castle."), ("000_", "The map needs at least one of your pieces.") })
        {
            // Type returns null once the text was delivered. The toast then explains why the code
            // was rejected.
            Assert.Null(Player.Type("UIMapEdit/InputCodeInput", bad.Item1));
            Assert.Equal(bad.Item2, toast());
        }
        // "042a_fwjO" is level 0's layout.
        Assert.Null(Player.Type("UIMapEdit/InputCodeInput", "042a_fwjO"));
        Player.Run(0.3f);
        Assert.Equal(Unit.UNIT_TYPE.Castle, At(2, 1).type);
        Assert.Equal("4", editor.inputStar2.text);
        // Raising the three-star limit to 6 lifts the two-star limit to 6 as well, and both digits
        // of the code change.
        Assert.Null(Player.Type("UIMapEdit/InputStar3", "6"));
        Assert.Equal("6", editor.inputStar2.text);
        Assert.Equal("066a_fwjO", editor.inputCode.text);
        At(2, 3).gameObject.SendMessage("OnMouseDown");
        // Touching a piece and a cell in the editor never counts as a step.
        editor.OnClickGrid(2 * 8 + 2);
        Assert.Equal(0, Game.Instance().CurStep);

        Scene.Tap("UIMapEdit/BtnShare");
        Player.Step();
        var png = File.ReadAllBytes(Application.persistentDataPath + "/onMobileSavedScreen.png");
        // The first four bytes are the PNG file signature.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        Assert.Equal("066a_fwjO", editor.GetComponent<cn.sharesdk.unity3d.ShareSDK>().lastShared["text"]);

        Scene.Tap("UIMapEdit/BtnTest");
        Player.Run(0.3f);
        Assert.Equal(-2, Game.Instance().CurLevel);
        Move(2, 3, 2, 2);
        Assert.Equal(1, Game.Instance().CurStep);
        Scene.Tap("UIGame/BtnReturn");
        Player.Run(0.3f);
        // Return from a test game goes back to the editor. The code and the untouched board come
        // back with it, with the Bing at (2,3) again.
        Assert.Equal(-1, Game.Instance().CurLevel);
        Assert.Equal("066a_fwjO", Scene.UI<UIMapEdit>(UIType.UIMapEdit).inputCode.text);
        Assert.Equal(Unit.UNIT_TYPE.Bing, At(2, 3).type);
        Assert.Null(Player.Type("UIMapEdit/InputStar3", ""));
        // Clearing the three-star field writes 0 into the code.
        Assert.Equal("060a_fwjO", Scene.UI<UIMapEdit>(UIType.UIMapEdit).inputCode.text);
        Assert.Null(Player.Type("UIMapEdit/InputStar2", "x"));
        // Text that is not a number reads as 0, and the code follows it.
        Assert.Equal("0", Scene.UI<UIMapEdit>(UIType.UIMapEdit).inputStar2.text);
        Assert.Equal("000a_fwjO", Scene.UI<UIMapEdit>(UIType.UIMapEdit).inputCode.text);
        Assert.Empty(Player.errors);
    }

    [Fact]
    public void AMoveStartedWhenAMoveEndsSignalsItsOwnEnd()
    {
        // This code is level 0's layout, with the player's Bing at (2,3).
        Play("042a_fwjO");
        var bing = At(2, 3);
        bool chainedOver = false;
        // The callback replaces itself before it starts the second move. The second move's end
        // must therefore reach the new callback.
        bing.actionOverCall = () =>
        {
            bing.actionOverCall = () => chainedOver = true;
            bing.MoveToPos(3, 2);
        };
        bing.MoveToPos(2, 2);
        Player.Run(2, 0.05f);
        Assert.True(chainedOver);
        Assert.Same(bing, At(3, 2));
    }
}
