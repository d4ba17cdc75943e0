/*
 * Slides along its row and column. Each of four rays, in the order up, left, right, down, is
 * walked square by square until the first occupied square. GetMoveRange collects the empty squares
 * plus that blocker if it is an enemy. HasTarget runs the same rays in attack mode, which keeps
 * only enemy blockers, and targets the first one found.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GalroLin;

public class UnitChe : Unit
{
    public UnitChe() : base() {
        this.type = UNIT_TYPE.Che;
    }

    public override List<Int2> GetMoveRange() {
        List<Int2> nRange = new List<Int2> ();

        bool hasUnit = false;

        // up
        for (int y = PosY - 1; y >= 0; --y) {
            int x = PosX;
            CheckPos (x, y, ref nRange, ref hasUnit);
            if (hasUnit) {
                break;
            }
        }

        // left
        hasUnit = false;
        for (int x = PosX - 1; x >= 0; --x) {
            int y = PosY;
            CheckPos (x, y, ref nRange, ref hasUnit);
            if (hasUnit) {
                break;
            }
        }

        // right
        hasUnit = false;
        for (int x = PosX + 1; x < Game.MAP_X_MAX; ++x) {
            int y = PosY;
            CheckPos (x, y, ref nRange, ref hasUnit);
            if (hasUnit) {
                break;
            }
        }

        // down
        hasUnit = false;
        for (int y = PosY + 1; y < Game.MAP_Y_MAX; ++y) {
            int x = PosX;
            CheckPos (x, y, ref nRange, ref hasUnit);
            if (hasUnit) {
                break;
            }
        }

        return nRange;
    }

    /// <summary>
    /// Sets isBreak on any occupied square so the caller ends that ray, and adds the square only
    /// when its side shares no bit with ours. With isCheckAttack set, empty squares are skipped, so
    /// only enemy blockers are collected.
    /// </summary>
    void CheckPos(int x, int y, ref List<Int2> range, ref bool isBreak, bool isCheckAttack = false) {
        var unit = Game.GetPosUnit (x, y, SIDE_TYPE.All);
        if (unit != null) {
            if ((unit.side & side) == 0) {
                range.Add (new Int2 (x, y));
            }
            isBreak = true;
        } else if (!isCheckAttack) {
            range.Add(new Int2(x, y));
        }
    }

    public override bool HasTarget() {
        bool result = false;
        List<Int2> nRange = new List<Int2> ();

        bool hasUnit = false;

        // up
        for (int y = PosY - 1; y >= 0; --y) {
            int x = PosX;
            CheckPos (x, y, ref nRange, ref hasUnit, true);
            if (hasUnit) {
                break;
            }
        }

        // left
        hasUnit = false;
        for (int x = PosX - 1; x >= 0; --x) {
            int y = PosY;
            CheckPos (x, y, ref nRange, ref hasUnit, true);
            if (hasUnit) {
                break;
            }
        }

        // right
        hasUnit = false;
        for (int x = PosX + 1; x < Game.MAP_X_MAX; ++x) {
            int y = PosY;
            CheckPos (x, y, ref nRange, ref hasUnit, true);
            if (hasUnit) {
                break;
            }
        }

        // down
        hasUnit = false;
        for (int y = PosY + 1; y < Game.MAP_Y_MAX; ++y) {
            int x = PosX;
            CheckPos (x, y, ref nRange, ref hasUnit, true);
            if (hasUnit) {
                break;
            }
        }

        // nRange holds only enemy blockers, so its first entry, from the earliest ray that hit,
        // becomes the target; for example, enemies blocking both the left and down rays yield the
        // left one. The unit is fetched again through the My side filter, and a miss is logged
        // without setting a target.
        if (nRange.Count > 0) {
            var unit = Game.GetPosUnit (nRange [0].x, nRange [0].y, SIDE_TYPE.My);
            if (unit != null) {
                TargetFinded = unit;
                result = true;
            }else {
                Debug.LogError("UnitChe HasTarget error: range pos unit empty:" + nRange[0]);
            }
        }

        return result;
    }
}
