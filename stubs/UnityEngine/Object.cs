// Stand-in for part of the Unity engine (the base Object, Destroy, Instantiate), written for this
// project's tests and example host; no renderer, plain.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

/// <summary>Base of every engine object. A destroyed object compares equal to null.</summary>
public class Object
{
    private string _name = "";
    internal bool destroyed;
    // Set while OnDisable/OnDestroy run for a destroy, so the object is not destroyed twice.
    internal bool dying;

    /// <summary>The object's name.</summary>
    public virtual string name { get => _name; set => _name = value; }

    private static bool IsNull(Object o) => o is null || o.destroyed;

    /// <summary>Null and destroyed objects are equal; otherwise reference equality.</summary>
    public static bool operator ==(Object a, Object b)
    {
        bool an = IsNull(a), bn = IsNull(b);
        return an || bn ? an && bn : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);

    /// <summary>True when the object exists and is not destroyed.</summary>
    public static implicit operator bool(Object o) => !IsNull(o);

    /// <summary>Destroys the object at once (Unity waits for the end of the frame; a simplification).</summary>
    public static void Destroy(Object obj)
    {
        if (IsNull(obj) || obj.dying) return;
        switch (obj)
        {
            case Transform:
                return;
            case GameObject go:
                go.DestroyTree();
                break;
            case Component c:
                c.gameObject.RemoveComponent(c);
                break;
            default:
                obj.destroyed = true;
                break;
        }
    }

    /// <summary>Destroys the object at once.</summary>
    public static void DestroyImmediate(Object obj) => Destroy(obj);

    /// <summary>Copies the object (for a GameObject or Component, its whole GameObject tree) under <paramref name="parent"/>; keeps the world position when asked.</summary>
    public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        => (T)Copy(original, parent, instantiateInWorldSpace, null, default);

    /// <summary>Copies the object as a root placed at <paramref name="position"/> and <paramref name="rotation"/>.</summary>
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        => (T)Copy(original, null, false, position, rotation);

    internal Object Shallow()
    {
        var copy = (Object)MemberwiseClone();
        copy.destroyed = copy.dying = false;
        return copy;
    }

    private static Object Copy(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion rotation)
    {
        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        GameObject source = original as GameObject ?? (original as Component)?.gameObject;
        if (source is null)
        {
            Object asset = original.Shallow();
            map[original] = asset;
            FixFields(asset, map);
            asset.name = original.name + "(Clone)";
            return asset;
        }

        var made = new List<Object>();
        GameObject root = source.CloneTree(map, made);
        foreach (Object o in made) FixFields(o, map);
        root.name = source.name + "(Clone)";
        Transform t = root.transform;
        if (position.HasValue)
        {
            t.localPosition = position.Value;
            t.localRotation = rotation;
        }
        else if (parent is not null)
        {
            if (worldSpace)
            {
                t.localPosition = source.transform.position;
                t.localScale = source.transform.lossyScale;
            }
            t.Attach(parent, worldSpace);
        }
        root.SyncTree();
        return (Object)map[original];
    }

    // Engine bookkeeping (parent, children, components, flags) is set up by CloneTree, not here.
    private static readonly HashSet<Type> Bookkeeping = new()
    {
        typeof(Object), typeof(GameObject), typeof(Component), typeof(Transform), typeof(RectTransform), typeof(MonoBehaviour),
    };

    private static readonly ConcurrentDictionary<Type, FieldInfo[]> FieldCache = new();

    private static readonly MethodInfo CloneMethod =
        typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

    private static FieldInfo[] Fields(Type type) => FieldCache.GetOrAdd(type, static type =>
    {
        var list = new List<FieldInfo>();
        for (Type t = type; t is not null && t != typeof(object); t = t.BaseType)
        {
            if (Bookkeeping.Contains(t)) continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.FieldType.IsValueType) list.Add(f);
        }
        return list.ToArray();
    });

    /// <summary>Points the reference fields of a fresh copy at their copies (see <see cref="CopyValue"/>).</summary>
    private static void FixFields(object target, Dictionary<object, object> map)
    {
        foreach (FieldInfo f in Fields(target.GetType()))
        {
            object value = f.GetValue(target);
            object copy = CopyValue(value, map);
            if (!ReferenceEquals(value, copy)) f.SetValue(target, copy);
        }
    }

    /// <summary>
    /// Objects inside the copied tree map to their copies, others stay. Events come back empty,
    /// arrays and lists are copied, and [Serializable] classes are deep-copied.
    /// </summary>
    private static object CopyValue(object value, Dictionary<object, object> map)
    {
        switch (value)
        {
            case null:
                return null;
            case Object o:
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            case Events.UnityEventBase e:
                return Activator.CreateInstance(e.GetType(), true);
            case string or Delegate:
                return value;
            case Array a when a.Rank == 1:
                var array = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < array.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                return array;
        }

        Type type = value.GetType();
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var list = (IList)Activator.CreateInstance(type);
            foreach (object item in (IList)value) list.Add(CopyValue(item, map));
            return list;
        }
        if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
        {
            if (map.TryGetValue(value, out object done)) return done;
            object copy = CloneMethod.Invoke(value, null);
            map[value] = copy;
            FixFields(copy, map);
            return copy;
        }
        return value;
    }
}
