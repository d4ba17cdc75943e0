// The start: the Unity player's part. It is the device (--platform, default the desktop), makes the first scene's
// one object, a GameObject with Main, gives the app focus after its first frame, and hands on the player's input
// read from standard input, one command a line, each followed by a frame:
//   wait S            runs S seconds of frames
//   click PATH        taps the active object at PATH (the first name through GameObject.Find, the rest through
//                     Transform.Find): a Button, a Toggle, or else a piece, which gets OnMouseDown; a tap on a board
//                     square also reaches the piece standing there
//   type PATH TEXT    types TEXT into an input field and ends the edit
//   slide PATH VALUE  moves a slider
//   focus false|true  the player leaves the app or comes back to it
//   show              prints the active objects of the open screens and the board, with their text and the pieces'
//                     squares
// Then it runs frames until Application.Quit or the seconds given (default 5) pass. Frames keep to real time, as on a
// device. The log goes to standard output.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

PlayerHost.Run(args, Console.IsInputRedirected ? Console.In : TextReader.Null);

public static class PlayerHost
{
    const float frame = 1 / 30f;
    static readonly System.Diagnostics.Stopwatch clock = new System.Diagnostics.Stopwatch();

    public static void Run(string[] args, TextReader input)
    {
        int at = Array.IndexOf(args, "--platform");
        if (at >= 0)
        {
            Player.platform = Enum.Parse<RuntimePlatform>(args[at + 1]);
            args = args.Where((a, i) => i != at && i != at + 1).ToArray();
        }
        if (Player.platform == RuntimePlatform.IPhonePlayer)
        {
            // The cloud save signs in at the login address the code names; here that is the login stand-in.
            Player.MapUrl("https://www.elnolin.example/", new LoginServer.LoginServer().Url);
        }
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5;

        clock.Restart();
        new GameObject("Main").AddComponent<Main>();
        Frame();
        Player.SetFocus(true);
        string line;
        while (!Player.quitRequested && (line = input.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            string error = Do(line.Trim());
            if (error != null)
            {
                Console.WriteLine("! " + error);
            }
            Frame();
        }
        while (Time.time < seconds && !Player.quitRequested)
        {
            Frame();
        }
    }

    static void Frame()
    {
        Player.Step(frame);
        double ahead = Time.time - clock.Elapsed.TotalSeconds;
        if (ahead > 0)
        {
            Thread.Sleep(TimeSpan.FromSeconds(ahead));
        }
    }

    // Carries out one command; returns what it could not do, or null.
    static string Do(string line)
    {
        var words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        int last = rest.LastIndexOf(' ');
        string path = last < 0 ? rest : rest.Substring(0, last);
        string value = last < 0 ? "" : rest.Substring(last + 1);
        float number;
        switch (words[0])
        {
            case "":
                return null;
            case "wait":
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return "wait needs seconds: " + line;
                for (float end = Time.time + number; Time.time < end && !Player.quitRequested;)
                {
                    Frame();
                }
                return null;
            case "click":
                return Player.Click(rest);
            case "type":
                return last < 0 ? "type needs a path and a text: " + line : Player.Type(path, value);
            case "slide":
                if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return "slide needs a path and a number: " + line;
                return Player.Slide(path, number);
            case "focus":
                if (!bool.TryParse(rest, out bool focus)) return "focus needs true or false: " + line;
                Player.SetFocus(focus);
                return null;
            case "show":
                Show();
                return null;
            default:
                return "unknown command: " + line;
        }
    }

    static void Show()
    {
        foreach (var root in Enum.GetNames(typeof(FYUI.CanvasType)).Append("Map").Select(GameObject.Find).Where(r => r != null))
        {
            foreach (var t in root.GetComponentsInChildren<Transform>().Skip(1))
            {
                string path = t.name;
                for (var p = t.parent; p != root.transform; p = p.parent)
                {
                    path = p.name + "/" + path;
                }
                if (root.name == "Map")
                {
                    path = "Map/" + path;
                }
                string text = t.GetComponent<Text>()?.text ?? t.GetComponent<InputField>()?.text;
                Sprite sprite = t.GetComponent<Image>()?.sprite;
                Unit unit = t.GetComponent<Unit>();
                Console.WriteLine(path + (text != null ? ": " + text : "") + (sprite != null ? " [" + sprite.name + "]" : "")
                    + (unit != null ? " at " + (unit.PosY * Game.MAP_X_MAX + unit.PosX) : ""));
            }
        }
    }
}
