// Stand-in for the game's networking, written for this project's tests and example host. This
// process is one peer. Each networked object has a ZDO (its saved data, with an owner and a
// revision that goes up on each change) and RPCs that reach the owner. An object owned by another
// peer has its RPCs answered as that peer would: the call is delivered after a round trip, on a
// later frame, while GetUID() is that peer's id; its answer comes back the same way.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ZNet
{
    /// <summary>Time a call takes to reach another peer.</summary>
    public const float Latency = 0.25f;

    private static long s_current = 1;

    /// <summary>The id of the peer whose code runs now: this one, or another answering its RPCs.</summary>
    public static long GetUID() => s_current;

    internal static void RunAs(long peer, Action action)
    {
        long self = s_current;
        s_current = peer;
        try
        {
            action();
        }
        finally
        {
            s_current = self;
        }
    }
}

public class ZDO
{
    private readonly Dictionary<int, string> m_strings = new Dictionary<int, string>();
    private long m_owner;

    public uint DataRevision;

    public long GetOwner() => m_owner;

    public void SetOwner(long uid)
    {
        m_owner = uid;
    }

    public string GetString(int hash, string defaultValue = "") => m_strings.TryGetValue(hash, out string value) ? value : defaultValue;

    public void Set(int hash, string value)
    {
        if (GetString(hash, null) != value)
        {
            m_strings[hash] = value;
            DataRevision++;
        }
    }

    /// <summary>The saved strings, for the host's listing.</summary>
    public IEnumerable<string> GetStrings() => m_strings.Values;
}

public class ZNetView : MonoBehaviour
{
    private sealed class Call
    {
        internal long Sender;
        internal long Target;
        internal string Method;
        internal object[] Parameters;
        internal float Due;
    }

    private readonly Dictionary<string, Delegate> m_functions = new Dictionary<string, Delegate>();
    private readonly List<Call> m_calls = new List<Call>();
    private ZDO m_zdo;

    private void Awake()
    {
        m_zdo = new ZDO();
        m_zdo.SetOwner(ZNet.GetUID());
    }

    private void OnDestroy()
    {
        m_zdo = null;
    }

    public bool IsValid() => m_zdo != null;

    public ZDO GetZDO() => m_zdo;

    public bool IsOwner() => m_zdo != null && m_zdo.GetOwner() == ZNet.GetUID();

    public void Register<T>(string name, Action<long, T> f) => m_functions[name] = f;
    public void Register<T, U>(string name, Action<long, T, U> f) => m_functions[name] = f;
    public void Register<T, U, V>(string name, Action<long, T, U, V> f) => m_functions[name] = f;

    public void Unregister(string name)
    {
        m_functions.Remove(name);
    }

    /// <summary>Calls the method on the owner of this object.</summary>
    public void InvokeRPC(string method, params object[] parameters)
    {
        InvokeRPC(m_zdo.GetOwner(), method, parameters);
    }

    /// <summary>Runs at once on this peer; reaches another peer after the round trip.</summary>
    public void InvokeRPC(long targetID, string method, params object[] parameters)
    {
        var call = new Call { Sender = ZNet.GetUID(), Target = targetID, Method = method, Parameters = parameters, Due = Time.time + ZNet.Latency };
        if (targetID == ZNet.GetUID())
        {
            Deliver(call);
        }
        else
        {
            m_calls.Add(call);
        }
    }

    private void Update()
    {
        foreach (Call call in m_calls.Where(c => c.Due <= Time.time).ToList())
        {
            m_calls.Remove(call);
            ZNet.RunAs(call.Target, () => Deliver(call));
        }
    }

    private void Deliver(Call call)
    {
        if (m_zdo != null && m_functions.TryGetValue(call.Method, out Delegate f))
        {
            f.DynamicInvoke(new object[] { call.Sender }.Concat(call.Parameters).ToArray());
        }
    }
}

public static class StringExtensionMethods
{
    /// <summary>A hash of the text that is the same in every run and on every machine.</summary>
    public static int GetStableHashCode(this string str)
    {
        unchecked
        {
            int hash = (int)2166136261;
            foreach (char c in str)
            {
                hash = (hash ^ c) * 16777619;
            }
            return hash;
        }
    }
}
