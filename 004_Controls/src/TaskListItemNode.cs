using Avalonia.Controls.Documents;

/// <summary>
/// Lays out a task list item as a list item with its marker; the checked state reaches styles
/// through the item's "checked" and "unchecked" classes.
/// </summary>
internal sealed class TaskListItemNode : ListMarkerNode
{
    public TaskListItemNode( MarkdownTaskListItem item )
        : base( item )
    {
    }
}
