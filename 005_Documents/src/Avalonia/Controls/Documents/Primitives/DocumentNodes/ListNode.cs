/*
 * Layout nodes for lists, tables, table row groups and rows, and block-hosted controls. ListNode
 * derives marker-lane geometry from its List element and from how many list nodes enclose it.
 * TableNode computes one width per column during its own measure, before measuring its row groups.
 * Each TableRowNode then reads those widths through its grandparent and advances a column cursor
 * by each cell's span, so the widths a row sees come from the table's latest measure.
 * BlockUIContainerNode hosts one control as a visual child and answers every hit with its start.
 */
using System;
using System.Collections.Generic;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Media;
using Avalonia.VisualTree;

namespace Avalonia.Controls.Documents.Primitives.DocumentNodes;

/// <summary>
/// Stacks the items of a list; each item reserves the list's marker lane for its marker.
/// </summary>
public class ListNode : StackLayoutNode
{
    public ListNode(List list)
        : base(list)
    {
        List = list;
    }

    public List List { get; }

    /// <summary>The width reserved before each item's content for its marker.</summary>
    public double MarkerLaneSize
    {
        get
        {
            // An explicit MarkerOffset, anything but NaN, wins. Otherwise a digit width of half
            // the font size, at least 1, goes to the formatter with the nesting level; for
            // example, FontSize 14 gives 7. The left edge of the returned thickness is the lane
            // width.
            if (!double.IsNaN(List.MarkerOffset))
            {
                return List.MarkerOffset;
            }

            double digitWidth = Math.Max(1, List.FontSize * 0.5);
            return ListMarkerFormatter.GetMarkerThickness(List, digitWidth, NestingLevel).Left;
        }
    }

    /// <summary>The distance from a marker's left edge to the item's first line.</summary>
    public double Gap => MarkerLaneSize;

    /// <summary>The space between a right-aligned marker and the item's first line.</summary>
    public double MarkerSpacing => List.FontSize * 0.5;

    /// <summary>The alignment of the markers in their lane.</summary>
    public TextAlignment TextAlignment => List.MarkerAlignment;

    /// <summary>How many lists this list is nested in.</summary>
    public int NestingLevel
    {
        get
        {
            int level = 0;
            // Only ListNode ancestors are counted, up the whole parent chain on every call: a
            // top-level list gives 0, and a list anywhere inside another list gives 1.
            for (DocumentNode? node = ParentNode; node != null; node = node.ParentNode)
            {
                if (node is ListNode)
                {
                    level++;
                }
            }

            return level;
        }
    }

    protected override IEnumerable<RichTextElement> GetEnumerable() => List.ListItems;
}

/// <summary>
/// A table: its row groups stacked, every row laid out on the table's shared column widths.
/// </summary>
public class TableNode : ContainerNode
{
    /// <summary>
    /// Empty until the first measure, so rows measured before that fall back to equal shares of the
    /// width.
    /// </summary>
    private double[] _columnWidths = Array.Empty<double>();

    public TableNode(Table table)
        : base(table)
    {
        Table = table;
    }

    public Table Table { get; }

    internal IReadOnlyList<double> ColumnWidths => _columnWidths;

    protected override IEnumerable<RichTextElement> GetEnumerable() => Table.RowGroups;

    protected override Size MeasureContent(Size availableSize)
    {
        // The widths are computed before the base measure so the rows measured inside it use this
        // pass's widths.
        _columnWidths = ComputeColumnWidths(availableSize.Width);
        return base.MeasureContent(availableSize);
    }

