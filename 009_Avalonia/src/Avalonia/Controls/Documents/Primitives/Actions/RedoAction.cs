/*
 * Redo action. It is enabled when the host is editable and the document's undo manager reports
 * something to redo, and running it calls the host's Redo. A missing document or undo manager
 * counts as nothing to redo.
 */
using System.Linq;
using Avalonia.Input;
using Avalonia.Input.Platform;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Redoes the last undone action.
/// </summary>
public sealed class RedoAction : EditorAction
{
    public override string Id => "Edit.Redo";
    public override string DisplayName => "Redo";
    /// <summary>
    /// Uses the first Redo gesture in the hotkey configuration, or null when none is listed.
    /// </summary>
    public override KeyGesture? Gesture => EditorHotkeys.GetConfiguration(null).Redo.FirstOrDefault();

    public override bool CanExecute(ITextEditorHost host)
        => !host.IsReadOnly && (host.TextDocument?.UndoManager?.CanRedo ?? false);

    public override void Execute(ITextEditorHost host)
    {
        host.Redo();
    }
}
