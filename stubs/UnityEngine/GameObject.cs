// Stand-in for part of the Unity engine (GameObject), written for this project's tests and example
// host; no renderer, plain.
using System;
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>An object in the scene: a Transform first, then its other components.</summary>
public sealed class GameObject : Object
{
    internal List<Component> _components = new();
    internal Transform _transform;
    private bool _activeSelf = true;

    public GameObject(string name) : this(name, Type.EmptyTypes) { }

    /// <summary>Makes the object with the given components; typeof(RectTransform) makes its transform a RectTransform.</summary>
    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        _transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
        _transform._gameObject = this;
        _components.Add(_transform);
        Frames.Objects.Add(this);
        foreach (Type t in components)
            if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
    }

    public Transform transform => _transform;

    public GameObject gameObject => this;

    /// <summary>The object's own active flag.</summary>
    public bool activeSelf => _activeSelf;

    /// <summary>Active itself and all of its parents.</summary>
    public bool activeInHierarchy => _activeSelf && (_transform._parent is null || _transform._parent.gameObject.activeInHierarchy);

    /// <summary>Sets the active flag; scripts below get Awake, OnEnable or OnDisable as needed.</summary>
    public void SetActive(bool value)
    {
        if (_activeSelf == value) return;
        _activeSelf = value;
        SyncTree();
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    /// <summary>Adds a component; a MonoBehaviour on an active object is awoken and enabled at once.</summary>
    public Component AddComponent(Type type)
    {
        if (typeof(Transform).IsAssignableFrom(type))
        {
            if (type == typeof(RectTransform)) UseRectTransform();
            return _transform;
        }
        // UI graphics live on a RectTransform, as in Unity.
        if (typeof(UI.Graphic).IsAssignableFrom(type)) UseRectTransform();
        var c = (Component)Activator.CreateInstance(type, true);
        c._gameObject = this;
        _components.Add(c);
        if (c is MonoBehaviour mb)
        {
            Frames.Behaviours.Add(mb);
            mb.Sync();
        }
        return c;
    }

    public T GetComponent<T>()
    {
        foreach (Component c in _components)
            if (c is T t) return t;
        return default;
    }

    public T[] GetComponents<T>() => Collect<T>(_components);

    /// <summary>Self first, then children depth-first; inactive objects are skipped unless asked.</summary>
    public T GetComponentInChildren<T>(bool includeInactive = false)
    {
        foreach (Component c in InChildren(includeInactive))
            if (c is T t) return t;
        return default;
    }

    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Collect<T>(InChildren(includeInactive));

    /// <summary>Self, then up the parents; inactive objects are skipped unless asked.</summary>
    public T GetComponentInParent<T>(bool includeInactive = false)
    {
        for (Transform p = _transform; p is not null; p = p._parent)
        {
            if (!includeInactive && !p.gameObject.activeInHierarchy) continue;
            foreach (Component c in p.gameObject._components)
                if (c is T t) return t;
        }
        return default;
    }

    private static T[] Collect<T>(IEnumerable<Component> components)
    {
        var found = new List<T>();
        foreach (Component c in components)
            if (c is T t) found.Add(t);
        return found.ToArray();
    }

    private IEnumerable<Component> InChildren(bool includeInactive)
    {
        if (!includeInactive && !activeInHierarchy) yield break;
        foreach (Component c in _components) yield return c;
        foreach (Transform child in _transform._children)
            foreach (Component c in child.gameObject.InChildren(includeInactive)) yield return c;
    }

    /// <summary>Brings every script in the subtree in line with its state (parents first, in component order).</summary>
    internal void SyncTree()
    {
        foreach (Component c in _components.ToArray())
            if (c is MonoBehaviour mb) mb.Sync();
        foreach (Transform child in _transform._children.ToArray())
            child.gameObject.SyncTree();
    }

    internal void RemoveComponent(Component c)
    {
        c.dying = true;
        if (c is MonoBehaviour mb)
        {
            mb.Sync();
            if (mb.awoken) mb.Send(ScriptMessage.OnDestroy);
        }
        _components.Remove(c);
        c.destroyed = true;
    }

    internal void DestroyTree()
    {
        var all = new List<GameObject>();
        AddTree(all);
        foreach (GameObject g in all) g.dying = true;
        foreach (GameObject g in all)
            foreach (Component c in g._components.ToArray())
                if (c is MonoBehaviour mb) mb.Sync();
        foreach (GameObject g in all)
            foreach (Component c in g._components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) mb.Send(ScriptMessage.OnDestroy);
        _transform.Attach(null, false);
        foreach (GameObject g in all)
        {
            g.destroyed = true;
            foreach (Component c in g._components) c.destroyed = true;
        }
    }

    private void AddTree(List<GameObject> all)
    {
        all.Add(this);
        foreach (Transform child in _transform._children) child.gameObject.AddTree(all);
    }

    /// <summary>Copies this tree (objects and components) for Instantiate; field values are fixed up afterwards.</summary>
    internal GameObject CloneTree(Dictionary<object, object> map, List<Object> made)
    {
        var copy = (GameObject)Shallow();
        copy._components = new List<Component>();
        map[this] = copy;
        made.Add(copy);
        Frames.Objects.Add(copy);
        foreach (Component c in _components)
        {
            var cc = (Component)c.Shallow();
            cc._gameObject = copy;
            copy._components.Add(cc);
            map[c] = cc;
            made.Add(cc);
            if (cc is Transform t)
            {
                t._parent = null;
                t._children = new List<Transform>();
                copy._transform = t;
            }
            else if (cc is MonoBehaviour mb)
            {
                mb.awoken = mb.started = mb.live = false;
                Frames.Behaviours.Add(mb);
            }
        }
        foreach (Transform child in _transform._children)
        {
            GameObject childCopy = child.gameObject.CloneTree(map, made);
            childCopy._transform._parent = copy._transform;
            copy._transform._children.Add(childCopy._transform);
        }
        return copy;
    }

    // Swaps a plain Transform for a RectTransform in place, keeping parent, children and values.
    private void UseRectTransform()
    {
        if (_transform is RectTransform) return;
        Transform old = _transform;
        var rt = new RectTransform
        {
            _gameObject = this,
            _parent = old._parent,
            _children = old._children,
            localPosition = old.localPosition,
            localRotation = old.localRotation,
            localScale = old.localScale,
        };
        foreach (Transform child in rt._children) child._parent = rt;
        if (old._parent is not null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
        _components[0] = rt;
        _transform = rt;
        old.destroyed = true;
    }
}
