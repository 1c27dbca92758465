/*
 * Maps Markdown emphasis to formatting drafts, chosen by the delimiter character and how many
 * delimiters were used. The chosen draft wraps the emphasised children. An unknown delimiter adds
 * no formatting, but its children are still written.
 */
using Avalonia.Controls.Documents.Serialization.Authoring;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Media;

using Markdig.Extensions.Figures;
using Markdig.Syntax.Inlines;

internal sealed class EmphasisInlineRenderer : NodeRenderer<EmphasisInline>
{
    protected override void Write( SnapshotMarkdownRenderer renderer,EmphasisInline inline )
    {
        InlineDraft? inlineDraft = null;

        switch( inline.DelimiterChar )
        {
            case '*':
            case '_':
                // Two delimiters give bold, and any other count gives italic: "**x**" is bold,
                // while "*x*" and "___x___" are italic.
                inlineDraft = inline.DelimiterCount switch
                {
                    2 => new BoldInlineDraft(),
                    _ => new ItalicInlineDraft(),
                };
                break;

            case '~':
                // "~~x~~" becomes a span with strikethrough decoration, and a single "~" becomes
                // subscript.
                inlineDraft = inline.DelimiterCount == 2
                    ? new SpanInlineDraft(
                        new InlineFormatting { TextDecorations = TextDecorationFlags.Strikethrough },
                        formatting: new TextElementFormatting()
                    )
                    : new SubscriptInlineDraft();
                break;

            case '=':
                // Highlighting is expressed as a background colour. The fixed ARGB value is used
                // only if the brush lookup yields null.
                inlineDraft = new SpanInlineDraft(
                    new InlineFormatting(),
                    formatting: new TextElementFormatting { BackgroundArgb = Brushes.LightGoldenrodYellow?.Color.ToUInt32() ?? 0xFFFAFAD2 }
                );
                break;

            case '+':
                inlineDraft = new UnderlineInlineDraft();
                break;

            case '^':
                inlineDraft = new SuperscriptInlineDraft();
                break;
        }

        // Stays null for a delimiter character not listed above; that branch writes the children
        // without a wrapper.
        if( inlineDraft is not null )
        {
            // Pushing the frame before WriteChildren and popping it afterwards makes the children
            // be written while the draft's frame is current.
            renderer.PushFrame( new InlineFrame( inlineDraft ) );
            renderer.WriteChildren( inline );
            renderer.PopFrame();
        }
        else
        {
            renderer.WriteChildren( inline );
        }
    }
}
