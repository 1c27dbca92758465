using System;
using System.Collections.Generic;

using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization.Authoring;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Media;

namespace Avalonia.Controls.Documents.Serialization.Snapshot;

public sealed class DocumentSnapshotBuilder
{
    private static readonly ReadOnlyMemory<char> ObjectReplacement = "\uFFFC".AsMemory();

    private readonly TextBuffer _text = new();
    private readonly Stack<ListContext> _listStack = new();
    private int _charLength;
    private readonly NodeBuilder _root;
    private readonly Stack<NodeBuilder> _containerStack = new();

    // Set by SetBulkText; required before AddParagraphRange can be used.
    private bool _useBulkText;

    // Offset the next AddParagraphRange call must start at, so that the
    // paragraph ranges stay contiguous.
    private int _expectedOffset;

#nullable disable
    // Deferred table emission: when enabled, rows and their cells are buffered
    // and wrapped in a single TableRowGroup when the table ends.
    private bool _deferTableRowGroup;
    private List<(NodeBuilder Row, List<NodeBuilder> Cells)> _pendingTableRows;
    private List<NodeBuilder> _currentDeferredCells;
    // Deferred cells to leave out, keyed by row index and cell index within the row.
    private readonly HashSet<(int RowIndex, int CellIndex)> _skippedCells = new();
#nullable restore

    // Paragraph state
    private NodeBuilder _currentParagraph;

    // Section state
    private NodeBuilder _sectionNode;

    // Document-level formatting
    private DocumentFormatting _documentFormatting;
    private object _pendingDocumentMetadata;

    // Formatting for the *next* paragraph, consumed when that paragraph is started.
    private BlockFormatting _pendingParagraphFormatting;
    private bool _hasPendingParagraphFormatting;
    private TextElementFormatting _pendingParagraphElementFormatting;
    private bool _hasPendingParagraphElementFormatting;
    private object _pendingParagraphFormattingMetadata;
    private NodeBuilder _listNode;

    // List item state
    private NodeBuilder _currentListItem;

    // Table state
    private NodeBuilder _tableNode;
    private NodeBuilder _tableRowGroup;
    private NodeBuilder _currentRow;
    private NodeBuilder _currentCell;
    // List item that was open when the current table started; restored when the table ends.
    private NodeBuilder _tableOuterListItem;
    // Number of lists open when the current table started; lists above it are inside the table.
    private int _tableListDepth;

    private DocumentSnapshotBuilder()
    {
        _root = new NodeBuilder(TextDocumentNodeKind.Document, 0);
    }

#nullable disable
    public static DocumentSnapshotBuilder Create() => new();

    // Convenience: add a plain text paragraph
    public DocumentSnapshotBuilder AddParagraph(string text)
    {
        AddParagraph();
        AddText(text);
        return this;
    }

    public DocumentSnapshotBuilder AddParagraph(ReadOnlyMemory<char> text)
    {
        // The previous paragraph is closed before the new one starts, so text always goes into the
        // newest paragraph. Pending formatting is applied once and then cleared, so it affects
        // only this paragraph.
        EndParagraphInternal();

        _currentParagraph = new NodeBuilder(TextDocumentNodeKind.Paragraph, _charLength);
        if (_hasPendingParagraphFormatting)
        {
            _currentParagraph.BlockFormat = _pendingParagraphFormatting;
            _hasPendingParagraphFormatting = false;
        }

        if (_hasPendingParagraphElementFormatting)
        {
            _currentParagraph.TextElementFormat = _pendingParagraphElementFormatting;
            _hasPendingParagraphElementFormatting = false;
        }

        if (_pendingParagraphFormattingMetadata is not null)
        {
            _currentParagraph.FormatMetadata = _pendingParagraphFormattingMetadata;
            _pendingParagraphFormattingMetadata = null;
        }

        // With empty text no run is added, and the paragraph ends with no children and length 0.
        if (text.Length > 0)
        {
            var offset = _charLength;
            _text.Append(offset, text);
            _charLength += text.Length;

            var runNode = new RunSnapshotNode(offset, text.Length, InlineFormatting.Default, SnapshotNode.EmptyChildren);
            _currentParagraph.AddChild(runNode);
        }

        return this;
    }

    // Add a paragraph with optional formatting overrides
    public DocumentSnapshotBuilder AddParagraph()
    {
        return AddParagraph(TextDocumentNodeKind.Paragraph);
    }

    // Same as AddParagraph(), but allows specifying a paragraph-like container kind.
    public DocumentSnapshotBuilder AddParagraph(TextDocumentNodeKind kind)
    {
        EndParagraphInternal();

        _currentParagraph = new NodeBuilder(kind, _charLength);
        if (_hasPendingParagraphFormatting)
        {
            _currentParagraph.BlockFormat = _pendingParagraphFormatting;
            _hasPendingParagraphFormatting = false;
        }

        if (_hasPendingParagraphElementFormatting)
        {
            _currentParagraph.TextElementFormat = _pendingParagraphElementFormatting;
            _hasPendingParagraphElementFormatting = false;
        }

        if (_pendingParagraphFormattingMetadata is not null)
        {
            _currentParagraph.FormatMetadata = _pendingParagraphFormattingMetadata;
            _pendingParagraphFormattingMetadata = null;
        }

        return this;
    }

    public DocumentSnapshotBuilder SetParagraphCustomData(object data)
    {
        if (_currentParagraph is not null)
        {
            _currentParagraph.CustomData = data;
        }
        return this;
    }

    // Supplies the whole flat text in a single buffer up front. Must be called
    // before any text has been added; enables AddParagraphRange.
    public DocumentSnapshotBuilder SetBulkText(ReadOnlyMemory<char> text)
    {
        // Bulk text has to occupy offsets 0 and up. Any text appended earlier would shift every
        // range given to AddParagraphRange.
        if (_charLength != 0)
        {
            throw new InvalidOperationException(
                "SetBulkText must be called before any text has been added.");
        }
        if (text.Length > 0)
        {
            _text.Append(0, text);
            _charLength = text.Length;
        }
        _useBulkText = true;
        return this;
    }

