/*
 * When attacked, this unit is captured and not destroyed: it notifies Game, launches a fireworks
 * effect aimed at Game's firework target and switches its flag through the animator.
 */
using UnityEngine;
using GalroLin;

public class UnitCastle : Unit
{
    private GameObject objEffectWin;

    public UnitCastle() : base()
    {
        this.type = UNIT_TYPE.Castle;
    }

    protected override void Start()
    {
        this.objEffectWin = GameObject.Instantiate(Resources.Load<GameObject>("Effects/Fireworks"), this.transform);
        this.objEffectWin.SetActive(false);

		// Resets any mirroring applied before Start, so this unit keeps one facing whatever its
		// side.
		transform.localScale = Vector3.one;

        base.Start();
    }

    //死亡Unit, 老家不会死 过关
    public override void BeAttack()
    {
        Debug.Log("Castle BeAttack");
        this.IsDying = true;

        Game.Instance().OnCastleTaken();

        SetRendererSortingOrder(0);

        var yaoBanQi = Game.GetFireworkTarget();
        if (yaoBanQi != null)
        {
            this.objEffectWin.transform.LookAt(yaoBanQi.transform);
            var objFXSystem = this.objEffectWin.GetComponent<ParticleSystem>();
            var main = objFXSystem.main;
            // The particle lifetime is looked up by the board row the unit stands on.
            main.startLifetime = Game.MAP_FIREWORK_LIFETIME_Y[this.PosY];
        }

        this.objEffectWin.SetActive(true);

        this.animator.SetTrigger("flagToRed");
    }

    public void OnDoorOpen() {
        this.animator.SetTrigger("doorOpen");
    }
}
