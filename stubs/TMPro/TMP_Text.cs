// Stand-in for part of the Unity engine's text package (TMPro), written for this project's tests and
// example host; no renderer, plain. Text is measured by a fixed-width estimate.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro;

public enum TextAlignmentOptions { Left, Center, Right }

public enum TextWrappingModes { NoWrap, Normal }

public enum TextOverflowModes { Overflow, Ellipsis }

/// <summary>A font; holds nothing here.</summary>
public class TMP_FontAsset : UnityEngine.Object { }

/// <summary>
/// A text graphic. Each character is 0.5 × fontSize wide and each line 1.2 × fontSize high;
/// rich-text tags take no room.
/// </summary>
public class TMP_Text : MaskableGraphic
{
    private static readonly Regex Tag = new("<[^<>]*>");

    public string text { get; set; } = "";
    public TMP_FontAsset font { get; set; }
    public Material fontSharedMaterial { get; set; }
    public float fontSize { get; set; } = 36f;
    public bool enableAutoSizing { get; set; }
    public float fontSizeMin { get; set; }
    public float fontSizeMax { get; set; }
    public bool richText { get; set; } = true;
    public TextAlignmentOptions alignment { get; set; }
    public TextWrappingModes textWrappingMode { get; set; }
    public TextOverflowModes overflowMode { get; set; }

    /// <summary>Width of the current text, wrapped at the rect's width when wrapping is on.</summary>
    public float preferredWidth => Measure(text, RectWidth).x;

    /// <summary>Height of the current text, wrapped at the rect's width when wrapping is on.</summary>
    public float preferredHeight => Measure(text, RectWidth).y;

    /// <summary>Size of <paramref name="text"/> on unlimited width.</summary>
    public Vector2 GetPreferredValues(string text) => Measure(text, 0f);

    /// <summary>Size of <paramref name="text"/>, wrapped at <paramref name="width"/> when wrapping is on; height is not a limit.</summary>
    public Vector2 GetPreferredValues(string text, float width, float height) => Measure(text, width);

    private float RectWidth => transform is RectTransform rt ? rt.rect.width : 0f;

    private Vector2 Measure(string s, float width)
    {
        s ??= "";
        if (richText) s = Tag.Replace(s, "");
        float charWidth = 0.5f * fontSize;
        bool wrap = textWrappingMode == TextWrappingModes.Normal && width > 0f;
        int lines = 0;
        int widest = 0;
        foreach (string line in s.Split('\n'))
        {
            if (!wrap)
            {
                widest = Mathf.Max(widest, line.Length);
                lines++;
                continue;
            }
            // Greedy: words go on the line while they fit; a word too long for any line stands alone.
            int length = -1;
            foreach (string word in line.Split(' '))
            {
                if (length >= 0 && (length + 1 + word.Length) * charWidth > width)
                {
                    widest = Mathf.Max(widest, length);
                    lines++;
                    length = -1;
                }
                length += 1 + word.Length;
            }
            widest = Mathf.Max(widest, length);
            lines++;
        }
        return new Vector2(widest * charWidth, lines * 1.2f * fontSize);
    }
}

/// <summary>A text graphic in the UI.</summary>
public class TextMeshProUGUI : TMP_Text { }
