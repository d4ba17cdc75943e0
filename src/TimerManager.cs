/*
 * Runs delayed and repeating callbacks from one object that is made on first use and survives
 * scene loads. Each timer gets an increasing id and sits in a list, and Update ticks it once its
 * nextTime is reached. Tick reschedules the timer, counts it down and removes it at zero before
 * its callbacks run, so callbacks may add or clear timers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Timer
{
    public int id;
    public float nextTime;
    public float interval;
    // -1 runs forever.
    public int times;
    public Action onTick;
    public Action onEnd;
}

/// <summary>
/// Timers run from the frames of one object that the first timer creates.
/// </summary>
public class TimerManager : MonoBehaviour
{
    private static TimerManager m_Instance;
    /// <summary>
    /// Ids start at 1 and are never reused.
    /// </summary>
    private static int lastId;

    private List<Timer> timers = new List<Timer>();

    private static Timer AddTimer(Timer timer)
    {
        if (m_Instance == null)
        {
            m_Instance = new GameObject("TimerManager").AddComponent<TimerManager>();
            DontDestroyOnLoad(m_Instance.gameObject);
        }
        timer.id = ++lastId;
        m_Instance.timers.Add(timer);
        return timer;
    }

    public static Timer SetTimeout(float seconds, Action callback)
    {
        return AddTimer(new Timer { nextTime = Time.time + seconds, times = 1, onTick = callback });
    }

    /// <summary>
    /// The first tick comes after delay seconds (at once with tickNow), then one every intervalMs
    /// milliseconds, times in all; onEnd runs after the last.
    /// </summary>
    public static Timer SetInterval(float delay, int times, float intervalMs, bool tickNow, Action onEnd, Action onTick)
    {
        // delay is in seconds and intervalMs in milliseconds. With delay 0.5, intervalMs 200 and
        // times 3 at time t, ticks come at t+0.5, t+0.7 and t+0.9. With tickNow they come at t,
        // t+0.7 and t+0.9.
        Timer timer = AddTimer(new Timer { nextTime = Time.time + delay, interval = intervalMs / 1000f, times = times, onTick = onTick, onEnd = onEnd });
        if (tickNow)
        {
            m_Instance.Tick(timer);
        }
        return timer;
    }

    public static void ClearTimer(int id, bool callEnd)
    {
        if (m_Instance == null)
        {
            return;
        }
        Timer timer = m_Instance.timers.Find(t => t.id == id);
        if (timer != null)
        {
            m_Instance.timers.Remove(timer);
            if (callEnd && timer.onEnd != null)
            {
                timer.onEnd();
            }
        }
    }

    private void Tick(Timer timer)
    {
        timer.nextTime += timer.interval;
        // A negative count never reaches zero, so the timer repeats for good; times 0 ends after
        // one tick, as 1 does.
        if (timer.times > 0)
        {
            --timer.times;
        }
        if (timer.times == 0)
        {
            timers.Remove(timer);
        }
        if (timer.onTick != null)
        {
            timer.onTick();
        }
        if (timer.times == 0 && timer.onEnd != null)
        {
            timer.onEnd();
        }
    }

    void Update()
    {
        // Iterates a copy, so timers added meanwhile wait a frame and Contains skips those a
        // callback cleared. A timer several intervals behind ticks once a frame until it catches
        // up.
        foreach (var timer in timers.ToArray())
        {
            if (timers.Contains(timer) && Time.time >= timer.nextTime)
            {
                Tick(timer);
            }
        }
    }
}
