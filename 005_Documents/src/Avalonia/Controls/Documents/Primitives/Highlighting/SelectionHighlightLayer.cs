/*
 * Paints the current selection as filled rectangles on a non-interactive overlay. UpdateSelection
 * stores the two ends and asks for a redraw; Render then finds the text view through its parent
 * BlockAdornerLayer, asks each realized document node for the rectangles the range covers in that
 * node's coordinates, and moves them into this layer's coordinates before filling. Nodes the view
 * has not realized are not painted.
 */
using System.Collections.Generic;
using Avalonia.Controls.Documents.Primitives.Adorners;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Media;
using LogicalDirection = Avalonia.Controls.Documents.TextModel.LogicalDirection;

namespace Avalonia.Controls.Documents.Primitives.Highlighting;

/// <summary>
/// Fills the rectangles of the selected text.
/// </summary>
public class SelectionHighlightLayer : Control
{
    public static readonly StyledProperty<IBrush?> SelectionBrushProperty =
        AvaloniaProperty.Register<SelectionHighlightLayer, IBrush?>(nameof(SelectionBrush));

    private TextPointer? _start;
    private TextPointer? _end;

    public SelectionHighlightLayer()
    {
        // Not hit-testable, so pointer input reaches the text underneath instead of this overlay.
        IsHitTestVisible = false;
    }

    public IBrush? SelectionBrush
    {
        get => GetValue(SelectionBrushProperty);
        set => SetValue(SelectionBrushProperty, value);
    }

    /// <summary>Sets the range to highlight; nulls clear it.</summary>
    public void UpdateSelection(TextPointer? start, TextPointer? end)
    {
        _start = start;
        _end = end;
        // Nothing is drawn here; the stored ends are read on the next Render pass.
        InvalidateVisual();
    }

    public override void Render(DrawingContext context)
    {
        // Draws nothing unless both ends are set, a brush is set, and the parent is a
        // BlockAdornerLayer whose TextView is a TextViewBase.
        if (_start is null || _end is null || SelectionBrush is not { } brush
            || (Parent as BlockAdornerLayer)?.TextView is not TextViewBase view)
        {
            return;
        }

        // Each Render builds a fresh list and range from the stored ends.
        var nodes = new List<DocumentNodes.DocumentNode>();
        view.CopyRealizedNodes(nodes);
        var range = new TextRange(_start, _end);
        foreach (var node in nodes)
        {
            foreach (Rect rect in node.GetSelectionRects(range))
            {
                // Node rectangles are in the node's own coordinates; a rectangle is skipped when
                // TranslatePoint gives no result.
                if (node.TranslatePoint(rect.TopLeft, this) is { } topLeft)
                {
                    context.FillRectangle(brush, new Rect(topLeft, rect.Size));
                }
            }
        }
    }
}
