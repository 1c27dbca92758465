using System;
using System.Collections.Generic;
using Avalonia.Collections;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.LogicalTree;
using Avalonia.Media;

namespace Avalonia.Controls.Documents.TextModel;

/// <summary>
/// Tree edits, node look-ups and table commands of the document. Text lives in the text store;
/// node lengths follow it: a node's length is the sum of its children's.
/// </summary>
public sealed partial class TextDocument
{
    private static readonly Color s_tableBorderColor = Color.FromRgb(0xA0, 0xA0, 0xA0);

    /// <summary>
    /// Raised when a registered property of an element of the document changes.
    /// </summary>
    internal event Action<TextNode, AvaloniaPropertyChangedEventArgs>? DocumentObjectPropertyChanged
    {
        add => ContentInvalidated += value;
        remove => ContentInvalidated -= value;
    }

    #region Tree edits

    /// <summary>
    /// Inserts a node (with its subtree) under a parent; its text must already be in the store
    /// at that place, so the ancestors grow by its length.
    /// </summary>
    internal void InsertSubtree(TextNode parent, int index, TextNode node, int offset)
    {
        parent.InsertChild(Math.Min(index, parent.ChildNodes.Count), node);
        PropagateLengthChange(parent, node.Length);
        SyncElements(node);
        MarkChanged();
        NotifyContentChanged(parent);
    }

    internal void InsertNode(TextNode parent, int index, TextNode node, int offset) => InsertSubtree(parent, index, node, offset);

    /// <summary>
    /// Takes a node out of the tree and returns it; its text stays in the store, its ancestors
    /// shrink by its length.
    /// </summary>
    internal TextNode DetachNode(TextNode node)
    {
        TextNode? parent = node.Parent;
        if (parent != null)
        {
            parent.RemoveAt(node.GetIndexInParent());
            PropagateLengthChange(parent, -node.Length);
            MarkChanged();
        }

        return node;
    }

    /// <summary>
    /// Removes a node whose text is no longer in the store: the ancestors shrink by its length
    /// when <paramref name="updateLengths"/> is set, its elements are detached when
    /// <paramref name="detachElements"/> is set.
    /// </summary>
    internal void RemoveNode(TextNode node, bool updateLengths, bool detachElements)
    {
        TextNode? parent = node.Parent;
        if (parent == null)
        {
            return;
        }

        var container = parent.Element as ILogicalContainer;
        parent.RemoveAt(node.GetIndexInParent());
        if (updateLengths)
        {
            PropagateLengthChange(parent, -node.Length);
        }

        if (detachElements)
        {
            var element = node.Element as RichTextElement;
            DetachNodes(node);
            if (element != null)
            {
                container?.LogicalChildrenOfContainer.Remove(element);
            }
        }

        MarkChanged();
        NotifyContentChanged(parent);
    }

    /// <summary>Removes an empty node with its text and elements.</summary>
    internal void RemoveNodeSubtree(TextNode node) => RemoveNodeAndDetach(node, true);

    /// <summary>Removes a node that has no children left.</summary>
    internal void RemoveIfEmpty(TextNode node)
    {
        if (node.Parent != null && node.ChildNodes.Count == 0)
        {
            RemoveNode(node, true, true);
        }
    }

    /// <summary>Changes the length of a node and of each of its ancestors.</summary>
    internal static void GrowAncestors(TextNode? node, int delta)
    {
        if (delta == 0)
        {
            return;
        }

        for (; node != null; node = node.Parent)
        {
            node.SetLength(node.Length + delta);
        }
    }

    internal void PropagateLengthChange(TextNode? node, int delta) => GrowAncestors(node, delta);

    /// <summary>Text was inserted in a node: it and its ancestors grow.</summary>
    internal void UpdateTextBufferLength(TextNode node, int offset, int insertedLength) => GrowAncestors(node, insertedLength);

