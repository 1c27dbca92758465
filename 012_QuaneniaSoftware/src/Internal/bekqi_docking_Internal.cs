/*
 * Hosts a dock host in a floating window inside a dock site and lets the user drag that window
 * with the pointer. The constructor builds a FloatingWindowControl, sizes and places it from the
 * dock host's stored values, and wires the window's location, size and state events back into the
 * dock host. A drag begins in bAH, which captures the pointer on the window, listens to the dock
 * site's pointer events and gets a tracker from the dock site. Pointer moves reposition the
 * window, and release or capture loss ends the drag through StopDrag, which unhooks everything and
 * lets the dock site finish by calling tAy. jqg is a translucent, borderless preview window that
 * closes its dock host when the drag ends, unless a committed drop is accepted.
 */
using System;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using QuaneniaSoftware.Extensions;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Subclasses style the window in hAc. The constructor calls it before any subclass constructor
/// body runs, and wA1 calls it again later, so it must not rely on fields a subclass sets in its
/// own constructor.
/// </summary>
internal abstract class u3J : qpA, hZ5, LZ1
{
    /// <summary>
    /// Assigned only through B3x, so the event handlers and property bindings always follow the
    /// current window.
    /// </summary>
    private FloatingWindowControl floatingWindow;
    /// <summary>
    /// The window's top-left corner minus the pointer position when the drag started, in dock-site
    /// coordinates. For example, a window at (100,50) grabbed at (130,60) gives (-30,-10).
    /// </summary>
    private Avalonia.Point dragOffset;
    private Bj1 dragTracker;
    /// <summary>
    /// Non-null exactly while a drag is active, and StopDrag uses it as its guard.
    /// </summary>
    private IPointer capturedPointer;

    protected abstract void hAc();
    protected u3J(DockHost dockHost)
        : base(dockHost)
    {
        B3x(new FloatingWindowControl(this));
        // Starts from the dock host's stored size and clamps it to the window's limits, so a
        // stored width of 1000 with a MaxWidth of 800 becomes 800.
        U3N().Width = dockHost.GKD().Width.ClampToRange(U3N().MinWidth, U3N().MaxWidth);
        U3N().Height = dockHost.GKD().Height.ClampToRange(U3N().MinHeight, U3N().MaxHeight);
        // The window keeps its default Left/Top when the dock host has no stored location.
        Avalonia.Point? location = dockHost.KKH();
        if (location.HasValue)
        {
            Avalonia.Point value = location.GetValueOrDefault();
            U3N().Left = value.X;
            U3N().Top = value.Y;
        }
        hAc();
    }

    private void OnDragTrackerChanged(object sender, EventArgs e)
    {
        BAR();
    }

    /// <summary>
    /// Stores the location only in the Normal state, so a maximized or minimized position never
    /// overwrites it. The canvas position is updated in every state.
    /// </summary>
    private void OnWindowLocationChanged(object sender, RoutedEventArgs e)
    {
        var window = U3N();
        if (window != null && window.WindowState == Avalonia.Controls.WindowState.Normal)
        {
            SaveLocation();
        }

        UpdateCanvasPosition();
    }

    /// <summary>
    /// Like the location, the size is recorded only while the window is in the Normal state.
    /// </summary>
    private void OnWindowSizeChanged(object sender, RoutedEventArgs e)
    {
        var dockHost = DockHost;
        if (dockHost != null)
        {
            var window = U3N();
            if (window != null && window.WindowState == Avalonia.Controls.WindowState.Normal)
            {
                dockHost.xK4(window.Bounds.Size);
            }
        }
    }

    private void OnWindowStateChanged(object sender, RoutedEventArgs e)
    {
        var dockHost = DockHost;
        if (dockHost != null)
        {
            var window = U3N();
            if (window != null)
            {
                dockHost.Fsa(window.WindowState);
            }
        }
    }

    /// <summary>
    /// The requested top-left is the pointer position plus dragOffset, passed through
    /// GetAdjustedBounds. With offset (-30,-10) and the pointer at (200,100), the request is
    /// (170,90). The dock site is then told where the pointer is.
    /// </summary>
    private void MoveWindowWithPointer(DockSite dockSite, PointerEventArgs e)
    {
        var window = U3N();
        if (window != null)
        {
            Avalonia.Point position = e.GetPosition(dockSite);
            Avalonia.Rect bounds = window.LayoutBounds.WithX(position.X + dragOffset.X).WithY(position.Y + dragOffset.Y);
            Avalonia.Rect adjustedBounds = window.GetAdjustedBounds(bounds, (ResizeOperation)61440);
            window.Left = adjustedBounds.X;
            window.Top = adjustedBounds.Y;
            dockSite.NotifyWindowDragMove(position);
        }
    }

