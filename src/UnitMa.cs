/*
 * Jumps in an L shape to eight offsets of two squares on one axis and one on the other. MoveToPos
 * replaces the base straight tween with a two-point path through an intermediate square, so the
 * piece bends at its corner; completion still runs MoveOver.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using GalroLin;

public class UnitMa : Unit
{
    public UnitMa() : base() {
        this.type = UNIT_TYPE.Ma;
    }

    public override bool MoveToPos(int x, int y)
    {
        if (IsMoving) {
            return false;
        }
        SetRendererSortingOrder(Game.MAP_Y_MAX + 1);

        FowardToPos (x, y);

        // Both path points always get the 0.1 downward offset, whatever modelScale is.
        Vector3 targetPos = new Vector3 (Game.MAP_POS_X[x], Game.MAP_POS_Y[y] - 0.1f, 0);

        Int2 pathPos = GetPathPos (x, y);
        Vector3 pathTargetPos = new Vector3 (Game.MAP_POS_X[pathPos.x], Game.MAP_POS_Y[pathPos.y] - 0.1f, 0);

        IsMoving = true;

        if (this.animator != null) {
            this.animator.SetBool("isMoving", this.IsMoving);
        }

        // The duration covers both legs, start to waypoint and waypoint to target, multiplied by
        // speedPerGrid.
        float dis = Int2.Distance(new Int2(PosX, PosY), pathPos) + Int2.Distance(new Int2(x, y), pathPos);
        Vector3[] path = {pathTargetPos, targetPos};
        transform.DOPath (path, speedPerGrid * dis).SetEase(Ease.Linear).OnComplete(()=>{
            MoveOver();
        });
        SetPos (x, y, false);

        return true;
    }

    /// <summary>
    /// The waypoint is one step from the start along the axis that changes by 2: moving (3,4) to
    /// (4,6) gives |dy| = 2 and waypoint (3,5), while moving (3,4) to (5,5) gives (4,4). The
    /// integer division is exact because that axis always changes by 2.
    /// </summary>
    Int2 GetPathPos(int x, int y) {
        Int2 path = new Int2 ();
        if (Math.Abs (y - PosY) > 1) {
            path.y = (y + PosY) / 2;
            path.x = PosX;
        } else {
            path.x = (x + PosX) / 2;
            path.y = PosY;
        }

        return path;
    }

    public override List<Int2> GetMoveRange() {
        List<Int2> nRange = new List<Int2> ();

        if (Game.CheckPosValid (PosX - 1, PosY + 2)) {
            nRange.Add (new Int2(PosX - 1, PosY + 2));
        }

        if (Game.CheckPosValid (PosX + 1, PosY + 2)) {
            nRange.Add (new Int2(PosX + 1, PosY + 2));
        }

        if (Game.CheckPosValid (PosX - 2, PosY + 1)) {
            nRange.Add (new Int2(PosX - 2, PosY + 1));
        }

        if (Game.CheckPosValid (PosX + 2, PosY + 1)) {
            nRange.Add (new Int2(PosX + 2, PosY + 1));
        }

        if (Game.CheckPosValid (PosX - 2, PosY - 1)) {
            nRange.Add (new Int2(PosX - 2, PosY - 1));
        }

        if (Game.CheckPosValid (PosX + 2, PosY - 1)) {
            nRange.Add (new Int2(PosX + 2, PosY - 1));
        }

        if (Game.CheckPosValid (PosX - 1, PosY - 2)) {
            nRange.Add (new Int2(PosX - 1, PosY - 2));
        }

        if (Game.CheckPosValid (PosX + 1, PosY - 2)) {
            nRange.Add (new Int2(PosX + 1, PosY - 2));
        }

        return nRange;
    }
}
