/*
 * Moves two squares diagonally to any of four squares accepted by Game.CheckPosValid; only the
 * landing square is validated. The base MoveToPos plays this type's move sound when a move starts.
 */
using System.Collections.Generic;
using UnityEngine;
using GalroLin;

public class UnitXiang : Unit
{
    public UnitXiang() : base() {
        this.type = UNIT_TYPE.Xiang;
    }

    /// <summary>
    /// The list order decides which enemy the inherited HasTarget picks first.
    /// </summary>
    public override List<Int2> GetMoveRange() {
        List<Int2> nRange = new List<Int2> ();

        // left up
        if (Game.CheckPosValid (PosX - 2, PosY - 2)) {
            nRange.Add (new Int2(PosX - 2, PosY - 2));
        }

        // right up
        if (Game.CheckPosValid (PosX + 2, PosY - 2)) {
            nRange.Add (new Int2(PosX + 2, PosY - 2));
        }

        // left down
        if (Game.CheckPosValid (PosX - 2, PosY + 2)) {
            nRange.Add (new Int2(PosX - 2, PosY + 2));
        }

        // right down
        if (Game.CheckPosValid (PosX + 2, PosY + 2)) {
            nRange.Add (new Int2(PosX + 2, PosY + 2));
        }

        return nRange;
    }
}
