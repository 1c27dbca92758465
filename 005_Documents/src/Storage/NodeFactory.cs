using System;
using Avalonia;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;

/// <summary>
/// Creates the nodes of a document tree.
/// </summary>
internal static class NodeFactory
{
    public static TextNode CreateNode(TextDocumentNodeKind kind, int start, int length) => new(kind, new TextSpan(start, length));

    /// <summary>
    /// Creates a node of the kind registered for the element's type.
    /// </summary>
    public static TextNode CreateForElement(AvaloniaObject element, TextSpan span)
    {
        if (!TextDocumentNodeKind.TryGetKindForElementType(element.GetType(), out TextDocumentNodeKind kind))
        {
            throw new ArgumentException($"No node kind is registered for {element.GetType().Name}.", nameof(element));
        }

        return new TextNode(kind, span);
    }

    public static TextNode CreateRoot() => new(TextDocumentNodeKind.Document, TextSpan.Empty);
}

/// <summary>
/// How a change of a registered element property reaches the document's layout.
/// </summary>
internal enum PropertyInvalidationMode
{
    /// <summary>The change only needs a new render (colours).</summary>
    Render,

    /// <summary>The change needs a new measure (font, size, spacing).</summary>
    Measure,
}

/// <summary>
/// The element properties the document tracks: a change of one reaches the document, and text
/// split off an element carries them on.
/// </summary>
internal static class DocumentProperties
{
    private static readonly object s_lock = new();
    private static readonly Dictionary<AvaloniaProperty, PropertyInvalidationMode> s_modes = new();
    private static AvaloniaProperty[] s_all = Array.Empty<AvaloniaProperty>();

    public static IReadOnlyList<AvaloniaProperty> All => s_all;

    /// <summary>The registered properties that text elements inherit (fonts, colours, spacing).</summary>
    public static IEnumerable<AvaloniaProperty> TextProperties
    {
        get
        {
            foreach (var property in s_all)
            {
                if (property.Inherits)
                {
                    yield return property;
                }
            }
        }
    }

    public static void Register(AvaloniaProperty property, PropertyInvalidationMode mode)
    {
        lock (s_lock)
        {
            if (s_modes.TryAdd(property, mode))
            {
                s_all = [.. s_all, property];
            }
        }
    }

    public static bool IsRegistered(AvaloniaProperty property)
    {
        lock (s_lock)
        {
            return s_modes.ContainsKey(property);
        }
    }

    public static PropertyInvalidationMode GetMode(AvaloniaProperty property)
    {
        lock (s_lock)
        {
            return s_modes.TryGetValue(property, out var mode) ? mode : PropertyInvalidationMode.Render;
        }
    }

    /// <summary>
    /// Called when a child element is added to a parent: the child's inherited values follow the
    /// parent's through the logical tree, so the child's layout is refreshed when attached.
    /// </summary>
    public static void OnChildAdded(RichTextElement parent, RichTextElement child)
    {
        if (child.IsAttachedToDocument)
        {
            child.TextDocument?.NotifyContentChanged(child.Node);
        }
    }
}

/// <summary>
/// An element whose logical children a collection of elements adds to and removes from.
/// </summary>
internal interface ILogicalContainer
{
    Avalonia.Collections.IAvaloniaList<Avalonia.LogicalTree.ILogical> LogicalChildrenOfContainer { get; }
}

/// <summary>
/// An element that may hold a node of a document's tree.
/// </summary>
internal interface DocumentHost
{
    bool IsAttachedToDocument { get; }

    TextDocument? TextDocument { get; }

    TextNode? TextElementNode { get; }
}

/// <summary>
/// A collection that holds elements and lets them go when they are detached.
/// </summary>
internal interface ElementOwner
{
    void Detach(RichTextElement element);
}
