// Stand-in for part of the Unity engine (Mathf), written for this project's tests and example
// host; no renderer, plain.
using System;
using System.Linq;

namespace UnityEngine;

/// <summary>Float maths helpers.</summary>
public static class Mathf
{
    public const float PI = MathF.PI;

    public static float Max(float a, float b) => a > b ? a : b;
    public static int Max(int a, int b) => a > b ? a : b;
    public static float Min(float a, float b) => a < b ? a : b;
    public static int Min(int a, int b) => a < b ? a : b;

    /// <summary>The largest value, or 0 for none.</summary>
    public static float Max(params float[] values) => values.Length == 0 ? 0f : values.Max();
    /// <summary>The largest value, or 0 for none.</summary>
    public static int Max(params int[] values) => values.Length == 0 ? 0 : values.Max();
    /// <summary>The smallest value, or 0 for none.</summary>
    public static float Min(params float[] values) => values.Length == 0 ? 0f : values.Min();
    /// <summary>The smallest value, or 0 for none.</summary>
    public static int Min(params int[] values) => values.Length == 0 ? 0 : values.Min();

    public static float Abs(float f) => MathF.Abs(f);
    public static int Abs(int value) => Math.Abs(value);
    public static float Ceil(float f) => MathF.Ceiling(f);
    public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
    public static float Floor(float f) => MathF.Floor(f);
    public static int FloorToInt(float f) => (int)MathF.Floor(f);

    /// <summary>Rounds to the nearest whole number; halves go to the even one.</summary>
    public static float Round(float f) => MathF.Round(f);
    public static int RoundToInt(float f) => (int)MathF.Round(f);

    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
    public static float Clamp01(float value) => Clamp(value, 0f, 1f);

    public static float Sqrt(float f) => MathF.Sqrt(f);
    public static float Sin(float f) => MathF.Sin(f);
    public static float Cos(float f) => MathF.Cos(f);

    /// <summary>From a to b by t, with t clamped to 0..1.</summary>
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

    /// <summary>From one value to the other along 3t² − 2t³, with t clamped to 0..1.</summary>
    public static float SmoothStep(float from, float to, float t)
    {
        t = Clamp01(t);
        t = t * t * (3f - 2f * t);
        return from + (to - from) * t;
    }

    /// <summary>True when a and b differ by at most about a millionth of their size.</summary>
    public static bool Approximately(float a, float b)
        => Abs(b - a) < Max(1e-6f * Max(Abs(a), Abs(b)), float.Epsilon * 8f);
}
