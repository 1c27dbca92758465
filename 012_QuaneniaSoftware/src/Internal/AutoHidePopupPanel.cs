/*
 * A Panel that hosts a tool window container and a resize splitter for an auto-hide popup docked
 * to one edge. The dock edge, stored on the splitter, decides the orientation, the alignment, the
 * hidden slide offset and the order in which the container and splitter are arranged. Opening and
 * closing animate opacity and a translate offset along the dock axis. When a close animation runs
 * to completion, the popup is closed on the UI thread; when animation is not allowed, it closes at
 * once. Pointer entry and drag-over pause auto hide, and leaving the bounds or losing keyboard
 * focus resumes it.
 */
using System;
using System.Threading.Tasks;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Input;
using global::Avalonia.Interactivity;
using global::Avalonia.Media;
using global::Avalonia.Styling;
using global::Avalonia.Threading;
using QuaneniaSoftware.UI.Avalonia.Animation;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

namespace QuaneniaSoftware.Internal {
/// <summary>

/// Represents a panel containing the popped up tool window resulting from a container being set to auto hide mode.

/// </summary>

internal class AutoHidePopupPanel : Panel, IOrientedElement {
	/// <summary>
	/// Class handlers are registered once for all instances; key down is handled on the tunnel
	/// route, so the panel sees keys before its children.
	/// </summary>
	static AutoHidePopupPanel() {
		IsKeyboardFocusWithinProperty.Changed.AddClassHandler<AutoHidePopupPanel>((x, e) => x.OnIsKeyboardFocusWithinChanged(e));
		DragDrop.DragOverEvent.AddClassHandler<AutoHidePopupPanel>((x, e) => x.OnDragOver(), RoutingStrategies.Direct | RoutingStrategies.Bubble, false);
		InputElement.KeyDownEvent.AddClassHandler<AutoHidePopupPanel>((x, e) => x.ProcessKeyDown(e), RoutingStrategies.Tunnel, false);
	}
	private readonly hef animator = new hef();
	/// <summary>
	/// Set by Animate and read by OnAnimationCompleted to decide whether the finished animation
	/// should close the popup; it is cleared there so the close happens only once.
	/// </summary>
	private bool isClosing;
	private readonly AutoHideContainerSplitter splitter;
	private readonly global::QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockHost dockHost;
	/// <summary>
	/// Initializes a new instance of the <see cref="AutoHidePopupPanel"/> class.
	/// </summary>
	public AutoHidePopupPanel(global::QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockHost dockHost) {
		this.dockHost = dockHost ?? throw new ArgumentNullException("dockHost");
		// ZIndex 1 keeps the splitter drawn above the container, which is always inserted at index
		// 0.
		this.splitter = new AutoHideContainerSplitter() { ZIndex = 1 };
		this.Children.Add(this.splitter);
		DragDrop.SetAllowDrop(this, true);
	}
	/// <summary>
	/// Negative durations are clamped to 0. The along-axis and cross-axis translate properties are
	/// chosen from the panel's orientation. The end state also resets the cross-axis offset to 0.
	/// The continuation runs only on RanToCompletion, so a canceled or faulted animation never
	/// triggers the close.
	/// </summary>
	private void Animate(bool isClosing, double duration, double fromOpacity, double toOpacity, double fromOffset, double toOffset) {
		this.isClosing = isClosing;
		duration = Math.Max(0.0, duration);
		var offsetProperty = OrientedElementExtensions.GetOrientedValue(this, TranslateTransform.XProperty, TranslateTransform.YProperty);
		var crossOffsetProperty = OrientedElementExtensions.GetOrientedValue(this, TranslateTransform.YProperty, TranslateTransform.XProperty);
		this.animator.wel(this, new global::c<Setter>(new Setter[] { new Setter(OpacityProperty, fromOpacity), new Setter(offsetProperty, fromOffset) }), new global::c<Setter>(new Setter[] {
			new Setter(OpacityProperty, toOpacity),
			new Setter(offsetProperty, toOffset),
			new Setter(crossOffsetProperty, 0.0) }),
			TimeSpan.FromMilliseconds(duration),
			isClosing ? AnimationSettings.Instance.StandardExitEasing : AnimationSettings.Instance.StandardEnterEasing,
			null
		).ContinueWith(new Action<Task>(this.OnAnimationCompleted), TaskContinuationOptions.OnlyOnRanToCompletion);
	}
	/// <summary>
	/// Animation needs dockSite.o3g() to be true, and in a browser only opening may animate, never
	/// closing.
	/// </summary>
	private bool CanAnimate(global::QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockSite dockSite, bool isClosing) {
		if (!dockSite.o3g())
			return false;
		return !OperatingSystem.IsBrowser() || !isClosing;
	}
	private global::QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockSite DockSite {
		get => this.GetDockHost()?.DockSite;
	}
	/// <summary>
	/// Returns one full panel size toward the dock edge. For example, a Left dock with Width 300
	/// gives -300, so the panel slides off to the left; Bottom and any other value give +Height.
	/// </summary>
	private double GetHiddenOffset() {
		var dock = this.GetDock();
		if (dock == global::Avalonia.Controls.Dock.Left)
			return -this.Width;
		if (dock == global::Avalonia.Controls.Dock.Right)
			return this.Width;
		if (dock == global::Avalonia.Controls.Dock.Top)
			return -this.Height;
		return this.Height;
	}
	/// <summary>
	/// Falls back to 5 without a dock site, then enforces at least 1 and rounds, so 0.4 becomes 1
	/// and 4.6 becomes 5.
	/// </summary>
	private double GetSplitterSize() {
		var size = this.DockSite?.SplitterSize ?? 5.0;
		return Math.Round(Math.Max(1.0, size));
	}
	private void PauseAutoHide() {
		this.GetDockHost()?.LVa.mpv();
	}
	private void ResumeAutoHide() {
		this.GetDockHost()?.LVa.wpI();
	}
	private void OnDragOver() {
		this.PauseAutoHide();
	}
	/// <summary>
	/// Only losing keyboard focus resumes auto hide; gaining focus does nothing here.
	/// </summary>
	private void OnIsKeyboardFocusWithinChanged(AvaloniaPropertyChangedEventArgs e) {
		if (!e.GetNewValue<bool>())
			this.ResumeAutoHide();
	}
	/// <summary>
	/// A key is forwarded to the dock site only when o3g() is false and dockHost.sov(e) accepts it.
	/// </summary>
	private void ProcessKeyDown(KeyEventArgs e) {
		var dockSite = this.DockSite;
		if (dockSite != null) {
			var dockHost = this.GetDockHost();
			if (dockHost != null && !dockSite.o3g() && dockHost.sov(e))
				dockSite.ProcessDockHostKeyDown(dockHost, e);
		}
	}
	/// <summary>
	/// Moves the popup region to its initial state before it opens.
	/// </summary>
	internal void PrepareForOpen() {
		// When animation is allowed and the close duration is positive, the panel jumps instantly
		// (duration 0) to transparent at the hidden offset, ready to slide in. Otherwise it is
		// placed fully opaque at offset 0.
		var dockSite = this.DockSite;
		if (dockSite != null && CanAnimate(dockSite, false) && dockSite.AutoHidePopupCloseAnimationDuration > 0.0) {
			var offset = this.GetHiddenOffset();
			this.Animate(false, 0.0, 0.0, 0.0, offset, offset);
		}
		else
			this.Animate(false, 0.0, 1.0, 1.0, 0.0, 0.0);
	}
	/// <summary>
	/// Closes the popup region with an animation, if applicable.
	/// </summary>
	internal void CloseWithAnimation() {
		var dockSite = this.DockSite;
		// The closing animation fades from 1 to 0 while sliding to the hidden offset; the actual
		// close then happens in OnAnimationCompleted.
		if (dockSite != null && this.CanAnimate(dockSite, true)) {
			var duration = dockSite.AutoHidePopupCloseAnimationDuration;
			var offset = this.GetHiddenOffset();
			this.Animate(true, duration, 1.0, 0.0, 0.0, offset);
		}
		else
			this.GetDockHost().CloseAutoHidePopup(true, false);
	}
	/// <summary>
	/// Opens the popup region with an animation, if applicable.
	/// </summary>
	internal void OpenWithAnimation() {
		// If animation is not allowed, nothing happens, and the state left by PrepareForOpen stays
		// in place.
		var dockSite = this.DockSite;
		if (dockSite != null && this.CanAnimate(dockSite, false)) {
			var duration = dockSite.AutoHidePopupOpenAnimationDuration;
			var offset = this.GetHiddenOffset();
			this.Animate(false, duration, 0.0, 1.0, offset, 0.0);
		}
	}
	/// <summary>
	/// Returns early unless a dock site, a selected window and fV9() are all present.
	/// </summary>
	private void UpdateSizeAndAlignment() {
		var dockSite = this.DockSite;
		var container = this.splitter.AZn();
		if (dockSite == null || container?.SelectedWindow == null || this.GetDockHost().fV9() == null)
			return;
		var splitterSize = this.GetSplitterSize();
		var maxExtent = this.GetSizeExtent(container.SelectedWindow.ContainerMaxSizeResolved);
		// Max is applied after Min, so the minimum wins if it exceeds the maximum. For example,
		// min 100, max 400 and FRI 500 give an extent of 400.
		var extent = Math.Max(this.GetSizeExtent(container.SelectedWindow.ContainerMinSizeResolved), Math.Min(maxExtent, this.GetSizeExtent(container.FRI())));
		if (this.Orientation == global::Avalonia.Layout.Orientation.Horizontal) {
			// Continuing the example with splitter 5: 405 is capped at the fV9 width minus 15 (300
			// gives 285), and the result is never below the splitter size. The other axis is set
			// to NaN so it sizes automatically.
			this.Width = Math.Max(splitterSize, Math.Min(extent + splitterSize, this.GetDockHost().fV9().Bounds.Width - 15.0));
			this.Height = double.NaN;
		}
		else {
			this.Width = double.NaN;
			this.Height = Math.Max(splitterSize, Math.Min(extent + splitterSize, this.GetDockHost().fV9().Bounds.Height - 15.0));
		}
		// The panel aligns to its dock edge only when o3g() is true; otherwise it stretches both
		// ways.
		if (dockSite.o3g()) {
			var dock = this.splitter.cZ9();
			if (dock == global::Avalonia.Controls.Dock.Left) {
				this.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Left;
				this.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Stretch;
			}
			else if (dock == global::Avalonia.Controls.Dock.Right) {
				this.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Right;
				this.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Stretch;
			}
			else if (dock == global::Avalonia.Controls.Dock.Top) {
				this.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Stretch;
				this.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Top;
			}
			else {
				this.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Stretch;
				this.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Bottom;
			}
		}
		else {
			this.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Stretch;
			this.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Stretch;
		}
	}
	/// <summary>
	/// For Left and Top docks, the container comes first and the splitter sits at the far edge; for
	/// Right and Bottom, the splitter sits at 0 and the container follows it. Y7f receives the
	/// container extent for Left/Top, or the fV9 extent minus the panel size for Right/Bottom (for
	/// example 1000 - 300 = 700). Sizes are clamped at 0.
	/// </summary>
	protected override Size ArrangeOverride(Size finalSize) {
		var splitterSize = this.GetSplitterSize();
		var container = this.splitter.AZn();
		var dock = this.splitter.cZ9();
		if (dock == global::Avalonia.Controls.Dock.Left) {
			container?.Arrange(new Rect(0, 0, Math.Max(0.0, finalSize.Width - splitterSize), finalSize.Height));
			this.splitter.Arrange(new Rect(finalSize.Width - splitterSize, 0, splitterSize, finalSize.Height));
			this.splitter.Y7f(Math.Max(0.0, finalSize.Width - splitterSize));
		}
		else if (dock == global::Avalonia.Controls.Dock.Top) {
			container?.Arrange(new Rect(0, 0, finalSize.Width, Math.Max(0.0, finalSize.Height - splitterSize)));
			this.splitter.Arrange(new Rect(0, finalSize.Height - splitterSize, finalSize.Width, splitterSize));
			this.splitter.Y7f(Math.Max(0.0, finalSize.Height - splitterSize));
		}
		else if (dock == global::Avalonia.Controls.Dock.Right) {
			this.splitter.Arrange(new Rect(0, 0, splitterSize, finalSize.Height));
			this.splitter.Y7f(Math.Max(0.0, (this.GetDockHost().fV9()?.Bounds.Width ?? 0.0) - finalSize.Width));
			container?.Arrange(new Rect(splitterSize, 0, Math.Max(0.0, finalSize.Width - splitterSize), finalSize.Height));
		}
		else {
			this.splitter.Arrange(new Rect(0, 0, finalSize.Width, splitterSize));
			this.splitter.Y7f(Math.Max(0.0, (this.GetDockHost().fV9()?.Bounds.Height ?? 0.0) - finalSize.Height));
			container?.Arrange(new Rect(0, splitterSize, finalSize.Width, Math.Max(0.0, finalSize.Height - splitterSize)));
		}
		return finalSize;
	}
	public global::QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockHost GetDockHost() => this.dockHost;
	/// <summary>
	/// Along the dock axis, the result starts at the splitter size and adds the container's desired
	/// extent. Across the axis, only the container contributes. An available extent of 400.7 floors
	/// to 400, so the container is offered 395 with a splitter of 5. An infinite extent passes the
	/// available size through unchanged.
	/// </summary>
	protected override Size MeasureOverride(Size availableSize) {
		var splitterSize = this.GetSplitterSize();
		var extent = Math.Floor(this.GetSizeExtent(availableSize));
		var ascent = Math.Floor(this.GetSizeAscent(availableSize));
		var width = splitterSize;
		var height = 0.0;
		var container = this.splitter.AZn();
		if (container != null) {
			if (double.IsPositiveInfinity(this.GetSizeExtent(availableSize)))
				container.Measure(availableSize);
			else
				container.Measure(this.CreateSize(Math.Max(0.0, extent - splitterSize), ascent));
			width += this.GetSizeExtent(container.DesiredSize);
			height += this.GetSizeAscent(container.DesiredSize);
		}
		// The splitter is measured at its fixed thickness and the full cross size.
		this.splitter.Measure(this.CreateSize(splitterSize, ascent));
		return this.CreateSize(width, height);
	}
	/// <summary>
	/// Updates the resolved constraints.
	/// </summary>
	public void UpdateResolvedConstraints() {
		this.UpdateSizeAndAlignment();
	}
	/// <summary>