    /// <summary>
    /// Binds the elements of a subtree to their nodes in this document and to their parents'
    /// logical children.
    /// </summary>
    internal static void SyncElements(TextNode node)
    {
        TextDocument? document = node.Document;
        if (document == null)
        {
            return;
        }

        if (node.Element is RichTextElement element)
        {
            if (!ReferenceEquals(element.Node, node) || !ReferenceEquals(element.TextDocument, document))
            {
                element.Attach(document, node);
            }

            if (node.Parent?.Element is ILogicalContainer container && !ReferenceEquals(element.Parent, node.Parent.Element))
            {
                (element.Parent as ILogicalContainer)?.LogicalChildrenOfContainer.Remove(element);
                container.LogicalChildrenOfContainer.Add(element);
            }
        }

        foreach (TextNode child in node.ChildNodes)
        {
            SyncElements(child);
        }
    }

    internal static TextNode CreateNodeFromSnapshot(SnapshotNode snapshot, int start, int length)
    {
        TextNode node = NodeFactory.CreateNode(snapshot.Kind, start, length);
        node.AttachSnapshotNode(snapshot);
        return node;
    }

    /// <summary>Builds the child nodes of a node from its snapshot node.</summary>
    internal static void MaterializeSnapshotChildren(TextNode node, SnapshotNode snapshot, Action<RichTextElement, SnapshotNode>? formatCallback)
    {
        foreach (SnapshotNode childSnapshot in snapshot.Children)
        {
            TextNode child = CreateNodeFromSnapshot(childSnapshot, childSnapshot.StartOffset - snapshot.StartOffset, childSnapshot.Length);
            child.FormatCallback = formatCallback;
            node.AddChild(child);
            MaterializeSnapshotChildren(child, childSnapshot, formatCallback);
        }
    }

    /// <summary>
    /// Gives each node of a tree built from a snapshot its snapshot node, whose formatting its
    /// element gets when created.
    /// </summary>
    internal static void AssignSnapshotBindings(TextNode node, SnapshotNode snapshot, Action<RichTextElement, SnapshotNode>? formatCallback)
    {
        node.FormatCallback = formatCallback;
        if (node.Element is RichTextElement element)
        {
            node.AttachSnapshotNode(snapshot, element);
        }
        else if (node.Kind != TextDocumentNodeKind.Document)
        {
            node.AttachSnapshotNode(snapshot);
        }

        int count = Math.Min(node.ChildNodes.Count, snapshot.Children.Count);
        for (int i = 0; i < count; i++)
        {
            AssignSnapshotBindings(node.ChildNodes[i], snapshot.Children[i], formatCallback);
        }
    }

    /// <summary>
    /// Shortens the nodes over a range whose text was deleted from the store; leaves and inline
    /// nodes wholly inside the range go. Returns the node the change happened in.
    /// </summary>
    internal TextNode DeleteInPieceCore(int offset, int count, out TextNode? precedingLeaf, TextNode? ancestor)
    {
        int end = offset + count;
        precedingLeaf = offset > 0 ? GetLeafAtOffset(offset - 1) : null;
        TextNode scope = ancestor ?? FindCommonAncestor(offset, end);
        if (scope.Parent != null && (scope.StartOffset > offset || scope.EndOffset < end))
        {
            scope = FindCommonAncestor(offset, end);
        }

        int removed = TrimRange(scope, scope.StartOffset, offset, end);
        GrowAncestors(scope.Parent, -removed);
        if (precedingLeaf != null && precedingLeaf.Parent == null && !ReferenceEquals(precedingLeaf, RootNode))
        {
            precedingLeaf = null;
        }

        return scope;
    }

    /// <summary>
    /// Removes [start, end) from a node whose absolute start is <paramref name="nodeStart"/>;
    /// returns how much of it was removed.
    /// </summary>
    private int TrimRange(TextNode node, int nodeStart, int start, int end)
    {
        int overlap = Math.Max(0, Math.Min(nodeStart + node.Length, end) - Math.Max(nodeStart, start));
        if (node.ChildNodes.Count == 0)
        {
            node.SetLength(node.Length - overlap);
            return overlap;
        }

        int removed = 0;
        for (int i = node.ChildNodes.Count - 1; i >= 0; i--)
        {
            TextNode child = node.ChildNodes[i];
            int childStart = nodeStart + child.Span.Start;
            int childEnd = childStart + child.Length;
            if (childEnd <= start || childStart >= end || child.Length == 0)
            {
                continue;
            }

            if (childStart >= start && childEnd <= end && NestingRules.IsInlineNode(child))
            {
                removed += child.Length;
                RemoveNodeAndDetachOnly(child);
            }
            else
            {
                removed += TrimRange(child, childStart, start, end);
            }
        }

        node.SetLength(node.Length - removed);
        return removed;
    }

