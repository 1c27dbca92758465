/*
 * Interprets raw inline HTML tags. The tag text is trimmed, and any break tag becomes a hard line
 * break. Otherwise the tag name is extracted, and the opening or closing processing is chosen by a
 * leading "</". Tags shorter than three characters, or with an empty name, produce nothing.
 */
using System.Runtime.InteropServices.Marshalling;

using Avalonia.Controls.Documents.Serialization.Authoring;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;

using Markdig.Syntax.Inlines;

internal sealed partial class HtmlInlineRenderer : NodeRenderer<HtmlInline>
{
    protected override void Write( SnapshotMarkdownRenderer renderer,HtmlInline inline )
    {
        var span = inline.Tag.AsSpan().Trim();
        // Anything shorter than "<b>" cannot hold a tag name and is ignored.
        if( span.Length < 3 )
            return;

        // Checked before name extraction, so "<br>", "<BR/>" and "<br >" all end here.
        if( TryHandleBreakTag( renderer,span ) )
            return;

        // "</em>" is a closing tag because its second character is '/'.
        var isClosingTag = span.Length > 2 && span[1] == '/';
        var tagName = ExtractTagName( span,isClosingTag );
        if( tagName.IsEmpty )
            return;

        if( isClosingTag )
            ProcessClosingTag( renderer,tagName );
        else
            ProcessOpeningTag( renderer,tagName );
    }

    /// <summary>
    /// Matches "br" in either case at positions 1–2, followed by '&gt;', '/' or a space. "&lt;br"
    /// alone is too short, and "&lt;brx&gt;" fails at position 3.
    /// </summary>
    private static bool TryHandleBreakTag( SnapshotMarkdownRenderer renderer,ReadOnlySpan<char> span )
    {
        if( span.Length < 4 )
            return false;

        if( span[1] != 'b' && span[1] != 'B' )
            return false;

        if( span[2] != 'r' && span[2] != 'R' )
            return false;

        if( span[3] != '>' && span[3] != '/' && span[3] != ' ' )
            return false;

        renderer.AddInline( new LineBreakInlineDraft( hard: true ) );

        return true;
    }

    private static ReadOnlySpan<char> ExtractTagName( ReadOnlySpan<char> closingTagSpan,bool isClosingTag )
    {
        // Skips "<" for opening tags and "</" for closing ones.
        var start = isClosingTag ? 2 : 1;

        if( start >= closingTagSpan.Length )
            return default;

        var end = start;
        // The name ends at '>', a space, '/', or the end of the text: "<span class=x>" gives
        // "span", and "</em>" gives "em".
        while( end < closingTagSpan.Length )
        {
            var c = closingTagSpan[end];
            if( c == '>' || c == ' ' || c == '/' )
                break;
            end++;
        }

        return closingTagSpan.Slice( start,end - start );
    }
}
