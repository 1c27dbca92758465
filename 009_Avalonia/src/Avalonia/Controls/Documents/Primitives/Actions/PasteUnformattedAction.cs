/*
 * Pastes the clipboard as plain text through ExecuteAsync, because the synchronous Execute is
 * empty. It finds the clipboard through the host's TopLevel, reads only a plain-text snapshot, and
 * inserts it at the selection. Any missing piece ends the call without an edit.
 */
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Controls.Documents.Primitives.Components;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Controls.Documents;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Pastes clipboard content without applying any rich-text formatting.
/// </summary>
public sealed class PasteUnformattedAction : EditorAction
{
    public override string Id => "Edit.PasteUnformatted";
    public override string DisplayName => "Paste Without Formatting";
    public override KeyGesture? Gesture
    {
        get
        {
            var cfg = EditorHotkeys.GetConfiguration(null);
            // The gesture combines V with both the command and the selection modifiers. For
            // example, a configuration with Ctrl as the command modifier and Shift as the
            // selection modifier gives Ctrl+Shift+V.
            return new KeyGesture(Key.V, cfg.CommandModifiers | cfg.SelectionModifiers);
        }
    }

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

        // The host must be a Visual so that its TopLevel, and through it the clipboard, can be
        // found. CanExecute does not test this.
        if (host is not Visual visual)
            return;

        var clipboard = TopLevel.GetTopLevel(visual)?.Clipboard;
        if (clipboard is null)
            return;

        // Only a plain-text snapshot is requested, so no clipboard formatting arrives with it. How
        // the text is styled once inserted depends on InsertSnapshot.
        var snapshot = await ClipboardOperations.TryGetPlainTextSnapshotAsync(clipboard);
        if (snapshot is null)
            return;

        var document = host.TextDocument;
        // The using var scopes last until the method returns and are disposed in reverse order, so
        // the change ends inside the selection context.
        using var _ = document.BeginSelectionContext(selection);
        using var __ = document.BeginChange();
        selection.InsertSnapshot(snapshot);
    }
}
