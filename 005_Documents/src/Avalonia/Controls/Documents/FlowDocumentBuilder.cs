using System;
using System.Collections.Generic;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Media;

namespace Avalonia.Controls.Documents;

/// <summary>
/// Provides a fluent builder for constructing FlowDocument structures.
/// </summary>
public sealed class FlowDocumentBuilder
{
    /// <summary>
    /// The builder holds one document and mutable cursor state, so each instance is meant for one
    /// build; reusing it after Build keeps appending to the same document.
    /// </summary>
    private readonly FlowDocument _document;
    /// <summary>
    /// Lists are tracked as a stack so EndList can return to the enclosing list after a nested one;
    /// the stack top always equals _currentList while any list is open.
    /// </summary>
    private readonly Stack<List> _listStack = new();
    /// <summary>
    /// The paragraph that AddText, AddBold and the other inline helpers write into. Any call that
    /// opens a new block resets it to null, so the next inline goes into a fresh paragraph placed
    /// by EnsureParagraph.
    /// </summary>
    private Paragraph? _currentParagraph;
    private List? _currentList;
    private ListItem? _currentListItem;
    private Table? _currentTable;
    private TableRowGroup? _currentRowGroup;
    private TableRow? _currentRow;
    private TableCell? _currentCell;

    private FlowDocumentBuilder()
    {
        _document = new FlowDocument();
    }

    /// <summary>
    /// Creates a new FlowDocument builder.
    /// </summary>
    public static FlowDocumentBuilder Create()
    {
        return new FlowDocumentBuilder();
    }

    /// <summary>
    /// Adds a paragraph with plain text.
    /// </summary>
    public FlowDocumentBuilder AddParagraph(string text)
    {
        var paragraph = new Paragraph();
        paragraph.Inlines.Add(new RichRun { Text = text });
        _document.Blocks.Add(paragraph);
        _currentParagraph = paragraph;
        return this;
    }

    /// <summary>
    /// Adds a paragraph as the current block target without setting text.
    /// </summary>
    public FlowDocumentBuilder AddParagraph()
    {
        var paragraph = new Paragraph();
        _document.Blocks.Add(paragraph);
        _currentParagraph = paragraph;
        return this;
    }

    /// <summary>
    /// Adds a paragraph with rich text inlines.
    /// </summary>
    public FlowDocumentBuilder AddParagraph(params RichInline[] inlines)
    {
        var paragraph = new Paragraph();
        paragraph.Inlines.AddRange(inlines);
        _document.Blocks.Add(paragraph);
        _currentParagraph = paragraph;
        return this;
    }

    /// <summary>
    /// Adds text run to the current paragraph, or creates a new paragraph if none exists.
    /// </summary>
    public FlowDocumentBuilder AddText(string text)
    {
        EnsureParagraph();
        _currentParagraph!.Inlines.Add(new RichRun { Text = text });
        return this;
    }

    /// <summary>
    /// Adds bold text to the current paragraph.
    /// </summary>
    public FlowDocumentBuilder AddBold(string text)
    {
        EnsureParagraph();
        var bold = new RichBold();
        bold.Inlines.Add(new RichRun { Text = text });
        _currentParagraph!.Inlines.Add(bold);
        return this;
    }

    /// <summary>
    /// Adds italic text to the current paragraph.
    /// </summary>
    public FlowDocumentBuilder AddItalic(string text)
    {
        EnsureParagraph();
        var italic = new RichItalic();
        italic.Inlines.Add(new RichRun { Text = text });
        _currentParagraph!.Inlines.Add(italic);
        return this;
    }

    /// <summary>
    /// Adds underlined text to the current paragraph.
    /// </summary>
    public FlowDocumentBuilder AddUnderline(string text)
    {
        EnsureParagraph();
        var underline = new RichUnderline();
        underline.Inlines.Add(new RichRun { Text = text });
        _currentParagraph!.Inlines.Add(underline);
        return this;
    }

