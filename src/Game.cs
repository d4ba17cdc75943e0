/*
 * Runs one board of the game. The constructor records the level, decodes the map code into pieces
 * under a new "Map" object and opens the game screen; for the editor (level -1) it opens only the
 * editor screen. The last Game constructed is the one that the static lookups and OnSelect use. A
 * turn is OnSelect, then OnClickPos, which starts the chosen piece's move. The end of that move
 * calls OnPlayerMoveOver, which has each enemy strike in turn through chained callbacks while
 * isBusy blocks taps, and then checks for a loss. OnCastleTaken ends the game as a win.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FYUI;
using GalroLin;

/// <summary>
/// One level being played, a test run of an editor map (level -2), or the map editor's board
/// (level -1). The board is 8 x 10; map codes number its squares 8 a row.
/// </summary>
public class Game
{
    public static readonly int MAP_X_MAX = 8;
    public static readonly int MAP_Y_MAX = 10;
    // Local positions of the columns and rows under the board's root object.
    public static readonly float[] MAP_POS_X = { -3.5f, -2.5f, -1.5f, -0.5f, 0.5f, 1.5f, 2.5f, 3.5f };
    /// <summary>
    /// Row 0 is the top row at 4.5, and each later row sits one unit lower.
    /// </summary>
    public static readonly float[] MAP_POS_Y = { 4.5f, 3.5f, 2.5f, 1.5f, 0.5f, -0.5f, -1.5f, -2.5f, -3.5f, -4.5f };
    // Fireworks lifetime for a castle on each row, so that they reach the target from any row.
    public static readonly float[] MAP_FIREWORK_LIFETIME_Y = { 0.6f, 0.7f, 0.8f, 0.9f, 1.0f, 1.1f, 1.2f, 1.3f, 1.4f, 1.5f };
    public static readonly string FIREWORK_TARGET = "YaoBanQi";
    static readonly float WIN_UI_DELAY = 2f;

    private static Game m_Instance;

    public int CurLevel { get; private set; }
    public UILevelMap.ChapterMode CurMode { get; private set; }
    public string MapCode { get; private set; }
    public int CurStep { get; private set; }
    public int Star2 { get; private set; }
    public int Star3 { get; private set; }
    public bool IsWin { get; private set; }

    private Transform root;
    /// <summary>
    /// Which unit stands on each square, indexed [x, y]; GetPosUnit reads it and ChangeUnitPos
    /// updates it as units move.
    /// </summary>
    private Unit[,] board = new Unit[MAP_X_MAX, MAP_Y_MAX];
    /// <summary>
    /// Units stay in this list after they die; AliveUnits skips destroyed (null) and dying ones.
    /// </summary>
    private List<Unit> units = new List<Unit>();
    private Unit selected;
    /// <summary>
    /// True from a player's move until the last enemy strike ends; taps and selections are ignored
    /// meanwhile.
    /// </summary>
    private bool isBusy;
    private bool isOver;

    public static Game Instance()
    {
        return m_Instance;
    }

    public Game(int level, UILevelMap.ChapterMode mode) : this(level, mode, DataManager.GetLevelData(level, mode).MapCode)
    {
    }

    public Game(int level, UILevelMap.ChapterMode mode, string mapCode)
    {
        // The newest game becomes the instance the static methods use, even before the old one is
        // destroyed.
        m_Instance = this;
        CurLevel = level;
        CurMode = mode;
        MapCode = mapCode;
        root = new GameObject("Map").transform;

        if (level == -1)
        {
            // The editor places the pieces itself.
            UIManager.OpenUI(UIType.UIMapEdit, CanvasType.Normal, mapCode);
            return;
        }

        // Decoded as UIMapEdit.RefreshMapCode does.
        Star2 = NDecimalSystem.ToBaseNNumInt(mapCode.Substring(1, 1));
        Star3 = NDecimalSystem.ToBaseNNumInt(mapCode.Substring(2, 1));
        // From character 3 on, a value up to 31 skips that many squares, and a larger one places
        // its piece at square key (x = key % 8, y = key / 8) and moves key on by one; "5" followed
        // by a piece character puts that piece at (5, 0) and leaves key at 6.
        int key = 0;
        foreach (char c in mapCode.Substring(3))
        {
            int n = NDecimalSystem.ToBaseNNumInt(c.ToString());
            if (n <= 31)
            {
                key += n;
            }
            else
            {
                AddUnit(key % MAP_X_MAX, key / MAP_X_MAX, c.ToString());
                ++key;
            }
        }
        UIManager.OpenUI(UIType.UIGame, CanvasType.Normal);

        // The guide opens only on a real level with no star saved yet; its code is a
        // comma-separated list of integers, and int.Parse throws on anything else.
        if (level >= 0 && UserInfo.GetLevelStar(level, (int)mode) == 0)
        {
            string guideCode = DataManager.GetLevelData(level, mode).GuideCode;
            if (!string.IsNullOrEmpty(guideCode))
            {
                int[] ids = guideCode.Split(',').Select(s => int.Parse(s)).ToArray();
                UIManager.OpenUI(UIType.UIGuide, CanvasType.UIPopup, new UIGuide.GuideData(ids));
            }
        }
    }

    private Unit AddUnit(int x, int y, string code)
    {
        // A code with no prefab places nothing, though the constructor still moves key past that
        // square.
        GameObject prefab = UnitManager.GetPrefab(code);
        if (prefab == null)
        {
            return null;
        }
        Unit unit = GameObject.Instantiate(prefab, root).GetComponent<Unit>();
        units.Add(unit);
        unit.InitPos(x, y);
        return unit;
    }

    public void Destroy()
    {
        // Clears the shared instance only if it is still this game, so destroying an old game does
        // not drop a newer one.
        if (m_Instance == this)
        {
            m_Instance = null;
        }
        GameObject.Destroy(root.gameObject);
    }

    public static bool CheckPosValid(int x, int y)
    {
        return x >= 0 && x < MAP_X_MAX && y >= 0 && y < MAP_Y_MAX;
    }

    /// <summary>
    /// The unit on the square whose side shares a bit with side: All finds any unit.
    /// </summary>
    public static Unit GetPosUnit(int x, int y, Unit.SIDE_TYPE side)
    {
        if (m_Instance == null || !CheckPosValid(x, y))
        {
            return null;
        }
        Unit unit = m_Instance.board[x, y];
        return unit != null && (unit.side & side) != 0 ? unit : null;
    }

    /// <summary>
    /// A unit arriving on a square takes it from the one that was struck there.
    /// </summary>
    public static void ChangeUnitPos(Unit unit, int fromX, int fromY, int toX, int toY)
    {
        if (m_Instance == null)
        {
            return;
        }
        // The from square is cleared only if it still holds this unit; the to square is
        // overwritten, which drops any unit struck there.
        if (m_Instance.board[fromX, fromY] == unit)
        {
            m_Instance.board[fromX, fromY] = null;
        }
        m_Instance.board[toX, toY] = unit;
    }

    public void SetPosUnitInMapEditor(int x, int y, string code)
    {
        Unit old = board[x, y];
        if (old != null)
        {
            board[x, y] = null;
            units.Remove(old);
            GameObject.Destroy(old.gameObject);
        }
        AddUnit(x, y, code);
    }

    public static GameObject GetFireworkTarget()
    {
        return GameObject.Find(FIREWORK_TARGET);
    }

    private IEnumerable<Unit> AliveUnits(Unit.SIDE_TYPE side)
    {
        return units.Where(u => u != null && !u.IsDying && u.side == side);
    }

    public static void OnSelect(Unit unit)
    {
        Game g = m_Instance;
        // Selection is refused in the editor, during a turn and after the game ends; a new
        // selection replaces the last one.
        if (g == null || g.CurLevel == -1 || g.isBusy || g.isOver)
        {
            return;
        }
        g.selected = unit;
    }

    /// <summary>
    /// The square tapped after a piece is picked: a move there if it is in the piece's range and
    /// not held by its own side, striking the enemy there.
    /// </summary>
    public void OnClickPos(int x, int y)
    {
        if (selected == null || isBusy || isOver || !selected.GetMoveRange().Contains(new Int2(x, y)))
        {
            return;
        }
        Unit target = board[x, y];
        if (target != null && (target.side & selected.side) != 0)
        {
            return;
        }
        // The selection is cleared and the step counted when the move starts; TargetFinded is the
        // enemy struck there, or null for an empty square.
        Unit mover = selected;
        selected = null;
        isBusy = true;
        mover.TargetFinded = target;
        mover.actionOverCall = OnPlayerMoveOver;
        mover.MoveToPos(x, y);
        ++CurStep;
    }

    private void OnPlayerMoveOver()
    {
        if (isOver)
        {
            return;
        }
        // Castles never strike; the list is taken once and sorted by Unit's own comparison, so
        // units that die during the turn are caught by EnemyTurn's IsDying check.
        List<Unit> enemies = AliveUnits(Unit.SIDE_TYPE.Opposite).Where(u => u.type != Unit.UNIT_TYPE.Castle).ToList();
        enemies.Sort();
        EnemyTurn(enemies, 0);
    }

    /// <summary>
    /// Each enemy that has a target strikes, one after another.
    /// </summary>
    private void EnemyTurn(List<Unit> enemies, int index)
    {
        for (; index < enemies.Count; ++index)
        {
            Unit enemy = enemies[index];
            if (enemy != null && !enemy.IsDying && enemy.HasTarget())
            {
                // The striker's end callback resumes the scan at the next index, so strikes play
                // one at a time.
                int next = index + 1;
                enemy.actionOverCall = () => EnemyTurn(enemies, next);
                enemy.MoveToPos(enemy.TargetFinded.PosX, enemy.TargetFinded.PosY);
                return;
            }
        }
        // Input reopens only once no enemy is left to strike; if no My unit is still alive, the
        // game is lost.
        isBusy = false;
        if (!AliveUnits(Unit.SIDE_TYPE.My).Any())
        {
            isOver = true;
            CountLevelAds();
            UIManager.OpenUI(UIType.UILose, CanvasType.UIPopup);
        }
    }

    public void OnCastleTaken()
    {
        isOver = true;
        IsWin = true;
        // Stars are saved only for real levels, not for editor test runs.
        if (CurLevel >= 0)
        {
            UserInfo.SaveLevelStar(CurLevel, (int)CurMode, GetResultStar());
        }
        CountLevelAds();
        // The popup is skipped if another game has taken over, or this one was destroyed, during
        // the delay.
        TimerManager.SetTimeout(WIN_UI_DELAY, () =>
        {
            if (m_Instance == this)
            {
                UIManager.OpenUI(UIType.UIWin, CanvasType.UIPopup);
            }
        });
    }

    private void CountLevelAds()
    {
        if (AdsManager.AddAndCheckTrigger(1))
        {
            AdsManager.PlayLevelAds();
        }
    }

    public int GetResultStar()
    {
        // With Star3 = 5 and Star2 = 8, 5 steps give 3 stars, 7 give 2 and 9 give 1.
        if (CurStep <= Star3)
        {
            return 3;
        }
        return CurStep <= Star2 ? 2 : 1;
    }
}
