/// <summary>
/// What the level map is handed when a game ends.
/// </summary>
public class GameResult
{
    public int Level;
    public bool IsWin;

    public GameResult(int level, bool isWin)
    {
        Level = level;
        IsWin = isWin;
    }
}
