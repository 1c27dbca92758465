using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Styling;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.Avalonia.Animation;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Represents a floating window for the <see cref="DockSite"/> control.
/// </summary>
[ToolboxItem(false)]
public class FloatingWindowControl : HostWindowControlBase {
    // ======================================================
    // Member Variables
    // ======================================================

    private readonly QuaneniaSoftware.Internal.FloatingWindow floatingWindow;
    /// <summary>
    /// This is set while this control calls DockHost.Close. If that call closes this window again,
    /// the nested OnClosing passes through instead of asking the host a second time.
    /// </summary>
    private bool isInCloseAction;
    /// <summary>
    /// This is created on the first fade only. It is null until then, so RestoreOpacity does
    /// nothing before any fade.
    /// </summary>
    private UIElementPropertyUndoManager? inactiveFloatingWindowFadeUndoManager;
    /// <summary>
    /// This is the opacity from before the first fade, and it is the value a restore returns to. It
    /// stays null until a fade starts, and RestoreOpacity then uses 1.
    /// </summary>
    private double? inactiveFloatingWindowFadeValueActive;

    // ======================================================
    // Constructors
    // ======================================================

    /// <summary>
    /// Initializes a new instance of the <see cref="FloatingWindowControl"/> class.
    /// </summary>
    /// <param name="floatingWindow">A reference to the <see cref="QuaneniaSoftware.Internal.FloatingWindow"/> associated with the control.</param>
    internal FloatingWindowControl(QuaneniaSoftware.Internal.FloatingWindow floatingWindow) {

        // Check parameters
        this.floatingWindow = floatingWindow ?? throw new ArgumentNullException(nameof(floatingWindow));
    }

    /// <summary>
    /// This keeps at least 100 wide and 40 high of the window inside the site area, and the top
    /// never goes above the site's top. For example, with a site at X 0, Width 1000, and a window
    /// 300 wide, X is held in -200..900. With a site at Y 0, Height 800, Y is held in 0..760.
    /// Bounds pass through unchanged when there is no site or its area is empty.
    /// </summary>
    private Rect CorrectBoundsForDockSiteHorizontalRange(Rect bounds) {
        Rect? dockSiteBounds = DockSite?.GetSiteBoundsForMinimumVisibleFloatingWindowArea();

        if (dockSiteBounds.HasValue) {
            Rect dockSiteRange = dockSiteBounds.GetValueOrDefault();
            if (dockSiteRange.Width > 0 && dockSiteRange.Height > 0) {
                const double minimumVisibleSize = 100;
                const double minimumVisibleSizeVertical = 40;
                bounds = bounds
                    .WithX(Math.Max(dockSiteRange.X - bounds.Width + minimumVisibleSize, Math.Min(dockSiteRange.X + dockSiteRange.Width - minimumVisibleSize, bounds.X)))
                    .WithY(Math.Max(dockSiteRange.Y, Math.Min(dockSiteRange.Y + dockSiteRange.Height - minimumVisibleSizeVertical, bounds.Y)));
            }
        }
        return bounds;
    }

    /// <summary>
    /// A window that is hidden or fully transparent never starts a fade.
    /// </summary>
    private bool IsVisibleSevere => Opacity > 0 && IsVisible;

    private void SuspendInactiveFloatingWindowFadeOut() {
        RestoreOpacity();
    }

    private void TryFadeOutAsInactiveFloatingWindow() {
        if (!IsActive) {
            if (IsVisibleSevere)
                BeginFadeOutAsInactiveFloatingWindow();
        }
    }

    /// <summary>
    /// This re-checks the fade rule from the current state. The window fades only when it is
    /// inactive, visible and not under the pointer. In every other case its opacity is restored.
    /// </summary>
    internal void RestoreState() {
        if (!IsActive && IsVisibleSevere && !IsPointerOver) {
            BeginFadeOutAsInactiveFloatingWindow();
        }
        else {
            RestoreOpacity();
        }
    }

    /// <summary>
    /// Activates the <see cref="WindowControl"/>, bringing it into the foreground.
    /// </summary>
    /// <returns>
    /// <see langword="true"/> if the activation was successful; otherwise, <see langword="false"/>.
    /// </returns>
    public override bool Activate() {
        // The site's floating window order changes before activation.
        DockSite?.BringFloatingWindowToFront(this);
        return base.Activate();
    }

    /// <summary>
    /// Gets a reference to the host's <see cref="DockSite"/>.
    /// </summary>
    /// <returns>A reference to the host's <see cref="DockSite"/>.</returns>
    public DockSite? DockSite => floatingWindow.DockHost?.DockSite;