    // Pre-sizes the root's child buffer when the number of top-level
    // blocks is known in advance.
    public DocumentSnapshotBuilder SetRootCapacity(int estimatedCapacity)
    {
        _root.EnsureChildCapacity(estimatedCapacity);
        return this;
    }

    // Adds a paragraph that covers a range of the bulk text set via SetBulkText,
    // without appending any text. Ranges must be contiguous, so any line-break
    // characters belong to the preceding paragraph's range.
    public DocumentSnapshotBuilder AddParagraphRange(int offset, int length)
    {
        if (!_useBulkText)
        {
            throw new InvalidOperationException(
                "SetBulkText must be called before AddParagraphRange.");
        }
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(offset));
        }
        if (length < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(length));
        }

        // Ranges must tile the bulk text without gaps: after (0,5) and (5,3), the next call has to
        // start at 8. The check comes before any state changes, so a rejected call leaves the
        // builder untouched.
        if (offset != _expectedOffset)
        {
            throw new ArgumentException(
                $"Paragraph ranges must be contiguous. Expected offset {_expectedOffset}, got {offset}. " +
                $"Include any line-break characters in the preceding paragraph's range.", nameof(offset));
        }

        _expectedOffset = offset + length;

        EndParagraphInternal();

        _currentParagraph = new NodeBuilder(TextDocumentNodeKind.Paragraph, offset);
        if (_hasPendingParagraphFormatting)
        {
            _currentParagraph.BlockFormat = _pendingParagraphFormatting;
            _hasPendingParagraphFormatting = false;
        }

        if (_hasPendingParagraphElementFormatting)
        {
            _currentParagraph.TextElementFormat = _pendingParagraphElementFormatting;
            _hasPendingParagraphElementFormatting = false;
        }

        if (_pendingParagraphFormattingMetadata is not null)
        {
            _currentParagraph.FormatMetadata = _pendingParagraphFormattingMetadata;
            _pendingParagraphFormattingMetadata = null;
        }

        // Record a single run child that spans the paragraph's range.
        if (length > 0)
        {
            var runNode = new RunSnapshotNode(offset, length, InlineFormatting.Default, SnapshotNode.EmptyChildren);
            _currentParagraph.AddChild(runNode);
        }

        return this;
    }

    public DocumentSnapshotBuilder AddParagraph(params InlineDraft[] inlines)
    {
        AddParagraph();
        foreach (var inline in inlines)
        {
            AddInline(inline);
        }

        return this;
    }

    // Convenience: add plain text to current context
    public DocumentSnapshotBuilder AddText(string text)
    {
        var inline = new RunInlineDraft(text);
        return AddInline(inline);
    }

    public DocumentSnapshotBuilder AddText(ReadOnlyMemory<char> text)
    {
        if (text.Length == 0)
        {
            return this;
        }

        // Adding text without an open paragraph starts a new one, even inside a table cell or list
        // item.
        EnsureParagraphExists();
        var offset = _charLength;
        _text.Append(offset, text);
        _charLength += text.Length;

        var run = new RunSnapshotNode(offset, text.Length, InlineFormatting.Default, SnapshotNode.EmptyChildren);
        _currentParagraph.AddChild(run);

        return this;
    }

    public DocumentSnapshotBuilder AddBold(string text)
    {
        var inline = new BoldInlineDraft();
        inline.Inlines.Add(new RunInlineDraft(text));
        return AddInline(inline);
    }

    public DocumentSnapshotBuilder AddItalic(string text)
    {
        var inline = new ItalicInlineDraft();
        inline.Inlines.Add(new RunInlineDraft(text));
        return AddInline(inline);
    }

    public DocumentSnapshotBuilder AddUnderline(string text)
    {
        var inline = new UnderlineInlineDraft();
        inline.Inlines.Add(new RunInlineDraft(text));
        return AddInline(inline);
    }

    public DocumentSnapshotBuilder AddHyperlink(string text, string? navigateUri = null)
    {
        var inline = new HyperlinkInlineDraft(navigateUri);
        inline.Inlines.Add(new RunInlineDraft(text));
        return AddInline(inline);
    }

    public DocumentSnapshotBuilder AddImage(
        ReadOnlyMemory<byte> imageData,
        string mimeType,
        double width = double.NaN,
        double height = double.NaN,
        string? altText = null)
    {
        return AddInline(new ImageInlineDraft(imageData, mimeType, width, height, altText));
    }

    public DocumentSnapshotBuilder AddImageReference(
        string sourceUri,
        string? mimeType = null,
        double width = double.NaN,
        double height = double.NaN,
        string? altText = null)
    {
        var inline = new ImageInlineDraft(ReadOnlyMemory<byte>.Empty, mimeType ?? "application/octet-stream", width, height, altText)
        {
            SourceUri = sourceUri ?? throw new ArgumentNullException(nameof(sourceUri))
        };

        return AddInline(inline);
    }


    // Inline node emission
    public DocumentSnapshotBuilder AddInline(InlineDraft inline)
    {
        EnsureParagraphExists();
        _currentParagraph.AddChild(CreateInlineNode(inline));
        return this;
    }

    // Formatting overrides
    // Applies formatting to the current paragraph being emitted, or to the
    // next paragraph started if no paragraph is currently being emitted.
    public DocumentSnapshotBuilder SetParagraphFormatting(BlockFormatting formatting)
    {
        if (_currentParagraph is not null)
        {
            _currentParagraph.BlockFormat = formatting;
        }
        else
        {
            _pendingParagraphFormatting = formatting;
            _hasPendingParagraphFormatting = true;
        }

        return this;
    }

    public DocumentSnapshotBuilder SetParagraphTextElementFormatting(TextElementFormatting formatting)
    {
        if (_currentParagraph is not null)
        {
            _currentParagraph.TextElementFormat = formatting;
        }
        else
        {
            _pendingParagraphElementFormatting = formatting;
            _hasPendingParagraphElementFormatting = true;
        }

        return this;
    }

    public DocumentSnapshotBuilder SetPendingParagraphTextElementFormatting(TextElementFormatting formatting)
    {
        _pendingParagraphElementFormatting = formatting;
        _hasPendingParagraphElementFormatting = true;

        return this;
    }

    public DocumentSnapshotBuilder SetPendingParagraphFormatting(BlockFormatting formatting)
    {
        _pendingParagraphFormatting = formatting;
        _hasPendingParagraphFormatting = true;

        return this;
    }

    public DocumentSnapshotBuilder SetParagraphFormatMetadata(object metadata)
    {
        if (_currentParagraph is not null)
        {
            _currentParagraph.FormatMetadata = metadata;
        }
        else
        {
            _pendingParagraphFormattingMetadata = metadata;
        }

        return this;
    }

    public DocumentSnapshotBuilder StartSection(
        BlockFormatting formatting = default,
        TextElementFormatting textElementFormatting = default)
    {
        EndParagraphInternal();
        // StartSection closes any open section first. Sections therefore never nest through this
        // call; nesting only happens through StartContainer.
        PopContainer();

        _sectionNode = new NodeBuilder(TextDocumentNodeKind.Section, _charLength)
        {
            BlockFormat = formatting,
            TextElementFormat = textElementFormatting
        };
        return this;
    }

    public DocumentSnapshotBuilder EndSection()
    {
        EndParagraphInternal();
        PopContainer();
        return this;
    }

    public DocumentSnapshotBuilder StartContainer(
        TextDocumentNodeKind kind,
        BlockFormatting formatting = default,
        TextElementFormatting textElementFormatting = default)
    {
        EndParagraphInternal();
        if (_sectionNode is not null)
        {
            _containerStack.Push(_sectionNode);
            _sectionNode = null;
        }

        // A new container takes over _sectionNode; the one it replaced was pushed above, and
        // EndContainer restores it.
        _sectionNode = new NodeBuilder(kind, _charLength)
        {
            BlockFormat = formatting,
            TextElementFormat = textElementFormatting
        };
        return this;
    }

    public DocumentSnapshotBuilder EndContainer()
    {
        EndParagraphInternal();
        PopContainer();
        // After the inner node is attached to the stack top, that top becomes the current
        // container again. This keeps pushes and pops paired with StartContainer.
        _sectionNode = _containerStack.Count > 0 ? _containerStack.Pop() : null;
        return this;
    }

    public DocumentSnapshotBuilder SetContainerCustomData(object data)
    {
        // Sections take precedence over list items, and list items over cells.
        if (_sectionNode is not null)
        {
            _sectionNode.CustomData = data;
        }
        else if (_currentListItem is not null)
        {
            _currentListItem.CustomData = data;
        }
        else if (_currentCell is not null)
        {
            _currentCell.CustomData = data;
        }
        return this;
    }

    // Document-level formatting

    public DocumentSnapshotBuilder SetDocumentFormatting(DocumentFormatting formatting)
    {
        _documentFormatting = formatting;
        return this;
    }

    public DocumentSnapshotBuilder SetDocumentFormatMetadata(object metadata)
    {
        _pendingDocumentMetadata = metadata;
        return this;
    }

    // List emission
    public DocumentSnapshotBuilder StartList(TextMarkerStyle markerStyle = TextMarkerStyle.Disc, int startIndex = 1)
    {
        if (_currentListItem is not null)
        {
            // Nested list: start while inside a list item
            return StartNestedList(markerStyle, startIndex);
        }

        EndParagraphInternal();
        EndListItemInternal();

        var parent = GetCurrentContainer(useListItem: false);
        var node = new NodeBuilder(TextDocumentNodeKind.List, _charLength)
        {
            ListFormat = new ListFormatting
            {
                MarkerStyle = markerStyle,
                StartIndex = startIndex
            },
            BlockFormat = BlockFormatting.Default
        };
        // A top-level list records the container current at its start, so EndList attaches it
        // there even if the current container has changed since.
        _listStack.Push(new ListContext(node, parent, null));
        _listNode = node;
        _currentListItem = null;
        return this;
    }

    // Nested list: creates a list inside the current list item.
    // Supports multi-level nesting: Level 0 > Level 1 > Level 2...
    public DocumentSnapshotBuilder StartNestedList(TextMarkerStyle markerStyle = TextMarkerStyle.Disc, int startIndex = 1)
    {
        if (_currentListItem is null)
        {
            // No parent for a nested list — start an implicit list item.
            AddListItem();
        }

        // The parent item's open paragraph is closed here so that it comes before the nested list
        // among the item's children.
        EndParagraphInternal();
        // Do NOT call EndListItemInternal here -- the parent list item stays open.

        var node = new NodeBuilder(TextDocumentNodeKind.List, _charLength)
        {
            ListFormat = new ListFormatting
            {
                MarkerStyle = markerStyle,
                StartIndex = startIndex
            }
        };

        // For a nested list the item is stored both as the parent and as the item to restore, so
        // EndList reattaches the list and reopens that item for further content.
        _listStack.Push(new ListContext(node, _currentListItem, _currentListItem));
        _listNode = node;

        // The parent list item is kept in the list context and restored by EndList.
        _currentListItem = null;
        return this;
    }

    public DocumentSnapshotBuilder AddListItem(string text)
    {
        AddListItem();
        AddText(text);
        return this;
    }

    public DocumentSnapshotBuilder AddListItem()
    {
        return AddListItem(TextDocumentNodeKind.ListItem);
    }

    public DocumentSnapshotBuilder AddListItem(TextDocumentNodeKind kind)
    {
        if (_listNode is null)
        {
            // A list item with no open list starts an implicit disc list, numbered from 1.
            StartList();
        }

        EndParagraphInternal();
        EndListItemInternal();

        _currentListItem = new NodeBuilder(kind, _charLength);
        return this;
    }

    public DocumentSnapshotBuilder SetListItemFormatting(BlockFormatting formatting)
    {
        if (_currentListItem is not null)
        {
            _currentListItem.BlockFormat = formatting;
        }
        return this;
    }

    public DocumentSnapshotBuilder SetListItemTextElementFormatting(TextElementFormatting formatting)
    {
        if (_currentListItem is not null)
        {
            _currentListItem.TextElementFormat = formatting;
        }
        return this;
    }

    public DocumentSnapshotBuilder SetListItemFormatMetadata(object metadata)
    {
        if (_currentListItem is not null)
        {
            _currentListItem.FormatMetadata = metadata;
        }
        return this;
    }

    public DocumentSnapshotBuilder SetListFormatMetadata(object metadata)
    {
        if (_listNode is not null)
        {
            _listNode.FormatMetadata = metadata;
        }
        return this;
    }

    public DocumentSnapshotBuilder SetListBlockFormatting(BlockFormatting formatting)
    {
        if (_listNode is not null)
        {
            _listNode.BlockFormat = formatting;
        }
        return this;
    }

    public DocumentSnapshotBuilder SetListMarkerOffset(double markerOffset)
    {
        if (_listNode is not null)
        {
            _listNode.ListFormat = _listNode.ListFormat with { MarkerOffset = markerOffset };
        }
        return this;
    }

    public DocumentSnapshotBuilder SetListMarkerAlignment(TextAlignment markerAlignment)
    {
        if (_listNode is not null)
        {
            _listNode.ListFormat = _listNode.ListFormat with { MarkerAlignment = markerAlignment };
        }
        return this;
    }

    public DocumentSnapshotBuilder EndList()
    {
        EndParagraphInternal();
        EndListItemInternal();

        // With no list open, this only clears the state, so an extra EndList does nothing.
        if (_listStack.Count == 0)
        {
            _listNode = null;
            _currentListItem = null;
            return this;
        }

        var context = _listStack.Pop();
        var snapshot = context.List.CreateNode();

        var parent = context.Parent;

        // Attach the list to its parent: either a list item, or a container table cell.
        // The list's parent is tracked in context.Parent.
        if (context.ParentListItem is not null)
        {
            // Nested list: attach to the parent list item
            context.ParentListItem.AddChild(snapshot);
        }
        else
        {
            // Normal list: attach to the parent container (cell, section, or document)
            parent.AddChild(snapshot);
        }

        _listNode = _listStack.Count > 0 ? _listStack.Peek().List : null;
        // After a nested list closes, the parent item becomes current again and further content
        // goes into it. For a top-level list this resets the item to null.
        _currentListItem = context.ParentListItem;
        return this;
    }

    // Table emission

    /// <summary>
    /// Starts a simple table.
    /// </summary>
    /// <example>
    /// Example that shows how to start a basic table:
    /// <code>
    /// var builder = DocumentSnapshotBuilder.Create()
    ///     .StartTable()                         // Begin simple table
    ///     .StartTableRow()                      // Start row
    ///     .StartTableCell()                     // Start cell
    ///     .AddText("Hello")                    // Text in cell
    ///     .EndTableCell()                        // End cell
    ///     .StartTableCell()                     // Start next cell
    ///     .AddText("World")                     // Text in second cell
    ///     .EndTableCell()                        // End second cell
    ///     .EndTableRow()                        // End row
    ///     .EndTable();                          // End table
    /// </code>
    /// </example>
    public DocumentSnapshotBuilder StartTable()
    {
        EndParagraphInternal();

        // If we already have a table in progress, finalize it first.
        if (_tableNode is not null)
        {
            EndTable();
        }

        _tableNode = new NodeBuilder(TextDocumentNodeKind.Table, _charLength);
        _tableOuterListItem = _currentListItem;
        _tableListDepth = _listStack.Count;
        _currentListItem = null;
        return this;
    }

    /// <summary>
    /// Enables deferred row emission for the current table. Call after StartTable()
    /// and before StartTableRow(). Rows and their cells are buffered and, at EndTable,
    /// wrapped in a single TableRowGroup. Does nothing if no table has been started.
    /// </summary>
    public DocumentSnapshotBuilder BeginDeferredTableCells()
    {
        if (_tableNode is null)
        {
            return this;
        }

        // Any rows already emitted in immediate mode stay in _tableRowGroup. EndTable then takes
        // only the deferred path, so this should be called before the first StartTableRow.
        _deferTableRowGroup = true;
        _pendingTableRows = new List<(NodeBuilder, List<NodeBuilder>)>();
        _currentDeferredCells = null;
        _skippedCells.Clear();
        return this;
    }

    /// <summary>
    /// Sets the ColumnSpan/RowSpan of a deferred cell after it has been emitted.
    /// A span of 1 or less leaves the value unset.
    /// </summary>
    public DocumentSnapshotBuilder SetDeferredTableCellSpan(int rowIndex, int cellIndex, int columnSpan, int rowSpan)
    {
        var node = GetDeferredCellNode(rowIndex, cellIndex);
        if (node is not null)
        {
            // The new spans replace both existing span values.
            node.BlockFormat = node.BlockFormat with
            {
                ColumnSpan = columnSpan > 1 ? columnSpan : null,
                RowSpan = rowSpan > 1 ? rowSpan : null
            };
        }
        return this;
    }

    /// <summary>
    /// Leaves a deferred cell out of its row when the table is finished.
    /// </summary>
    public DocumentSnapshotBuilder DropDeferredTableCell(int rowIndex, int cellIndex)
    {
        if (GetDeferredCellNode(rowIndex, cellIndex) is not null)
        {
            // Cells that do not exist are ignored, so only real positions are skipped.
            _skippedCells.Add((rowIndex, cellIndex));
        }
        return this;
    }

    /// <summary>
    /// Gets the number of emitted cells in a deferred table row. Returns -1
    /// if the row doesn't exist.
    /// </summary>
    public int GetDeferredTableRowCellCount(int rowIndex)
    {
        if (_pendingTableRows is not null && rowIndex >= 0 && rowIndex < _pendingTableRows.Count)
        {
            return _pendingTableRows[rowIndex].Cells.Count;
        }
        return -1;
    }

    private NodeBuilder GetDeferredCellNode(int rowIndex, int cellIndex)
    {
        if (_pendingTableRows is not null
            && rowIndex >= 0 && rowIndex < _pendingTableRows.Count
            && cellIndex >= 0 && cellIndex < _pendingTableRows[rowIndex].Cells.Count)
        {
            return _pendingTableRows[rowIndex].Cells[cellIndex];
        }
        return null;
    }

    private void FlushDeferredCell()
    {
        if (_currentCell is not null && _currentDeferredCells is not null)
        {
            _currentDeferredCells.Add(_currentCell);
        }
        _currentCell = null;
    }

    public DocumentSnapshotBuilder SetTableFormatMetadata(object metadata)
    {
        if (_tableNode is not null)
        {
            _tableNode.FormatMetadata = metadata;
        }
        return this;
    }

    /// <summary>
    /// Sets the table block formatting (alignment, padding, margin, etc.).
    /// Applied to the current table node.
    /// </summary>
    public DocumentSnapshotBuilder SetTableBlockFormatting(BlockFormatting formatting)
    {
        if (_tableNode is not null)
        {
            _tableNode.BlockFormat = formatting;
        }

        return this;
    }

    /// <summary>
    /// Sets TableFormatting.Columns from a row of widths, each as a
    /// <see cref="TableColumnWidth"/> with <see cref="GridUnitType.Pixel"/> unit type.
    /// Must be called after StartTable().
    /// </summary>
    public DocumentSnapshotBuilder SetTableColumns(IReadOnlyList<double> widths)
    {
        if (_tableNode is null || widths is null || widths.Count == 0)
        {
            return this;
        }

        var columns = new TableColumnWidth[widths.Count];
        for (int i = 0; i < widths.Count; i++)
        {
            columns[i] = new TableColumnWidth(widths[i], GridUnitType.Pixel);
        }

        _tableNode.TableFormat = _tableNode.TableFormat with { Columns = columns };
        return this;
    }

    /// <summary>
    /// Sets per-column width descriptors as given, keeping their unit types.
    /// </summary>
    internal DocumentSnapshotBuilder SetTableColumnWidths(IReadOnlyList<TableColumnWidth> widths)
    {
        if (_tableNode is null || widths is null || widths.Count == 0)
        {
            return this;
        }

        var columns = new TableColumnWidth[widths.Count];
        for (int i = 0; i < widths.Count; i++)
        {
            columns[i] = widths[i];
        }

        _tableNode.TableFormat = _tableNode.TableFormat with { Columns = columns };
        return this;
    }

    /// <summary>
    /// Sets the inside border width and color of the current table.
    /// <paramref name="colorArgb"/> is an ARGB color; null leaves it unset.
    /// Widths of zero or less are ignored.
    /// </summary>
    public DocumentSnapshotBuilder SetTableInteriorBorders(double width, uint? colorArgb)
    {
        if (_tableNode is null || width <= 0)
        {
            return this;
        }

        _tableNode.TableFormat = _tableNode.TableFormat with
        {
            InsideBorderWidth = width,
            InsideBorderArgb = colorArgb
        };

        return this;
    }

    /// <summary>
    /// Starts a table row. If no table has been started, starts one first.
    /// </summary>
    public DocumentSnapshotBuilder StartTableRow()
    {
        if (_tableNode is null)
        {
            StartTable();
        }

        EndParagraphInternal();

        // Deferred path: rows are buffered into _pendingTableRows together
        // with their cells; EndTable grafts them into one TableRowGroup.
        if (_deferTableRowGroup)
        {
            // A row started while a cell is still open first stores that cell in the previous
            // row's list, so cells are never lost or moved to the wrong row.
            FlushDeferredCell();
            _currentRow = new NodeBuilder(TextDocumentNodeKind.TableRow, _charLength);
            _currentDeferredCells = new List<NodeBuilder>();
            // The row and its cell list are recorded together at once. Row indices for the
            // deferred setters are therefore positions in this list, counting from 0.
            _pendingTableRows!.Add((_currentRow, _currentDeferredCells));
            return this;
        }

        FlushRow();

        if (_tableRowGroup is null)
        {
            _tableRowGroup = new NodeBuilder(TextDocumentNodeKind.TableRowGroup, _charLength);
        }

        _currentRow = new NodeBuilder(TextDocumentNodeKind.TableRow, _charLength);
        return this;
    }

    /// <summary>
    /// Starts a table cell. If no row has been started, starts one first.
    /// </summary>
    public DocumentSnapshotBuilder StartTableCell()
    {
        if (_currentRow is null)
        {
            StartTableRow();
        }

        EndParagraphInternal();

        if (_deferTableRowGroup)
        {
            FlushDeferredCell();
            _currentCell = new NodeBuilder(TextDocumentNodeKind.TableCell, _charLength);
            return this;
        }

        FlushCell();
        _currentCell = new NodeBuilder(TextDocumentNodeKind.TableCell, _charLength);
        return this;
    }

    /// <summary>
    /// Sets the background color of the current table cell via TextElementFormat.BackgroundArgb.
    /// ARGB is 0xAARRGGBB. Must be called after StartTableCell() (before EndTableCell()).
    /// </summary>
    public DocumentSnapshotBuilder SetTableCellBackground(uint argb)
    {
        // Each cell setter does nothing when no cell is open.
        if (_currentCell is not null && _currentCell.Kind == TextDocumentNodeKind.TableCell)
        {
            _currentCell.TextElementFormat = _currentCell.TextElementFormat with
            {
                BackgroundArgb = argb
            };
        }
        return this;
    }

    public DocumentSnapshotBuilder SetTableCellTextElementFormatting(TextElementFormatting formatting)
    {
        if (_currentCell is not null && _currentCell.Kind == TextDocumentNodeKind.TableCell)
        {
            _currentCell.TextElementFormat = formatting;
        }

        return this;
    }

    public DocumentSnapshotBuilder SetTableRowTextElementFormatting(TextElementFormatting formatting)
    {
        if (_currentRow is not null)
        {
            _currentRow.TextElementFormat = formatting;
        }

        return this;
    }

    public DocumentSnapshotBuilder SetTableRowHeight(double height)
    {
        if (_currentRow is not null)
        {
            _currentRow.BlockFormat = _currentRow.BlockFormat with { MinHeight = height };
        }

        return this;
    }

    /// <summary>
    /// Sets border thickness, border color (ARGB) and padding on the current
    /// table cell. Pass null for any value to leave it unchanged.
    /// Must be called between StartTableCell and EndTableCell.
    /// </summary>
    public DocumentSnapshotBuilder SetTableCellBorders(
        Avalonia.Thickness? borderThickness,
        uint? borderBrushArgb,
        Avalonia.Thickness? padding)
    {
        if (_currentCell is not null && _currentCell.Kind == TextDocumentNodeKind.TableCell)
        {
            var fmt = _currentCell.BlockFormat;
            if (borderThickness.HasValue)
            {
                fmt = fmt with { BorderThickness = borderThickness };
            }
            if (borderBrushArgb.HasValue)
            {
                fmt = fmt with { BorderBrushArgb = borderBrushArgb };
            }
            if (padding.HasValue)
            {
                fmt = fmt with { Padding = padding };
            }
            _currentCell.BlockFormat = fmt;
        }
        return this;
    }

    /// <summary>
    /// Sets the vertical content alignment of the current table cell BEFORE EndTableCell.
    /// </summary>
    public DocumentSnapshotBuilder SetTableCellVerticalAlignment(Avalonia.Layout.VerticalAlignment verticalAlignment)
    {
        if (_currentCell is not null && _currentCell.Kind == TextDocumentNodeKind.TableCell)
        {
            _currentCell.BlockFormat = _currentCell.BlockFormat with { VerticalAlignment = verticalAlignment };
        }
        return this;
    }

    /// <summary>
    /// Sets ColumnSpan and RowSpan on the current table cell BEFORE EndTableCell.
    /// A value of 1 or less leaves that field unset (null).
    /// </summary>
    public DocumentSnapshotBuilder SetTableCellSpan(int columnSpan, int rowSpan)
    {
        if (_currentCell is not null && _currentCell.Kind == TextDocumentNodeKind.TableCell)
        {
            _currentCell.BlockFormat = _currentCell.BlockFormat with
            {
                ColumnSpan = columnSpan > 1 ? columnSpan : null,
                RowSpan = rowSpan > 1 ? rowSpan : null
            };
        }
        return this;
    }

    /// <summary>
    /// Ends the current table cell.
    /// </summary>
    public DocumentSnapshotBuilder EndTableCell()
    {
        EndParagraphInternal();
        // In deferred mode the cell goes into the current row's list, and the node is built later
        // by EndTable.
        if (_deferTableRowGroup)
        {
            // Buffer the cell in the current row's cell list.
            FlushDeferredCell();
            return this;
        }

        FlushCell();
        return this;
    }

    /// <summary>
    /// Sets the format metadata of the current table row.
    /// Must be called between StartTableRow and EndTableRow.
    /// </summary>
    public DocumentSnapshotBuilder SetRowFormatMetadata(object metadata)
    {
        if (_currentRow is not null)
        {
            _currentRow.FormatMetadata = metadata;
        }
        return this;
    }

    /// <summary>
    /// Ends the current table row.
    /// </summary>
    public DocumentSnapshotBuilder EndTableRow()
    {
        EndParagraphInternal();
        // In deferred mode the row is already buffered, and its node is built only when the table
        // ends.
        if (_deferTableRowGroup)
        {
            FlushDeferredCell();
            return this;
        }

        FlushRow();
        return this;
    }

    /// <summary>
    /// Ends the current table.
    /// </summary>
    public DocumentSnapshotBuilder EndTable()
    {
        EndParagraphInternal();
        if (_tableNode is not null)
        {
            _currentListItem = _tableOuterListItem;
            _tableOuterListItem = null;
        }

        if (_deferTableRowGroup)
        {
            FlushDeferredTable();
            return this;
        }

        FlushTableGroup();
        if (_tableNode is not null)
        {
            var snapshot = _tableNode.CreateNode();
            AttachChildToNode(snapshot);
            _tableNode = null;
        }
        return this;
    }

    /// <summary>
    /// Emits the deferred table in one step: every buffered row is wrapped in a single
    /// TableRowGroup, skipped cells are left out, and the table is attached to the current
    /// container. The deferred state is reset even when no table is open, so the next table starts
    /// in immediate mode.
    /// </summary>
    private void FlushDeferredTable()
    {
        FlushDeferredCell();

        if (_tableNode is not null && _pendingTableRows is not null)
        {
            // Wrap the buffered rows in a single TableRowGroup, then attach
            // the table once. Cells marked via DropDeferredTableCell are left out.
            int groupStart = _pendingTableRows.Count > 0
                ? _pendingTableRows[0].Row.Offset
                : _tableNode.Offset;
            var rowGroup = new NodeBuilder(TextDocumentNodeKind.TableRowGroup, groupStart);
            for (int r = 0; r < _pendingTableRows.Count; r++)
            {
                var (row, cells) = _pendingTableRows[r];
                var skipSet = _skippedCells;

                // Skip keys use each cell's index as emitted, not its position after earlier
                // skips. If cell (0,1) of cells 0..2 is dropped, the row keeps cells 0 and 2.
                for (int c = 0; c < cells.Count; c++)
                {
                    if (skipSet is not null && skipSet.Contains((r, c)))
                    {
                        continue;
                    }
                    // Cells become snapshot nodes only here, which is why SetDeferredTableCellSpan
                    // can still change them after EndTableCell.
                    row.AddChild(cells[c].CreateNode());
                }
                rowGroup.AddChild(row.CreateNode());
            }

            _tableNode.AddChild(rowGroup.CreateNode());
            var snapshot = _tableNode.CreateNode();
            AttachChildToNode(snapshot);
            _tableNode = null;
        }

        _deferTableRowGroup = false;
        _pendingTableRows = null;
        _currentDeferredCells = null;
        _currentRow = null;
        _currentCell = null;
        _skippedCells.Clear();
    }

    /// <summary>
    /// Builds the final DocumentSnapshot.
    /// </summary>
    public DocumentSnapshot Build()
    {
        EndParagraphInternal();

        // Close the lists inside an open table, the table, then any other open lists.
        if (_tableNode is not null)
        {
            while (_listStack.Count > _tableListDepth) EndList();
            EndTable();
        }
        while (_listStack.Count > 0) EndList();

        PopContainer();

        // Close any remaining container nodes (unclosed sections, etc.)
        while (_containerStack.Count > 0)
        {
            _sectionNode = _containerStack.Pop();
            PopContainer();
        }

        var rootSnapshot = _root.CreateNode();
        if (_pendingDocumentMetadata is not null)
        {
            rootSnapshot.FormatMetadata = _pendingDocumentMetadata;
        }
        // The total length comes from _charLength, not from the root node. With bulk text it
        // covers the whole buffer even when the paragraph ranges stop short of the end.
        return new DocumentSnapshot(_text.GetCoalescedFlatText(), _charLength, rootSnapshot, 1, _documentFormatting);
    }