    /// <summary>
    /// Adds a hyperlink to the current paragraph.
    /// </summary>
    public FlowDocumentBuilder AddHyperlink(string text, Uri? navigateUri = null)
    {
        EnsureParagraph();
        var hyperlink = new RichHyperlink { NavigateUri = navigateUri };
        hyperlink.Inlines.Add(new RichRun { Text = text });
        _currentParagraph!.Inlines.Add(hyperlink);
        return this;
    }

    /// <summary>
    /// Adds a custom inline to the current paragraph.
    /// </summary>
    public FlowDocumentBuilder AddInline(RichInline inline)
    {
        EnsureParagraph();
        _currentParagraph!.Inlines.Add(inline);
        return this;
    }

    /// <summary>
    /// Adds a section whose content is filled in by the specified callback.
    /// </summary>
    public FlowDocumentBuilder AddSection(Action<SectionBuilder> configure)
    {
        var section = new Section();
        var sectionBuilder = new SectionBuilder(section);
        // The callback runs before the section is added to the document, so the section's blocks
        // sit in its orphaned collection until the Blocks.Add call attaches them.
        configure(sectionBuilder);
        _document.Blocks.Add(section);
        // Clearing the target stops a later AddText from appending to a paragraph that now sits
        // before the section.
        _currentParagraph = null;
        return this;
    }

    /// <summary>
    /// Starts a bullet or numbered list.
    /// </summary>
    public FlowDocumentBuilder StartList(TextMarkerStyle markerStyle = TextMarkerStyle.Disc, int startIndex = 1)
    {
        // A top-level list always goes into the document's blocks, even while a list item or table
        // cell is current. Any list already open stays on the stack below this one.
        _currentList = new List { MarkerStyle = markerStyle, StartIndex = startIndex };
        _document.Blocks.Add(_currentList);
        _listStack.Push(_currentList);
        _currentParagraph = null;
        _currentListItem = null;
        return this;
    }

    /// <summary>
    /// Starts a nested list within the current list item.
    /// </summary>
    public FlowDocumentBuilder StartNestedList(TextMarkerStyle markerStyle = TextMarkerStyle.Disc, int startIndex = 1)
    {
        // A nested list has to live inside an item, so an empty item is created when none is
        // current. If no list is open at all, AddListItem starts a top-level list first.
        if (_currentListItem == null)
        {
            AddListItem();
        }

        var nestedList = new List { MarkerStyle = markerStyle, StartIndex = startIndex };
        _currentListItem!.Blocks.Add(nestedList);
        _listStack.Push(nestedList);
        _currentList = nestedList;
        // Clearing the item means the next AddListItem adds to the nested list rather than to the
        // outer item.
        _currentListItem = null;
        _currentParagraph = null;
        return this;
    }

    /// <summary>
    /// Adds a list item with plain text.
    /// </summary>
    public FlowDocumentBuilder AddListItem(string text)
    {
        if (_currentList == null)
        {
            StartList();
        }

        _currentListItem = new ListItem();
        var paragraph = new Paragraph();
        paragraph.Inlines.Add(new RichRun { Text = text });
        _currentListItem.Blocks.Add(paragraph);
        // The new item replaces the current one. From then on, inline calls write into this item's
        // paragraph until another block resets the target.
        _currentList!.ListItems.Add(_currentListItem);
        _currentParagraph = paragraph;
        return this;
    }

    /// <summary>
    /// Adds an empty list item that can be filled with further block content.
    /// </summary>
    public FlowDocumentBuilder AddListItem()
    {
        if (_currentList == null)
        {
            StartList();
        }

        _currentListItem = new ListItem();
        _currentList!.ListItems.Add(_currentListItem);
        _currentParagraph = null;
        return this;
    }

    /// <summary>
    /// Ends the current list.
    /// </summary>
    public FlowDocumentBuilder EndList()
    {
        // Calling EndList with no open list is tolerated: the pop is skipped and the list state is
        // just cleared.
        if (_listStack.Count > 0)
        {
            _listStack.Pop();
        }

        // Going back to the parent list leaves no current item, so the next AddListItem adds a
        // sibling of the outer item instead of reopening the one that held the nested list.
        _currentList = _listStack.Count > 0 ? _listStack.Peek() : null;
        _currentListItem = null;
        _currentParagraph = null;
        return this;
    }

