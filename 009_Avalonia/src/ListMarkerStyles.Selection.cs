using System.Collections.Generic;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives;
using Avalonia.Controls.Documents.Primitives.Actions;
using Avalonia.Controls.Documents.TextModel;

internal static partial class ListMarkerStyles
{
    /// <summary>
    /// The lists that hold the selected paragraphs, each once, in document order.
    /// </summary>
    internal static List[] GetSelectedLists(ITextEditorHost host)
    {
        var lists = new List<List>();
        foreach (RichTextElement paragraph in EditorActions.GetSelectedElements(host, TextDocumentNodeKind.Paragraph))
        {
            if (paragraph.Node is { } node
                && TextDocument.FindAncestorOfKind(node, TextDocumentNodeKind.List)?.Element is List list
                && !lists.Contains(list))
            {
                lists.Add(list);
            }
        }

        return lists.ToArray();
    }
}
