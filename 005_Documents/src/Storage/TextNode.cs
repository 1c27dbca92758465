using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;

/// <summary>
/// A node of a document's tree: a kind and a span of the document text. The span's start is
/// relative to the parent; children lie one after another from the parent's start. A node's
/// element is created on demand through the handler of its kind.
/// </summary>
internal sealed class TextNode
{
    private readonly List<TextNode> _children = new();
    private TextSpan _span;
    private TextDocument? _document;
    private SnapshotNode? _snapshotNode;

    public TextNode(TextDocumentNodeKind kind, TextSpan span)
    {
        Kind = kind;
        _span = span;
    }

    public TextNode? Parent { get; private set; }

    public IReadOnlyList<TextNode> ChildNodes => _children;

    public TextDocumentNodeKind Kind { get; }

    /// <summary>The node's range: the start relative to the parent's start, and the length.</summary>
    public TextSpan Span => _span;

    /// <summary>The span's length; used where the node is read as a piece of text.</summary>
    public TextSpan TextBuffer => _span;

    public int Length => _span.Length;

    public int TextLength => _span.Length;

    /// <summary>The absolute offset of the node's start in the document text.</summary>
    public int StartOffset
    {
        get
        {
            int offset = 0;
            for (TextNode? node = this; node != null; node = node.Parent)
            {
                offset += node._span.Start;
            }

            return offset;
        }
    }

    public int EndOffset => StartOffset + _span.Length;

    public int ContentEnd => EndOffset;

    public bool HasChildren => _children.Count > 0;

    public bool IsLeafNode => _children.Count == 0 && (Kind.Flags & NodeKindFlags.Leaf) != 0;

    /// <summary>True for the root of a document tree (the node that holds the document).</summary>
    public bool IsRootCompositionObject => Parent == null && _document != null;

    /// <summary>True while the node is part of a document's tree.</summary>
    public bool IsAttached => Document != null;

    public TextDocument? Document
    {
        get
        {
            TextNode node = this;
            while (node.Parent != null)
            {
                node = node.Parent;
            }

            return node._document;
        }
    }

    /// <summary>The element of this node, if created; the root holds the document's owner.</summary>
    public AvaloniaObject? Element { get; private set; }

    /// <summary>
    /// True when the node's kind has a handler that can create its element; the root's element is
    /// the document's owner, set by the owner itself.
    /// </summary>
    public bool CanCreateElement => Kind != TextDocumentNodeKind.Document && TextDocumentNodeKind.GetHandler(Kind) != null;

    public bool CacheSnapshotNode => _snapshotNode != null;

    /// <summary>
    /// Returns the node's element, creating it through the kind's handler (with the formatting of
    /// an attached snapshot node) and attaching it to the document when there is none yet.
    /// </summary>
    public RichTextElement? EnsureElement()
    {
        if (Element != null || !CanCreateElement)
        {
            return Element as RichTextElement;
        }

        var handler = TextDocumentNodeKind.GetHandler(Kind)!;
        RichTextElement element = handler.CreateElement(Kind);
        if (_snapshotNode != null)
        {
            handler.ApplyFormatting(element, _snapshotNode);
            FormatCallback?.Invoke(element, _snapshotNode);
        }

        TextDocument? document = Document;
        if (document != null)
        {
            document.AttachElement(this, element);
        }
        else
        {
            Element = element;
        }

        return element;
    }

    public void ReleaseElement(AvaloniaObject element)
    {
        if (ReferenceEquals(Element, element))
        {
            Element = null;
        }
    }

    public void SetDocument(TextDocument? document) => _document = document;

    public void SetOwner(AvaloniaObject owner) => Element = owner;

    /// <summary>
    /// Binds the element to this node.
    /// </summary>
    public void RegisterInitialPropertyValues(AvaloniaObject element) => Element = element;

    public void SetSpan(TextSpan span) => _span = span;

    /// <summary>
    /// Sets the length; the following siblings move by the difference.
    /// </summary>
    public void SetLength(int length)
    {
        _span = _span.WithLength(length);
        if (Parent != null)
        {
            Parent.LayoutChildren(GetIndexInParent() + 1);
        }
    }

    public int GetIndexInParent() => Parent?._children.IndexOf(this) ?? -1;

    /// <summary>
    /// The child indices from the root down to this node.
    /// </summary>
    public int[] GetNodeIndexPath()
    {
        var path = new List<int>();
        for (TextNode node = this; node.Parent != null; node = node.Parent)
        {
            path.Add(node.GetIndexInParent());
        }

        path.Reverse();
        return path.ToArray();
    }

    public void AddChild(TextNode node) => InsertChild(_children.Count, node);

    /// <summary>
    /// Inserts a child; it starts where the previous child ends and the following children move
    /// after it. The node's own length does not change.
    /// </summary>
    public void InsertChild(int index, TextNode node)
    {
        node.Parent?.RemoveAt(node.GetIndexInParent());
        node.Parent = this;
        _children.Insert(index, node);
        LayoutChildren(index);
    }

    public void RemoveAt(int index)
    {
        TextNode node = _children[index];
        _children.RemoveAt(index);
        node.Parent = null;
        LayoutChildren(index);
    }

    /// <summary>
    /// Stores a snapshot node that holds this node's formatting until its element is created.
    /// </summary>
    public void AttachSnapshotNode(SnapshotNode snapshotNode, AvaloniaObject? element = null) => ApplySnapshot(snapshotNode, element);

    /// <summary>
    /// Called with each element created from this node's snapshot node, after its formatting.
    /// </summary>
    public Action<RichTextElement, SnapshotNode>? FormatCallback { get; set; }

    public void ApplySnapshot(SnapshotNode snapshotNode, AvaloniaObject? element)
    {
        _snapshotNode = snapshotNode;
        if (element is RichTextElement richElement)
        {
            TextDocumentNodeKind.GetHandler(Kind)?.ApplyFormatting(richElement, snapshotNode);
        }
    }

    public SnapshotNode? GetSnapshotNodeCache() => _snapshotNode;

    public SnapshotNode GetSnapshotNode() => DocumentSnapshot.CreateSnapshotNode(this);

    /// <summary>
    /// Places the children from <paramref name="index"/> on one after another.
    /// </summary>
    private void LayoutChildren(int index)
    {
        int start = index > 0 && index - 1 < _children.Count ? _children[index - 1]._span.End : 0;
        for (int i = Math.Max(index, 0); i < _children.Count; i++)
        {
            TextNode child = _children[i];
            child._span = new TextSpan(start, child._span.Length);
            start += child._span.Length;
        }
    }

    public override string ToString() => $"{Kind} {StartOffset}+{Length}";
}