#nullable restore

    // -- Private helpers --

    private void EnsureParagraphExists()
    {
        if (_currentParagraph is null)
        {
            _currentParagraph = new NodeBuilder(TextDocumentNodeKind.Paragraph, _charLength);

            if (_hasPendingParagraphFormatting)
            {
                _currentParagraph.BlockFormat = _pendingParagraphFormatting;
                _hasPendingParagraphFormatting = false;
            }

            if (_hasPendingParagraphElementFormatting)
            {
                _currentParagraph.TextElementFormat = _pendingParagraphElementFormatting;
                _hasPendingParagraphElementFormatting = false;
            }

            // Pending format metadata is not consumed here; it stays for the
            // next explicitly started paragraph.
        }
    }

    private void EndParagraphInternal()
    {
        if (_currentParagraph is null) return;

        var node = _currentParagraph.CreateNode();
        AttachChildToNode(node);

        _currentParagraph = null;
    }

    /// <summary>
    /// A list itself is placed using useListItem false, so a top-level list goes into the cell,
    /// section or root, never into a list item.
    /// </summary>
    private NodeBuilder GetCurrentContainer(bool useListItem)
    {
        if (useListItem && _currentListItem is not null)
        {
            return _currentListItem;
        }

        if (_currentCell is not null)
        {
            return _currentCell;
        }

        if (_sectionNode is not null)
        {
            return _sectionNode;
        }

        return _root;
    }

