// Stand-in for part of the Unity engine (UnityEngine.Events), written for this project's tests and
// example host; no renderer, plain.
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();

/// <summary>Base of the events.</summary>
public abstract class UnityEventBase { }

/// <summary>A list of listeners called in order.</summary>
public class UnityEvent : UnityEventBase
{
    private readonly List<UnityAction> _listeners = new();

    public void AddListener(UnityAction call) => _listeners.Add(call);

    /// <summary>Calls the listeners there were when it started.</summary>
    public void Invoke()
    {
        foreach (UnityAction call in _listeners.ToArray()) call();
    }
}

/// <summary>An event with one argument; nothing here listens to it or sends it.</summary>
public class UnityEvent<T0> : UnityEventBase { }
