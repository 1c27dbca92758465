/*
 * Runs a floating preview window during a drag and hands the result to the DockSite when the drag
 * ends. The window's drag events record the pointer position, which the base class reads through
 * GetDragPosition whenever the window moves. RW8 sizes, places and shows the window, then starts
 * drag tracking, and each tracker change shows or hides the window. When the drag completes, the
 * window is hidden, tracking stops, and the close is posted to the dispatcher through
 * DragCompleteState, which can then close the DockHost.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Threading;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

namespace QuaneniaSoftware.Internal;

internal class FloatPreviewPresenter : FloatingWindowPresenterBase
{
    /// <summary>
    /// Last pointer position reported by the window's drag events. It is null outside a drag, so
    /// GetDragPosition then gives the base class nothing to report.
    /// </summary>
    private PixelPoint? dragPosition;

    public FloatPreviewPresenter(DockHost host)
        : base(host)
    {
        ChromedWindow window = GetWindow();
        if (((window != null)))
        {
            // Only the content is dimmed to 0.4. The window's own opacity is switched separately
            // between 0 and 1 by OnDragTrackerStateChanged.
            FloatPreview preview = new FloatPreview() { Opacity = 0.4 };
            window.Content = preview;
        }
    }

    private void OnDragStarted(object sender, jU2 e)
    {
        dragPosition = e.HUC();
    }

    private void OnDragMoved(object sender, jU2 e)
    {
        dragPosition = e.HUC();
    }

    private void OnDragCompleted(object sender, XUg e)
    {
        // Clearing the position first means any later position change sends no drag-move
        // notification to the DockSite.
        dragPosition = default(PixelPoint?);
        StopDragTracking();

        ChromedWindow window = GetWindow();
        if (((window != null)))
        {
            // The window is hidden at once because the close itself is deferred to the dispatcher
            // below.
            window.Opacity = 0;
            // The state keeps the presenter, cancel flag and site as they are now, so the posted
            // Complete uses this site even if DockSite changes before it runs. WasCanceled is the
            // negation of e.UUT().
            DragCompleteState state = new DragCompleteState();
            state.Presenter = this;
            state.WasCanceled = !e.UUT();
            state.Site = DockSite;
            if (((state.Site != null)))
            {
                // Delay closing until layout is updated
                Dispatcher.UIThread.InvokeAsync(state.Complete, DispatcherPriority.Loaded);
            }
        }
    }

    protected override ChromedWindow CreateWindow()
    {
        return new FloatingPreviewWindow();
    }

    protected override PixelPoint? GetDragPosition()
    {
        return dragPosition;
    }

    protected override void Xnl()
    {
    }

    protected override void Knj()
    {
    }

    protected override void OnDragTrackerStateChanged()
    {
        // Update opacity based on target
        ChromedWindow window = GetWindow();
        if (((window != null)))
        {
            U8Y tracker = GetDragTracker();
            // The window is hidden only when the tracker reports d88() as true and d8W() is
            // non-null. A null tracker leaves the window fully visible.
            bool hasTarget = (tracker?.d88() == true && tracker.d8W() != null);
            window.Opacity = (hasTarget ? 0 : 1);
        }
    }

    protected override void OnWindowChanged(Window oldWindow, Window newWindow)
    {
        FloatingPreviewWindow oldPreviewWindow = oldWindow as FloatingPreviewWindow;
        if (((oldPreviewWindow != null)))
        {
            oldPreviewWindow.dth -= OnDragStarted;
            oldPreviewWindow.Ct9 -= OnDragMoved;
            oldPreviewWindow.dtm -= OnDragCompleted;
        }

        FloatingPreviewWindow newPreviewWindow = newWindow as FloatingPreviewWindow;
        if (((newPreviewWindow != null)))
        {
            newPreviewWindow.dth += OnDragStarted;
            newPreviewWindow.Ct9 += OnDragMoved;
            newPreviewWindow.dtm += OnDragCompleted;
        }
    }

    public override void RW8(bool e, bool l, bool r)
    {
        // Get window and containing DockSite
        ChromedWindow window = GetWindow();
        if (((window != null)))
        {
            DockSite dockSite = DockSite;
            if (((dockSite != null)))
            {
                // anV can resize the window from the opening event before snapping, so Un1 works
                // with the final size.
                anV();

                // Move window to be within screen bounds
                if ((e && dockSite.IsFloatingWindowSnapToScreenEnabled)) { Un1(); }

                // Show window
                Window owner = dockSite.FindAncestorOfType<Window>();
                window.ShowActivated = l;
                if ((owner == null))
                {
                    window.Show();
                }
                else
                {
                    window.Show(owner);
                }

                // Tracking starts only after the window is shown. StartDragTracking does nothing
                // if a tracker already exists.
                StartDragTracking();
            }
        }
    }

    private class FloatingPreviewWindow : ChromedWindow
    {
        public FloatingPreviewWindow()
        {
            Background = Brushes.Transparent;
            CanResize = false;
            IsTitleBarVisible = false;
            ShowInTaskbar = false;
            WindowDecorations = WindowDecorations.None;
            TransparencyLevelHint = new[] { WindowTransparencyLevel.Transparent };
        }

        /// <summary>
        /// Uses ChromedWindow as its style key, so this subclass picks up the ChromedWindow styles.
        /// </summary>
        protected override Type StyleKeyOverride => typeof(ChromedWindow);
    }

    private sealed class DragCompleteState
    {
        public FloatPreviewPresenter Presenter;
        public bool WasCanceled;
        public DockSite Site;

        internal void Complete()
        {
            Site.HbM(Presenter, WasCanceled, OnClosed);
        }

        internal void OnClosed()
        {
            // Once HbM calls back, the host is closed through DhZ, unless the drag was canceled
            // and Site.pkf().dMk passes for this host.
            if ((WasCanceled && Site.pkf().dMk(Presenter.DockHost))) { return; }
            Presenter.DhZ();
        }
    }
}
