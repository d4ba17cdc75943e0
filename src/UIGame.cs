using UnityEngine.UI;
using FYUI;

/// <summary>
/// The board screen of a game; its one board handler gets the tapped square's index, y * 8 + x.
/// </summary>
public class UIGame : UIBase
{
    public Game game;
    public Text textStar2;
    public Text textStar3;

    public override void Open(object parameterOpen = null)
    {
        base.Open(parameterOpen);
        game = Game.Instance();
        textStar2.text = game.Star2.ToString();
        textStar3.text = game.Star3.ToString();
        if (UITopBar.Instance != null)
        {
            UITopBar.Instance.ShowBtnInBattle(true);
        }
    }

    public void OnClickGrid(int index)
    {
        game.OnClickPos(index % Game.MAP_X_MAX, index / Game.MAP_X_MAX);
    }

    private void EndGame()
    {
        game.Destroy();
        UIManager.CloseAllPopupUI();
        if (UITopBar.Instance != null)
        {
            UITopBar.Instance.ShowBtnInBattle(false);
        }
        Close();
        UIManager.DestroyUI(type);
    }

    /// <summary>
    /// A level goes back to the level map with its result, a test run back to the editor with its
    /// code, the editor back to the level map.
    /// </summary>
    public virtual void OnClickBtnReturn()
    {
        Game g = game;
        EndGame();
        if (g.CurLevel == -2)
        {
            new Game(-1, g.CurMode, g.MapCode);
        }
        else
        {
            UIManager.OpenUI(UIType.UILevelMap, CanvasType.Normal, g.CurLevel >= 0 ? new GameResult(g.CurLevel, g.IsWin) : null);
        }
    }

    public void OnClickBtnRestart()
    {
        Game g = game;
        EndGame();
        new Game(g.CurLevel, g.CurMode, g.MapCode);
    }

    public void OnClickBtnNextLevel()
    {
        Game g = game;
        if (g.CurLevel < 0 || g.CurLevel + 1 >= UILevelMap.CHAPTER_COUNT_PER_MODE * UILevelMap.LEVEL_COUNT_PER_CHAPTER)
        {
            OnClickBtnReturn();
            return;
        }
        EndGame();
        new Game(g.CurLevel + 1, g.CurMode);
    }
}