    /// <summary>
    /// Starts a table.
    /// </summary>
    public FlowDocumentBuilder StartTable()
    {
        // Every table gets exactly one row group, and all rows go into it. Starting a second table
        // replaces the current-table references without closing the first table.
        _currentTable = new Table();
        _document.Blocks.Add(_currentTable);
        _currentRowGroup = new TableRowGroup();
        _currentTable.RowGroups.Add(_currentRowGroup);
        _currentRow = null;
        _currentCell = null;
        _currentParagraph = null;
        return this;
    }

    /// <summary>
    /// Sets the column widths for the current table.
    /// </summary>
    public FlowDocumentBuilder SetTableColumns(IReadOnlyList<double> widths)
    {
        // A missing table, null widths or empty widths leaves the existing columns untouched
        // instead of clearing them.
        if (_currentTable == null || widths == null || widths.Count == 0)
        {
            return this;
        }

        // Columns are replaced, not appended. For example, widths {120, 80} produce exactly two
        // fixed-pixel columns of 120 px and 80 px.
        _currentTable.Columns.Clear();
        foreach (var width in widths)
        {
            _currentTable.Columns.Add(new TableColumn { Width = new GridLength(width, GridUnitType.Pixel) });
        }

        return this;
    }

    /// <summary>
    /// Starts a table row in the current row group.
    /// </summary>
    public FlowDocumentBuilder StartTableRow()
    {
        if (_currentTable == null)
        {
            StartTable();
        }

        _currentRow = new TableRow();
        // _currentRowGroup is set together with _currentTable, so StartTable above ensures it is
        // non-null here. After EndTable, both are null and a new table is started.
        _currentRowGroup!.Rows.Add(_currentRow);
        _currentCell = null;
        _currentParagraph = null;
        return this;
    }

    /// <summary>
    /// Starts a table cell in the current row.
    /// </summary>
    public FlowDocumentBuilder StartTableCell()
    {
        if (_currentRow == null)
        {
            StartTableRow();
        }

        _currentCell = new TableCell();
        _currentRow!.Cells.Add(_currentCell);
        _currentParagraph = null;
        return this;
    }

    /// <summary>
    /// Sets the background color for the current table cell.
    /// </summary>
    public FlowDocumentBuilder SetTableCellBackground(Color color)
    {
        // With no current cell (for example after EndTableCell), the colour is silently ignored.
        if (_currentCell != null)
        {
            // An immutable brush is stored, so the cell does not share a mutable brush instance
            // with callers.
            _currentCell.Background = new SolidColorBrush(color).ToImmutable();
        }

        return this;
    }

    /// <summary>
    /// Adds a table cell with plain text.
    /// </summary>
    public FlowDocumentBuilder AddTableCell(string text)
    {
        // Each call opens a new cell in the current row, creating a row and a table if needed.
        // There is no need to end the previous cell first.
        StartTableCell();
        var paragraph = new Paragraph();
        paragraph.Inlines.Add(new RichRun { Text = text });
        _currentCell!.Blocks.Add(paragraph);
        // Pointing the target at the cell's paragraph lets following AddBold or AddText calls
        // extend this cell's text.
        _currentParagraph = paragraph;
        return this;
    }

    /// <summary>
    /// Ends the current table cell.
    /// </summary>
    public FlowDocumentBuilder EndTableCell()
    {
        _currentCell = null;
        _currentParagraph = null;
        return this;
    }

    /// <summary>
    /// Ends the current table row.
    /// </summary>
    public FlowDocumentBuilder EndTableRow()
    {
        _currentRow = null;
        _currentCell = null;
        _currentParagraph = null;
        return this;
    }

    /// <summary>
    /// Ends the current table.
    /// </summary>
    public FlowDocumentBuilder EndTable()
    {
        _currentTable = null;
        _currentRowGroup = null;
        _currentRow = null;
        _currentCell = null;
        _currentParagraph = null;
        return this;
    }

    /// <summary>
    /// Builds and returns the FlowDocument.
    /// </summary>
    public FlowDocument Build()
    {
        // The text model is only initialized here. Until Build is called, the elements exist only
        // in their orphaned collections, and GetDocument returns the document in that state.
        _document.InitializeTextDocument();
        return _document;
    }

