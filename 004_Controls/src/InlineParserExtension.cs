/*
 * A Markdig extension that inserts SymbolInlineParser at the front of the inline parser list, so
 * it sees each character before the other parsers. It does nothing at renderer setup.
 */
using System.Runtime.CompilerServices;

using Avalonia.Controls.Documents.Serialization.Markdown;

using Markdig;
using Markdig.Parsers;
using Markdig.Renderers;

internal class InlineParserExtension : IMarkdownExtension
{
    public void Setup( MarkdownPipelineBuilder pipeline )
    {
        // The Contains check keeps a second instance out if Setup runs again on the same builder.
        if( !pipeline.InlineParsers.Contains<SymbolInlineParser>() )
        {
            pipeline.InlineParsers.Insert( 0,new SymbolInlineParser() );
        }
    }

    public void Setup( MarkdownPipeline pipeline,IMarkdownRenderer renderer )
    {
    }
}
