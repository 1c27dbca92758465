using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a base implementation of the <see cref="IInternalWindow"/> interface.
	/// </summary>
	internal abstract class DockableWindowBase : WindowControlBase, IInternalWindow, IFloatingWindow
	{
		private IPointer capture;
		private FloatingWindowControl floatingWindowControl;
		private Point mouseOffsetForFloatingWindow;
		private WindowDragMoveState? dragMoveState;

		/// <summary>
		/// Performs additional custom initialization of the object.
		/// </summary>
		protected abstract void OnCustomInitialize();

		/// <summary>
		/// Called to create a <see cref="WindowControl"/> appropriate for floating in a window.
		/// </summary>
		/// <param name="dockHost">The <see cref="DockHost"/> that will display the control.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		protected DockableWindowBase(DockHost dockHost) : base(dockHost)
		{
			this.FloatingWindowControl = new FloatingWindowControl(this);
			var floatingWindowControl = this.FloatingWindowControl;
			// The initial size comes from the host's remembered size, clamped so a stored size
			// outside the current limits is still valid.
			floatingWindowControl.Width = dockHost.ActualSize.Width.ClampToRange(floatingWindowControl.MinWidth, floatingWindowControl.MaxWidth);
			floatingWindowControl.Height = dockHost.ActualSize.Height.ClampToRange(floatingWindowControl.MinHeight, floatingWindowControl.MaxHeight);

			var floatingWindowLocation = dockHost.FloatingWindowLocation;
			if (floatingWindowLocation.HasValue)
			{
				Point point = floatingWindowLocation.GetValueOrDefault();
				this.FloatingWindowControl.Left = point.X;
				this.FloatingWindowControl.Top = point.Y;
			}

			// Runs last so derived types see a window that is already sized and placed.
			this.OnCustomInitialize();
		}

		/// <summary>
		/// Begins dragging the floating window to a new location.
		/// </summary>
		/// <param name="e">A <see cref="PointerEventArgs"/> that contains event data.</param>
		private void BeginWindowDragMove(PointerEventArgs e)
		{
			// Clears any earlier drag first so event handlers are never attached twice when a new
			// drag starts before the last one ended.
			this.EndWindowDragMove(false);
			if ((this.DockHost == null) || (this.DockSite == null))
				return;

			var floatingWindowControl = this.FloatingWindowControl;
			if (floatingWindowControl == null)
				return;

			var dockSite = this.DockSite;
			dockSite.PointerCaptureLost += this.DockSite_PointerCaptureLost;
			dockSite.PointerMoved += this.DockSite_PointerMoved;
			// Release ends the drag normally, while capture loss ends it as canceled.
			dockSite.PointerReleased += this.DockSite_PointerReleased;

			var point = e.GetPosition(dockSite);
			// The offset keeps the grab point fixed under the pointer: with Left 100 and a press
			// at X 130, the offset is -30, so a pointer at X 200 puts Left at 170.
			this.mouseOffsetForFloatingWindow = new Point(floatingWindowControl.Left - point.X, floatingWindowControl.Top - point.Y);

			this.capture = e.Pointer;
			// Capturing to the floating window keeps pointer events flowing while the pointer
			// leaves the window during a fast drag.
			this.capture.Capture(floatingWindowControl);

			this.DragMoveState = dockSite.NotifyWindowDragMoveStarted(this);
			this.DragMoveState.Changed += this.DragMoveState_Changed;
		}

		/// <summary>
		/// Called when the state of the current drag of the floating window reports a change.
		/// </summary>
		protected virtual void OnFloatingWindowFringeMoved()
		{
		}

		/// <summary>
		/// Called after the dragging of the floating window has ended.
		/// </summary>
		/// <param name="isCancel">A value indicating whether the dragging is canceled.</param>
		protected virtual void OnFloatingWindowUnCloaked(bool isCancel)
		{
		}

		/// <summary>
		/// Sets the visibility of the window.
		/// </summary>
		/// <param name="isVisible">A value indicating whether to set the window to visible.</param>
		/// <param name="isActive">A value indicating whether to activate the window.</param>
		/// <param name="isFloating">A value indicating whether the window is in a floating state.</param>
		public override void SetVisibility(bool isVisible, bool isActive, bool isFloating)
		{
			var dockSite = this.DockSite;
			if (dockSite == null)
				return;

			var floatingWindowControl = this.FloatingWindowControl;
			if (floatingWindowControl != null)
			{
				// The opening notification and screen snapping run only when the window is not
				// already floating, so they happen once per opening and not on every refresh.
				if (!isFloating)
				{
					this.RaiseFloatingWindowOpening();
					if (isVisible && dockSite.IsFloatingWindowSnapToScreenEnabled)
						this.MoveToScreenLocationFringes();
				}
				// The window is shown before it is measured so its template is applied and the
				// measurement reflects real content.
				dockSite.ShowFloatingWindow(floatingWindowControl);

				// Measure the window and size it to fit its content
				if (isFloating)
				{
					floatingWindowControl.UpdateLayout();
					// Width and Height are reset to NaN before measuring so the earlier fixed size
					// does not limit the desired size.
					floatingWindowControl.Width = double.NaN;
					floatingWindowControl.Height = double.NaN;
					// Measuring with infinite space gives the content's natural size, which is
					// then rounded up so fractional sizes never clip content.
					floatingWindowControl.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
					floatingWindowControl.Width = Math.Ceiling(floatingWindowControl.DesiredSize.Width);
					floatingWindowControl.Height = Math.Ceiling(floatingWindowControl.DesiredSize.Height);
				}
			}
		}

		/// <summary>
		/// Raises the floating window opening notification and applies any size that was requested.
		/// </summary>
		protected override void RaiseFloatingWindowOpening()
		{
			var dockHost = this.DockHost;
			if (dockHost == null)
				return;

			var dockSite = this.DockSite;
			if (dockSite == null)
				return;

			var floatingWindowControl = this.FloatingWindowControl;
			// A custom size is applied only in the normal state so a maximized or minimized window
			// keeps its state-driven size.
			if (floatingWindowControl != null && floatingWindowControl.WindowState == WindowState.Normal)
			{
				var size = dockHost.ActualSize;
				var eventArgs = new FloatingWindowOpeningEventArgs(dockHost) { Size = size };
				dockSite.RaiseFloatingWindowOpeningEvent(eventArgs);

				var newSize = eventArgs.Size;
				// Only dimensions changed by handlers are written back, so an unchanged size does
				// not override the clamped size set at construction.
				if (!size.Width.IsCloseTo(newSize.Width))
					floatingWindowControl.Width = newSize.Width;
				if (!size.Height.IsCloseTo(newSize.Height))
					floatingWindowControl.Height = newSize.Height;
			}
		}

		/// <summary>
		/// Ends any drag of the floating window that is in progress.
		/// </summary>
		public override void EndWindowDrag() => this.EndWindowDragMove(false);

		/// <summary>
		/// Gets the state of the current drag of the floating window.
		/// </summary>
		protected WindowDragMoveState? DragMoveState
		{
			get => this.dragMoveState;
			private set => this.dragMoveState = value;
		}

		/// <summary>
		/// Gets or sets the location of the floating window.
		/// </summary>
		public Point FloatingWindowLocation
		{
			get => this.FloatingWindowControl is { } window
				? new Point(window.Left, window.Top)
				: default;
			set
			{
				if (this.FloatingWindowControl is { } window)
				{
					window.Left = value.X;
					window.Top = value.Y;
				}
			}
		}

		/// <summary>
		/// Closes the window instance.
		/// </summary>
		protected override void CloseWindow()
		{
			var floatingWindowControl = this.FloatingWindowControl;
			if (floatingWindowControl == null)
				return;

			var dockSite = this.DockSite;
			// Content is detached before the window is removed so the hosted content can be
			// parented elsewhere afterwards.
			floatingWindowControl.Content = null;
			// Clearing the host first stops the size, location and state handlers from writing
			// back to it while the window is torn down.
			this.DockHost = null;

			if (dockSite is not null)
				dockSite.RemoveFloatingWindow(floatingWindowControl);

			// Setting this to null also unsubscribes the window's events and clears its bound
			// title and icon.
			this.FloatingWindowControl = null;
		}

		/// <summary>
		/// Called when the pointer begins a drag of the window.
		/// </summary>
		/// <param name="e">A <see cref="WindowDragEventArgs"/> that contains event data.</param>
		protected override void ProcessWindowDragBegin(WindowDragEventArgs e)
		{
			var floatingWindowControl = this.FloatingWindowControl;
			if (floatingWindowControl != null)
			{
				// If the floating window isn't active, make sure it is
				if (!floatingWindowControl.IsActive)
					this.SetVisibility(false, true, false);

				var dockSite = this.DockSite;
				if (dockSite != null)
				{
					// Begin moving the window
					if (e.PointerPressedEventArgs is { } pointerPressedEventArgs)
					{
						// If the floating window was moved before any drag, make sure that it remains in the same place
						var dragDelta = this.DockHost?.FloatingWindowDragDelta;
						if (dragDelta.HasValue)
						{
							var localDragDelta = dragDelta.GetValueOrDefault();
							if (localDragDelta != Vector.Zero)
							{
								// The delta is reset before applying it so it is only applied
								// once.
								this.DockHost!.FloatingWindowDragDelta = Vector.Zero;
								if (localDragDelta.X != 0)
									floatingWindowControl.Left -= localDragDelta.X;
								if (localDragDelta.Y != 0)
									floatingWindowControl.Top -= localDragDelta.Y;
							}
						}

						// The drag-begin event is raised before the drag move starts, so listeners
						// see it before any pointer move.
						dockSite.RaiseWindowDragBeginEvent();
						this.BeginWindowDragMove(pointerPressedEventArgs);
					}
				}
			}
		}

		/// <summary>
		/// Opens the window to display its associated content.
		/// </summary>
		protected override void OpenWindow()
		{
			var dockHost = this.DockHost;
			if (dockHost != null)
			{
				var floatingWindowControl = this.FloatingWindowControl;
				if (floatingWindowControl != null)
				{
					if (floatingWindowControl.WindowState != dockHost.FloatingWindowState)
						floatingWindowControl.WindowState = dockHost.FloatingWindowState;
				}
			}
		}

		/// <summary>
		/// Called to notify that a custom size was specified for the <see cref="WindowControl"/>.
		/// </summary>
		protected override void OnCustomSizeSpecified() => this.OnCustomInitialize();

		/// <summary>
		/// Called to update any per-window style properties.
		/// </summary>
		protected override void UpdateStyleProperties()
		{
			var dockHost = this.DockHost;
			if (dockHost == null)
				return;

			var floatingWindowControl = this.FloatingWindowControl;
			if (floatingWindowControl == null)
				return;

			var borderThickness = floatingWindowControl.BorderThickness;
			// Floating layouts have no tab strip, so only other layouts reserve 28 units of height
			// for it.
			var tabStripThickness = (dockHost.LayoutKind == DockHostLayoutKind.Floating) ? 0 : 28;
			var tabStripButtonsSize = dockHost.TabStripsButtonsSize;
			var maximumTabStripSize = dockHost.TabStripsMaximumSize;
			Thickness hostPadding = dockHost.Padding;

			// Minimum size is the chrome plus tab strip buttons, but never below 136 by 50.
			floatingWindowControl.MinWidth = Math.Max(136, borderThickness.Left + hostPadding.Left + tabStripButtonsSize.Width + hostPadding.Right + borderThickness.Right);
			floatingWindowControl.MinHeight = Math.Max(50, borderThickness.Top + tabStripThickness + hostPadding.Top + tabStripButtonsSize.Height + hostPadding.Bottom + borderThickness.Bottom);
			// The maximum is raised to at least the minimum so the pair never forms an empty range
			// for clamping.
			floatingWindowControl.MaxWidth = Math.Max(floatingWindowControl.MinWidth, borderThickness.Left + hostPadding.Left + maximumTabStripSize.Width + hostPadding.Right + borderThickness.Right);
			floatingWindowControl.MaxHeight = Math.Max(floatingWindowControl.MinHeight, borderThickness.Top + tabStripThickness + hostPadding.Top + maximumTabStripSize.Height + hostPadding.Bottom + borderThickness.Bottom);
		}

		/// <summary>
		/// Moves the floating window to a location that will keep it within the available <see cref="DockSite"/>.
		/// </summary>
		protected override void MoveToScreenLocationFringes()
		{
			var dockSite = this.DockSite;
			if (dockSite == null)
				return;

			var floatingWindow = this.FloatingWindowControl;
			if (floatingWindow == null)
				return;

			// Bounds are taken at the origin because the floating window is positioned in the dock
			// site's own coordinates.
			var dockSiteBounds = new Rect(new Point(), dockSite.Bounds.Size);
			var adjustedBounds = GetAdjustedBounds(floatingWindow.LayoutBounds, dockSiteBounds, dockSite.FloatingWindowSnapToScreenThreshold);
			// Only changed coordinates are written, so an unchanged position raises no location
			// change.
			if (!floatingWindow.Left.IsCloseTo(adjustedBounds.Left))
				floatingWindow.Left = adjustedBounds.Left;
			if (!floatingWindow.Top.IsCloseTo(adjustedBounds.Top))
				floatingWindow.Top = adjustedBounds.Top;
		}

		/// <summary>
		/// Gets the <see cref="FloatingWindowControl"/> that displays the window.
		/// </summary>
		public override FloatingWindowControl FloatingWindow => this.FloatingWindowControl;

		/// <summary>
		/// Ends dragging the floating window to a new location.
		/// </summary>
		/// <param name="isCancel">A value indicating whether the dragging is canceled.</param>
		private void EndWindowDragMove(bool isCancel)
		{
			if (this.DragMoveState != null)
			{
				this.DragMoveState.Changed -= this.DragMoveState_Changed;
				this.DragMoveState = null;
			}

			var dockSite = this.DockSite;
			if (dockSite != null)
			{
				dockSite.PointerCaptureLost -= this.DockSite_PointerCaptureLost;
				dockSite.PointerMoved -= this.DockSite_PointerMoved;
				dockSite.PointerReleased -= this.DockSite_PointerReleased;

				// The uncloak callback is handed to the dock site rather than called here, so the
				// dock site decides when the subclass is told the drag ended.
				dockSite.NotifyWindowDragMoveEnded(this, isCancel, () => this.OnFloatingWindowUnCloaked(isCancel));
			}

			// Capture is released last, after the handlers are detached, so the capture-lost event
			// it may raise no longer re-enters this method.
			if (this.capture != null)
			{
				this.capture.Capture(null);
				this.capture = null;
			}
		}

		/// <summary>
		/// Stores the floating window's location in the <see cref="DockHost"/>.
		/// </summary>
		private void UpdateDockHostFloatingWindowLocation()
		{
			var dockHost = this.DockHost;
			if (dockHost != null)
				dockHost.FloatingWindowLocation = this.FloatingWindowLocation;
		}

		/// <summary>
		/// Updates the location bindings for the floating window.
		/// </summary>
		private void UpdateLocationBindings()
		{
			var floatingWindowControl = this.FloatingWindowControl;
			if (floatingWindowControl != null)
			{
				// Left and Top are mirrored into the Canvas attached properties so the hosting
				// canvas places the window where it reports itself.
				Canvas.SetLeft(floatingWindowControl, floatingWindowControl.Left);
				Canvas.SetTop(floatingWindowControl, floatingWindowControl.Top);
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="FloatingWindowControl"/> for the object.
		/// </summary>
		internal FloatingWindowControl FloatingWindowControl
		{
			get => this.floatingWindowControl;
			set
			{
				// Assigning the same window again does nothing, which keeps handlers from being
				// added twice.
				if (this.floatingWindowControl == value)
					return;

				if (this.floatingWindowControl != null)
				{
					this.floatingWindowControl.LocationChanged -= this.FloatingWindowControl_LocationChanged;
					this.floatingWindowControl.SizeChanged -= this.FloatingWindowControl_SizeChanged;
					this.floatingWindowControl.StateChanged -= this.FloatingWindowControl_StateChanged;

					// The old window's bound values are cleared so it stops following this host.
					this.floatingWindowControl.ClearValue(WindowControl.IconProperty);
					this.floatingWindowControl.ClearValue(WindowControl.IconTemplateProperty);
					this.floatingWindowControl.ClearValue(WindowControl.TitleProperty);
				}

				this.floatingWindowControl = value;

				if (this.floatingWindowControl != null)
				{
					this.floatingWindowControl.LocationChanged += this.FloatingWindowControl_LocationChanged;
					this.floatingWindowControl.SizeChanged += this.FloatingWindowControl_SizeChanged;
					this.floatingWindowControl.StateChanged += this.FloatingWindowControl_StateChanged;

					// Bind several read-only properties from DockHost to the WindowControl
					if (this.DockHost is { } dockHost)
					{
						this.floatingWindowControl.BindToProperty
						(
							WindowControl.IconProperty,
							dockHost,
							DockHost.IconProperty,
							BindingMode.OneWay
						);

						this.floatingWindowControl.BindToProperty
						(
							WindowControl.IconTemplateProperty,
							dockHost,
							DockHost.IconTemplateProperty,
							BindingMode.OneWay
						);

						this.floatingWindowControl.BindToProperty
						(
							WindowControl.TitleProperty,
							dockHost,
							DockHost.TitleProperty,
							BindingMode.OneWay
						);
					}
				}
			}
		}

		/// <summary>
		/// Occurs when the pointer loses capture while dragging a floating window.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The event data.</param>
		private void DockSite_PointerCaptureLost(object? sender, EventArgs e) => this.EndWindowDragMove(true);

		/// <summary>
		/// Occurs when the pointer is released while dragging a floating window.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The event data.</param>
		private void DockSite_PointerReleased(object? sender, PointerReleasedEventArgs e) => this.EndWindowDragMove(false);

		/// <summary>
		/// Occurs when the pointer is moved over an element that has this event handler attached.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The event data.</param>
		private void DockSite_PointerMoved(object? sender, PointerEventArgs e)
		{
			if (sender is DockSite dockSite)
			{
				var floatingWindow = this.FloatingWindowControl;
				if (floatingWindow != null)
				{
					var point = e.GetPosition(dockSite);
					var bounds = floatingWindow.LayoutBounds
						.WithX(point.X + this.mouseOffsetForFloatingWindow.X)
						.WithY(point.Y + this.mouseOffsetForFloatingWindow.Y);
					// The window itself adjusts the moved bounds, so its own move limits apply on
					// every pointer step.
					var adjustedBounds = floatingWindow.GetAdjustedBounds(bounds, ResizeOperation.Move);

					floatingWindow.Left = adjustedBounds.X;
					floatingWindow.Top = adjustedBounds.Y;

					// The dock site gets the raw pointer position, not the window position, for
					// its own drag feedback.
					dockSite.NotifyWindowDragMove(point);
				}
			}
		}

		/// <summary>
		/// Occurs when the state of the current drag of the floating window changes.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The event data.</param>
		private void DragMoveState_Changed(object? sender, EventArgs e) => this.OnFloatingWindowFringeMoved();

		/// <summary>
		/// Occurs when the location of the floating window changes.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The event data.</param>
		private void FloatingWindowControl_LocationChanged(object? sender, RoutedEventArgs e)
		{
			var floatingWindowControl = this.FloatingWindowControl;
			// Location is stored only in the normal state so the position of a maximized or
			// minimized window does not replace the remembered normal position.
			if (floatingWindowControl != null && floatingWindowControl.WindowState == WindowState.Normal)
				this.UpdateDockHostFloatingWindowLocation();

			this.UpdateLocationBindings();
		}

		/// <summary>
		/// Called when the size of the floating window changes.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The event data.</param>
		private void FloatingWindowControl_SizeChanged(object? sender, SizeChangedEventArgs e)
		{
			var dockHost = this.DockHost;
			if (dockHost != null)
			{
				var floatingWindow = this.FloatingWindowControl;
				if (floatingWindow != null)
				{
					// Only the normal-state size is remembered so restoring from maximized returns
					// to the user's size.
					if (floatingWindow.WindowState == WindowState.Normal)
						dockHost.ActualSize = floatingWindow.Bounds.Size;
				}
			}
		}

		/// <summary>
		/// Occurs when the state of a floating window has changed.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The event data.</param>
		private void FloatingWindowControl_StateChanged(object? sender, RoutedEventArgs e)
		{
			var dockHost = this.DockHost;
			if (dockHost != null)
			{
				var floatingWindowControl = this.FloatingWindowControl;
				if (floatingWindowControl != null)
					dockHost.OnFloatingWindowStateChanged(floatingWindowControl.WindowState);
			}
		}
	}
}