    /// <summary>
    /// Gets the current document.
    /// </summary>
    public FlowDocument GetDocument() => _document;

    /// <summary>
    /// Placement priority for a new paragraph is table cell, then list item, then document root. So
    /// while a cell is open, inline text goes into the cell even if a list item is also current.
    /// </summary>
    private void EnsureParagraph()
    {
        if (_currentParagraph == null)
        {
            _currentParagraph = new Paragraph();
            if (_currentCell != null)
            {
                _currentCell.Blocks.Add(_currentParagraph);
            }
            else if (_currentListItem != null)
            {
                _currentListItem.Blocks.Add(_currentParagraph);
            }
            else
            {
                _document.Blocks.Add(_currentParagraph);
            }
        }
    }
}

/// <summary>
/// Provides a fluent builder for constructing sections within a FlowDocument.
/// </summary>
public sealed class SectionBuilder
{
    private readonly Section _section;
    private Paragraph? _currentParagraph;

    internal SectionBuilder(Section section)
    {
        _section = section;
    }

    /// <summary>
    /// Adds a paragraph with plain text.
    /// </summary>
    public SectionBuilder AddParagraph(string text)
    {
        var paragraph = new Paragraph();
        paragraph.Inlines.Add(new RichRun { Text = text });
        _section.Blocks.Add(paragraph);
        _currentParagraph = paragraph;
        return this;
    }

    /// <summary>
    /// Adds a paragraph as the current block target without setting text.
    /// </summary>
    public SectionBuilder AddParagraph()
    {
        var paragraph = new Paragraph();
        _section.Blocks.Add(paragraph);
        _currentParagraph = paragraph;
        return this;
    }

    /// <summary>
    /// Adds text run to the current paragraph.
    /// </summary>
    public SectionBuilder AddText(string text)
    {
        EnsureParagraph();
        _currentParagraph!.Inlines.Add(new RichRun { Text = text });
        return this;
    }

    /// <summary>
    /// Adds bold text to the current paragraph.
    /// </summary>
    public SectionBuilder AddBold(string text)
    {
        EnsureParagraph();
        var bold = new RichBold();
        bold.Inlines.Add(new RichRun { Text = text });
        _currentParagraph!.Inlines.Add(bold);
        return this;
    }

    /// <summary>
    /// Unlike the document builder, a section has no nested containers, so a missing paragraph
    /// always goes at the end of the section.
    /// </summary>
    private void EnsureParagraph()
    {
        if (_currentParagraph == null)
        {
            _currentParagraph = new Paragraph();
            _section.Blocks.Add(_currentParagraph);
        }
    }
}

/// <summary>
/// Provides factory methods for creating inline elements.
/// </summary>
public static class InlineFactory
{
    /// <summary>
    /// Creates a text run inline.
    /// </summary>
    public static RichRun Text(string text) => new RichRun { Text = text };

    /// <summary>
    /// Creates a bold inline containing the specified text.
    /// </summary>
    public static RichBold Bold(string text) => new RichBold { Inlines = { new RichRun { Text = text } } };

    /// <summary>
    /// Creates an italic inline containing the specified text.
    /// </summary>
    public static RichItalic Italic(string text) => new RichItalic { Inlines = { new RichRun { Text = text } } };

    /// <summary>
    /// Creates an underlined inline containing the specified text.
    /// </summary>
    public static RichUnderline Underline(string text) => new RichUnderline { Inlines = { new RichRun { Text = text } } };

    /// <summary>
    /// Creates a hyperlink inline with the specified text and optional navigation URI.
    /// </summary>
    public static RichHyperlink Hyperlink(string text, Uri? navigateUri = null) =>
        new RichHyperlink { NavigateUri = navigateUri, Inlines = { new RichRun { Text = text } } };

    /// <summary>
    /// Creates a span containing multiple inlines.
    /// </summary>
    public static RichSpan Span(params RichInline[] children)
    {
        // Children are added one at a time through Add, so each one is validated and moved away
        // from any previous parent.
        var span = new RichSpan();
        span.Inlines.AddRange(children);
        return span;
    }
}
