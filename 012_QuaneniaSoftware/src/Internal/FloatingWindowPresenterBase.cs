/*
 * Manages the ChromedWindow tied to a DockHost and keeps the two in step. The constructor gets the
 * window from the derived CreateWindow, sizes and places it from the host, and attaches it with
 * SetWindow. SetWindow wires the window's events and one-way bindings for icon, title and flow
 * direction. Window events push size, position and state back to the host and route user closes
 * through host.Close. The isWindowClosing flag stops NnG from closing the same window again during
 * that call. Drag tracking, screen snapping and min/max size limits are helpers that derived
 * presenters share.
 */
#define CODE_ANALYSIS

using System;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Threading;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Converters;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

namespace QuaneniaSoftware.Internal;

internal abstract class FloatingWindowPresenterBase : QaH, IpQ, upK
{
    /// <summary>
    /// Set only while OnWindowClosing runs host.Close. NnG checks it and skips window.Close, so a
    /// close that starts from this window is not started again.
    /// </summary>
    private bool isWindowClosing;
    private ChromedWindow window;
    /// <summary>
    /// Read through uhT by UnO, which computes min and max window sizes only while this is true.
    /// The constructor sets it with PhA(true).
    /// </summary>
    private bool constrainSize;
    private U8Y dragTracker;