    private void EndDrag()
    {
        StopDrag(true);
    }
    /// <summary>
    /// Returns at once when no drag is active, so repeated calls are harmless. commit is true on
    /// release or capture loss, and false when fAg or StartDrag cancels. If DockSite is null, tAy
    /// is never called.
    /// </summary>
    private void StopDrag(bool commit)
    {
        if (capturedPointer == null)
        {
            return;
        }

        if (M3W() != null)
        {
            M3W().DNI(OnDragTrackerChanged);
            i3A(null);
        }

        DockSite dockSite = DockSite;
        if (dockSite != null)
        {
            dockSite.PointerCaptureLost -= OnDockSiteDragEnded;
            dockSite.PointerMoved -= OnDockSitePointerMoved;
            dockSite.PointerReleased -= OnDockSiteDragEnded;
            // tAy runs inside the callback handed to oLb, so the dock site decides when it runs.
            dockSite.oLb(this, commit, delegate
            {
                tAy(commit);
            });
        }

        // The dock-site handlers are removed above, before the capture is released here.
        capturedPointer.Capture(null);
        capturedPointer = null;
    }

    private void SaveLocation()
    {
        var dockHost = DockHost;
        if (dockHost != null)
        {
            dockHost.QKm(yAa());
        }
    }

    /// <summary>
    /// Copies Left/Top to the Canvas attached properties so a Canvas parent places the window where
    /// those values say.
    /// </summary>
    private void UpdateCanvasPosition()
    {
        var window = U3N();
        if (window != null)
        {
            Canvas.SetLeft(window, window.Left);
            Canvas.SetTop(window, window.Top);
        }
    }
    internal FloatingWindowControl U3N()
    {
        return floatingWindow;
    }

    /// <summary>
    /// Passing the current window does nothing. The old window loses its handlers and its bound
    /// Icon, IconTemplate and Title. A new window gets handlers and one-way bindings from the dock
    /// host, but the bindings are added only when a dock host exists. Passing null just detaches.
    /// </summary>
    internal void B3x(FloatingWindowControl window)
    {
        if (floatingWindow == window)
        {
            return;
        }

        if (floatingWindow != null)
        {
            floatingWindow.LocationChanged -= OnWindowLocationChanged;
            floatingWindow.SizeChanged -= OnWindowSizeChanged;
            floatingWindow.StateChanged -= OnWindowStateChanged;
            floatingWindow.ClearValue<object>(WindowControl.IconProperty);
            floatingWindow.ClearValue<Avalonia.Controls.Templates.IDataTemplate>(WindowControl.IconTemplateProperty);
            floatingWindow.ClearValue<string>(WindowControl.TitleProperty);
        }

        floatingWindow = window;
        if (floatingWindow != null)
        {
            floatingWindow.LocationChanged += OnWindowLocationChanged;
            floatingWindow.SizeChanged += OnWindowSizeChanged;
            floatingWindow.StateChanged += OnWindowStateChanged;
            var dockHost = DockHost;
            if (dockHost != null)
            {
                floatingWindow.BindToProperty(WindowControl.IconProperty, dockHost, DockHost.IconProperty, BindingMode.OneWay, null, null);
                floatingWindow.BindToProperty(WindowControl.IconTemplateProperty, dockHost, DockHost.IconTemplateProperty, BindingMode.OneWay, null, null);
                floatingWindow.BindToProperty(WindowControl.TitleProperty, dockHost, DockHost.TitleProperty, BindingMode.OneWay, null, null);
            }
        }
    }
    /// <summary>
    /// Cancels any drag that is in progress without committing it.
    /// </summary>
    public override void fAg()
    {
        StopDrag(false);
    }
    protected Bj1 M3W()
    {
        return dragTracker;
    }

    private void i3A(Bj1 tracker)
    {
        dragTracker = tracker;
    }
    /// <summary>
    /// Returns (0,0) when there is no window.
    /// </summary>
    public Avalonia.Point yAa()
    {
        var window = U3N();
        if (window == null)
        {
            return default(Avalonia.Point);
        }

        return new Avalonia.Point(window.Left, window.Top);
    }

    public void AAT(Avalonia.Point location)
    {
        var window = U3N();
        if (window != null)
        {
            window.Left = location.X;
            window.Top = location.Y;
        }
    }
    /// <summary>
    /// Runs only for a Normal-state window that has both a host and a site. Handlers of hLC may
    /// replace the Size they receive, which starts as the host's stored size. A dimension is
    /// applied only when it differs by more than the IsCloseTo tolerance.
    /// </summary>
    protected override void oAE()
    {
        var window = U3N();
        if (window != null && window.WindowState == Avalonia.Controls.WindowState.Normal)
        {
            var dockHost = DockHost;
            if (dockHost != null)
            {
                var dockSite = DockSite;
                if (dockSite != null)
                {
                    Size size = dockHost.GKD();
                    FloatingWindowOpeningEventArgs args = new FloatingWindowOpeningEventArgs(dockHost)
                    {
                        Size = size
                    };
                    dockSite.hLC(args);
                    Size newSize = args.Size;
                    if (!size.Width.IsCloseTo(newSize.Width))
                    {
                        window.Width = newSize.Width;
                    }

                    if (!size.Height.IsCloseTo(newSize.Height))
                    {
                        window.Height = newSize.Height;
                    }
                }
            }
        }
    }