    private void RemoveNodeAndDetachOnly(TextNode node)
    {
        var container = node.Parent?.Element as ILogicalContainer;
        var element = node.Element as RichTextElement;
        node.Parent!.RemoveAt(node.GetIndexInParent());
        DetachNodes(node);
        if (element != null)
        {
            container?.LogicalChildrenOfContainer.Remove(element);
        }
    }

    #endregion

    #region Look-ups

    internal TextNode FindNodeAtOffset(int offset) => FindNodeAtOffset(offset, LogicalDirection.Forward);

    /// <summary>
    /// The deepest node at an offset; at a boundary between two nodes the direction picks the
    /// one after (forward) or before (backward).
    /// </summary>
    internal TextNode FindNodeAtOffset(int offset, LogicalDirection direction)
        => FindDescendantAtOffset(offset, RootNode, direction == LogicalDirection.Backward);

    internal TextNode FindNodeNear(int offset, LogicalDirection direction, TextNode? reference)
    {
        for (TextNode? node = reference; node != null; node = node.Parent)
        {
            if (node.Document == this && node.StartOffset <= offset && offset <= node.EndOffset)
            {
                return FindDescendantAtOffset(offset, node, direction == LogicalDirection.Backward);
            }
        }

        return FindNodeAtOffset(offset, direction);
    }

    internal static TextNode FindDescendantAtOffset(int offset, TextNode node, bool preferPrevious)
    {
        int nodeStart = node.StartOffset;
        while (node.ChildNodes.Count > 0)
        {
            TextNode? next = null;
            foreach (TextNode child in node.ChildNodes)
            {
                int childStart = nodeStart + child.Span.Start;
                int childEnd = childStart + child.Length;
                bool contains = preferPrevious
                    ? childStart < offset && offset <= childEnd
                    : childStart <= offset && offset < childEnd;
                if (contains || (child.Length == 0 && childStart == offset))
                {
                    next = child;
                    break;
                }

                if (childEnd == offset)
                {
                    next = child;
                }
            }

            if (next == null)
            {
                break;
            }

            nodeStart += next.Span.Start;
            node = next;
        }

        return node;
    }

    internal static TextNode AdjustNodeForDirection(TextNode node, int offset, LogicalDirection direction)
        => FindDescendantAtOffset(offset, node, direction == LogicalDirection.Backward);

    internal static TextNode FindFirstLeaf(TextNode node)
    {
        while (node.ChildNodes.Count > 0)
        {
            node = node.ChildNodes[0];
        }

        return node;
    }

    internal static TextNode FindLastLeaf(TextNode node)
    {
        while (node.ChildNodes.Count > 0)
        {
            node = node.ChildNodes[node.ChildNodes.Count - 1];
        }

        return node;
    }

    internal static TextNode? FindContainingBlock(TextNode? node)
    {
        while (node != null && !NestingRules.IsBlockNode(node))
        {
            node = node.Parent;
        }

        return node;
    }

    /// <summary>An inline with text that ends at the position, within its block.</summary>
    private TextNode? FindInlineAtEnd(TextPointer position)
    {
        TextNode leaf = FindDescendantAtOffset(position.Offset, FindContainingBlock(position.InternalNode) ?? RootNode, true);
        return NestingRules.IsInlineNode(leaf) && leaf.Length > 0 && leaf.EndOffset == position.Offset ? leaf : null;
    }

    /// <summary>An inline with text that starts at the position, within its block.</summary>
    private TextNode? FindInlineAtStart(TextPointer position)
    {
        TextNode leaf = FindDescendantAtOffset(position.Offset, FindContainingBlock(position.InternalNode) ?? RootNode, false);
        return NestingRules.IsInlineNode(leaf) && leaf.Length > 0 && leaf.StartOffset == position.Offset ? leaf : null;
    }

    private TextNode? FindEndBlockNode(TextPointer position) => FindContainingBlock(position.InternalNode);

    private TextNode? FindStartBlockNode(TextPointer position) => FindContainingBlock(position.InternalNode);

