using Avalonia.Controls.Primitives;

namespace Avalonia.Controls.Documents.Primitives;

/// <summary>
/// The flyout an editor shows over a selection (a mini toolbar), its content set by the editor.
/// </summary>
public class EditorSelectionFlyout : PopupFlyoutBase
{
    public static readonly StyledProperty<object?> ContentProperty =
        AvaloniaProperty.Register<EditorSelectionFlyout, object?>(nameof(Content));

    [Avalonia.Metadata.Content]
    public object? Content
    {
        get => GetValue(ContentProperty);
        set => SetValue(ContentProperty, value);
    }

    public new Popup Popup => base.Popup;

    protected override Control CreatePresenter() => new ContentControl { Content = Content };
}
