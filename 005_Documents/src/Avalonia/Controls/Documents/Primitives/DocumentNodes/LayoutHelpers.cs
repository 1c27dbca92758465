using System;
using System.Collections.Generic;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Media;
using Avalonia.Media.TextFormatting;

namespace Avalonia.Controls.Documents.Primitives.DocumentNodes;

/// <summary>
/// A text run that shows a control inline.
/// </summary>
public sealed class ControlTextRun : DrawableTextRun
{
    public ControlTextRun(Control control, TextRunProperties properties)
    {
        Control = control;
        Properties = properties;
    }

    public Control Control { get; }

    public override TextRunProperties? Properties { get; }

    public override int Length => 1;

    public override Size Size => Control.DesiredSize;

    public override double Baseline => Control.DesiredSize.Height;

    public override void Draw(DrawingContext drawingContext, Point origin)
    {
    }
}

/// <summary>
/// The text of one list marker: the counter or bullet for an item, in the list's font.
/// </summary>
internal sealed class MarkerTextSource : ITextSource
{
    private readonly string _text;
    private TextRunProperties? _properties;

    public MarkerTextSource(List list, RichTextElement source, int index, int nestingLevel)
    {
        _text = ListMarkerFormatter.GetMarkerText(list.MarkerStyle, index, nestingLevel);
    }

    /// <summary>
    /// Returns the marker's paragraph with the given properties.
    /// </summary>
    public (ITextSource TextSource, TextParagraphProperties Properties) CreateParagraph(TextParagraphProperties properties)
    {
        _properties = properties.DefaultTextRunProperties;
        return (this, properties);
    }

    public TextRun? GetTextRun(int textSourceIndex)
    {
        if (textSourceIndex >= _text.Length)
        {
            return new TextEndOfParagraph();
        }

        return new TextCharacters(_text.AsMemory(textSourceIndex), _properties!);
    }
}

internal static class MarkerStyleHelper
{
    /// <summary>Whether the style draws a shape (disc, circle, square, box) rather than a counter.</summary>
    public static bool IsShapeMarker(TextMarkerStyle style)
        => style is TextMarkerStyle.Disc or TextMarkerStyle.Circle or TextMarkerStyle.Square or TextMarkerStyle.Box;
}

/// <summary>
/// Builds the text source a paragraph is laid out from.
/// </summary>
internal static class DocumentTextSourceFormatter
{
    public static ITextSource Format(TextDocument? document, TextNode paragraphNode, TextRunProperties defaultProperties, Size measuringSize, Action<Control>? onMeasureChild)
    {
        if (document == null)
        {
            return new EmptyTextSource();
        }

        return document.CreateRichParagraphSource(paragraphNode, defaultProperties, measuringSize, onMeasureChild);
    }

    private sealed class EmptyTextSource : ITextSource
    {
        public TextRun? GetTextRun(int textSourceIndex) => new TextEndOfParagraph();
    }
}

/// <summary>
/// The panel of a text view that holds the layout nodes of the lines in view.
/// </summary>
public class VirtualizingContentHost : Panel
{
    internal bool _suppressArrangeMeasure;

    internal void AddLineVisual(DocumentNode node)
    {
        if (!Children.Contains(node))
        {
            Children.Add(node);
        }
    }

    internal void AttachLineVisual(DocumentNode node, int slot)
    {
        int index = Children.IndexOf(node);
        if (index == slot)
        {
            return;
        }

        if (index >= 0)
        {
            Children.RemoveAt(index);
        }

        Children.Insert(Math.Min(slot, Children.Count), node);
    }

    internal void RemoveLineVisual(DocumentNode node) => Children.Remove(node);

    protected override Size MeasureOverride(Size availableSize)
    {
        if (_suppressArrangeMeasure)
        {
            return default;
        }

        return base.MeasureOverride(availableSize);
    }

    protected override Size ArrangeOverride(Size finalSize) => finalSize;
}
