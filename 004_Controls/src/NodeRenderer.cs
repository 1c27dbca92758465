/*
 * The base class for every node renderer here. It binds Markdig's object renderer to
 * SnapshotMarkdownRenderer, so each Write override receives that renderer already typed.
 */
using Avalonia.Controls.Documents.Serialization.Snapshot;

using Markdig.Renderers;
using Markdig.Syntax;

internal abstract class NodeRenderer<TObject> : Markdig.Renderers.MarkdownObjectRenderer<SnapshotMarkdownRenderer,TObject>
    where TObject : MarkdownObject
{
}
