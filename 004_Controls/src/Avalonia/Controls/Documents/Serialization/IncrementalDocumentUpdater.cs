using Markdig.Syntax;

namespace Avalonia.Controls.Documents.Serialization;

/// <summary>
/// The top-level blocks that changed between two parses: OldCount blocks of the old document from
/// NewStart on are replaced by NewCount blocks of the new one.
/// </summary>
internal readonly record struct BlockDelta
{
    public int NewStart { get; init; }
    public int OldCount { get; init; }
    public int NewCount { get; init; }

    public bool IsUnchanged => OldCount == 0 && NewCount == 0;
}

internal static class IncrementalDocumentUpdater
{
    /// <summary>
    /// Keeps the common prefix of top-level blocks that have the same type and the same source span in
    /// both parses; everything after it is reported as replaced. Without an old document every new
    /// block is new.
    /// </summary>
    public static BlockDelta TryUpdate( MarkdownDocument? oldDocument,MarkdownDocument newDocument )
    {
        var oldCount = oldDocument?.Count ?? 0;
        var prefix = 0;

        while( prefix < oldCount && prefix < newDocument.Count
            && oldDocument![prefix].GetType() == newDocument[prefix].GetType()
            && oldDocument[prefix].Span == newDocument[prefix].Span )
        {
            prefix++;
        }

        return new BlockDelta
        {
            NewStart = prefix,
            OldCount = oldCount - prefix,
            NewCount = newDocument.Count - prefix,
        };
    }
}
