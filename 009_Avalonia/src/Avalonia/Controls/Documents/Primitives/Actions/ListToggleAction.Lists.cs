using Avalonia.Controls.Documents.TextModel;

namespace Avalonia.Controls.Documents.Primitives.Actions;

public sealed partial class ListToggleAction
{
    /// <summary>
    /// Puts the selected paragraphs into lists of this action's kind: paragraphs already in a
    /// list switch that list's marker style; neighbouring paragraphs share one new list.
    /// </summary>
    private void AddList(ITextEditorHost host, TextDocument document)
    {
        using (document.BeginChange())
        {
            List? current = null;
            foreach (RichTextElement element in EditorActions.GetSelectedElements(host, TextDocumentNodeKind.Paragraph))
            {
                if (element is not Paragraph paragraph || paragraph.Node is not { } node)
                {
                    continue;
                }

                if (TextDocument.FindAncestorOfKind(node, TextDocumentNodeKind.List)?.Element is List existing)
                {
                    existing.MarkerStyle = _defaultMarkerStyle;
                    current = null;
                    continue;
                }

                if (GetBlocks(node.Parent?.Element) is not { } blocks)
                {
                    continue;
                }

                int index = blocks.IndexOf(paragraph);
                if (current == null || blocks.IndexOf(current) != index - 1)
                {
                    current = new List { MarkerStyle = _defaultMarkerStyle };
                    blocks.Insert(index, current);
                }

                blocks.Remove(paragraph);
                var item = new ListItem();
                item.Blocks.Add(paragraph);
                current.ListItems.Add(item);
            }
        }
    }

    /// <summary>
    /// Takes the selected paragraphs out of their list items.
    /// </summary>
    private void RemoveList(ITextEditorHost host, TextDocument document)
    {
        using (document.BeginChange())
        {
            var paragraphs = EditorActions.GetSelectedElements(host, TextDocumentNodeKind.Paragraph);
            for (int i = paragraphs.Length - 1; i >= 0; i--)
            {
                if (paragraphs[i].Node is { } node && TextDocument.FindAncestorOfKind(node, TextDocumentNodeKind.ListItem) is { } item)
                {
                    document.ExtractListItem(item);
                }
            }
        }
    }

    private static BlockCollection? GetBlocks(AvaloniaObject? parent) => parent switch
    {
        FlowDocument flowDocument => flowDocument.Blocks,
        Section section => section.Blocks,
        ListItem listItem => listItem.Blocks,
        TableCell cell => cell.Blocks,
        _ => null,
    };
}
