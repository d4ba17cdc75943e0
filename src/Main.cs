// PLACEHOLDER (issue 5): compile-only, every member throws.
using UnityEngine;

public class Main : MonoBehaviour
{
    public static Main Instance { get; private set; }
    public static string StudioLink = "https://studio.example/";
    public static string StudioGameLink = "https://studio.example/game";
    public void OnUIStart() { throw new System.NotImplementedException(); }
}
