// PLACEHOLDER (issue 4): compile-only, every member throws.
using System;
using UnityEngine;

public class Game
{
    public static readonly int MAP_X_MAX = 8;
    public static readonly int MAP_Y_MAX = 10;
    public static float[] MAP_POS_X = new float[8];
    public static float[] MAP_POS_Y = new float[10];
    public static float[] MAP_FIREWORK_LIFETIME_Y = new float[10];
    public int CurLevel { get { throw new NotImplementedException(); } }
    public int CurStep { get { throw new NotImplementedException(); } }
    public Game(int level, UILevelMap.ChapterMode mode) { throw new NotImplementedException(); }
    public Game(int level, UILevelMap.ChapterMode mode, string mapCode) { throw new NotImplementedException(); }
    public static Game Instance() { return null; }
    public void Destroy() { throw new NotImplementedException(); }
    public int GetResultStar() { throw new NotImplementedException(); }
    public void OnCastleTaken() { throw new NotImplementedException(); }
    public void SetPosUnitInMapEditor(int x, int y, string code) { throw new NotImplementedException(); }
    public static void ChangeUnitPos(Unit unit, int fromX, int fromY, int toX, int toY) { throw new NotImplementedException(); }
    public static bool CheckPosValid(int x, int y) { throw new NotImplementedException(); }
    public static Unit GetPosUnit(int x, int y, Unit.SIDE_TYPE side) { throw new NotImplementedException(); }
    public static void OnSelect(Unit unit) { throw new NotImplementedException(); }
    public static GameObject GetFireworkTarget() { throw new NotImplementedException(); }
}
