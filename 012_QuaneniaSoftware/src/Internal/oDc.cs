/*
 * Shows a transparent, borderless, non-activating window over a target control, either covering it
 * plus a margin or as a strip along one of its edges. EDf computes the size, scale and screen
 * position from the target's bounds, its visual transform and the screen's DPI, and pDl or uDj run
 * it before showing. When the window is hit-testable and owned, it recomputes placement as the
 * owner moves, resizes or changes flow direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.Internal;

internal class oDc : Window
{
	private Dock? dock;

	/// <summary>
	/// Also decides whether owner events are subscribed, so only hit-testable overlays follow their
	/// owner.
	/// </summary>
	private readonly bool isHitTestable;

	private readonly LayoutTransformControl transformControl = new LayoutTransformControl();

	private Window ownerWindow;

	private bool isOwnerSubscribed;

	private readonly Control targetElement;

	/// <summary>
	/// Read only in the undocked case, where it grows the window past the target's bounds on each
	/// side.
	/// </summary>
	private Thickness targetMargin;

	private Control ChildElement
	{
		get
		{
			return transformControl.Child;
		}
		set
		{
			transformControl.Child = value;
		}
	}

	public Thickness GD3()
	{
		return targetMargin;
	}

	public void dDN(Thickness value)
	{
		targetMargin = value;
	}

	public oDc(Control targetElement, Control child, bool isHitTestable, bool setParent, bool topmost)
	{
		ChildElement = child ?? throw new ArgumentNullException("child");
		this.targetElement = targetElement ?? throw new ArgumentNullException("targetElement");
		this.isHitTestable = isHitTestable;
		Window window = targetElement.FindAncestorOfType<Window>();
		if (window != null)
		{
			// Inherits topmost from the hosting window, so the overlay is never below a topmost
			// host.
			topmost |= window.Topmost;
		}
		base.Background = Brushes.Transparent;
		base.CanResize = false;
		base.Content = transformControl;
		base.FlowDirection = targetElement.FlowDirection;
		base.IsHitTestVisible = isHitTestable;
		base.MinWidth = 0.0;
		base.MinHeight = 0.0;
		base.ShowActivated = false;
		base.ShowInTaskbar = false;
		base.WindowDecorations = WindowDecorations.None;
		base.Topmost = topmost;
		base.TransparencyLevelHint = new[] { WindowTransparencyLevel.Transparent };
		base.Focusable = false;
		if (setParent)
		{
			SetOwnerWindow(window);
		}
	}

	private void SetOwnerWindow(Window window)
	{
		// Detaches handlers from the previous owner before replacing it, so a closed overlay stops
		// reacting to that owner.
		if (ownerWindow != null && isOwnerSubscribed)
		{
			ownerWindow.PositionChanged -= OnOwnerPositionChanged;
			ownerWindow.PropertyChanged -= OnOwnerPropertyChanged;
			ownerWindow.SizeChanged -= OnOwnerSizeChanged;
			ownerWindow = null;
		}
		ownerWindow = window;
		if (isHitTestable && ownerWindow != null)
		{
			isOwnerSubscribed = true;
			ownerWindow.PropertyChanged += OnOwnerPropertyChanged;
			ownerWindow.PositionChanged += OnOwnerPositionChanged;
			ownerWindow.SizeChanged += OnOwnerSizeChanged;
		}
	}

	private void OnOwnerPositionChanged(object sender, EventArgs e)
	{
		if (isHitTestable)
		{
			EDf();
		}
	}

	private void OnOwnerPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
	{
		if (isHitTestable && e.Property == Visual.FlowDirectionProperty)
		{
			EDf();
		}
	}

	private void OnOwnerSizeChanged(object sender, SizeChangedEventArgs e)
	{
		if (isHitTestable)
		{
			// Queues the recompute on the UI dispatcher at Send priority instead of running it
			// inside the SizeChanged handler.
			Dispatcher.UIThread.InvokeAsync(UpdatePlacementDeferred, DispatcherPriority.Send);
		}
	}

	private void ShowCore(Dock? dock)
	{
		this.dock = dock;
		// Placement is computed before Show, so the window first appears at its final size and
		// position.
		EDf();
		if (ownerWindow == null)
		{
			Show();
		}
		else
		{
			Show(ownerWindow);
		}
	}

	protected override void ArrangeCore(Rect finalRect)
	{
		base.ArrangeCore(finalRect);
		if (OperatingSystem.IsLinux())
		{
			base.Position = base.Position;
		}
	}

	protected override void OnClosed(EventArgs e)
	{
		base.OnClosed(e);
		// Detaches owner handlers and releases the child once the window is closed.
		SetOwnerWindow(null);
		ChildElement = null;
	}

	public void EDf()
	{
		// A hidden target leaves the window's previous geometry in place.
		if (targetElement == null || !targetElement.IsVisible)
		{
			return;
		}
		Control child = ChildElement;
		double num = child?.Width ?? 0.0;
		double num2 = child?.Height ?? 0.0;
		Point point;
		Size size;
		Size size2;
		// Example: Dock.Right with a 300 by 200 target and a 40-wide child gives point (260, 0)
		// and size 40 by 200.
		switch (dock)
		{
		case Dock.Left:
			point = new Point(0.0, 0.0);
			size = new Size(num, targetElement.Bounds.Height);
			break;
		case Dock.Right:
			point = new Point(targetElement.Bounds.Width - num, 0.0);
			size = new Size(num, targetElement.Bounds.Height);
			break;
		case Dock.Top:
			point = new Point(0.0, 0.0);
			size = new Size(targetElement.Bounds.Width, num2);
			break;
		case Dock.Bottom:
			point = new Point(0.0, targetElement.Bounds.Height - num2);
			size = new Size(targetElement.Bounds.Width, num2);
			break;
		default:
			// Example: a margin of 5 on every side around a 300 by 200 target gives point (-5, -5)
			// and size 310 by 210.
			point = new Point(0.0 - GD3().Left, 0.0 - GD3().Top);
			size = new Size(targetElement.Bounds.Width + GD3().Left + GD3().Right, targetElement.Bounds.Height + GD3().Top + GD3().Bottom);
			break;
		}
		if (targetElement.FlowDirection == FlowDirection.RightToLeft)
		{
			point = point.WithX(point.X + size.Width);
		}
		PixelPoint screenPosition = targetElement.PointToScreen(point);
		// Both start at 1 by 1; size2 stays as the identity reference and size3 becomes the scale
		// factor.
		Size size3 = (size2 = new Size(1.0, 1.0));
		TopLevel topLevel = TopLevel.GetTopLevel(targetElement);
		if (topLevel != null && targetElement.TransformToVisual(topLevel) is Matrix value)
		{
			Rect rect = new Rect(new Point(0.0, 0.0), size3);
			// Maps a unit rectangle through the target-to-top-level matrix, so an ancestor scale
			// of 2 yields a size3 of 2 by 2.
			Rect rect2 = new Rect(value.Transform(rect.TopLeft), value.Transform(rect.BottomRight));
			size3 = new Size(Math.Abs(rect2.Size.Width), Math.Abs(rect2.Size.Height));
		}
		if (TopLevel.GetTopLevel(targetElement) is Window window)
		{
			PixelSize pixelSize = targetElement.SizeToScreen(size);
			Screen screen = Screens.ScreenFromBounds(new PixelRect(screenPosition, pixelSize));
			if (screen != null && window.RenderScaling != screen.Scaling && !screen.Scaling.IsZero())
			{
				// Example: a window render scaling of 1.5 on a 1.0-scale screen multiplies the
				// scale by 1.5.
				double num3 = window.RenderScaling / screen.Scaling;
				size3 = new Size(size3.Width * num3, size3.Height * num3);
			}
		}
		// No transform is applied when the scale is effectively 1, for example a 1 by 1 result.
		if (size3.NearlyEquals(size2))
		{
			transformControl.LayoutTransform = null;
		}
		else
		{
			// The window grows by the scale, and the ScaleTransform enlarges the child to fill it.
			size = new Size(size.Width * size3.Width, size.Height * size3.Height);
			transformControl.LayoutTransform = new ScaleTransform(size3.Width, size3.Height);
		}
		base.Width = size.Width;
		base.Height = size.Height;
		bool flag = false;
		// Before the first load, mixed per-screen scaling across several monitors triggers the
		// deferred placement below.
		if (!base.IsLoaded)
		{
			IReadOnlyList<Screen> all = Screens.All;
			if (all.Count > 1)
			{
				double firstScaling = all[0].Scaling;
				flag = !all.All((Screen x) => x.Scaling == firstScaling);
			}
		}
		if (flag)
		{
			// Hides the content at the origin, then moves the window and reveals the content in a
			// later dispatcher pass.
			transformControl.IsVisible = false;
			base.Position = PixelPoint.Origin;
			Dispatcher.UIThread.InvokeAsync(delegate
			{
				base.Position = screenPosition;
				transformControl.IsVisible = true;
			});
			return;
		}
		base.Position = screenPosition;
	}

	public void pDl(Dock dock)
	{
		ShowCore(dock);
	}

	public void uDj()
	{
		ShowCore(null);
	}

	private void UpdatePlacementDeferred()
	{
		EDf();
	}
}
