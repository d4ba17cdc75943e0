/*
 * Steps one square diagonally, listing valid squares in the order left up, right up, left down,
 * right down, with the inherited HasTarget taking the first enemy in that order. The base
 * MoveToPos sets isAttacking rather than isMoving on this type's animator when a target is set.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.SimpleSpriteTrails.Scripts;
using GalroLin;

public class UnitShi : Unit
{
    public UnitShi() : base() {
        this.type = UNIT_TYPE.Shi;
    }

    protected override void Start() {
        base.Start();

        // Builds the MeleeWeaponTrail found on this object or a child, after the base Start has
        // run.
        var mt = this.transform.GetComponentInChildren<MeleeWeaponTrail> ();
        mt.Build ();
    }

    public override List<Int2> GetMoveRange() {
        List<Int2> nRange = new List<Int2> ();

        // left up
        if (Game.CheckPosValid (PosX - 1, PosY - 1)) {
            nRange.Add (new Int2(PosX - 1, PosY - 1));
        }

        // right up
        if (Game.CheckPosValid (PosX + 1, PosY - 1)) {
            nRange.Add (new Int2(PosX + 1, PosY - 1));
        }

        // left down
        if (Game.CheckPosValid (PosX - 1, PosY + 1)) {
            nRange.Add (new Int2(PosX - 1, PosY + 1));
        }

        // right down
        if (Game.CheckPosValid (PosX + 1, PosY + 1)) {
            nRange.Add (new Int2(PosX + 1, PosY + 1));
        }

        return nRange;
    }
}
