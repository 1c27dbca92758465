/*
 * Describes inlines before they become snapshot nodes: each draft holds a node kind, inline and
 * element formatting, an ordered list of child drafts, and two free slots for application data and
 * format metadata. Subclasses fix the kind and add their payload, such as run text, a link target,
 * image bytes and size, or a hard-break flag. Children are nested by adding drafts to Inlines, so
 * one draft tree mirrors the inline tree a builder turns into nodes.
 */
using System;
using System.Collections.Generic;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;

namespace Avalonia.Controls.Documents.Serialization.Authoring;

/// <summary>
/// An inline to add to a <see cref="Snapshot.DocumentSnapshotBuilder"/>: its kind, formatting and
/// child inlines. The builder turns it into snapshot nodes. The bold, italic, underline, sub- and
/// superscript drafts start with the formatting their elements give.
/// </summary>
public abstract class InlineDraft
{
    /// <summary>
    /// Both formatting arguments default to their struct defaults, which the break and image drafts
    /// rely on.
    /// </summary>
    protected InlineDraft(
        TextDocumentNodeKind kind,
        InlineFormatting formatting = default,
        TextElementFormatting elementFormatting = default)
    {
        Kind = kind;
        Formatting = formatting;
        ElementFormatting = elementFormatting;
    }

    public TextDocumentNodeKind Kind { get; }

    /// <summary>
    /// Settable, so assigning a new value replaces a preset such as the underline decoration
    /// instead of merging with it.
    /// </summary>
    public InlineFormatting Formatting { get; set; }

    public TextElementFormatting ElementFormatting { get; set; }

    /// <summary>
    /// Created empty and never replaced; callers add child drafts to it in document order.
    /// </summary>
    public List<InlineDraft> Inlines { get; } = new();

    public object? CustomData { get; set; }

    public object? FormatMetadata { get; set; }

    /// <summary>
    /// Stores null as well, so passing null clears any earlier metadata.
    /// </summary>
    public void SetFormatMetadata<T>(T? metadata) where T : class => FormatMetadata = metadata;
}

public sealed class RunInlineDraft : InlineDraft
{
    public RunInlineDraft(string text)
        : this(text, default, default)
    {
    }

    public RunInlineDraft(string text, InlineFormatting formatting, TextElementFormatting elementFormatting)
        : base(TextDocumentNodeKind.Run, formatting, elementFormatting)
    {
        // A null text becomes an empty string, so Text is never null.
        Text = text ?? string.Empty;
    }

    public string Text { get; }
}

public sealed class SpanInlineDraft : InlineDraft
{
    /// <summary>
    /// The inline formatting comes first and the element formatting, named formatting here, second.
    /// </summary>
    public SpanInlineDraft(InlineFormatting inlineFormatting, TextElementFormatting formatting)
        : base(TextDocumentNodeKind.Span, inlineFormatting, formatting)
    {
    }
}

public sealed class BoldInlineDraft : InlineDraft
{
    /// <summary>
    /// Bold, italic and underline each preset one field; the other formatting values stay at their
    /// defaults.
    /// </summary>
    public BoldInlineDraft()
        : base(TextDocumentNodeKind.Bold, default, new TextElementFormatting { FontWeight = Media.FontWeight.Bold })
    {
    }
}

public sealed class ItalicInlineDraft : InlineDraft
{
    public ItalicInlineDraft()
        : base(TextDocumentNodeKind.Italic, default, new TextElementFormatting { FontStyle = Media.FontStyle.Italic })
    {
    }
}

public sealed class UnderlineInlineDraft : InlineDraft
{
    public UnderlineInlineDraft()
        : base(TextDocumentNodeKind.Underline, new InlineFormatting { TextDecorations = TextDecorationFlags.Underline })
    {
    }
}

public sealed class SuperscriptInlineDraft : InlineDraft
{
    /// <summary>
    /// Sets both the baseline alignment and the superscript flag; the subscript draft below does
    /// the same with its own pair.
    /// </summary>
    public SuperscriptInlineDraft()
        : base(TextDocumentNodeKind.Superscript, new InlineFormatting { BaselineAlignment = Media.BaselineAlignment.Superscript, IsSuperscript = true })
    {
    }
}

public sealed class SubscriptInlineDraft : InlineDraft
{
    public SubscriptInlineDraft()
        : base(TextDocumentNodeKind.Subscript, new InlineFormatting { BaselineAlignment = Media.BaselineAlignment.Subscript, IsSubscript = true })
    {
    }
}

public sealed class HyperlinkInlineDraft : InlineDraft
{
    public HyperlinkInlineDraft(string? navigateUri)
        : this(navigateUri, default, default)
    {
    }

    public HyperlinkInlineDraft(string? navigateUri, InlineFormatting formatting, TextElementFormatting elementFormatting)
        : base(TextDocumentNodeKind.Hyperlink, formatting, elementFormatting)
    {
        // A null target is kept as null.
        NavigateUri = navigateUri;
    }

    public string? NavigateUri { get; }
}

/// <summary>
/// A line break. A hard break keeps its newline in the snapshot text.
/// </summary>
public sealed class LineBreakInlineDraft : InlineDraft
{
    public LineBreakInlineDraft(bool hard)
        : base(TextDocumentNodeKind.LineBreak)
    {
        // True for a hard break, so its newline stays in the snapshot text; false leaves that to
        // the builder.
        PreserveTextContent = hard;
    }

    public bool PreserveTextContent { get; }
}

public sealed class ImageInlineDraft : InlineDraft
{
    public ImageInlineDraft(ReadOnlyMemory<byte> data, string mimeType, double width, double height, string? altText)
        : this(TextDocumentNodeKind.Image, data, mimeType, width, height, altText)
    {
    }

    /// <summary>
    /// Lets a caller give a kind other than Image while keeping the same image payload.
    /// </summary>
    public ImageInlineDraft(TextDocumentNodeKind kind, ReadOnlyMemory<byte> data, string mimeType, double width, double height, string? altText)
        : base(kind)
    {
        // ReadOnlyMemory refers to the caller's buffer, so later changes to that buffer are
        // visible through ImageData.
        ImageData = data;
        ImageMimeType = mimeType;
        Width = width;
        Height = height;
        AltText = altText;
    }

    public ReadOnlyMemory<byte> ImageData { get; }

    public string ImageMimeType { get; }

    public double Width { get; }

    public double Height { get; }

    public string? AltText { get; }

    /// <summary>
    /// The only image member settable after construction.
    /// </summary>
    public string? SourceUri { get; set; }
}

/// <summary>
/// An inline of a registered custom kind. When it holds no text, it can stand as one object
/// replacement character.
/// </summary>
public sealed class CustomInlineDraft : InlineDraft
{
    public CustomInlineDraft(TextDocumentNodeKind kind, InlineFormatting formatting, TextElementFormatting elementFormatting)
        : base(kind, formatting, elementFormatting)
    {
    }

    /// <summary>
    /// False unless set.
    /// </summary>
    public bool InsertObjectReplacementCharacter { get; set; }
}
