// The start: the Unity player's part. It makes the first scene's one object, a GameObject with Main, and runs
// frames until Application.Quit or the seconds given on the command line (default 5) pass. The log goes to
// standard output.
using System.Globalization;
using UnityEngine;

float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5;
const float frame = 1 / 30f;
new GameObject("Main").AddComponent<Main>();
for (float t = 0; t < seconds && !Player.quitRequested; t += frame)
{
    Player.Step(frame);
}
