/*
 * Moves like a line piece but captures by jumping over exactly one occupied square. checkPos walks
 * each ray in two phases, before and after that first occupied square, and the same walk in attack
 * mode keeps only capture squares. Capturing anything but the Castle fires the Shoot object along
 * an arc; AttackOver then hits the target and walks the unit to the destination. A Castle target
 * is taken by the ordinary walk.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using GalroLin;

public class UnitPao : Unit
{
    public GameObject Shoot;
    public GameObject ShootFx;

    /// <summary>
    /// Shoot's resting local position, restored after each shot.
    /// </summary>
    private Vector3 shootStartPos;

    public UnitPao() : base() {
        this.type = UNIT_TYPE.Pao;
    }

    protected override void Start() {
        this.shootStartPos = this.Shoot.transform.localPosition;

        base.Start();
    }

    public override List<Int2> GetMoveRange() {
        List<Int2> nRange = new List<Int2> ();

        bool hasUnit = false;
        bool isBreak = false;

        // up
        for (int y = PosY - 1; y >= 0; --y) {
            int x = PosX;
            checkPos (x, y, ref nRange, ref hasUnit, ref isBreak);
            if (isBreak) {
                break;
            }
        }

        // left
        hasUnit = false;
        isBreak = false;
        for (int x = PosX - 1; x >= 0; --x) {
            int y = PosY;
            checkPos (x, y, ref nRange, ref hasUnit, ref isBreak);
            if (isBreak) {
                break;
            }
        }

        // right
        hasUnit = false;
        isBreak = false;
        for (int x = PosX + 1; x < Game.MAP_X_MAX; ++x) {
            int y = PosY;
            checkPos (x, y, ref nRange, ref hasUnit, ref isBreak);
            if (isBreak) {
                break;
            }
        }

        // down
        hasUnit = false;
        isBreak = false;
        for (int y = PosY + 1; y < Game.MAP_Y_MAX; ++y) {
            int x = PosX;
            checkPos (x, y, ref nRange, ref hasUnit, ref isBreak);
            if (isBreak) {
                break;
            }
        }

        return nRange;
    }

    /// <summary>
    /// hasUnit marks that the first occupied square on the ray has been passed, and isBreak ends
    /// the ray. Example in move mode for a My unit at (4,9) going up: empty (4,8) is added; (4,7),
    /// holding a My unit, is added and sets hasUnit; empty (4,6) is ignored; (4,5), holding an
    /// Opposite unit, removes the occupied (4,7) entry, is added and ends the ray.
    /// </summary>
    void checkPos(int x, int y, ref List<Int2> range, ref bool hasUnit, ref bool isBreak, bool isCheckAttack = false) {
        var unit = Game.GetPosUnit (x, y, SIDE_TYPE.All);
        if (!hasUnit) {
            if (unit != null) {
                hasUnit = true;
                // Before anything has been jumped, an occupied square is itself a destination only
                // for a My unit landing on a My unit or the Castle, or an Opposite unit landing on
                // an Opposite unit.
                if (side == SIDE_TYPE.My) {
                    if (unit.side == SIDE_TYPE.My || unit.type == UNIT_TYPE.Castle) {
                        if (!isCheckAttack) {
                            range.Add(new Int2(x, y));
                        }
                    }
                }
                else if (side == SIDE_TYPE.Opposite) {
                    if (unit.side == SIDE_TYPE.Opposite) {
                        if (!isCheckAttack) {
                            range.Add(new Int2(x, y));
                        }
                    }
                }
            }
            else if (!isCheckAttack) {
                range.Add(new Int2(x, y));
            }
        }else {
            if (unit != null) {
                if ((unit.side & side) == 0) {
                    // check last pos [attack my pos]
                    if (!isCheckAttack) {
                        // The last entry is removed only when it is occupied, which drops the
                        // jumped square from the destinations once a capture beyond it exists.
                        if (range.Count > 0) {
                            var lastPos = range.Count - 1;
                            var unitLast = Game.GetPosUnit (range [lastPos].x, range [lastPos].y, SIDE_TYPE.All);
                            if (unitLast != null) {
                                range.RemoveAt (lastPos);
                            }

                        }
                    }
                    range.Add (new Int2 (x, y));
                } 

                // Any occupied square after the jumped one ends the ray, whether or not it is an
                // enemy.
                isBreak = true;
            }
        }
    }

    public override bool HasTarget() {
        bool result = false;
        List<Int2> nRange = new List<Int2> ();

        bool hasUnit = false;
        bool isBreak = false;

        // up
        for (int y = PosY - 1; y >= 0; --y) {
            int x = PosX;
            checkPos (x, y, ref nRange, ref hasUnit, ref isBreak, true);
            if (isBreak) {
                break;
            }
        }

        // left
        hasUnit = false;
        isBreak = false;
        for (int x = PosX - 1; x >= 0; --x) {
            int y = PosY;
            checkPos (x, y, ref nRange, ref hasUnit, ref isBreak, true);
            if (isBreak) {
                break;
            }
        }

        // right
        hasUnit = false;
        isBreak = false;
        for (int x = PosX + 1; x < Game.MAP_X_MAX; ++x) {
            int y = PosY;
            checkPos (x, y, ref nRange, ref hasUnit, ref isBreak, true);
            if (isBreak) {
                break;
            }
        }

        // down
        hasUnit = false;
        isBreak = false;
        for (int y = PosY + 1; y < Game.MAP_Y_MAX; ++y) {
            int x = PosX;
            checkPos (x, y, ref nRange, ref hasUnit, ref isBreak, true);
            if (isBreak) {
                break;
            }
        }

        // As in UnitChe, attack mode leaves only capture squares, and the first one, from the
        // earliest ray, is targeted.
        if (nRange.Count > 0) {
            var unit = Game.GetPosUnit (nRange [0].x, nRange [0].y, SIDE_TYPE.My);
            if (unit != null) {
                TargetFinded = unit;
                result = true;
            } else {
                Debug.LogError("UnitPao HasTarget error: range pos unit empty:" + nRange[0]);
            }
        }

        return result;
    }

    public override bool MoveToPos(int x, int y)
    {
        if (IsMoving) {
            return false;
        }
        SetRendererSortingOrder(Game.MAP_Y_MAX + 1);

        // Castle targets fall through to the base walk, whose MoveOver attacks the Castle on
        // arrival.
        if (TargetFinded != null && TargetFinded.type != UNIT_TYPE.Castle) {
            FowardToPos (x, y);

            IsMoving = true;

			// The arc has two points: the midpoint between Shoot and the target cell raised by 1.5
			// units, then the target cell itself.
			Vector3[] shootPath = {
				new Vector3 ((Game.MAP_POS_X [TargetFinded.PosX] + Shoot.transform.position.x) / 2,
					(Game.MAP_POS_Y [TargetFinded.PosY] + Shoot.transform.position.y) / 2 + 1.5f,
					this.Shoot.transform.position.z),
				new Vector3 (Game.MAP_POS_X [TargetFinded.PosX], Game.MAP_POS_Y [TargetFinded.PosY], this.Shoot.transform.position.z)
			};

            var tween = Shoot.transform.DOPath(shootPath, 1.2f, PathType.CatmullRom, PathMode.TopDown2D, 10);
            tween.onComplete = AttackOver;

            Shoot.SetActive(true);
            ShootFx.SetActive(true);

            // show ball to target pos
            LastPosX = PosX;
            LastPosY = PosY;

            // The start square was saved in LastPosX/LastPosY because this call switches the
            // logical position at once; AttackOver restores it so the walk starts from the right
            // square.
            SetPos(x, y, false);

            OnAniEvent(OnAniEventDispatch.ANI_EVENT_TYPE.ANI_EVENT_SOUND_PAO_SHOOT);

            return true;
        }else {
            return base.MoveToPos(x, y);
        }
    }

    public void AttackOver() {
        Shoot.SetActive(false);
        ShootFx.SetActive(false);

        TargetFinded.BeAttack ();

        ClearTarget ();

        // IsMoving must be cleared before base.MoveToPos, which returns false without moving while
        // the flag is set.
        IsMoving = false;

        Shoot.transform.localPosition = this.shootStartPos;

        int x = PosX;
        int y = PosY;

        // Restoring PosX/PosY to the start square makes base.MoveToPos measure the walk from there
        // and pass that square to Game as the old position.
        PosX = LastPosX;
        PosY = LastPosY;

        base.MoveToPos(x, y);
    }
}