    /// <summary>
    /// DockSite is read before DockHost is cleared. The window is emptied and handed to oLq, then
    /// B3x(null) unsubscribes from it.
    /// </summary>
    protected override void wA0()
    {
        var window = U3N();
        if (window == null)
        {
            return;
        }

        var dockSite = DockSite;
        window.Content = null;
        DockHost = null;
        if (dockSite != null)
        {
            dockSite.oLq(window);
        }

        B3x(null);
    }

    /// <summary>
    /// Copies the host's window state to the window only when the two differ.
    /// </summary>
    protected override void AAm()
    {
        var dockHost = DockHost;
        if (dockHost != null)
        {
            var window = U3N();
            if (window != null && window.WindowState != dockHost.Usu())
            {
                window.WindowState = dockHost.Usu();
            }
        }
    }

    protected override void wA1()
    {
        hAc();
    }
    /// <summary>
    /// Limits add border, padding and, unless LayoutKind is (N87)1, a 28-unit title bar. With
    /// borders of 1, padding of 4 and a minimum size of 100x40, MinWidth is max(136,110)=136 and
    /// MinHeight is max(50,78)=78. A maximum is never allowed below its minimum.
    /// </summary>
    protected override void NAD()
    {
        var dockHost = DockHost;
        if (dockHost != null)
        {
            var window = U3N();
            if (window != null)
            {
                var borderThickness = window.BorderThickness;
                double titleBarHeight = (dockHost.LayoutKind != (N87)1) ? 28.0 : 0.0;
                var minSize = dockHost.rsD();
                var maxSize = dockHost.EsH();
                var padding = dockHost.Padding;
                window.MinWidth = Math.Max(136.0, borderThickness.Left + padding.Left + minSize.Width + padding.Right + borderThickness.Right);
                window.MinHeight = Math.Max(50.0, borderThickness.Top + titleBarHeight + padding.Top + minSize.Height + padding.Bottom + borderThickness.Bottom);
                window.MaxWidth = Math.Max(window.MinWidth, borderThickness.Left + padding.Left + maxSize.Width + padding.Right + borderThickness.Right);
                window.MaxHeight = Math.Max(window.MinHeight, borderThickness.Top + titleBarHeight + padding.Top + maxSize.Height + padding.Bottom + borderThickness.Bottom);
            }
        }
    }

    /// <summary>
    /// Called each time the drag tracker changes.
    /// </summary>
    protected virtual void BAR()
    {
    }

    /// <summary>
    /// Called through the dock site when a drag stops, with the commit flag.
    /// </summary>
    protected virtual void tAy(bool commit)
    {
    }

    /// <summary>
    /// Without sizeToContent, this applies the opening size and, when asked and enabled, snaps the
    /// window to the screen. With sizeToContent, it sets Width/Height to NaN so the window measures
    /// without limits, then rounds the desired size up, so 312.4 becomes 313.
    /// </summary>
    public override void nAu(bool snapToScreen, bool activate, bool sizeToContent)
    {
        var dockSite = DockSite;
        if (dockSite != null)
        {
            var window = U3N();
            if (window != null)
            {
                if (!sizeToContent)
                {
                    oAE();
                    if (snapToScreen && dockSite.IsFloatingWindowSnapToScreenEnabled)
                    {
                        EA4();
                    }
                }

                dockSite.cLc(window);
                if (sizeToContent)
                {
                    window.UpdateLayout();
                    window.Width = double.NaN;
                    window.Height = double.NaN;
                    window.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    window.Width = Math.Ceiling(window.DesiredSize.Width);
                    window.Height = Math.Ceiling(window.DesiredSize.Height);
                }
            }
        }
    }

    /// <summary>
    /// Snaps the window against a rectangle at the origin the size of the dock site, using the
    /// site's threshold, and writes only the coordinates that changed.
    /// </summary>
    protected override void EA4()
    {
        var dockSite = DockSite;
        if (dockSite != null)
        {
            var window = U3N();
            if (window != null)
            {
                Rect r = new Rect(default(Avalonia.Point), dockSite.Bounds.Size);
                Rect adjustedRect = qpA.T3O(window.LayoutBounds, r, dockSite.FloatingWindowSnapToScreenThreshold);
                if (!window.Left.IsCloseTo(adjustedRect.Left))
                {
                    window.Left = adjustedRect.Left;
                }

                if (!window.Top.IsCloseTo(adjustedRect.Top))
                {
                    window.Top = adjustedRect.Top;
                }
            }
        }
    }
    public override FloatingWindowControl uAK()
    {
        return U3N();
    }

