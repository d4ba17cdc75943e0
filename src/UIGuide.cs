/*
 * A popup that plays tutorial or level-hint videos with localized text, in one of three modes
 * chosen by the Open parameter. A GuideData with step ids runs a mandatory sequence. An empty
 * GuideData shows only guide 0. Anything else lets the player browse guides with toggles.
 * ShowGuide loads the clip and texts, and the PrepareAndPlayVideo coroutine decides whether the
 * prepared video plays. The level-hint button unlocks the guide 0 video through PlayAds and
 * OnAdsComplete, which records the unlock in UserInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using DG.Tweening;
using FYUI;
using System.Collections;

public class UIGuide : UIPopupBase
{
    public GameObject ObjToggles;
    public GameObject ObjContinueTip;
    public Text TextTitle;
    public Text TextUnitName;
    public Text TextDes;
    public VideoPlayer Vp;
    public GameObject VpImage;
    public DOTweenAnimation DtaContent;
    public GameObject ObjPanel;

    public Button BtnLevelClearance;
    public Text TextLevelClearance;
    private delegate void AdsCallback();
    public class GuideData
    {
        public int[] datas;
        public GuideData(int[] datas)
        {
            this.datas = datas;
        }
    }
    /// <summary>
    /// Holds the step ids of a mandatory sequence. ShowNextStep and ShowCurStep read it only while
    /// isMandatory is true.
    /// </summary>
    private GuideData gd;
    private int curStep;
    private bool isMandatory;

    private string curFileName;
    /// <summary>
    /// Id of the guide last passed to ShowGuide. PrepareAndPlayVideo reads it after preparation
    /// finishes, so it reflects the latest call.
    /// </summary>
    private int id;
    private AdsCallback adsCallback;
    public override void Open(object parameterOpen = null)
    {
        base.Open(parameterOpen);

        transform.GetComponent<DOTweenAnimation>().DORestart(false);
        // Close moves the panel toward the bottom bar's guide button and shrinks it to zero, so
        // position and scale are reset here before growing back over 0.3 s.
        ObjPanel.transform.position = Vector3.zero;
        ObjPanel.transform.localScale = Vector3.zero;
        ObjPanel.transform.DOScale(1f, 0.3f).SetEase(Ease.OutQuad);
        ObjPanel.transform.DOMove(Vector3.zero, 0.3f).SetEase(Ease.OutQuad);

        if (parameterOpen != null)
        {
            gd = parameterOpen as GuideData;
            // Non-empty ids start a mandatory run at step 0. An empty array, as UILose sends,
            // shows guide 0 without title or continue tip. Either way the toggle setup below is
            // skipped.
            if (!(gd == null || gd.datas == null))
            {
                if (gd.datas.Length > 0)
                {
                    isMandatory = true;
                    curStep = 0;
                    ShowGuide(gd.datas[curStep]);
                }
                else
                {
                    isMandatory = false;
                    ShowGuide(0);
                }
                return;
            }
        }

        isMandatory = false;
        foreach (Toggle tgl in ObjToggles.transform.GetComponentsInChildren<Toggle>())
        {
            tgl.isOn = false;
        }
        // Guide 0 is the current level's video, which only exists inside a level. It is
        // preselected when a level is running and remove-ads was not bought; otherwise guide 1 is
        // preselected.
        if (Game.Instance() != null && Game.Instance().CurLevel >= 0 && !UserInfo.IsBuyedRemoveAds())
        {
            ObjToggles.transform.Find("Toggle_0").GetComponent<Toggle>().isOn = true;
            ShowGuide(0);
        }
        else
        {
            ObjToggles.transform.Find("Toggle_1").GetComponent<Toggle>().isOn = true;
            ShowGuide(1);
        }
    }
    public override void Close()
    {
        if (IsOpen)
        {
            // The real close (base.Close) waits for the 0.3 s shrink to finish. Meanwhile the
            // panel flies toward the bottom bar's guide button if the bottom bar exists.
            ObjPanel.transform.DOScale(0f, 0.3f).SetEase(Ease.OutQuad).OnComplete(()=> 
            {
                DoClose();
            });
            UIBottomBar bottomBar = UIManager.GetUI(UIType.UIBottomBar) as UIBottomBar;
            if (bottomBar != null)
            {
                ObjPanel.transform.DOMove(bottomBar.GetObjBtnGuide().transform.position, 0.3f).SetEase(Ease.OutQuad);
            }
        }
    }

    public void DoClose()
    {
        base.Close();
    }
    public void ShowNextStep()
    {
        if (isMandatory)
        {
            ++curStep;
            // Example: with datas {3, 5}, the first call moves curStep to 1 and plays the content
            // animation; the second moves it to 2 and closes.
            if (curStep >= gd.datas.Length)
            {
                Close();
            }
            else
            {
                DtaContent.DOPlay();
            }
        }
        else
        {
            Close();
        }
    }
    public void ShowCurStep()
    {
        // Needs gd to be set and curStep below gd.datas.Length, which holds only while a mandatory
        // run is in progress.
        ShowGuide(gd.datas[curStep]);
    }
    public void ShowGuide(int id)
    {
        this.id = id;
        VideoClip clip = null;
        BtnLevelClearance.gameObject.SetActive(false);
        // Guide 0 maps to the current level's video, e.g. CurLevel 4 loads
        // LevelMovie/levelVideo_5. Its hint button is clickable only while CheckLevelHint reports
        // that level's hint as not yet unlocked.
        if (id == 0)
        {
            Game g = Game.Instance();
            if (g != null && g.CurLevel >= 0)
            {
                clip = Resources.Load<VideoClip>("LevelMovie/levelVideo_" + (g.CurLevel + 1).ToString());
                BtnLevelClearance.gameObject.SetActive(true);
                SetBtnWatchInteractable(!UserInfo.CheckLevelHint(g.CurLevel));
            }
        }
        else
        {
            clip = Resources.Load<VideoClip>("GuideMovie/guideVideo_" + id.ToString());
        }
        if (clip != null)
        {
            Vp.clip = clip;
            StartCoroutine(PrepareAndPlayVideo());
        }
        else
        {
            VpImage.SetActive(false);
        }

        TextUnitName.text = DataManager.GetText("GuideUnitName_" + id.ToString());
        TextDes.text = DataManager.GetText("GuideDes_" + id.ToString());

        if (isMandatory)
        {
            TextTitle.text = DataManager.GetText("GuideTitle_" + id.ToString());
            TextTitle.gameObject.SetActive(true);
            ObjContinueTip.SetActive(true);
            ObjToggles.SetActive(false);
        }
        else
        {
            TextTitle.gameObject.SetActive(false);
            ObjContinueTip.SetActive(false);
            ObjToggles.SetActive(true);
        }
    }

    private IEnumerator PrepareAndPlayVideo()
    {
        Vp.Prepare();
        while (!Vp.isPrepared)
            yield return null;
        VpImage.SetActive(true);
        // For guide 0, the video plays only once the level hint is unlocked and remove-ads was not
        // bought. Otherwise it is stopped after one extra frame, until OnAdsComplete plays it.
        if (id == 0)
        {
            Game g = Game.Instance();
            if (g != null && g.CurLevel >= 0 && UserInfo.CheckLevelHint(g.CurLevel))
            {
                if (UserInfo.IsBuyedRemoveAds())
                {
                    Vp.Stop();
                }
                else
                {
                    Vp.Play();
                }
            }
            else
            {
                yield return null;
                Vp.Stop();
            }
        }
        else
        {
            Vp.Play();
        }
    }

    public void SetBtnWatchInteractable(bool b)
    {
        // With remove-ads bought, the button is always disabled and greyed, whatever b is.
        if (UserInfo.IsBuyedRemoveAds())
        {
            BtnLevelClearance.interactable = false;
            TextLevelClearance.color = new Color(108 / 255f, 109 / 255f, 104 / 255f);
            TextLevelClearance.text = DataManager.GetText("LevelClearanceAdsUnactive");
        }
        else
        {
            BtnLevelClearance.interactable = b;
            if (b)
            {
                TextLevelClearance.text = DataManager.GetText("LevelClearanceAdsUnactive");
                TextLevelClearance.color = new Color(50 / 255f, 50 / 255f, 50 / 255f);
            }
            else
            {
                TextLevelClearance.text = DataManager.GetText("LevelClearanceAdsActived");
                TextLevelClearance.color = new Color(108 / 255f, 109 / 255f, 104 / 255f);
            }
        }
    }

    public void OnBtnWatchAds()
    {
        PlayAds(OnAdsComplete);
    }

    private void OnAdsComplete()
    {
        Game g = Game.Instance();
        if (g != null && g.CurLevel >= 0)
        {
            Vp.Play();
            UserInfo.CompleteLevelHint(g.CurLevel);
            SetBtnWatchInteractable(false);
        }
    }
    
    private void PlayAds(AdsCallback adsCallback)
    {
        if (AdsManager.NoUnityAds)
        {
            // The callback runs before the guide ad is started, so the video unlocks whether or
            // not the ad is shown.
            adsCallback?.Invoke();
            AdsManager.PlayGuideAds();
            return;
        }
    }
}
