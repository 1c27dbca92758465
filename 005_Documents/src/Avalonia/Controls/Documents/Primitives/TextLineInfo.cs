using System;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;

namespace Avalonia.Controls.Documents.Primitives;

/// <summary>
/// Represents a laid-out line of text.
/// </summary>
public readonly struct TextLineInfo : ITextLine, IEquatable<TextLineInfo>
{
    /// <summary>
    /// Gets an empty (invalid) line instance.
    /// </summary>
    public static readonly TextLineInfo Empty;

    /// <summary>
    /// A default instance, including Empty, has default pointers, empty bounds and _isValid false.
    /// Every constructor call sets _isValid to true.
    /// </summary>
    private readonly StaticTextPointer _startPosition;
    private readonly StaticTextPointer _endPosition;
    // Distinguishes a real, laid-out line from the zero-initialized `Empty` instance.
    private readonly bool _isValid;

    public TextLineInfo(
        StaticTextPointer startPosition,
        StaticTextPointer endPosition,
        Rect bounds,
        double baseline,
        bool hasLineBreak,
        object containingElement)
    {
        _startPosition = startPosition;
        _endPosition = endPosition;
        _isValid = true;
        Bounds = bounds;
        Baseline = baseline;
        HasLineBreak = hasLineBreak;
        ContainingElement = containingElement;
    }

    /// <summary>
    /// Gets the start position of the line.
    /// </summary>
    public StaticTextPointer StartPosition => _startPosition;

    /// <summary>
    /// Gets the end position of the line.
    /// </summary>
    public StaticTextPointer EndPosition => _endPosition;

    /// <summary>
    /// Gets the bounding box of the line.
    /// </summary>
    public Rect Bounds { get; }

    /// <summary>
    /// Gets the baseline of the line.
    /// </summary>
    public double Baseline { get; }

    public double Height => Bounds.Height;

    public double Width => Bounds.Width;

    /// <summary>
    /// Gets the number of characters covered by this line.
    /// </summary>
    public int Length => _endPosition.Offset - _startPosition.Offset;

    /// <summary>
    /// Gets a value indicating whether the line ends with a line break.
    /// </summary>
    public bool HasLineBreak { get; }

    /// <summary>
    /// Gets the element that contains the line.
    /// </summary>
    public object? ContainingElement { get; }

    /// <summary>
    /// This is false only for a zero-initialized instance such as Empty. Every constructed line
    /// reports true, whatever its bounds or positions.
    /// </summary>
    public bool IsValid => _isValid;

    /// <summary>
    /// Equality compares only the two positions and Bounds. Baseline, HasLineBreak,
    /// ContainingElement and _isValid are ignored, so lines that differ only in those are equal.
    /// </summary>
    public bool Equals(TextLineInfo other)
    {
        return _startPosition == other._startPosition
               && _endPosition == other._endPosition
               && Bounds.Equals(other.Bounds);
    }

    public override bool Equals(object? obj)
    {
        return obj is TextLineInfo other && Equals(other);
    }

    /// <summary>
    /// This hashes the same three members that Equals compares. Keep the two in step so that equal
    /// lines always hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        // The multiply-add may overflow. Here it wraps instead of throwing.
        unchecked
        {
            var hash = 17;
            hash = (hash * 31) + _startPosition.GetHashCode();
            hash = (hash * 31) + _endPosition.GetHashCode();
            hash = (hash * 31) + Bounds.GetHashCode();
            return hash;
        }
    }

    public static bool operator ==(TextLineInfo left, TextLineInfo right) => left.Equals(right);

    public static bool operator !=(TextLineInfo left, TextLineInfo right) => !left.Equals(right);
}
