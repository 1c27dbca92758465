using System;
using System.Collections.Generic;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Media;
using LogicalDirection = Avalonia.Controls.Documents.TextModel.LogicalDirection;

namespace Avalonia.Controls.Documents.Primitives.DocumentNodes;

/// <summary>
/// The layout and drawing of one element of a document. A node measures its content inside the
/// element's border and padding, draws the element's background and border, and maps between
/// points and text positions.
/// </summary>
public abstract class DocumentNode : Control
{
    private TextNode? _compositionObject;

    protected DocumentNode(RichTextElement element)
    {
        Element = element;
    }

    public RichTextElement Element { get; }

    /// <summary>
    /// Creates the layout node of an element through the handler of its kind.
    /// </summary>
    public static DocumentNode Create(RichTextElement element)
    {
        TextDocumentNodeKind kind = element.Node?.Kind ?? default;
        if (element.Node == null && !TextDocumentNodeKind.TryGetKindForElementType(element.GetType(), out kind))
        {
            throw new NotSupportedException($"No node kind is registered for {element.GetType().Name}.");
        }

        return TextDocumentNodeKind.GetHandler(kind)?.CreateDocumentNode(element)
            ?? throw new NotSupportedException($"{element.GetType().Name} has no layout node.");
    }

    /// <summary>The document node this layout node shows.</summary>
    internal TextNode? CompositionObject
    {
        get => _compositionObject;
        set
        {
            if (ReferenceEquals(_compositionObject, value))
            {
                return;
            }

            _compositionObject = value;
            OnTextNodeChanged();
        }
    }

    /// <summary>The text view that shows this node.</summary>
    internal TextViewBase? TextView { get; set; }

    /// <summary>The container node this node is a child of.</summary>
    public DocumentNode? ParentNode { get; internal set; }

    /// <summary>The next child of the same container.</summary>
    public DocumentNode? NextNode
    {
        get
        {
            if (ParentNode is not ContainerNode container)
            {
                return null;
            }

            var children = container.ChildNodes;
            for (int i = 0; i < children.Count - 1; i++)
            {
                if (ReferenceEquals(children[i], this))
                {
                    return children[i + 1];
                }
            }

            return null;
        }
    }

    public TextPointer? ContentStart => Element.ContentStart;

    public TextPointer? ContentEnd => Element.ContentEnd;

    public TextRange? ContentRange => Element.ContentRange;

    public int ContentLength => Element.ContentLength;

    public Thickness Padding => Element switch
    {
        Block block => block.Padding,
        TableCell cell => cell.Padding,
        _ => default,
    };

    public Thickness BorderThickness => Element switch
    {
        Block block => block.BorderThickness,
        TableCell cell => cell.BorderThickness,
        _ => default,
    };

    private IBrush? BorderBrush => Element switch
    {
        Block block => block.BorderBrush,
        TableCell cell => cell.BorderBrush,
        _ => null,
    };

    /// <summary>The distance from the node's left edge to its content.</summary>
    internal double GetLeftMargin() => BorderThickness.Left + Padding.Left;

    /// <summary>The distance from the node's top edge to its content.</summary>
    internal double GetTopMargin() => BorderThickness.Top + Padding.Top;

    /// <summary>
    /// Returns the position at a point given in the parent's coordinates.
    /// </summary>
    public TextPointer? HitTestPoint(Point point)
    {
        var local = new Point(point.X - Bounds.X, point.Y - Bounds.Y);
        return HitTestTextPointer(local) ?? HitTestChildren(local);
    }

    /// <summary>The position at a point in this node's coordinates, found in its text.</summary>
    internal virtual TextPointer? HitTestTextPointer(Point pt) => null;

    /// <summary>The position at a point in this node's coordinates, found among its children.</summary>
    internal virtual TextPointer? HitTestChildren(Point point) => null;

    internal virtual double GetStartX() => GetLeftMargin();

    internal virtual double GetBaselineY() => GetTopMargin();

    public virtual IEnumerable<TextLineInfo> GetLines() => Array.Empty<TextLineInfo>();

    public virtual TextLineInfo? GetLineFromPosition(TextPointer position) => null;

    public virtual IEnumerable<Rect> GetSelectionRects(TextRange selection) => Array.Empty<Rect>();

    public virtual Rect? GetRectFromTextPointer(TextPointer position, LogicalDirection direction) => null;

    protected virtual Size MeasureContent(Size availableSize) => default;

    protected virtual void ArrangeContent(Rect contentRect)
    {
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        Thickness chrome = UiUtils.Sum(BorderThickness, Padding);
        Size content = MeasureContent(availableSize.Deflate(chrome));
        return content.Inflate(chrome);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        Thickness chrome = UiUtils.Sum(BorderThickness, Padding);
        ArrangeContent(new Rect(finalSize).Deflate(chrome));
        return finalSize;
    }

    public override void Render(DrawingContext context)
    {
        var bounds = new Rect(Bounds.Size);
        if (Element.Background is { } background)
        {
            context.FillRectangle(background, bounds);
        }

        Thickness border = BorderThickness;
        if (BorderBrush is { } brush && border != default)
        {
            if (border.Top > 0)
                context.FillRectangle(brush, new Rect(0, 0, bounds.Width, border.Top));
            if (border.Bottom > 0)
                context.FillRectangle(brush, new Rect(0, bounds.Height - border.Bottom, bounds.Width, border.Bottom));
            if (border.Left > 0)
                context.FillRectangle(brush, new Rect(0, 0, border.Left, bounds.Height));
            if (border.Right > 0)
                context.FillRectangle(brush, new Rect(bounds.Width - border.Right, 0, border.Right, bounds.Height));
        }
    }

    /// <summary>Called when the node is bound to another document node.</summary>
    protected virtual void OnTextNodeChanged()
    {
        InvalidateMeasure();
        InvalidateVisual();
    }

    /// <summary>Called when the text or structure of the node's content changed.</summary>
    internal virtual void OnContentInvalidated()
    {
        InvalidateMeasure();
        InvalidateVisual();
    }

    /// <summary>Called when the node leaves its container.</summary>
    internal virtual void OnDetachedFromTree()
    {
    }

    internal virtual void OnChildIndexChanged() => OnContentInvalidated();

    /// <summary>
    /// Reacts to a change of a property of the element: colours need a new render, everything
    /// else a new layout.
    /// </summary>
    internal virtual void ApplyDocumentPropertyChange(AvaloniaPropertyChangedEventArgs change)
    {
        if (DocumentProperties.IsRegistered(change.Property)
            && DocumentProperties.GetMode(change.Property) == PropertyInvalidationMode.Render)
        {
            InvalidateVisual();
        }
        else
        {
            OnContentInvalidated();
        }
    }

    internal virtual void ApplyParentMeasureInvalidation() => InvalidateMeasure();
}

/// <summary>
/// Small layout helpers.
/// </summary>
internal static class UiUtils
{
    public static Thickness Sum(Thickness a, Thickness b) => new(a.Left + b.Left, a.Top + b.Top, a.Right + b.Right, a.Bottom + b.Bottom);
}