#nullable disable
    private void EndListItemInternal()
    {
        // An item with no list is left as it is and is not attached.
        if (_currentListItem is null || _listNode is null) return;

        var node = _currentListItem.CreateNode();
        _listNode.AddChild(node);
        _currentListItem = null;
    }

    private void FlushCell()
    {
        // A cell with no row is left as it is and is not attached.
        if (_currentCell is null || _currentRow is null) return;

        var cell = _currentCell.CreateNode();
        _currentRow.AddChild(cell);
        _currentCell = null;
    }

    /// <summary>
    /// Rows go into the open row group when there is one, otherwise straight into the table.
    /// StartTableRow always opens a group in immediate mode, so the second branch is reached only
    /// when no group exists.
    /// </summary>
    private void FlushRow()
    {
        FlushCell();
        if (_currentRow is null) return;

        var row = _currentRow.CreateNode();
        if (_tableRowGroup is not null)
        {
            _tableRowGroup.AddChild(row);
        }
        else if (_tableNode is not null)
        {
            _tableNode.AddChild(row);
        }
        _currentRow = null;
    }

    private void FlushTableGroup()
    {
        FlushRow();
        // Without a table the group is left as it is.
        if (_tableRowGroup is null || _tableNode is null) return;

        var group = _tableRowGroup.CreateNode();
        _tableNode.AddChild(group);
        _tableRowGroup = null;
    }

    /// <summary>
    /// The order of precedence is list item, then table cell, then section or container, then root.
    /// A paragraph inside a list item goes into the item even when a cell is also open.
    /// </summary>
    private void AttachChildToNode(SnapshotNode child)
    {
        GetCurrentContainer(useListItem: true).AddChild(child);
    }

    /// <summary>
    /// Closes the current section and attaches it to the container on top of the stack, or to the
    /// root when the stack is empty. The stack is peeked, not popped, so the outer container stays
    /// open.
    /// </summary>
    private void PopContainer()
    {
        if (_sectionNode is null) return;

        var section = _sectionNode.CreateNode();

        if (_containerStack.Count > 0)
        {
            _containerStack.Peek().AddChild(section);
        }
        else
        {
            _root.AddChild(section);
        }

        _sectionNode = null;
    }

    /// <summary>
    /// Builds an inline node and appends its text to the flat buffer in document order. Container
    /// inlines recurse into their children first, so a container's length is whatever its
    /// descendants appended: a bold inline holding runs "ab" and "cde" starting at offset 10 gets
    /// offset 10, length 5.
    /// </summary>
    private SnapshotNode CreateInlineNode(InlineDraft inline)
    {
        // Leaf: Run
        if (inline is RunInlineDraft run)
        {
            var runStart = _charLength;

            if (run.Text is not null && run.Text.Length > 0)
            {
                _text.Append(runStart, run.Text.AsMemory());
                _charLength += run.Text.Length;
            }

            // The run's length is read from run.Text even when the text is null, unlike the guard
            // just above it.
            var runNode = new RunSnapshotNode(runStart, run.Text.Length, run.Formatting, SnapshotNode.EmptyChildren, run.ElementFormatting);

            if (run.FormatMetadata is not null)
            {
                runNode.FormatMetadata = run.FormatMetadata;
            }

            return runNode;
        }

        // LineBreak
        if (inline is LineBreakInlineDraft br)
        {
            var lbStart = _charLength;
            var textLength = 0;
            // The line break adds text only when asked to. Otherwise it is a zero-length node, and
            // the flat text has no separator at that point.
            if (br.PreserveTextContent)
            {
                // Environment.NewLine is either one or two characters depending on the platform,
                // so offsets after a preserved break differ across platforms.
                var lineBreakText = Environment.NewLine;
                _text.Append(lbStart, lineBreakText.AsMemory());
                _charLength += lineBreakText.Length;
                textLength = lineBreakText.Length;
            }

            var lbNode = new InlineSnapshotNode(TextDocumentNodeKind.LineBreak, lbStart, textLength, br.Formatting, SnapshotNode.EmptyChildren, br.ElementFormatting);
            if (br.FormatMetadata is not null)
            {
                lbNode.FormatMetadata = br.FormatMetadata;
            }

            return lbNode;
        }

        // Image
        if (inline is ImageInlineDraft image)
        {
            var imgStart = _charLength;
            // Object replacement character stands in for the image in the flat text.
            _text.Append(imgStart, ObjectReplacement);
            // An image always takes exactly one character, whatever its data or source.
            _charLength += 1;

            var imgNode = new ImageSnapshotNode(
                image.Kind,
                imgStart,
                1,
                SnapshotNode.EmptyChildren,
                image.ImageData,
                image.ImageMimeType,
                image.Width,
                image.Height,
                image.ElementFormatting,
                image.AltText,
                image.SourceUri);

            if (image.FormatMetadata is not null)
            {
                imgNode.FormatMetadata = image.FormatMetadata;
            }

            if (image.CustomData is not null)
            {
                imgNode.CustomData = image.CustomData;
            }

            return imgNode;
        }

        // Container inlines: build children first
        var containerStart = _charLength;
        SnapshotNodeChildren children;

        if (inline.Inlines.Count == 0)
        {
            children = SnapshotNode.EmptyChildren;
        }
        else
        {
            var childBuilders = new SnapshotNode[inline.Inlines.Count];
            for (var i = 0; i < inline.Inlines.Count; i++)
            {
                childBuilders[i] = CreateInlineNode(inline.Inlines[i]);
            }

            children = new SnapshotNodeChildren(childBuilders, childBuilders.Length);
        }

        var containerLength = _charLength - containerStart;

        // Hyperlink: carries navigation metadata
        if (inline is HyperlinkInlineDraft hl)
        {
            // A hyperlink ignores FormatMetadata and CustomData from the draft; only the other
            // container kinds copy them.
            return new HyperlinkSnapshotNode(containerStart, containerLength, inline.Formatting, children, hl.NavigateUri ?? string.Empty, inline.ElementFormatting);
        }

        // Empty custom inline that asks for an object replacement character
        if (containerLength == 0 && inline is CustomInlineDraft ci && ci.InsertObjectReplacementCharacter)
        {
            _text.Append(containerStart, ObjectReplacement);
            _charLength += 1;
            containerLength = 1;
        }

        var builder = new InlineSnapshotNode(inline.Kind, containerStart, containerLength, inline.Formatting, children, inline.ElementFormatting);
        if (inline.FormatMetadata is not null)
        {
            builder.FormatMetadata = inline.FormatMetadata;
        }

        if (inline.CustomData is not null)
        {
            builder.CustomData = inline.CustomData;
        }

        return builder;
    }

    // Internal stack context tracking list parent + optional nested list item parent.
    private readonly record struct ListContext(NodeBuilder List, NodeBuilder Parent, NodeBuilder ParentListItem);

