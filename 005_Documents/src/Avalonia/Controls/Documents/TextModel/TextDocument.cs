/*
 * Copies, rebuilds and navigates the rich text document's node tree, and batches edits into undo
 * records and change events. Snapshots are deep copies of the tree; FromSnapshot rebuilds a live
 * tree from one, and range snapshots clip the top-level blocks to an offset window and shift them
 * to start at zero. BeginChange and EndChange share a depth counter, so only the outermost pair
 * opens the undo unit, records pending undo changes and raises Changed. ApplyChange and
 * RecordChange feed a change tracker, and paragraph content notifications are deferred while
 * updating and flushed when the outermost batch ends. The removal helpers delete a node's text
 * from the store, shrink its ancestors, detach its elements and drop it from its logical
 * container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Controls.Documents.Undo;
using Avalonia.LogicalTree;

namespace Avalonia.Controls.Documents.TextModel;

/// <summary>
/// Represents the content of a rich text document.
/// Owns the logical content tree and offset projection.
/// </summary>
public sealed partial class TextDocument
{
    /// <summary>
    /// Builds a pointer at the node's start offset, facing forward and anchored to the node's first
    /// leaf.
    /// </summary>
    internal TextPointer GetForwardPointer(TextNode node)
    {
        return new TextPointer(this, node.StartOffset, LogicalDirection.Forward, FindFirstLeaf(node), PositionVersion);
    }

    /// <summary>
    /// Mirror of GetForwardPointer: the pointer sits at the node's end offset, faces backward and
    /// is anchored to the node's last leaf.
    /// </summary>
    internal TextPointer GetBackwardPointer(TextNode node)
    {
        return new TextPointer(this, node.EndOffset, LogicalDirection.Backward, FindLastLeaf(node), PositionVersion);
    }

    /// <summary>
    /// Finds the document's final caret position, the end of the last block. An empty root, or a
    /// last leaf with no block ancestor, falls back to a backward pointer at Length.
    /// </summary>
    private TextPointer GetLastPointer()
    {
        if (RootNode.ChildNodes.Count == 0)
            return CreatePointer(Length, LogicalDirection.Backward);

        // Starts at the deepest last leaf and climbs until it reaches a block, so a trailing run
        // resolves to its enclosing paragraph.
        var block = FindLastLeaf(RootNode);
        while (block != null && !NestingRules.IsBlockKind(block.Kind))
            block = block.Parent;

        if (block == null)
            return CreatePointer(Length, LogicalDirection.Backward);

        // An empty block that is not its parent's first child gets a forward pointer at its start.
        // A backward pointer there would be moved by ResolveNode to the previous sibling block.
        if (block.Span.Length == 0 && block.GetIndexInParent() > 0)
            return GetForwardPointer(block);

        return GetBackwardPointer(block);
    }

    /// <summary>
    /// Creates a deep-copied document snapshot with stable node identity.
    /// </summary>
    public DocumentSnapshot CreateSnapshot() => new(this);

    /// <summary>
    /// Creates an independent deep copy of this document, including nodes,
    /// text, inline and block formatting, and document-level settings.
    /// The clone has no undo history and raises no events.
    /// </summary>
    public TextDocument Clone() => FromSnapshot(CreateSnapshot());

    /// <summary>
    /// Materializes a document from a snapshot.
    /// </summary>
    public static TextDocument FromSnapshot(
        DocumentSnapshot snapshot,
        Action<RichTextElement, SnapshotNode>? formatCallback = null)
    {
        if (snapshot == null)
            throw new ArgumentNullException(nameof(snapshot));

        // The root takes the snapshot's total text length. Every other node uses its own snapshot
        // length.
        var root = BuildNode(snapshot.Root, snapshot.TextLength);

        // A snapshot with null storage produces an empty buffer, as an empty range snapshot does.
        var rawText = new TextBuffer();
        if (snapshot.Storage != null)
            rawText.InsertText(0, snapshot.Storage);

        // Page settings are set one by one after construction; none of them pass through the
        // constructor.
        var document = new TextDocument(root, rawText);
        document.PagePadding = snapshot.DocumentFormatting.PagePadding;
        document.PageWidth = snapshot.DocumentFormatting.PageWidth;
        document.IsPageWidthFixed = snapshot.DocumentFormatting.IsPageWidthFixed;
        document.PageHeight = snapshot.DocumentFormatting.PageHeight;
        document.IsPageHeightFixed = snapshot.DocumentFormatting.IsPageHeightFixed;

        // This runs only after the document owns the rebuilt tree. It walks the live root and the
        // snapshot root together and passes formatCallback along.
        AssignSnapshotBindings(root, snapshot.Root, formatCallback);

        return document;
    }

    /// <summary>
    /// Recursively recreates the snapshot's node kinds and lengths. Every node is created at start
    /// 0, because the live tree derives positions from sibling lengths as children are added.
    /// </summary>
    internal static TextNode BuildNode(SnapshotNode snapshot, int? lengthOverride = null)
    {
        // Only the top-level call passes an override. Recursive calls pass none, so children keep
        // their snapshot lengths.
        var length = lengthOverride ?? snapshot.Length;
        var node = NodeFactory.CreateNode(snapshot.Kind, 0, length);

        var childCount = snapshot.Children.Count;
        if (childCount == 0)
            return node;

        var children = snapshot.Children;
        for (var i = 0; i < childCount; i++)
        {
            node.AddChild(BuildNode(children[i]));
        }

        return node;
    }

    /// <summary>
    /// Checks that the children of a snapshot fill their parent exactly, contiguously, and in order.
    /// Conditional on DEBUG so release builds pay nothing.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    private static void ValidateChildOffsets(SnapshotNode parent, int expectedLength)
    {
        // Walks the children in order, and each child must start where the previous one ended.
        // Example: a parent at 0 with length 10 passes with children [0,4) and [4,10). A second
        // child starting at 5 raises a "gap" error, and one starting at 3 an "overlap" error.
        var children = parent.Children;
        var expectedStart = parent.StartOffset;

        for (var i = 0; i < children.Count; i++)
        {
            var child = children[i];
            if (child.StartOffset != expectedStart)
            {
                throw new InvalidOperationException(
                    $"Snapshot {parent.Kind} at offset {parent.StartOffset} has a child offset " +
                    $"{(child.StartOffset > expectedStart ? "gap" : "overlap")}: child {i} ({child.Kind}) " +
                    $"starts at {child.StartOffset}, expected {expectedStart}. The live tree derives " +
                    $"positions from sibling lengths and cannot represent this.");
            }

            expectedStart += child.Length;
        }

        // After the loop, expectedStart is where the last child ends, and it must equal the
        // parent's start plus the expected length.
        var expectedEnd = parent.StartOffset + expectedLength;
        if (expectedStart != expectedEnd)
        {
            throw new InvalidOperationException(
                $"Snapshot {parent.Kind} at offset {parent.StartOffset} has children of total length " +
                $"{expectedStart - parent.StartOffset}, expected {expectedLength}. The live tree derives " +
                $"positions from sibling lengths and cannot represent this.");
        }
    }

    /// <summary>
    /// Creates a snapshot for the range [start, end).
    /// </summary>
    public DocumentSnapshot CreateRangeSnapshot(TextPointer start, TextPointer end)
    {
        if (start == null)
            throw new ArgumentNullException(nameof(start));
        if (end == null)
            throw new ArgumentNullException(nameof(end));

        // Reversed pointers are swapped, offsets included, so everything below can assume start <=
        // end.
        var startOffset = start.Offset;
        var endOffset = end.Offset;
        if (startOffset > endOffset)
        {
            (start, end) = (end, start);
            (startOffset, endOffset) = (endOffset, startOffset);
        }

        // Example: pointers at 10 and 25 give length 15. A zero-length range returns the empty
        // snapshot before any text or node is read.
        var length = endOffset - startOffset;
        if (length == 0)
            return CreateEmptySnapshot();

        // The text is taken from the store directly. The node snapshots below only describe
        // structure and formatting over these characters.
        var rawText = TextStore.GetRange(startOffset, length);

        var nodes = new List<SnapshotNode>();
        CollectRangeNodes(start, end, startOffset, endOffset, nodes);

        SnapshotNode rangeRoot;
        // If no blocks could be collected, the whole range becomes one default paragraph holding
        // one default run. The copied text then still sits inside a valid Document → Paragraph →
        // Run shape.
        if (nodes.Count == 0)
        {
            var paragraph = CreateParagraphNode(0, length);
            rangeRoot = new BlockSnapshotNode(
                TextDocumentNodeKind.Document,
                0,
                length,
                BlockFormatting.Default,
                new SnapshotNodeChildren(new SnapshotNode[] { paragraph }, 1),
                default);
        }
        else
        {
            var rangeChildren = nodes.ToArray();
            rangeRoot = new BlockSnapshotNode(
                TextDocumentNodeKind.Document,
                0,
                length,
                BlockFormatting.Default,
                new SnapshotNodeChildren(rangeChildren, rangeChildren.Length),
                default);
        }

        // The new snapshot's offsets begin at 0, with length as its text length. It records the
        // source document's current PositionVersion.
        return new DocumentSnapshot(rawText, length, rangeRoot, PositionVersion, default);
    }

    internal DocumentSnapshot CreateSnapshotRange(int startOffset, int endOffset)
    {
        // The end may equal Length but may not exceed it, and reversed ranges are rejected here
        // rather than swapped.
        if (startOffset < 0 || endOffset > Length || startOffset > endOffset)
            throw new ArgumentOutOfRangeException(nameof(startOffset), "Invalid range.");

        if (startOffset == endOffset)
            return CreateEmptySnapshot();

        // The end pointer faces backward, so ResolveNode maps it to the block that ends there
        // instead of the block that starts there.
        return CreateRangeSnapshot(
            CreatePointer(startOffset, LogicalDirection.Forward),
            CreatePointer(endOffset, LogicalDirection.Backward));
    }

    /// <summary>
    /// Has null storage, zero length and a Document root with no children. FromSnapshot turns the
    /// null storage into an empty buffer.
    /// </summary>
    private DocumentSnapshot CreateEmptySnapshot()
    {
        return new DocumentSnapshot(
            null,
            0,
            new BlockSnapshotNode(
                TextDocumentNodeKind.Document,
                0,
                0,
                BlockFormatting.Default,
                SnapshotNode.EmptyChildren,
                default),
            PositionVersion,
            default);
    }

    /// <summary>
    /// Builds a default paragraph with a single default run of the same start and length. It is the
    /// fallback shape for text whose structure could not be snapshotted.
    /// </summary>
    private static BlockSnapshotNode CreateParagraphNode(
        int startOffset,
        int length)
    {
        var run = new RunSnapshotNode(
            startOffset,
            length,
            InlineFormatting.Default,
            SnapshotNode.EmptyChildren,
            default);

        return new BlockSnapshotNode(
            TextDocumentNodeKind.Paragraph,
            startOffset,
            length,
            BlockFormatting.Default,
            new SnapshotNodeChildren(new SnapshotNode[] { run }, 1),
            default);
    }

    private void CollectRangeNodes(
        TextPointer start,
        TextPointer end,
        int startOffset,
        int endOffset,
        List<SnapshotNode> snapshot)
    {
        // Both endpoints are resolved to their block and then lifted to the root's direct child,
        // so only top-level blocks are ever copied.
        var startNode = GetTopLevelAncestor(ResolveNode(start));
        var endNode = GetTopLevelAncestor(ResolveNode(end));

        // If either endpoint is not under the root, nothing is added, and CreateRangeSnapshot
        // falls back to a single paragraph.
        if (startNode == null || endNode == null)
        {
            return;
        }

        var startIndex = startNode.GetIndexInParent();
        var endIndex = endNode.GetIndexInParent();

        if (startIndex < 0 || endIndex < 0)
        {
            return;
        }

        // The top-level indices are swapped when they come out reversed, so the loop always walks
        // forward.
        if (endIndex < startIndex)
            (startIndex, endIndex) = (endIndex, startIndex);

        var topLevelNodes = RootNode.ChildNodes;
        for (var i = startIndex; i <= endIndex; i++)
        {
            var node = topLevelNodes[i];
            var nodeStart = node.StartOffset;
            var nodeEnd = nodeStart + node.Span.Length;

            // A block lying wholly inside the range is copied in full, then shifted so the range
            // start becomes offset 0.
            if (nodeStart >= startOffset && nodeEnd <= endOffset)
            {
                var nodeSnapshot = DocumentSnapshot.CreateSnapshotNode(node);
                if (nodeSnapshot != null)
                    snapshot.Add(RebaseSnapshotNode(nodeSnapshot, startOffset));
                continue;
            }

            // Otherwise the block is clipped to its overlap with the range. Example: range [10,25)
            // and block [5,20) give [10,20). If no clipped snapshot is produced, that becomes a
            // plain paragraph at 0 with length 10.
            var partialStart = Math.Max(nodeStart, startOffset);
            var partialEnd = Math.Min(nodeEnd, endOffset);
            var partialSnapshot = DocumentSnapshot.CreateSnapshotNodeInRange(node, partialStart, partialEnd);
            if (partialSnapshot != null)
            {
                snapshot.Add(RebaseSnapshotNode(partialSnapshot, startOffset));
                continue;
            }

            // Preserve logical structure even if formatting is opaque.
            snapshot.Add(CreateParagraphNode(partialStart - startOffset, partialEnd - partialStart));
        }
    }

    /// <summary>
    /// Climbs until the node's parent is the root. A node outside the root's tree, or the root
    /// itself, walks past the top and yields null.
    /// </summary>
    private TextNode? GetTopLevelAncestor(TextNode? node)
    {
        while (node != null && !ReferenceEquals(node.Parent, RootNode))
            node = node.Parent;

        return node;
    }

    private static SnapshotNode RebaseSnapshotNode(SnapshotNode nodeSnapshot, int baseOffset)
    {
        // Offsets are shifted by the same base at every depth, so children stay absolute within
        // the range rather than relative to their parent. Example: base 10 and a node at 15 give
        // 5.
        var shift = nodeSnapshot.StartOffset - baseOffset;
        var children = nodeSnapshot.Children;
        SnapshotNodeChildren rebasedChildren;

        if (children.Count == 0)
        {
            rebasedChildren = SnapshotNode.EmptyChildren;
        }
        else
        {
            children = nodeSnapshot.Children;
            var rebased = new SnapshotNode[children.Count];
            for (var i = 0; i < children.Count; i++)
            {
                children = nodeSnapshot.Children;
                rebased[i] = RebaseSnapshotNode(children[i], baseOffset);
            }

            rebasedChildren = new SnapshotNodeChildren(rebased, rebased.Length);
        }

        // Each arm rebuilds the node with the same type-specific data and only the start changed.
        // The first matching arm wins, so a more specific type must come before any type it
        // derives from.
        var rebasedNode = nodeSnapshot switch
        {
            RunSnapshotNode run => (SnapshotNode)new RunSnapshotNode(
                shift,
                run.Length,
                run.InlineFormatting,
                rebasedChildren,
                run.TextElementFormatting),
            HyperlinkSnapshotNode hyperlink => new HyperlinkSnapshotNode(
                shift,
                hyperlink.Length,
                hyperlink.InlineFormatting,
                rebasedChildren,
                hyperlink.HyperlinkUri,
                hyperlink.TextElementFormatting),
            InlineSnapshotNode inline => new InlineSnapshotNode(
                inline.Kind,
                shift,
                inline.Length,
                inline.InlineFormatting,
                rebasedChildren,
                inline.TextElementFormatting),
            ListSnapshotNode list => new ListSnapshotNode(
                shift,
                list.Length,
                list.BlockFormatting,
                list.ListFormatting,
                rebasedChildren,
                list.TextElementFormatting),
            TableSnapshotNode table => new TableSnapshotNode(
                shift,
                table.Length,
                table.BlockFormatting,
                table.TableFormatting,
                rebasedChildren,
                table.TextElementFormatting),
            ImageSnapshotNode image => new ImageSnapshotNode(
                image.Kind,
                shift,
                image.Length,
                rebasedChildren,
                image.ImageData,
                image.ImageMimeType,
                image.Width,
                image.Height,
                image.TextElementFormatting,
                image.AltText,
                image.SourceUri,
                image.Pixels),
            BlockSnapshotNode block => new BlockSnapshotNode(
                block.Kind,
                shift,
                block.Length,
                block.BlockFormatting,
                rebasedChildren,
                block.TextElementFormatting),
            _ => throw new NotSupportedException(
                $"No rebase constructor for snapshot node type '{nodeSnapshot.GetType().Name}'. " +
                $"Add one so range snapshots keep the node's offsets and data.")
        };

        // These two properties are not constructor parameters, so they are assigned onto the
        // rebuilt node after it is created.
        rebasedNode.FormatMetadata = nodeSnapshot.FormatMetadata;
        rebasedNode.CustomData = nodeSnapshot.CustomData;

        return rebasedNode;
    }

    #region BeginChange/EndChange

    /// <summary>
    /// Begins a set of text changes. Must be paired with EndChange.
    /// </summary>
    public IDisposable BeginChange()
    {
        // Only the outermost call resets batch state and opens an undo unit. Nested calls just
        // deepen editDepth, so their edits join the same batch.
        if (editDepth == 0)
        {
            contentModified = false;
            changeStartVersion = PositionVersion;
            deferredContentChanges?.Clear();
            changeTracker.Reset();

            // The undo stack's last change kind and unit are taken as the batch's initial values.
            // EndChange may fill in the unit later when the batch begins with an insert.
            if (UndoManager is UndoStack undoStack)
            {
                changeTracker.FirstTextChangeKind = undoStack.LastChangeKind;
                changeTracker.FirstUndoUnit = undoStack.LastUndoUnit;
            }

            // The selection is captured before any edit, so undoing the unit can put the caret
            // back where it was.
            if (UndoManager?.IsEnabled == true)
            {
                var selectionBefore = CaptureSelection(activeSelection);
                undoScope = UndoManager!.BeginUndoUnit("Document Change", selectionBefore);
            }
        }

        // The depth rises on every call, nested or not. EndChange lowers it and acts only when it
        // returns to zero.
        editDepth++;
        return new DocumentChangeScope(this);
    }

    /// <summary>
    /// Temporarily scopes the active <see cref="TextSelection"/> to <paramref name="selection"/> for user edits.
    /// </summary>
    public IDisposable BeginSelectionContext(TextSelection selection)
    {
        if (selection == null)
            throw new ArgumentNullException(nameof(selection));

        // The previous active selection is handed to the returned scope. Edits made meanwhile
        // capture undo selections from the given selection.
        var old = activeSelection;
        activeSelection = selection;

        return new SelectionScope(this, old);
    }

    private static SelectionSnapshot? CaptureSelection(TextSelection? selection)
    {
        // Returns null for a missing selection or one without a document. EndChange then skips
        // setting the after-selection.
        if (selection?.TextDocument == null)
            return null;

        var anchorPosition = selection.AnchorPosition;
        var caretPosition = selection.CaretPosition;
        var sameEndpoint = ReferenceEquals(anchorPosition, caretPosition);

        var anchorNormalized = anchorPosition.CreateNormalizedPosition();
        var caretNormalized = sameEndpoint ? anchorNormalized : caretPosition.CreateNormalizedPosition();

        // Calculate the node-relative offsets
        var anchorOffsetInNode = anchorPosition.Offset - anchorPosition.InternalNode.StartOffset;
        // The offset within a node is position minus node start, so anchor 42 in a node starting
        // at 40 stores 2. When anchor and caret are the same object, the caret reuses the anchor's
        // values.
        var caretOffsetInNode = sameEndpoint ? anchorOffsetInNode : caretPosition.Offset - caretPosition.InternalNode.StartOffset;

        // Capture the node's index path for validation during restore
        var anchorNodePath = anchorPosition.InternalNode.GetNodeIndexPath();
        var caretNodePath = sameEndpoint ? anchorNodePath : caretPosition.InternalNode.GetNodeIndexPath();

        return new SelectionSnapshot(
            anchorNormalized,
            anchorOffsetInNode,
            anchorNodePath,
            caretNormalized,
            caretOffsetInNode,
            caretNodePath);
    }

    internal NodeScope CreateNodeScope(TextNode node)
    {
        return new NodeScope(this, node);
    }

    internal string GetText(int startOffset, int length)
    {
        // A start at or past the end, or a nonpositive length, yields an empty string before any
        // clamping happens.
        if (startOffset >= Length || length <= 0)
            return string.Empty;

        // Clamp to valid range
        startOffset = Math.Max(0, Math.Min(startOffset, Length));
        // A negative start becomes 0 without shortening the length, and the length is cut to what
        // remains. Example: Length 10, start 8, length 5 reads 2 characters.
        length = Math.Min(length, Length - startOffset);

        return TextStore.GetText(startOffset, length);
    }

    internal ReadOnlyMemory<char> GetTextMemory(int startOffset, int length)
    {
        // Uses the same early return and clamping as GetText, but returns memory instead of a new
        // string.
        if (startOffset >= Length || length <= 0)
            return ReadOnlyMemory<char>.Empty;

        // Clamp to valid range
        startOffset = Math.Max(0, Math.Min(startOffset, Length));
        length = Math.Min(length, Length - startOffset);

        return TextStore.GetTextMemory(startOffset, length);
    }

    internal void EndChange()
    {
        // An unbalanced EndChange throws before touching the depth, so the counter can never go
        // negative.
        if (editDepth <= 0)
            throw new InvalidOperationException("EndChange called without matching BeginChange");

        editDepth--;

        // All the work below happens once per batch, when the outermost scope closes.
        if (editDepth == 0)
        {
            // A single pending change is recorded as is, and several are wrapped as one composite
            // record. The list is cleared afterwards so the next batch starts empty.
            if (pendingChanges?.Count > 0)
            {
                if (pendingChanges.Count == 1)
                    UndoManager?.Record(pendingChanges[0]);
                else
                    UndoManager?.Record(new CompositeUndoRecord(pendingChanges));
                pendingChanges.Clear();
            }

            propertyChangeIndices?.Clear();

            if (undoScope is { } scope)
            {
                var openUnit = scope.Unit;
                // The shared empty unit is treated as if no unit had been opened.
                var unit = openUnit != null && !ReferenceEquals(openUnit, EmptyUndoUnit.Instance) ? openUnit : null;

                // A batch that starts with an insert and has no earlier undo unit adopts the unit
                // it just built. The Changed event can then point at it.
                if (changeTracker.FirstTextChangeKind == DocumentChangeKind.Insert
                    && changeTracker.FirstUndoUnit == null
                    && unit != null)
                {
                    changeTracker.FirstUndoUnit = unit;
                }

                // The after-selection is stored only on a real unit; the empty placeholder never
                // receives it.
                if (unit != null)
                {
                    var selectionAfter = CaptureSelection(activeSelection);
                    if (selectionAfter != null)
                        scope.SetSelectionAfter(selectionAfter);
                }

                scope.Dispose();
                undoScope = null;
            }

            // Content counts as changed if the position version moved or any change helper set
            // contentModified.
            var contentChanged = PositionVersion != changeStartVersion || contentModified;

            try
            {
                // Only fire Changed if content actually changed
                if (contentChanged && Changed != null)
                {
                    // The tracked text changes are copied to an array, so handlers do not see the
                    // tracker being reset in the finally block.
                    var textChanges = changeTracker.TextChanges.Count == 0
                        ? Array.Empty<TextChangeEventArgs>()
                        : changeTracker.TextChanges.ToArray();

                    Changed.Invoke(this, new DocumentChangedEventArgs(
                       true,
                       textChanges,
                       changeTracker.FirstTextChangeKind,
                       changeTracker.FirstUndoUnit));
                }
            }
            finally
            {
                // Always clean up tracking
                FlushDeferredChanges();
                // This runs even when a Changed handler throws. Deferred paragraph notifications
                // still fire, and the tracker starts clean for the next batch.
                changeTracker.Reset();
            }
        }
    }

    internal void ApplyChange(DocumentChange change)
    {
        // Cached pointers are invalidated before the text event is raised, so handlers never
        // resolve positions through stale caches.
        InvalidatePointerCaches();
        contentModified = true;
        RaiseTextChanged(change);

        if (change.Kind == DocumentChangeKind.Delete)
        {
            var node = change.Node;
            // A deleted node that has already lost its parent is detached with its whole subtree.
            // The root, of kind Document, is never detached this way.
            if (node.Kind != TextDocumentNodeKind.Document && node.Parent is null)
            {
                DetachSubtree(node);
            }
        }

        // The enclosing paragraph is notified of the change, and a RichRun node is told its run
        // changed.
        NotifyAncestorChanged(change.Node);
        ReleaseRun(change.Node);
    }

    internal void MarkChanged()
    {
        // Flags the batch as changed and invalidates pointer caches. Unlike RecordChange, it
        // raises no text event.
        InvalidatePointerCaches();
        contentModified = true;
    }

    internal void RecordChange(TextNode node, int removedLength, int insertedLength)
    {
        InvalidatePointerCaches();
        // Once contentModified is set, later calls only invalidate caches. Each batch raises at
        // most one event through this path, since BeginChange clears the flag.
        if (contentModified)
            return;

        contentModified = true;
        // The kind comes from the two lengths. With nothing removed it is Insert, even if nothing
        // was inserted; with nothing inserted it is Delete. Example: removed 3 and inserted 5
        // gives Replace.
        var kind = removedLength == 0
            ? DocumentChangeKind.Insert
            : (insertedLength == 0 ? DocumentChangeKind.Delete : DocumentChangeKind.Replace);
        // The change is reported at the node's start offset, not at the exact edit position inside
        // it.
        var change = new DocumentChange(node.StartOffset, removedLength, insertedLength, node, kind, PositionVersion);
        RaiseTextChanged(change);
    }

    private void RaiseTextChanged(DocumentChange change)
    {
        // Create text change event args with text retrieval
        ReadOnlyMemory<char> text = change.InsertedLength > 0
            ? GetTextMemory(change.Offset, change.InsertedLength)
            : ReadOnlyMemory<char>.Empty;
        // The inserted text is read from the store as it is now, so the change must already be
        // applied. It is tracked for the batch's Changed event before TextChanged fires.
        var args = new TextChangeEventArgs(change, text);

        // Track the change
        changeTracker.RecordChange(args);

        // Raise TextChanged event
        TextChanged?.Invoke(this, args);
    }

    /// <summary>
    /// Adds and removes handlers on TextContentChanged with a compare-exchange retry loop. Two
    /// threads subscribing at once cannot overwrite each other's delegate.
    /// </summary>
    internal event Action<TextNode>? NodeContentChanged
    {
        add
        {
            var current = TextContentChanged;
            Action<TextNode>? willBe;
            do
            {
                willBe = current;
                var wouldBe = (Action<TextNode>?)Delegate.Combine(willBe, value);
                // The swap happens only if the field still holds the delegate the combination was
                // built from. Otherwise the loop rebuilds from the newer value and tries again.
                current = System.Threading.Interlocked.CompareExchange(ref this.TextContentChanged, wouldBe, willBe);
            } while (!ReferenceEquals(current, willBe));
        }
        remove
        {
            var current = TextContentChanged;
            Action<TextNode>? willBe;
            do
            {
                willBe = current;
                var wouldBe = (Action<TextNode>?)Delegate.Remove(willBe, value);
                current = System.Threading.Interlocked.CompareExchange(ref this.TextContentChanged, wouldBe, willBe);
            } while (!ReferenceEquals(current, willBe));
        }
    }

    private void NotifyAncestorChanged(TextNode node)
    {
        var paragraph = FindAncestorOfKind(node, TextDocumentNodeKind.Paragraph);

        if (paragraph != null)
        {
            NotifyContentChanged(paragraph);
        }
    }

    internal void NotifyContentChanged(TextNode? node)
    {
        if (node == null)
        {
            return;
        }

        // During an update, nodes are collected in a set, so a paragraph touched many times is
        // notified once when the batch is flushed.
        if (IsUpdating)
        {
            (deferredContentChanges ??= new HashSet<TextNode>()).Add(node);
            return;
        }

        TextContentChanged?.Invoke(node);
    }

    internal void NotifyNodeChanged(TextNode? node)
    {
        if (node == null)
        {
            return;
        }

        // The element's text notification comes first, then the content notification, which may be
        // deferred.
        NotifyElementTextChanged(node);
        NotifyContentChanged(node);
    }

    private void FlushDeferredChanges()
    {
        var pending = deferredContentChanges;
        if (pending == null || pending.Count == 0)
        {
            return;
        }

        // The field is cleared before handlers run. A handler that notifies again then fills a
        // fresh set instead of the one being enumerated.
        deferredContentChanges = null;

        foreach (var node in pending)
        {
            TextContentChanged?.Invoke(node);
        }

        pending.Clear();
        // The cleared set is put back for reuse only if no handler created a new one during the
        // flush.
        deferredContentChanges ??= pending;
    }

    private static void ReleaseRun(TextNode node)
    {
        // Only run nodes whose element is a RichRun are told that their run changed.
        if (node.Kind == TextDocumentNodeKind.Run && node.Element is RichRun run)
        {
            run.RunChanged();
        }
    }

    #endregion

    private void ValidateOffset(int offset)
    {
        // Length itself is a valid offset, the position after the last character.
        if (offset < 0 || offset > Length)
        {
            throw new ArgumentOutOfRangeException(
                nameof(offset),
                $"Offset {offset} is out of range [0, {Length}]");
        }
    }

    private void ValidateRange(int offset, int length)
    {
        ValidateOffset(offset);
        // The range end may equal Length. Example: with Length 10, offset 8 and length 2 pass, but
        // length 3 throws.
        if (length < 0 || offset + length > Length)
        {
            throw new ArgumentOutOfRangeException(
                nameof(length),
                $"Range [{offset}, {offset + length}) exceeds document length {Length}");
        }
    }

    internal void AttachElement(TextNode node, AvaloniaObject child)
    {
        node.RegisterInitialPropertyValues(child);

        if (child is RichTextElement element)
        {
            element.Attach(this, node);
            element.OnAttached(this);
        }
    }

    /// <summary>
    /// Does the same as AttachElement but skips OnAttached, so the element is bound to the node
    /// without its attach notification.
    /// </summary>
    internal void AttachElementBase(TextNode node, AvaloniaObject child)
    {
        node.RegisterInitialPropertyValues(child);

        if (child is RichTextElement element)
        {
            element.Attach(this, node);
        }
    }

    /// <summary>
    /// Non-rich elements are ignored. The element is told its content changed before it loses its
    /// document binding.
    /// </summary>
    internal void ResetElement(AvaloniaObject child)
    {
        if (child is not RichTextElement element)
            return;

        element.OnContentChanged();
        element.Detach();
    }

    internal void DetachNodes(TextNode node, bool clearLength = false)
    {
        var children = node.ChildNodes;
        // Children are detached last to first and deepest first, so a parent is always detached
        // after everything under it.
        for (var i = children.Count - 1; i >= 0; i--)
        {
            DetachNodes(children[i], clearLength);
        }

        // With clearLength, each detached node's span is set to zero length, so the removed tree
        // reports no text.
        if (clearLength && node.Span.Length != 0)
        {
            node.SetSpan(node.Span.WithLength(0));
        }

        if (node.Element is RichTextElement element)
        {
            element.OnContentChanged();
            element.Detach();
        }
    }

    /// <summary>
    /// Detaches the elements of a subtree, children first.
    /// </summary>
    internal static void DetachSubtree(TextNode node)
    {
        // Uses the same child-first order as DetachNodes, but never raises OnContentChanged and
        // never touches spans.
        var children = node.ChildNodes;
        for (var i = children.Count - 1; i >= 0; i--)
        {
            DetachSubtree(children[i]);
        }

        if (node.Element is RichTextElement element)
        {
            element.Detach();
        }
    }

    /// <summary>
    /// Attaches in the reverse order of detaching: a node's element is bound before its children's
    /// elements.
    /// </summary>
    internal void AttachSubtree(TextNode node)
    {
        if (node.Element is RichTextElement element)
        {
            element.Attach(this, node);
            element.OnAttached(this);
        }

        var children = node.ChildNodes;
        for (var i = 0; i < children.Count; i++)
        {
            AttachSubtree(children[i]);
        }
    }

    #region Tree navigation

    /// <summary>
    /// Returns the block node that contains the given pointer position.
    /// A backward pointer at the start of a block resolves to the deepest last block
    /// of the preceding sibling block.
    /// </summary>
    internal TextNode? ResolveNode(TextPointer pointer)
    {
        if (pointer == null)
            throw new ArgumentNullException(nameof(pointer));

        if (pointer.TextDocument != this)
            throw new ArgumentException("Pointer must belong to this document", nameof(pointer));

        // Climbs from the pointer's node to the nearest block. If none exists, the pointer
        // resolves to null.
        var node = pointer.InternalNode;
        while (node != null && !NestingRules.IsBlockKind(node.Kind))
        {
            node = node.Parent;
        }

        if (node == null)
            return null;

        // If the pointer is backward-oriented at the start of a node, move to previous node
        if (pointer.LogicalDirection == LogicalDirection.Backward &&
            pointer.Offset > 0)
        {
            // At offset 0 there is nothing before, so only backward pointers past the start are
            // examined. Example: paragraphs [0,5) and [5,9) with a backward pointer at 5 resolve
            // to the first paragraph.
            var nodeStart = node.StartOffset;
            if (pointer.Offset == nodeStart && node.Parent != null)
            {
                // At boundary - get previous node
                var idx = node.GetIndexInParent();
                if (idx > 0)
                {
                    var prevNode = node.Parent.ChildNodes[idx - 1];

                    if (NestingRules.IsBlockKind(prevNode.Kind))
                    {
                        // Go to the end of the previous block node
                        while (prevNode.ChildNodes.Count > 0)
                        {
                            // Descends through trailing children while they are blocks and stops
                            // at the first inline last child. A previous list, for example,
                            // resolves to its deepest last paragraph.
                            var children = prevNode.ChildNodes;
                            var lastChild = children[children.Count - 1];
                            if (!NestingRules.IsBlockKind(lastChild.Kind))
                                break;
                            prevNode = lastChild;
                        }
                        node = prevNode;
                    }
                }
            }
        }

        return node;
    }

    /// <summary>
    /// Returns a pointer to the start of the block node containing the given pointer.
    /// </summary>
    internal TextPointer? CreatePointerToNode(TextPointer pointer)
    {
        var node = ResolveNode(pointer);
        if (node == null)
            return null;

        var startOffset = node.StartOffset;
        // The new pointer keeps the caller's direction and is anchored to the resolved block.
        return new TextPointer(this, startOffset, pointer.LogicalDirection, node, PositionVersion);
    }

    /// <summary>
    /// Returns a pointer to the end of the block node containing the given pointer.
    /// </summary>
    internal TextPointer? CreateEndPointer(TextPointer pointer)
    {
        var start = CreatePointerToNode(pointer);
        if (start == null)
            return null;

        var node = start.InternalNode;
        // The end pointer reuses the node already resolved for the start pointer, so it is not
        // resolved again.
        return new TextPointer(this, node.EndOffset, pointer.LogicalDirection, node, PositionVersion);
    }

    /// <summary>
    /// Returns a pointer to the start of the next sibling of the containing block or of its nearest ancestor.
    /// </summary>
    internal TextPointer? GetNextSiblingPointer(TextPointer pointer)
    {
        var node = ResolveNode(pointer);
        if (node == null)
            return null;

        // Climbs through ancestors until one has a following sibling. The last block of the
        // document yields null.
        for (var current = node; current.Parent != null; current = current.Parent)
        {
            var nodeIndex = current.GetIndexInParent();
            if (nodeIndex + 1 < current.Parent.ChildNodes.Count)
            {
                var nextSibling = current.Parent.ChildNodes[nodeIndex + 1];
                return GetForwardPointer(nextSibling);
            }
        }

        return null;
    }

    /// <summary>
    /// Returns a pointer to the start of the previous sibling of the containing block or of its nearest ancestor.
    /// </summary>
    internal TextPointer? GetPreviousSiblingPointer(TextPointer pointer)
    {
        var node = ResolveNode(pointer);
        if (node == null)
            return null;

        // Checks the same ancestors as GetNextSiblingPointer in the other direction. The result is
        // a forward pointer at the previous sibling's start, not its end.
        for (var current = node; current.Parent != null; current = current.Parent)
        {
            var nodeIndex = current.GetIndexInParent();
            if (nodeIndex > 0)
            {
                var previousSibling = current.Parent.ChildNodes[nodeIndex - 1];
                return GetForwardPointer(previousSibling);
            }
        }

        return null;
    }

    #endregion

    #region Node Operations

    internal void InsertChild(RichTextElement parent, RichTextElement child, int length = 0)
    {
        if (parent.Node == null)
            throw new InvalidOperationException("Parent element is not attached to a document");

        var parentNode = parent.Node;
        var parentLength = parentNode.Span.Length;
        // The new node's span starts at the parent's current length. InsertChildAt, by contrast,
        // starts at 0 and pushes the added length up to the ancestors.
        var newNode = NodeFactory.CreateForElement(child, new TextSpan(parentLength, length));

        parentNode.AddChild(newNode);
        AttachElement(newNode, child);
    }

    internal void InsertChildAt(RichTextElement parent, int index, RichTextElement child, int length = 0)
    {
        if (parent.Node == null)
            throw new InvalidOperationException("Parent element is not attached to a document");

        var parentNode = parent.Node;
        var newNode = NodeFactory.CreateForElement(child, new TextSpan(0, length));
        parentNode.InsertChild(index, newNode);
        PropagateLengthChange(parentNode, length);
        AttachElement(newNode, child);
    }

    internal void RemoveElement(RichTextElement element)
    {
        // An element without a node or parent is ignored. Unlike RemoveNode, no OnContentChanging
        // pass and no node scope come first.
        if (element.Node == null || element.Node.Parent == null)
            return;

        RemoveNodeAndDetach(element.Node, true);
    }

    private void PrepareRemoval(TextNode node)
    {
        // EnsureElement is called for nodes whose element is not yet set, so every node in the
        // subtree hears OnContentChanging, the parent before its children.
        if ((node.Element ?? node.EnsureElement()) is RichTextElement element)
        {
            element.OnContentChanging();
        }

        var children = node.ChildNodes;
        for (var i = 0; i < children.Count; i++)
        {
            PrepareRemoval(children[i]);
        }
    }

    internal void RemoveNode(TextNode? node)
    {
        if (node == null || node.Parent == null)
            return;

        // The removal runs inside a node scope on the parent, with change preparation before the
        // text and node are taken out.
        using (CreateNodeScope(node.Parent))
        {
            PrepareRemoval(node);
            RemoveNodeAndDetach(node, true);
        }
    }

    internal void RemoveElementNode(RichTextElement element)
    {
        if (element.Node == null || element.Node.Parent == null)
            return;

        RemoveNode(element.Node);
    }

    internal static void AppendChildNode(TextNode parent, TextNode child)
    {
        // A null parent throws InvalidOperationException here rather than ArgumentNullException.
        if (parent == null)
            throw new InvalidOperationException("Parent node cannot be null");

        parent.AddChild(child);
    }

    internal static void InsertChildNode(TextNode parent, int index, TextNode child)
    {
        if (parent == null)
            throw new InvalidOperationException("Parent node cannot be null");

        parent.InsertChild(index, child);
    }

    internal void RemoveNodeFromParent(TextNode? node)
    {
        if (node == null || node.Parent == null)
            return;

        // Index, text length and start are read before anything is removed, because removal
        // changes them.
        var parent = node.Parent;
        var index = node.GetIndexInParent();
        var textLength = node.TextLength;
        var startOffset = node.StartOffset;

        // The text is deleted from the store first, then the node is unlinked, then every ancestor
        // shrinks. Example: removing a 4-character run lowers each ancestor's length by 4.
        if (textLength > 0)
        {
            TextStore.Remove(startOffset, textLength);
        }

        parent.RemoveAt(index);
        PropagateLengthChange(parent, -textLength);
        MarkChanged();
    }

    internal void RemoveNodeAndDetach(TextNode? node, bool clearLength)
    {
        if (node == null || node.Parent == null)
            return;

        // The parent's logical container and the node's element are captured before the node
        // leaves its parent. Afterwards the element is removed from that container's logical
        // children when both exist.
        var container = node.Parent?.Element as ILogicalContainer;
        var element = node.Element as RichTextElement;

        RemoveNodeFromParent(node);
        DetachNodes(node, clearLength);

        if (element != null && container != null)
        {
            ((ICollection<ILogical>)container.LogicalChildrenOfContainer).Remove(element);
        }
    }

    /// <summary>
    /// Removes an empty node unless it is the root, a table structure node, a table cell,
    /// or the only child of a container that must keep it.
    /// </summary>
    internal bool TryRemoveEmptyNode(TextNode? node)
    {
        if (node == null)
        {
            return false;
        }

        if (node.Span.Length != 0)
        {
            return false;
        }

        if (ReferenceEquals(node, RootNode) || node.Parent == null)
        {
            return false;
        }

        // Table structure nodes and table cells are kept even when empty, since removing them
        // would break the table's shape.
        if ((node.Kind.Flags & NodeKindFlags.TableStructure) != 0
            || node.Kind == TextDocumentNodeKind.TableCell)
        {
            return false;
        }

        var parent = node.Parent;

        // The only child is kept unless its parent is a kind that is removed when childless, or is
        // the Document.
        if (parent.ChildNodes.Count == 1 && !NestingRules.IsRemoveWhenChildlessKind(parent.Kind) && parent.Kind != TextDocumentNodeKind.Document)
        {
            return false;
        }

        // Returns true only after the empty node has been removed with its subtree.
        RemoveNodeSubtree(node);

        return true;
    }

    #endregion
}