    /// <summary>
    /// Cancels any earlier drag first. Hooks must be in place before capture is taken, and the
    /// tracker is subscribed last.
    /// </summary>
    private void StartDrag(PointerEventArgs e)
    {
        StopDrag(false);
        if (DockHost != null)
        {
            DockSite dockSite = DockSite;
            if (dockSite != null)
            {
                FloatingWindowControl window = U3N();
                if (window != null)
                {
                    dockSite.PointerCaptureLost += OnDockSiteDragEnded;
                    dockSite.PointerMoved += OnDockSitePointerMoved;
                    dockSite.PointerReleased += OnDockSiteDragEnded;
                    Avalonia.Point position = e.GetPosition(dockSite);
                    dragOffset = new Avalonia.Point(window.Left - position.X, window.Top - position.Y);
                    capturedPointer = e.Pointer;
                    capturedPointer.Capture(window);
                    i3A(dockSite.jLY(this));
                    M3W().WNO(OnDragTrackerChanged);
                }
            }
        }
    }

    private void OnDockSitePointerMoved(object sender, PointerEventArgs e)
    {
        if (sender is DockSite dockSite)
        {
            MoveWindowWithPointer(dockSite, e);
        }
    }

    private void OnDockSiteDragEnded(object sender, EventArgs e)
    {
        EndDrag();
    }
    /// <summary>
    /// An inactive window is activated first. A non-zero pending vector from the host is reset to
    /// zero and subtracted once, so (10,-5) moves the window left by 10 and down by 5. VLJ runs
    /// before the drag starts.
    /// </summary>
    protected override void bAH(R8E args)
    {
        var window = U3N();
        if (window != null)
        {
            if (!window.IsActive)
            {
                nAu(false, true, false);
            }

            var dockSite = DockSite;
            if (dockSite != null)
            {
                PointerPressedEventArgs pressedArgs = args.d84();
                if (pressedArgs != null)
                {
                    Avalonia.Vector? pendingOffset = DockHost?.NKN();
                    if (pendingOffset.HasValue)
                    {
                        Avalonia.Vector offset = pendingOffset.GetValueOrDefault();
                        if (offset != Avalonia.Vector.Zero)
                        {
                            DockHost.IKx(Avalonia.Vector.Zero);
                            if (offset.X != 0.0)
                            {
                                window.Left -= offset.X;
                            }

                            if (offset.Y != 0.0)
                            {
                                window.Top -= offset.Y;
                            }
                        }
                    }

                    dockSite.VLJ();
                    StartDrag(pressedArgs);
                }
            }
        }
    }
}

/// <summary>
/// A preview window at 0.4 opacity holding a FloatPreview. hAc has already stripped its chrome
/// during the base constructor.
/// </summary>
internal class jqg : u3J
{
    public jqg(DockHost dockHost)
        : base(dockHost)
    {
        var preview = new FloatPreview();
        U3N().Opacity = 0.4;
        U3N().Content = preview;
    }
    /// <summary>
    /// Hides the preview completely while the tracker reports djb() and a non-null Tji. Otherwise
    /// the opacity goes back to 0.4.
    /// </summary>
    protected override void BAR()
    {
        var window = U3N();
        if (window != null)
        {
            var tracker = M3W();
            if (tracker != null && tracker.djb() && (tracker.Tji() != null))
            {
                window.Opacity = 0.0;
            }
            else
            {
                window.Opacity = 0.4;
            }
        }
    }

    /// <summary>
    /// A committed drop that wn6 accepts leaves the host open. A cancel, a refusal, or a missing
    /// DockSite (null makes the test false) clears PsJ and tsp and closes the host.
    /// </summary>
    protected override void tAy(bool commit)
    {
        if (commit)
        {
            if (DockSite?.CXB().wn6(DockHost) ?? false)
            {
                return;
            }
        }

        var dockHost = DockHost;
        if (dockHost != null)
        {
            dockHost.PsJ(null);
            dockHost.tsp = null;
            dockHost.Close(true);
        }
    }
    /// <summary>
    /// Strips background, border, title bar and shadow so only the semi-transparent preview shows.
    /// </summary>
    protected override void hAc()
    {
        var window = U3N();
        if (window != null)
        {
            window.Background = null;
            window.BorderThickness = new Thickness(0.0);
            window.HasTitleBar = false;
            window.IsShadowEnabled = false;
        }
    }
}
