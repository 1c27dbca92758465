/*
 * Implements block-level structural edits on a tree of TextNode blocks over a TextBuffer. These
 * edits split a block at a pointer, insert empty paragraphs beside a block, move a list item out
 * of its list, split list items, and join a paragraph with a list's first item. SplitAt is the
 * main entry point: it resolves the block under a pointer, sends list content to ExtractListItem
 * or SplitListItemAt, may insert a paragraph at a block edge, and otherwise goes through
 * SplitBlockAtOffset to a start, end or inside split. New blocks copy explicitly set block
 * formatting and inheritable text properties from the split node's edge, and the active
 * selection's springload properties can override them. Pointers are stamped with PositionVersion,
 * and the cached content pointers are reused only while that stamp still matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Avalonia.Controls.Documents.TextModel
{
    public sealed partial class TextDocument
    {
        /// <summary>
        /// Nesting depth of open edits; IsUpdating reports true whenever it is above zero.
        /// </summary>
        private int editDepth;
        private bool contentModified;
        private long changeStartVersion;
        private global::Avalonia.Controls.Documents.Undo.IUndoScope undoScope;
        /// <summary>
        /// Selection whose springload properties override inherited inline formatting when a split
        /// creates an empty trailing block; when it is null, no overrides are applied.
        /// </summary>
        private global::Avalonia.Controls.TextSelection activeSelection;
        private List<global::PendingEdit> pendingChanges;
        private Dictionary<(global::Avalonia.AvaloniaObject, global::Avalonia.AvaloniaProperty), int> propertyChangeIndices;
        private HashSet<global::TextNode> deferredContentChanges;
        internal bool isMergingLists;
        internal bool isUpdatingSelection;
        internal bool isSplitting;
        private bool isRebuilding;
        /// <summary>
        /// Read through ChangeCounter; in these members it only changes through BumpChangeCounter,
        /// one step at a time.
        /// </summary>
        private long changeCounter;
        /// <summary>
        /// Assigned once in the constructor, which also binds the node back to this document
        /// through SetDocument.
        /// </summary>
        private readonly global::TextNode rootNode;
        private readonly global::TextBuffer textStore;

        private readonly global::ChangeTracker changeTracker = new global::ChangeTracker();
        /// <summary>
        /// Starts at 1 and is stamped into every pointer created here; InvalidatePointerCaches
        /// raises it so older pointers and cached content pointers stop matching.
        /// </summary>
        private long positionVersion = 1L;

        /// <summary>
        /// Initializes a new instance of the document class.
        /// </summary>
        public TextDocument()
            : this(new global::TextNode(TextDocumentNodeKind.Document, global::TextSpan.Empty))
        {
        }

        /// <summary>
        /// Initializes a new instance of the document class.
        /// </summary>
        public TextDocument(string initialText)
            : this()
        {
            // A null or empty string skips the insert and leaves the document with only its empty
            // root.
            if (!string.IsNullOrEmpty(initialText))
            {
                // Inserts at offset 0 of the still-empty document; CreatePointer clamps the offset
                // to the range 0 to Length, so 0 is always valid.
                InsertText(this.CreatePointer(0, LogicalDirection.Forward), initialText);
            }
        }

        /// <summary>
        /// Pairs the given root with a new, empty text buffer.
        /// </summary>
        internal TextDocument(global::TextNode rootNode)
            : this(rootNode, new global::TextBuffer())
        {
        }

        internal TextDocument(global::TextNode rootNode, global::TextBuffer textStore)
        {
            // Both null checks run before rootNode.SetDocument, so a null argument throws before
            // the root is bound to a half-built document.
            this.rootNode = rootNode ?? throw new global::System.ArgumentNullException("rootNode");
            this.textStore = textStore ?? throw new global::System.ArgumentNullException("textStore");
            rootNode.SetDocument(this);
        }

        public event EventHandler<TextChangeEventArgs> TextChanged;

        public Avalonia.Thickness? PagePadding { get; set; }
        public double? PageWidth { get; set; }
        public bool IsPageWidthFixed { get; set; }
        public double? PageHeight { get; set; }
        public bool IsPageHeightFixed { get; set; }
        public event EventHandler<global::Avalonia.Controls.Documents.TextModel.DocumentChangedEventArgs> Changed;
        /// <summary>
        /// True while at least one edit is open, that is, while editDepth is above zero.
        /// </summary>
        public bool IsUpdating => editDepth > 0;
        /// <summary>
        /// ContentStart and ContentEnd reuse these only while their Version equals PositionVersion;
        /// ContentRange reuses its cache only while its start pointer is not stale.
        /// </summary>
        private TextPointer cachedContentStart;
        private TextPointer cachedContentEnd;
        private TextRange cachedContentRange;
        private Action<global::TextNode> TextContentChanged;

        private bool isLoaded;

        private Action<global::TextNode, AvaloniaPropertyChangedEventArgs> ContentInvalidated;

        /// <summary>
        /// Runs once, before the type is first used. An exception thrown here surfaces as a
        /// TypeInitializationException, and the type then stays unusable for the rest of the
        /// process.
        /// </summary>
        static TextDocument()
        {
            string product = "Avalonia.Controls.Documents";
            // A fixed build timestamp that ValidateBuildDate later checks the chosen license
            // against.
            DateTimeOffset buildDate = DateTimeOffset.FromUnixTimeSeconds(1787184000L);
            var query = new global::LicenseInfo.LicenseQuery();
            query.product = product;
            // The licenses are looked up with a null argument, and the whole returned collection
            // is then filtered against the product query.
            IReadOnlyCollection<global::LicenseInfo> licenses = global::LicenseInfo.FindLicenses(null);
            // With no license found at all, type initialization fails at once.
            if (licenses.Count == 0)
                throw new global::LicenseException(CynoNor.Licensing.Strings.NoLicenseFound);

            // Licenses are sorted by expiry, latest first, and the first one that matches the
            // product query is taken, so the matching license that expires last wins.
            global::LicenseInfo license = licenses
                .OrderByDescending(global::LicenseInfo.LicenseComparers.LicenseExpiryComparer.GetExpiry)
                .FirstOrDefault(query.Matches);
            // Licenses existed, but none of them matched this product.
            if (license == null)
                throw new global::LicenseException(CynoNor.Licensing.Strings.ProductNotLicensed(query.product));

            // Build date, product and general validation run in this order on the chosen license,
            // and any one of them can throw.
            license.ValidateBuildDate(buildDate);
            license.ValidateProduct(query.product);
            license.Validate(true, false);
        }

        /// <summary>
        /// Returns the first top-level block as a Paragraph, or creates one in an empty document.
        /// If the first child is some other block kind, the cast yields null rather than a new
        /// paragraph.
        /// </summary>
        internal Paragraph GetOrCreateFirstParagraph()
        {
            // Content is loaded before RootNode's children are inspected, so an unloaded document
            // is not taken for an empty one.
            this.EnsureContentLoaded();
            if (RootNode.ChildNodes.Count > 0)
            {
                var d = RootNode.ChildNodes[0];
                return (d.Element ?? d.EnsureElement()) as Paragraph;
            }
            // Creating the paragraph inside a BeginChange scope groups the append into one change.
            using (BeginChange())
            {
                // AppendParagraph returns a pointer, and ResolveNode maps it back to the node it
                // lands in.
                var a = this.AppendParagraph(RootNode);
                var c = this.ResolveNode(a);
                if (c == null)
                    return null;
                return (c.Element ?? c.EnsureElement()) as Paragraph;
            }
        }

        /// <summary>
        /// Dispatches a split of one block at an offset relative to the block's start. For a block
        /// of length 5: an offset of 0 splits at the start, offsets of 5 or more split at the end,
        /// and an offset of 2 splits inside. A zero-length block always splits at the end, whatever
        /// the offset.
        /// </summary>
        internal TextPointer SplitBlockAtOffset(global::TextNode blockNode, int localOffset)
        {
            if (blockNode == null)
                throw new ArgumentNullException(nameof(blockNode));
            // Only block nodes with a parent and a Block element can be split; each missing
            // condition throws its own exception.
            if (!global::NestingRules.IsBlockNode(blockNode))
                throw new ArgumentException("Node must be a block element", nameof(blockNode));
            if (blockNode.Parent == null)
                throw new InvalidOperationException("Block must have a parent");

            // Creates the element on demand when the node has none yet.
            Block precedingBlock = (blockNode.Element ?? blockNode.EnsureElement()) as Block;
            if (precedingBlock == null)
                throw new InvalidOperationException("Block node must have a Block element attached");

            // Checked before localOffset, so an empty block never reaches SplitBlockAtStart even
            // when the offset is 0.
            if (blockNode.Span.Length == 0)
            {
                return SplitBlockAtEnd(blockNode, precedingBlock);
            }
            if (localOffset == 0)
            {
                return SplitBlockAtStart(blockNode, precedingBlock);
            }
            if (localOffset >= blockNode.Span.Length)
            {
                return SplitBlockAtEnd(blockNode, precedingBlock);
            }
            return SplitBlockInside(blockNode, precedingBlock, localOffset);
        }

        /// <summary>
        /// Splits the block at <paramref name="position"/> and returns a pointer at the start of the
        /// resulting new block.
        /// </summary>
        internal TextPointer SplitAt(TextPointer position, bool aggressivelyRejectEmbeds = true)
        {
            if (position == null)
                throw new ArgumentNullException(nameof(position));
            if (position.TextDocument != this)
                throw new ArgumentException("Pointer must belong to this document", nameof(position));

            // The offset is checked before any node lookup.
            ValidateOffset(position.Offset);

            global::TextNode? precedingBlock = ResolveNode(position);
            if (precedingBlock == null || !global::NestingRules.IsBlockNode(precedingBlock))
            {
                // A pointer outside any block is only accepted when the document has no blocks at
                // all; a paragraph is then appended and becomes the block to split.
                if (RootNode.ChildNodes.Count == 0)
                {
                    position = this.AppendParagraph(RootNode);
                    precedingBlock = ResolveNode(position);
                }
                else
                {
                    throw new InvalidOperationException("Cannot split at this position - not within a valid block element.");
                }
            }
            else if (global::NestingRules.IsBlockContainerKind(precedingBlock.Kind) &&
                     precedingBlock.ChildNodes.Count == 0)
            {
                position = this.AppendParagraph(precedingBlock);
                precedingBlock = ResolveNode(position);
            }
            else if (global::NestingRules.IsBlockContainerKind(precedingBlock.Kind) && precedingBlock.ChildNodes.Count > 0)
            {
                // Narrows the container to the innermost block child covering the offset; when no
                // child matches, the container itself stays as the split target.
                var btn = FindBlockForOffset(precedingBlock, position);
                if (btn != null)
                    precedingBlock = btn;
            }

            // Inside a list item, a zero-length block leaves the list (pressing Enter on an empty
            // bullet), while any other block splits the item in two.
            global::TextNode listItem = FindAncestorOfKind(precedingBlock, TextDocumentNodeKind.ListItem);
            if (listItem != null && IsZeroLength(precedingBlock))
            {
                var newPosition = this.ExtractListItem(listItem);
                // ExtractListItem returns null when the item is not in a List that itself has a
                // parent; that case is raised here as an error.
                return newPosition ?? throw new InvalidOperationException("ListItem must have a List parent attached to a container.");
            }
            else if (listItem != null && !IsZeroLength(precedingBlock))
            {
                return this.SplitListItemAt(listItem, position);
            }

            // At a block edge with no inline content next to the pointer, an empty paragraph is
            // inserted after or before the enclosing block instead of splitting it. The end edge
            // is checked first, so a zero-length spot that matches both gets a paragraph after.
            if (aggressivelyRejectEmbeds)
            {
                if (TryGetEndInsertTarget(position, out global::TextNode blockNodeForInsertAfter))
                {
                    return InsertParagraphAfter(blockNodeForInsertAfter);
                }
                if (TryGetStartInsertTarget(position, out global::TextNode blockNodeForInsertBefore))
                {
                    return InsertParagraphBefore(blockNodeForInsertBefore);
                }
            }

            global::TextNode documentParent = precedingBlock.Parent;
            if (documentParent == null)
                throw new InvalidOperationException("Cannot split block - no parent container found.");

            // Turns the absolute offset into one relative to the block. For example, pointer
            // offset 14 in a block starting at 10 gives a local offset of 4.
            int offsetInParentContainer = position.Offset;
            int docStartOffset = precedingBlock.StartOffset;
            int localOffset = offsetInParentContainer - docStartOffset;

            using (CreateNodeScope(documentParent))
            {
                precedingBlock.GetIndexInParent();
                return SplitBlockAtOffset(precedingBlock, localOffset);
            }
        }

        /// <summary>
        /// Makes sure the document neither starts nor ends with a table by adding empty paragraphs
        /// around it. It returns whether anything was inserted.
        /// </summary>
        internal bool EnsureTableBoundaries()
        {
            var root = RootNode;

            // An empty document is left unchanged.
            if (root.ChildNodes.Count == 0)
                return false;

            bool structureChanged = false;

            // --- Handle last child if it's a Table ---
            var lastIndex = root.ChildNodes.Count - 1;
            var lastChild = root.ChildNodes[lastIndex];

            if (lastChild.Kind == TextDocumentNodeKind.Table)
            {
                InsertParagraphAfter(lastChild);
                structureChanged = true;
            }

            // --- Handle first child if it's a Table ---

            var firstChild = root.ChildNodes[0];

            // With a single table as the only child, both branches run: the table gets a paragraph
            // after it and then one before it, and true is returned.
            if (firstChild.Kind == TextDocumentNodeKind.Table)
            {
                InsertParagraphBefore(firstChild);
                structureChanged = true;
            }

            return structureChanged;
        }

        /// <summary>
        /// Walks down nested block containers to the leaf block for the pointer's offset. At each
        /// level it takes the first block child when the offset is at or before the container's
        /// start, the last one when it is at or after ContentEnd, and otherwise the first child
        /// whose StartOffset to ContentEnd range holds the offset. Both ends of that range count,
        /// so on a shared boundary the earlier child wins. It returns null when a level has no
        /// children or no matching block child.
        /// </summary>
        private static global::TextNode FindBlockForOffset(global::TextNode container, TextPointer position)
        {
            global::TextNode current = container;
            int offset = position.Offset;

            while (current != null && global::NestingRules.IsBlockContainerKind(current.Kind))
            {
                if (current.ChildNodes.Count == 0)
                    return null;

                global::TextNode? inner = null;

                if (offset <= current.StartOffset)
                {
                    for (int i = 0; i < current.ChildNodes.Count; i++)
                    {
                        var c = current.ChildNodes[i];
                        if (global::NestingRules.IsBlockKind(c.Kind))
                        {
                            inner = c;
                            break;
                        }
                    }
                }
                else if (offset >= current.ContentEnd)
                {
                    for (int i = current.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        var c = current.ChildNodes[i];
                        if (global::NestingRules.IsBlockKind(c.Kind))
                        {
                            inner = c;
                            break;
                        }
                    }
                }
                else
                {
                    // Offset is in the middle; find the containing child
                    for (int i = 0; i < current.ChildNodes.Count; i++)
                    {
                        var c = current.ChildNodes[i];
                        if (global::NestingRules.IsBlockKind(c.Kind))
                        {
                            if (offset >= c.StartOffset && offset <= c.ContentEnd)
                            {
                                inner = c;
                                break;
                            }
                        }
                    }
                }

                if (inner == null)
                    return null;

                // The first block child that is not itself a container ends the walk.
                if (!global::NestingRules.IsBlockContainerKind(inner.Kind))
                    return inner;

                current = inner;
            }

            return current;
        }

        /// <summary>
        /// Returns true if the position is at the end boundary of a block node (desired offset
        /// is the end of this block), and its not occupied.
        /// </summary>
        private bool TryGetEndInsertTarget(TextPointer position, out global::TextNode blockNode)
        {
            // The out value is null on every false path.
            blockNode = null;

            var containingBlock = FindContainingBlock(position.InternalNode);
            // The document root is never a target, since no paragraph can be inserted beside it.
            if (containingBlock == null || containingBlock.Kind == TextDocumentNodeKind.Document)
                return false;

            int offset = position.Offset;
            // Only a pointer exactly at the containing block's ContentEnd qualifies.
            if (offset != containingBlock.ContentEnd)
                return false;

            // Inline content at the end means the position belongs to text, so a normal split
            // applies instead.
            var node = FindInlineAtEnd(position);
            if (node != null)
                return false;

            // The block to insert after must have a parent, because the new paragraph becomes its
            // sibling.
            var ancestor = FindEndBlockNode(position);
            if (ancestor == null || ancestor.Parent == null)
                return false;

            blockNode = ancestor;
            return true;
        }

        /// <summary>
        /// Returns true if the position is at the start of a block node (desired offset is the start
        /// of this block) and there is no adjacent inline content that belongs to the previous block.
        /// </summary>
        private bool TryGetStartInsertTarget(TextPointer position, out global::TextNode blockNode)
        {
            // Mirror of TryGetEndInsertTarget for the start edge: the pointer must be at the
            // block's StartOffset, with no inline content there and an ancestor block that has a
            // parent.
            blockNode = null;
            var containingBlock = FindContainingBlock(position.InternalNode);
            if (containingBlock == null || containingBlock.Kind == TextDocumentNodeKind.Document)
                return false;

            int offset = position.Offset;
            if (offset != containingBlock.StartOffset)
                return false;

            var node = FindInlineAtStart(position);
            if (node != null)
                return false;

            var ancestor = FindStartBlockNode(position);
            if (ancestor == null || ancestor.Parent == null)
                return false;

            blockNode = ancestor;
            return true;
        }

        /// <summary>
        /// Inserts a zero-length paragraph as the next sibling of blockNode, at blockNode's
        /// ContentEnd. The new node has no text, so only the structure changes, and the returned
        /// pointer is inside the new paragraph.
        /// </summary>
        private TextPointer InsertParagraphAfter(global::TextNode blockNode)
        {
            global::TextNode? parent = blockNode.Parent;
            if (parent == null)
                throw new InvalidOperationException("Cannot insert after a root block.");

            int parentContentStart = blockNode.ContentEnd;
            // The child index is taken before the insertion, so +1 places the paragraph directly
            // after blockNode.
            int insertPos = blockNode.GetIndexInParent() + 1;

            using (CreateNodeScope(parent))
            {
                var para = global::NodeFactory.CreateNode(TextDocumentNodeKind.Paragraph, 0, 0);
                InsertSubtree(parent, insertPos, para, parentContentStart);
                return GetForwardPointer(para);
            }
        }

        /// <summary>
        /// Inserts a zero-length paragraph at blockNode's own index and StartOffset, which pushes
        /// blockNode one slot later. The returned pointer is inside the new paragraph.
        /// </summary>
        private TextPointer InsertParagraphBefore(global::TextNode blockNode)
        {
            global::TextNode? parent = blockNode.Parent;
            if (parent == null)
                throw new InvalidOperationException("Cannot insert before a root block.");

            int parentContentStart = blockNode.StartOffset;
            int insertPos = blockNode.GetIndexInParent();

            using (CreateNodeScope(parent))
            {
                var para = global::NodeFactory.CreateNode(TextDocumentNodeKind.Paragraph, 0, 0);
                InsertSubtree(parent, insertPos, para, parentContentStart);
                return GetForwardPointer(para);
            }
        }

        /// <summary>
        /// Splitting at offset 0 leaves the content where it is and puts a new, empty paragraph in
        /// front of it. Formatting comes from the block's first edge, and springload overrides do
        /// not apply. The pointer returned is in the original block, so the caret stays with the
        /// text that moved down a line.
        /// </summary>
        private TextPointer SplitBlockAtStart(global::TextNode blockNode, Block block)
        {
            // Create new empty paragraph to take the place of blockNode
            Block newBlock = CreateReplacementParagraph(block);
            CopyBlockFormatting(block, newBlock);

            // The false argument is also the edge selector used by the edge searches, so
            // properties are read from the start of the block.
            CopyInheritedProperties(blockNode, newBlock, false);

            int blockIdx = blockNode.GetIndexInParent();

            // The empty node shares blockNode's start offset with a length of 0, so no later
            // offsets shift.
            global::TextNode emptyBlockNode = global::NodeFactory.CreateForElement(newBlock, new global::TextSpan(blockNode.Span.Start, 0));
            blockNode.Parent.InsertChild(blockIdx, emptyBlockNode);
            // The element is attached only after the node is in the tree.
            AttachElement(emptyBlockNode, newBlock);
            AppendInheritedRun(blockNode, newBlock, false);
            return GetForwardPointer(blockNode);
        }

        /// <summary>
        /// Splitting at or past the end adds an empty paragraph after the block. Inherited
        /// properties come from the block's last edge and are overridden by the selection's
        /// springload properties. The pointer returned is in the new paragraph.
        /// </summary>
        private TextPointer SplitBlockAtEnd(global::TextNode blockNode, Block block)
        {
            // Create new block with same formatting as blockNode
            Block newBlock = CreateReplacementParagraph(block);
            CopyBlockFormatting(block, newBlock);

            // Snapshot inline properties of the preceding block
            var blockLevelProps = activeSelection?.GetSpringloadProperties();
            CopyInheritedProperties(blockNode, newBlock, true, blockLevelProps);

            int blockIndex = blockNode.GetIndexInParent();

            // Placed at blockNode's end with zero length and inserted at index + 1, so it follows
            // the block without moving any text.
            global::TextNode emptyBlockNode = global::NodeFactory.CreateForElement(newBlock, new global::TextSpan(blockNode.Span.End, 0));
            blockNode.Parent.InsertChild(blockIndex + 1, emptyBlockNode);
            AttachElement(emptyBlockNode, newBlock);

            AppendInheritedRun(blockNode, newBlock, true, blockLevelProps);
            return GetForwardPointer(emptyBlockNode);
        }

        /// <summary>
        /// Moves the text after localOffset into a new paragraph that follows the block. For
        /// example, a block starting at 10 with length 8, split at local offset 3, gives an
        /// absolute tail start of 13 and a tail length of 5. The 5 characters are deleted from the
        /// block and then re-inserted in a new node at index + 1, with their inline structure
        /// rebuilt from a snapshot.
        /// </summary>
        private TextPointer SplitBlockInside(global::TextNode blockNode, Block block, int localOffset)
        {
            global::TextNode parent = blockNode.Parent!;
            int tailLocalStart = blockNode.StartOffset + localOffset;
            int tailLength = blockNode.Span.Length - localOffset;

            // ---- Snapshot the tail inlines BEFORE removing them --------------
            global::SplitState inlineSnap = null;
            // The snapshot must be taken before DeleteRangeCore runs, because the delete removes
            // the tail's inline nodes and text that are rebuilt later.
            if (tailLength > 0)
            {
                inlineSnap = global::SplitState.Capture(this, blockNode);
            }
            if (tailLength > 0)
            {
                DeleteRangeCore(tailLocalStart, tailLength, blockNode);
            }
            Block newBlock = CreateReplacementParagraph(block);
            CopyBlockFormatting(block, newBlock);

            // Read after the delete, so it is the end of the shortened block.
            int nodeContentBase = blockNode.Span.End;
            global::TextNode newNode = global::NodeFactory.CreateForElement(newBlock, new global::TextSpan(nodeContentBase, 0));
            int blockIndex = blockNode.GetIndexInParent();
            parent.InsertChild(blockIndex + 1, newNode);
            AttachElement(newNode, newBlock);

            // ---- Restore + shift the tail inlines into the new block ---------
            if (inlineSnap != null && tailLength > 0)
            {
                global::SnapshotData snapshot = inlineSnap.Content;
                var textSpan = snapshot.GetText();
                // The snapshot covers the whole block, so slicing from localOffset leaves just the
                // tail text. In the example above, that is the last 5 of the 8 characters.
                var tailText = textSpan.Slice(localOffset);

                // The text goes back in at the same absolute offset it was removed from. The
                // node's length and the ancestors' lengths are then grown by the same amount to
                // keep the spans in step with the buffer.
                TextStore.Insert(tailLocalStart, tailText);
                CopySnapshotChildren(newNode, inlineSnap.RootSnapshot, localOffset, tailLocalStart);
                newNode.SetLength(tailText.Length);

                GrowAncestors(parent, tailText.Length);
            }

            return this.GetForwardPointer(newNode);
        }

        /// <summary>
        /// Copies the parts of a snapshot's children that lie after cutOffset (relative to the
        /// snapshot start) into target, with positions moved left by cutOffset. Children that end
        /// at or before the cut are dropped, children wholly after it are rebuilt at the shifted
        /// position, and a child that spans the cut keeps only its right part. For example, with
        /// the snapshot at 10, a child at 12 of length 6 covers relative range 2 to 8; a cut at 5
        /// leaves a 3-long right part, and the recursion into it uses a cut of 3.
        /// </summary>
        private void CopySnapshotChildren(global::TextNode target, Avalonia.Controls.Documents.Serialization.Snapshot.SnapshotNode snapshot, int cutOffset, int insertOffset)
        {
            foreach (var child in snapshot.Children)
            {
                int childRelStart = child.StartOffset - snapshot.StartOffset;
                int childRelEnd = childRelStart + child.Length;
                if (childRelEnd <= cutOffset)
                {
                    continue;
                }

                bool spannedSplit = childRelStart < cutOffset && childRelEnd > cutOffset;
                if (childRelStart >= cutOffset)
                {
                    // child entirely at-or-after cut: move as is.
                    int newRelStart = childRelStart - cutOffset;
                    var newChild = CreateNodeFromSnapshot(child, newRelStart, child.Length);
                    target.AddChild(newChild);
                    MaterializeSnapshotChildren(newChild, child, null);
                }
                else if (spannedSplit)
                {
                    // child split: place the right half into the new node.
                    int rightLen = childRelEnd - cutOffset;
                    // The right part is rebuilt as a fresh node of length rightLen, and
                    // ApplySnapshot copies the child's formatting onto it.
                    var rightSnap = new global::TextNode(child.Kind, new global::TextSpan(0, rightLen));
                    target.AddChild(rightSnap);
                    rightSnap.ApplySnapshot(child, null);

                    // Recursively distribute the remainder of child into the new container.
                    CopySnapshotChildren(rightSnap, child, cutOffset - childRelStart, insertOffset);
                }
            }
        }

        /// <summary>
        /// Always returns a plain Paragraph, whatever Block subclass is being split. The block's
        /// formatting is copied over separately by CopyBlockFormatting.
        /// </summary>
        private static Block CreateReplacementParagraph(Block block)
        {
            Block ret = new Paragraph();

            return ret;
        }

        /// <summary>
        /// Copies Block-level formatting properties from <paramref name="source"/> to
        /// <paramref name="target"/>: alignment, line height, margin, padding, font properties, and
        /// foreground.  Only written when explicitly set on the source.
        /// </summary>
        private static void CopyBlockFormatting(Block source, Block target)
        {
            // IsSet is tested for each property, so values that are inherited or defaulted on the
            // source are not frozen onto the target, which keeps resolving them through its own
            // parents.
            if (source.IsSet(Block.TextAlignmentProperty))
                target.TextAlignment = source.TextAlignment;
            if (source.IsSet(Block.LineHeightProperty))
                target.LineHeight = source.LineHeight;
            if (source.IsSet(Block.MarginProperty))
                target.Margin = source.Margin;
            if (source.IsSet(Block.PaddingProperty))
                target.Padding = source.Padding;
            if (source.IsSet(RichTextElement.FontFamilyProperty))
                target.FontFamily = source.FontFamily;
            if (source.IsSet(RichTextElement.FontSizeProperty))
                target.FontSize = source.FontSize;
            if (source.IsSet(RichTextElement.FontWeightProperty))
                target.FontWeight = source.FontWeight;
            if (source.IsSet(RichTextElement.FontStyleProperty))
                target.FontStyle = source.FontStyle;
            if (source.IsSet(RichTextElement.ForegroundProperty))
                target.Foreground = source.Foreground;
        }

        /// <summary>
        /// Copies the inheritable properties registered on <paramref name="block"/> from the edge node of
        /// <paramref name="node"/>, walking up the ancestor chain no further than <paramref name="node"/>.
        /// Values in <paramref name="overrides"/> take precedence.
        /// </summary>
        private static void CopyInheritedProperties(global::TextNode node, Block block, bool inlineLevelOnly, IReadOnlyDictionary<AvaloniaProperty, object> overrides = null)
        {
            // The search tries the inline container at the chosen edge first, then the deepest
            // edge leaf, then the node itself.
            var leaf = FindEdgeSnapshot(node, inlineLevelOnly) ?? FindEdgeDescendant(node, inlineLevelOnly) ?? node;
            foreach (var prop in global::DocumentProperties.TextProperties)
            {
                // Only inheriting properties that the Block type registers are handled here;
                // AppendInheritedRun takes the ones it does not register.
                if (!prop.Inherits || !AvaloniaPropertyRegistry.Instance.IsRegistered(block, prop))
                {
                    continue;
                }

                // If an override value was provided, use it directly.
                if (overrides != null && overrides.TryGetValue(prop, out var overrideValue))
                {
                    block.SetValue(prop, overrideValue);
                    continue;
                }
                // Walks from the edge leaf up toward node and copies the nearest locally set
                // value. If nothing up to node sets the property, the block keeps its own value.
                for (global::TextNode n = leaf; n != null; n = n.Parent)
                {
                    // EnsureElement may create elements for nodes that had none during this walk.
                    var el = n.EnsureElement();
                    if (el != null && el.IsSet(prop))
                    {
                        block.SetValue(prop, el.GetValue(prop));
                        break;
                    }

                    // Never walk above the original snapshot node.
                    if (n == node)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Creates an empty <see cref="RichRun"/> carrying the inheritable inline properties of the edge
        /// node of <paramref name="node"/> that differ from the run's defaults, and adds it to the new
        /// paragraph.
        /// </summary>
        private static void AppendInheritedRun(global::TextNode node, Block block, bool inlineLevelOnly, IReadOnlyDictionary<AvaloniaProperty, object> overrides = null)
        {
            // Only paragraphs can carry an inline run.
            if (block is not Paragraph paragraph)
            {
                return;
            }

            // The same edge-leaf search as in CopyInheritedProperties, but as an element, since
            // values are read directly from it.
            var leaf = (FindEdgeSnapshot(node, inlineLevelOnly) ?? FindEdgeDescendant(node, inlineLevelOnly) ?? node).EnsureElement();
            if (leaf == null)
            {
                return;
            }

            var run = new RichRun(string.Empty);
            bool anySet = false;
            foreach (var prop in global::DocumentProperties.TextProperties)
            {
                // This is the complement of CopyInheritedProperties: it keeps only inheriting
                // properties that the block does not register, so each property is carried by
                // either the paragraph or the run.
                if (!prop.Inherits || AvaloniaPropertyRegistry.Instance.IsRegistered(block, prop))
                {
                    continue;
                }
                if (AvaloniaPropertyRegistry.Instance.IsRegistered(run, prop)
                    && AvaloniaPropertyRegistry.Instance.IsRegistered(leaf, prop))
                {
                    // Unlike CopyInheritedProperties, this reads the leaf's effective value
                    // through GetValue, so inherited and default values count too.
                    var value = (overrides != null && overrides.TryGetValue(prop, out var overrideValue))
                        ? overrideValue
                        : leaf.GetValue(prop);
                    // Skip values equal to the run's own value.
                    if (Equals(value, run.GetValue(prop)))
                    {
                        continue;
                    }
                    run.SetValue(prop, value);
                    anySet = true;
                }
            }
            // When every value matches the run's defaults, no empty run is added and the paragraph
            // stays empty.
            if (!anySet)
                return;
            paragraph.Inlines.Add(run);
        }

        /// <summary>
        /// Walks down from <paramref name="node"/> to its last (or first) leaf descendant.
        /// </summary>
        private static global::TextNode FindEdgeDescendant(global::TextNode node, bool fromEnd)
        {
            // A leaf node has no descendant and gives null, so callers fall back to something
            // else.
            if (!node.HasChildren)
                return null;

            var n = node;
            while (n.HasChildren)
            {
                var kids = n.ChildNodes;
                // Takes the last or first child at every level regardless of kind, down to a node
                // with no children.
                var next = fromEnd ? kids[kids.Count - 1] : kids[0];
                n = next;
            }
            return n;
        }

        /// <summary>
        /// A childless node gives null; otherwise the edge search is handed to
        /// FindEdgeInlineContainer.
        /// </summary>
        private static global::TextNode FindEdgeSnapshot(global::TextNode node, bool fromEnd)
        {
            if (!node.HasChildren)
                return null;

            return FindEdgeInlineContainer(node, fromEnd);
        }

        /// <summary>
        /// Moves a list item's block content out to the level of the list's parent. Any items after
        /// it go into a new list right after the moved content. For example, with a list at parent
        /// index 2 holding A, B and C, extracting B puts B's blocks at index 3 and C in a new list
        /// after them. It returns null when the item has no List parent or the list has no parent.
        /// </summary>
        internal TextPointer ExtractListItem(global::TextNode listItemNode)
        {
            if (listItemNode == null || listItemNode.Kind != TextDocumentNodeKind.ListItem)
                return null;

            var listNode = listItemNode.Parent;
            if (listNode == null || listNode.Kind != TextDocumentNodeKind.List)
                return null;

            var documentParent = listNode.Parent;
            if (documentParent == null)
                return null;

            // The indexes and count are taken before any detaching, since the detaching changes
            // them.
            int listStart = listNode.GetIndexInParent();
            int itemIndex = listItemNode.GetIndexInParent();
            int childCount = listNode.ChildNodes.Count;

            // The marker style is looked up only when the item is not the last in the list. Only
            // then does a tail list have to be rebuilt, and this keeps its style. It falls back to
            // the snapshot, and then to Disc.
            bool isFirst = itemIndex == 0;
            bool isLast = itemIndex == childCount - 1;
            global::Avalonia.Controls.Documents.Primitives.DocumentNodes.TextMarkerStyle? markerStyle = null;

            if (!isLast)
            {
                markerStyle = (listNode.Element as List)?.MarkerStyle;
                if (!markerStyle.HasValue)
                {
                    markerStyle = (listNode.GetSnapshotNode() as Avalonia.Controls.Documents.Serialization.Snapshot.ListSnapshotNode)
                        ?.ListFormatting.MarkerStyle;
                }
            }
            using (CreateNodeScope(documentParent))
            {
                var snapItemNodes = new global::TextNode[listItemNode.ChildNodes.Count];
                // Children are detached from the last to the first, so the indexes still to be
                // read are not shifted by earlier removals. The array keeps document order.
                for (int j = snapItemNodes.Length - 1; j >= 0; j--)
                    snapItemNodes[j] = this.DetachNode(listItemNode.ChildNodes[j]);

                global::TextNode[] snapTailItemNodes = null;
                if (!isLast)
                {
                    int tailCount = childCount - itemIndex - 1;
                    snapTailItemNodes = new global::TextNode[tailCount];
                    for (int j = tailCount - 1; j >= 0; j--)
                        snapTailItemNodes[j] = this.DetachNode(listNode.ChildNodes[itemIndex + 1 + j]);
                }

                // The emptied item is removed. The list is then removed only if it has become
                // empty, for example when every remaining item was moved into the tail.
                RemoveNode(listItemNode, false, false);
                if (listNode.Parent != null)
                {
                    RemoveIfEmpty(listNode);
                }

                bool listWasDetached = listNode.Parent == null;
                if (!listWasDetached)
                    NotifyNodeChanged(listNode);

                // If the list is gone, or the item was its first, the content takes the list's old
                // index. Otherwise it goes right after the list, which still holds the earlier
                // items.
                int listInsertPos = listWasDetached || isFirst ? listStart : listStart + 1;

                for (int j = 0; j < snapItemNodes.Length; j++)
                    this.InsertSubtree(documentParent, listInsertPos + j, snapItemNodes[j], 0);

                if (snapTailItemNodes != null && snapTailItemNodes.Length > 0)
                {
                    // The tail list follows directly after the last block moved out of the item.
                    int tailListPos = listInsertPos + snapItemNodes.Length;
                    this.WrapItemsInList(documentParent, tailListPos, snapTailItemNodes, markerStyle ?? global::Avalonia.Controls.Documents.Primitives.DocumentNodes.TextMarkerStyle.Disc);
                }

                return this.GetForwardPointer(snapItemNodes[0]);
            }
        }

        /// <summary>
        /// Builds a List node with default block formatting and the given marker style, adds the
        /// detached items with their spans restarted from 0, and inserts the list at listPos. For
        /// example, items of length 4 and 6 get spans (0,4) and (4,6), and the list gets span
        /// (0,10).
        /// </summary>
        private void WrapItemsInList(global::TextNode parent, int listPos, global::TextNode[] tailItems, global::Avalonia.Controls.Documents.Primitives.DocumentNodes.TextMarkerStyle markerStyle)
        {
            var tailListNode = new global::TextNode(TextDocumentNodeKind.List, new global::TextSpan(0, 0));
            var listExt = new global::Avalonia.Controls.Documents.Serialization.Snapshot.ListSnapshotNode(
                0,
                0,
                Avalonia.Controls.Documents.TextModel.Formatting.BlockFormatting.Default,
                new Avalonia.Controls.Documents.TextModel.Formatting.ListFormatting
                {
                    MarkerStyle = markerStyle
                },
                Avalonia.Controls.Documents.Serialization.Snapshot.SnapshotNode.EmptyChildren,
                default(Avalonia.Controls.Documents.TextModel.Formatting.TextElementFormatting)
            );

            // Formatting is applied through a snapshot node before children are added, since the
            // new node has no element yet.
            tailListNode.ApplySnapshot(listExt, null);
            int tailContent = 0;
            for (int i = 0; i < tailItems.Length; i++)
            {
                var li = tailItems[i];
                int liLen = li.Span.Length;
                li.SetSpan(new global::TextSpan(tailContent, liLen));
                tailListNode.AddChild(li);
                tailContent += liLen;
            }

            tailListNode.SetSpan(new global::TextSpan(0, tailContent));
            this.InsertSubtree(parent, listPos, tailListNode, 0);
            // The element is created only after the subtree is in the tree, and SyncElements then
            // brings the child elements in line.
            tailListNode.EnsureElement();
            SyncElements(tailListNode);
        }

        /// <summary>
        /// Appends the text of the first paragraph of a list's first item to the end of
        /// paragraphNode. That source paragraph is then removed, along with its item if the item is
        /// left empty. Any precondition that fails returns null without changing anything.
        /// </summary>
        internal TextPointer MergeParagraphIntoList(global::TextNode paragraphNode, global::TextNode listNode)
        {
            if (paragraphNode == null || paragraphNode.Kind != TextDocumentNodeKind.Paragraph)
                return null;
            if (listNode == null || listNode.Kind != TextDocumentNodeKind.List)
                return null;
            if (listNode.ChildNodes.Count == 0)
                return null;

            var firstChild = listNode.ChildNodes[0];
            if (firstChild.Kind != TextDocumentNodeKind.ListItem || firstChild.ChildNodes.Count == 0)
                return null;

            var existingPara = firstChild.ChildNodes[0];
            if (existingPara.Kind != TextDocumentNodeKind.Paragraph)
                return null;

            global::TextNode para = paragraphNode;
            var parentBlock = para.Parent;
            if (parentBlock == null)
                return null;

            // Taken before the merge, so the returned pointer sits at the join between the two
            // texts.
            int paraEnd = para.ContentEnd;

            using (this.CreateNodeScope(parentBlock))
            {
                int existingLen = existingPara.Span.Length;
                int paraLen = para.Span.Length;
                int paraStart = para.StartOffset;
                int existingStart = existingPara.StartOffset;
                if (existingLen > 0)
                {
                    global::SnapshotData existingSlice = TextStore.Capture(existingStart, existingLen);
                    // The copy is inserted first, and the original is removed afterwards.
                    TextStore.InsertContent(paraStart + paraLen, existingSlice.GetContent());
                    para.SetLength(paraLen + existingLen);
                    GrowAncestors(parentBlock, existingLen);

                    // For example, with the paragraph at 0 of length 5 and the existing text at 7
                    // of length 3, inserting 3 characters at 5 moves the original to 10, which is
                    // 7 plus 3. This arithmetic depends on the paragraph ending before the list's
                    // text.
                    int consumedStart = existingStart + existingLen;//Points to the original location of the ListItem's first child.
                    TextStore.Remove(consumedStart, existingLen);
                }

                // The source paragraph node is removed after its text is gone from the buffer.
                RemoveNode(existingPara, true, true);
                RemoveIfEmpty(firstChild);
                return CreatePointerInNode(paraEnd, LogicalDirection.Forward, para);
            }
        }

        /// <summary>
        /// Splits a list item at a pointer inside it. A split at the start of the resolved block
        /// adds an empty item before it. A split at the end of the item's last block adds an empty
        /// item after it. Any other split divides the block and moves the second half and all later
        /// blocks into a new item at itemIndex + 1.
        /// </summary>
        internal TextPointer SplitListItemAt(global::TextNode listItemNode, TextPointer splitPosition)
        {
            if (listItemNode == null)
                throw new ArgumentNullException("listItemNode");
            if (splitPosition == null)
                throw new ArgumentNullException("splitPosition");
            if (listItemNode.Kind != TextDocumentNodeKind.ListItem)
                throw new ArgumentException("Node must be a ListItem", "listItemNode");

            var listNode = listItemNode.Parent;
            if (listNode == null || listNode.Kind != TextDocumentNodeKind.List)
                throw new InvalidOperationException("ListItem must have a List parent");

            var container = ResolveNode(splitPosition);
            // The resolved node's nearest ListItem ancestor must be this item; a nested list's
            // item does not count.
            if (container == null || FindAncestorOfKind(container, TextDocumentNodeKind.ListItem) != listItemNode)
                throw new InvalidOperationException("Split position must be within the specified list item");

            int containerStart = container.StartOffset;
            // Offset relative to the resolved block, which may be one of several blocks in the
            // item.
            int localOffset = splitPosition.Offset - containerStart;

            int itemIndex = listItemNode.GetIndexInParent();
            using (CreateNodeScope(listNode))
            {
                // Case 1: split at start of the resolved block = "Insert List Item Before"
                if (localOffset <= 0)
                {
                    var newItem = CreateEmptyListItem();
                    var insertPos = itemIndex;
                    InsertSubtree(listNode, insertPos, newItem, listItemNode.StartOffset);
                    RefreshNodeTree(newItem);
                    // The caret stays in the original block, whose content now follows the new
                    // empty item. The new paragraph takes formatting from the block's start edge,
                    // without springload overrides.
                    CopyListItemFormatting(container, newItem.ChildNodes[0], false);
                    return GetForwardPointer(container);
                }

                // Case 2: split at the end of the container's own content.
                int containerContentLength = container.Span.Length;
                // The end-of-content case applies only to the item's last block. At the end of an
                // earlier block, Case 3 runs instead: SplitBlockAtEnd adds an empty block, and
                // that block and every later sibling move to the new item.
                bool isLastChild = container == listItemNode.ChildNodes[listItemNode.ChildNodes.Count - 1];
                if (localOffset >= containerContentLength && isLastChild)
                {
                    var newItem = CreateEmptyListItem();
                    var insertPos = itemIndex + 1;
                    int hostEnd = listItemNode.ContentEnd;
                    InsertSubtree(listNode, insertPos, newItem, hostEnd);
                    RefreshNodeTree(newItem);
                    // Here inlineLevelOnly is true, so the last edge and the selection's
                    // springload properties are used, as in SplitBlockAtEnd.
                    CopyListItemFormatting(container, newItem.ChildNodes[0], true);
                    return this.GetForwardPointer(newItem.ChildNodes[0]);
                }

                // Case 3: In-middle split (or last child with offset strictly within) - do a true split
                // WITHIN the container and then move the suffix siblings after the container into a
                // brand-new ListItem at itemIndex + 1.
                int containerIndexInItem = container.GetIndexInParent();
                // Uses the index captured before the split, since the split inserts a sibling
                // right after the container.
                SplitBlockAtOffset(container, localOffset);

                // After the split:
                //   listItem.ChildNodes[containerIndexInItem]   = Block.A (first half, content length = localOffset)
                //   listItem.ChildNodes[containerIndexInItem +1] = Block.B (second half, content length = containerContentLength - localOffset)
                //   listItem.ChildNodes[containerIndexInItem +2..]  = original tail siblings.
                // Move the tail siblings into a brand new ListItem placed at itemIndex+1.
                int tailStart = containerIndexInItem + 1;
                int tailCount = listItemNode.ChildNodes.Count - tailStart;
                // A split always adds at least one sibling, so this check catches a split that did
                // not.
                if (tailCount <= 0)
                    throw new InvalidOperationException("SplitBlockAtOffset did not produce a sibling block for InsertListItemAfter.");

                var tailSnaps = new global::TextNode[tailCount];
                // Detached from the last to the first so that lower indexes stay valid; the array
                // keeps document order.
                for (int k = tailCount - 1; k >= 0; k--)
                    tailSnaps[k] = this.DetachNode(listItemNode.ChildNodes[tailStart + k]);

                // Despite its name, this node is a ListItem. Its children get spans restarted from
                // 0, one after another, before it is inserted at the old item's ContentEnd.
                var newList = global::NodeFactory.CreateNode(TextDocumentNodeKind.ListItem, 0, 0);
                int newListContentLength = 0;
                for (int k = 0; k < tailSnaps.Length; k++)
                {
                    var childSnap = tailSnaps[k];
                    childSnap.SetSpan(new global::TextSpan(newListContentLength, childSnap.Span.Length));
                    newList.AddChild(childSnap);
                    newListContentLength += childSnap.Span.Length;
                }

                newList.SetSpan(new global::TextSpan(0, newListContentLength));

                var listHostEnd = listItemNode.ContentEnd;
                InsertSubtree(listNode, itemIndex + 1, newList, listHostEnd);
                RefreshNodeTree(newList);
                return this.GetForwardPointer(newList.ChildNodes[0]);
            }
        }

        /// <summary>
        /// Returns a ListItem that holds exactly one zero-length paragraph. The callers rely on
        /// ChildNodes[0] being that paragraph.
        /// </summary>
        private static global::TextNode CreateEmptyListItem()
        {
            var item = global::NodeFactory.CreateNode(TextDocumentNodeKind.ListItem, 0, 0);
            var para = global::NodeFactory.CreateNode(TextDocumentNodeKind.Paragraph, 0, 0);
            item.AddChild(para);
            return item;
        }

        /// <summary>
        /// Gives a new list paragraph the explicitly set block formatting, inherited properties and
        /// inline run of the source. When the source or target has no Block element, it returns
        /// without doing anything. Springload overrides are read only when inlineLevelOnly is true,
        /// that is, for splits at the end.
        /// </summary>
        private void CopyListItemFormatting(global::TextNode sourceParagraph, global::TextNode newParagraph, bool inlineLevelOnly)
        {
            Block srcBlock = (sourceParagraph.Element ?? sourceParagraph.EnsureElement()) as Block;
            if (srcBlock == null)
                return;

            Block newBlock = (newParagraph.Element ?? newParagraph.EnsureElement()) as Block;
            if (newBlock == null)
                return;

            CopyBlockFormatting(srcBlock, newBlock);

            var sp = inlineLevelOnly ? activeSelection?.GetSpringloadProperties() : null;
            CopyInheritedProperties(sourceParagraph, newBlock, inlineLevelOnly, sp);
            AppendInheritedRun(sourceParagraph, newBlock, inlineLevelOnly, sp);
        }

        /// <summary>
        /// Creates elements depth-first for the whole subtree, then syncs them once from the top
        /// node.
        /// </summary>
        private static void RefreshNodeTree(global::TextNode node)
        {
            RefreshNodeChildren(node);
            SyncElements(node);
        }

        private static void RefreshNodeChildren(global::TextNode node)
        {
            node.EnsureElement();
            foreach (var c in node.ChildNodes)
            {
                RefreshNodeChildren(c);
            }
        }

        /// <summary>
        /// Returns the nearest node of the given kind, starting at <paramref name="node"/> itself and
        /// walking up its ancestors, or null if there is none.
        /// </summary>
        internal static global::TextNode FindAncestorOfKind(global::TextNode node, TextDocumentNodeKind kind)
        {
            while (node != null)
            {
                if (node.Kind == kind)
                    return node;
                node = node.Parent;
            }
            return null;
        }

        /// <summary>
        /// True if <paramref name="node"/> has no content.
        /// </summary>
        internal static bool IsZeroLength(global::TextNode node)
        {
            return node.Span.Length == 0;
        }

        /// <summary>
        /// True if <paramref name="node"/> is the first child of its (non-null) parent.
        /// </summary>
        internal static bool IsFirstChild(global::TextNode node)
        {
            return node.Parent != null && node.GetIndexInParent() == 0;
        }

        /// <summary>
        /// True if <paramref name="node"/> is the last child of its (non-null) parent.
        /// </summary>
        internal static bool IsLastChild(global::TextNode node)
        {
            return node.Parent != null && node.GetIndexInParent() == (node.Parent.ChildNodes.Count - 1);
        }

        /// <summary>
        /// True if <paramref name="node"/> is the only child of its (non-null) parent.
        /// </summary>
        internal static bool IsOnlyChild(global::TextNode node)
        {
            return node.Parent != null && node.Parent.ChildNodes.Count == 1;
        }

        /// <summary>
        /// Adds an empty paragraph as the last child of parentBlock. Its text offset is the
        /// parent's start plus its length, and its child index is the current child count.
        /// </summary>
        private TextPointer AppendParagraph(global::TextNode parentBlock)
        {
            int insertIdx = parentBlock.StartOffset + parentBlock.Span.Length;

            using var _ = CreateNodeScope(parentBlock);

            var parentPara = global::NodeFactory.CreateNode(TextDocumentNodeKind.Paragraph, 0, 0);
            this.InsertSubtree(parentBlock, parentBlock.ChildNodes.Count, parentPara, insertIdx);

            return GetForwardPointer(parentPara);
        }

        /// <summary>
        /// Each scope getter passes its flag field by reference to ChangeScope, so the scope works
        /// on the document's field itself rather than on a copy.
        /// </summary>
        internal ChangeScope GetUpdatingSelectionScope() => new ChangeScope(ref isUpdatingSelection);

        internal ChangeScope GetSplittingScope() => new ChangeScope(ref isSplitting);

        internal ChangeScope GetRebuildingScope() => new ChangeScope(ref isRebuilding);

        internal long ChangeCounter
        {
            get => changeCounter;
            private set => changeCounter = value;
        }

        internal void BumpChangeCounter()
        {
            ChangeCounter++;
        }

        internal global::TextNode RootNode => rootNode;

        internal global::TextBuffer TextStore => textStore;

        internal long PositionVersion
        {
            get => positionVersion;
            private set => positionVersion = value;
        }

        /// <summary>
        /// The total length of the text buffer; CreatePointer and its variants clamp offsets to it.
        /// </summary>
        public int Length => TextStore.Length;

        public global::Avalonia.Controls.Documents.Undo.IUndoManager UndoManager { get; set; }

        internal event EventHandler<global::DocumentChangingEventArgs> DocumentChanging;

        internal TextPointer CreatePointer(int offset, LogicalDirection direction = LogicalDirection.Forward)
        {
            // Clamps to 0 to Length. With Length 20, an offset of 25 becomes 20 and an offset of
            // -3 becomes 0.
            offset = Math.Max(0, Math.Min(offset, Length));
            global::TextNode node = FindNodeAtOffset(offset, direction);
            return new TextPointer(this, offset, direction, node, PositionVersion);
        }

        internal TextPointer CreatePointerRelativeTo(int offset, LogicalDirection direction, TextPointer reference)
        {
            offset = Math.Max(0, Math.Min(offset, Length));
            // The node search starts near the reference pointer's node rather than from the root.
            global::TextNode node = FindNodeNear(offset, direction, reference.InternalNode);
            return new TextPointer(this, offset, direction, node, PositionVersion);
        }

        internal TextPointer CreatePointerInNode(int offset, LogicalDirection direction, global::TextNode node)
        {
            offset = Math.Max(0, Math.Min(offset, Length));
            // Looking for a preceding node only makes sense past offset 0, since nothing comes
            // before the start.
            bool preferPrevious = direction == LogicalDirection.Backward && offset > 0;
            global::TextNode found = FindDescendantAtOffset(offset, node, preferPrevious);
            // The node found is then adjusted for the pointer's direction before being stored.
            found = AdjustNodeForDirection(found, offset, direction);
            return new TextPointer(this, offset, direction, found, PositionVersion);
        }

        private void InvalidatePointerCaches()
        {
            // Bumping the version makes every pointer stamped earlier mismatch. The caches are
            // also cleared so they do not hold references to old nodes.
            PositionVersion++;
            cachedContentStart = null;
            cachedContentEnd = null;
            cachedContentRange = null;
        }

        public TextPointer ContentStart
        {
            get
            {
                // The cached pointer is reused only if it was made at the current position
                // version; otherwise a fresh forward pointer at 0 replaces it.
                if (cachedContentStart?.Version == PositionVersion)
                {
                    return cachedContentStart;
                }
                return cachedContentStart = CreatePointer(0, LogicalDirection.Forward);
            }
        }

        public TextPointer ContentEnd
        {
            get
            {
                if (cachedContentEnd?.Version == PositionVersion)
                {
                    return cachedContentEnd;
                }
                // Rebuilt from GetLastPointer whenever the version has moved on.
                return cachedContentEnd = GetLastPointer();
            }
        }

        public TextRange ContentRange
        {
            get
            {
                // Validity is checked through the range's start pointer being stale rather than by
                // comparing versions. A rebuilt range takes its ends from ContentStart and
                // ContentEnd, which refresh themselves.
                if (cachedContentRange != null && !cachedContentRange.Start.IsStale)
                {
                    return cachedContentRange;
                }
                return cachedContentRange = new TextRange(ContentStart, ContentEnd);
            }
        }
    }
}
