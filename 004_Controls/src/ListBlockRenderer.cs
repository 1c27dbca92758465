/*
 * Renders a Markdown list as a snapshot list with decimal or disc markers and a start number. Each
 * item is added as either a task-list item carrying its checked state or a plain item. Each item's
 * blocks are written after it is added, and the list is closed at the end.
 */
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;

using Markdig.Extensions.TaskLists;
using Markdig.Syntax;

internal sealed class ListBlockRenderer : NodeRenderer<ListBlock>
{
    protected override void Write( SnapshotMarkdownRenderer renderer,ListBlock list )
    {
        var style = list.IsOrdered
            ? TextMarkerStyle.Decimal
            : TextMarkerStyle.Disc;
        var startIndex = 1;

        // A custom start is parsed only for ordered lists that differ from the default: a list
        // beginning "3." gives startIndex 3.
        if( list.IsOrdered && list.OrderedStart is not null && list.DefaultOrderedStart != list.OrderedStart )
        {
            startIndex = int.Parse( list.OrderedStart,System.Globalization.NumberFormatInfo.InvariantInfo );
        }

        renderer.SnapshotBuilder.StartList( style,startIndex );

        foreach( var childBlock in list )
        {
            // Every child of a ListBlock is treated as a ListItemBlock; any other block type makes
            // this cast throw.
            var listItemBlock = ( ListItemBlock ) childBlock;
            var taskList = TryGetTaskList( listItemBlock );
            if( taskList is not null )
            {
                // The checked flag becomes custom data, and TaskListItemKindHandler reads it back.
                renderer.SnapshotBuilder.AddListItem( MarkdownNodeKinds.TaskListItem );
                renderer.SnapshotBuilder.SetContainerCustomData( taskList.Checked );
            }
            else
            {
                renderer.SnapshotBuilder.AddListItem();
            }

            renderer.WriteChildren( listItemBlock );
        }

        renderer.SnapshotBuilder.EndList();
    }

    /// <summary>
    /// An item counts as a task only when its first block is a paragraph whose first inline is a
    /// TaskList, as in "- [x] done".
    /// </summary>
    private static TaskList? TryGetTaskList( ListItemBlock item )
    {
        if( item.Count > 0 && item[0] is ParagraphBlock { Inline.FirstChild: TaskList taskList } )
            return taskList;

        return null;
    }
}