    /// <summary>
    /// Gets the adjusted bounds based on the specified resize operation.
    /// </summary>
    /// <returns>The adjusted <see cref="Rect"/> bounds.</returns>
    /// <param name="bounds">The <see cref="Rect"/> to use for determining the adjusted bounds.</param>
    /// <param name="resizeOperation">The operation to determine adjustments for.</param>
    public override Rect GetAdjustedBounds(Rect bounds, ResizeOperation resizeOperation) {
        // With no site or a snap distance of zero or less, bounds come back untouched, and that
        // includes no clamp to the site area.
        DockSite? dockSite = DockSite;
        if (dockSite is not null && dockSite.MagnetismSnapDistance > 0) {
            var floatingWindows = dockSite.GetMagnetizedFloatingWindows();

            // Perform adjustments
            if (resizeOperation == ResizeOperation.Move) {
                bounds = WindowOperationHelper.AdjustWhenMovingWindow(dockSite.MagnetismGapDistance, dockSite.MagnetismSnapDistance, floatingWindows, this, bounds);
            }
            else {
                // During a resize only the dragged edges change. The two switches are separate so
                // that a corner operation adjusts one horizontal and one vertical edge. Each
                // snapped edge is rounded to a whole value.
                double left = bounds.Left;
                double right = bounds.Right;
                double top = bounds.Top;
                double bottom = bounds.Bottom;

                switch (resizeOperation) {
                    case ResizeOperation.ResizeEast:
                    case ResizeOperation.ResizeSouthEast:
                    case ResizeOperation.ResizeNorthEast:
                        right = Math.Round(WindowOperationHelper.AdjustWhenResizingWindow(dockSite.MagnetismGapDistance,
                            dockSite.MagnetismSnapDistance, floatingWindows, this, bounds,
                            bounds.Right, global::Avalonia.Controls.Dock.Right));
                        break;
                    case ResizeOperation.ResizeWest:
                    case ResizeOperation.ResizeSouthWest:
                    case ResizeOperation.ResizeNorthWest:
                        left = Math.Round(WindowOperationHelper.AdjustWhenResizingWindow(dockSite.MagnetismGapDistance,
                            dockSite.MagnetismSnapDistance, floatingWindows, this, bounds,
                            bounds.Left, global::Avalonia.Controls.Dock.Left));
                        break;
                }

                switch (resizeOperation) {
                    case ResizeOperation.ResizeNorth:
                    case ResizeOperation.ResizeNorthEast:
                    case ResizeOperation.ResizeNorthWest:
                        top = Math.Round(WindowOperationHelper.AdjustWhenResizingWindow(dockSite.MagnetismGapDistance,
                            dockSite.MagnetismSnapDistance, floatingWindows, this, bounds,
                            bounds.Top, global::Avalonia.Controls.Dock.Top));
                        break;
                    case ResizeOperation.ResizeSouth:
                    case ResizeOperation.ResizeSouthEast:
                    case ResizeOperation.ResizeSouthWest:
                        bottom = Math.Round(WindowOperationHelper.AdjustWhenResizingWindow(dockSite.MagnetismGapDistance,
                            dockSite.MagnetismSnapDistance, floatingWindows, this, bounds,
                            bounds.Bottom, global::Avalonia.Controls.Dock.Bottom));
                        break;
                }

                // The rectangle is rebuilt from the edges, so a snapped edge changes the size
                // while the opposite edge stays put.
                bounds = new Rect(left, top, right - left, bottom - top);
            }
            // The clamp runs after snapping, so a snap cannot leave the window outside the
            // reachable range.
            bounds = CorrectBoundsForDockSiteHorizontalRange(bounds);
        }
        return bounds;
    }

    /// <summary>
    /// Called when the window has been activated.
    /// </summary>
    /// <param name="e">An <see cref="RoutedEventArgs"/> that contains the event arguments.</param>
    protected override void OnActivated(RoutedEventArgs e) {
        base.OnActivated(e);

        // Activation brings back the opacity the window had before fading.
        RestoreOpacity();
    }

