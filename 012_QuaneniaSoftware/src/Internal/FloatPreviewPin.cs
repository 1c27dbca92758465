using System;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// A floating implementation that shows a translucent preview window.
/// </summary>
internal class FloatPreviewPin : WindowPin
{
    private PixelPoint? dropLocation;

    /// <summary>
    /// Initializes a new instance of the <see cref="FloatPreviewPin" /> class.
    /// </summary>
    public FloatPreviewPin(DockHost dockHost) : base(dockHost)
    {
        var window = this.Window;
        if (window != null)
        {
            // The preview is drawn at 40% opacity so what lies beneath it stays visible during a
            // drag.
            window.Content = new FloatPreview { Opacity = 0.4 };
        }
    }

    /// <summary>
    /// Returns an instance of the <see cref="ChromedWindow" /> class.
    /// </summary>
    /// <returns>A <see cref="ChromedWindow" />.</returns>
    protected override ChromedWindow CreateChromedWindow()
        => new PreviewWindow();

    protected override void CreateMaximizedTabItemWindow()
    { }

    protected override void HandleWindowClosed()
    {
    }

    /// <summary>
    /// Updates the appearance of the floating preview.
    /// </summary>
    protected override void UpdatePreviewAppearance()
    {
        var window = this.Window;
        if (window != null)
        {
            // Hide the floating preview while dragging over a drop target
            var pinHandler = this.PinHandler;
            var isOverDropTarget = (pinHandler != null) && pinHandler.IsDragging && (pinHandler.DropTarget != null);
            // Opacity is 0 or 1, so the preview disappears completely while over a drop target and
            // the drop target's own indication shows.
            window.Opacity = isOverDropTarget ? 0 : 1;
        }
    }

    /// <summary>
    /// Occurs when the pinned window has changed.
    /// </summary>
    /// <param name="oldWindow">The old window.</param>
    /// <param name="newWindow">The new window.</param>
    protected override void OnWindowChanged(ChromedWindow? oldWindow, ChromedWindow? newWindow)
    {
        if (oldWindow is PreviewWindow oldPreviewWindow)
        {
            oldPreviewWindow.DragMoved -= this.HandleWindowDragMoved;
            oldPreviewWindow.DragStarted -= this.HandleWindowDragStarted;
            oldPreviewWindow.DragComplete -= this.HandleWindowDragComplete;
        }

        if (newWindow is PreviewWindow newPreviewWindow)
        {
            newPreviewWindow.DragMoved += this.HandleWindowDragMoved;
            newPreviewWindow.DragStarted += this.HandleWindowDragStarted;
            newPreviewWindow.DragComplete += this.HandleWindowDragComplete;
        }
    }

    /// <summary>
    /// Shows the floating window.
    /// </summary>
    /// <param name="allowWindowConfiguration"><see langword="true" /> to allow snapping the window to the screen; otherwise, <see langword="false" />.</param>
    /// <param name="showActivated"><see langword="true" /> to show an activated window; otherwise, <see langword="false" />.</param>
    /// <param name="setActive">Indicates whether to set this element to be the active window.</param>
    public override void Show(bool allowWindowConfiguration, bool showActivated, bool setActive)
    {
        var window = this.Window;
        if (window != null)
        {
            // Use the owner of the dock site, if there is one
            Window? owner = null;
            var dockSite = this.DockSite;
            if (dockSite != null)
            {
                owner = dockSite.FindAncestorOfType<Window>();
                // The size is applied before snapping, so snapping uses the final window size.
                this.ProcessWindow();
                if (allowWindowConfiguration && dockSite.IsFloatingWindowSnapToScreenEnabled)
                {
                    this.UpdateLayoutCore();
                }
            }

            window.ShowActivated = showActivated;
            if (owner != null)
            {
                window.Show(owner);
            }
            else
            {
                window.Show();
            }

            // The pin handler is attached only after showing, so drag state changes refer to a
            // visible window.
            this.ActivatePinCore();
        }
    }

    private void HandleWindowDragMoved(object? sender, PinMoveEventArgs e)
        => this.dropLocation = e.Location;

    private void HandleWindowDragStarted(object? sender, PinMoveEventArgs e)
        => this.dropLocation = e.Location;

    private void HandleWindowDragComplete(object? sender, PinMoveCompletedEventArgs e)
    {
        // The drop location is cleared first, so later position changes are no longer reported as
        // drag moves.
        this.dropLocation = null;

        // Clear the pin handler
        this.DeactivatePinCore();

        var window = this.Window;
        if (window != null)
        {
            // The preview is hidden at once; the drop itself is deferred until after layout at
            // Loaded priority.
            window.Opacity = 0;

            var wasDocking = !e.IsCanceled;
            if (this.DockSite is DockSite d)
            {
                Dispatcher.UIThread.InvokeAsync(() =>
                {
                    d.OnWindowDrop(this, wasDocking, () =>
                    {
                        // After a drop, the dock host is closed if the drag was cancelled or the
                        // host did not end up in the root dock target.
                        if (!wasDocking || !d.RootDockTarget.ContainsRecursive(this.DockHost))
                        {
                            // We weren't in the root dock target, so close the host
                            this.CloseDockHost();
                        }
                    });
                }, DispatcherPriority.Loaded);
            }
        }
    }

    /// <summary>
    /// Gets the drop location in screen coordinates.
    /// </summary>
    /// <value>A <see cref="PixelPoint" />.</value>
    protected override PixelPoint? DropLocation
        => this.dropLocation;

    /// <summary>
    /// A transparent, undecorated window that hosts the floating preview.
    /// </summary>
    private class PreviewWindow : ChromedWindow
    {
        public PreviewWindow()
        {
            this.Background = Brushes.Transparent;
            this.CanResize = false;
            this.IsTitleBarVisible = false;
            this.ShowInTaskbar = false;
            this.WindowDecorations = WindowDecorations.None;
            // Transparency is requested so the transparent background and the preview's partial
            // opacity show what lies behind the window.
            this.TransparencyLevelHint = [WindowTransparencyLevel.Transparent];
        }

        /// <summary>
        /// Uses ChromedWindow's style key, so the preview takes the same theme styles as a regular
        /// chromed window.
        /// </summary>
        protected override Type StyleKeyOverride
            => typeof(ChromedWindow);
    }
}