    /// <summary>The deepest inline at the start or end edge of a node.</summary>
    private static TextNode? FindEdgeInlineContainer(TextNode node, bool fromEnd)
    {
        TextNode edge = fromEnd ? FindLastLeaf(node) : FindFirstLeaf(node);
        return NestingRules.IsInlineNode(edge) ? edge : null;
    }

    /// <summary>The deepest node that holds the whole range.</summary>
    internal TextNode FindCommonAncestor(int offset, int end)
    {
        TextNode node = RootNode;
        int nodeStart = 0;
        while (true)
        {
            TextNode? next = null;
            foreach (TextNode child in node.ChildNodes)
            {
                int childStart = nodeStart + child.Span.Start;
                if (childStart <= offset && end <= childStart + child.Length && (child.Length > 0 || offset == end))
                {
                    next = child;
                    break;
                }
            }

            if (next == null)
            {
                return node;
            }

            nodeStart += next.Span.Start;
            node = next;
        }
    }

    /// <summary>The leaf under a node where text typed at an offset goes.</summary>
    private TextNode? FindLeafForInsertionAtNode(int offset, TextNode? atNode, bool preferPrevious)
    {
        if (atNode == null || atNode.Document != this || offset < atNode.StartOffset || offset > atNode.EndOffset)
        {
            return null;
        }

        TextNode leaf = FindDescendantAtOffset(offset, atNode, preferPrevious);
        return leaf.Kind == TextDocumentNodeKind.Run ? leaf : null;
    }

    private TextNode? FindLeafForInsertionAtOffset(int offset, TextNode? atNode)
        => FindLeafForInsertionAtNode(offset, atNode, true) ?? FindLeafForInsertionAtNode(offset, RootNode, true);

    internal TextNode? GetLeafAtOffset(int offset) => GetLeafAtOffset(RootNode, offset);

    internal TextNode? GetLeafAtOffset(TextNode node, int offset)
    {
        TextNode leaf = FindDescendantAtOffset(offset, node, false);
        return leaf.ChildNodes.Count == 0 ? leaf : null;
    }

    /// <summary>The block a range delete runs in.</summary>
    private static TextNode GetScopeNodeForRange(TextNode ancestor, int offset, int end)
        => FindContainingBlock(ancestor) ?? ancestor;

    internal TextNode GetNodeFromCharacterIndex(TextNode node, int index) => FindDescendantAtOffset(index, node, false);

    internal static TextNode GetRootTextNode(TextNode node)
    {
        while (node.Parent != null)
        {
            node = node.Parent;
        }

        return node;
    }

    public TextPointer? GetNextInsertionPosition(TextPointer position)
        => position.Offset < Length ? CreatePointer(position.Offset + 1, LogicalDirection.Backward) : null;

    public TextPointer? GetPreviousInsertionPosition(TextPointer position)
        => position.Offset > 0 ? CreatePointer(position.Offset - 1, LogicalDirection.Forward) : null;

    #endregion

    #region Plumbing

    /// <summary>The document cannot be edited while it is being rebuilt from a snapshot.</summary>
    private void ThrowIfNestedUndoableModification()
    {
        if (isRebuilding)
        {
            throw new InvalidOperationException("The document cannot be modified while it is being rebuilt.");
        }
    }

    /// <summary>Tells the elements of a node and its ancestors that their content changed.</summary>
    private static void NotifyElementTextChanged(TextNode node)
    {
        for (TextNode? current = node; current != null; current = current.Parent)
        {
            (current.Element as RichTextElement)?.OnContentChanged();
        }
    }

    internal void EnsureContentLoaded() => isLoaded = true;

