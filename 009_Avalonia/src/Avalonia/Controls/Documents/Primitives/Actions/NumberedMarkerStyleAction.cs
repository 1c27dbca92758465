/*
 * Reads and sets the marker style of the numbered lists in the selection, where numbered means a
 * style from LowerRoman through Decimal. Each member asks ListMarkerStyles.GetSelectedLists for
 * the lists again. Each member also skips lists whose style falls outside that range, so other
 * lists are never read or changed. Changes go through SetValue, grouped in one undo unit when the
 * host offers one.
 */
using System;
using System.Collections.Generic;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Changes the numbered list marker style of the current list.
/// </summary>
public sealed class NumberedMarkerStyleAction : EditorAction,
    IBlockPropertyAction<TextMarkerStyle>
{
    public override string Id => "List.NumberedMarkerStyle";
    public override string DisplayName => "Numbered List Style";

    /// <summary>
    /// Needs only an editable host, not a document check, and returns true at the first numbered
    /// list it finds.
    /// </summary>
    public override bool CanExecute(ITextEditorHost host)
    {
        if (host.IsReadOnly)
            return false;

        // Check if there's a numbered list at the cursor
        var lists = ListMarkerStyles.GetSelectedLists(host);
        foreach (var list in lists)
        {
            if (ListMarkerStyles.IsListMarkerStyle(list.MarkerStyle))
                return true; // Numbered list
        }
        return false;
    }

    public override void Execute(ITextEditorHost host)
    {
    }

    public override object? GetState(ITextEditorHost host) => GetValue(host);

    /// <summary>
    /// Offers five choices, ending with Decimal, which is also the value GetValue falls back to.
    /// </summary>
    public IEnumerable<TextMarkerStyle> GetAvailableValues()
        => new[] { TextMarkerStyle.LowerRoman, TextMarkerStyle.UpperRoman, TextMarkerStyle.LowerLatin, TextMarkerStyle.UpperLatin, TextMarkerStyle.Decimal };

    /// <summary>
    /// Returns the style of the first numbered list in the order GetSelectedLists gives. When no
    /// numbered list is selected, it returns Decimal.
    /// </summary>
    public TextMarkerStyle GetValue(ITextEditorHost host)
    {
        var lists = ListMarkerStyles.GetSelectedLists(host);
        foreach (var list in lists)
        {
            if (ListMarkerStyles.IsListMarkerStyle(list.MarkerStyle))
                return list.MarkerStyle;
        }
        return TextMarkerStyle.Decimal;
    }

    public void SetValue(ITextEditorHost host, TextMarkerStyle value)
    {
        var lists = ListMarkerStyles.GetSelectedLists(host);
        if (lists.Length == 0)
            return;

        // All matching lists change inside one undo unit when the host has an undo manager. The
        // unit is disposed in finally, even if a setter throws.
        var undoScope = (host as RichTextEditor)?.UndoManager?.BeginUndoUnit(
            "Change Numbered List Style");
        try
        {
            foreach (var list in lists)
            {
                // Other lists in a mixed selection keep their style. Example: with a Decimal list
                // and a list outside the numbered range selected, choosing UpperRoman changes only
                // the Decimal list.
                if (ListMarkerStyles.IsListMarkerStyle(list.MarkerStyle))
                {
                    list.MarkerStyle = value;
                }
            }
        }
        finally
        {
            undoScope?.Dispose();
        }
    }

    /// <summary>
    /// Returns true only when at least one numbered list is selected and every numbered list shares
    /// one style. Lists outside the range are skipped, so a LowerLatin list next to a non-numbered
    /// list still counts as consistent.
    /// </summary>
    public bool HasConsistentValue(ITextEditorHost host)
    {
        var lists = ListMarkerStyles.GetSelectedLists(host);
        TextMarkerStyle? value = null;
        foreach (var list in lists)
        {
            if (!ListMarkerStyles.IsListMarkerStyle(list.MarkerStyle))
                continue;

            if (value == null)
                value = list.MarkerStyle;
            else if (list.MarkerStyle != value)
                return false;
        }
        // A null value here means no numbered list was seen, and that case is reported as
        // inconsistent.
        return value != null;
    }

    void IPropertyAction.ClearValue(ITextEditorHost host) { }
}
