namespace QuaneniaSoftware.Internal;

using System;
using QuaneniaSoftware.Logging;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using Avalonia.Controls;

/// <summary>
/// Represents a class that manages floating windows.
/// </summary>
internal abstract class FloatingWindowHandler : DisposableObjectBase
{
    //////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// A <see cref="Logger"/> instance that can be used to log to this type.
    /// </summary>
    protected internal readonly Logger logger;

    #region Private Fields
    private DockHost? dockHost;
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="FloatingWindowHandler"/> class.
    /// </summary>
    /// <param name="dockHost">The <see cref="DockHost"/> to manage.</param>
    /// <exception cref="ArgumentNullException"><paramref name="dockHost"/> is a <c>null</c> (<c>Nothing</c> in Visual Basic) reference.</exception>
    protected FloatingWindowHandler(DockHost dockHost)
    {
        // The logger is created from the runtime type, so entries name the concrete handler.
        logger = LoggerFactory.DefaultInstance.CreateLogger(this.GetType());
        // Assigning through the property subscribes to the host's events. Null is rejected here,
        // although the setter accepts null later to detach.
        this.DockHost = dockHost ?? throw new ArgumentNullException(nameof(dockHost));
    }
    #endregion

    #region Protected Members
    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// The <see cref="FloatingWindow"/> content has changed.
    /// </summary>
    protected abstract void DockHostContentChanged();

    //////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Fixes the layout of the floating window.
    /// </summary>
    public abstract void FixLayout();

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// The tabbed document host's <see cref="DockHost.DocumentWellVisibility"/> property has changed.
    /// </summary>
    protected abstract void DockHostDocumentWellVisibilityChanged();

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// The <see cref="FloatingWindow"/> <see cref="ResizeMode"/> property has changed.
    /// </summary>
    protected abstract void DockHostResizeModeChanged(ResizeModeChangedEventArgs e);

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// The <see cref="DockHost"/> title has changed.
    /// </summary>
    protected abstract void DockHostTitleChanged();

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// The <see cref="FloatingWindow"/> <see cref="DockHost.ShowInWindowsTaskbar"/> property has changed.
    /// </summary>
    protected abstract void DockHostShowInWindowsTaskbarChanged();

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// The floating window's screen position has changed.
    /// </summary>
    protected abstract void DockHostScreenPositionChanged();

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Called when the <see cref="DockHost"/> has resized the a tool window, document window, tabbed document host, or tool dock.
    /// </summary>
    public abstract void ChildDockHostSizeChanged(bool toolWindowsResized, bool documentWindowsResized, bool tabbedDocumentHostsResized);

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// The <see cref="FloatingWindow"/> <see cref="Window.WindowState"/> property has changed.
    /// </summary>
    protected abstract void DockHostWindowStateChanged();

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// The <see cref="FloatingWindow"/> <see cref="ICloseable.CanClose"/> property has changed.
    /// </summary>
    protected virtual void DockHostCanCloseChanged()
    {
    }

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Called when the <see cref="DockHost"/> can close status has changed.
    /// </summary>
    private void OnDockHostCanCloseChanged(object? sender, EventArgs e) => this.DockHostCanCloseChanged();

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Called when the <see cref="DockHost"/> document well visibility has changed.
    /// </summary>
    private void OnDockHostDocumentWellVisibilityChanged(object? sender, EventArgs e) => this.DockHostDocumentWellVisibilityChanged();

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Called when the <see cref="DockHost"/> resize mode has changed.
    /// </summary>
    private void OnDockHostResizeModeChanged(object? sender, ResizeModeChangedEventArgs e) => this.DockHostResizeModeChanged(e);

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Called when the <see cref="DockHost"/> ShowInWindowsTaskbar property has changed.
    /// </summary>
    private void OnDockHostShowInWindowsTaskbarChanged(object? sender, EventArgs e) => this.DockHostShowInWindowsTaskbarChanged();

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Called when the <see cref="DockHost"/> title has changed.
    /// </summary>
    private void OnDockHostTitleChanged(object? sender, EventArgs e) => this.DockHostTitleChanged();

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Called when the <see cref="DockHost"/> screen position has changed.
    /// </summary>
    private void OnDockHostScreenPositionChanged(object? sender, EventArgs e) => this.DockHostScreenPositionChanged();
    #endregion

