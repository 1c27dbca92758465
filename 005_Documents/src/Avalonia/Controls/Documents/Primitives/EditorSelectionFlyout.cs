using Avalonia.Controls.Primitives;

namespace Avalonia.Controls.Documents.Primitives;

/// <summary>
/// The flyout an editor shows over a selection (a mini toolbar).
/// </summary>
public class EditorSelectionFlyout : PopupFlyoutBase
{
    public new Popup Popup => base.Popup;

    protected override Control CreatePresenter() => new ContentControl();
}
