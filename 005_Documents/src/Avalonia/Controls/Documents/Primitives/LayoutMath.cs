using System;

namespace Avalonia.Controls.Documents.Primitives;

/// <summary>
/// Clamping helpers of the text views.
/// </summary>
internal static class MathUtilities
{
    public static double Clamp(double value, double min, double max) => value < min ? min : value > max ? max : value;

    public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
}
