/*
 * Reads a whole stream as text, parses it with a Markdig pipeline and renders the syntax tree
 * through SnapshotMarkdownRenderer into a DocumentSnapshot. The pipeline is built on the first
 * call and reused afterwards. The work runs synchronously, and the result is returned as an
 * already-completed task. Writing Markdown is refused.
 */
using Avalonia.Controls.Documents.Serialization.Snapshot;

using Markdig;
using Markdig.Renderers;

namespace Avalonia.Controls.Documents.Serialization.Markdown;

public sealed class MarkdownSerializer : IDocumentSerializer
{
    public string FormatName => "Markdown";
    public string FileExtension => ".md";
    public string MimeType => "text/markdown";

    public CodeHighlighter? CodeHighlighter { get; set; }

    /// <summary>
    /// Null until the first DeserializeAsync call, then shared by every later call on this
    /// instance.
    /// </summary>
    private MarkdownPipeline? _pipeline;

    public Task<DocumentSnapshot> DeserializeAsync( Stream stream,CancellationToken cancellationToken = default )
    {
        ArgumentNullException.ThrowIfNull( stream );
        if( !stream.CanRead )
            throw new ArgumentException( "Stream must be readable.",nameof( stream ) );

        // leaveOpen keeps the caller's stream usable after the reader is disposed, so the caller
        // still owns it.
        using var reader = new StreamReader( stream,leaveOpen: true );
        var markdown = reader.ReadToEnd();

        _pipeline ??= new MarkdownPipelineBuilder().UseSupportedExtensions().Build();
        var document = Markdig.Markdown.Parse( markdown,_pipeline );

        var renderer = new SnapshotMarkdownRenderer();
        // Lets each pipeline extension register its renderers on this renderer before Render walks
        // the parsed document.
        _pipeline.Setup( renderer );

        renderer.Render( document );

        return Task.FromResult( renderer.Build() );
    }

    /// <summary>
    /// Every call throws, so this format can be read but not written.
    /// </summary>
    public Task SerializeAsync( DocumentSnapshot snapshot,Stream stream,CancellationToken cancellationToken = default ) => throw new NotSupportedException( "Markdown writing is not supported." );

    /// <summary>
    /// Accepts any stream without inspecting it, because any text parses as Markdown.
    /// </summary>
    public bool CanDeserialize( Stream stream ) => true;
}
