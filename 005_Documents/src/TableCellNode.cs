using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Layout;
using Avalonia.Media;
/// <summary>
/// Per-cell node: body content (Paragraphs etc.) - vertical stack layout.
/// Mirrors <see cref="SectionNode"/> with an empty-content override to support
/// empty cells.
/// </summary>
internal class TableCellNode : StackLayoutNode
{
    private readonly TableCell _element;
    public TableCell TableCell => _element;
    public TableCellNode(TableCell element)
        : base(element)
    {
        _element = element;
    }
    /// <summary>
    /// Overridden with an empty body so the cell draws no background or border of its own.
    /// </summary>
    public override void Render(DrawingContext context)
    {
        // Cells paint nothing themselves.
    }
    protected override void ArrangeContent(Rect contentRect)
    {
        // Vertical alignment within the cell's band.
        var alignment = _element.VerticalAlignment;
        if (alignment is VerticalAlignment.Stretch or VerticalAlignment.Top)
        {
            // Stretch/Top: default top-down flow sizes each child to its
            // desired height.
            base.ArrangeContent(contentRect);
            return;
        }
        // Compute total children height once.
        var children = ChildNodes;
        double totalChildHeight = 0;
        for (int i = 0; i < children.Count; i++)
        {
            totalChildHeight += ((Layoutable)children[i]).DesiredSize.Height;
        }
        // When children overflow or exactly fill the cell there is nothing to shift, so content
        // falls back to top-down flow.
        var freeVertical = contentRect.Height - totalChildHeight;
        if (freeVertical <= 0)
        {
            base.ArrangeContent(contentRect);
            return;
        }
        var factor = alignment == VerticalAlignment.Center ? 0.5 : 1.0;
        // Example: a band of 100 with children totalling 40 shifts down by 30 for Center and by 60
        // for Bottom.
        var yShift = freeVertical * factor;
        // The height shrinks by the shift so the rect still ends at the band's bottom.
        base.ArrangeContent(new Rect(contentRect.X, contentRect.Y + yShift,
                                     contentRect.Width, contentRect.Height - yShift));
    }
    protected override Size MeasureContent(Size availableSize)
    {
        // If the available width is bounded, report at least that width so
        // the cell fills its column; a bounded height is taken as is.
        var measured = base.MeasureContent(availableSize);
        var width = double.IsInfinity(availableSize.Width)
            ? measured.Width
            : Math.Max(measured.Width, availableSize.Width);
        // A bounded height is reported even when the children are taller, so overflowing content
        // is not reflected in the desired height.
        var height = availableSize.Height != double.PositiveInfinity
            ? availableSize.Height
            : measured.Height;
        return new Size(width, height);
    }
    protected override IEnumerable<RichTextElement> GetEnumerable()
    {
        return _element.Blocks;
    }
    // TableCells contribute a logical line in hit testing even when empty so
    // the derived hit-testing helpers can land on an empty table cell.
    protected override bool EmitsSyntheticLineWhenChildless => true;
}
