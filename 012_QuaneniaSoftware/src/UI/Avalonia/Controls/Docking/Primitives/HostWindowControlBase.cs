using Avalonia.Interactivity;

using Avalonia.Input;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Represents the base class for host windows.
/// </summary>
public abstract class HostWindowControlBase : WindowControl, QuaneniaSoftware.Internal.IMagnetizableFloatingWindow {
    // ======================================================
    // Routed Events
    // ======================================================

    /// <summary>
    /// Identifies the TitleBarMenuOpening routed event.
    /// </summary>
    public static readonly RoutedEvent<DockingMenuEventArgs> TitleBarMenuOpeningEvent = RoutedEvent.Register<WindowControl, DockingMenuEventArgs>(nameof(TitleBarMenuOpening), RoutingStrategies.Bubble);

    /// <summary>
    /// Occurs when the <see cref="WindowControl.TitleBarMenu"/> is about to open.
    /// </summary>
    public event EventHandler<DockingMenuEventArgs> TitleBarMenuOpening {
        add => AddHandler<DockingMenuEventArgs>(TitleBarMenuOpeningEvent, value);
        remove => RemoveHandler<DockingMenuEventArgs>(TitleBarMenuOpeningEvent, value);
    }

    /// <summary>
    /// Magnetism compares windows by their layout bounds.
    /// </summary>
    Rect QuaneniaSoftware.Internal.IMagnetizableFloatingWindow.Bounds => LayoutBounds;

    /// <summary>
    /// The routed event and source are filled in only if the caller left them unset. The virtual
    /// handler runs before any bubbling handlers.
    /// </summary>
    private void RaiseTitleBarMenuOpeningEvent(DockingMenuEventArgs e) {
        if (e.RoutedEvent is null)
            e.RoutedEvent = TitleBarMenuOpeningEvent;
        if (e.Source is null)
            e.Source = this;

        // Raise it
        OnTitleBarMenuOpening(e);
        RaiseEvent(e);
    }

    /// <summary>
    /// Attempts to activate the window.
    /// </summary>
    /// <returns>
    /// <see langword="true"/> if the window is active after the method is called; otherwise, <see langword="false"/>.
    /// </returns>
    /// <remarks>
    /// Use <see cref="WindowControl.IsActive"/> to determine if the window is active.
    /// </remarks>
    public override bool Activate() => this.IsFocusWithin() || QuaneniaSoftware.Internal.WindowActivationHelper.RequestActivateFloatingWindow(this);

    /// <summary>
    /// Gets the parent element for relative pointer location calculations.
    /// </summary>
    /// <returns>The <see cref="Visual"/> to be used as the relative point for the location of the mouse.</returns>
    protected override Visual? GetParentElementForRelativePointerLocation() {
        // When the parent panel sits in a ScrollViewer whose visual parent is a
        // StandardMdiItemsControl, pointer positions are measured against that ScrollViewer
        // instead of the panel.
        var parent = base.GetParentElementForRelativePointerLocation();
        if (parent is Panel panel) {
            var scrollViewer = panel.FindAncestorOfType<ScrollViewer>();
            if (scrollViewer?.GetVisualParent() is StandardMdiItemsControl) {
                return scrollViewer;
            }
        }
        return parent;
    }

    /// <summary>
    /// Called when the <see cref="WindowControl.TitleBarMenu"/> is about to open.
    /// </summary>
    /// <param name="e">A <see cref="MenuEventArgs"/> that contains the event data.</param>
    protected sealed override void OnTitleBarMenuOpening(MenuEventArgs e) {
        // Cancel and Menu are copied into the docking arguments and back out afterward. This lets
        // handlers of the docking event replace the menu or cancel it. The base method then runs
        // with the result.
        var e2 = new DockingMenuEventArgs(DockingMenuKind.WindowControlContextMenu) {
            Cancel = e.Cancel,
            Menu = e.Menu,
        };

        RaiseTitleBarMenuOpeningEvent(e2);
        e.Menu = e2.Menu;
        e.Cancel = e2.Cancel;

        base.OnTitleBarMenuOpening(e);
    }

    /// <summary>
    /// Called when the <see cref="WindowControl.TitleBarMenu"/> is about to open.
    /// </summary>
    /// <param name="e">A <see cref="DockingMenuEventArgs"/> that contains the event data.</param>
    protected virtual void OnTitleBarMenuOpening(DockingMenuEventArgs e) {
    }
}