    public override void Render(DrawingContext context)
    {
        base.Render(context);
        // Inside borders are drawn only with a positive thickness and a brush.
        if (Table.InsideBorderThickness <= 0 || Table.InsideBorderBrush is not { } brush)
        {
            return;
        }

        foreach (DocumentNode group in ChildNodes)
        {
            if (group is not ContainerNode rows)
            {
                continue;
            }

            foreach (DocumentNode row in rows.ChildNodes)
            {
                if (row is not ContainerNode cells)
                {
                    continue;
                }

                foreach (DocumentNode cell in cells.ChildNodes)
                {
                    // Cell bounds are moved through the row and group positions into this node's
                    // space. Each cell gets a line on its bottom and right edges centred on the
                    // edge; for example, t=2 spans from the bottom minus 1 to the bottom plus 1.
                    Rect r = cell.Bounds.Translate(row.Bounds.Position).Translate(group.Bounds.Position);
                    double t = Table.InsideBorderThickness;
                    context.FillRectangle(brush, new Rect(r.X, r.Bottom - t / 2, r.Width, t));
                    context.FillRectangle(brush, new Rect(r.Right - t / 2, r.Y, t, r.Height));
                }
            }
        }
    }

    /// <summary>
    /// Pixel columns keep their width; star and auto columns share what is left by their weight.
    /// Without column definitions the widest row's cells share the width equally.
    /// </summary>
    private double[] ComputeColumnWidths(double availableWidth)
    {
        int count = Table.Columns.Count;
        if (count == 0)
        {
            // With no column definitions, the count is the widest row's total span, and a span
            // below 1 counts as 1. For example, rows with spans (1,2) and (1,1,1) give 3.
            foreach (TableRowGroup group in Table.RowGroups)
            {
                foreach (TableRow row in group.Rows)
                {
                    int cells = 0;
                    foreach (TableCell cell in row.Cells)
                    {
                        cells += Math.Max(1, cell.ColumnSpan);
                    }

                    count = Math.Max(count, cells);
                }
            }
        }

        if (count == 0)
        {
            return Array.Empty<double>();
        }

        // An unbounded width is replaced by 100 per column.
        double width = double.IsInfinity(availableWidth) ? 100 * count : availableWidth;
        var widths = new double[count];
        double fixedTotal = 0;
        double weights = 0;
        for (int i = 0; i < count; i++)
        {
            // Columns beyond the definitions count as 1*.
            GridLength length = i < Table.Columns.Count ? Table.Columns[i].Width : new GridLength(1, GridUnitType.Star);
            if (length.IsAbsolute)
            {
                widths[i] = length.Value;
                fixedTotal += length.Value;
            }
            else
            {
                // Auto columns weigh 1, the same as 1*.
                weights += length.IsStar ? length.Value : 1;
            }
        }

        // Pixel columns keep their width even when they exceed the space, and the rest is clamped
        // at 0. For example, 400 wide with 100px, 1* and 2* leaves 300, which splits into 100 and
        // 200.
        double rest = Math.Max(0, width - fixedTotal);
        for (int i = 0; i < count; i++)
        {
            GridLength length = i < Table.Columns.Count ? Table.Columns[i].Width : new GridLength(1, GridUnitType.Star);
            // When every column is absolute, the weights are 0 and this loop assigns nothing.
            if (!length.IsAbsolute && weights > 0)
            {
                widths[i] = rest * (length.IsStar ? length.Value : 1) / weights;
            }
        }

        return widths;
    }
}

/// <summary>
/// Stacks the rows of a table row group.
/// </summary>
public class TableRowGroupNode : StackLayoutNode
{
    public TableRowGroupNode(TableRowGroup rowGroup)
        : base(rowGroup)
    {
        TableRowGroup = rowGroup;
    }

    public TableRowGroup TableRowGroup { get; }

    protected override IEnumerable<RichTextElement> GetEnumerable() => TableRowGroup.Rows;
}

/// <summary>
/// Lays the cells of a row side by side on the table's column widths; every cell takes the
/// height of the tallest.
/// </summary>
public class TableRowNode : ContainerNode
{
    public TableRowNode(TableRow row)
        : base(row)
    {
        TableRow = row;
    }

    public TableRow TableRow { get; }

    internal override bool IsHorizontalPanel => true;