    protected abstract PixelPoint? GetDragPosition();
    protected abstract ChromedWindow CreateWindow();
    /// <summary>
    /// The attribute takes effect only because CODE_ANALYSIS is defined at the top of the file.
    /// CreateWindow, and OnWindowChanged through SetWindow, run before the derived constructor
    /// body. Overrides must therefore not depend on state that constructor sets.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Usage",
        "CA2214:DoNotCallOverridableMethodsInConstructors")]
    protected FloatingWindowPresenterBase(DockHost host)
        : base(host)
    {
        // Create window
        ChromedWindow newWindow = CreateWindow();
        PhA(true);
        // Each dimension of host.mVv() is limited by the new window's own min and max. For
        // example, a width of 1000 with MaxWidth 800 becomes 800.
        newWindow.Width = host.mVv().Width.ClampToRange(newWindow.MinWidth, newWindow.MaxWidth);
        newWindow.Height = host.mVv().Height.ClampToRange(newWindow.MinHeight, newWindow.MaxHeight);
        Point? location = host.wVn();
        if (location != null)
        {
            // Rounds the host's stored location to whole pixels. A null location leaves placement
            // to CenterOwner instead.
            PixelPoint position = new PixelPoint((int)location.Value.X.Round(), (int)location.Value.Y.Round());
            newWindow.WindowStartupLocation = WindowStartupLocation.Manual;
            newWindow.MoveTo(position);
        }
        else
        {
            newWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        // Attached last, so the window's handlers and bindings see the size and position already
        // set.
        SetWindow(newWindow);
    }

    private void OnDragTrackerChanged(object sender, EventArgs e)
    {
        OnDragTrackerStateChanged();
    }

    private void OnWindowClosed(object sender, EventArgs e)
    {
        ChromedWindow currentWindow = GetWindow();
        if (((currentWindow != null)))
        {
            // Content is detached so the closed window no longer holds the visual tree.
            currentWindow.Content = null;
        }

        // Runs before SetWindow(null), so overrides can still reach the window through GetWindow.
        OnWindowClosedCore();

        // Clean-up any associated reference
        SetWindow(null);
    }

    private void OnWindowClosing(object sender, WindowClosingEventArgs e)
    {
        // Only WindowClosing reasons reach the host. Other close reasons go ahead without asking
        // it.
        if ((e.CloseReason == WindowCloseReason.WindowClosing))
        {
            if (!isWindowClosing && !e.Cancel)
            {
                DockHost host = DockHost;
                if (((host != null)))
                {
                    if ((host.CanClose))
                    {
                        try
                        {
                            // The flag is set around host.Close and reset in finally even if Close
                            // throws. If NnG runs during this call, it leaves the already-closing
                            // window alone.
                            isWindowClosing = true;
                            // The close goes ahead only when host.Close returns true. A false
                            // result keeps the window open.
                            e.Cancel = !host.Close(host.KG8());
                        }
                        finally
                        {
                            isWindowClosing = false;
                        }
                    }
                    else
                    {
                        // A host that cannot close keeps its window open.
                        e.Cancel = true;
                    }
                }
            }
        }
    }

    private void OnWindowLoaded(object sender, RoutedEventArgs e)
    {
        OnWindowLoadedCore();
    }

    private void OnWindowPositionChanged(object sender, PixelPointEventArgs e)
    {
        ChromedWindow currentWindow = GetWindow();
        if (((currentWindow != null)))
        {
            DockHost host = DockHost;
            if (((host != null)))
            {
                // Only a Normal window updates the host location, so maximized or minimized
                // positions never overwrite it.
                if (((currentWindow.WindowState == WindowState.Normal)))
                {
                    UpdateHostLocation();
                }

                DockSite dockSite = DockSite;
                if (((dockSite != null)))
                {
                    // The drag-move point is the derived class's pointer position, not the window
                    // position. Nothing is sent while GetDragPosition is null.
                    if (dockSite.U39())
                    {
                        PixelPoint position;
                        PixelPoint? dragPosition = GetDragPosition();
                        if (((dragPosition.HasValue)))
                        {
                            position = dragPosition.GetValueOrDefault();
                            dockSite.NotifyWindowDragMove(new Point(position.X, position.Y));
                        }
                    }
                }
            }
        }
    }

    private void OnWindowSizeChanged(object sender, SizeChangedEventArgs e)
    {
        ChromedWindow currentWindow = GetWindow();
        if (((currentWindow != null)))
        {
            DockHost host = DockHost;
            if (((host != null)))
            {
                Size newSize = e.NewSize;

                // Update window dimension field since it might be data-bound to docked size
                tpx dockWindow = host.Child as tpx;
                if (((dockWindow != null)))
                {
                    // Only the dimension that differs from host.mVv() changes. With mVv at 300x200
                    // and a new size of 350x200, DockedSize width becomes 350 and its height stays
                    // as it was.
                    if ((!host.mVv().Width.IsCloseTo(newSize.Width)))
                    {
                        dockWindow.DockedSize = new Size(newSize.Width, dockWindow.DockedSize.Height);
                    }

                    if ((!host.mVv().Height.IsCloseTo(newSize.Height)))
                    {
                        dockWindow.DockedSize = new Size(dockWindow.DockedSize.Width, newSize.Height);
                    }
                }

                if (((currentWindow.WindowState == WindowState.Normal)))
                {
                    // As with location, only a Normal window passes its size to the host.
                    host.lVI(newSize);
                }
            }
        }
    }

    private void OnWindowStateChanged(object sender, EventArgs e)
    {
        ChromedWindow currentWindow = GetWindow();
        if (((currentWindow != null)))
        {
            DockHost host = DockHost;
            if (((host != null)))
            {
                host.iGQ(currentWindow.WindowState);
                OnWindowStateChangedCore();
            }
        }
    }

    private void UpdateHostLocation()
    {
        DockHost host = DockHost;
        if (((host != null)))
        {
            host.cVm(new Point(pW9().X, pW9().Y));
        }
    }

    internal ChromedWindow GetWindow()
    {
        return window;
    }

    internal void SetWindow(ChromedWindow value)
    {
        // Returning on the same window prevents handlers from being attached twice.
        if (((window == value)))
        {
            return;
        }

        ChromedWindow oldWindow = window;
        if (((window != null)))
        {
            // Remove events
            window.Closed -= OnWindowClosed;
            window.Closing -= OnWindowClosing;
            window.Loaded -= OnWindowLoaded;
            window.PositionChanged -= OnWindowPositionChanged;
            window.SizeChanged -= OnWindowSizeChanged;
            // ctw and HtP are used as a pair here for the state-change handler.
            window.ctw(OnWindowStateChanged);

            // Reset dynamic bindings
            window.ClearValue(Window.IconProperty);
            window.ClearValue(Window.TitleProperty);
            window.ClearValue(Visual.FlowDirectionProperty);
        }

        window = value;
        if (((window != null)))
        {
            // Add events
            window.Closed += OnWindowClosed;
            window.Closing += OnWindowClosing;
            window.Loaded += OnWindowLoaded;
            window.PositionChanged += OnWindowPositionChanged;
            window.SizeChanged += OnWindowSizeChanged;
            window.HtP(OnWindowStateChanged);

            // Bind properties
            DockHost host = DockHost;
            if (((host != null)))
            {
                // Icon and title flow one way from the host into the window, with the icon going
                // through WindowIconConverter. Flow direction comes from the DockSite.
                window.BindToProperty(
                    Window.IconProperty,
                    host,
                    DockHost.IconProperty,
                    BindingMode.OneWay,
                    new WindowIconConverter(),
                    host.IconTemplate);

                window.BindToProperty(
                    Window.TitleProperty,
                    host,
                    DockHost.TitleProperty,
                    BindingMode.OneWay,
                    null,
                    null);

                DockSite dockSite = DockSite;
                if (((dockSite != null)))
                {
                    window.BindToProperty(
                        Visual.FlowDirectionProperty,
                        dockSite,
                        Visual.FlowDirectionProperty,
                        BindingMode.OneWay,
                        null,
                        null);
                }
            }
        }

        // Called after the field is updated, so GetWindow already returns the new window inside
        // overrides.
        OnWindowChanged(oldWindow, window);
    }

    protected override void anV()
    {
        // Get window, DockHost, and DockSite
        ChromedWindow currentWindow = GetWindow();
        if (((currentWindow != null)))
        {
            // Runs only for a Normal window. The host size goes out in
            // FloatingWindowOpeningEventArgs through dockSite.PbS, and only the dimensions a
            // handler changed are written back to the window.
            if (((currentWindow.WindowState == WindowState.Normal)))
            {
                DockHost host = DockHost;
                if (((host != null)))
                {
                    DockSite dockSite = DockSite;
                    if (((dockSite != null)))
                    {
                        Size size = host.mVv();
                        FloatingWindowOpeningEventArgs args = new FloatingWindowOpeningEventArgs(host) { Size = size };
                        dockSite.PbS(args);

                        // Update window dimensions
                        Size newSize = args.Size;
                        if ((!size.Width.IsCloseTo(newSize.Width)))
                        {
                            currentWindow.Width = newSize.Width;
                        }

                        if ((!size.Height.IsCloseTo(newSize.Height)))
                        {
                            currentWindow.Height = newSize.Height;
                        }
                    }
                }
            }
        }
    }

    protected void StartDragTracking()
    {
        // An existing tracker is kept, so repeated calls never subscribe twice.
        if (((GetDragTracker() == null)))
        {
            DockSite dockSite = DockSite;
            if (((dockSite != null)) && (((DockHost != null))))
            {
                U8Y tracker = dockSite.jbu(this);
                tracker.a8m(OnDragTrackerChanged);
                SetDragTracker(tracker);
            }
        }
    }

    public override void uWi()
    {
        // Makes the same HbM call as a finished drag, with false for the second argument and no
        // callback.
        DockSite?.HbM(this, false, null);
    }

    public bool uhT()
    {
        return constrainSize;
    }

    public void PhA(bool value)
    {
        constrainSize = value;
    }

    public void DhZ()
    {
        // Close the host
        DockHost host = DockHost;
        if (((host != null)))
        {
            // Acts only when host.KG8() is true. It then calls Tfc(null), clears CfV, and calls
            // Close(true).
            if (host.KG8())
            {
                host.Tfc(null);
                host.CfV = null;
                host.Close(true);
            }
        }
    }

    protected void StopDragTracking()
    {
        if (((GetDragTracker() != null)))
        {
            // The handler is removed before the reference is dropped, so the old tracker can no
            // longer call back.
            GetDragTracker().L8P(OnDragTrackerChanged);
            SetDragTracker(null);
        }
    }

    protected U8Y GetDragTracker()
    {
        return dragTracker;
    }

    private void SetDragTracker(U8Y value)
    {
        dragTracker = value;
    }

    public PixelPoint pW9()
    {
        ChromedWindow currentWindow = GetWindow();
        if (((currentWindow == null)))
        {
            // With no window, the position is reported as the origin rather than null. hWe below
            // likewise does nothing without a window.
            return PixelPoint.Origin;
        }

        return currentWindow.Position;
    }

    public void hWe(PixelPoint value)
    {
        GetWindow()?.MoveTo(value);
    }

    protected override void NnG()
    {
        if (((DockHost != null)))
        {
            // DockHost is cleared before the window closes. If OnWindowClosing runs for that
            // close, it finds no host and leaves e.Cancel alone.
            DockHost = null;
            if ((!isWindowClosing))
            {
                window?.Close();
            }
        }
    }

    protected override void lnf(rl7 e)
    {
        // Get window
        ChromedWindow currentWindow = GetWindow();
        if (((currentWindow == null)))
        {
            return;
        }

        // Update position from mouse capture movement
        bool isCaptured = YiL.JiK(e.QlM());
        // While YiL.JiK holds for e.QlM(), the window moves by e.zl2() converted to screen units.
        // A zero delta causes no move.
        if (((isCaptured && e.zl2() != Vector.Zero)))
        {
            currentWindow.MoveBy(currentWindow.VectorToScreen(e.zl2()));
        }

        // Update position from host header capture that occurred on another top-level
        if ((!isCaptured))
        {
            Vector? pendingDelta = DockHost?.rVw();
            if (((pendingDelta.HasValue)))
            {
                Vector delta = pendingDelta.GetValueOrDefault();
                if ((delta != Vector.Zero))
                {
                    // The pending delta is reset before the window moves, so it is applied once.
                    // The window moves by the negated delta.
                    DockHost.fVH(Vector.Zero);

                    // When moving from window to window, use a window location
                    // mapping that's based on relative screen location
                    currentWindow.MoveBy(currentWindow.VectorToScreen(-delta));
                }
            }
        }

        // Activate window if needed
        if ((!currentWindow.IsActive))
        {
            // An inactive window is shown again through RW8 with activation requested.
            RW8(false, true, false);
        }

        // Invoke window move notification
        currentWindow.it6(e.QlM(), e.Fla());
    }

    protected override void UnO()
    {
        if ((uhT()))
        {
            DockHost host = DockHost;
            if (((host != null)))
            {
                ChromedWindow currentWindow = GetWindow();
                if (((currentWindow != null)))
                {
                    Thickness border = currentWindow.BorderThickness;
                    // The title bar counts toward height only when LayoutKind is not
                    // kl8.MdiWindow.
                    double titleBarHeight = (host.LayoutKind == kl8.MdiWindow ? 0 : currentWindow.TitleBarMinHeight);
                    Size minSize = host.KGd();
                    Size maxSize = host.iGP();
                    Thickness padding = host.Padding;
                    // Each limit is border plus padding plus host content size on each side. For
                    // example, border 1, padding 2 and minimum content 100 give 106, raised to the
                    // 136 floor. A height of 1+30+2+10+2+1=46 is raised to 50.
                    currentWindow.MinWidth = Math.Max(
                       136,
                       border.Left + padding.Left + minSize.Width + padding.Right + border.Right);
                    currentWindow.MinHeight = Math.Max(
                       50,
                       border.Top + titleBarHeight + padding.Top + minSize.Height + padding.Bottom + border.Bottom);
                    // Maximums are never below the minimums just set. A host maximum smaller than
                    // its minimum therefore pins the window to MinWidth or MinHeight.
                    currentWindow.MaxWidth = Math.Max(
                       currentWindow.MinWidth,
                       border.Left + padding.Left + maxSize.Width + padding.Right + border.Right);
                    currentWindow.MaxHeight = Math.Max(
                       currentWindow.MinHeight,
                       border.Top + titleBarHeight + padding.Top + maxSize.Height + padding.Bottom + border.Bottom);
                }
            }
        }
    }

    protected virtual void OnDragTrackerStateChanged()
    {
    }

    protected virtual void OnWindowChanged(Window oldWindow, Window newWindow)
    {
    }

    protected virtual void OnWindowClosedCore()
    {
    }

    protected virtual void OnWindowLoadedCore()
    {
    }

    protected override void Un1()
    {
        // Get window
        ChromedWindow currentWindow = GetWindow();
        if (((currentWindow != null)))
        {
            DockSite dockSite = DockSite;
            if (((dockSite != null)))
            {
                // A loaded window asks Screens for its own screen. Before loading, the screen is
                // looked up from pixel bounds built from Position and the scaled size.
                Screen screen = currentWindow.IsLoaded
                    ? currentWindow.Screens.ScreenFromWindow(currentWindow)
                    : currentWindow.Screens.ScreenFromBounds(new PixelRect(currentWindow.Position, currentWindow.SizeToScreen(new Size(currentWindow.Width, currentWindow.Height))));
                if (((screen != null)))
                {
                    // The threshold is in device-independent units, so scaling turns it into
                    // pixels. For example, 10 at scaling 1.5 gives 15.
                    double threshold = dockSite.FloatingWindowSnapToScreenThreshold * screen.Scaling;
                    PixelRect bounds = new PixelRect(currentWindow.Position, currentWindow.SizeToScreen(new Size(currentWindow.Width, currentWindow.Height)));
                    // Both rectangles are already in pixels, so they convert with scale 1. Only
                    // the position from QaH.uaz is applied, and the size is not changed.
                    PixelRect snappedBounds = PixelRect.FromRect(QaH.uaz(bounds.ToRect(1), screen.WorkingArea.ToRect(1), threshold), 1);
                    currentWindow.MoveTo(snappedBounds.Position);
                }
            }
        }
    }

    protected virtual void OnWindowStateChangedCore()
    {
    }

    protected virtual void OnWindowNotify()
    {
    }

    public override Window LWH()
    {
        // Returns the same window field as GetWindow.
        return window;
    }
}