    /// <summary>
    /// Forwards a change of a registered property of an element to the views and records it for
    /// undo: inside a change the edits are collected (one per element and property) and recorded
    /// when the change ends.
    /// </summary>
    internal void OnElementPropertyChanged(RichTextElement element, AvaloniaPropertyChangedEventArgs e)
    {
        if (element.Node is not { } node)
        {
            return;
        }

        if (UndoManager?.IsEnabled == true && !isUpdatingSelection && !isRebuilding)
        {
            object? oldValue = e.OldValue;
            if (editDepth == 0)
            {
                UndoManager.Record(new PendingEdit(element, e.Property, oldValue, e.NewValue));
            }
            else
            {
                pendingChanges ??= new List<PendingEdit>();
                propertyChangeIndices ??= new Dictionary<(AvaloniaObject, AvaloniaProperty), int>();
                if (propertyChangeIndices.TryGetValue((element, e.Property), out int index))
                {
                    oldValue = pendingChanges[index].OldValue;
                    pendingChanges[index] = new PendingEdit(element, e.Property, oldValue, e.NewValue);
                }
                else
                {
                    propertyChangeIndices[(element, e.Property)] = pendingChanges.Count;
                    pendingChanges.Add(new PendingEdit(element, e.Property, oldValue, e.NewValue));
                }
            }
        }

        ContentInvalidated?.Invoke(node, e);
        MarkChanged();
    }

    internal void RestoreSelectionContext(TextSelection? selection) => activeSelection = selection;

    /// <summary>
    /// Puts a selection captured for undo back on the active selection.
    /// </summary>
    internal void RestoreSelection(SelectionSnapshot selection)
    {
        activeSelection?.Select(
            RestorePosition(selection.Anchor, selection.AnchorNodePath, selection.AnchorOffsetInNode),
            RestorePosition(selection.Caret, selection.CaretNodePath, selection.CaretOffsetInNode));
    }

    /// <summary>
    /// A captured end goes back into its node while the node's index path still leads to a node
    /// that holds the offset; else to the offset it was captured at.
    /// </summary>
    private TextPointer RestorePosition(TextPointer position, int[] nodePath, int offsetInNode)
    {
        TextNode? node = RootNode;
        foreach (int index in nodePath)
        {
            node = node != null && index < node.ChildNodes.Count ? node.ChildNodes[index] : null;
        }

        return node != null && offsetInNode <= node.Length
            ? CreatePointerInNode(node.StartOffset + offsetInNode, position.LogicalDirection, node)
            : CreatePointer(position.Offset, position.LogicalDirection);
    }

    /// <summary>Deletes text as one change.</summary>
    internal TextPointer DeleteText(int offset, int count) => DeleteRange(offset, count);

    #endregion

    #region Tables

    /// <summary>Appends a table at the end of the document.</summary>
    internal TextPointer InsertTable(int rowCount, int columnCount)
    {
        TextNode table = CreateTable(rowCount, columnCount);
        using (CreateNodeScope(RootNode))
        {
            InsertNode(RootNode, RootNode.ChildNodes.Count, table, Length);
            return GetForwardPointer(table);
        }
    }

    /// <summary>Inserts a table after a paragraph.</summary>
    internal TextPointer InsertTableBetweenParagraphs(TextNode paragraphNode, int rowCount, int columnCount)
    {
        TextNode parent = paragraphNode.Parent ?? RootNode;
        TextNode table = CreateTable(rowCount, columnCount);
        using (CreateNodeScope(parent))
        {
            InsertNode(parent, paragraphNode.GetIndexInParent() + 1, table, paragraphNode.EndOffset);
            return GetForwardPointer(table);
        }
    }

    /// <summary>Adds an empty paragraph after a table that ends the document.</summary>
    internal void EnsureParagraphAfterTable()
    {
        if (RootNode.ChildNodes.Count > 0 && RootNode.ChildNodes[RootNode.ChildNodes.Count - 1].Kind == TextDocumentNodeKind.Table)
        {
            AppendParagraph(RootNode);
        }
    }

    internal TextPointer? InsertTableRow(TableRow row, bool insertAfter)
        => row.Node is { } rowNode ? InsertRow(rowNode, insertAfter) : null;

    internal void InsertTableColumn(TableCell cell, bool insertAfter)
    {
        if (cell.Node is not { } cellNode || FindAncestorOfKind(cellNode, TextDocumentNodeKind.Table) is not { } tableNode
            || tableNode.EnsureElement() is not Table table)
        {
            return;
        }

        var grid = TableLayout.Build(table, out _, out _);
        if (grid.TryGetValue(cell, out var placement))
        {
            InsertColumn(tableNode, insertAfter ? placement.Column + placement.ColumnSpan : placement.Column);
        }
    }

