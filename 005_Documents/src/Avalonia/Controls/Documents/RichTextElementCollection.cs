using System;
using System.Collections;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.LogicalTree;
using Avalonia.Metadata;

namespace Avalonia.Controls.Documents;

/// <summary>
/// Represents a collection of block-level elements.
/// </summary>
[WhitespaceSignificantCollection]
public sealed class BlockCollection : RichTextElementCollection<Block>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="BlockCollection"/> class.
    /// </summary>
    /// <param name="owner">The owner of the collection.</param>
    public BlockCollection(AvaloniaObject owner) : base(owner)
    {
    }

    /// <summary>
    /// Called when the owning document gets its text document: the blocks added before move into it.
    /// </summary>
    internal void ClearTextDocumentReferences() => MoveItemsToDocument();

    protected override void ValidateChild(Block item)
    {
        if (item is null)
        {
            throw new ArgumentNullException(nameof(item));
        }

        // Nesting rules are only checked when the owner is a rich text element. A collection owned
        // by any other object accepts any non-null block.
        if (Owner is RichTextElement owner)
        {
            NestingRules.ValidateChild(owner, item, true, true);
        }
    }
}

/// <summary>
/// Represents a collection of inline elements.
/// </summary>
[WhitespaceSignificantCollection]
public sealed class RichInlineCollection : RichTextElementCollection<RichInline>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RichInlineCollection"/> class.
    /// </summary>
    /// <param name="owner">The rich text element that owns this collection.</param>
    public RichInlineCollection(RichTextElement owner) : base(owner)
    {
    }

    protected override void ValidateChild(RichInline item)
    {
        if (item is null)
        {
            throw new ArgumentNullException(nameof(item));
        }

        if (Owner is RichTextElement owner)
        {
            NestingRules.ValidateChild(owner, item, true, true);
        }
    }
}

