// Stand-in for part of the Unity engine (UI graphics), written for this project's tests and example
// host; no renderer, plain.
namespace UnityEngine.UI;

/// <summary>Something drawn in the UI; nothing is drawn here.</summary>
public class Graphic : Behaviour
{
    public Color color { get; set; } = Color.white;

    /// <summary>Whether the graphic catches pointer raycasts.</summary>
    public bool raycastTarget { get; set; } = true;

    public RectTransform rectTransform => (RectTransform)transform;
}

public class MaskableGraphic : Graphic { }

/// <summary>Draws a sprite.</summary>
public class Image : MaskableGraphic
{
    public enum Type { Sliced }

    public Sprite sprite { get; set; }
    public Type type { get; set; }
    public bool preserveAspect { get; set; }
    public float pixelsPerUnitMultiplier { get; set; } = 1f;
}
