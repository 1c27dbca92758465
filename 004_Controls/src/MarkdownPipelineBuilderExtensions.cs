using Markdig;

/// <summary>
/// Pipeline set-up shared by the serializer and the Markdown control.
/// </summary>
internal static class MarkdownPipelineBuilderExtensions
{
    /// <summary>
    /// Adds the extensions whose nodes have a snapshot renderer: alert blocks, footnotes, task lists,
    /// the extra emphasis delimiters and the symbol inline parser.
    /// </summary>
    public static MarkdownPipelineBuilder UseSupportedExtensions( this MarkdownPipelineBuilder pipeline )
    {
        pipeline.Extensions.AddIfNotAlready<InlineParserExtension>();

        return pipeline
            .UseAlertBlocks()
            .UseFootnotes()
            .UseTaskLists()
            .UseEmphasisExtras();
    }
}
