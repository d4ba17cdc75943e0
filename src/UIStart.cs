/*
 * Controls the start screen. Awake makes the sprite meshes transparent and stops their animators.
 * OnActive opens the screen, plays the DOTween animations on objs after 0.3 s, and starts a
 * repeating smoke effect. OnUpdateBtnStartFade ties the sprites' opacity to cgStartup. Pressing
 * start opens the level map, top bar and UIShouXing, stops the smoke timer, removes any spawned
 * bubble and shows banner ads.
 */
using Anima2D;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FYUI;
using FYCommon;

public class UIStart : UIBase
{
    private static UIStart m_Instance;
    public static UIStart Instance
    {
        get { return m_Instance; }
    }

    public GameObject[] objs;
    public Image bg;
    public GameObject bgTop;
    public GameObject bgFx;
    public GameObject fxPaoSmoke;
    public GameObject fxXiangBubble;
    public SpriteMeshInstance[] smis;
    public Animator[] smisAni;
    public CanvasGroup cgStartup;

    private Timer timerPaoFx;
    private GameObject curFxXiang;
    private void Awake()
    {
        // Alpha is zeroed while keeping each color's RGB, so the sprites stay hidden until the
        // fade copies cgStartup's alpha in.
        for (int i = 0; i < smis.Length; i++)
        {
            smis[i].color = new Color(smis[i].color.r, smis[i].color.g, smis[i].color.b, 0);
        }

        for (int i = 0; i < smisAni.Length; i++)
        {
            smisAni[i].enabled = false;
        }
    }

    protected override void Start()
    {
        // Instance is set in Start, not Awake, so the static OnChangeBgMode fails if it is called
        // before Start runs.
        m_Instance = this;
        base.Start();
    }

    public void OnActive()
    {
        Open();

        TimerManager.SetTimeout(0.3f, () =>
        {
            foreach (var item in objs)
            {
                // Every entry in objs must carry a DOTweenAnimation.
                item.GetComponent<DOTweenAnimation>().DOPlay();
            }
        });

        // The timer is kept so the start button can clear it; toggling the object off and on
        // restarts the smoke each time the timer fires.
        timerPaoFx = TimerManager.SetInterval(0.3f, -1, 12000, false, null, () =>
        {
            fxPaoSmoke.SetActive(false);
            fxPaoSmoke.SetActive(true);
        });
    }

    public void OnClickBtnStart()
    {
        bgTop.SetActive(false);
        UIManager.OpenUI(FYUI.UIType.UILevelMap, CanvasType.Normal);
        UIManager.OpenUI(FYUI.UIType.UITopBar, CanvasType.Normal);
        UIManager.OpenUI(FYUI.UIType.UIShouXing, CanvasType.Normal);
        if (timerPaoFx != null)
        {
            TimerManager.ClearTimer(timerPaoFx.id, false);
            timerPaoFx = null;
        }
        fxPaoSmoke.gameObject.SetActive(false);
        if (curFxXiang != null)
        {
            GameObject.Destroy(curFxXiang);
            curFxXiang = null;
        }
        AdsManager.PlayBannerAds();
    }

    public void OnUpdateBtnStartFade()
    {
        for (int i = 0; i < smis.Length; i++)
        {
            // For example, alpha 0.5 makes the sprites half transparent with their animators off;
            // the animators run only at exactly 1.
            smis[i].color = new Color(smis[i].color.r, smis[i].color.g, smis[i].color.b, cgStartup.alpha);
        }
        for (int i = 0; i < smisAni.Length; i++)
        {
            smisAni[i].enabled = cgStartup.alpha == 1;
        }
    }

    public static void OnChangeBgMode(UILevelMap.ChapterMode mode)
    {
        // Background effects show for every chapter mode except Normal.
        m_Instance.bgFx.SetActive(!(mode == UILevelMap.ChapterMode.Normal));
    }

    public void OnAniEvent(OnAniEventDispatch.ANI_EVENT_TYPE aniType)
    {
        switch(aniType)
        {
            case OnAniEventDispatch.ANI_EVENT_TYPE.FEI_XIANG:
                // 飞香
                curFxXiang = GameObject.Instantiate(fxXiangBubble, fxXiangBubble.transform.parent);
                curFxXiang.SetActive(true);
                break;
            default:
                break;
        }
    }
}
