using Avalonia.Controls.Documents.Serialization.Authoring;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Media;

internal sealed partial class HtmlInlineRenderer
{
    /// <summary>
    /// Formatting tags open a frame with the draft the emphasis renderer uses for the same effect;
    /// other tags are ignored.
    /// </summary>
    private static void ProcessOpeningTag( SnapshotMarkdownRenderer renderer,ReadOnlySpan<char> tagName )
    {
        InlineDraft? inlineDraft = tagName.ToString().ToLowerInvariant() switch
        {
            "b" or "strong" => new BoldInlineDraft(),
            "i" or "em" => new ItalicInlineDraft(),
            "u" or "ins" => new UnderlineInlineDraft(),
            "s" or "strike" or "del" => new SpanInlineDraft(
                new InlineFormatting { TextDecorations = TextDecorationFlags.Strikethrough },
                formatting: new TextElementFormatting()
            ),
            "sub" => new SubscriptInlineDraft(),
            "sup" => new SuperscriptInlineDraft(),
            "mark" => new SpanInlineDraft(
                new InlineFormatting(),
                formatting: new TextElementFormatting { BackgroundArgb = Brushes.LightGoldenrodYellow?.Color.ToUInt32() ?? 0xFFFAFAD2 }
            ),
            _ => null,
        };

        if( inlineDraft is not null )
            renderer.PushFrame( new InlineFrame( inlineDraft ) { Tag = tagName.ToString() } );
    }

    /// <summary>
    /// Pops only a frame that the same tag opened, so a stray closing tag leaves other frames open.
    /// </summary>
    private static void ProcessClosingTag( SnapshotMarkdownRenderer renderer,ReadOnlySpan<char> tagName )
    {
        if( renderer.CurrentFrame?.Tag is { } openTag && tagName.Equals( openTag,StringComparison.OrdinalIgnoreCase ) )
            renderer.PopFrame();
    }
}
