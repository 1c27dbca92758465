using Avalonia.Controls.Documents.Serialization.Snapshot;

using Markdig.Syntax;

/// <summary>
/// No Write override is present, so this renderer writes nothing itself for HTML blocks.
/// </summary>
internal sealed class HtmlBlockRenderer : NodeRenderer<HtmlBlock>
{
}
