// Stand-in for part of the Unity engine (Texture, Texture2D, Sprite, Material), written for this
// project's tests and example host; no renderer, plain.
using System;

namespace UnityEngine;

public enum TextureFormat { RGBA32, ARGB32, RGB24 }

public enum TextureWrapMode { Repeat, Clamp }

/// <summary>Base of textures.</summary>
public class Texture : Object
{
    public int width { get; protected set; }
    public int height { get; protected set; }
}

/// <summary>A texture holding its pixels in memory until made unreadable.</summary>
public sealed class Texture2D : Texture
{
    private Color32[] _pixels;

    public Texture2D(int width, int height, TextureFormat format, bool mipChain)
    {
        this.width = width;
        this.height = height;
        _pixels = new Color32[width * height];
    }

    public TextureWrapMode wrapMode { get; set; }

    /// <summary>False once Apply has dropped the pixels.</summary>
    public bool isReadable => _pixels is not null;

    /// <summary>Copies the pixels in, row by row from the bottom.</summary>
    public void SetPixels32(Color32[] colors) => Array.Copy(colors, Readable(), Math.Min(colors.Length, _pixels.Length));

    public Color32[] GetPixels32() => (Color32[])Readable().Clone();

    /// <summary>Nothing to upload here; makeNoLongerReadable drops the pixels.</summary>
    public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
    {
        if (makeNoLongerReadable) _pixels = null;
    }

    private Color32[] Readable() => _pixels ?? throw new InvalidOperationException($"Texture '{name}' is not readable.");
}

/// <summary>A part of a texture to draw.</summary>
public sealed class Sprite : Object
{
    private Sprite() { }

    public Texture2D texture { get; private set; }
    public Rect rect { get; private set; }

    /// <summary>The pivot in pixels from the rect's lower-left corner.</summary>
    public Vector2 pivot { get; private set; }

    public float pixelsPerUnit { get; private set; }

    /// <summary>Makes a sprite; <paramref name="pivot"/> is given relative to the rect (0..1).</summary>
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new()
    {
        texture = texture,
        rect = rect,
        pivot = Vector2.Scale(pivot, rect.size),
        pixelsPerUnit = pixelsPerUnit,
    };
}

/// <summary>A material; holds nothing here.</summary>
public class Material : Object { }
