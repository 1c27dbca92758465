/*
 * Selects the whole document through the host's selection. It is enabled when both a selection and
 * a document exist, and its shortcut is the first SelectAll gesture in the configuration.
 */
using System.Linq;
using Avalonia.Input;
using Avalonia.Input.Platform;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Selects the entire document.
/// </summary>
public sealed class SelectAllAction : EditorAction
{
    public override string Id => "Edit.SelectAll";
    public override string DisplayName => "Select All";
    public override KeyGesture? Gesture => EditorHotkeys.GetConfiguration(null).SelectAll.FirstOrDefault();

    public override bool CanExecute(ITextEditorHost host)
        => host.Selection is not null && host.TextDocument is not null;

    public override void Execute(ITextEditorHost host)
    {
        // Execute does not check CanExecute again, so the null-conditional makes a call without a
        // selection do nothing.
        host.Selection?.SelectAll();
    }
}