    #region Public Properties
    /////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Gets or sets the <see cref="DockHost"/> being managed.
    /// </summary>
    public DockHost? DockHost
    {
        get => this.dockHost;
        protected set
        {
            // Assigning the same host again returns early, which prevents subscribing twice.
            if (this.dockHost == value)
                return;

            // Unsubscribe from old value events
            if (this.dockHost is { } oldDockHost)
            {
                // The old host is detached before the new one is stored, so it no longer calls
                // into this handler.
                oldDockHost.CanCloseChanged -= OnDockHostCanCloseChanged;
                oldDockHost.DocumentWellVisibilityChanged -= OnDockHostDocumentWellVisibilityChanged;
                oldDockHost.ResizeModeChanged -= OnDockHostResizeModeChanged;
                oldDockHost.ShowInWindowsTaskbarChanged -= OnDockHostShowInWindowsTaskbarChanged;
                oldDockHost.TitleChanged -= OnDockHostTitleChanged;
                oldDockHost.ScreenPositionChanged -= OnDockHostScreenPositionChanged;
            }

            // Assign new value
            this.dockHost = value;

            // Assign new value events
            if (this.dockHost is { } newDockHost)
            {
                newDockHost.CanCloseChanged += OnDockHostCanCloseChanged;
                newDockHost.DocumentWellVisibilityChanged += OnDockHostDocumentWellVisibilityChanged;
                newDockHost.ResizeModeChanged += OnDockHostResizeModeChanged;
                newDockHost.ShowInWindowsTaskbarChanged += OnDockHostShowInWindowsTaskbarChanged;
                newDockHost.TitleChanged += OnDockHostTitleChanged;
                newDockHost.ScreenPositionChanged += OnDockHostScreenPositionChanged;
            }
        }
    }
    /////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Gets the dock site.
    /// </summary>
    public DockSite? DockSite => DockHost?.DockSite;
    #endregion

    #region Public Members
    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Returns a screen position in the specified work area.
    /// </summary>
    public static Avalonia.Rect AdjustPositionForWorkArea(Avalonia.Rect pos, Avalonia.Rect workArea, double minOffscreen)
    {
        // Shifts pos so that at least minOffscreen (never less than 20) of it stays inside the
        // work area, and brings it fully onto an edge when it lies completely outside. The size is
        // never changed. An empty or zero-size work area returns pos unchanged.
        if ((workArea.Width > 0) && (workArea.Height > 0))
        {
            minOffscreen = Math.Max(20, minOffscreen);

            if (pos.Right > workArea.Right)
            {
                if (pos.Left < workArea.Right)
                {
                    // For example, a work area spanning 0 to 1000 and a window with Left 990 and
                    // width 300 give an offset of 1000-990-20 = -10, so Left becomes 980 and 20
                    // units stay visible.
                    if (pos.Left + minOffscreen > workArea.Right)
                        pos = pos.WithX(pos.X + (workArea.Right - pos.Left - minOffscreen));
                }
                else
                    pos = pos.WithX(pos.X + (workArea.Right - pos.Right));
            }

            // The left edge is checked after the right edge, so when both rules apply the left
            // rule decides the final X.
            if (pos.Left < workArea.Left)
            {
                if (pos.Right > workArea.Left)
                {
                    if (pos.Right - minOffscreen < workArea.Left)
                        pos = pos.WithX(pos.X + (workArea.Left - pos.Right + minOffscreen));
                }
                else
                    pos = pos.WithX(pos.X + (workArea.Left - pos.Left));
            }

            if (pos.Bottom > workArea.Bottom)
            {
                if (pos.Top < workArea.Bottom)
                {
                    if (pos.Top + minOffscreen > workArea.Bottom)
                        pos = pos.WithY(pos.Y + (workArea.Bottom - pos.Top - minOffscreen));
                }
                else
                    pos = pos.WithY(pos.Y + (workArea.Bottom - pos.Bottom));
            }

            // The top edge is checked last, so when both vertical rules apply the top rule decides
            // the final Y.
            if (pos.Top < workArea.Top)
            {
                if (pos.Bottom > workArea.Top)
                {
                    if (pos.Bottom - minOffscreen < workArea.Top)
                        pos = pos.WithY(pos.Y + (workArea.Top - pos.Bottom + minOffscreen));
                }
                else
                    pos = pos.WithY(pos.Y + (workArea.Top - pos.Top));
            }
        }
        return pos;
    }

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Returns the <see cref="QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives.FloatingWindowControl"/> being managed, if applicable.
    /// </summary>
    public virtual FloatingWindowControl? GetFloatingWindowControl() => null;

    /// <summary>
    /// Returns the <see cref="Window"/> being managed, if applicable.
    /// </summary>
    public virtual Window? GetWindow() => null;
    #endregion
}
