/*
 * Implements two groups of document edits: table structure edits and the core text insert, delete
 * and replace paths. The table edits split merged cells, add rows and columns, and build detached
 * table, row and cell nodes whose formatting is copied from neighbouring cells. Each text edit
 * follows the same sequence: raise DocumentChanging, change TextStore, adjust the node buffer
 * lengths, call ApplyChange, then record an undo unit when an UndoManager exists and lists are not
 * being merged. The outer entry points call ThrowIfNestedUndoableModification and open
 * BeginChange, while the Core variants do neither. When a delete removes a whole block, that
 * block's formatting is captured beforehand and put back on the emptied block afterwards.
 */
using System;
using System.Collections.Generic;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Controls.Documents.Undo;
using Avalonia.Data;
using Avalonia.Media;

namespace Avalonia.Controls.Documents.TextModel
{
    public sealed partial class TextDocument
    {
        /// <summary>
        /// Splits a merged cell back into single cells. It clears the span properties and fills
        /// every grid slot the span covered with a new empty cell. Returns null when the cell is
        /// not in the table's grid map or spans only one row and one column; otherwise returns a
        /// pointer at the start of the original cell.
        /// </summary>
        internal TextPointer ResetCellSpans(TextNode tableNode, TableCell cell)
        {
            if (tableNode == null) throw new ArgumentNullException(nameof(tableNode));
            if (tableNode.Kind != TextDocumentNodeKind.Table) throw new ArgumentException("Node must be a Table.", nameof(tableNode));
            if (cell == null) throw new ArgumentNullException(nameof(cell));

            var table = tableNode.EnsureElement() as Table
                ?? throw new InvalidOperationException("Table node must have a Table element.");

            // Maps each cell to its grid row, grid column and spans; the two out values are not
            // used here.
            var gridMap = TableLayout.Build(table, out _, out _);
            if (!gridMap.TryGetValue(cell, out var info)) return null;
            if (info.RowSpan <= 1 && info.ColumnSpan <= 1)
            {
                return null;
            }

            var cellNode = cell.Node ?? throw new InvalidOperationException("Cell has no document node.");
            // Rows from all row groups go into one flat list so that info.Row, a grid row index,
            // can index it directly.
            var rowElements = new List<TableRow>();
            foreach (var rowGroup in table.RowGroups)
            {
                foreach (var row in rowGroup.Rows)
                {
                    rowElements.Add(row);
                }
            }

            // The filler cells copy the merged cell's formatting with both spans set to null, so
            // each new cell covers a single slot.
            var formatting = GetCellFormatting(cellNode);
            formatting.ColumnSpan = null;
            formatting.RowSpan = null;

            using (CreateNodeScope(tableNode))
            {
                cell.ClearValue(TableCell.ColumnSpanProperty);
                cell.ClearValue(TableCell.RowSpanProperty);

                // Walks every row the span covered and stops early if the span runs past the last
                // row. Example: a cell at row 1 with RowSpan 3 and ColumnSpan 2 visits rows 1, 2
                // and 3; row 1 gets 1 new cell and rows 2 and 3 get 2 each.
                for (var rowIndex = info.Row; rowIndex < info.Row + info.RowSpan; rowIndex++)
                {
                    if (rowIndex >= rowElements.Count) break;

                    var rowNode = rowElements[rowIndex].Node;
                    if (rowNode == null) continue;

                    int insertIndex;
                    int insertCount;
                    if (rowIndex == info.Row)
                    {
                        // In the cell's own row the cell still fills the first covered column, so
                        // only ColumnSpan - 1 cells are needed, placed right after it.
                        insertIndex = cellNode.GetIndexInParent() + 1;
                        insertCount = info.ColumnSpan - 1;
                    }
                    else
                    {
                        // In the other covered rows, the insert position is the number of that
                        // row's cells whose grid column lies left of the merged cell. Example:
                        // merged column 2 and a row with cells at columns 0, 1 and 4 gives
                        // insertIndex 2.
                        insertIndex = 0;
                        foreach (var rowCell in rowElements[rowIndex].Cells)
                        {
                            if (gridMap.TryGetValue(rowCell, out var rowInfo) && rowInfo.Column < info.Column)
                                insertIndex++;
                        }

                        insertCount = info.ColumnSpan;
                    }

                    for (var i = 0; i < insertCount; i++)
                    {
                        // Consecutive indexes keep the new cells in left-to-right order.
                        InsertNode(rowNode, insertIndex + i, CreateCell(formatting), 0);
                    }
                }

                return GetForwardPointer(cellNode);
            }
        }

        /// <summary>
        /// Reports whether a container holds anything. More than one child counts as content; a
        /// single child counts only if its buffer is non-empty; a null or childless container
        /// counts as empty.
        /// </summary>
        private static bool HasContent(TextNode container)
        {
            if (container == null) return false;
            if (container.ChildNodes.Count > 1) return true;
            if (container.ChildNodes.Count == 1)
            {
                var child = container.ChildNodes[0];
                return child.TextBuffer.Length > 0;
            }
            return false;
        }

        /// <summary>
        /// Returns the cell's index among its row's children, not a text offset.
        /// </summary>
        internal static int GetCellOffset(TextNode cellNode)
        {
            if (cellNode == null) throw new ArgumentNullException(nameof(cellNode));
            if (cellNode.Kind != TextDocumentNodeKind.TableCell) throw new ArgumentException("Node must be a TableCell.", nameof(cellNode));

            return cellNode.GetIndexInParent();
        }

        internal static int GetRowCellCount(TextNode rowNode)
        {
            if (rowNode == null) throw new ArgumentNullException(nameof(rowNode));
            if (rowNode.Kind != TextDocumentNodeKind.TableRow) throw new ArgumentException("Node must be a TableRow.", nameof(rowNode));

            return rowNode.ChildNodes.Count;
        }

