/*
 * Toggles a list on the selected paragraphs. The action counts as checked only when every selected
 * paragraph sits inside a list whose numbered-or-not kind matches this instance's marker style.
 * Execute opens an undo unit named after the change it will make, then removes or adds the list,
 * and it disposes the unit in finally even when the edit throws. GetState passes the checked flag
 * on to bindings.
 */
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.Undo;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Toggles a bullet or numbered list on the selected paragraph(s).
/// If selection is already in a list of this type, removes the list; otherwise creates one.
/// </summary>
public sealed partial class ListToggleAction : EditorAction, IToggleAction
{
    private readonly TextMarkerStyle _defaultMarkerStyle;
    private readonly bool _defaultIsNumbered;
    private readonly string _id;
    private readonly string _displayName;

    public ListToggleAction(TextMarkerStyle defaultMarkerStyle, string id, string displayName)
    {
        _defaultMarkerStyle = defaultMarkerStyle;
        // Caches whether the given style is a numbered one, meaning in the range LowerRoman
        // through Decimal. IsChecked compares each enclosing list against this flag, so of two
        // actions with different flags, at most one reports checked for the same list.
        _defaultIsNumbered = ListMarkerStyles.IsListMarkerStyle(defaultMarkerStyle);
        _id = id;
        _displayName = displayName;
    }

    public override string Id => _id;
    public override string DisplayName => _displayName;

    public override bool CanExecute(ITextEditorHost host) => EditorActions.CanModifySelection(host);

    public override void Execute(ITextEditorHost host)
    {
        var document = host.TextDocument;
        if (document is null)
            return;

        if (!EditorActions.HasSelection(host))
            return;

        // IsChecked runs before the edit so it can choose the undo label. When the host is not a
        // RichTextEditor, or has no undo manager, the edit runs with no undo unit.
        var undoScope = (host as RichTextEditor)?.UndoManager?.BeginUndoUnit(
            IsChecked(host) ? "Remove List" : "Create List");
        try
        {
            if (IsChecked(host))
            {
                RemoveList(host, document);
            }
            else
            {
                AddList(host, document);
            }
        }
        finally
        {
            undoScope?.Dispose();
        }
    }

    public bool IsChecked(ITextEditorHost host)
    {
        if (host.TextDocument is null)
            return false;

        // An empty paragraph selection returns false, so Execute then takes the add branch.
        var selectedParagraphs = EditorActions.GetSelectedElements(host, TextDocumentNodeKind.Paragraph);
        if (selectedParagraphs.Length == 0)
            return false;

        // One paragraph without a node, outside any list, or inside a list of the other kind is
        // enough to make the whole result false.
        foreach (var item in selectedParagraphs)
        {
            if (item.Node is null)
                return false;

            var list = TextDocument.FindAncestorOfKind(item.Node, TextDocumentNodeKind.List)?.Element as List;
            if (list is null)
                return false; // Not in a list

            // Example: an action built with a style outside LowerRoman..Decimal has
            // _defaultIsNumbered set to false. A paragraph inside a Decimal list gives true here,
            // so the mismatch returns false.
            if (ListMarkerStyles.IsListMarkerStyle(list.MarkerStyle) != _defaultIsNumbered)
                return false; // Different list type
        }

        return true;
    }

    public override object? GetState(ITextEditorHost host) => IsChecked(host);
}
