// Stand-in for part of the Unity engine (UnityEngine.Events), written for this project's tests and
// example host; no renderer, plain.
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();

public delegate void UnityAction<T0>(T0 arg0);

/// <summary>Base of the events.</summary>
public abstract class UnityEventBase { }

/// <summary>A list of listeners called in order.</summary>
public class UnityEvent : UnityEventBase
{
    private readonly List<UnityAction> _listeners = new();

    public void AddListener(UnityAction call) => _listeners.Add(call);

    public void RemoveListener(UnityAction call) => _listeners.Remove(call);

    public void RemoveAllListeners() => _listeners.Clear();

    /// <summary>Calls the listeners there were when it started.</summary>
    public void Invoke()
    {
        foreach (UnityAction call in _listeners.ToArray()) call();
    }
}

/// <summary>A list of listeners called in order with one argument.</summary>
public class UnityEvent<T0> : UnityEventBase
{
    private readonly List<UnityAction<T0>> _listeners = new();

    public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

    public void RemoveListener(UnityAction<T0> call) => _listeners.Remove(call);

    public void RemoveAllListeners() => _listeners.Clear();

    /// <summary>Calls the listeners there were when it started.</summary>
    public void Invoke(T0 arg0)
    {
        foreach (UnityAction<T0> call in _listeners.ToArray()) call(arg0);
    }
}
