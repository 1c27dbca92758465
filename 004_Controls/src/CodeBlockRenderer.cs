using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;

using Markdig.Parsers;
using Markdig.Syntax;

internal sealed class CodeBlockRenderer : NodeRenderer<CodeBlock>
{
    protected override void Write( SnapshotMarkdownRenderer renderer,CodeBlock block )
    {
        string? language = null;
        // Only fenced blocks carry an info string; indented code blocks keep a null language.
        if( block is FencedCodeBlock fencedCodeBlock )
        {
            if( block.Parser is FencedCodeBlockParser parser )
                language = GetCustomFenceLanguage( fencedCodeBlock,parser );
        }

        // The paragraph has to exist before its custom data can be set.
        renderer.SnapshotBuilder.AddParagraph( MarkdownNodeKinds.CodeBlock );
        renderer.SnapshotBuilder.SetParagraphCustomData( language );

        // Drop to AddText, since we're not interested in formatting.
        Write( renderer.SnapshotBuilder,block );
    }

    private static void Write( DocumentSnapshotBuilder builder,LeafBlock leafBlock )
    {
        // Should never happen, but let's be defensive
        if( leafBlock.Lines.Lines is null )
            return;

        var lines = leafBlock.Lines;
        if( lines.Count == 0 )
            return;

        var slices = lines.Lines;
        // Skips leading empty lines, whose Start is greater than End.
        var startIndex = 0;
        while( startIndex < lines.Count - 1 && slices![startIndex].Slice.Start > slices[startIndex].Slice.End )
            startIndex++;
        ref var first = ref slices![startIndex].Slice;

        // Bail early if there's nothing to render
        if( first.Text is null || first.Start > first.End )
            return;

        // Markdig preserves whitespace, but trims the end, so we know the last
        // non-empty line is the end of the text.
        var endIndex = startIndex;
        // Walks back from the last line to skip trailing empty lines, whose Start is greater than
        // End.
        for( var i = lines.Count - 1; i > startIndex; i-- )
        {
            ref var line = ref slices[i].Slice;
            if( line.Start <= line.End )
            {
                endIndex = i;
                break;
            }
        }

        // Append the block line by line
        for( var i = startIndex; i <= endIndex; i++ )
        {
            if( i > startIndex )
                builder.AddText( "\n".AsMemory() );
            ref var line = ref slices[i].Slice;
            if( line.Start <= line.End )
                builder.AddText( line.Text.AsMemory( line.Start,line.End - line.Start + 1 ) );
        }
    }

    private static string? GetCustomFenceLanguage( IFencedBlock fenced,FencedCodeBlockParser parser )
    {
        // Strips the parser's info prefix out of the info string; a blank result gives a null
        // language.
        var language = fenced.Info?.Replace( parser.InfoPrefix ?? string.Empty,string.Empty );
        return !string.IsNullOrWhiteSpace( language ) ? language.Trim() : null;
    }
}
