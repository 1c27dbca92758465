/*
 * Puts the dock host inside a window control and copies the host's title-bar and close settings
 * onto the control's caption buttons, both at layout updates and whenever the host's close ability
 * changes.
 */
namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

internal class WindowControlFloatingWindowHandler : FloatingWindowControlHandlerBase
{
    public WindowControlFloatingWindowHandler(DockHost dockHost)
        : base(dockHost)
    {
        // Unlike the two overrides below, this assumes GetWindowControl returns a control during
        // construction; a null result would throw here.
        this.GetWindowControl()!.Content = dockHost;
    }

    protected override void UpdateWindowControl()
    {
        var dockHost = this.DockHost;
        if (dockHost is null)
            return;

        var control = this.GetWindowControl();
        if (control is null)
            return;

        control.HasTitleBar = dockHost.GetEffectiveHasTitleBar();
        control.IsMinimizeButtonAllowed = false;
        control.IsRestoreButtonAllowed = true;
        control.IsMaximizeButtonAllowed = false;
        control.IsCloseButtonAllowed = dockHost.CanClose;
    }

    protected override void DockHostCanCloseChanged()
    {
        var dockHost = this.DockHost;
        if (dockHost is null)
            return;

        var control = this.GetWindowControl();
        if (control is null)
            return;

        control.IsCloseButtonAllowed = dockHost.CanClose;
    }
}