        /// <summary>
        /// Adds a row directly above or below the given row in the same row group. The new row has
        /// the same number of cells, and each cell copies the formatting of the cell at the same
        /// position. Example: a row at index 2 with StartOffset 40 and buffer length 10, inserted
        /// after, goes to index 3 at text offset 50.
        /// </summary>
        private TextPointer InsertRow(TextNode rowNode, bool insertAfter)
        {
            if (rowNode == null) throw new ArgumentNullException(nameof(rowNode));
            if (rowNode.Kind != TextDocumentNodeKind.TableRow) throw new ArgumentException("Node must be a TableRow.", nameof(rowNode));

            var rowGroupNode = rowNode.Parent;
            if (rowGroupNode == null || rowGroupNode.Kind != TextDocumentNodeKind.TableRowGroup)
                throw new InvalidOperationException("TableRow must have a TableRowGroup parent.");

            var cellCount = rowNode.ChildNodes.Count;
            var rowIndex = rowNode.GetIndexInParent();
            var insertIndex = insertAfter ? rowIndex + 1 : rowIndex;
            var insertOffset = insertAfter
                ? rowNode.StartOffset + rowNode.TextBuffer.Length
                : rowNode.StartOffset;

            var tableNode = rowGroupNode.Parent
                ?? throw new InvalidOperationException("TableRowGroup must have a Table parent.");

            // Formatting is read from the existing cells before the node scope opens and before
            // the new row is built.
            var formattings = new BlockFormatting[cellCount];
            for (var i = 0; i < cellCount; i++)
                formattings[i] = GetCellFormatting(rowNode.ChildNodes[i]);

            using (CreateNodeScope(tableNode))
            {
                var newRow = CreateRow(cellCount, formattings);
                InsertNode(rowGroupNode, insertIndex, newRow, insertOffset);
                return GetForwardPointer(newRow);
            }
        }

