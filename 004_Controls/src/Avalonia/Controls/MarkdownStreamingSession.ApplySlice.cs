using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Serialization;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Markdig.Syntax;

namespace Avalonia.Controls;

public sealed partial class MarkdownStreamingSession
{
    /// <summary>
    /// Replaces the document blocks that the delta's Markdown blocks rendered with the blocks of the
    /// slice snapshot. Every delta replaces the Markdown blocks from NewStart to the end, so the
    /// document blocks go from the first one after those the kept blocks rendered.
    /// </summary>
    private void ApplySlice(BlockDelta delta, DocumentSnapshot slice)
    {
        var blocks = _document.Blocks;
        var start = Math.Min(RenderedBlockCount(_previousAst!, delta.NewStart), blocks.Count);
        while (blocks.Count > start)
            blocks.RemoveAt(start);

        // Each block leaves the slice's document before it joins this one.
        var sliceBlocks = FlowDocument.FromSnapshot(slice).Blocks;
        var index = start;
        while (sliceBlocks.Count > 0)
        {
            var block = sliceBlocks[0];
            sliceBlocks.RemoveAt(0);
            blocks.Insert(index++, block);
        }
    }

    /// <summary>
    /// The number of document blocks the first count top-level blocks render: thematic breaks, HTML
    /// blocks and link reference definitions render none, every other block one.
    /// </summary>
    internal static int RenderedBlockCount(MarkdownDocument document, int count) =>
        document.Take(count).Count(block => block is not (ThematicBreakBlock or HtmlBlock or LinkReferenceDefinitionGroup));
}