/// <summary>
/// Represents a generic collection of rich text elements that are backed by text document nodes.
/// </summary>
/// <remarks>
/// When the owner is attached to a document, collection operations directly modify the text document.
/// When not attached, operations are tracked in an internal list until attachment.
/// </remarks>
/// <typeparam name="T">The type of rich text element, must derive from <see cref="RichTextElement"/>.</typeparam>
[WhitespaceSignificantCollection]
public class RichTextElementCollection<T> : IList<T>, IReadOnlyList<T>, ElementOwner
    where T : RichTextElement
{
    /// <summary>
    /// Every member runs in one of two modes. When the host is attached to a text document, the
    /// host node's children are the only source of truth and _orphanedChildren is not used. When it
    /// is not attached, _orphanedChildren holds the items in order.
    /// </summary>
    private readonly AvaloniaObject _owner;
    private readonly DocumentHost? _elementHost;
    private readonly List<T> _orphanedChildren = new List<T>();

    /// <summary>
    /// Initializes a new instance of the <see cref="RichTextElementCollection{T}"/> class.
    /// </summary>
    /// <param name="owner">The owner of the collection.</param>
    public RichTextElementCollection(AvaloniaObject owner)
    {
        _owner = owner ?? throw new ArgumentNullException(nameof(owner));
        // Null when the owner is not a DocumentHost. The collection then stays in orphaned mode
        // for good, and MoveItemsToDocument does nothing.
        _elementHost = owner as DocumentHost;
    }

    /// <summary>
    /// Gets the owner of the collection.
    /// </summary>
    protected AvaloniaObject Owner => _owner;

    /// <summary>
    /// Gets the number of elements in the collection.
    /// </summary>
    public int Count
    {
        get
        {
            if (_elementHost?.IsAttachedToDocument == true && _elementHost.TextElementNode is not null)
            {
                return _elementHost.TextElementNode.ChildNodes.Count;
            }

            return _orphanedChildren.Count;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the collection is read-only.
    /// </summary>
    public bool IsReadOnly => false;

    /// <summary>
    /// Gets the element at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index of the element.</param>
    /// <returns>The element at the specified index.</returns>
    public T this[int index]
    {
        get
        {
            if (_elementHost?.IsAttachedToDocument == true && _elementHost.TextElementNode is not null)
            {
                var node = _elementHost.TextElementNode.ChildNodes[index];
                // A node may carry its element directly or produce it on demand. A node with
                // neither is treated as a broken tree, not as a missing entry.
                var element = node.Element ?? node.EnsureElement();
                if (element is null)
                {
                    throw new InvalidOperationException("Node has no element");
                }

                return (T)element;
            }

            return _orphanedChildren[index];
        }
        set
        {
            // The setter is a remove followed by an insert, so the old element is fully detached
            // from the text model and the logical tree before the new one is placed.
            RemoveAt(index);
            Insert(index, value);
        }
    }

    /// <summary>
    /// Adds an element to the collection.
    /// </summary>
    /// <param name="item">The element to add.</param>
    public void Add(T item)
    {
        if (item is null)
        {
            throw new ArgumentNullException(nameof(item));
        }

        ValidateChild(item);

        // An element already under this host's node in this same document skips node creation and
        // removal, and is only reparented logically. Any other attached element is first cut out of its old position.
        var isAlreadyInCurrentDocument = item is RichTextElement { IsAttachedToDocument: true, TextDocument: { } itemDoc }
            && _elementHost?.IsAttachedToDocument == true
            && itemDoc == _elementHost.TextDocument
            && item.Node?.Parent == _elementHost.TextElementNode;

        // Migration must run before the logical add: it removes the old node and detaches the
        // element from a previous orphan collection, so the element never ends up with two owners.
        MigrateTreeParent(item, isAlreadyInCurrentDocument);
        RemoveFromPreviousLogicalParent(item);

        if (Owner is ILogicalContainer ownerLogical)
        {
            ownerLogical.LogicalChildrenOfContainer.Add(item);
        }

        if (_elementHost?.IsAttachedToDocument == true && _elementHost.TextDocument is { } doc)
        {
            if (!isAlreadyInCurrentDocument)
            {
                var ownerNode = _elementHost.TextElementNode;
                if (ownerNode is not null)
                {
                    using (doc.CreateNodeScope(ownerNode))
                    {
                        if (Owner is RichTextElement ownerElement)
                        {
                            // Through InsertChild the element is placed by the text document. In
                            // the branch below, a node with an empty span is created at the
                            // owner's current end offset (Span.Length) and appended.
                            doc.InsertChild(ownerElement, item, 0);
                        }
                        else
                        {
                            // A zero-length span at the end offset means a host with content
                            // length 10 gets its new child at offset 10 before any text is
                            // attached.
                            var child = NodeFactory.CreateForElement(item, new TextSpan(ownerNode.Span.Length, 0));
                            ownerNode.AddChild(child);
                            doc.AttachElement(child, item);
                        }
                    }
                }
            }
        }
        else
        {
            if (Owner is RichTextElement owner)
            {
                // In orphaned mode the parent link and Owner are set by hand; MoveItemsToDocument
                // later clears Owner as the element moves into the document.
                item.ParentElement = owner;
            }

            item.Owner = this;
            _orphanedChildren.Add(item);
        }
    }

    /// <summary>
    /// Migrates the element from any previous parent or position so it can be used in this collection.
    /// </summary>
    private void MigrateTreeParent(T item, bool isAlreadyInCurrentDocument)
    {
        if (item.IsAttachedToDocument && !isAlreadyInCurrentDocument)
        {
            var oldDoc = item.TextDocument;
            var node = item.Node;
            if (oldDoc is not null && node is not null)
            {
                oldDoc.RemoveNode(node);
            }
        }

        var previousCollection = item.Owner;
        // Re-adding to the same collection skips the detach. In orphaned mode, that means the
        // element can appear twice in _orphanedChildren.
        if (previousCollection is not null && !ReferenceEquals(previousCollection, this))
        {
            previousCollection.Detach(item);
        }
    }

    private void RemoveFromPreviousLogicalParent(T item)
    {
        // Only a different logical parent is removed here. A parent equal to this owner stays, and
        // the owner's LogicalChildren.Add then runs for the element again.
        if (item.Parent is not null && !ReferenceEquals(item.Parent, _owner))
        {
            if (item.Parent is ILogicalContainer previousParent)
            {
                previousParent.LogicalChildrenOfContainer.Remove(item);
            }
        }
    }

    void ElementOwner.Detach(RichTextElement element)
    {
        // Detach only affects orphaned items. An attached element has already been removed from
        // its document by MigrateTreeParent, which calls this method.
        if (element is T typed && _orphanedChildren.Remove(typed))
        {
            if (element.ParentElement is not null)
            {
                element.ParentElement = null;
            }

            element.Owner = null;
        }
    }

    /// <summary>
    /// Inserts an element into the collection at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index at which to insert the element.</param>
    /// <param name="item">The element to insert.</param>
    public void Insert(int index, T item)
    {
        if (item is null)
        {
            throw new ArgumentNullException(nameof(item));
        }

        ValidateChild(item);

        var isAlreadyInCurrentDocument = item is RichTextElement { IsAttachedToDocument: true, TextDocument: { } itemDoc }
            && _elementHost?.IsAttachedToDocument == true
            && itemDoc == _elementHost.TextDocument
            && item.Node?.Parent == _elementHost.TextElementNode;

        MigrateTreeParent(item, isAlreadyInCurrentDocument);
        RemoveFromPreviousLogicalParent(item);

        if (Owner is ILogicalContainer ownerLogical)
        {
            // The logical index equals the collection index only while the owner's logical
            // children are exactly this collection's items in order.
            ownerLogical.LogicalChildrenOfContainer.Insert(index, item);
        }

        if (_elementHost?.IsAttachedToDocument == true && _elementHost.TextDocument is { } doc)
        {
            if (!isAlreadyInCurrentDocument)
            {
                var ownerNode = _elementHost.TextElementNode;
                if (ownerNode is not null)
                {
                    using (doc.CreateNodeScope(ownerNode))
                    {
                        if (Owner is RichTextElement ownerElement)
                        {
                            doc.InsertChildAt(ownerElement, index, item, 0);
                        }
                        else
                        {
                            // The span starts at 0 whatever the index. The document's own
                            // bookkeeping is relied on to place the node once it is attached.
                            var child = NodeFactory.CreateForElement(item, new TextSpan(0, 0));
                            ownerNode.InsertChild(index, child);
                            doc.AttachElement(child, item);
                        }
                    }
                }
            }
        }
        else
        {
            if (Owner is RichTextElement owner)
            {
                item.ParentElement = owner;
            }

            item.Owner = this;
            _orphanedChildren.Insert(index, item);
        }
    }

    /// <summary>
    /// Removes the first occurrence of a specific element from the collection.
    /// </summary>
    /// <param name="item">The element to remove.</param>
    /// <returns>true if the element was removed; otherwise, false.</returns>
    public bool Remove(T item)
    {
        if (item is null)
        {
            return false;
        }

        var removed = false;

        if (_elementHost?.IsAttachedToDocument == true && _elementHost.TextDocument is { } doc)
        {
            // In attached mode, membership is decided by node parentage, not by reference. An
            // element from another collection or document returns false and is left untouched.
            if (item.Node?.Parent != _elementHost.TextElementNode)
            {
                return false;
            }

            var ownerNode = _elementHost.TextElementNode;
            if (ownerNode is not null)
            {
                using (doc.CreateNodeScope(ownerNode))
                {
                    if (Owner is RichTextElement)
                    {
                        doc.RemoveElementNode(item);
                    }
                    else if (item.Node is not null)
                    {
                        doc.RemoveNode(item.Node);
                    }
                }

                removed = true;
            }
        }
        else if (_orphanedChildren.Remove(item))
        {
            if (item.ParentElement is not null)
            {
                item.ParentElement = null;
            }

            item.Owner = null;
            removed = true;
        }

        if (removed && Owner is ILogicalContainer ownerLogical)
        {
            ownerLogical.LogicalChildrenOfContainer.Remove(item);
        }

        return removed;
    }

    /// <summary>
    /// Removes the element at the specified index from the collection.
    /// </summary>
    /// <param name="index">The zero-based index of the element to remove.</param>
    public void RemoveAt(int index)
    {
        T? removed = null;

        // The logical child is only removed when the node has an associated element. Nodes without
        // one, and indexes out of range, are ignored instead of throwing.
        if (_elementHost?.IsAttachedToDocument == true && _elementHost.TextElementNode is not null && _elementHost.TextDocument is { } doc)
        {
            var collection = _elementHost.TextElementNode.ChildNodes;
            if (index >= 0 && index < collection.Count)
            {
                var child = collection[index];
                var childElement = child.Element;
                if (childElement is not null)
                {
                    removed = childElement as T;
                    using (doc.CreateNodeScope(_elementHost.TextElementNode))
                    {
                        if (Owner is RichTextElement)
                        {
                            doc.RemoveElementNode((RichTextElement)childElement);
                        }
                        else
                        {
                            var node = ((RichTextElement)childElement).Node;
                            doc.RemoveNode(node!);
                        }
                    }
                }
            }
        }
        else if (index >= 0 && index < _orphanedChildren.Count)
        {
            removed = _orphanedChildren[index];
            if (removed!.ParentElement is not null)
            {
                removed.ParentElement = null;
            }

            removed.Owner = null;
            _orphanedChildren.RemoveAt(index);
        }

        if (removed is not null && Owner is ILogicalContainer ownerLogical)
        {
            ownerLogical.LogicalChildrenOfContainer.Remove(removed);
        }
    }

    /// <summary>
    /// Removes all elements from the collection.
    /// </summary>
    public void Clear()
    {
        if (_elementHost?.IsAttachedToDocument == true && _elementHost.TextElementNode is not null && _elementHost.TextDocument is { } doc)
        {
            var n = _elementHost.TextElementNode;
            using (doc.CreateNodeScope(n))
            {
                // Children are removed from the front until none remain, because removing a node
                // shifts the rest down. Iterating with foreach would change the collection while
                // it is being enumerated.
                while (n.ChildNodes.Count > 0)
                {
                    var child = n.ChildNodes[0];
                    doc.RemoveNode(child);
                }
            }
        }
        else
        {
            foreach (var child in _orphanedChildren)
            {
                if (child.ParentElement is not null)
                {
                    child.ParentElement = null;
                }

                child.Owner = null;
            }

            _orphanedChildren.Clear();
        }

        if (Owner is ILogicalContainer ownerLogical)
        {
            // All logical children of the owner are cleared, including any that did not come from
            // this collection.
            ownerLogical.LogicalChildrenOfContainer.Clear();
        }
    }

    /// <summary>
    /// Determines whether the collection contains a specific element.
    /// </summary>
    /// <param name="item">The element to locate.</param>
    /// <returns>true if the element is found; otherwise, false.</returns>
    public bool Contains(T item)
    {
        if (_elementHost?.IsAttachedToDocument == true && _elementHost.TextElementNode is not null)
        {
            return item?.Node?.Parent == _elementHost.TextElementNode;
        }

        return _orphanedChildren.Contains(item);
    }

    /// <summary>
    /// Determines the index of a specific element in the collection.
    /// </summary>
    /// <param name="item">The element to locate.</param>
    /// <returns>The index of the element if found; otherwise, -1.</returns>
    public int IndexOf(T item)
    {
        if (_elementHost?.IsAttachedToDocument == true && _elementHost.TextElementNode is not null)
        {
            var node = item?.Node;
            if (node is null || node.Parent != _elementHost.TextElementNode)
            {
                return -1;
            }

            return node.GetIndexInParent();
        }

        return _orphanedChildren.IndexOf(item);
    }

    /// <summary>
    /// Copies the elements of the collection to an array, starting at a particular array index.
    /// </summary>
    /// <param name="array">The destination array.</param>
    /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
    public void CopyTo(T[] array, int arrayIndex)
    {
        // No bounds check is made here; the array must have room for Count items from arrayIndex,
        // otherwise it throws part-way through after some items are copied.
        foreach (var item in this)
        {
            array[arrayIndex++] = item;
        }
    }

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>An enumerator for the collection.</returns>
    public IEnumerator<T> GetEnumerator()
    {
        if (_elementHost?.IsAttachedToDocument == true && _elementHost.TextElementNode is not null)
        {
            foreach (var child in _elementHost.TextElementNode.ChildNodes)
            {
                var element = child.Element ?? child.EnsureElement();
                // Nodes whose element is missing or of another type are skipped, so during
                // enumeration the count can be lower than Count.
                if (element is T t)
                {
                    yield return t;
                }
            }
        }
        else
        {
            foreach (var node in _orphanedChildren)
            {
                yield return node;
            }
        }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// Adds a range of elements to the collection.
    /// </summary>
    /// <param name="items">The elements to add.</param>
    public void AddRange(IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            Add(item);
        }
    }

    /// <summary>
    /// Returns the first element in the collection, or default if the collection is empty.
    /// </summary>
    /// <returns>The first element or default.</returns>
    public T? FirstOrDefault()
    {
        if (Count == 0)
            return default;
        
        return this[0];
    }

    /// <summary>
    /// Returns the last element in the collection, or default if the collection is empty.
    /// </summary>
    /// <returns>The last element or default.</returns>
    public T? LastOrDefault()
    {
        if (Count == 0)
            return default;
        
        return this[Count - 1];
    }

    /// <summary>
    /// Called once the host is attached. It moves the orphaned items into the text model and then
    /// re-links any logical children of type T that have no node in this document.
    /// </summary>
    internal void MoveItemsToDocument()
    {
        if (_elementHost?.IsAttachedToDocument != true || _elementHost.TextDocument is null)
        {
            return;
        }

        // Preserve logical children that match this collection; orphaned ones are added to the document.
        HashSet<ILogical>? logicalChildren = null;
        if (Owner is ILogicalContainer ownerLogical)
        {
            // Reference equality is used so that elements overriding Equals cannot hide each
            // other. The set keeps orphaned items already present as logical children from being
            // added a second time.
            logicalChildren = new HashSet<ILogical>(ReferenceEqualityComparer.Instance);
            foreach (var logicalChild in ownerLogical.LogicalChildrenOfContainer)
            {
                logicalChildren.Add(logicalChild);
            }
        }

        // Add all orphaned children directly at the end (preserving their current order)
        foreach (var node in _orphanedChildren)
        {
            if (Owner is RichTextElement ownerElement)
            {
                // Orphans are inserted one by one in list order, so the document keeps the order
                // in which they were added while the host was detached.
                _elementHost.TextDocument.InsertChild(ownerElement, node, 0);
            }
            else
            {
                var ownerNode = _elementHost.TextElementNode;
                if (ownerNode is not null)
                {
                    var childNode = NodeFactory.CreateForElement(node, new TextSpan(ownerNode.Span.Length, 0));
                    ownerNode.AddChild(childNode);
                    _elementHost.TextDocument.AttachElement(childNode, node);
                }
            }

            if (Owner is ILogicalContainer ownerLogicalForAdd && logicalChildren?.Add(node) == true)
            {
                ownerLogicalForAdd.LogicalChildrenOfContainer.Add(node);
            }

            node.Owner = null; // Clear orphan status
        }

        // The list is cleared only after every item is placed. From here on, Count and the indexer
        // read the document node instead.
        _orphanedChildren.Clear();

        if (Owner is ILogicalContainer ownerLogicalForCleanup)
        {
            foreach (var logical in ownerLogicalForCleanup.LogicalChildrenOfContainer)
            {
                if (logical is not RichTextElement element)
                    continue;
                
                if (element is not T)
                    continue;

                // If the element belongs to a different document or is detached, re-add it.
                if (element.TextDocument != _elementHost.TextDocument || element.Node is null)
                {
                    if (Owner is RichTextElement ownerElement)
                    {
                        _elementHost.TextDocument.InsertChild(ownerElement, element, 0);
                    }
                    else
                    {
                        var ownerNode = _elementHost.TextElementNode;
                        if (ownerNode is not null)
                        {
                            var childNode = NodeFactory.CreateForElement(element, new TextSpan(ownerNode.Span.Length, 0));
                            ownerNode.AddChild(childNode);
                            _elementHost.TextDocument.AttachElement(childNode, element);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only orphaned children are summed, so once the host is attached this returns 0 and the
    /// length comes from the document.
    /// </summary>
    internal int GetTextLength()
    {
        var total = 0;
        foreach (var child in _orphanedChildren)
        {
            total += child.GetContentLength();
        }

        return total;
    }

    /// <summary>
    /// Validates an element before it is added to the collection.
    /// </summary>
    /// <param name="item">The element to validate.</param>
    protected virtual void ValidateChild(T item)
    {
    }
}
