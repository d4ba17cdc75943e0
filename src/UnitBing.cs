/*
 * Moves one square orthogonally. GetMoveRange lists valid neighbours in the order up, left, right,
 * down, and the inherited HasTarget picks the first enemy in that order.
 */
using System.Collections.Generic;
using UnityEngine;
using GalroLin;

public class UnitBing : Unit
{
    public UnitBing() : base() {
        this.type = UNIT_TYPE.Bing;
    }

    /// <summary>
    /// A square is kept only when Game.CheckPosValid accepts it; occupancy is left to HasTarget.
    /// </summary>
    public override List<Int2> GetMoveRange() {
        List<Int2> nRange = new List<Int2> ();

        // up
        if (Game.CheckPosValid (PosX, PosY - 1)) {
            nRange.Add (new Int2(PosX, PosY - 1));
        }

        // left
        if (Game.CheckPosValid (PosX - 1, PosY)) {
            nRange.Add (new Int2(PosX - 1, PosY));
        }

        // right
        if (Game.CheckPosValid (PosX + 1, PosY)) {
            nRange.Add (new Int2(PosX + 1, PosY));
        }

        // down
        if (Game.CheckPosValid (PosX, PosY + 1)) {
            nRange.Add (new Int2(PosX, PosY + 1));
        }

        return nRange;
    }
}
