// Stand-in for part of the Unity engine (Transform, RectTransform), written for this project's
// tests and example host; no renderer, plain.
using System;
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>
/// Place in the hierarchy plus position and scale. Rotation is only stored: world position is
/// the parent's position plus the local position scaled by the parent's lossy scale.
/// </summary>
public class Transform : Component
{
    internal Transform _parent;
    internal List<Transform> _children = new();

    internal Transform() { }

    public Vector3 localPosition { get; set; }

    public Vector3 localScale { get; set; } = Vector3.one;

    public Quaternion localRotation { get; set; } = Quaternion.identity;

    /// <summary>The parent; setting it keeps the world position.</summary>
    public Transform parent { get => _parent; set => SetParent(value, true); }

    public void SetParent(Transform parent) => SetParent(parent, true);

    /// <summary>Moves under <paramref name="parent"/> (null: a root), as last child.</summary>
    public void SetParent(Transform parent, bool worldPositionStays)
    {
        if (ReferenceEquals(parent, _parent)) return;
        Attach(parent, worldPositionStays);
        gameObject.SyncTree();
    }

    // Relinks without running scripts; the caller syncs.
    internal void Attach(Transform parent, bool worldPositionStays)
    {
        Vector3 world = position, scale = lossyScale;
        _parent?._children.Remove(this);
        _parent = parent;
        parent?._children.Add(this);
        if (!worldPositionStays) return;
        position = world;
        localScale = parent is null ? scale : Vector3.Divide(scale, parent.lossyScale);
    }

    public int childCount => _children.Count;

    public Transform GetChild(int index) => _children[index];

    /// <summary>A direct child by name; "a/b" goes down one level per part.</summary>
    public Transform Find(string name)
    {
        Transform t = this;
        foreach (string part in name.Split('/'))
        {
            t = t._children.Find(c => c.name == part);
            if (t is null) return null;
        }
        return t;
    }

    public int GetSiblingIndex() => _parent is null ? 0 : _parent._children.IndexOf(this);

    public void SetSiblingIndex(int index)
    {
        if (_parent is null) return;
        List<Transform> siblings = _parent._children;
        siblings.Remove(this);
        siblings.Insert(Math.Clamp(index, 0, siblings.Count), this);
    }

    public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

    /// <summary>World position.</summary>
    public Vector3 position
    {
        get => _parent is null ? localPosition : _parent.TransformPoint(localPosition);
        set => localPosition = _parent is null ? value : Vector3.Divide(value - _parent.position, _parent.lossyScale);
    }

    /// <summary>Scale in the world: the product of the scales up the hierarchy.</summary>
    public Vector3 lossyScale => _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

    /// <summary>A local point in world space (rotation ignored).</summary>
    public Vector3 TransformPoint(Vector3 p) => position + Vector3.Scale(p, lossyScale);
}

/// <summary>
/// A UI transform. The anchored values are stored apart from localPosition; rect follows the
/// parent's rect, anchors and sizeDelta.
/// </summary>
public sealed class RectTransform : Transform
{
    internal RectTransform() { }

    public Vector2 anchorMin { get; set; } = new(0.5f, 0.5f);

    public Vector2 anchorMax { get; set; } = new(0.5f, 0.5f);

    public Vector2 pivot { get; set; } = new(0.5f, 0.5f);

    public Vector2 anchoredPosition { get; set; }

    public Vector2 sizeDelta { get; set; } = new(100f, 100f);

    /// <summary>Lower-left corner relative to the lower-left anchor; setting it keeps offsetMax.</summary>
    public Vector2 offsetMin
    {
        get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
        set
        {
            Vector2 max = offsetMax;
            sizeDelta = max - value;
            anchoredPosition = value + Vector2.Scale(sizeDelta, pivot);
        }
    }

    /// <summary>Upper-right corner relative to the upper-right anchor; setting it keeps offsetMin.</summary>
    public Vector2 offsetMax
    {
        get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
        set
        {
            Vector2 min = offsetMin;
            sizeDelta = value - min;
            anchoredPosition = min + Vector2.Scale(sizeDelta, pivot);
        }
    }

    /// <summary>The rectangle in local space, around the pivot.</summary>
    public Rect rect
    {
        get
        {
            Vector2 parentSize = _parent is RectTransform p ? p.rect.size : Vector2.zero;
            Vector2 size = Vector2.Scale(parentSize, anchorMax - anchorMin) + sizeDelta;
            return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
        }
    }
}