    protected override IEnumerable<RichTextElement> GetEnumerable() => TableRow.Cells;

    protected override Size MeasureContent(Size availableSize)
    {
        // The widths come from the grandparent (row, then group, then table); they are empty
        // outside that nesting.
        IReadOnlyList<double> columns = (ParentNode?.ParentNode as TableNode)?.ColumnWidths ?? Array.Empty<double>();
        double x = 0;
        // An explicit row height acts as a minimum that taller cells grow past; NaN starts from 0.
        double height = double.IsNaN(TableRow.Height) ? 0 : TableRow.Height;
        int column = 0;
        foreach (DocumentNode child in ChildNodes)
        {
            double width = GetCellWidth(child, columns, ref column, availableSize.Width);
            // Cells are measured at their column width with unbounded height, so the tallest one
            // sets the row height.
            child.Measure(new Size(width, double.PositiveInfinity));
            height = Math.Max(height, child.DesiredSize.Height);
            x += width;
        }

        return new Size(x, height);
    }

    protected override void ArrangeContent(Rect contentRect)
    {
        IReadOnlyList<double> columns = (ParentNode?.ParentNode as TableNode)?.ColumnWidths ?? Array.Empty<double>();
        double x = contentRect.X;
        int column = 0;
        foreach (DocumentNode child in ChildNodes)
        {
            double width = GetCellWidth(child, columns, ref column, contentRect.Width);
            // Every cell is arranged at the full row height.
            child.Arrange(new Rect(x, contentRect.Y, width, contentRect.Height));
            x += width;
        }
    }

    /// <summary>
    /// Without column widths, each cell gets an equal share by child count, or 100 when the width
    /// is unbounded, and spans are ignored. With widths, the columns from the cursor onward are
    /// summed for the span, stopping at the last column. For example, [100,200,50] with a span-2
    /// cell at column 1 gives 250, and a following cell at column 3 gets 0.
    /// </summary>
    private double GetCellWidth(DocumentNode child, IReadOnlyList<double> columns, ref int column, double availableWidth)
    {
        int span = child.Element is TableCell cell ? Math.Max(1, cell.ColumnSpan) : 1;
        double width = 0;
        if (columns.Count == 0)
        {
            width = double.IsInfinity(availableWidth) ? 100 : availableWidth / Math.Max(1, ChildNodes.Count);
        }
        else
        {
            for (int i = 0; i < span && column + i < columns.Count; i++)
            {
                width += columns[column + i];
            }
        }

        // The cursor advances by the span in both modes.
        column += span;
        return width;
    }
}

/// <summary>
/// A block that shows one control.
/// </summary>
public class BlockUIContainerNode : DocumentNode
{
    public BlockUIContainerNode(BlockUIContainer container)
        : base(container)
    {
        Container = container;
    }

    public BlockUIContainer Container { get; }

    protected override void OnTextNodeChanged()
    {
        // The control is added only when it has no visual parent yet; this runs whenever the bound
        // document node changes.
        if (Container.Child is { } child && child.GetVisualParent() == null)
        {
            VisualChildren.Add(child);
        }

        base.OnTextNodeChanged();
    }

    internal override void OnDetachedFromTree()
    {
        if (Container.Child is { } child)
        {
            VisualChildren.Remove(child);
        }

        base.OnDetachedFromTree();
    }

    protected override Size MeasureContent(Size availableSize)
    {
        if (Container.Child is not { } child)
        {
            return default;
        }

        // The control is measured inside the border and padding, and its desired size becomes the
        // content size.
        child.Measure(availableSize);
        return child.DesiredSize;
    }

    protected override void ArrangeContent(Rect contentRect) => Container.Child?.Arrange(contentRect);

    /// <summary>
    /// Any point inside the block maps to the block's content start.
    /// </summary>
    internal override TextPointer? HitTestTextPointer(Point pt) => ContentStart;
}
