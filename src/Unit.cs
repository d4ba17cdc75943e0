/*
 * Shared board-piece behaviour: grid bookkeeping with Game, tweened movement and facing, sprite
 * sorting by row, attack resolution, and sound playback driven by animation events. Subclasses
 * supply GetMoveRange and may override HasTarget and MoveToPos. The usual sequence is HasTarget
 * filling TargetFinded, then MoveToPos starting a tween whose completion runs MoveOver, which hits
 * the target and fires the one-shot actionOverCall. IsMoving rejects overlapping moves and IsDying
 * ignores repeated deaths. With an animator, destruction waits for an animation event.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using GalroLin;

//棋子基类
[RequireComponent(typeof(AudioSource))]
public class Unit : MonoBehaviour, IComparable
{
    /// <summary>
    /// Side values act as bit flags, with All equal to My|Opposite, so a bitwise AND of two sides
    /// is zero only for one My and one Opposite unit; a unit whose side is All never counts as an
    /// enemy.
    /// </summary>
    public enum SIDE_TYPE
    {
        My = 1,
        Opposite = 2,
        All = 3,
    }

    /// <summary>
    /// Every value stays below 16, which lets UnitManager.GetCode pack a type into the low bits
    /// next to its side bit 16 and the fixed bit 32.
    /// </summary>
    public enum UNIT_TYPE
    {
        Bing = 0,
        Pao = 1,
        Che = 2,
        Ma = 3,
        Xiang = 4,
        Shi = 5,
        Shuai = 6,
        QiBing = 7,
        XiangQiBing = 8,
        ZhanChe = 9,
        Obstacle = 14,
        Castle = 15,
    }

    public delegate void delActionOver();

    public int PosX { get; protected set; }
    public int PosY { get; protected set; }
    public int LastPosX { get; protected set; }
    public int LastPosY { get; protected set; }

    /// <summary>
    /// Multiplied by the grid distance of a move to give the tween duration.
    /// </summary>
    public float speedPerGrid = 0;
    public UNIT_TYPE type;

    // 动画
    public Animator animator;

    /// <summary>
    /// One-shot callback: MoveOver clears it before invoking it, so each assignment fires for at
    /// most one finished move.
    /// </summary>
    public delActionOver actionOverCall;

    /// <summary>
    /// Set by HasTarget; MoveOver (or UnitPao.AttackOver) calls BeAttack on it and then clears it.
    /// </summary>
    public Unit TargetFinded;

    private AudioSource audioSource;

    // 阵营类型, 方便兵能区分敌我
    public SIDE_TYPE side = SIDE_TYPE.All;

    // 缩放
    public float modelScale = 1;

    /// <summary>
    /// Mirrors the unit along x to face left; Opposite units start with it, and FowardToPos
    /// switches between it and Vector3.one.
    /// </summary>
    public static Vector3 SCALE_REVERSE_X = new Vector3{ x = -1, y = 1, z = 1};

    public Ease moveEase = Ease.Linear;

    // 移动过程中
    public bool IsMoving { get; protected set; }
    // 死亡过程中
    public bool IsDying { get; protected set; }

    /// <summary>
    /// Both flags start false and change only through the move and death paths below.
    /// </summary>
    public Unit() {
        IsMoving = false;
        IsDying = false;
    }
    
    protected virtual void Start() {
        // if has animator, try add ani event dispaatch
        if (animator != null) {
            // Makes sure the animator's object carries an OnAniEventDispatch component, adding one
            // only when none is present.
            if (animator.gameObject.GetComponent<OnAniEventDispatch>() == null) {
                animator.gameObject.AddComponent<OnAniEventDispatch>();
            }
        }

        // RequireComponent guarantees this AudioSource exists; OnAniEvent plays every unit sound
        // through it.
        audioSource = this.transform.GetComponent<AudioSource>();
    }

    /// <summary>
    /// Orders by type ascending; a null or non-Unit argument throws.
    /// </summary>
    public int CompareTo(object obj)
    {
        try
        {
            Unit one = obj as Unit;

            int ret;

            //从小到大排序 
            if (this.type > one.type)
            {
                ret = 1;
            }
            else if (this.type == one.type)
            {
                ret = 0;
            }
            else {
                ret = -1;
            }

            return ret;
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    public void InitPos(int x, int y) {
        // Opposite units are mirrored before the first placement, which SetPos applies
        // immediately.
        if (this.side == SIDE_TYPE.Opposite) {
            transform.localScale = SCALE_REVERSE_X;
        }

        SetPos(x, y, true);
    }

    // 设置渲染优先级
    public void SetRendererSortingOrder(int value) {
        var renderers = transform.GetComponentsInChildren<SpriteRenderer> ();
        foreach(var renderer in renderers) {
            renderer.sortingOrder = value;
        }
        // Anima2D sprite meshes get the same order as plain sprites, so a unit built from either
        // draws at one depth.
        var meshRenderers = transform.GetComponentsInChildren<Anima2D.SpriteMeshInstance> ();
        foreach(var renderer in meshRenderers) {
            renderer.sortingOrder = value;
        }
    }
    /// <summary>
    /// Game is told about the move with the old coordinates before they are overwritten, so these
    /// steps must stay in this order. With setNow false only the logical position changes and the
    /// transform is left for a tween to move.
    /// </summary>
    public void SetPos(int x, int y, bool setNow = true) {
        Game.ChangeUnitPos (this, PosX, PosY, x, y);

        PosX = x;
        PosY = y;

        if (setNow) {
            // Order grows with row: a unit at PosY 3 gets 4 and draws over one at PosY 2.
            SetRendererSortingOrder (PosY + 1);

            // have model scale
            if (modelScale < 1) {
                // Units with modelScale below 1 sit 0.1 lower in their cell; MoveToPos applies the
                // same offset to its target.
                transform.localPosition = new Vector3 (Game.MAP_POS_X[PosX], Game.MAP_POS_Y[PosY] - 0.1f, 0);
            } else {
                transform.localPosition = new Vector3 (Game.MAP_POS_X[PosX], Game.MAP_POS_Y[PosY], 0);
            }
        }
    }

    /// <summary>
    /// Faces right when the target column is larger and mirrored when it is smaller; a move within
    /// the same column keeps the current facing.
    /// </summary>
    public virtual void FowardToPos(int x, int y) {
        if (x > PosX) {
            transform.localScale = Vector3.one;
        } else if (x < PosX) {
            transform.localScale = SCALE_REVERSE_X;
        }
    }

    //移动Unit
    public virtual bool MoveToPos(int x, int y)
    {
        // Returns false while a tween is still running, so the caller knows no move started.
        if (IsMoving) {
            return false;
        }
        // MAP_Y_MAX + 1 lifts the moving unit above resting units, whose order is their row + 1.
        SetRendererSortingOrder (Game.MAP_Y_MAX + 1);

        FowardToPos (x, y);

        Vector3 targetPos = new Vector3 (Game.MAP_POS_X[x], Game.MAP_POS_Y[y], 0);
        if (modelScale < 1) {
            targetPos.y -= 0.1f;
        }

        IsMoving = true;

        if (animator != null) {
            // Shi plays its attack animation instead of the walk when it moves toward a found
            // target.
            if (type == UNIT_TYPE.Shi) {
                if (TargetFinded != null) {
                    animator.SetBool("isAttacking", IsMoving);
                } else {
                    animator.SetBool("isMoving", IsMoving);
                }
            } else {
                animator.SetBool("isMoving", IsMoving);
            }
        }

        if (type == UNIT_TYPE.Xiang) {
            OnAniEvent(OnAniEventDispatch.ANI_EVENT_TYPE.ANI_EVENT_XIANG_MOVE);
        }

        // Distance is measured while PosX/PosY still hold the start square; calling SetPos first
        // would measure from the destination.
        float dis = Int2.Distance(new Int2(PosX, PosY), new Int2(x, y));
        transform.DOMove(targetPos, speedPerGrid * dis).OnComplete(()=>{
            MoveOver();
        }).SetEase(moveEase);
        // The logical position switches to the destination at once while the tween still carries
        // the transform; MoveOver later re-sorts by the new row.
        SetPos (x, y, false);

        return true;
    }

    /// <summary>
    /// Runs from the tween's completion: clears the moving flags, stops any looping sound, then
    /// resolves a pending attack before firing actionOverCall, so the callback sees the target
    /// already hit and TargetFinded null.
    /// </summary>
    public void MoveOver() {
        IsMoving = false;

        SetRendererSortingOrder(PosY + 1);
        if (animator != null)
        {
            animator.SetBool("isMoving", IsMoving);
            if (type == UNIT_TYPE.Shi)
            {
                animator.SetBool("isAttacking", IsMoving);
            }
        }

        OnAniEvent(OnAniEventDispatch.ANI_EVENT_TYPE.ANI_EVENT_SOUND_STOP);

        if (TargetFinded != null) {
            TargetFinded.BeAttack ();

            ClearTarget();
        }

        if (actionOverCall != null) {
            // Copying and clearing before the call lets the callback register a new actionOverCall
            // without it being wiped.
            delActionOver call = actionOverCall;
            actionOverCall = null;
            call ();
        }
    }

    /// <summary>
    /// A base unit reaches no squares, so the base HasTarget returns false for it.
    /// </summary>
    public virtual List<Int2> GetMoveRange() {
        List<Int2> nRange = new List<Int2> ();

        return nRange;
    }

    //死亡Unit
    public virtual void BeAttack()
    {
        // Repeated hits on a dying unit do nothing.
        if (IsDying) {
            return;
        }
        IsDying = true;

        if (animator != null) {
            // set renderer order lower later
            SetRendererSortingOrder(PosY - 1);

            // The object is destroyed later by the die animation's event, through OnAniEvent with
            // ANI_EVENT_DIE or OnAniEventDie; without an animator it is destroyed at once.
            animator.SetTrigger("die");
        } else {
            GameObject.Destroy (this.gameObject);
        }
    }
    public virtual void OnAniEventDie() { 
        GameObject.Destroy (this.gameObject);
    }

    /// <summary>
    /// Scans GetMoveRange in the subclass's order and targets the first unit whose side shares no
    /// bit with this one. TargetFinded is left unchanged when nothing is found.
    /// </summary>
    public virtual bool HasTarget() {
        bool result = false;

        List<Int2> nRange = GetMoveRange ();
        foreach (var pos in nRange) {
            var unit = Game.GetPosUnit (pos.x, pos.y, SIDE_TYPE.My);
            if (unit != null && (unit.side & this.side) == 0) {
                TargetFinded = unit;
                result = true;
                break;
            }
        }

        return result;
    }

    public void ClearTarget() {
        TargetFinded = null;
    }

    /// <summary>
    /// ANI_EVENT_SOUND_STOP stops and disables the source; each other sound event loads a clip by
    /// name from UnitManager and plays it. Only the wheel sound loops, running until a stop event
    /// such as the one MoveOver sends.
    /// </summary>
    public virtual void OnAniEvent(OnAniEventDispatch.ANI_EVENT_TYPE aniType)
    {
        Debug.Log("OnAniEvent:" + aniType);
        if (aniType == OnAniEventDispatch.ANI_EVENT_TYPE.ANI_EVENT_DIE) {
            GameObject.Destroy (this.gameObject);
        }
        else if (aniType == OnAniEventDispatch.ANI_EVENT_TYPE.ANI_EVENT_SOUND_STOP)
        {
            audioSource.Stop();
            audioSource.enabled = false;
        }
        else if (aniType == OnAniEventDispatch.ANI_EVENT_TYPE.ANI_EVENT_SOUND_BING_MOVE)
        {
            audioSource.clip = UnitManager.GetAudioClip("Unit_Bing_Move");
            audioSource.loop = false;
            audioSource.enabled = true;
            audioSource.Play();
        }
        else if (aniType == OnAniEventDispatch.ANI_EVENT_TYPE.ANI_EVENT_SOUND_CASTLE_DOOR)
        {
            audioSource.clip = UnitManager.GetAudioClip("Unit_Castle_Door_Open");
            audioSource.loop = false;
            audioSource.enabled = true;
            audioSource.Play();
        }
        else if (aniType == OnAniEventDispatch.ANI_EVENT_TYPE.ANI_EVENT_SOUND_MA_MOVE)
        {
            audioSource.clip = UnitManager.GetAudioClip("Unit_Ma_Move");
            audioSource.loop = false;
            audioSource.enabled = true;
            audioSource.Play();
        }
        else if (aniType == OnAniEventDispatch.ANI_EVENT_TYPE.ANI_EVENT_SOUND_PAO_SHOOT)
        {
            audioSource.clip = UnitManager.GetAudioClip("Unit_Pao_Shoot");
            audioSource.loop = false;
            audioSource.enabled = true;
            audioSource.Play();
        }
        else if (aniType == OnAniEventDispatch.ANI_EVENT_TYPE.ANI_EVENT_SOUND_WHEEL)
        {
            audioSource.clip = UnitManager.GetAudioClip("Unit_Wheel");
            audioSource.loop = true;
            audioSource.enabled = true;
            audioSource.Play();
        }
        else if (aniType == OnAniEventDispatch.ANI_EVENT_TYPE.ANI_EVENT_XIANG_MOVE)
        {
            audioSource.clip = UnitManager.GetAudioClip("Unit_Xiang_Move");
            audioSource.loop = false;
            audioSource.enabled = true;
            audioSource.Play();
        }
        else if (aniType == OnAniEventDispatch.ANI_EVENT_TYPE.ANI_EVENT_SOUND_SHI_ATTACK)
        {
            audioSource.clip = UnitManager.GetAudioClip("Unit_Shi_Attack");
            audioSource.loop = false;
            audioSource.enabled = true;
            audioSource.Play();
        }
        else if (aniType == OnAniEventDispatch.ANI_EVENT_TYPE.ANI_EVENT_SOUND_SHI_ATTACK_CAST)
        {
            audioSource.clip = UnitManager.GetAudioClip("Unit_Shi_Attack_Cast");
            audioSource.loop = false;
            audioSource.enabled = true;
            audioSource.Play();
        }
    }

    void OnMouseDown()
    {
        Debug.Log("OnMouseDown:Unit(" + PosX + ", " + PosY);
        // Only My units respond to a click by being selected.
        if (side == SIDE_TYPE.My)
        {
            Game.OnSelect(this);
        }
    }
}
