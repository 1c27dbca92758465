/*
 * Kind handlers that turn snapshot nodes of Markdown-specific kinds into rich text elements and
 * document nodes. Each handler creates an element, wraps that element in a document node, and adds
 * style classes in ApplyFormatting after the base formatting. Custom data from the snapshot picks
 * extra classes: an int gives a heading level, and true marks a task as checked.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Handlers;
using Avalonia.Controls.Shapes;
using Markdig.Extensions.TaskLists;
using Markdig.Renderers;

/// <summary>
/// Every element gets the "header" class. An int in the custom data also adds "hN", so level 3
/// gives "h3"; null or non-int data adds no level class.
/// </summary>
internal sealed class ParagraphKindHandler : BlockNodeKindHandler
{
    public override RichTextElement CreateElement( TextDocumentNodeKind kind ) => new Paragraph();
    public override DocumentNode CreateDocumentNode( RichTextElement element ) => new ParagraphNode( ( Paragraph ) element );

    public override void ApplyFormatting( RichTextElement element,SnapshotNode? snapshot )
    {
        base.ApplyFormatting( element,snapshot );

        element.Classes.Add( "header" );

        // The check is on the boxed custom data, so a level stored as any other numeric type is
        // ignored.
        if( snapshot?.CustomData is int headerLevel )
            element.Classes.Add( $"h{headerLevel}" );
    }
}

internal sealed class QuoteBlockKindHandler : BlockNodeKindHandler
{
    public override RichTextElement CreateElement( TextDocumentNodeKind kind ) => new Section();
    public override DocumentNode CreateDocumentNode( RichTextElement element ) => new AlertBlockDocumentNode( ( Section ) element );

    public override void ApplyFormatting( RichTextElement element,SnapshotNode? snapshot )
    {
        base.ApplyFormatting( element,snapshot );

        element.Classes.Add( "quoteBlock" );
    }
}

internal sealed class TaskListItemKindHandler : BlockNodeKindHandler
{
    public override RichTextElement CreateElement( TextDocumentNodeKind kind ) => new MarkdownTaskListItem();
    /// <summary>
    /// Returns null instead of throwing when the element is not a MarkdownTaskListItem.
    /// </summary>
    public override DocumentNode? CreateDocumentNode( RichTextElement element ) => element is MarkdownTaskListItem item ? new TaskListItemNode( item ) : null;

    public override void ApplyFormatting( RichTextElement element,SnapshotNode? snapshot )
    {
        base.ApplyFormatting( element,snapshot );

        if( element is MarkdownTaskListItem listItem )
        {
            // Only a boxed true counts as checked. A null snapshot, null data or any other value
            // gives unchecked, and exactly one of "checked" or "unchecked" is added.
            listItem.IsChecked = snapshot?.CustomData is true;

            listItem.Classes.Add( "taskListItem" );
            listItem.Classes.Add( listItem.IsChecked ? "checked" : "unchecked" );
        }
    }
}

internal sealed class ThematicBreakKindHandler : BlockNodeKindHandler
{
    /// <summary>
    /// The element is a BlockUIContainer, so the rule is drawn by a control child rather than by
    /// text.
    /// </summary>
    public override RichTextElement CreateElement( TextDocumentNodeKind kind ) => new BlockUIContainer();
    public override DocumentNode CreateDocumentNode( RichTextElement element ) => new BlockUIContainerNode( ( BlockUIContainer ) element );

    public override void ApplyFormatting( RichTextElement element,SnapshotNode? snapshot )
    {
        base.ApplyFormatting( element,snapshot );

        element.Classes.Add( "thematicBreak" );

        // Only add rectangle if there won't be a child rectangle (in case element was edited to include a child)
        if( element is BlockUIContainer container && container.Child == null )
        {
            container.Child = new Rectangle();
        }
    }
}
