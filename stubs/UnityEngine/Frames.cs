// Stand-in for part of the Unity engine (the player loop, Time), written for this project's
// tests and example host; no renderer, plain.
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>The host's handle on the player loop (a stand-in only; Unity has no such class).</summary>
public static class Frames
{
    // Live objects and scripts in the order they were made; destroyed ones are dropped lazily.
    internal static readonly List<GameObject> Objects = new();
    internal static readonly List<MonoBehaviour> Behaviours = new();

    /// <summary>Moves Time on by one frame, then runs Start (once) and Update on every running script.</summary>
    public static void Step(float deltaTime)
    {
        Time.deltaTime = deltaTime * Time.timeScale;
        Time.unscaledTime += deltaTime;
        Time.time += Time.deltaTime;
        Prune();
        foreach (MonoBehaviour b in Behaviours.ToArray())
        {
            if (!b.CanUpdate) continue;
            if (!b.started)
            {
                b.started = true;
                b.Send(ScriptMessage.Start);
                if (!b.CanUpdate) continue;
            }
            b.Send(ScriptMessage.Update);
        }
    }

    /// <summary>Destroys every root GameObject (a fresh world; Time is not reset).</summary>
    public static void DestroyAll()
    {
        foreach (GameObject go in Objects.ToArray())
            if (!go.destroyed && go._transform._parent is null) Object.Destroy(go);
        Prune();
    }

    private static void Prune()
    {
        Objects.RemoveAll(o => o.destroyed);
        Behaviours.RemoveAll(b => b.destroyed);
    }
}

/// <summary>Frame time, moved on by <see cref="Frames.Step"/>.</summary>
public static class Time
{
    /// <summary>Scaled seconds since start.</summary>
    public static float time { get; internal set; }

    public static float unscaledTime { get; internal set; }

    public static float deltaTime { get; internal set; }

    /// <summary>Multiplies deltaTime; 1 by default.</summary>
    public static float timeScale { get; set; } = 1f;
}
