/*
 * Hosts a floating dock host in an operating-system window and adds magnetic snapping to its drags
 * and native resizes. OpenWindow creates a SystemChromedWindow, and OnUndocking wires its drag,
 * activation and title-bar events to handlers that report drag progress to the dock site. When the
 * drag stops, the window is docked or its expanding dock is reset. The chromed window gathers the
 * other dock hosts' window bounds at drag start or on the first WM_SIZING message. It passes them
 * to MagnetismHelper on every move or sizing message and drops them when the drag or the size/move
 * loop ends. Show displays a non-Normal window as Normal first and keeps the earlier state for
 * OnUpdateMaximizeState to reapply.
 */
using QuaneniaSoftware.UI.Avalonia.Controls;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace QuaneniaSoftware.Internal {
	
	/// <summary>
	/// Provides a docking window implementation that is backed by an operating system window.
	/// </summary>
	internal class SystemWindow : SingleWindow {

		// Private instance fields
		private ExpandingDock? lastExpandingDock;
		/// <summary>
		/// Holds the grab point from the latest drag start or move and is exposed through
		/// LastPosition. It is reset to null when the drag stops.
		/// </summary>
		private PixelPoint? lastPosition;
		/// <summary>
		/// Holds the state that Show replaced with Normal. OnUpdateMaximizeState applies it once
		/// and then clears it.
		/// </summary>
		private WindowState? restoreWindowState;

		// Private type declarations
		#region ExtensionMethods

		private static class ExtensionMethods {

			/// <summary>
			/// Reads the native rectangle that lParam points to and turns its four edges into a
			/// position and a size.
			/// </summary>
			public static PixelRect ToPixelRect(nint lparam) {
				var rect = Marshal.PtrToStructure<NativeRect>(lparam);
				return rect.ToPixelRect();
			}

			/// <summary>
			/// Maps the edge code carried in wParam to a ResizeOperation. Any other value yields
			/// null, and WndProc then leaves the rectangle untouched.
			/// </summary>
			public static ResizeOperation? ToResizeOperation(nint wparam) {
				return wparam.ToInt32() switch {
					4 => ResizeOperation.TopLeft,
					3 => ResizeOperation.Top,
					5 => ResizeOperation.TopRight,
					2 => ResizeOperation.Right,
					8 => ResizeOperation.BottomRight,
					6 => ResizeOperation.Bottom,
					7 => ResizeOperation.BottomLeft,
					1 => ResizeOperation.Left,
					_ => null,
				};
			}

		}
		#endregion
		#region NativeRect

		/// <summary>
		/// Holds four ints ordered left, top, right, bottom, marshalled to and from the sizing
		/// rectangle buffer.
		/// </summary>
		internal struct NativeRect {

			public int left;
			public int top;
			public int right;
			public int bottom;

			public static NativeRect FromPixelRect(PixelRect value) {
				return new() {
					bottom = value.Bottom,
					left = value.X,
					right = value.Right,
					top = value.Y,
				};
			}

			/// <summary>
			/// Width and height are edge differences: for example, left 10 and right 110 give a
			/// width of 100.
			/// </summary>
			public readonly PixelRect ToPixelRect() => new PixelRect(this.left, this.top, this.right - this.left, this.bottom - this.top);

		}
		#endregion
		#region SystemChromedWindow

		/// <summary>
		/// A chromed window that is itself a magnet source and snaps its own drag positions and
		/// sizing rectangles against the other dock host windows.
		/// </summary>
		private class SystemChromedWindow : QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives.ChromedWindow, IMagnetSource {

			// Private instance fields
			private PixelVector? dragGrabPointOffsetInWindow;
			/// <summary>
			/// The gap and snap distance are copied from the dock site each time InitMagnetSettings
			/// runs.
			/// </summary>
			private double gap;
			private bool isWindowStateMaximizingAfterShow;
			private double snapDistance;
			/// <summary>
			/// Holds the sources for the current operation. Null means there is nothing to snap to,
			/// and WndProc also treats null as a signal to initialize.
			/// </summary>
			private List<IMagnetSource>? windows;

			// Protected instance properties
			protected override Type StyleKeyOverride { get => typeof(QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives.ChromedWindow); }

			// Explicit interface properties
			Rect IMagnetSource.Bounds { get => base.Bounds; }

			// Private instance methods
			private void ClearMagnetSettings() {
				// The grab offset is cleared together with the sources, so the next drag measures
				// a fresh offset.
				this.windows = null;
				this.dragGrabPointOffsetInWindow = null;
			}

			/// <summary>
			/// The first call records the offset between the passed point and the proposed
			/// top-left, so dx and dy start at zero. Later calls move the proposed bounds so they
			/// keep that offset. Example: offset (20, 5), point (520, 305) and proposed (480, 300)
			/// give dx 20 and dy 0, which moves the rectangle to (500, 300) before snapping.
			/// </summary>
			private Rect GetSnappedBounds(PixelPoint windowNextPosition, Rect windowNextBounds) {
				var result = windowNextBounds;
				if (this.windows == null || this.windows.Count == 0)
					return result;

				if (this.dragGrabPointOffsetInWindow == null) {
					var windowBoundsPosition = PixelPoint.FromPoint(windowNextBounds.Position, 1.0);
					this.dragGrabPointOffsetInWindow = (PixelVector)(windowNextPosition - windowBoundsPosition);
				}

				var dx = windowNextPosition.X - (windowNextBounds.X + this.dragGrabPointOffsetInWindow.Value.X);
				var dy = windowNextPosition.Y - (windowNextBounds.Y + this.dragGrabPointOffsetInWindow.Value.Y);
				windowNextBounds = windowNextBounds.Translate(new Vector(dx, dy));

				var snappedBounds = MagnetismHelper.SnapWindow(this.gap, this.snapDistance, this.windows, this, windowNextBounds);
				// If snapping changes nothing, the original proposal is returned rather than the
				// realigned one. OnDragMove then sees no difference and keeps the drag's own
				// position.
				if (windowNextBounds != snappedBounds) {
					var translation = new Vector(snappedBounds.X - windowNextBounds.X, snappedBounds.Y - windowNextBounds.Y);
					return windowNextBounds.Translate(translation);
				}

				return result;
			}

			/// <summary>
			/// Corner operations appear in both switches, so a corner resize snaps one horizontal
			/// edge and one vertical edge. Each edge is snapped against the unmodified resizeRect,
			/// and any edge not snapped keeps its proposed value.
			/// </summary>
			private Rect GetSnappedResizedBounds(ResizeOperation resizeOperation, Rect resizeRect) {
				var result = resizeRect;
				if (this.windows == null || this.windows.Count == 0)
					return result;

				double left = resizeRect.Left;
				double right = resizeRect.Right;
				double top = resizeRect.Top;
				double bottom = resizeRect.Bottom;

				switch (resizeOperation) {
					case ResizeOperation.TopLeft:
					case ResizeOperation.Top:
					case ResizeOperation.TopRight:
						top = this.SnapEdge(Dock.Top, resizeRect);
						break;
					case ResizeOperation.Bottom:
					case ResizeOperation.BottomRight:
					case ResizeOperation.BottomLeft:
						bottom = this.SnapEdge(Dock.Bottom, resizeRect);
						break;
				}

				switch (resizeOperation) {
					case ResizeOperation.TopLeft:
					case ResizeOperation.Left:
					case ResizeOperation.BottomLeft:
						left = this.SnapEdge(Dock.Left, resizeRect);
						break;
					case ResizeOperation.TopRight:
					case ResizeOperation.Right:
					case ResizeOperation.BottomRight:
						right = this.SnapEdge(Dock.Right, resizeRect);
						break;
				}

				return new Rect(left, top, right - left, bottom - top);
			}

			private void InitMagnetSettings() {
				// Clearing first means any early return below leaves no sources behind, which
				// turns snapping into a no-op.
				this.ClearMagnetSettings();

				// Get settings
				if (this.Content is not QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockHost dockHost)
					return;

				var dockSite = dockHost.DockSite;
				if (dockSite == null)
					return;

				this.gap = dockSite.MagnetismGapDistance;
				this.snapDistance = dockSite.MagnetismSnapDistance;

				// Build list of magnet sources for docking operation

				if (this.snapDistance > 0) {
					// The sources are snapshots of the windows of every other dock host in the
					// same dock site. When the snap distance is zero or less, windows stays null,
					// so WndProc calls this method again on every sizing message.
					this.windows = new List<IMagnetSource>();
					QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockHost[] dockHosts = [.. dockSite.GetDockHosts()];
					foreach (var otherDockHost in dockHosts) {
						// Dock hosts that have no Window ancestor are skipped.
						if (otherDockHost != null && otherDockHost != dockHost && otherDockHost?.FindAncestorOfType<Window>() is Window hWindow)
							this.windows.Add(new WindowMagnetSource(hWindow));
					}
				}
			}

			private void OnWindowStatePropertyChanged(AvaloniaPropertyChangedEventArgs e) {
				var newState = this.WindowState;

				if (this.isWindowStateMaximizingAfterShow && newState != WindowState.Minimized) {
					this.isWindowStateMaximizingAfterShow = false;
					if (newState == WindowState.Normal)
						this.SetCurrentValue(Window.WindowStateProperty, WindowState.Maximized);
				}
			}

			/// <summary>
			/// Picks the coordinate of the requested edge and snaps it. The result is rounded
			/// because WndProc writes it into an integer pixel rectangle. Callers check windows for
			/// null first, which the null-forgiving operator relies on.
			/// </summary>
			private double SnapEdge(Dock edge, Rect bounds) {
				var edgeValue = edge switch {
					Dock.Left => bounds.Left,
					Dock.Right => bounds.Right,
					Dock.Top => bounds.Top,
					Dock.Bottom => bounds.Bottom,
					_ => 0.0,
				};

				return Math.Round(MagnetismHelper.SnapEdge(this.gap, this.snapDistance, this.windows!, this, bounds, edgeValue, edge));
			}

			internal override void OnDragStarted(WindowDragEventArgs e) {
				// Sources are gathered once per drag, before the base handler runs.
				this.InitMagnetSettings();
				base.OnDragStarted(e);
			}

			internal override void OnDragMove(WindowDragEventArgs e) {
				// The grab point is passed to GetSnappedBounds as its tracking point. The proposed
				// bounds take the next position and keep the current size.
				PixelPoint? grabPoint = e.GetWindowGrabPoint();
				if (grabPoint != null) {
					PixelPoint grabPointValue = grabPoint.GetValueOrDefault();

					PixelPoint? windowNextPosition = e.GetWindowNextPosition();
					if (windowNextPosition != null) {
						PixelPoint windowNextPositionValue = windowNextPosition.GetValueOrDefault();

						// Determine the target bounds of the window
						var windowNextBounds = new Rect(new Point(windowNextPositionValue.X, windowNextPositionValue.Y), this.Bounds.Size);

						// Update bounds with snapped position
						var snappedBounds = this.GetSnappedBounds(grabPointValue, windowNextBounds);
						// Only a changed position is written back, converted to pixels at scale 1.
						if (windowNextBounds != snappedBounds)
							e.SetWindowNextPosition(PixelPoint.FromPoint(snappedBounds.Position, 1.0));
					}
				}

				base.OnDragMove(e);
			}

			internal override void OnDragStopped(WindowDragStoppedEventArgs e) {
				// Sources are dropped once the drag ends, so stale bounds cannot affect a later
				// operation.
				this.ClearMagnetSettings();
				base.OnDragStopped(e);
			}

			protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
				base.OnPropertyChanged(e);

				if (e.Property == Window.WindowStateProperty) 
					this.OnWindowStatePropertyChanged(e);
			}

			protected override IntPtr WndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
				// https://docs.microsoft.com/en-us/windows/win32/winmsg/wm-sizing

				handled = false;
				var result = IntPtr.Zero;

				// Sizing messages are handled here and not forwarded to the base procedure.
				// handled stays false and zero is returned.
				if (msg == 532 /* 0x0214 WM_SIZING */) {
					// Make sure things are initialized when native snapping is enabled
					if (this.windows == null)
						this.InitMagnetSettings();

					// An unmapped edge code yields null and skips snapping, leaving the native
					// rectangle as the system proposed it.
					var resizeOperation = ExtensionMethods.ToResizeOperation(wParam);
					if (resizeOperation != null) {
						var newResizeOperation = resizeOperation.GetValueOrDefault();
						var resizeRect = ExtensionMethods.ToPixelRect(lParam);

						// Determine the target bounds of the window resize
						var resizeRectBounds = resizeRect.ToRect(1.0d);

						// Update bounds with snapped position
						var snappedResizeRectBounds = this.GetSnappedResizedBounds(newResizeOperation, resizeRectBounds);
						// Only a changed rectangle is written back into the lParam buffer, without
						// freeing old contents, which are plain ints.
						if (resizeRectBounds != snappedResizeRectBounds)
							Marshal.StructureToPtr(NativeRect.FromPixelRect(PixelRect.FromRect(snappedResizeRectBounds, 1)), lParam, false);
					}
				}
				else {
					// The resize or move loop has ended, so the next resize captures fresh source bounds.
					if (msg == 562 /* 0x0232 WM_EXITSIZEMOVE */)
						this.ClearMagnetSettings();
					// Every message other than WM_SIZING, including the end of the loop, goes to
					// the base procedure.
					result = base.WndProc(hWnd, msg, wParam, lParam, ref handled);
				}

				return result;
			}
		}
		#endregion
		#region WindowMagnetSource

		/// <summary>
		/// Takes a bounds snapshot at construction, so a source reflects where its window stood
		/// when the operation began, not where it moves afterwards.
		/// </summary>
		private class WindowMagnetSource : IMagnetSource {

			// Private instance fields
			private Rect bounds;

			// Constructor
			public WindowMagnetSource(Window window) {
				// Eager calculate and store bounds
				var position = window.Position;
				// The size goes through SizeToScreen before being combined with the pixel position
				// at scale 1.
				var size = window.SizeToScreen(window.Bounds.Size);
				this.Bounds = new Rect(position.ToPoint(1.0), size.ToSize(1.0));
			}

			public Rect Bounds { get => this.bounds; private set => this.bounds = value; }
		}
		#endregion

		// Object construction and destruction
		#region SystemWindow

		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification="Not harmful.")]
		public SystemWindow(QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockHost dockHost) : base(dockHost) {
			// When a window exists, it takes the dock host's stored state and the dock host as
			// content before its buttons are configured.
			var window = GetWindow();
			if (window != null) {
				window.WindowState = dockHost.GetWindowState();
				window.Content = dockHost;
				this.OnEnableWindowButtons();
			}
		}
		#endregion

		// Private methods
		#region SystemWindow

		private void OnWindowMoved(object? sender, WindowDragEventArgs e) {
			// While the dock site has supplied an expanding dock, that dock follows the drag's
			// left and top on every move.
			if (this.lastExpandingDock != null) {
				this.lastExpandingDock.SetLeft(e.GetLeft());
				this.lastExpandingDock.SetTop(e.GetTop());
			}

			this.lastPosition = e.GetWindowGrabPoint();
		}

		private void OnWindowStartDragging(object? sender, WindowDragEventArgs e) {
			if (this.DockSite != null && this.DockHost != null) {
				// The dock site expands this window's dock at drag start. OnWindowMoved moves the
				// dock that is returned, and a canceled stop resets it.
				this.lastPosition = e.GetWindowGrabPoint();
				this.lastExpandingDock = this.DockSite.ExpandDockedWindow(this);
			}
		}

		private void OnWindowStopDragging(object? sender, WindowDragStoppedEventArgs e) {
			this.lastPosition = null;

			// On a cancel with an expanding dock, its display area is cleared and the reference is
			// dropped. In every other case the dock site gets DockWindow, with true only when the
			// drag was not canceled.
			if (e.IsCanceled() && this.lastExpandingDock != null) {
				this.lastExpandingDock.SetDisplayArea(null);
				this.lastExpandingDock = null;
			}
			else
				this.DockSite?.DockWindow(this, !e.IsCanceled(), null);
		}

		private void OnWindowTitleBarPointerReleased(object? sender, PointerReleasedEventArgs e) {
			// This applies only when the dock host hides its title bar. The first tool window
			// container that has a selected window handles the release, and its return value sets
			// Handled.
			if (this.DockHost != null && !this.DockHost.GetIsTitleBarVisible()) {
				var containers = VisualTreeWalker.GetVisualDescendantsOfType<QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer>(this.DockHost, null);
				if (containers != null) {
					foreach (var descendant in containers) {
						if (descendant is QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer container) { // the walker yields the containers themselves (no GetElement wrapper)
							if (container.SelectedWindow != null) {
								e.Handled = container.HandlePointerReleased();
								break;
							}
						}
					}
				}
			}
		}

		private void OnWindowActivated(object? sender, EventArgs e) {
			var window = this.GetWindow();
			if (window != null) {
				// The focus check is deferred at Input priority. If the window is still active and
				// either has no focused element, has focus on itself, or lacks keyboard focus
				// within, focus moves to the dock host.
				Dispatcher.UIThread.InvokeAsync(() => {
					if (window?.IsActive ?? false) {
						if (window.FocusManager?.GetFocusedElement() is not IInputElement focusedElement
							|| focusedElement == window
							|| !window.IsKeyboardFocusWithin)
						{
							var dock = this.DockHost;
							if (dock != null)
								FocusExtensions.FocusDockHost(dock);
						}
					}
				}, DispatcherPriority.Input);
			}
		}

		#endregion

		// Protected methods
		#region SystemWindow

		protected override PixelPoint? LastPosition { get => this.lastPosition; }

		/// <summary>
		/// Each window opened here is a SystemChromedWindow, so the type checks in OnUndocking pass
		/// and the drag and title-bar handlers get attached.
		/// </summary>
		protected override QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives.ChromedWindow OpenWindow() => new SystemChromedWindow();

		/// <summary>
		/// Disabling only re-syncs the close button with CanClose and leaves the other buttons as
		/// they are.
		/// </summary>
		protected override void OnDisableWindowButtons() {
			var dock = this.DockHost;
			if (dock != null) {
				var window = this.GetWindow();
				if (window != null)
					window.IsCloseButtonAllowed = dock.CanClose;
			}
		}

		protected override void OnEnableWindowButtons() {
			var dock = this.DockHost;
			if (dock != null) {
				var window = this.GetWindow();
				if (window != null) {
					var dockSite = this.DockSite;
					if (dockSite != null) {
						window.IsTitleBarVisible = dock.GetIsTitleBarVisible();
						// The minimize and maximize settings apply only to floating container
						// layouts. Restore is allowed whenever either of those buttons is allowed.
						if (dock.LayoutKind is DockHostLayoutKind.FloatingToolWindowContainer or DockHostLayoutKind.FloatingDocumentContainer) {
							var hasMinimizeButton = dockSite.FloatingToolWindowContainersHaveMinimizeButtons;
							var hasMaximizeButton = dockSite.FloatingToolWindowContainersHaveMaximizeButtons;
							window.IsMinimizeButtonAllowed = hasMinimizeButton;
							window.IsMaximizeButtonAllowed = hasMaximizeButton;
							window.IsRestoreButtonAllowed = hasMaximizeButton || hasMinimizeButton;
						}
						window.IsCloseButtonAllowed = dock.CanClose;
						// Taskbar visibility is refreshed last, and only when a dock host, window
						// and dock site are all present.
						this.OnUpdateTaskbarVisibility();
					}
				}
			}
		}

		/// <summary>
		/// Handlers move from the old window to the new one, so only the current window reports
		/// activation, drags and title-bar releases.
		/// </summary>
		protected override void OnUndocking(Window oldWindow, Window newWindow) {
			if (oldWindow != null) {
				oldWindow.Activated -= this.OnWindowActivated;
				// ChromedWindow raises DragMove, DragStarted, DragStopped and TitleBarRightButtonUp (the handlers were subscribed by other names).
				if (oldWindow is SystemChromedWindow oldChromedWindow) {
					oldChromedWindow.DragMove -= this.OnWindowMoved;
					oldChromedWindow.DragStarted -= this.OnWindowStartDragging;
					oldChromedWindow.DragStopped -= this.OnWindowStopDragging;
					oldChromedWindow.TitleBarRightButtonUp -= this.OnWindowTitleBarPointerReleased;
				}
			}

			if (newWindow != null) {
				newWindow.Activated += this.OnWindowActivated;
				if (newWindow is SystemChromedWindow newChromedWindow) {
					newChromedWindow.DragMove += this.OnWindowMoved;
					newChromedWindow.DragStarted += this.OnWindowStartDragging;
					newChromedWindow.DragStopped += this.OnWindowStopDragging;
					newChromedWindow.TitleBarRightButtonUp += this.OnWindowTitleBarPointerReleased;
				}
			}

			base.OnUndocking(oldWindow, newWindow);
		}

		protected override void OnUpdateMaximizeState() {
			// A state saved by Show is applied once and then cleared, so later calls do nothing
			// until Show saves another state.
			if (this.restoreWindowState.HasValue) {
				var restoreValue = this.restoreWindowState.Value;
				this.restoreWindowState = null;

				var window = this.GetWindow();
				if (window != null)
					window.WindowState = restoreValue;
			}
		}

		protected override void OnUpdateTaskbarVisibility() {
			var window = this.GetWindow();
			if (window != null) {
				var dock = this.DockHost;
				if (dock != null)
					window.ShowInTaskbar = dock.GetShowInTaskbar();
			}
		}

		protected override void OnUpdateTitleBar() {
			this.OnEnableWindowButtons();
		}

		protected override void OnUpdateWindowState() {
			var dock = this.DockHost;
			if (dock != null) {
				var window = this.GetWindow();
				if (window != null && window.WindowState != dock.GetWindowState()) {
					// A minimized target turns ShowInTaskbar on before the state is applied.
					if (dock.GetWindowState() == WindowState.Minimized)
						window.ShowInTaskbar = true;
					window.WindowState = dock.GetWindowState();
				}
			}
		}

		#endregion
		#region SingleWindow

		public override void Show(bool fSnapBack, bool fAllowFocus, bool isInitialDisplay) {
			var window = this.GetWindow();
			if (window != null) {
				// Windows must be shown with WindowState of Normal first, then switched to Maximize if necessary.
				if (window.WindowState != WindowState.Normal) {
					this.restoreWindowState = window.WindowState;
					window.WindowState = WindowState.Normal;
				}
				else
					this.restoreWindowState = null;

				// The first display sizes the window to its content. Later displays take bounds
				// from the control and, when snap back is requested and enabled on the dock site,
				// move the window onto the screen.
				if (isInitialDisplay)
					window.SizeToContent = SizeToContent.WidthAndHeight;
				else {
					this.UpdateWindowBoundsFromControl();
					var dockSite = this.DockSite;
					if (fSnapBack && dockSite?.IsFloatingWindowSnapToScreenEnabled == true)
						this.MoveWindowOnScreen();
				}

				var dockHost = this.DockHost;
				// The template is applied if the dock host has not been initialized yet, before
				// the window is shown.
				if (dockHost != null && !dockHost.IsInitialized)
					dockHost.ApplyTemplate();

				// The window has an owner only when the dock host reports being owned by the dock
				// site. The owner is then the dock site's ancestor window.
				var windowOwner = (dockHost?.IsOwnedByDockSite() ?? false) ? this.DockSite?.FindAncestorOfType<Window>() : null;

				window.ShowActivated = fAllowFocus;
				if (windowOwner == null)
					window.Show();
				else
					window.Show(windowOwner);

				// A window shown without focus is not activated, and ShowActivated is set back to
				// true for later shows.
				if (fAllowFocus)
					window.Activate();
				else
					window.ShowActivated = true;

				// SizeToContent returns to Manual after showing, so the size measured on first
				// display stays fixed and later resizes are not recalculated from content.
				window.SizeToContent = SizeToContent.Manual;
			}
		}
		#endregion
	}
}
