/*
 * Victory popup. Opening it shows the mask and fills in the step count and star result from the
 * current Game. It shows one title star for each star earned and decides whether restart is
 * offered. Each button hides the mask and then passes control to the UIGame screen's matching
 * handler.
 */
using UnityEngine;
using UnityEngine.UI;
using FYUI;

public class UIWin : UIPopupBase
{
    public Text step;
    public Text star;
    public Image[] titleStars;

    public GameObject bgMask;

    public GameObject objBtnRestart;

    public override void Open(object parameterOpen = null)
    {
        base.Open(parameterOpen);
        bgMask.SetActive(true);

        Game g = Game.Instance();
        // Without a Game, the texts, stars and restart button keep their previous state.
        if(g != null)
        {
            int cur_star = g.GetResultStar();
            step.text = g.CurStep.ToString();
            star.text = cur_star.ToString();
            for (int i = 0; i < titleStars.Length; i++)
            {
                // Stars start at zero scale. For example, with 2 stars and 3 images, images 0 and
                // 1 are active and image 2 is hidden.
                titleStars[i].transform.localScale = Vector3.zero;
                titleStars[i].gameObject.SetActive(i < cur_star);
            }

            // On the final level, index 47 with 4 chapters of 12 levels, restart stays hidden
            // until all levels count as passed.
            if (g.CurLevel + 1 >= UILevelMap.CHAPTER_COUNT_PER_MODE * UILevelMap.LEVEL_COUNT_PER_CHAPTER && UserInfo.IsHasedPassedAllLevels() == false)
            {
                objBtnRestart.SetActive(false);
            }
            else
            {
                objBtnRestart.SetActive(true);
            }
        }
    }

    public void OnClickBtnReturn()
    {
        // The mask is hidden before the hand-off, so it does not stay over whatever screen UIGame
        // shows next.
        bgMask.SetActive(false);
        (UIManager.GetUI(FYUI.UIType.UIGame) as UIGame).OnClickBtnReturn();
    }

    public void OnClickBtnRestart()
    {
        bgMask.SetActive(false);
        (UIManager.GetUI(FYUI.UIType.UIGame) as UIGame).OnClickBtnRestart();
    }

    public void OnClickBtnNextLevel()
    {
        bgMask.SetActive(false);
        (UIManager.GetUI(FYUI.UIType.UIGame) as UIGame).OnClickBtnNextLevel();
    }

}
