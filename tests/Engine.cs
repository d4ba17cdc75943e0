/*
 * Sets up the shared static engine state before each test and resets it afterwards; the assembly
 * attribute runs the tests one at a time because that state is shared.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty scene with its own saved data.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        Game.Instance()?.Destroy();
        Player.Reset();
        Player.persistentDataPath = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid());
        GameToolkit.Localization.Localization.Instance.CurrentLanguage = SystemLanguage.English;
        AdsManager.UpdateIdleTimer();
    }

    public void Dispose()
    {
        Player.Reset();
    }

    protected static T Make<T>(string name = "obj") where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }
}

/// <summary>
/// Counts OnEnable calls, so a test can see how often an object was enabled again.
/// </summary>
public class EnableCounter : MonoBehaviour
{
    public int count;
    void OnEnable() { count++; }
}
