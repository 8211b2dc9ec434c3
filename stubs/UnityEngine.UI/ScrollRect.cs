// Stand-in for part of the Unity engine (ScrollRect, LayoutElement, RectMask2D), written for this
// project's tests and example host; no renderer, plain.
namespace UnityEngine.UI;

/// <summary>A scrolling view; only its settings and velocity are kept.</summary>
public class ScrollRect : Behaviour
{
    public enum MovementType { Elastic, Clamped }

    public enum ScrollbarVisibility { AutoHide }

    public RectTransform content { get; set; }
    public RectTransform viewport { get; set; }
    public bool horizontal { get; set; } = true;
    public bool vertical { get; set; } = true;
    public MovementType movementType { get; set; } = MovementType.Elastic;
    public float scrollSensitivity { get; set; } = 1f;
    public bool inertia { get; set; } = true;
    public Scrollbar verticalScrollbar { get; set; }
    public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
    public Vector2 velocity { get; set; }

    public void StopMovement() => velocity = Vector2.zero;
}

/// <summary>Layout settings of one element.</summary>
public class LayoutElement : Behaviour
{
    /// <summary>When set, layout groups leave the element alone.</summary>
    public bool ignoreLayout { get; set; }
}

/// <summary>Clips children to the rect; nothing to clip here.</summary>
public class RectMask2D : Behaviour { }
