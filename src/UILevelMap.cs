/*
 * Level-select screen with two modes, each of four chapters of twelve levels, shown as one grid
 * per chapter in a horizontal scroll view. InitUI builds the level buttons once. RefreshStar
 * redraws stars, locks and mode sprites. Changing mode or returning with a GameResult rewinds the
 * panel animation. OnPanelLevelRewind then refreshes the grid, scrolls to the right chapter, may
 * open the all-levels reward, clears the stored result and plays the panel back in. The static
 * Instance is set in Start and cleared in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FYUI;
using GameToolkit.Localization;

/// <summary>
/// 选关界面
/// </summary>
public class UILevelMap : UIBase
{
    public static UILevelMap Instance { get; private set; }

    public static readonly int MODE_COUNT = 2;
    public static readonly int CHAPTER_COUNT_PER_MODE = 4;
    /// <summary>
    /// Levels are indexed from 0 across a mode: chapter i holds indices 12*i to 12*i+11, 48 in all.
    /// </summary>
    public static readonly int LEVEL_COUNT_PER_CHAPTER = 12;
    public enum ChapterMode
    {
        Normal,
        Extra
    };

    public Transform TsPanelLevel;
    public Transform[] TsGrid;
    public Text TextChapter;
    public Transform[] TextChapterTips;

    public Transform TsChapterTitleBg;
    public Transform TsChapterLeft;
    public Transform TsChapterRight;
    public Transform TsChapterSelectTip;
    public Toggle[] TsChapterPageDots;
    public ScrollRectCenterOnGrid scrollRect;

    public Sprite[] StarSourceSprite;
    public Sprite[] LevelGridSprite;
    public Sprite[] LevelChapterArrowSprite;
    public Sprite[] LevelChapterTitleBgSprite;

    public GameObject FxLevelGridFocus;

    private int curGridIndex;
    private int levelFocus;
    private ChapterMode curMode;
    /// <summary>
    /// Result of the game just finished. It is kept until OnPanelLevelRewind has used it to choose
    /// the chapter and check the final-level reward.
    /// </summary>
    private GameResult lastGameResult;

    protected override void Start()
    {
        Instance = this;
        base.Start();
        lastGameResult = null;
        // curMode is still its default, Normal, when Start runs.
        levelFocus = UserInfo.GetModeFocusLevel((int)curMode);
        InitUI();
        TsPanelLevel.GetComponent<DOTweenAnimation>().DORestart(false);
        FocusCurChapter();

        Localization.Instance.LocaleChanged += OnRefreshText;
    }

    public override void Open(object parameterOpen = null)
    {
        base.Open();
        if(parameterOpen != null)
        {
            GameResult gameResult = parameterOpen as GameResult;
            if(gameResult != null)
            {
                // A non-null parameter that is not a GameResult leaves any earlier stored result
                // in place, and that result still triggers the rewind.
                lastGameResult = gameResult;
            }
            if (lastGameResult != null)
            {
                TsPanelLevel.GetComponent<DOTweenAnimation>().DORewind();
            }
        }
    }

    public void OnRefreshText(object sender, LocaleChangedEventArgs e)
    {
        RefreshChapterText();
    }

    private void InitUI()
    {
        FxLevelGridFocus.SetActive(false);
        int allStarCount = UserInfo.GetAllStarCount();
        for (int i = 0; i < CHAPTER_COUNT_PER_MODE; ++i)
        {
            // A chapter stays masked until the total star count reaches 12 times its index, e.g.
            // chapter index 2 needs 24 stars.
            TsGrid[i].Find("ImageLockMask").gameObject.SetActive(allStarCount < LEVEL_COUNT_PER_CHAPTER * i);
            for (int j = 0; j < LEVEL_COUNT_PER_CHAPTER; ++j)
            {
                int level = j + 1;
                // 从0开始
                int index = i * LEVEL_COUNT_PER_CHAPTER + j;
                Transform tsLevel = TsGrid[i].Find("GridLevel/LevelItem (" + level.ToString() + ")");
                tsLevel.Find("TextLevelItem").GetComponent<Text>().text = (index + 1).ToString();
                tsLevel.Find("TextLevelItem").gameObject.SetActive(true);
                int levelStar = UserInfo.GetLevelStar(index, (int)curMode);
                tsLevel.Find("Image").gameObject.SetActive(levelStar > 0);
                if (levelStar > 0)
                {
                    // Star counts from 1 up pick StarSourceSprite[count - 1].
                    tsLevel.Find("Image").GetComponent<Image>().sprite = StarSourceSprite[levelStar - 1];
                }
                // Every level after the mode's focus level is locked; the focus level itself gets
                // the highlight effect moved onto it.
                bool isLock = index > levelFocus;
                tsLevel.GetComponent<Button>().interactable = !isLock;
                tsLevel.Find("TextLevelItem").gameObject.SetActive(!isLock);
                tsLevel.Find("ImageLock").gameObject.SetActive(isLock);
                if (index == levelFocus)
                {
                    FxLevelGridFocus.transform.parent = tsLevel;
                    FxLevelGridFocus.transform.localPosition = Vector3.zero;
                    FxLevelGridFocus.SetActive(true);
                }
                // Listeners are added only here. RefreshStar does not add them, so calling InitUI
                // again would stack a second handler on each button.
                tsLevel.GetComponent<Button>().onClick.AddListener(() => OnClickBtnLevel(index));
            }
        }
    }

    /// <summary>
    /// Same pass as InitUI, without rewriting labels or listeners, plus the mode-specific grid,
    /// arrow and title sprites. Only the tip whose position equals the mode number stays visible.
    /// </summary>
    public void RefreshStar()
    {
        levelFocus = UserInfo.GetModeFocusLevel((int)curMode);
        FxLevelGridFocus.SetActive(false);
        int allStarCount = UserInfo.GetAllStarCount();
        for (int i = 0; i < CHAPTER_COUNT_PER_MODE; ++i)
        {
            TsGrid[i].Find("ImageLockMask").gameObject.SetActive(allStarCount < LEVEL_COUNT_PER_CHAPTER * i);
            for (int j = 0; j < LEVEL_COUNT_PER_CHAPTER; ++j)
            {
                int level = j + 1;
                // 从0开始
                int index = i * LEVEL_COUNT_PER_CHAPTER + j;
                Transform tsLevel = TsGrid[i].Find("GridLevel/LevelItem (" + level.ToString() + ")");
                int levelStar = UserInfo.GetLevelStar(index, (int)curMode);
                tsLevel.Find("Image").gameObject.SetActive(levelStar > 0);
                if (levelStar > 0)
                {
                    tsLevel.Find("Image").GetComponent<Image>().sprite = StarSourceSprite[levelStar - 1];
                }
                tsLevel.GetComponent<Image>().sprite = LevelGridSprite[(int)curMode];
                bool isLock = index > levelFocus;
                tsLevel.GetComponent<Button>().interactable = !isLock;
                tsLevel.Find("TextLevelItem").gameObject.SetActive(!isLock);
                tsLevel.Find("ImageLock").gameObject.SetActive(isLock);
                if (index == levelFocus)
                {
                    FxLevelGridFocus.transform.parent = tsLevel;
                    FxLevelGridFocus.transform.localPosition = Vector3.zero;
                    FxLevelGridFocus.SetActive(true);
                }
            }
        }

        TsChapterLeft.GetComponent<Image>().sprite = LevelChapterArrowSprite[(int)curMode];
        TsChapterRight.GetComponent<Image>().sprite = LevelChapterArrowSprite[(int)curMode];
        TsChapterTitleBg.GetComponent<Image>().sprite = LevelChapterTitleBgSprite[(int)curMode];
        for (int i = 0; i < TextChapterTips.Length; ++i)
        {
            TextChapterTips[i].gameObject.SetActive( i == (int)curMode);
        }
    }

    public void OnClickBtnLevel(int n)
    {
        UIManager.CloseUI(UIType.UIMainMenu);
        // Closes the main menu and starts a game at the zero-based level index in the current
        // mode.
        new Game(n, curMode);
    }

    public void OnValueChangedByScrollView(Vector2 v)
    {
    }

    public void SetBotImage(string s)
    {

    }

    public void OnGridChange(ScrollRectCenterOnGrid.ScrollRectCenterOnGridParam param)
    {
        curGridIndex = param.index;
        RefreshChapterText();
        // The label fades to the alpha supplied by the scroll view over 0.2 seconds.
        TextChapter.CrossFadeAlpha(param.alpha, 0.2f, false);
    }

    private void RefreshChapterText()
    {
        TextChapter.text = DataManager.GetText("Chapter") + " " + (curGridIndex + 1).ToString();
    }

    public void OnGridSelect(int index)
    {
        curGridIndex = index;
        TsChapterPageDots[index].isOn = true;
        TsChapterLeft.gameObject.SetActive(index != 0);
        // Arrows are hidden at the ends: the left one on the first page dot, the right one on the
        // last.
        TsChapterRight.gameObject.SetActive(index != TsChapterPageDots.Length - 1);
        RefreshChapterText();
    }

    public void OnChangeMode(int mode)
    {
        // Mode switches are ignored while the scroll view is being dragged or when the mode is
        // unchanged. The grid is not redrawn here; RefreshStar runs later in OnPanelLevelRewind.
        if (scrollRect.IsDragging)
        {
            return;
        }
        if (mode == (int)curMode)
        {
            return;
        }
        curMode = (ChapterMode)mode;
        Debug.Log("OnChangeMode:" + curMode);
        
        TsPanelLevel.GetComponent<DOTweenAnimation>().DORewind();
    }

    public void OnPanelLevelRewind()
    {
        Debug.Log("OnPanelLevelRewind");
        UIStart.OnChangeBgMode(curMode);
        RefreshStar();
        FocusCurChapter();
        // Both FocusCurChapter and CheckCongratulations read lastGameResult, so it is cleared only
        // after them.
        CheckCongratulations();
        lastGameResult = null;
        TsPanelLevel.GetComponent<DOTweenAnimation>().DOPlay();
    }

    private void FocusCurChapter()
    {
        if (lastGameResult == null)
        {
            int levelCur = UserInfo.GetModeFocusLevel((int)curMode);
            // Example: focus level 25 gives chapter 25 / 12 = 2, the third page.
            int chapterIndex = levelCur / LEVEL_COUNT_PER_CHAPTER;
            scrollRect.MoveToIndex(chapterIndex);
        }
        else
        {
            int chapterIndex = lastGameResult.Level / LEVEL_COUNT_PER_CHAPTER;
            scrollRect.MoveToIndex(chapterIndex);
        }
    }

    private void CheckCongratulations()
    {
        // Fires only for a win on the last level (index 47, so 47 + 1 >= 48). The reward opens
        // just once, since DoPassedAllLevels sets the flag checked next.
        if(lastGameResult != null && lastGameResult.IsWin && lastGameResult.Level + 1 >= CHAPTER_COUNT_PER_MODE * LEVEL_COUNT_PER_CHAPTER)
        {
            if (!UserInfo.IsHasedPassedAllLevels())
            {
                UIManager.OpenUI(UIType.UIReward, CanvasType.UIMain, true);
                UserInfo.DoPassedAllLevels();
            }
        }
    }

    public void OnBtnChapterArrow(int value)
    {
        // value is added to the current page; results outside 0 to 3 and calls made while dragging
        // are ignored.
        int index = curGridIndex + value;
        if(index < 0 || index > CHAPTER_COUNT_PER_MODE - 1)
        {
            return;
        }
        if (scrollRect.IsDragging)
        {
            return;
        }
        scrollRect.MoveToIndex(index,false);
    }

    protected override void OnDestroy()
    {
        Instance = null;
        // Unsubscribes the locale handler added in Start, so the destroyed screen is no longer
        // called on language changes.
        Localization.Instance.LocaleChanged -= OnRefreshText;
        base.OnDestroy();
        
    }
}
