using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Serialization;
using Avalonia.Controls.Documents.Serialization.Snapshot;

namespace Avalonia.Controls;

public sealed partial class MarkdownStreamingSession
{
    /// <summary>
    /// Replaces the document blocks the delta names, OldCount of them from NewStart on, with the
    /// blocks of the slice snapshot.
    /// </summary>
    private void ApplySlice(BlockDelta delta, DocumentSnapshot slice)
    {
        var blocks = _document.Blocks;
        var start = Math.Min(delta.NewStart, blocks.Count);
        var removeCount = Math.Min(delta.OldCount, blocks.Count - start);
        for (var i = 0; i < removeCount; i++)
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
}