#nullable disable
    private sealed class NodeBuilder
    {
        private readonly TextDocumentNodeKind _kind;
        private readonly int _offset;
        private BlockFormatting _format = BlockFormatting.Default;
        private ListFormatting _listFormat = ListFormatting.Default;
        private TableFormatting _tableFormat = TableFormatting.Default;
        private TextElementFormatting _textElementFormat;
        private object _formatMetadata;
        private object _customData;

        // Children buffer, grown on demand; only the first _childCount slots are used.
        private SnapshotNode[] _internalChildren = Array.Empty<SnapshotNode>();
        private int _childCount;

        public NodeBuilder(TextDocumentNodeKind kind, int offset)
        {
            _kind = kind;
            _offset = offset;
        }

        public TextDocumentNodeKind Kind
        {
            get
            {
                return _kind;
            }
        }

        public int Offset
        {
            get
            {
                return _offset;
            }
        }

        public BlockFormatting BlockFormat
        {
            get
            {
                return _format;
            }
            set
            {
                _format = value;
            }
        }

        public TextElementFormatting TextElementFormat
        {
            get
            {
                return _textElementFormat;
            }
            set
            {
                _textElementFormat = value;
            }
        }

        public ListFormatting ListFormat
        {
            get
            {
                return _listFormat;
            }
            set
            {
                _listFormat = value;
            }
        }

        public TableFormatting TableFormat
        {
            get
            {
                return _tableFormat;
            }
            set
            {
                _tableFormat = value;
            }
        }

        public object FormatMetadata
        {
            get
            {
                return _formatMetadata;
            }
            set
            {
                _formatMetadata = value;
            }
        }

        public object CustomData
        {
            get
            {
                return _customData;
            }
            set
            {
                _customData = value;
            }
        }

        public int ChildCount => _childCount;

        /// <summary>
        /// Grows the children buffer to at least <paramref name="estimatedCapacity"/>
        /// slots. No-op if the buffer is already large enough.
        /// </summary>
        public void EnsureChildCapacity(int estimatedCapacity)
        {
            if (estimatedCapacity <= _internalChildren.Length)
            {
                return;
            }
            // The buffer only grows here; a smaller estimate keeps the current size.
            System.Array.Resize(ref _internalChildren, estimatedCapacity);
        }

        public void AddChild(SnapshotNode node)
        {
            if (_childCount == _internalChildren.Length)
            {
                // Growth doubles from 4: the buffer grows to 4, 8, 16, and so on. Slots past
                // _childCount are unused, so CreateNode passes the count along with the array.
                var typical = _childCount == 0 ? 4 : _childCount * 2;
                Array.Resize(ref _internalChildren, typical);
            }
            _internalChildren[_childCount++] = node;
        }

        public SnapshotNode CreateNode()
        {
            // The children collection wraps the builder's own array instead of copying it, so the
            // builder must not be reused after CreateNode.
            var childrenCollection = _childCount == 0
                ? SnapshotNode.EmptyChildren
                : new SnapshotNodeChildren(_internalChildren, _childCount);

            // A block's length is the sum of its direct children's lengths, not a span over the
            // buffer. Paragraph text is only counted through run, image and line-break children,
            // so a block with no children has length 0 even if text was appended in the meantime.
            int len = 0;
            for (int i = 0; i < _childCount; i++)
            {
                len += _internalChildren[i].Length;
            }

            SnapshotNode result;
            if (Kind == TextDocumentNodeKind.List)
            {
                result = new ListSnapshotNode(Offset, len, BlockFormat, ListFormat, childrenCollection, TextElementFormat);
            }
            else if (Kind == TextDocumentNodeKind.Table)
            {
                result = new TableSnapshotNode(Offset, len, BlockFormat, TableFormat, childrenCollection, TextElementFormat);
            }
            else
            {
                result = new BlockSnapshotNode(Kind, Offset, len, BlockFormat, childrenCollection, TextElementFormat);
            }

            if (FormatMetadata is not null)
            {
                result.FormatMetadata = FormatMetadata;
            }

            if (CustomData is not null)
            {
                result.CustomData = CustomData;
            }

            return result;
        }
    }
}
