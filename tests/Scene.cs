using FYUI;
using UnityEngine;
using Xunit;

/// <summary>
/// The start as the player makes it, and the screens it opened.
/// </summary>
public static class Scene
{
    // Returns after the start's first frame.
    public static Main Boot()
    {
        var main = new GameObject("Main").AddComponent<Main>();
        Player.Step();
        return main;
    }

    // The player's tap on the object at a path, as examples/Player hands it on.
    public static void Tap(string path)
    {
        Assert.Null(Player.Click(path));
    }

    public static T UI<T>(UIType type) where T : UIBase
    {
        return UIManager.GetUI(type) as T;
    }
}
