// Stand-in for part of the Unity engine (renderers, CanvasGroup), written for this project's tests
// and example host; no renderer, plain.
namespace UnityEngine;

/// <summary>Something drawn in the world; only its box is kept.</summary>
public class Renderer : Component
{
    /// <summary>The box in the object's own space.</summary>
    public Bounds localBounds { get; set; }

    /// <summary>The box in the world: moved by the position and scaled by the lossy scale (rotation ignored).</summary>
    public Bounds bounds
    {
        get
        {
            Vector3 s = transform.lossyScale;
            return new Bounds(transform.position + Vector3.Scale(localBounds.center, s), Vector3.Scale(localBounds.size, Vector3.Abs(s)));
        }
        set
        {
            Vector3 s = transform.lossyScale;
            localBounds = new Bounds(Vector3.Divide(value.center - transform.position, s), Vector3.Divide(value.size, Vector3.Abs(s)));
        }
    }
}

public class MeshRenderer : Renderer { }

public class SkinnedMeshRenderer : Renderer { }

/// <summary>Fades and blocks a UI subtree.</summary>
public class CanvasGroup : Behaviour
{
    public float alpha { get; set; } = 1f;
    public bool blocksRaycasts { get; set; } = true;
    public bool interactable { get; set; } = true;

    /// <summary>When set, groups further up do not count.</summary>
    public bool ignoreParentGroups { get; set; }
}
