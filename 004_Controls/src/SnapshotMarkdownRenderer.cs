using Avalonia.Controls.Documents.Serialization.Authoring;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel.Formatting;

using Markdig.Helpers;
using Markdig.Renderers;
using Markdig.Syntax;

/// <summary>
/// Renders a Markdig syntax tree into a <see cref="DocumentSnapshot"/> through the per-node renderers.
/// Inlines go into the innermost open <see cref="InlineFrame"/>, or into the current paragraph when no
/// frame is open.
/// </summary>
internal sealed class SnapshotMarkdownRenderer : RendererBase
{
    private readonly Stack<InlineFrame> _frames = new();

    public SnapshotMarkdownRenderer()
    {
        // AlertBlock derives from QuoteBlock, so its renderer has to come first to be picked.
        ObjectRenderers.Add( new AlertBlockRenderer() );
        ObjectRenderers.Add( new QuoteBlockRenderer() );
        ObjectRenderers.Add( new HeadingBlockRenderer() );
        ObjectRenderers.Add( new ParagraphBlockRenderer() );
        ObjectRenderers.Add( new ListBlockRenderer() );
        ObjectRenderers.Add( new CodeBlockRenderer() );
        ObjectRenderers.Add( new HtmlBlockRenderer() );
        ObjectRenderers.Add( new FootnoteGroupRenderer() );
        ObjectRenderers.Add( new LiteralInlineRenderer() );
        ObjectRenderers.Add( new HtmlEntityInlineRenderer() );
        ObjectRenderers.Add( new EmphasisInlineRenderer() );
        ObjectRenderers.Add( new CodeInlineRenderer() );
        ObjectRenderers.Add( new LinkInlineRenderer() );
        ObjectRenderers.Add( new LineBreakInlineRenderer() );
        ObjectRenderers.Add( new DelimiterInlineRenderer() );
        ObjectRenderers.Add( new HtmlInlineRenderer() );
        ObjectRenderers.Add( new FootnoteLinkRenderer() );
    }

    public DocumentSnapshotBuilder SnapshotBuilder { get; private set; } = DocumentSnapshotBuilder.Create();

    /// <summary>
    /// The innermost open frame, or null when inlines go straight into the paragraph.
    /// </summary>
    public InlineFrame? CurrentFrame => _frames.Count > 0 ? _frames.Peek() : null;

    public override object Render( MarkdownObject markdownObject )
    {
        Write( markdownObject );
        return SnapshotBuilder;
    }

    public void AddInline( InlineDraft inline )
    {
        if( _frames.Count > 0 )
            _frames.Peek().Draft.Inlines.Add( inline );
        else
            SnapshotBuilder.AddInline( inline );
    }

    public void PushFrame( InlineFrame frame ) => _frames.Push( frame );

    /// <summary>
    /// Closes the innermost frame; its draft, now holding its children, is added to the frame below it.
    /// </summary>
    public void PopFrame() => AddInline( _frames.Pop().Draft );

    public void WriteInlines( LeafBlock block )
    {
        if( block.Inline is null )
            return;

        var depth = _frames.Count;
        WriteChildren( block.Inline );

        // Frames left open by an unclosed HTML tag end with their block, so their text is kept.
        while( _frames.Count > depth )
            PopFrame();
    }

    public void WriteSlice( ref StringSlice slice )
    {
        if( slice.Length > 0 )
            AddInline( new RunInlineDraft( slice.ToString(),new InlineFormatting(),new TextElementFormatting() ) );
    }

    /// <summary>
    /// Starts a new snapshot, so one renderer can render several documents in turn.
    /// </summary>
    public void Reset()
    {
        SnapshotBuilder = DocumentSnapshotBuilder.Create();
        _frames.Clear();
    }

    public DocumentSnapshot Build() => SnapshotBuilder.Build();
}

/// <summary>
/// An inline draft that collects the inlines written while it is open. Tag names the HTML tag that
/// opened it, if any.
/// </summary>
internal sealed record InlineFrame( InlineDraft Draft )
{
    public string? Tag { get; init; }
}
