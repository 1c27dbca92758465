using Avalonia.Controls.Documents;

/// <summary>
/// Lays out a quote or alert section; its look comes from the "quoteBlock" and "alertBlock" style classes.
/// </summary>
internal sealed class AlertBlockDocumentNode : SectionNode
{
    public AlertBlockDocumentNode( Section section )
        : base( section )
    {
    }
}