        /// <summary>
        /// Adds a 1* star-width column definition at columnIndex, or appends it when the index is
        /// past the end. It then inserts one cell at that index in every row of every row group.
        /// Table children that are not row groups, and row-group children that are not rows, are
        /// skipped.
        /// </summary>
        private void InsertColumn(TextNode tableNode, int columnIndex)
        {
            if (tableNode == null) throw new ArgumentNullException(nameof(tableNode));
            if (tableNode.Kind != TextDocumentNodeKind.Table) throw new ArgumentException("Node must be a Table.", nameof(tableNode));

            var table = tableNode.EnsureElement() as Table
                ?? throw new InvalidOperationException("Table node must have a Table element.");

            using (CreateNodeScope(tableNode))
            {
                var column = new TableColumn { Width = new GridLength(1, GridUnitType.Star) };
                if (columnIndex >= table.Columns.Count)
                {
                    table.Columns.Add(column);
                }
                else
                {
                    table.Columns.Insert(columnIndex, column);
                }

                for (var i = 0; i < tableNode.ChildNodes.Count; i++)
                {
                    var rowGroupNode = tableNode.ChildNodes[i];
                    if (rowGroupNode.Kind != TextDocumentNodeKind.TableRowGroup) continue;

                    for (var j = 0; j < rowGroupNode.ChildNodes.Count; j++)
                    {
                        var rowNode = rowGroupNode.ChildNodes[j];
                        if (rowNode.Kind != TextDocumentNodeKind.TableRow) continue;

                        // Rows with fewer cells get the new cell at their end. Example:
                        // columnIndex 3 in a 2-cell row gives insertIndex 2, placed at the end
                        // offset of the last cell.
                        var insertIndex = Math.Min(columnIndex, rowNode.ChildNodes.Count);
                        int insertOffset;
                        if (insertIndex < rowNode.ChildNodes.Count)
                        {
                            insertOffset = rowNode.ChildNodes[insertIndex].StartOffset;
                        }
                        else if (rowNode.ChildNodes.Count > 0)
                        {
                            var lastCell = rowNode.ChildNodes[^1];
                            insertOffset = lastCell.StartOffset + lastCell.TextBuffer.Length;
                        }
                        else
                        {
                            // A row with no cells puts the new cell at the row's own start offset.
                            insertOffset = rowNode.StartOffset;
                        }

                        // The template is the cell to the left of the insert position. When
                        // inserting at index 0 it is the current first cell, and -1 means the row
                        // is empty, so default formatting is used.
                        var templateIndex = insertIndex > 0
                            ? insertIndex - 1
                            : (rowNode.ChildNodes.Count > 0 ? 0 : -1);
                        // templateIndex follows insertIndex, so in a shorter row it is the row's
                        // last cell.
                        var formatting = templateIndex >= 0
                            ? GetCellFormatting(rowNode.ChildNodes[templateIndex])
                            : BlockFormatting.Default;

                        var newCell = CreateCell(formatting);
                        InsertNode(rowNode, insertIndex, newCell, insertOffset);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a detached table node with one row group holding rowCount rows of columnCount
        /// cells. All columns get equal 1* star widths, stored in a TableSnapshotNode attached to
        /// the table node. Each cell's formatting comes from GetTableCellFormatting, based on the
        /// cell's row and column position within the table's size.
        /// </summary>
        private static TextNode CreateTable(int rowCount, int columnCount)
        {
            var widths = new TableColumnWidth[columnCount];
            for (var i = 0; i < columnCount; i++)
            {
                widths[i] = new TableColumnWidth(1, GridUnitType.Star);
            }

            var tableNode = new TextNode(TextDocumentNodeKind.Table, new TextSpan(0, 0));
            tableNode.AttachSnapshotNode(new TableSnapshotNode(
                0,
                0,
                BlockFormatting.Default,
                new TableFormatting { Columns = widths },
                SnapshotNode.EmptyChildren,
                default), null);

            var rowGroupNode = new TextNode(TextDocumentNodeKind.TableRowGroup, new TextSpan(0, 0));
            for (var r = 0; r < rowCount; r++)
            {
                var rowNode = CreateTableRow(r, rowCount, columnCount);
                rowGroupNode.AddChild(rowNode);
            }

            tableNode.AddChild(rowGroupNode);
            return tableNode;
        }

        /// <summary>
        /// Every cell of the row gets BlockFormatting.Default, because no formatting array is
        /// passed.
        /// </summary>
        private static TextNode CreateEmptyRow(int columnCount)
        {
            return CreateRow(columnCount, null);
        }

        private static TextNode CreateTableRow(int rowIndex, int rowCount, int columnCount)
        {
            var rowNode = new TextNode(TextDocumentNodeKind.TableRow, new TextSpan(0, 0));
            for (var c = 0; c < columnCount; c++)
            {
                var formatting = GetTableCellFormatting(rowIndex, c, rowCount, columnCount);
                var cellNode = CreateCell(formatting);
                rowNode.AddChild(cellNode);
            }

            return rowNode;
        }

        /// <summary>
        /// The formattings array may be null or shorter than columnCount, and any missing entry
        /// falls back to Default. Example: 3 columns and 2 formattings leave the third cell at
        /// Default.
        /// </summary>
        private static TextNode CreateRow(int columnCount, BlockFormatting[]? formattings)
        {
            var rowNode = new TextNode(TextDocumentNodeKind.TableRow, new TextSpan(0, 0));
            for (var c = 0; c < columnCount; c++)
            {
                var formatting = formattings != null && c < formattings.Length
                    ? formattings[c]
                    : BlockFormatting.Default;
                var cellNode = CreateCell(formatting);
                rowNode.AddChild(cellNode);
            }

            return rowNode;
        }

        private static TextNode CreateEmptyCell()
        {
            return CreateCell(BlockFormatting.Default);
        }

        /// <summary>
        /// A snapshot node is attached only when the formatting compares unequal to Default. A
        /// default cell therefore carries no BlockSnapshotNode, and GetCellFormatting falls back to
        /// the element or to Default for it.
        /// </summary>
        private static TextNode CreateCell(BlockFormatting formatting)
        {
            var cellNode = new TextNode(TextDocumentNodeKind.TableCell, new TextSpan(0, 0));
            if (formatting != BlockFormatting.Default)
            {
                cellNode.AttachSnapshotNode(new BlockSnapshotNode(
                    TextDocumentNodeKind.TableCell,
                    0,
                    0,
                    formatting,
                    SnapshotNode.EmptyChildren,
                    default), null);
            }

            return cellNode;
        }

        /// <summary>
        /// Resolves a cell's formatting in this order: the BlockFormatting of its
        /// BlockSnapshotNode; then the locally set properties of its TableCell element, with every
        /// unset property mapped to null; and finally BlockFormatting.Default.
        /// </summary>
        private static BlockFormatting GetCellFormatting(TextNode node)
        {
            if (node.GetSnapshotNode() is BlockSnapshotNode blockSnapshot)
            {
                return blockSnapshot.BlockFormatting;
            }

            if (node.Element is TableCell tableCell)
            {
                // A LineHeight that is set but NaN is treated as unset and becomes null.
                return new BlockFormatting
                {
                    TextAlignment = tableCell.IsSet(TableCell.TextAlignmentProperty) ? tableCell.TextAlignment : (TextAlignment?)null,
                    LineHeight = tableCell.IsSet(TableCell.LineHeightProperty) && !double.IsNaN(tableCell.LineHeight) ? tableCell.LineHeight : (double?)null,
                    Padding = tableCell.IsSet(TableCell.PaddingProperty) ? tableCell.Padding : (Thickness?)null,
                    FlowDirection = tableCell.IsSet(TableCell.FlowDirectionProperty) ? tableCell.FlowDirection : (FlowDirection?)null,
                    BorderThickness = tableCell.IsSet(TableCell.BorderThicknessProperty) ? tableCell.BorderThickness : (Thickness?)null,
                    BorderBrushArgb = tableCell.IsSet(TableCell.BorderBrushProperty) ? ToArgb(tableCell.BorderBrush) : (uint?)null
                };
            }

            return BlockFormatting.Default;
        }

        /// <summary>
        /// Only solid colour brushes convert to a packed ARGB value; any other brush, or null,
        /// yields null, so such a border brush is not carried into the formatting.
        /// </summary>
        private static uint? ToArgb(IBrush? brush)
        {
            if (brush is not ISolidColorBrush solidBrush)
            {
                return null;
            }

            return solidBrush.Color.ToUInt32();
        }

        /// <summary>
        /// Entry point for pointer-based insertion. It rejects pointers from another document,
        /// wraps the edit in BeginChange, and passes along the pointer's node and logical
        /// direction.
        /// </summary>
        internal TextPointer InsertText(TextPointer position, ReadOnlyMemory<char> text)
        {
            ThrowIfNestedUndoableModification();
            if (position == null) throw new ArgumentNullException(nameof(position));
            if (!ReferenceEquals(position.TextDocument, this)) throw new ArgumentException("Position must belong to this document", nameof(position));

            using (BeginChange())
            {
                return InsertTextCore(position.Offset, position.InternalNode, position.LogicalDirection, text);
            }
        }

        internal TextPointer InsertText(TextPointer position, string text)
        {
            return InsertText(position, text.AsMemory());
        }

        /// <summary>
        /// Unlike InsertText, this method opens no BeginChange and does not call
        /// ThrowIfNestedUndoableModification. It always inserts with a forward direction, at the
        /// leaf found for the offset.
        /// </summary>
        internal TextPointer InsertTextAtOffset(int offset, ReadOnlyMemory<char> text)
        {
            TextNode? startNode = GetLeafAtOffset(offset);
            return InsertTextCore(offset, startNode, LogicalDirection.Forward, text);
        }

        /// <summary>
        /// Empty text returns a pointer at once, before ValidateOffset runs, so an invalid offset
        /// is not rejected in that case. The returned pointer sits at the start of the inserted
        /// text with a forward direction.
        /// </summary>
        internal TextPointer InsertTextCore(int offset, TextNode? atNode, LogicalDirection logicalDirection, ReadOnlyMemory<char> text)
        {
            if (text.IsEmpty)
            {
                return CreatePointerInNode(offset, LogicalDirection.Forward, atNode);
            }

            ValidateOffset(offset);
            // EnsureParagraph first gives an empty block container a Paragraph, then
            // GetEditableNode redirects line breaks and empty containers to a Run. The text
            // therefore lands in a node that can hold it.
            atNode = EnsureParagraph(atNode ?? GetLeafAtOffset(offset), offset);
            var insertedLength = text.Length;
            var changeType = DocumentChangeKind.Insert;
            // DocumentChanging is raised before TextStore changes, so handlers still see the old
            // text.
            DocumentChanging?.Invoke(this, new DocumentChangingEventArgs(offset, 0, insertedLength, changeType));

            // The inserted text is kept for undo only when an UndoManager exists.
            ReadOnlyMemory<char> undoText = default;
            if (UndoManager != null)
            {
                undoText = text;
            }

            atNode = GetEditableNode(atNode, offset);
            TextStore.Insert(offset, text);

            TextNode newNode = atNode;
            // Grows the buffer length of the target node by the inserted length, starting at the
            // insertion offset.
            UpdateTextBufferLength(newNode, offset, insertedLength);

            var change = new DocumentChange(offset, 0, insertedLength, newNode, changeType, PositionVersion);
            ApplyChange(change);

            // No undo unit is recorded while lists are being merged.
            if (!isMergingLists && UndoManager != null && undoText.Length > 0)
            {
                UndoManager.Record(new InsertUndoUnit(this, offset, undoText, newNode, logicalDirection));
            }

            return CreatePointerInNode(offset, LogicalDirection.Forward, newNode);
        }

        /// <summary>
        /// Inserts at the node's end. A null node gets local offset 0, and InsertTextAtNode then
        /// throws ArgumentNullException.
        /// </summary>
        internal TextPointer InsertTextAtNodeEnd(TextNode node, ReadOnlyMemory<char> text)
        {
            return InsertTextAtNode(node, node != null ? node.TextBuffer.Length : 0, text);
        }

        /// <summary>
        /// Inserts snapshot text at the start of the given leaf, not at its end. An empty snapshot
        /// changes nothing and returns a forward pointer at the node.
        /// </summary>
        internal TextPointer InsertSnapshotAtNode(TextNode node, SnapshotData snapshot)
        {
            if (node == null) throw new ArgumentNullException(nameof(node));
            if (!node.IsLeafNode) throw new InvalidOperationException("InsertSnapshotAtNode requires a leaf node.");

            if (snapshot.Length == 0)
            {
                return GetForwardPointer(node);
            }

            var startOffset = node.StartOffset;
            ValidateOffset(startOffset);

            using (BeginChange())
            {
                var insertedLength = snapshot.Length;
                DocumentChanging?.Invoke(this, new DocumentChangingEventArgs(startOffset, 0, insertedLength, DocumentChangeKind.Insert));
                TextStore.Insert(startOffset, snapshot.Text());
                UpdateTextBufferLength(node, startOffset, insertedLength);

                var change = new DocumentChange(startOffset, 0, insertedLength, node, DocumentChangeKind.Insert, PositionVersion);
                ApplyChange(change);

                if (!isMergingLists && UndoManager != null)
                {
                    // The undo unit receives the array returned by snapshot.ToOwnedArray() instead
                    // of the snapshot itself.
                    UndoManager.Record(new InsertUndoUnit(this, startOffset, snapshot.ToOwnedArray(), node, LogicalDirection.Forward));
                }

                return CreatePointerInNode(startOffset, LogicalDirection.Forward, node);
            }
        }

        /// <summary>
        /// Inserts text at a position given relative to the start of a leaf. localOffset may range
        /// from 0 to the node's length inclusive. Example: a node starting at 100 with localOffset
        /// 3 inserts at document offset 103.
        /// </summary>
        internal TextPointer InsertTextAtNode(TextNode node, int localOffset, ReadOnlyMemory<char> text)
        {
            if (node == null) throw new ArgumentNullException(nameof(node));
            if (localOffset < 0 || localOffset > node.TextBuffer.Length)
                throw new ArgumentOutOfRangeException(nameof(localOffset));
            if (!node.IsLeafNode) throw new InvalidOperationException("InsertTextAtNode requires a leaf node.");

            if (text.IsEmpty)
            {
                return CreatePointerInNode(node.StartOffset + localOffset, LogicalDirection.Forward, node);
            }

            var offset = node.StartOffset + localOffset;
            ValidateOffset(offset);

            using (BeginChange())
            {
                var insertedLength = text.Length;
                var changeType = DocumentChangeKind.Insert;
                DocumentChanging?.Invoke(this, new DocumentChangingEventArgs(offset, 0, insertedLength, changeType));

                ReadOnlyMemory<char> undoText = default;
                if (UndoManager != null)
                {
                    undoText = text;
                }

                // Unlike InsertTextCore, there is no EnsureParagraph or GetEditableNode step here,
                // so the text goes straight into the given leaf.
                TextStore.Insert(offset, text);
                UpdateTextBufferLength(node, offset, insertedLength);

                var change = new DocumentChange(offset, 0, insertedLength, node, changeType, PositionVersion);
                ApplyChange(change);

                if (!isMergingLists && UndoManager != null && undoText.Length > 0)
                {
                    UndoManager.Record(new InsertUndoUnit(this, offset, undoText, node, LogicalDirection.Forward));
                }

                return CreatePointerInNode(offset, LogicalDirection.Forward, node);
            }
        }

        /// <summary>
        /// Inserts snapshot text inside a BeginChange without recording any undo unit. An attached
        /// atNode decides the target leaf; otherwise the leaf at the offset is used.
        /// </summary>
        internal TextPointer InsertSnapshot(int offset, SnapshotData snapshot, TextNode? atNode = null)
        {
            if (snapshot.Length == 0)
            {
                return CreatePointer(offset, LogicalDirection.Forward);
            }

            ValidateOffset(offset);

            using (BeginChange())
            {
                var insertedLength = snapshot.Length;
                var changeType = DocumentChangeKind.Insert;
                DocumentChanging?.Invoke(this, new DocumentChangingEventArgs(offset, 0, insertedLength, changeType));

                TextNode newNode;
                if (atNode != null && atNode.IsAttached)
                {
                    newNode = FindLeafForInsertionAtNode(offset, atNode, true);
                }
                else
                {
                    newNode = GetLeafAtOffset(offset);
                }

                TextStore.Insert(offset, snapshot.Text());
                UpdateTextBufferLength(newNode, offset, insertedLength);

                var change = new DocumentChange(offset, 0, insertedLength, newNode, changeType, PositionVersion);
                ApplyChange(change);

                return CreatePointerInNode(offset, LogicalDirection.Forward, newNode);
            }
        }

        /// <summary>
        /// Entry point for deletion. It checks for nested modification, opens BeginChange, and
        /// starts from the node at the offset.
        /// </summary>
        internal TextPointer DeleteRange(int offset, int count)
        {
            ThrowIfNestedUndoableModification();
            using (BeginChange())
            {
                TextNode? startNode = GetNodeAtOffset(offset);
                return DeleteRangeCore(offset, count, startNode);
            }
        }

        /// <summary>
        /// Returns null for offsets outside 0 to Length; Length itself is accepted, so the end of
        /// the document resolves to a node.
        /// </summary>
        internal TextNode? GetNodeAtOffset(int offset)
        {
            if (offset < 0 || offset > Length)
                return null;

            return FindNodeAtOffset(offset);
        }

        /// <summary>
        /// Chooses how a deletion is carried out. If nothing structural is involved and no whole
        /// block is removed, the plain node path DeleteRangeFromNodes is used. A count of zero or
        /// less changes nothing. While lists are merging, every delete takes the plain path with a
        /// null ancestor.
        /// </summary>
        internal TextPointer DeleteRangeCore(int offset, int count, TextNode? atNode = null)
        {
            if (count <= 0)
            {
                return CreatePointer(offset, LogicalDirection.Forward);
            }

            ValidateRange(offset, count);

            // Formatting is captured before anything is removed, because the block's properties
            // are read from the nodes that are about to be deleted.
            var formatting = CaptureDeletedFormatting(offset, count, atNode);
            var end = offset + count;
            TextNode? ancestor = null;

            if (!isMergingLists)
            {
                ancestor = FindCommonAncestor(offset, end);
                // The range is structural when the common ancestor lies wholly inside it and is
                // significant. Example: for range 10 to 20, an ancestor at 12 with length 5 ends
                // at 17, so it qualifies if significant.
                var isStructural = ancestor.StartOffset >= offset &&
                                   !(ancestor.StartOffset + ancestor.TextBuffer.Length > end) &&
                                   IsSignificant(ancestor);
                if (!isStructural)
                {
                    // Otherwise the range is still structural if any child of the ancestor that
                    // lies wholly inside it is a block kind or is significant.
                    foreach (var child in ancestor.ChildNodes)
                    {
                        var childStart = child.StartOffset;
                        var childEnd = childStart + child.TextBuffer.Length;
                        if (childStart >= offset && childEnd <= end)
                        {
                            if (NestingRules.IsBlockKind(child.Kind) || IsSignificant(child))
                            {
                                isStructural = true;
                                break;
                            }
                        }
                    }
                }

                if (isStructural)
                {
                    var scopeNode = GetScopeNodeForRange(ancestor, offset, end);
                    return DeleteRangeInNode(scopeNode, offset, count, ancestor, formatting);
                }

                // A delete that removes one whole block, detected by the captured formatting, is
                // scoped to that block.
                if (formatting != null)
                {
                    return DeleteRangeInNode(formatting.Node, offset, count, ancestor, formatting);
                }
            }

            return DeleteRangeFromNodes(offset, count, ancestor, atNode, formatting);
        }

        /// <summary>
        /// Inline-only kinds always count as significant. Inline non-container kinds count only
        /// when their element has local, non-direct document properties set.
        /// </summary>
        private bool IsSignificant(TextNode node)
        {
            var kind = node.Kind;
            if (NestingRules.IsInlineOnlyKind(kind))
            {
                return true;
            }

            if (NestingRules.IsInlineNonContainerKind(kind) && HasLocalProperties(node))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true if any non-direct document property is set on the node's element; a node
        /// without an element returns false.
        /// </summary>
        private static bool HasLocalProperties(TextNode node)
        {
            var element = node.Element;
            if (element == null)
            {
                return false;
            }

            foreach (var property in DocumentProperties.All)
            {
                if (!property.IsDirect && element.IsSet(property))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Deletes inside a node scope on scopeNode, without building an undo unit in this method.
        /// The recordUndo flag passed to RestoreFormatting is true only when the scope is the
        /// captured block itself.
        /// </summary>
        private TextPointer DeleteRangeInNode(TextNode scopeNode, int offset, int count, TextNode? ancestor, FormattingSnapshot? formatting = null)
        {
            using (CreateNodeScope(scopeNode))
            {
                DocumentChanging?.Invoke(this, new DocumentChangingEventArgs(offset, count, 0, DocumentChangeKind.Delete));
                TextStore.Delete(offset, count);

                TextNode affectedNode = DeleteInPieceCore(offset, count, out var precedingLeaf, ancestor);
                var change = new DocumentChange(offset, count, 0, affectedNode, DocumentChangeKind.Delete, PositionVersion);
                ApplyChange(change);

                RestoreFormatting(formatting, ReferenceEquals(scopeNode, formatting?.Node));
                return CreatePointerAfterEdit(offset, precedingLeaf);
            }
        }

        /// <summary>
        /// Deletes without a node scope. The doomed text is copied before TextStore.Delete, because
        /// afterwards it is gone and the DeleteUndoUnit could not be built.
        /// </summary>
        private TextPointer DeleteRangeFromNodes(int offset, int count, TextNode? ancestor, TextNode? atNode = null, FormattingSnapshot? formatting = null)
        {
            DocumentChanging?.Invoke(this, new DocumentChangingEventArgs(offset, count, 0, DocumentChangeKind.Delete));

            SnapshotData undoText = default;
            if (UndoManager != null)
            {
                undoText = TextStore.Copy(offset, count);
            }

            TextStore.Delete(offset, count);

            TextNode affectedNode = DeleteInPieceCore(offset, count, out var precedingLeaf, ancestor);
            var change = new DocumentChange(offset, count, 0, affectedNode, DocumentChangeKind.Delete, PositionVersion);
            ApplyChange(change);

            if (!isMergingLists && UndoManager != null && undoText.Length > 0)
            {
                UndoManager.Record(new DeleteUndoUnit(this, offset, undoText, atNode));
            }

            // Any formatting restored here is applied without its own undo record.
            RestoreFormatting(formatting, false);
            return CreatePointerAfterEdit(offset, precedingLeaf);
        }

        /// <summary>
        /// Picks the pointer direction after an edit. It is Backward only when the preceding leaf
        /// is an empty block that is not a block container; every other case, including no
        /// preceding leaf, gives Forward.
        /// </summary>
        private TextPointer CreatePointerAfterEdit(int offset, TextNode? precedingLeaf)
        {
            var logicalDirection = precedingLeaf == null ||
                                   precedingLeaf.TextBuffer.Length != 0 ||
                                   !NestingRules.IsBlockKind(precedingLeaf.Kind) ||
                                   NestingRules.IsBlockContainerKind(precedingLeaf.Kind)
                ? LogicalDirection.Forward
                : LogicalDirection.Backward;

            // The pointer is anchored to precedingLeaf only while that node is still in the tree,
            // meaning it is the root or has a parent. Otherwise a pointer based on the offset
            // alone is returned.
            if (precedingLeaf != null && (ReferenceEquals(precedingLeaf, RootNode) ||
                                          precedingLeaf.Parent != null))
            {
                return CreatePointerInNode(offset, logicalDirection, precedingLeaf);
            }

            return CreatePointer(offset, logicalDirection);
        }

        /// <summary>
        /// Entry point for replacement. It follows the same guard and BeginChange pattern as
        /// DeleteRange.
        /// </summary>
        internal TextPointer ReplaceText(int offset, int count, ReadOnlyMemory<char> text)
        {
            ThrowIfNestedUndoableModification();
            using (BeginChange())
            {
                TextNode? startNode = GetNodeAtOffset(offset);
                return ReplaceTextCore(offset, count, text, startNode);
            }
        }

        internal TextPointer ReplaceText(int offset, int count, string text)
        {
            return ReplaceText(offset, count, text.AsMemory());
        }

        /// <summary>
        /// Handles insert, delete and replace in one call. The kind is Insert when count is at most
        /// zero, Replace when text is non-empty, and Delete otherwise. Example: count 3 with text
        /// "ab" is Replace, removing 3 characters and adding 2.
        /// </summary>
        internal TextPointer ReplaceTextCore(int offset, int count, ReadOnlyMemory<char> text, TextNode? atNode = null)
        {
            if (count <= 0 && text.IsEmpty)
            {
                return CreatePointer(offset, LogicalDirection.Forward);
            }

            ValidateRange(offset, count);

            var insertedLength = text.Length;
            var changeType = count <= 0 ? DocumentChangeKind.Insert : insertedLength > 0 ? DocumentChangeKind.Replace : DocumentChangeKind.Delete;
            DocumentChanging?.Invoke(this, new DocumentChangingEventArgs(offset, count, insertedLength, changeType));

            // Both the removed and the inserted text are captured before TextStore changes, so the
            // undo unit can rebuild either side.
            SnapshotData undoDeletedText = default;
            ReadOnlyMemory<char> undoInsertedText = default;
            if (UndoManager != null)
            {
                if (count > 0)
                {
                    undoDeletedText = TextStore.Copy(offset, count);
                }

                if (!text.IsEmpty)
                {
                    undoInsertedText = text;
                }
            }

            TextNode? newNode = null;
            TextNode? precedingLeaf = null;
            // For a replace, the store is changed in one step, the deleted span is then removed
            // from the nodes, and finally the insertion node grows by the new length.
            if (count > 0 && !text.IsEmpty)
            {
                TextStore.Replace(offset, count, text);
                newNode = DeleteInPieceCore(offset, count, out precedingLeaf, null);

                TextNode parentNode = GetInsertionNode(offset, atNode);

                UpdateTextBufferLength(parentNode, offset, insertedLength);
            }
            else if (count > 0)
            {
                TextStore.Delete(offset, count);
                newNode = DeleteInPieceCore(offset, count, out precedingLeaf, null);
            }
            else if (!text.IsEmpty)
            {
                TextStore.Insert(offset, text);

                TextNode parentNode = GetInsertionNode(offset, atNode);

                UpdateTextBufferLength(parentNode, offset, insertedLength);
            }

            // A pure insert leaves newNode null, so the leaf for the change is looked up at the
            // offset afterwards.
            if (newNode == null)
            {
                newNode = FindLeafForInsertionAtOffset(offset, atNode);
            }

            var change = new DocumentChange(offset, count, insertedLength, newNode, changeType, PositionVersion);
            ApplyChange(change);

            // At most one undo unit is recorded, chosen by change kind. Each unit also needs its
            // captured text to be non-empty.
            if (UndoManager != null && changeType == DocumentChangeKind.Replace && undoDeletedText.Length > 0 && undoInsertedText.Length > 0)
            {
                UndoManager.Record(new ReplaceUndoUnit(this, offset, undoDeletedText, undoInsertedText, atNode));
            }
            else if (UndoManager != null && changeType is DocumentChangeKind.Insert && undoInsertedText.Length > 0)
            {
                UndoManager.Record(new InsertUndoUnit(this, offset, undoInsertedText, atNode, LogicalDirection.Forward));
            }
            else if (UndoManager != null && changeType is DocumentChangeKind.Delete && undoDeletedText.Length > 0)
            {
                UndoManager.Record(new DeleteUndoUnit(this, offset, undoDeletedText, atNode));
            }

            // When text was deleted, the pointer is placed relative to the leaf that preceded the
            // removed span.
            if (precedingLeaf != null)
            {
                return CreatePointerAfterEdit(offset, precedingLeaf);
            }

            if (newNode == null)
            {
                return CreatePointer(offset, LogicalDirection.Forward);
            }

            return CreatePointerInNode(offset, LogicalDirection.Forward, newNode);
        }

        /// <summary>
        /// An attached atNode decides the leaf; otherwise the node found at the offset is used.
        /// </summary>
        private TextNode GetInsertionNode(int offset, TextNode? atNode)
        {
            if (atNode != null && atNode.IsAttached)
            {
                return FindLeafForInsertionAtNode(offset, atNode, true);
            }

            return FindNodeAtOffset(offset);
        }

        private static bool IsLeafOrUiContainer(TextDocumentNodeKind kind)
        {
            return (kind.Flags & NodeKindFlags.Leaf) != 0 ||
                   kind == TextDocumentNodeKind.InlineUIContainer ||
                   kind == TextDocumentNodeKind.BlockUIContainer;
        }

        /// <summary>
        /// Returns a node that can take typed text at the offset. A line break gets a new Run next
        /// to it in its parent. Leaves, UI containers and nodes with children are returned
        /// unchanged. An empty node of any other kind gets a new empty Run child.
        /// </summary>
        internal static TextNode GetEditableNode(TextNode node, int offset)
        {
            if (IsLineBreak(node.Kind))
            {
                TextNode? breakParent = InsertRunAfterLineBreak(node, offset);
                if (breakParent != null)
                {
                    return breakParent;
                }
            }

            if (IsLeafOrUiContainer(node.Kind) || node.ChildNodes.Count > 0)
            {
                return node;
            }

            var run = NodeFactory.CreateNode(TextDocumentNodeKind.Run, 0, 0);
            node.AddChild(run);
            return run;
        }

        private static bool IsLineBreak(TextDocumentNodeKind nodeKind)
        {
            return nodeKind == TextDocumentNodeKind.LineBreak;
        }

        /// <summary>
        /// The new Run goes before the break when the offset is inside it, and after it otherwise.
        /// Example: a break at 50 with length 1 gets the Run before it for offset 50, and after it
        /// for offset 51. A break without a parent returns null.
        /// </summary>
        private static TextNode? InsertRunAfterLineBreak(TextNode breakNode, int offset)
        {
            var breakParent = breakNode.Parent;
            if (breakParent == null)
            {
                return null;
            }

            var end = breakNode.StartOffset + breakNode.TextBuffer.Length;
            var breakIndex = breakNode.GetIndexInParent();
            if (offset >= end)
            {
                breakIndex += 1;
            }

            var newRun = NodeFactory.CreateNode(TextDocumentNodeKind.Run, 0, 0);
            breakParent.InsertChild(breakIndex, newRun);
            return newRun;
        }

        /// <summary>
        /// An empty block container gets a new Paragraph child first, so text is never placed
        /// directly in the container.
        /// </summary>
        private static TextNode EnsureParagraph(TextNode node, int offset)
        {
            if (NestingRules.IsBlockContainerKind(node.Kind) && node.ChildNodes.Count == 0)
            {
                var paragraph = NodeFactory.CreateNode(TextDocumentNodeKind.Paragraph, 0, 0);
                node.AddChild(paragraph);
                node = paragraph;
            }

            return GetEditableNode(node, offset);
        }

        /// <summary>
        /// Captures formatting only when the deletion covers an entire non-empty block that has a
        /// parent. Nothing is captured while undo or redo is running, or when count is at most
        /// zero.
        /// </summary>
        private FormattingSnapshot? CaptureDeletedFormatting(int offset, int count, TextNode? atNode)
        {
            if (count <= 0)
            {
                return null;
            }

            if (IsUndoInProgress)
            {
                return null;
            }

            TextNode? block;
            if (atNode != null && atNode.IsAttached && offset >= atNode.StartOffset && offset <= atNode.EndOffset)
            {
                block = atNode;
            }
            else
            {
                block = FindNodeAtOffset(offset);
            }

            // Walks up to the nearest ancestor that is a block but not a block container.
            while (block != null && (!NestingRules.IsBlockKind(block.Kind) || NestingRules.IsBlockContainerKind(block.Kind)))
            {
                block = block.Parent;
            }

            if (block?.Parent == null || block.TextBuffer.Length == 0)
            {
                return null;
            }

            int blockStart = block.StartOffset;
            // The delete must start at the block's start and reach its end. Example: for a block
            // at 30 with length 15, offset 30 and count 15 qualifies; count 10 ends at 40, short
            // of 45, and returns null; offset 31 returns null.
            if (offset != blockStart || offset + count < blockStart + block.TextBuffer.Length)
            {
                return null;
            }

            return CaptureFormattingState(block);
        }

        /// <summary>
        /// Records the inheritable, non-direct document properties that should survive the block's
        /// deletion. Properties registered on the block's type are kept as block properties. Other
        /// properties are kept as run properties when the source element's value differs from a new
        /// empty RichRun's value.
        /// </summary>
        private static FormattingSnapshot CaptureFormattingState(TextNode node)
        {
            List<(AvaloniaProperty Property, object? Value)>? blockProperties = null;
            List<(AvaloniaProperty Property, object? Value)>? runProperties = null;

            if (node.EnsureElement() is Block block)
            {
                // The source is what FindEdgeSnapshot or FindEdgeDescendant returns for the block,
                // or the block itself when both return null.
                var source = FindEdgeSnapshot(node, false) ?? FindEdgeDescendant(node, false) ?? node;
                RichRun? probe = null;

                foreach (var property in DocumentProperties.All)
                {
                    if (!property.Inherits || property.IsDirect)
                    {
                        continue;
                    }

                    if (AvaloniaPropertyRegistry.Instance.IsRegistered(block, property))
                    {
                        // Walks up from the source and takes the first explicitly set value,
                        // stopping at the block so that ancestors above it are not consulted.
                        for (var current = source; current != null; current = current.Parent)
                        {
                            var element = current.EnsureElement();
                            if (element != null && element.IsSet(property))
                            {
                                blockProperties ??= new List<(AvaloniaProperty Property, object? Value)>();
                                blockProperties.Add((property, element.GetValue(property)));
                                break;
                            }

                            if (ReferenceEquals(current, node))
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        var sourceElement = source.EnsureElement();
                        if (sourceElement == null)
                        {
                            continue;
                        }

                        // A single empty RichRun, created only when first needed, gives the
                        // baseline; values equal to its own are not recorded.
                        probe ??= new RichRun(string.Empty);
                        if (AvaloniaPropertyRegistry.Instance.IsRegistered(probe, property) &&
                            AvaloniaPropertyRegistry.Instance.IsRegistered(sourceElement, property))
                        {
                            var value = sourceElement.GetValue(property);
                            if (!Equals(value, probe.GetValue(property)))
                            {
                                runProperties ??= new List<(AvaloniaProperty Property, object? Value)>();
                                runProperties.Add((property, value));
                            }
                        }
                    }
                }
            }

            return new FormattingSnapshot(node, blockProperties, runProperties);
        }

        /// <summary>
        /// Restores formatting only when something was captured and the block survived the delete
        /// empty and still attached.
        /// </summary>
        private void RestoreFormatting(FormattingSnapshot? snapshot, bool recordUndo)
        {
            if (snapshot == null || snapshot.BlockProperties == null && snapshot.RunProperties == null)
            {
                return;
            }

            var node = snapshot.Node;
            if (node.TextBuffer.Length != 0 || !node.IsAttached)
            {
                return;
            }

            ApplyFormatting(snapshot, node, recordUndo);
        }

        /// <summary>
        /// Puts captured block properties back on the block as local values. The new value is
        /// always set, even if the property was unset before. With recordUndo and an UndoManager,
        /// each change is kept as a PendingEdit that stores the old value, or UnsetValue. Captured
        /// run properties go onto a new empty RichRun added to a Paragraph block.
        /// </summary>
        private void ApplyFormatting(FormattingSnapshot snapshot, TextNode node, bool recordUndo)
        {
            if (node.EnsureElement() is not Block block)
            {
                return;
            }

            if (snapshot.BlockProperties != null)
            {
                var edits = recordUndo && UndoManager != null ? new List<PendingEdit>() : null;
                var scope = GetUpdatingSelectionScope();
                try
                {
                    foreach (var (property, value) in snapshot.BlockProperties)
                    {
                        var oldValue = block.IsSet(property) ? block.GetValue(property) : AvaloniaProperty.UnsetValue;
                        edits?.Add(new PendingEdit(block, property, oldValue, value));
                        block.SetValue(property, value, BindingPriority.LocalValue);
                    }
                }
                finally
                {
                    // The selection-updating scope is ended in finally, so it closes even if
                    // SetValue throws.
                    scope.End();
                }

                if (edits != null && edits.Count > 0)
                {
                    // A single edit is recorded as itself; several edits are wrapped in one
                    // CompositeUndoRecord so they are undone together.
                    IUndoUnit unit = edits.Count != 1 ? new CompositeUndoRecord(edits) : edits[0];
                    UndoManager.Record(unit);
                }
            }

            if (snapshot.RunProperties != null && block is Paragraph paragraph)
            {
                var run = new RichRun(string.Empty);
                foreach (var (property, value) in snapshot.RunProperties)
                {
                    run.SetValue(property, value, BindingPriority.LocalValue);
                }

                paragraph.Inlines.Add(run);
            }
        }

        /// <summary>
        /// True only when the UndoManager is an UndoStack whose State is nonzero; any other manager
        /// type, or none, reads as false.
        /// </summary>
        private bool IsUndoInProgress
        {
            get
            {
                var stack = UndoManager as UndoStack;
                return stack != null && stack.State != 0;
            }
        }
    }
}