    /// <summary>
    /// Merges cells: the top-left one spans the rectangle around them all and takes the others'
    /// blocks; the others are removed.
    /// </summary>
    internal void MergeTableCells(IReadOnlyList<TableCell> cells)
    {
        if (cells.Count < 2 || cells[0].Node is not { } firstNode
            || FindAncestorOfKind(firstNode, TextDocumentNodeKind.Table)?.EnsureElement() is not Table table)
        {
            return;
        }

        var grid = TableLayout.Build(table, out _, out _);
        TableCell? target = null;
        int top = int.MaxValue, left = int.MaxValue, bottom = 0, right = 0;
        foreach (TableCell cell in cells)
        {
            if (!grid.TryGetValue(cell, out var p))
            {
                continue;
            }

            if (p.Row < top || (p.Row == top && p.Column < left))
            {
                target = cell;
            }

            top = Math.Min(top, p.Row);
            left = Math.Min(left, p.Column);
            bottom = Math.Max(bottom, p.Row + p.RowSpan);
            right = Math.Max(right, p.Column + p.ColumnSpan);
        }

        if (target == null)
        {
            return;
        }

        using (CreateNodeScope(FindAncestorOfKind(firstNode, TextDocumentNodeKind.Table)))
        {
            foreach (TableCell cell in cells)
            {
                if (ReferenceEquals(cell, target) || !grid.ContainsKey(cell))
                {
                    continue;
                }

                var blocks = new List<Block>(cell.Blocks);
                foreach (Block block in blocks)
                {
                    cell.Blocks.Remove(block);
                    target.Blocks.Add(block);
                }

                if (cell.Parent is TableRow row)
                {
                    row.Cells.Remove(cell);
                }
                else if (cell.Node is { } cellNode)
                {
                    RemoveNodeAndDetach(cellNode, true);
                }
            }

            target.ColumnSpan = right - left;
            target.RowSpan = bottom - top;
        }
    }

    /// <summary>Gives a merged cell its spans back as separate empty cells.</summary>
    internal void SplitTableCell(TableCell cell)
    {
        if (cell.Node is { } cellNode && FindAncestorOfKind(cellNode, TextDocumentNodeKind.Table) is { } tableNode)
        {
            ResetCellSpans(tableNode, cell);
        }
    }

    /// <summary>
    /// The formatting of a cell of a new table: a thin grey grid, each inner border drawn once.
    /// </summary>
    private static BlockFormatting GetTableCellFormatting(int rowIndex, int columnIndex, int rowCount, int columnCount)
    {
        return new BlockFormatting
        {
            BorderThickness = new Thickness(columnIndex == 0 ? 1 : 0, rowIndex == 0 ? 1 : 0, 1, 1),
            BorderBrushArgb = s_tableBorderColor.ToUInt32(),
            Padding = new Thickness(4),
        };
    }

    /// <summary>
    /// Places the cells of a table on its grid, following column and row spans.
    /// </summary>
    private static class TableLayout
    {
        public static Dictionary<TableCell, CellPlacement> Build(Table table, out int rowCount, out int columnCount)
        {
            var result = new Dictionary<TableCell, CellPlacement>();
            var occupied = new HashSet<(int Row, int Column)>();
            int row = 0;
            columnCount = 0;
            foreach (TableRowGroup group in table.RowGroups)
            {
                foreach (TableRow tableRow in group.Rows)
                {
                    int column = 0;
                    foreach (TableCell cell in tableRow.Cells)
                    {
                        while (occupied.Contains((row, column)))
                        {
                            column++;
                        }

                        int columnSpan = Math.Max(1, cell.ColumnSpan);
                        int rowSpan = Math.Max(1, cell.RowSpan);
                        result[cell] = new CellPlacement(row, column, rowSpan, columnSpan);
                        for (int r = 0; r < rowSpan; r++)
                        {
                            for (int c = 0; c < columnSpan; c++)
                            {
                                occupied.Add((row + r, column + c));
                            }
                        }

                        column += columnSpan;
                        columnCount = Math.Max(columnCount, column);
                    }

                    row++;
                }
            }

            rowCount = row;
            return result;
        }
    }

    private readonly record struct CellPlacement(int Row, int Column, int RowSpan, int ColumnSpan);

    #endregion
}
