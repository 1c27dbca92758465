/*
 * Pastes rich clipboard content through ExecuteAsync, because the synchronous Execute is empty. It
 * reaches the clipboard through the TopLevel that contains the host, reads a snapshot in the
 * default formats, and inserts it at the selection. When the document, selection, visual,
 * clipboard or snapshot is missing, the method returns without changing anything.
 */
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Controls.Documents.Primitives.Components;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Controls.Documents;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Pastes rich-text clipboard content at the caret.
/// </summary>
public sealed class PasteAction : EditorAction
{
    public override string Id => "Edit.Paste";
    public override string DisplayName => "Paste";
    /// <summary>
    /// Uses the first Paste gesture in the hotkey configuration, or null when that list is empty.
    /// </summary>
    public override KeyGesture? Gesture => EditorHotkeys.GetConfiguration(null).Paste.FirstOrDefault();

    public override bool CanExecute(ITextEditorHost host)
        => host.TextDocument is not null
           && !host.IsReadOnly
           && host.Selection is not null;

    public override void Execute(ITextEditorHost host)
    {
    }

    public override async Task ExecuteAsync(ITextEditorHost host)
    {
        if (host.TextDocument is null)
            return;

        var selection = host.Selection;
        if (selection is null)
            return;

        // The host must also be a Visual, because the clipboard is reached through its TopLevel.
        // CanExecute does not check this.
        if (host is not Visual visual)
            return;

        var clipboard = TopLevel.GetTopLevel(visual)?.Clipboard;
        if (clipboard is null)
            return;

        var snapshot = await ClipboardOperations.TryGetSnapshotAsync(
            clipboard,
            SnapshotFormats.Default);
        if (snapshot is null)
            return;

        var document = host.TextDocument;
        // Both scopes are declared with using var, so they stay open until the method returns.
        // They are disposed in reverse order: the change scope ends before the selection context.
        using var _ = document.BeginSelectionContext(selection);
        using var __ = document.BeginChange();
        selection.InsertSnapshot(snapshot);
    }
}