	/// Creates <see cref="AutomationPeer"/> for the <see cref="AutoHidePopupPanel"/> object.

	/// </summary>

	/// <returns>An instance of the <see cref="AutomationPeer"/>.</returns>

	protected override AutomationPeer OnCreateAutomationPeer() => new AutoHidePopupPanelAutomationPeer(this);
	protected override void OnPointerEntered(PointerEventArgs e) {
		base.OnPointerEntered(e);
		this.PauseAutoHide();
	}
	/// <summary>
	/// Auto hide resumes only if the pointer, in panel coordinates, lies outside the local
	/// rectangle from (0,0) to the panel size.
	/// </summary>
	protected override void OnPointerExited(PointerEventArgs e) {
		base.OnPointerExited(e);
		var pos = e.GetPosition(this);
		var rect = this.Bounds;
		if (!new global::Avalonia.Rect(new global::Avalonia.Point(), rect.Size).Contains(pos))
			this.ResumeAutoHide();
	}
	/// <summary>
	/// Left and Right give Horizontal; Top, Bottom and any other value give Vertical.
	/// </summary>
	public global::Avalonia.Layout.Orientation Orientation {
		get {
			var dock = this.splitter.cZ9();
			if (dock == global::Avalonia.Controls.Dock.Left || dock == global::Avalonia.Controls.Dock.Right)
				return global::Avalonia.Layout.Orientation.Horizontal;
			return global::Avalonia.Layout.Orientation.Vertical;
		}
	}
	public global::Avalonia.Controls.Dock GetDock() {
		return this.splitter.cZ9();
	}
	public void SetDock(global::Avalonia.Controls.Dock dock) {
		if (this.splitter.cZ9() == dock)
			return;
		// The splitter orientation must be set after EZe, because Orientation reads the splitter's
		// dock.
		this.splitter.EZe(dock);
		this.splitter.Orientation = this.Orientation;
		this.UpdateSizeAndAlignment();
		this.InvalidateArrange();
	}
	public global::QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer ToolWindowContainer {
		get => this.splitter.AZn();
		// The old container is removed from Children before the new one is stored. A non-null
		// value is inserted at index 0 and resized, while null leaves only the splitter.
		set {
			if (this.splitter.AZn() == value)
				return;
			if (this.splitter.AZn() != null)
				this.Children.Remove(this.splitter.AZn());
			this.splitter.hZm(value);
			if (this.splitter.AZn() != null) {
				this.Children.Insert(0, this.splitter.AZn());
				this.UpdateSizeAndAlignment();
			}
		}
	}
	/// <summary>
	/// The continuation may run off the UI thread, so the close is marshaled with
	/// Dispatcher.UIThread.Invoke.
	/// </summary>
	private void OnAnimationCompleted(Task task) {
		if (this.isClosing) {
			this.isClosing = false;
			Dispatcher.UIThread.Invoke(this.ClosePopup);
		}
	}
	private void ClosePopup() {
		this.GetDockHost()?.CloseAutoHidePopup(true, false);
	}
}
}
