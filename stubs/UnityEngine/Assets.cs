// Stand-in for part of the Unity engine (Texture, Texture2D, Sprite, Material), written for this
// project's tests and example host; no renderer, plain.
using System;

namespace UnityEngine;

public enum TextureFormat { RGBA32 }

public enum TextureWrapMode { Clamp }

/// <summary>Base of textures.</summary>
public class Texture : Object { }

/// <summary>A texture holding its pixels in memory until made unreadable.</summary>
public sealed class Texture2D : Texture
{
    private Color32[] _pixels;

    public Texture2D(int width, int height, TextureFormat format, bool mipChain)
    {
        _pixels = new Color32[width * height];
    }

    public TextureWrapMode wrapMode { get; set; }

    /// <summary>Copies the pixels in, row by row from the bottom.</summary>
    public void SetPixels32(Color32[] colors) => Array.Copy(colors, Readable(), Math.Min(colors.Length, _pixels.Length));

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

    /// <summary>Makes a sprite; nothing here reads its texture, rect, pivot or scale.</summary>
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new();
}

/// <summary>A material; holds nothing here.</summary>
public class Material : Object { }
