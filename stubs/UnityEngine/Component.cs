// Stand-in for part of the Unity engine (Component, Behaviour, MonoBehaviour), written for this
// project's tests and example host; no renderer, plain.
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace UnityEngine;

/// <summary>Something attached to a GameObject.</summary>
public class Component : Object
{
    internal GameObject _gameObject;

    public GameObject gameObject => _gameObject;

    public Transform transform => _gameObject._transform;

    /// <summary>The GameObject's name.</summary>
    public override string name { get => _gameObject.name; set => _gameObject.name = value; }

    public T GetComponent<T>() => _gameObject.GetComponent<T>();

    public T[] GetComponents<T>() => _gameObject.GetComponents<T>();

    public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);

    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);

    public T GetComponentInParent<T>(bool includeInactive = false) => _gameObject.GetComponentInParent<T>(includeInactive);
}

/// <summary>A component that can be switched on and off.</summary>
public class Behaviour : Component
{
    private bool _enabled = true;

    /// <summary>Switching a MonoBehaviour on or off while active calls OnEnable or OnDisable.</summary>
    public bool enabled
    {
        get => _enabled;
        set
        {
            if (_enabled == value) return;
            _enabled = value;
            (this as MonoBehaviour)?.Sync();
        }
    }

    public bool isActiveAndEnabled => _enabled && _gameObject.activeInHierarchy;
}

// The messages a script can get, in the order of MonoBehaviour's lookup table.
internal enum ScriptMessage { Awake, OnEnable, Start, Update, OnDisable, OnDestroy }

/// <summary>
/// A script. Awake, OnEnable, Start, Update, OnDisable and OnDestroy are found by reflection
/// and called as the engine would; an exception from one is logged to stderr.
/// </summary>
public class MonoBehaviour : Behaviour
{
    private static readonly string[] Names = Enum.GetNames<ScriptMessage>();
    private static readonly ConcurrentDictionary<Type, MethodInfo[]> Messages = new();

    internal bool awoken, started;
    // True between OnEnable and OnDisable.
    internal bool live;

    private bool Running => !dying && !destroyed && !_gameObject.dying && _gameObject.activeInHierarchy;

    internal bool CanUpdate => awoken && enabled && Running;

    /// <summary>Runs Awake if due, then OnEnable or OnDisable if the script's state changed.</summary>
    internal void Sync()
    {
        if (destroyed) return;
        if (!awoken && Running)
        {
            awoken = true;
            Send(ScriptMessage.Awake);
        }
        bool on = enabled && awoken && Running;
        if (on == live) return;
        live = on;
        Send(on ? ScriptMessage.OnEnable : ScriptMessage.OnDisable);
    }

    internal void Send(ScriptMessage message)
    {
        MethodInfo method = Messages.GetOrAdd(GetType(), Find)[(int)message];
        if (method is null) return;
        try
        {
            method.Invoke(this, null);
        }
        catch (TargetInvocationException e)
        {
            Console.Error.WriteLine(e.InnerException);
        }
    }

    private static MethodInfo[] Find(Type type)
    {
        var found = new MethodInfo[Names.Length];
        for (int i = 0; i < Names.Length; i++)
            for (Type t = type; t != typeof(MonoBehaviour) && found[i] is null; t = t.BaseType)
                found[i] = t.GetMethod(Names[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
        return found;
    }
}
