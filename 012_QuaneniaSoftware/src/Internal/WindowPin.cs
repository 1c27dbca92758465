using System;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Converters;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using QuaneniaSoftware.Utility;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// A base pin implementation that hosts docks in a chromed window.
/// </summary>
internal abstract class WindowPin : LayoutPin, ILayoutPin, IWindowPin
{
    /// <summary>
    /// Guards against re-entry: while the dock host is closing itself, the Closing handler must not
    /// start a second close, and ReleaseDockHost must not close the window again.
    /// </summary>
    private bool isClosingDockHost;
    private ChromedWindow? window;
    private bool canManageWindowSize;
    private DockPinHandler? pinHandler;

    /// <summary>
    /// Gets the drop location in screen coordinates.
    /// </summary>
    /// <value>A <see cref="PixelPoint" />.</value>
    protected abstract PixelPoint? DropLocation { get; }

    /// <summary>
    /// Returns an instance of the <see cref="ChromedWindow" /> class.
    /// </summary>
    /// <returns>A <see cref="ChromedWindow" />.</returns>
    protected abstract ChromedWindow CreateChromedWindow();

    /// <summary>
    /// Initializes a new instance of the <see cref="WindowPin" /> class.
    /// </summary>
    protected WindowPin(DockHost dockHost) : base(dockHost)
    {
        this.CanManageWindowSize = true;

        // The window is created by a virtual call during construction, so a derived class's own
        // constructor has not run yet when CreateChromedWindow runs.
        var window = this.CreateChromedWindow();
        // The saved floating size is clamped into the window's own min/max range, so an
        // out-of-range stored size cannot produce a window outside its limits.
        window.Width = NumericHelper.Clamp(dockHost.FloatingWindowSize.Width, window.MinWidth, window.MaxWidth);
        window.Height = NumericHelper.Clamp(dockHost.FloatingWindowSize.Height, window.MinHeight, window.MaxHeight);

        // Take user position into account, if desired
        var userPosition = dockHost.FloatingWindowLocation;
        if (userPosition.HasValue)
        {
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            // Screen positions are whole pixels, so the stored location is rounded before moving,
            // e.g. (100.6, 40.2) becomes (101, 40).
            var pixelPosition = new PixelPoint((int)userPosition.Value.X.Round(), (int)userPosition.Value.Y.Round());
            window.MoveTo(pixelPosition);
        }
        else
        {
            // Default to center owner
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        this.Window = window;
    }

    /// <summary>
    /// Occurs when the state of the pin handler has changed.
    /// </summary>
    private void HandlePinHandlerStateChanged(object? sender, EventArgs e)
    {
        this.UpdatePreviewAppearance();
    }

    /// <summary>
    /// Occurs after the pinned window has been closed.
    /// </summary>
    private void HandleWindowClosed(object? sender, EventArgs e)
    {
        // Content is cleared before the window is dropped so the hosted panel is detached from the
        // closed window and can be placed in another host.
        var window = this.Window;
        if (window != null)
        {
            window.Content = null;
        }

        // Subclasses are notified while Window still refers to the closed window; setting Window
        // to null afterwards unhooks all of its events.
        this.OnWindowClosed();
        this.Window = null;
    }

    /// <summary>
    /// Occurs when the window is closing.
    /// </summary>
    private void HandleWindowClosing(object? sender, WindowClosingEventArgs e)
    {
        // A close started by the dock host itself is allowed straight through, which keeps this
        // handler from calling Close on the dock host again.
        if (this.isClosingDockHost)
            return;

        // Only a user-initiated close of this window, not already cancelled, is routed through the
        // dock host; other close reasons pass unchanged.
        if (!e.Cancel && (e.CloseReason == WindowCloseReason.WindowClosing))
        {
            var dockHost = this.DockHost;
            if (dockHost != null)
            {
                // Invoke close in case the user is prompted to close unsavable documents
                if (dockHost.CanClose)
                {
                    try
                    {
                        // The flag stays set during Close so that the ReleaseDockHost it may
                        // trigger does not close the window a second time; finally clears it even
                        // if Close throws.
                        this.isClosingDockHost = true;
                        // The window stays open when the dock host refuses to close, for example
                        // when the user cancels a prompt.
                        e.Cancel = !dockHost.Close(dockHost.IsRestoring);
                    }
                    finally
                    {
                        this.isClosingDockHost = false;
                    }
                }
                else
                {
                    // A dock host that cannot close keeps its window open.
                    e.Cancel = true;
                }
            }
        }
    }

    /// <summary>
    /// Occurs after the window has been loaded.
    /// </summary>
    private void HandleWindowLoaded(object? sender, RoutedEventArgs e)
    {
        this.OnWindowLoaded();
    }

    /// <summary>
    /// Occurs after the window's position has been changed.
    /// </summary>
    private void HandleWindowPositionChanged(object? sender, EventArgs e)
    {
        var window = this.Window;
        if (window != null)
        {
            var dockHost = this.DockHost;
            if (dockHost != null)
            {
                // Only a normal-state position is recorded, so a maximized or minimized position
                // never overwrites the restorable location.
                if (window.WindowState == WindowState.Normal)
                {
                    this.UpdateFloatingWindowLocation();
                }

                var dockSite = this.DockSite;
                // While a dock drag is in progress, each window move is forwarded to the dock site
                // as a drag position; with no drop location nothing is reported.
                if ((dockSite != null) && dockSite.HasDockProgress)
                {
                    var location = this.DropLocation;
                    if (location.HasValue)
                    {
                        dockSite.NotifyWindowDragMove(new Point(location.Value.X, location.Value.Y));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Occurs after the window's <see cref="SizeChangedEventArgs.NewSize" /> have changed.
    /// </summary>
    private void HandleWindowSizeChanged(object? sender, SizeChangedEventArgs e)
    {
        var window = this.Window;
        if (window != null)
        {
            var dockHost = this.DockHost;
            if (dockHost != null)
            {
                var newSize = e.NewSize;
                if (dockHost.Child is SizedDockElement sizedElement)
                {
                    // Each axis is pushed to the docked size only when it differs from the stored
                    // floating size, so a resize back to the same size leaves the docked size
                    // unchanged.
                    if (!dockHost.FloatingWindowSize.Width.IsCloseTo(newSize.Width))
                    {
                        sizedElement.DockedSize = new Size(newSize.Width, sizedElement.DockedSize.Height);
                    }

                    if (!dockHost.FloatingWindowSize.Height.IsCloseTo(newSize.Height))
                    {
                        sizedElement.DockedSize = new Size(sizedElement.DockedSize.Width, newSize.Height);
                    }
                }

                // Update the known window size
                if (window.WindowState == WindowState.Normal)
                {
                    dockHost.NotifyWindowResized(newSize);
                }
            }
        }
    }

    /// <summary>
    /// Occurs after the window's <see cref="Avalonia.Controls.WindowState" /> has changed.
    /// </summary>
    private void HandleWindowStateChanged(object? sender, EventArgs e)
    {
        var window = this.Window;
        if (window != null)
        {
            var dockHost = this.DockHost;
            if (dockHost != null)
            {
                dockHost.NotifyWindowStateChanged(window.WindowState);
                this.OnWindowStateChanged();
            }
        }
    }

    /// <summary>
    /// Updates the known floating window location for serialization purposes.
    /// </summary>
    private void UpdateFloatingWindowLocation()
    {
        var dockHost = this.DockHost;
        if (dockHost != null)
        {
            var position = this.Position;
            dockHost.NotifyWindowMoved(new Point(position.X, position.Y));
        }
    }

    /// <summary>
    /// Gets or sets the window.
    /// </summary>
    /// <value>A <see cref="ChromedWindow" />.</value>
    internal ChromedWindow? Window
    {
        get => this.window;
        set
        {
            // Check if the window has not changed
            if (this.window == value)
                return;

            // Unhook events I previously hooked up
            var previousWindow = this.window;
            if (this.window != null)
            {
                this.window.Closed -= this.HandleWindowClosed;
                this.window.Closing -= this.HandleWindowClosing;
                this.window.Loaded -= this.HandleWindowLoaded;
                this.window.SizeChanged -= this.HandleWindowSizeChanged;
                this.window.StateChanged -= this.HandleWindowStateChanged;
                this.window.PositionChanged -= this.HandleWindowPositionChanged;

                // Clearing the bound properties removes the bindings, so the old window stops
                // following the dock host's icon, title and flow direction.
                this.window.ClearValue(global::Avalonia.Controls.Window.IconProperty);
                this.window.ClearValue(global::Avalonia.Controls.Window.TitleProperty);
                this.window.ClearValue(Visual.FlowDirectionProperty);
            }

            this.window = value;

            if (this.window != null)
            {
                // Hook up events I need to respond to
                this.window.Closed += this.HandleWindowClosed;
                this.window.Closing += this.HandleWindowClosing;
                this.window.Loaded += this.HandleWindowLoaded;
                this.window.SizeChanged += this.HandleWindowSizeChanged;
                this.window.StateChanged += this.HandleWindowStateChanged;
                this.window.PositionChanged += this.HandleWindowPositionChanged;

                var dockHost = this.DockHost;
                if (dockHost != null)
                {
                    // Hook up property bindings
                    this.window.BindToProperty(global::Avalonia.Controls.Window.IconProperty, dockHost, DockHost.IconProperty, BindingMode.OneWay, new WindowIconConverter(), dockHost.IconTemplate);
                    this.window.BindToProperty(global::Avalonia.Controls.Window.TitleProperty, dockHost, DockHost.TitleProperty);

                    var dockSite = this.DockSite;
                    if (dockSite != null)
                    {
                        // Flow direction follows the dock site, not the dock host, so the floating
                        // window matches the layout it came from.
                        this.window.BindToProperty(Visual.FlowDirectionProperty, dockSite, Visual.FlowDirectionProperty);
                    }
                }
            }

            // Raise an event
            this.OnWindowChanged(previousWindow, this.window);
        }
    }

    /// <summary>
    /// Applies the floating window size requested by the dock site.
    /// </summary>
    protected override void ProcessWindow()
    {
        var window = this.Window;
        // Skipped when the window is not in normal state, so the size of a maximized or minimized
        // window is never overridden.
        if ((window != null) && (window.WindowState == WindowState.Normal))
        {
            var dockHost = this.DockHost;
            if (dockHost != null)
            {
                var dockSite = this.DockSite;
                if (dockSite != null)
                {
                    // The dock site can change the requested size in its opening event; only an
                    // axis that changed is applied, so an unchanged axis keeps the window's
                    // current size.
                    Size initialSize = dockHost.FloatingWindowSize;

                    var args = new FloatingWindowOpeningEventArgs(dockHost)
                    {
                        Size = initialSize,
                    };
                    dockSite.OnFloatingWindowOpening(args);

                    var size = args.Size;
                    if (!initialSize.Width.IsCloseTo(size.Width))
                    {
                        window.Width = size.Width;
                    }

                    if (!initialSize.Height.IsCloseTo(size.Height))
                    {
                        window.Height = size.Height;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Attaches a pin handler, if one isn't attached yet.
    /// </summary>
    protected void ActivatePinCore()
    {
        // At most one pin handler is attached; repeated calls do nothing until DeactivatePinCore
        // clears it.
        if (this.PinHandler == null)
        {
            var dockSite = this.DockSite;
            if ((dockSite != null) && (this.DockHost != null))
            {
                var pinHandler = dockSite.CreatePinHandler(this);
                pinHandler.StateChanged += this.HandlePinHandlerStateChanged;
                this.PinHandler = pinHandler;
            }
        }
    }

    /// <summary>
    /// Notifies the dock site that the window was dropped without docking.
    /// </summary>
    public override void Close()
        => this.DockSite?.OnWindowDrop(this, false, null);

    /// <summary>
    /// Gets or sets whether the window size is managed by this pin.
    /// </summary>
    public bool CanManageWindowSize
    {
        get => this.canManageWindowSize;
        set => this.canManageWindowSize = value;
    }

    /// <summary>
    /// Closes the dock host.
    /// </summary>
    public void CloseDockHost()
    {
        var dockHost = this.DockHost;
        // Only acts while the dock host is restoring; both pin references are cleared first so the
        // close does not route back to this pin.
        if ((dockHost != null) && dockHost.IsRestoring)
        {
            dockHost.Pin = null;
            dockHost.pendingPin = null;
            dockHost.Close(true);
        }
    }

    /// <summary>
    /// Detaches the pin handler.
    /// </summary>
    protected void DeactivatePinCore()
    {
        var pinHandler = this.PinHandler;
        if (pinHandler != null)
        {
            pinHandler.StateChanged -= this.HandlePinHandlerStateChanged;
            this.PinHandler = null;
        }
    }

    /// <summary>
    /// Gets the pin handler.
    /// </summary>
    protected DockPinHandler? PinHandler
    {
        get => this.pinHandler;
        private set => this.pinHandler = value;
    }

    /// <summary>
    /// Gets or sets the window position in screen coordinates.
    /// </summary>
    public PixelPoint Position
    {
        get
        {
            var window = this.Window;
            // With no window the position reads as the screen origin, and setting it does nothing.
            if (window == null)
                return PixelPoint.Origin;

            return window.Position;
        }
        set => this.Window?.MoveTo(value);
    }

    /// <summary>
    /// Releases the dock host and closes the window.
    /// </summary>
    protected override void ReleaseDockHost()
    {
        if (this.DockHost != null)
        {
            // The dock host is cleared before closing the window so the window's close handlers
            // find no dock host and don't try to close it again.
            this.DockHost = null;
            if (!this.isClosingDockHost)
            {
                this.Window?.Close();
            }
        }
    }

    /// <summary>
    /// Occurs when processing the location.
    /// </summary>
    protected override void ProcessLocation(PinLocationInfo info)
    {
        var window = this.Window;
        if (window == null)
            return;

        var isMove = PinLocationKinds.IsMove(info.Kind);

        // During a move the window follows the drag offset, converted from layout units to screen
        // pixels.
        if (isMove && info.Offset != Vector.Zero)
        {
            // Offset the window from mouse drag
            window.MoveBy(window.VectorToScreen(info.Offset));
        }

        if (!isMove)
        {
            // The pending floating offset is applied once and then reset to zero so it is not
            // applied again on later location updates.
            var floatingLocationOffset = this.DockHost?.FloatingLocationOffset;
            if (floatingLocationOffset.HasValue)
            {
                var offsetVector = floatingLocationOffset.Value;
                if (offsetVector != Vector.Zero)
                {
                    this.DockHost!.FloatingLocationOffset = Vector.Zero;

                    // Adjust pin window position
                    window.MoveBy(window.VectorToScreen(-offsetVector));
                }
            }
        }

        if (!window.IsActive)
        {
            this.Show(false, true, false);
        }

        // Set the effect
        window.UpdateEffectAppearance(info.Kind, info.UseTransition);
    }

    /// <summary>
    /// Processes resize info.
    /// </summary>
    protected override void ProcessSize()
    {
        if (this.CanManageWindowSize)
        {
            var dockHost = this.DockHost;
            if (dockHost != null)
            {
                var window = this.Window;
                if (window != null)
                {
                    var windowBorderThickness = window.BorderThickness;
                    // A pin-layout host has no title bar, so no title-bar height is added to its
                    // minimum and maximum height.
                    var titleBarHeight = (dockHost.LayoutKind == DockLayoutKind.Pin) ? 0 : window.TitleBarMinHeight;

                    // Docked size
                    var dockedSize = dockHost.DockedSize;
                    var maxDockedSize = dockHost.MaximumDockedSize;
                    var dockHostTotalPadding = dockHost.Padding;
                    // The limits are the docked sizes plus padding and border, with a floor of 136
                    // by 50; e.g. border 1, padding 0 and docked width 200 give a minimum width of
                    // 202.
                    window.MinWidth = Math.Max(136, windowBorderThickness.Left + dockHostTotalPadding.Left + dockedSize.Width + dockHostTotalPadding.Right + windowBorderThickness.Right);
                    window.MinHeight = Math.Max(50, windowBorderThickness.Top + titleBarHeight + dockHostTotalPadding.Top + dockedSize.Height + dockHostTotalPadding.Bottom + windowBorderThickness.Bottom);
                    // The maximum is never below the minimum, so a maximum docked size smaller
                    // than the docked size collapses the range to the minimum.
                    window.MaxWidth = Math.Max(window.MinWidth, windowBorderThickness.Left + dockHostTotalPadding.Left + maxDockedSize.Width + dockHostTotalPadding.Right + windowBorderThickness.Right);
                    window.MaxHeight = Math.Max(window.MinHeight, windowBorderThickness.Top + titleBarHeight + dockHostTotalPadding.Top + maxDockedSize.Height + dockHostTotalPadding.Bottom + windowBorderThickness.Bottom);
                }
            }
        }
    }

    /// <summary>
    /// Updates the appearance of the pin handler preview.
    /// </summary>
    protected virtual void UpdatePreviewAppearance()
    { }

    /// <summary>
    /// Occurs when the pinned window has changed.
    /// </summary>
    /// <param name="oldWindow">The old window.</param>
    /// <param name="newWindow">The new window.</param>
    protected virtual void OnWindowChanged(ChromedWindow? oldWindow, ChromedWindow? newWindow)
    { }

    /// <summary>
    /// Occurs after the pinned window has been closed.
    /// </summary>
    protected virtual void OnWindowClosed()
    { }

    /// <summary>
    /// Occurs after the window has been loaded.
    /// </summary>
    protected virtual void OnWindowLoaded()
    { }

    /// <summary>
    /// Snaps the window to the working area of its screen.
    /// </summary>
    protected override void UpdateLayoutCore()
    {
        if (this.Window == null)
            return;

        var dockSite = this.DockSite;
        if (dockSite == null)
            return;

        var window = this.Window;
        // Before loading, the screen is found from the intended bounds, since the window is not
        // yet placed on a screen.
        var screen = window.IsLoaded ? window.Screens.ScreenFromWindow(window) : window.Screens.ScreenFromBounds(new PixelRect(window.Position, window.SizeToScreen(new Size(window.Width, window.Height))));
        if (screen == null)
            return;

        // The threshold is scaled by the screen's scaling to convert it to physical pixels, e.g.
        // 10 at 150% scaling becomes 15.
        var snapThreshold = dockSite.FloatingWindowSnapToScreenThreshold * screen.Scaling;

        var windowRect = new PixelRect(window.Position, window.SizeToScreen(new Size(window.Width, window.Height)));
        // Rectangles are converted at scale 1 so snapping works directly in screen pixels; only
        // the position changes, never the size.
        var snappedWindowRect = PixelRect.FromRect(SnapToMonitorBounds(windowRect.ToRect(1), screen.WorkingArea.ToRect(1), snapThreshold), 1);
        window.MoveTo(snappedWindowRect.Position);
    }

    /// <summary>
    /// Occurs after the window's <see cref="P:Avalonia.Controls.Window.WindowState" /> has changed.
    /// </summary>
    protected virtual void OnWindowStateChanged() 
    { }

    protected virtual void HandleContentChanged()
    { }

    /// <summary>
    /// Gets the window this pin is hosted in, or <see langword="null" /> if there isn't one.
    /// </summary>
    /// <value>A window, or <see langword="null" />.</value>
    public override Window? ContainingWindow
        => this.Window;
}