    /// <summary>
    /// Called when the window is closing.
    /// </summary>
    /// <param name="e">A <see cref="CancelRoutedEventArgs"/> that contains the event arguments.</param>
    protected override void OnClosing(CancelRoutedEventArgs e) {
        base.OnClosing(e);

        // This is skipped when the close comes from this control's own host call, or when an
        // earlier handler already cancelled it.
        if (!isInCloseAction && !e.Cancel) {
            DockHost? dockHost = floatingWindow?.DockHost;
            if (dockHost is not null) {
                if (dockHost.CanClose) {
                    isInCloseAction = true;
                    try {
                        // The window closes only if the host reports that it closed.
                        e.Cancel = !dockHost.Close(false);
                    }
                    finally {
                        isInCloseAction = false;
                    }
                }
                else {
                    // When the host cannot close, the window stays open.
                    e.Cancel = true;
                }
            }
        }
    }

    /// <summary>
    /// Called when the window has been deactivated.
    /// </summary>
    /// <param name="e">An <see cref="RoutedEventArgs"/> that contains the event arguments.</param>
    protected override void OnDeactivated(RoutedEventArgs e) {
        base.OnDeactivated(e);

        // While the pointer is over the window it stays opaque. OnPointerExited starts the fade
        // later.
        if (IsVisibleSevere && !IsPointerOver) {
            BeginFadeOutAsInactiveFloatingWindow();
        }
    }

    private void BeginFadeOutAsInactiveFloatingWindow() {
        DockSite? dockSite = DockSite;
        // When the fade is disabled, the target opacity is 1 or more, or the delay or duration is
        // negative, the window is restored instead of faded.
        if (dockSite is null || !dockSite.IsInactiveFloatingWindowFadeEnabled || dockSite.InactiveFloatingWindowFadeOpacity >= 1 || dockSite.InactiveFloatingWindowFadeDelay < 0 || dockSite.InactiveFloatingWindowFadeDuration < 0) {
            RestoreOpacity();
            return;
        }

        // The value is captured only once, so fading again never records the faded opacity as the
        // active one.
        inactiveFloatingWindowFadeValueActive ??= Opacity;

        (inactiveFloatingWindowFadeUndoManager ??= new UIElementPropertyUndoManager()).Apply(
            target: this,
            valueState: null,
            setters: new[] { new Setter(OpacityProperty, QuaneniaSoftware.Extensions.DoubleExtensions.ClampToPercentage(dockSite.InactiveFloatingWindowFadeOpacity)) },
            duration: TimeSpan.FromMilliseconds(QuaneniaSoftware.Extensions.DoubleExtensions.ClampToNonnegative(dockSite.InactiveFloatingWindowFadeDuration)),
            easing: AnimationSettings.Instance.StandardExitEasing,
            delay: TimeSpan.FromMilliseconds(QuaneniaSoftware.Extensions.DoubleExtensions.ClampToNonnegative(dockSite.InactiveFloatingWindowFadeDelay)));
    }

    private void RestoreOpacity() {
        // Nothing happens if no fade has ever run, because the manager is still null.
        inactiveFloatingWindowFadeUndoManager?.Apply(
            target: this,
            valueState: null,
            setters: new[] { new Setter(OpacityProperty, inactiveFloatingWindowFadeValueActive ?? 1) },
            duration: AnimationSettings.Instance.StandardEnterDuration,
            easing: AnimationSettings.Instance.StandardEnterEasing);
    }

    /// <summary>
    /// Called when the pointer enters the control.
    /// </summary>
    /// <param name="e">The event arguments.</param>
    protected override void OnPointerEntered(PointerEventArgs e) {
        base.OnPointerEntered(e);

        // Hovering restores opacity, even on an inactive window.
        SuspendInactiveFloatingWindowFadeOut();
    }

    /// <summary>
    /// Called when the pointer leaves the control.
    /// </summary>
    /// <param name="e">The event arguments.</param>
    protected override void OnPointerExited(PointerEventArgs e) {
        base.OnPointerExited(e);

        // The fade resumes only if the window is still inactive and visible.
        TryFadeOutAsInactiveFloatingWindow();
    }

    /// <summary>
    /// Returns a value indicating whether a drag-move procedure should be handled by external logic.
    /// </summary>
    /// <returns>
    /// <see langword="true"/> if a drag-move procedure should be handled by external logic; otherwise, <see langword="false"/>.
    /// </returns>
    /// <param name="e">The pointer pressed arguments.</param>
    protected override bool ShouldDragMoveWithExternalLogic(PointerPressedEventArgs e) {
        // A host takes over the drag so it can track the cursor for docking. Without a host, this
        // returns false and the base drag-move logic applies.
        DockHost? host = floatingWindow.DockHost;
        if (host is not null) {
            host.TrackCursorForDrag(default, e);
            return true;
        }
        return false;
    }
}
