using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Styling;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Logging;
using System;
using System.Buffers;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Threading;
using Avalonia.Threading;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Represents a window with a custom chrome.
/// </summary>
/// <include file='Primitives/ChromedWindow.cs.xml' path='ApiDoc/Members[@name="templateParts"]/*' />
[TemplatePart(Name = "PART_TitleBar", Type = typeof(WindowTitleBar))]
[TemplatePart(Name = "PART_DragBorderTopLeftCorner",     Type = typeof(Border))]
[TemplatePart(Name = "PART_DragBorderTopRightCorner",    Type = typeof(Border))]
[TemplatePart(Name = "PART_DragBorderBottomLeftCorner",  Type = typeof(Border))]
[TemplatePart(Name = "PART_DragBorderBottomRightCorner", Type = typeof(Border))]
[TemplatePart(Name = "PART_DragBorderLeftSide",   Type = typeof(Border))]
[TemplatePart(Name = "PART_DragBorderRightSide",  Type = typeof(Border))]
[TemplatePart(Name = "PART_DragBorderTopSide",    Type = typeof(Border))]
[TemplatePart(Name = "PART_DragBorderBottomSide", Type = typeof(Border))]
public class ChromedWindow : Window {

	/// <summary>
	/// Identifies the <see cref="DragBorderThickness"/> dependency property.
	/// </summary>
	/// <include file='Primitives/ChromedWindow.cs.xml' path='ApiDoc/Members[@name="DragBorderThicknessProperty"]/*' />
	public static readonly StyledProperty<Thickness> DragBorderThicknessProperty =
		AvaloniaProperty.Register<ChromedWindow, Thickness>(nameof(DragBorderThickness),
			defaultValue: new Thickness(OperatingSystem.IsLinux() ? 8 : 0),
			defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="IsCloseButtonAllowed"/> dependency property.
	/// </summary>
	/// <include file='Primitives/ChromedWindow.cs.xml' path='ApiDoc/Members[@name="IsCloseButtonAllowedProperty"]/*' />
	public static readonly StyledProperty<bool> IsCloseButtonAllowedProperty =
		AvaloniaProperty.Register<ChromedWindow, bool>(nameof(IsCloseButtonAllowed),
			defaultValue: true,
			defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="IsMaximizeButtonAllowed"/> dependency property.
	/// </summary>
	/// <include file='Primitives/ChromedWindow.cs.xml' path='ApiDoc/Members[@name="IsMaximizeButtonAllowedProperty"]/*' />
	public static readonly StyledProperty<bool> IsMaximizeButtonAllowedProperty =
		AvaloniaProperty.Register<ChromedWindow, bool>(nameof(IsMaximizeButtonAllowed),
			defaultValue: true,
			defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="IsMinimizeButtonAllowed"/> dependency property.
	/// </summary>
	/// <include file='Primitives/ChromedWindow.cs.xml' path='ApiDoc/Members[@name="IsMinimizeButtonAllowedProperty"]/*' />
	public static readonly StyledProperty<bool> IsMinimizeButtonAllowedProperty =
		AvaloniaProperty.Register<ChromedWindow, bool>(nameof(IsMinimizeButtonAllowed),
			defaultValue: true,
			defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="IsRestoreButtonAllowed"/> dependency property.
	/// </summary>
	/// <include file='Primitives/ChromedWindow.cs.xml' path='ApiDoc/Members[@name="IsRestoreButtonAllowedProperty"]/*' />
	public static readonly StyledProperty<bool> IsRestoreButtonAllowedProperty =
		AvaloniaProperty.Register<ChromedWindow, bool>(nameof(IsRestoreButtonAllowed),
			defaultValue: true,
			defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="IsTitleBarVisible"/> dependency property.
	/// </summary>
	/// <include file='Primitives/ChromedWindow.cs.xml' path='ApiDoc/Members[@name="IsTitleBarVisibleProperty"]/*' />
	public static readonly StyledProperty<bool> IsTitleBarVisibleProperty =
		AvaloniaProperty.Register<ChromedWindow, bool>(nameof(IsTitleBarVisible),
			defaultValue: true,
			defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="TitleBarContentHorizontalAlignment"/> dependency property.
	/// </summary>
	/// <include file='Primitives/ChromedWindow.cs.xml' path='ApiDoc/Members[@name="TitleBarContentHorizontalAlignmentProperty"]/*' />
	public static readonly StyledProperty<HorizontalAlignment> TitleBarContentHorizontalAlignmentProperty =
		AvaloniaProperty.Register<ChromedWindow, HorizontalAlignment>(nameof(TitleBarContentHorizontalAlignment),
			defaultValue: HorizontalAlignment.Left,
			defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="TitleBarContentVerticalAlignment"/> dependency property.
	/// </summary>
	/// <include file='Primitives/ChromedWindow.cs.xml' path='ApiDoc/Members[@name="TitleBarContentVerticalAlignmentProperty"]/*' />
	public static readonly StyledProperty<VerticalAlignment> TitleBarContentVerticalAlignmentProperty =
		AvaloniaProperty.Register<ChromedWindow, VerticalAlignment>(nameof(TitleBarContentVerticalAlignment),
			defaultValue: VerticalAlignment.Center,
			defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="TitleBarMinHeight"/> dependency property.
	/// </summary>
	/// <include file='Primitives/ChromedWindow.cs.xml' path='ApiDoc/Members[@name="TitleBarMinHeightProperty"]/*' />
	public static readonly StyledProperty<double> TitleBarMinHeightProperty =
		AvaloniaProperty.Register<ChromedWindow, double>(nameof(TitleBarMinHeight),
			defaultValue: 28d,
			validate: QuaneniaSoftware.Extensions.DoubleExtensions.IsNonnegative, // the internal DoubleExtensions hid the shared one
			defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Occurs when the window is moved during a drag.
	/// </summary>
	internal event EventHandler<WindowDragEventArgs>? DragMove;

	/// <summary>
	/// Occurs when a drag of the window starts.
	/// </summary>
	internal event EventHandler<WindowDragEventArgs>? DragStarted;

	/// <summary>
	/// Occurs when a drag of the window stops.
	/// </summary>
	internal event EventHandler<WindowDragStoppedEventArgs>? DragStopped;

	/// <summary>
	/// Occurs when the window state changes.
	/// </summary>
	internal event EventHandler? VisualStateChanged;

	/// <summary>
	/// Occurs when the right mouse button is released over the title bar.
	/// </summary>
	internal event EventHandler<PointerReleasedEventArgs>? TitleBarRightButtonUp;

	private protected readonly Logger          Logger;

	private static       ChromedWindow? s_current;
	private              bool           _isDragging;
	private              bool           _isInternalMoving;
	private              GestureDetectorBase? _dragEventState;
	private              WindowTitleBar? _titleBar;
	private              Border?         _partTopLeft;
	private              Border?         _partTopRight;
	private              Border?         _partBottomLeft;
	private              Border?         _partBottomRight;
	private              Border?         _partLeft;
	private              Border?         _partRight;
	private              Border?         _partTop;
	private              Border?         _partBottom;

	private readonly     DragLock        _dragLock       = new();
	private readonly     Lock            _lock           = new();

	static ChromedWindow() {
		// Class handlers apply to every instance. A state change lays out the borders again and
		// then raises VisualStateChanged.
		DragBorderThicknessProperty.Changed.AddClassHandler<ChromedWindow>((window, _) => window.UpdateDragBorderThicknessLayout());
		Window.WindowStateProperty.Changed.AddClassHandler<ChromedWindow>((window, _) => window.OnVisualStateChanged());
	}

	/// <include file='.cs.xml' path='ApiDoc/Members[@name="constructor"]/*' />
	public ChromedWindow() {
		// GetType makes derived windows log under their own type.
		Logger = LoggerFactory.DefaultInstance.CreateLogger(GetType());

		PositionChanged += ChromedWindow_PositionChanged;

		// The message hook is registered only on Windows and removed again on Unloaded.
		if (OperatingSystem.IsWindows()) {
			Win32Properties.AddWndProcHookCallback(this, WndProc);
			Unloaded += ChromedWindow_OnUnloaded;
		}
	}

	/// <summary>
	/// Gets or sets the thickness of the drag borders.
	/// </summary>
	/// <value>The thickness of the drag borders.</value>
	/// <include file='Primitives/ChromedWindow.cs.xml' path='ApiDoc/Members[@name="DragBorderThicknessProperty"]/*' />
	public Thickness DragBorderThickness {
		get => GetValue(DragBorderThicknessProperty);
		set => SetValue(DragBorderThicknessProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the close button is allowed.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the close button is allowed; otherwise <see langword="false"/>.
	/// </value>
	/// <include file='Primitives/ChromedWindow.cs.xml' path='ApiDoc/Members[@name="IsCloseButtonAllowedProperty"]/*' />
	public bool IsCloseButtonAllowed {
		get => GetValue(IsCloseButtonAllowedProperty);
		set => SetValue(IsCloseButtonAllowedProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the maximize button is allowed.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the maximize button is allowed; otherwise <see langword="false"/>.
	/// </value>
	/// <include file='Primitives/ChromedWindow.cs.xml' path='ApiDoc/Members[@name="IsMaximizeButtonAllowedProperty"]/*' />
	public bool IsMaximizeButtonAllowed {
		get => GetValue(IsMaximizeButtonAllowedProperty);
		set => SetValue(IsMaximizeButtonAllowedProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the minimize button is allowed.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the minimize button is allowed; otherwise <see langword="false"/>.
	/// </value>
	/// <include file='Primitives/ChromedWindow.cs.xml' path='ApiDoc/Members[@name="IsMinimizeButtonAllowedProperty"]/*' />
	public bool IsMinimizeButtonAllowed {
		get => GetValue(IsMinimizeButtonAllowedProperty);
		set => SetValue(IsMinimizeButtonAllowedProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the restore button is allowed.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the restore button is allowed; otherwise <see langword="false"/>.
	/// </value>
	/// <include file='Primitives/ChromedWindow.cs.xml' path='ApiDoc/Members[@name="IsRestoreButtonAllowedProperty"]/*' />
	public bool IsRestoreButtonAllowed {
		get => GetValue(IsRestoreButtonAllowedProperty);
		set => SetValue(IsRestoreButtonAllowedProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the window title bar is visible.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the window title bar is visible; otherwise <see langword="false"/>.
	/// </value>
	/// <include file='Primitives/ChromedWindow.cs.xml' path='ApiDoc/Members[@name="IsTitleBarVisibleProperty"]/*' />
	public bool IsTitleBarVisible {
		get => GetValue(IsTitleBarVisibleProperty);
		set => SetValue(IsTitleBarVisibleProperty, value);
	}

	/// <summary>
	/// Gets or sets the horizontal alignment of the title bar content.
	/// </summary>
	/// <value>The horizontal alignment of the title bar content.</value>
	/// <include file='Primitives/ChromedWindow.cs.xml' path='ApiDoc/Members[@name="TitleBarContentHorizontalAlignmentProperty"]/*' />
	public HorizontalAlignment TitleBarContentHorizontalAlignment {
		get => GetValue(TitleBarContentHorizontalAlignmentProperty);
		set => SetValue(TitleBarContentHorizontalAlignmentProperty, value);
	}

	/// <summary>
	/// Gets or sets the vertical alignment of the title bar content.
	/// </summary>
	/// <value>The vertical alignment of the title bar content.</value>
	/// <include file='Primitives/ChromedWindow.cs.xml' path='ApiDoc/Members[@name="TitleBarContentVerticalAlignmentProperty"]/*' />
	public VerticalAlignment TitleBarContentVerticalAlignment {
		get => GetValue(TitleBarContentVerticalAlignmentProperty);
		set => SetValue(TitleBarContentVerticalAlignmentProperty, value);
	}

	/// <summary>
	/// Gets or sets the minimum height of the title bar.
	/// </summary>
	/// <value>The minimum height of the title bar.</value>
	/// <include file='Primitives/ChromedWindow.cs.xml' path='ApiDoc/Members[@name="TitleBarMinHeightProperty"]/*' />
	public double TitleBarMinHeight {
		get => GetValue(TitleBarMinHeightProperty);
		set => SetValue(TitleBarMinHeightProperty, value);
	}

	/// <summary>
	/// Moves the window by a distance.
	/// </summary>
	/// <param name="vector">The movement vector.</param>
	public void MoveBy(PixelVector vector) {
		var position = Position;

		// An axis with zero offset is left unchanged.
		if (vector.X != 0) {
			position = position.WithX(position.X + vector.X);
		}

		if (vector.Y != 0) {
			position = position.WithY(position.Y + vector.Y);
		}

		MoveTo(position);
	}

	/// <summary>
	/// Moves the window to a position.
	/// </summary>
	/// <param name="position">The target position.</param>
	public void MoveTo(PixelPoint position) {
		// Setting the same position does nothing, so the history is not cleared.
		if (Position != position) {
			_isInternalMoving = true;
			try {
				Position = position;
			}
			finally {
				_isInternalMoving = false;
				// This runs in finally, so the history is cleared even if setting Position throws.
				// Earlier moves can then never combine with later ones.
				ResetPositionHistory();
			}
		}
	}

	/// <inheritdoc />
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);

		// Parts missing from the template become null, and every consumer checks for null.
		TitleBar =                e.NameScope.Find<WindowTitleBar>("PART_TitleBar");
		PART_DragBorderTopLeft =     e.NameScope.Find<Border>("PART_DragBorderTopLeftCorner");
		PART_DragBorderTopRight =    e.NameScope.Find<Border>("PART_DragBorderTopRightCorner");
		PART_DragBorderBottomLeft =  e.NameScope.Find<Border>("PART_DragBorderBottomLeftCorner");
		PART_DragBorderBottomRight = e.NameScope.Find<Border>("PART_DragBorderBottomRightCorner");
		PART_DragBorderLeft =        e.NameScope.Find<Border>("PART_DragBorderLeftSide");
		PART_DragBorderRight =       e.NameScope.Find<Border>("PART_DragBorderRightSide");
		PART_DragBorderTop =         e.NameScope.Find<Border>("PART_DragBorderTopSide");
		PART_DragBorderBottom =      e.NameScope.Find<Border>("PART_DragBorderBottomSide");

		// The current thickness is applied to the parts that were just found.
		UpdateDragBorderThicknessLayout();
	}

	/// <summary>
	/// Raises the <see cref="DragMove"/> event.
	/// </summary>
	/// <param name="eventArgs">The event data.</param>
	internal virtual void OnDragMove(WindowDragEventArgs eventArgs) {
		DragMove?.Invoke(this, eventArgs);
	}

	/// <summary>
	/// Raises the <see cref="DragStarted"/> event.
	/// </summary>
	/// <param name="eventArgs">The event data.</param>
	internal virtual void OnDragStarted(WindowDragEventArgs eventArgs) {
		DragStarted?.Invoke(this, eventArgs);
	}

	/// <summary>
	/// Raises the <see cref="DragStopped"/> event.
	/// </summary>
	/// <param name="eventArgs">The event data.</param>
	internal virtual void OnDragStopped(WindowDragStoppedEventArgs eventArgs) {
		DragStopped?.Invoke(this, eventArgs);
	}

	/// <inheritdoc />
	protected override void OnPointerMoved(PointerEventArgs e) {
		if (_isDragging) {
			// A pointer move without the left button ends the drag. This covers a release that
			// happened outside the handlers that track the drag.
			if (!e.GetCurrentPoint(this).Properties.IsLeftButtonPressed) {
				OnDragComplete();
			}
		}

		base.OnPointerMoved(e);
	}

	/// <inheritdoc />
	protected override void OnSizeChanged(SizeChangedEventArgs e) {
		// Resizing from the top or left edge also changes Position. Clearing the history here
		// keeps those changes from adding up to the five-move trigger.
		_dragLock.Reset();
		base.OnSizeChanged(e);
	}

	/// <summary>
	/// Handles OS messages.
	/// </summary>
	protected virtual IntPtr WndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
		// The base implementation handles no messages. Derived classes override it to intercept
		// messages.
		handled = false;
		return IntPtr.Zero;
	}

	private void ChromedWindow_OnUnloaded(object? sender, RoutedEventArgs e) {
		Win32Properties.RemoveWndProcHookCallback(this, WndProc);
	}

	private void ChromedWindow_PositionChanged(object? sender, PixelPointEventArgs e) {
		// Position changes before the window is loaded, such as the initial placement, are
		// ignored.
		if (!IsLoaded) {
			return;
		}

		// Moves made through MoveTo never count toward drag detection. MoveTo also clears the
		// history once the assignment finishes.
		if (_isInternalMoving) {
			return;
		}

		var isTriggered = false;
		PixelPoint? startPosition;
		// The lock serializes access to the move history between this handler and
		// ResetPositionHistory.
		using (_lock.EnterScope()) {
			// Tracking pauses while a drag is active, but the start position is still read under
			// the same lock.
			if (!_isDragging) {
				_dragLock.Track(e, out isTriggered);
			}

			startPosition = _dragLock.StartPosition;
		}

		// Both flags are plain bools, so the non-short-circuit & gives the same result as &&. A
		// drag starts only once a start position exists and the fifth distinct position has been
		// seen.
		if (startPosition.HasValue & isTriggered) {
			OnDragStart();
		}
	}

	private void DragWindow_DragMove(GestureDetectorBase state) {
		var eventArgs = new WindowDragEventArgs {
			IsCtrlKeyDown = state.IsCtrlKeyDown,
			IsShiftKeyDown = state.IsShiftKeyDown,
			PointerScreenPosition = state.CurrentPointerScreenPosition,
			WindowScreenPosition = state.CurrentWindowScreenPosition
		};

		OnDragMove(eventArgs);

		// Handlers may adjust WindowScreenPosition. Copying it back makes the drag state continue
		// from the adjusted position.
		state.CurrentWindowScreenPosition = eventArgs.WindowScreenPosition;
	}

	private void DragWindow_DragComplete(GestureDetectorBase state) {
		OnDragComplete();
	}

	private void OnDragStart() {
		// Both DragWindow and position tracking can call this method. The flag makes the second
		// call a no-op.
		if (_isDragging) {
			return;
		}

		_isDragging = true;

		Current = this;
		// When the drag was detected from position changes, _dragEventState is null, so the
		// pointer position reported here is null.
		OnDragStarted(new WindowDragEventArgs { PointerScreenPosition = _dragEventState?.CurrentPointerScreenPosition });
	}

	private void OnDragComplete() {
		// A completion without an active drag raises no DragStopped.
		if (!_isDragging) {
			return;
		}

		_isDragging = false;

		// Only one dragging window is tracked at a time, and it is cleared when its drag
		// completes.
		Current = null;

		_dragLock.Reset();

		// Canceled is read before Dispose, and the state is cleared before DragStopped is raised.
		// Handlers therefore see no active drag state.
		var wasCanceled = false;
		if (_dragEventState is not null) {
			wasCanceled = _dragEventState.Canceled;
			_dragEventState.Dispose();
			_dragEventState = null;
		}

		OnDragStopped(new WindowDragStoppedEventArgs { Canceled = wasCanceled });
	}

	/// <summary>
	/// Begins a resize drag from the edge of the pressed drag border.
	/// </summary>
	private void OnMouseDown(object? sender, PointerPressedEventArgs e) {
		var target = sender as Control;
		if (target is not null) {
			// The Tag holds the edge set in SetProperties. A sender without a WindowEdge tag
			// starts no resize.
			if (target.Tag is WindowEdge edge) {
				BeginResizeDrag(edge, e);
			}
		}
	}

	/// <summary>
	/// Handles the PointerPressed event on the TitleBar control.
	/// </summary>
	private void TitleBar_PointerPressed(object? sender, PointerPressedEventArgs e) {
		// A press already handled by a child of the title bar does not start a window drag.
		if (!e.Handled) {
			var point = e.GetCurrentPoint(this);
			var isLeftButtonPressed = point.Properties.IsLeftButtonPressed;
			if (isLeftButtonPressed) {
				// A null start position is passed on.
				DragWindow(e, null);
			}
		}
	}

	/// <summary>
	/// Handles the PointerReleased event on the TitleBar control.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The <see cref="PointerReleasedEventArgs"/> instance containing the event data.</param>
	private void TitleBar_PointerReleased(object? sender, PointerReleasedEventArgs e) {
		if (!e.Handled) {
			// InitialPressMouseButton is used because the button is no longer pressed at release
			// time.
			if (e.InitialPressMouseButton == MouseButton.Right) {
				OnTitleBarRightButtonUp(e);
			}
		}
	}

	/// <summary>
	/// Called when the window state changes.
	/// </summary>
	private void OnVisualStateChanged() {
		UpdateDragBorderThicknessLayout();
		VisualStateChanged?.Invoke(this, EventArgs.Empty);
	}

	internal void DragWindow(PointerPressedEventArgs obj, PixelPoint? startPosition) {
		// The new state replaces the field before OnDragStart runs. If a drag is already active,
		// no second DragStarted is raised.
		_dragEventState = DragEventStateFactory.Create(this, obj, startPosition).OnDragMove(DragWindow_DragMove).OnDragComplete(DragWindow_DragComplete);

		OnDragStart();
	}

	internal virtual void OnTitleBarRightButtonUp(PointerReleasedEventArgs e) {
		TitleBarRightButtonUp?.Invoke(this, e);
	}

	/// <summary>
	/// Resets the position history.
	/// </summary>
	private void ResetPositionHistory() {
		using (_lock.EnterScope()) {
			_dragLock.Reset();
		}
	}

	private void UpdateBorderState(Border? border, bool enable) {
		if (border is not null) {
			if (enable) {
				border.PointerPressed += OnMouseDown;
			}
			else {
				border.PointerPressed -= OnMouseDown;
			}
		}
	}

	private WindowTitleBar? TitleBar {
		get => _titleBar;
		set {
			// The old title bar is detached before the new one is attached, so each instance has
			// at most one pair of handlers.
			if (_titleBar is not null) {
				_titleBar.PointerPressed -= TitleBar_PointerPressed;
				_titleBar.PointerReleased -= TitleBar_PointerReleased;
			}

			_titleBar = value;

			if (_titleBar is not null) {
				_titleBar.PointerPressed += TitleBar_PointerPressed;
				_titleBar.PointerReleased += TitleBar_PointerReleased;
			}
		}
	}

	private Border? PART_DragBorderTopLeft {
		get => _partTopLeft;
		set {
			// Detaching from the previous border first stops a reapplied template from leaving
			// stale handlers. SetProperties then attaches to the new one.
			UpdateBorderState(_partTopLeft, false);
			_partTopLeft = value;
			SetProperties(_partTopLeft, WindowEdge.NorthWest);
		}
	}

	private Border? PART_DragBorderTopRight {
		get => _partTopRight;
		set {
			UpdateBorderState(_partTopRight, false);
			_partTopRight = value;
			SetProperties(_partTopRight, WindowEdge.NorthEast);
		}
	}

	private Border? PART_DragBorderBottomLeft {
		get => _partBottomLeft;
		set {
			UpdateBorderState(_partBottomLeft, false);
			_partBottomLeft = value;
			SetProperties(_partBottomLeft, WindowEdge.SouthWest);
		}
	}

	private Border? PART_DragBorderBottomRight {
		get => _partBottomRight;
		set {
			UpdateBorderState(_partBottomRight, false);
			_partBottomRight = value;
			SetProperties(_partBottomRight, WindowEdge.SouthEast);
		}
	}

	private Border? PART_DragBorderLeft {
		get => _partLeft;
		set {
			UpdateBorderState(_partLeft, false);
			_partLeft = value;
			SetProperties(_partLeft, WindowEdge.West);
		}
	}

	private Border? PART_DragBorderRight {
		get => _partRight;
		set {
			UpdateBorderState(_partRight, false);
			_partRight = value;
			SetProperties(_partRight, WindowEdge.East);
		}
	}

	private Border? PART_DragBorderTop {
		get => _partTop;
		set {
			UpdateBorderState(_partTop, false);
			_partTop = value;
			SetProperties(_partTop, WindowEdge.North);
		}
	}

	private Border? PART_DragBorderBottom {
		get => _partBottom;
		set {
			UpdateBorderState(_partBottom, false);
			_partBottom = value;
			SetProperties(_partBottom, WindowEdge.South);
		}
	}

	private static ChromedWindow? Current {
		get => s_current;
		set {
			if (s_current == value) {
				return;
			}

			s_current = value;
		}
	}

	private void SetProperties(Border? border, WindowEdge edge) {
		if (border is not null) {
			var cursorType = edge switch {
				WindowEdge.North     => StandardCursorType.TopSide,
				WindowEdge.South     => StandardCursorType.BottomSide,
				WindowEdge.West      => StandardCursorType.LeftSide,
				WindowEdge.East      => StandardCursorType.RightSide,
				WindowEdge.NorthEast => StandardCursorType.TopRightCorner,
				WindowEdge.SouthEast => StandardCursorType.BottomRightCorner,
				WindowEdge.NorthWest => StandardCursorType.TopLeftCorner,
				WindowEdge.SouthWest => StandardCursorType.BottomLeftCorner,
				_                    => StandardCursorType.None
			};

			// An unknown edge maps to a null cursor, so the border inherits the cursor of its
			// parent.
			border.Cursor = cursorType == StandardCursorType.None ? null : new Cursor(cursorType);
			border.Tag = edge;

			UpdateBorderState(border, true);
		}
	}

	private void UpdateDragBorderThicknessLayout() {
		// A maximized window gets zero thickness, so every drag border is hidden.
		var thickness = WindowState == WindowState.Maximized ? new Thickness(0) : DragBorderThickness;
		var left   = thickness.Left;
		var right  = thickness.Right;
		var top    = thickness.Top;
		var bottom = thickness.Bottom;

		UpdateDragBorderSize(PART_DragBorderTopLeft,     left,  top);
		UpdateDragBorderSize(PART_DragBorderTopRight,    right, top);
		UpdateDragBorderSize(PART_DragBorderBottomLeft,  left,  bottom);
		UpdateDragBorderSize(PART_DragBorderBottomRight, right, bottom);
		// Sides set only their cross dimension. Their length is left to the template layout.
		UpdateDragBorderSize(PART_DragBorderLeft,        left,  null);
		UpdateDragBorderSize(PART_DragBorderRight,       right, null);
		UpdateDragBorderSize(PART_DragBorderTop,         null,  top);
		UpdateDragBorderSize(PART_DragBorderBottom,      null,  bottom);
	}

	protected override void ArrangeCore(Rect finalRect) {
		base.ArrangeCore(finalRect);

		// This runs after every arrange, but only on Linux in the normal state and only when X is
		// not 0. Maximized and minimized windows are skipped.
		if (OperatingSystem.IsLinux() && WindowState == WindowState.Normal) {
			if (Position.X != 0) {
				Position = Position; // Deliberately setting to the same value.
			}
		}
	}

	internal static void UpdateDragBorderSize(Border? border, double? width, double? height) {
		if (border is not null) {
			var isVisible = false;

			// A null, zero or negative size leaves that dimension unchanged, and a border is
			// visible only if at least one dimension is positive. For example, a thickness of
			// 8,0,8,0 shows the top-left corner with Width 8 but hides the top side.
			if (width.HasValue && width.Value > 0) {
				isVisible = true;
				border.Width = width.Value;
			}

			if (height.HasValue && height.Value > 0) {
				isVisible = true;
				border.Height = height.Value;
			}

			border.IsVisible = isVisible;
		}
	}

	/// <summary>
	/// Tracks window position changes to detect when a drag of the window begins.
	/// </summary>
	private class DragLock {

		/// <summary>
		/// Five distinct positions must be seen before a drag is reported.
		/// </summary>
		private const int TriggerMoveCount = 5;

		private PixelPointEventArgs? _firstArgs;
		private PixelPointEventArgs? _lastArgs;

		public int MoveCount { get; private set; }

		/// <summary>
		/// This is the first position recorded after a Reset, which is the window position after
		/// the first move, not before it.
		/// </summary>
		public PixelPoint? StartPosition => _firstArgs?.Point;

		/// <summary>
		/// Only positions that differ from the last one count. For example, A, B, B, C, D, E gives
		/// counts 1 to 5, so the trigger fires on E. It stays true for every later distinct move
		/// until Reset, which is why OnDragStart guards against being entered twice.
		/// </summary>
		public void Track(PixelPointEventArgs e, out bool isTriggered) {
			isTriggered = false;

			if (_lastArgs is null || _lastArgs.Point != e.Point) {
				if (_firstArgs is null) {
					_firstArgs = e;
				}

				_lastArgs = e;

				MoveCount++;
				if (MoveCount >= TriggerMoveCount) {
					isTriggered = true;
				}
			}
		}

		public void Reset() {
			_firstArgs = null;
			_lastArgs = null;
			MoveCount = 0;
		}
	}
}
