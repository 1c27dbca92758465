/*
 * Holds an immutable text range whose exclusive end is Start plus Length; equality and hashing use
 * both fields, and neither the constructor nor WithLength checks for negative values.
 */
using System;

/// <summary>
/// A range of text: a start offset and a length.
/// </summary>
public readonly struct TextSpan : IEquatable<TextSpan>
{
    public static readonly TextSpan Empty = default;

    public TextSpan(int start, int length)
    {
        Start = start;
        Length = length;
    }

    public int Start { get; }

    public int Length { get; }

    /// <summary>
    /// Start 3 and Length 4 give End 7, which ToString shows as [3, 7).
    /// </summary>
    public int End => Start + Length;

    public TextSpan WithLength(int length) => new(Start, length);

    public bool Equals(TextSpan other) => Start == other.Start && Length == other.Length;

    public override bool Equals(object? obj) => obj is TextSpan other && Equals(other);

    public override int GetHashCode() => HashCode.Combine(Start, Length);

    public override string ToString() => $"[{Start}, {End})";
}
