namespace QuaneniaSoftware.Internal;

using System;
using System.Linq;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.VisualTree;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Animation;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Represents a panel of guides for docking a dragged object to a <see cref="DockHost"/>.
/// </summary>
internal class DockGuidePanel : Grid {

private bool isOuterDockGuidesVisible;
private readonly bool isAttachDockAllowed;
private readonly bool isInnerSideDockAllowed;
private readonly bool isOuterSideDockAllowed;
private readonly Size minimumDockingSize;
private readonly DockHost draggedDockHost;
private readonly IDockHost? draggedWindow;
private readonly Canvas dockingPreviewContainer;
private IDockHost? dockHostControl;
private DockGuideDescriptor? dockGuideDescriptor;
private readonly DockGuideCross crossDockGuide;
private readonly DockGuideOuterBottom outerBottomDockGuide;
private readonly DockGuideOuterLeft outerLeftDockGuide;
private readonly DockGuideOuterRight outerRightDockGuide;
private readonly DockGuideOuterTop outerTopDockGuide;
private DockPreview backdropDockingPreview;
private DockPreview mainDockingPreview;
private readonly DockHost targetDockHost;
private readonly ControlTransitioner panelTransitioner = new ControlTransitioner();

/// <summary>
/// Specifies the axes along which a guide is scaled when its visibility changes.
/// </summary>
private enum VisibilityKind {
	None = 0,
	Left = 1,
	Top = 2,
}

/// <summary>
/// Initializes a new instance of the <see cref="DockGuidePanel"/> class.
/// </summary>
/// <param name="draggedDockHost">The dragged <see cref="DockHost"/>.</param>
/// <param name="targetDockHost">The target <see cref="DockHost"/>.</param>
/// <param name="minimumDockingSize">The minimum docking size.</param>
/// <param name="isOuterSideDockAllowed">A value indicating whether outer side docking is allowed.</param>
/// <param name="isAttachDockAllowed">A value indicating whether attach docking is allowed.</param>
/// <param name="isInnerSideDockAllowed">A value indicating whether inner side docking is allowed.</param>
public DockGuidePanel(DockHost? draggedDockHost, DockHost? targetDockHost, Size minimumDockingSize, bool isOuterSideDockAllowed, bool isAttachDockAllowed, bool isInnerSideDockAllowed) {
	this.draggedDockHost = draggedDockHost ?? throw new ArgumentNullException(nameof(draggedDockHost));
	this.targetDockHost = targetDockHost ?? throw new ArgumentNullException(nameof(targetDockHost));
	this.minimumDockingSize = minimumDockingSize;
	this.isOuterSideDockAllowed = isOuterSideDockAllowed;
	this.isAttachDockAllowed = isAttachDockAllowed;
	this.isInnerSideDockAllowed = isInnerSideDockAllowed;

	draggedWindow = this.draggedDockHost.GetRootContainer() as IDockHost;

	dockingPreviewContainer = new Canvas();
	this.Children.Add(dockingPreviewContainer);

	// Both previews start transparent and ignore hit-testing, so they never block the pointer
	// search.
	backdropDockingPreview = CreateDockingPreview();

	mainDockingPreview = CreateDockingPreview();

	dockingPreviewContainer.Children.Add(backdropDockingPreview);
	dockingPreviewContainer.Children.Add(mainDockingPreview);

	// The cross sits in the preview canvas, so it can be positioned absolutely over whichever host
	// is hovered.
	var crossDockGuide = new DockGuideCross() {
		Opacity = 0,
		RenderTransform = new ScaleTransform(),
		RenderTransformOrigin = new RelativePoint(new Point(0.5, 0.5), RelativeUnit.Relative),
	};
	dockingPreviewContainer.Children.Add(crossDockGuide);
	this.crossDockGuide = crossDockGuide;

	// Outer guides start hidden and transparent, with a scale transform centred on the guide for
	// the visibility animation.
	static TDockGuide CreateDockGuide<TDockGuide>(DockHost targetDockHost) where TDockGuide : DockGuideBase, new() {
		var result = new TDockGuide();
		result.Target = targetDockHost;
		result.Opacity = 0;
		result.RenderTransform = new ScaleTransform();
		result.IsVisible = false;
		result.RenderTransformOrigin = new RelativePoint(new Point(0.5, 0.5), RelativeUnit.Relative);

		return result;
	}

	outerLeftDockGuide = CreateDockGuide<DockGuideOuterLeft>(this.targetDockHost);
	this.Children.Add(outerLeftDockGuide);

	outerTopDockGuide = CreateDockGuide<DockGuideOuterTop>(this.targetDockHost);
	this.Children.Add(outerTopDockGuide);

	outerRightDockGuide = CreateDockGuide<DockGuideOuterRight>(this.targetDockHost);
	this.Children.Add(outerRightDockGuide);

	outerBottomDockGuide = CreateDockGuide<DockGuideOuterBottom>(this.targetDockHost);
	this.Children.Add(outerBottomDockGuide);

	//
	// Make the allowed outer dock guides visible once the panel has loaded
	//
	switch (this.targetDockHost.LayoutKind) {
		case DockHostLayoutKind.Left:
		case DockHostLayoutKind.Top:
		case DockHostLayoutKind.Right:
		case DockHostLayoutKind.Bottom:
			// Outer guides are revealed only once, on the first Loaded event, and only for hosts
			// laid out on a side. For other layouts, the outer guides stay hidden.
			Loaded += (sender, e) => {
				if (!isOuterDockGuidesVisible) {
					IDockHost dockHost = this.targetDockHost;
					if (isOuterSideDockAllowed && dockHost.HasDockGuides && dockHost.SupportsOuterSideDock(this.draggedDockHost)) {
						var allowedDockGuideKinds = DockGuideKinds.Outer;
						var dockSite = dockHost.DockSite;
						if (dockSite is not null) allowedDockGuideKinds = dockSite.GetAllowedDockGuideKinds(this.draggedDockHost, dockHost, allowedDockGuideKinds);
						
						void MakeVisibleIfAllowed(DockGuideBase dockGuide, DockGuideKinds kind) {
							if ((allowedDockGuideKinds & kind) == kind) {
								dockGuide.IsVisible = true;
								// Guides fade from 0 to 1 while scaling along X only.
								SetDockGuideVisibility(dockGuide, false, VisibilityKind.Left, 0, 1, suppressAnimation: false);
							}
						}
			
						MakeVisibleIfAllowed(this.outerLeftDockGuide, DockGuideKinds.OuterLeft);
						MakeVisibleIfAllowed(this.outerTopDockGuide, DockGuideKinds.OuterTop);
						MakeVisibleIfAllowed(this.outerRightDockGuide, DockGuideKinds.OuterRight);
						MakeVisibleIfAllowed(this.outerBottomDockGuide, DockGuideKinds.OuterBottom);
					}
				
					isOuterDockGuidesVisible = true;
				}
			};
			break;
	}
}

/// <summary>
/// Animates the opacity for the guide panel.
/// </summary>
/// <param name="isOpaque">A value indicating whether the value is opaque.</param>
internal void AnimateOpacity(bool isOpaque) {
	// The fade starts from the current opacity, so reversing mid-fade continues smoothly.
	panelTransitioner.CreateAndStartTransition(
		this,
		new Optional<Setter>(new Setter(Visual.OpacityProperty, Opacity)),
		new Optional<Setter>(new Setter(Visual.OpacityProperty, isOpaque ? 1d : 0d)),
		isOpaque ? AnimationSettings.Instance.StandardEnterDuration : AnimationSettings.Instance.StandardExitDuration,
		isOpaque ? AnimationSettings.Instance.StandardEnterEasing : AnimationSettings.Instance.StandardExitEasing);
}

/// <summary>
/// Sets the visibility for the specified <see cref="Control"/> element.
/// </summary>
/// <param name="control">The <see cref="Control"/> element to set.</param>
/// <param name="isVisible">A value indicating whether the control should be visible.</param>
/// <param name="visibilityKind">A <see cref="VisibilityKind"/> enumeration value that specifies whether and how to transition the element.</param>
/// <param name="startOpacity">The starting opacity.</param>
/// <param name="endOpacity">The ending opacity.</param>
/// <param name="suppressAnimation">A value indicating whether to suppress animation.</param>
private void SetDockGuideVisibility(Control control, bool isVisible, VisibilityKind visibilityKind, double startOpacity, double endOpacity, bool suppressAnimation = false) {
	ArgumentNullException.ThrowIfNull(control, nameof(control));

	// The mask scales between 0.92 and 1. The direction depends on whether the element is being
	// shown or hidden.
	var maskStartScale = isVisible ? 1d : 0.92;
	var maskEndScale = isVisible ? 0.92 : 1d;
	var isScaleX = (visibilityKind & VisibilityKind.Left) == VisibilityKind.Left;
	var isScaleY = (visibilityKind & VisibilityKind.Top) == VisibilityKind.Top;

	var dockSite = this.DockHost?.DockSite;
	// Animation is skipped when asked, when there is no dock site, when the site disables guide
	// animation, or when no scale axis is given.
	var duration = 
		suppressAnimation ||
		dockSite is null ||
		!dockSite.IsDockGuideAnimationEnabled ||
		visibilityKind == VisibilityKind.None ? AnimationSettings.Instance.InstantDuration :
		isVisible ? AnimationSettings.Instance.StandardExitDuration : AnimationSettings.Instance.StandardEnterDuration;

	DockGuideAnimator.AnimateVisibility(control, duration, isScaleX, isScaleY, startOpacity, endOpacity, maskStartScale, maskEndScale);
}

/// <summary>
/// Creates and populates a <see cref="Geometry"/> that represents the shape of the side guide.
/// </summary>
/// <param name="layoutBounds">The layout bounds for the parent of the guide.</param>
/// <param name="dock">A <see cref="Dock"/> enumeration value that specifies the direction of the guide.</param>
/// <param name="edgeSize">The size, in pixels, of the edge.</param>
/// <returns>A <see cref="Geometry"/> that represents the shape of the side guide.</returns>
private static Geometry GetDockGuideSideGeometry(Rect layoutBounds, Dock dock, double edgeSize) {
	bool hasRoomBeyondEdge;
	double size;
	switch (dock) {
		case Dock.Left:
		case Dock.Right:
			// The tab-shaped outline is only used when more than 5 pixels remain beyond the tab
			// strip. Otherwise the plain rectangle is returned.
			hasRoomBeyondEdge = layoutBounds.Width - edgeSize > 5;
			// This is the length of the tab notch. Side strips use up to 30 and top or bottom
			// strips up to 70, never more than half the edge it runs along.
			size = Math.Min(30, layoutBounds.Height / 2);
			break;
		default:
			hasRoomBeyondEdge = layoutBounds.Height - edgeSize > 5;
			size = Math.Min(70, layoutBounds.Width / 2);
			break;
	}

	if (hasRoomBeyondEdge) {
		switch (dock) {
			case Dock.Left:
				return new PathGeometry() {
					Figures = new PathFigures() {
						new PathFigure() {
							IsClosed = true,
							StartPoint = new Point(layoutBounds.Left, layoutBounds.Top),
							Segments = new() {
								new LineSegment() { Point = new Point(layoutBounds.Right, layoutBounds.Top) },
								new LineSegment() { Point = new Point(layoutBounds.Right, layoutBounds.Bottom) },
								new LineSegment() { Point = new Point(layoutBounds.Left + edgeSize, layoutBounds.Bottom) },
								new LineSegment() { Point = new Point(layoutBounds.Left + edgeSize, layoutBounds.Top + size) },
								new LineSegment() { Point = new Point(layoutBounds.Left, layoutBounds.Top + size) },
							}
						}
					}
				};

			case Dock.Top:
				return new PathGeometry() {
					Figures = new PathFigures() {
						new PathFigure() {
							IsClosed = true,
							StartPoint = new Point(layoutBounds.Left, layoutBounds.Top),
							Segments = new() {
								new LineSegment() { Point = new Point(layoutBounds.Left + size, layoutBounds.Top) },
								new LineSegment() { Point = new Point(layoutBounds.Left + size, layoutBounds.Top + edgeSize) },
								new LineSegment() { Point = new Point(layoutBounds.Right, layoutBounds.Top + edgeSize) },
								new LineSegment() { Point = new Point(layoutBounds.Right, layoutBounds.Bottom) },
								new LineSegment() { Point = new Point(layoutBounds.Left, layoutBounds.Bottom) },
							}
						}
					}
				};

			case Dock.Right:
				return new PathGeometry() {
					Figures = new PathFigures() {
						new PathFigure() {
							IsClosed = true,
							StartPoint = new Point(layoutBounds.Left, layoutBounds.Top),
							Segments = new() {
								new LineSegment() { Point = new Point(layoutBounds.Right, layoutBounds.Top) },
								new LineSegment() { Point = new Point(layoutBounds.Right, layoutBounds.Top + size) },
								new LineSegment() { Point = new Point(layoutBounds.Right - edgeSize, layoutBounds.Top + size) },
								new LineSegment() { Point = new Point(layoutBounds.Right - edgeSize, layoutBounds.Bottom) },
								new LineSegment() { Point = new Point(layoutBounds.Left, layoutBounds.Bottom) },
							}
						}
					}
				};

			default:
				return new PathGeometry() {
					Figures = new PathFigures() {
						new PathFigure() {
							IsClosed = true,
							StartPoint = new Point(layoutBounds.Left, layoutBounds.Top),
							Segments = new() {
								new LineSegment() { Point = new Point(layoutBounds.Right, layoutBounds.Top) },
								new LineSegment() { Point = new Point(layoutBounds.Right, layoutBounds.Bottom - edgeSize) },
								new LineSegment() { Point = new Point(layoutBounds.Left + size, layoutBounds.Bottom - edgeSize) },
								new LineSegment() { Point = new Point(layoutBounds.Left + size, layoutBounds.Bottom) },
								new LineSegment() { Point = new Point(layoutBounds.Left, layoutBounds.Bottom) },
							}
						}
					}
				};
		}
	}

	// Fallback to full bounds
	return new RectangleGeometry() { Rect = layoutBounds };
}

private Rect AdjustDockGuideSideGeometryBounds(Rect bounds) {
	// The rectangle is shrunk by half the border on each side, so the stroke, which is centred on
	// the edge, stays inside the bounds. For example, with a border of 2 and bounds of 100 by 50,
	// the result is (1,1) 98 by 48.
	var borderSize = (mainDockingPreview?.BorderThickness.Left ?? 0);
	var halfBorderSize = borderSize / 2;
	return new Rect(
		bounds.X + halfBorderSize,
		bounds.Y + halfBorderSize,
		(bounds.Width - borderSize).ClampToNonnegative(),
		(bounds.Height - borderSize).ClampToNonnegative());
}

/// <summary>
/// Hides and resets the preview.
/// </summary>
private void HidePreview() {
	this.SetPreview(0, 0, null);
}

/// <summary>
/// Sets the preview geometry to the specified left and top position and <see cref="Geometry"/>.
/// </summary>
/// <param name="left">The left position.</param>
/// <param name="top">The top position.</param>
/// <param name="geometry">The preview <see cref="Geometry"/>.</param>
private void SetPreview(double left, double top, Geometry? geometry) {
	// Two previews alternate so that a moving target cross-fades. The one currently showing fades
	// from 0.4 to 0 and is swapped into the main slot. The other one then takes the new position
	// and geometry. With no new geometry, its fade starts at 0.4 rather than 0, since nothing
	// replaces it.
	if (backdropDockingPreview is not null && mainDockingPreview is not null) {
		// Opacity above zero means this preview is on screen or still fading, so it must give way
		// to the other one.
		if (backdropDockingPreview.Opacity > 0) {
			SetDockGuideVisibility(backdropDockingPreview, true, VisibilityKind.Top | VisibilityKind.Left, geometry is not null ? 0 : 0.4, 0, suppressAnimation: false);

			// Swap
			(backdropDockingPreview, mainDockingPreview) = (mainDockingPreview, backdropDockingPreview);
		}

		Canvas.SetLeft(backdropDockingPreview, left);
		Canvas.SetTop(backdropDockingPreview, top);
		backdropDockingPreview.Geometry = geometry;

		// A null geometry only hides. After the swap, the slot that was shown is left fading out
		// with nothing fading in, so the preview disappears.
		if (geometry is not null)
			SetDockGuideVisibility(backdropDockingPreview, false, VisibilityKind.Top | VisibilityKind.Left, 0, 0.4, suppressAnimation: false);
	}
}

/// <summary>
/// Shows the preview for the <see cref="DockGuideDescriptor"/>.
/// </summary>
/// <returns>
/// true if the preview was shown; otherwise, false.
/// </returns>
private bool ShowDockingPreview() {
	var dockGuideDescriptor = this.DockGuideDescriptor;
	if (dockGuideDescriptor is not null) {
		var target = dockGuideDescriptor.Target;
		if (target is not null) {
			var dock = dockGuideDescriptor.Dock;
			if (dock.HasValue) {
				// The host itself gets an edge preview. Only tabbed MDI containers, tabbed dock
				// containers and workspaces get a preview beside the panel. Other targets with a
				// dock show nothing.
				if (target == this.DockHost)
					return ShowDockHostPreview(dock.Value);

				if (target is TabbedMdiContainer or TabbedDockContainer or Workspace)
					return ShowControlPreview(target as Control, dock.Value);
			}
			else if (target is Control control) {
				return ShowAttachPreview(control);
			}
		}
	}

	return false;
}

/// <summary>
/// Shows the preview for docking to a side of the <see cref="DockHost"/>.
/// </summary>
/// <param name="dock">A <see cref="Dock"/> enumeration value that specifies the direction.</param>
/// <returns>
/// true if the preview was shown; otherwise, false.
/// </returns>
private bool ShowDockHostPreview(Dock dock) {
	var dockHost = this.DockHost;
	if (dockHost is not null && dockHost.GetDockingContentPanel() is not null) {
		var bounds = GetDockHostPreviewBounds(dockHost, dock, minimumDockingSize);
		// The geometry is built at the origin. The canvas places the preview at bounds.X and
		// bounds.Y, so using the full bounds here would offset the preview twice.
		var adjustedBounds = this.AdjustDockGuideSideGeometryBounds(new Rect(default, bounds.Size));
		SetPreview(bounds.X, bounds.Y, new RectangleGeometry() { Rect = adjustedBounds });
		return true;
	}

	return false;
}

/// <summary>
/// Shows the preview for docking next to the specified <see cref="Control"/>.
/// </summary>
/// <param name="control">The target <see cref="Control"/>.</param>
/// <param name="dock">A <see cref="Dock"/> enumeration value that specifies the direction.</param>
/// <returns>
/// true if the preview was shown; otherwise, false.
/// </returns>
private bool ShowControlPreview(Control? control, Dock dock) {
	var dockHost = this.DockHost;
	if (dockHost is not null && control is not null) {
		var bounds = GetControlPreviewBounds(dockHost, control, dock, minimumDockingSize);
		var adjustedBounds = this.AdjustDockGuideSideGeometryBounds(new Rect(default, bounds.Size));
		SetPreview(bounds.X, bounds.Y, new RectangleGeometry() { Rect = adjustedBounds });
		return true;
	}

	return false;
}

/// <summary>
/// Shows the preview for attaching to the specified <see cref="Control"/>.
/// </summary>
/// <param name="control">The target <see cref="Control"/>.</param>
/// <returns>
/// true if the preview was shown; otherwise, false.
/// </returns>
private bool ShowAttachPreview(Control? control) {
	if (control is not null) {
		var offset = control.TransformToVisual(this.DockHost) is { } matrix ? matrix.Transform(new Point()) : new Point();
		var bounds = new Rect(offset, control.Bounds.Size);
		var adjustedBounds = this.AdjustDockGuideSideGeometryBounds(new Rect(default, bounds.Size));

		Geometry? geometry = null;
		if (control is TabbedDockContainer container) {
			var edgeSize = container.GetSizeAscent(container.TabPanelSize);
			// A tab panel that rounds to zero size would give no visible notch, so 20 pixels is
			// used instead.
			if (edgeSize.Round(2, RoundMode.AwayFromZero).IsZero())
				edgeSize = 20;

			geometry = GetDockGuideSideGeometry(adjustedBounds, container.TabStripPlacement, edgeSize);
		}

		if (geometry is null)
			geometry = new RectangleGeometry() { Rect = adjustedBounds };

		SetPreview(bounds.X, bounds.Y, geometry);
		return true;
	}

	return false;
}

/// <summary>
/// Gets and sets the <see cref="IDockHost"/> that currently has the mouse over it.
/// </summary>
/// <value>The <see cref="IDockHost"/> that currently has the mouse over it.</value>
private IDockHost? DockHostControl {
	get => dockHostControl;
	set {
		if (dockHostControl != value) {
			if (dockHostControl is not null)
				SetDockGuideVisibility(crossDockGuide, true, VisibilityKind.Left, 1, 0, suppressAnimation: value is not null);

			dockHostControl = value;

			// The cross is placed and shown only when at least one of its guides is allowed for
			// the new host.
			if (dockHostControl is Control dockHostControlControl && UpdateCrossDockGuideVisibility()) {
				// Position the cross
				Point dockHostControlCenter = new Point(Math.Round(dockHostControlControl.Bounds.Width / 2), Math.Round(dockHostControlControl.Bounds.Height / 2));
				dockHostControlCenter = dockHostControlControl.TransformToVisual(this.DockHost) is { } translation ? translation.Transform(dockHostControlCenter) : dockHostControlCenter;

				// Set the cross panel position
				crossDockGuide.Measure(new Size(1000, 1000));
				var guideLeft = dockHostControlCenter.X - Math.Round(crossDockGuide.DesiredSize.Width / 2);
				var guideTop = dockHostControlCenter.Y - Math.Round(crossDockGuide.DesiredSize.Height / 2);
				Canvas.SetLeft(crossDockGuide, guideLeft);
				Canvas.SetTop(crossDockGuide, guideTop);

				// Show the control
				SetDockGuideVisibility(crossDockGuide, false, VisibilityKind.Left, 0, 1);
			}
		}
	}
}

/// <summary>
/// Updates the targets of the cross guide panel for the control that currently has the mouse over it.
/// </summary>
/// <returns>A value indicating whether any guide of the cross should be visible.</returns>
private bool UpdateCrossDockGuideVisibility() {
	var dockGuideKinds = DockGuideKinds.None;

	if (dockHostControl?.HasDockGuides == true) {
		var isMdiTarget = dockHostControl is MdiWindow || dockHostControl is TabbedMdiContainer;

		if (isOuterSideDockAllowed && dockHostControl.SupportsOuterSideDock(draggedDockHost)) {
			dockGuideKinds |= DockGuideKinds.Outer;
		}

		if ((isMdiTarget && isInnerSideDockAllowed) ||
			(!isMdiTarget)) {
			if (isOuterSideDockAllowed && dockHostControl.SupportsInnerSideDock(draggedDockHost)) {
				dockGuideKinds |= DockGuideKinds.Inner;
			}
		}

		if (isAttachDockAllowed && dockHostControl.SupportsAttach(draggedDockHost)) {
			dockGuideKinds |= DockGuideKinds.Center;
		}

		// The dock site gets the final say and may remove any of the kinds gathered above.
		if (dockHostControl.DockSite is DockSite dockSite && draggedDockHost is not null)
			dockGuideKinds = dockSite.GetAllowedDockGuideKinds(draggedDockHost, dockHostControl, dockGuideKinds);
	}
	
	var isOuter = (dockGuideKinds & DockGuideKinds.Outer) != 0;
	var isInner = (dockGuideKinds & DockGuideKinds.Inner) != 0;
	var isCenter = (dockGuideKinds & DockGuideKinds.Center) == DockGuideKinds.Center;

	IDockHost? outerControl = isOuter ? dockHostControl : null;
	IDockHost? innerControl = isInner ? dockHostControl : null;
	IDockHost? centerControl = isCenter ? dockHostControl : null;
	
	// Outer docking on an MDI window targets the MDI host that contains it, not the window.
	if (outerControl is MdiWindow mdiWindow)
		outerControl = mdiWindow.MdiHost as IDockHost;
	
	crossDockGuide.SetDockGuideTargets(outerControl, innerControl, centerControl, dockGuideKinds);

	return isOuter || isInner || isCenter;
}

/// <summary>
/// Calculates the bounds of the specified <see cref="DockHost"/> suitable for a preview.
/// </summary>
/// <param name="dockHost">The <see cref="DockHost"/> for which to calculate the preview bounds.</param>
/// <param name="dock">The <see cref="Dock"/> enumeration value that specified where the preview has been docked.</param>
/// <param name="minimumDockingSize">The minimum docking size.</param>
/// <returns>The calculated preview bounds.</returns>
public static Rect GetDockHostPreviewBounds(DockHost? dockHost, Dock dock, Size minimumDockingSize) {
	var left = 0d;
	var top = 0d;
	// These are fallback bounds when there is no content panel: a 200 by 200 square at the origin.
	var width = 200d;
	var height = 200d;

	// Use the graphics panel, if available
	if (dockHost?.GetDockingContentPanel() is Panel graphicsPanel) {
		var offset = graphicsPanel.TransformToVisual(dockHost) is { } matrix ? matrix.Transform(new Point()) : new Point();
		var bounds = new Rect(offset, dockHost.GetDockingContentPanel().Bounds.Size);

		switch (dock) {
			case Dock.Left:
			case Dock.Right:
				// A side preview takes at most half the content panel. For example, a panel 800
				// wide with a minimum docking width of 300 gives a width of 300. A panel 400 wide
				// gives 200.
				width = (Math.Min(bounds.Width / 2, minimumDockingSize.Width)).ClampToNonnegative();
				
				height = bounds.Height;
				break;

			default:
			case Dock.Top:
			case Dock.Bottom:
				width = bounds.Width;

				height = (Math.Min(bounds.Height / 2, minimumDockingSize.Height)).ClampToNonnegative();
				break;
		}

		switch (dock) {
			case Dock.Bottom:
				left = bounds.Left;
				top = bounds.Bottom - height;
				break;

			case Dock.Right:
				left = bounds.Right - width;
				top = bounds.Top;
				break;

			default:
			case Dock.Left:
			case Dock.Top:
				left = bounds.Left;
				top = bounds.Top;
				break;
		}
	}

	return new Rect(
		left,
		top,
		width,
		height
	);
}

/// <summary>
/// Calculates the bounds of the specified <see cref="Control"/> suitable for a preview that will dock next to it.
/// </summary>
/// <param name="dockHost">The <see cref="DockHost"/> containing the target <see cref="Control"/>.</param>
/// <param name="control">The <see cref="Control"/> for which to calculate the preview bounds.</param>
/// <param name="dock">The <see cref="Dock"/> enumeration value that specified where the preview has been docked.</param>
/// <param name="minimumDockingSize">The minimum docking size.</param>
/// <returns>The calculated preview bounds.</returns>
public static Rect GetControlPreviewBounds(DockHost? dockHost, Control? control, Dock dock, Size minimumDockingSize) {
	var left = 0d;
	var top = 0d;
	var width = 200d;
	var height = 200d;

	if (dockHost is not null && control is not null) {
		var orientation = dock switch {
			Dock.Left => Orientation.Horizontal,
			Dock.Right => Orientation.Horizontal,
			_ => Orientation.Vertical,
		};

		var splitContainer = SplitContainer.GetParentSplitContainer(control)?.Item1;
		// A split container only counts when it splits along the same axis as the dock. Left or
		// Right needs a Horizontal split. Top or Bottom needs a Vertical one.
		var hasSplitContainer = splitContainer is not null && splitContainer.Orientation == orientation;
		// Without a matching split container, the index is -1 and the child infos are null. The
		// straddle branch below is then skipped and the preview sits flush inside the control.
		var (index, childrenCount, firstChildInfo, secondChildInfo) = hasSplitContainer
			? splitContainer!.GetChildrenInfo(control)
			: Tuple.Create(-1, 0, default(ChildInfo), default(ChildInfo));
		var firstChildContainsWorkspace = firstChildInfo?.ContainsWorkspace == true;
		var secondChildContainsWorkspace = secondChildInfo?.ContainsWorkspace == true;

		var currentSize = GetEmptyControlSize(control);
		// The preview may not exceed half the parent split container. With no usable container,
		// half the control itself is the limit.
		var minimumSize = hasSplitContainer ? GetEmptyControlSize(splitContainer!) : currentSize;
		var workspace = dockHost.Workspace;
		var splitterSize = workspace is not null && hasSplitContainer ? GetEmptyControlSize(workspace) : default;

		// Get offset relative to DockHost rather than parent
		var offset = control.TransformToVisual(dockHost) is { } matrix ? matrix.Transform(new Point()) : new Point();
		var bounds = new Rect(offset, control.Bounds.Size);

		// Get offset relative to DockHost rather than parent
		var parentBounds = splitContainer is not null
			? new Rect(splitContainer.TransformToVisual(dockHost) is { } parentMatrix ? parentMatrix.Transform(new Point()) : new Point(), splitContainer.Bounds.Size)
			: bounds;

		switch (dock) {
			case Dock.Left:
			case Dock.Right:
				// Width is the smallest of three values: half the split container, half the
				// control plus the splitter term, and the minimum docking size. For example, a
				// container of 1000 (half 500), a control of 400 (half 200), no workspace and a
				// minimum of 300 give 200. Negative results clamp to 0.
				width = Math.Min(minimumSize.Width, Math.Min(currentSize.Width + splitterSize.Width, minimumDockingSize.Width)).ClampToNonnegative();
				height = bounds.Height;
				break;

			default:
			case Dock.Top:
			case Dock.Bottom:
				width = bounds.Width;
				height = Math.Min(minimumSize.Height, Math.Min(currentSize.Height + splitterSize.Height, minimumDockingSize.Height)).ClampToNonnegative();
				break;
		}

		if (hasSplitContainer && index != -1) {
			switch (dock) {
				case Dock.Bottom:
					left = bounds.Left;
					// Between siblings the preview straddles the boundary with the next child. For
					// example, with height 100 it is pushed down by 50. If the next child holds
					// the workspace, it moves past the splitter instead. For the last child it
					// stays flush with the bottom. The result is then clamped inside the split
					// container's bounds.
					top = Math.Max(parentBounds.Top, Math.Min(parentBounds.Bottom - height, bounds.Bottom - height + (index >= (childrenCount - 1) ? 0 : secondChildContainsWorkspace ? dockHost.SplitterSize + height : Math.Round(height / 2))));
					break;

				case Dock.Left:
					// This mirrors the bottom case toward the previous child. The first child
					// (index 0) stays flush left. A workspace in the previous child moves the
					// preview a full width plus the splitter.
					left = Math.Max(parentBounds.Left, Math.Min(parentBounds.Right - width, bounds.Left - (index == 0 ? 0 : firstChildContainsWorkspace ? width + dockHost.SplitterSize : Math.Round(width / 2))));
					top = bounds.Top;
					break;

				case Dock.Right:
					// This is the same straddle rule as Dock.Bottom, applied horizontally toward
					// the next child.
					left = Math.Max(parentBounds.Left, Math.Min(parentBounds.Right - width, bounds.Right - width + (index >= (childrenCount - 1) ? 0 : secondChildContainsWorkspace ? dockHost.SplitterSize + width : Math.Round(width / 2))));
					top = bounds.Top;
					break;

				default:
				case Dock.Top:
					left = bounds.Left;
					// This is the same straddle rule as Dock.Left, applied vertically toward the
					// previous child.
					top = Math.Max(parentBounds.Top, Math.Min(parentBounds.Bottom - height, bounds.Top - (index == 0 ? 0 : firstChildContainsWorkspace ? height + dockHost.SplitterSize : Math.Round(height / 2))));
					break;
			}
		}
		else {
			switch (dock) {
				case Dock.Bottom:
					left = bounds.Left;
					top = bounds.Bottom - height;
					break;

				case Dock.Right:
					left = bounds.Right - width;
					top = bounds.Top;
					break;

				default:
				case Dock.Left:
				case Dock.Top:
					left = bounds.Left;
					top = bounds.Top;
					break;
			}
		}
	}

	return new Rect(
		left,
		top,
		width,
		height
	);
}

/// <summary>
/// Updates the dock guide and target under the pointer.
/// </summary>
/// <param name="position">The pointer position relative to this panel.</param>
public void OnPointerMove(Point position) {
	DockGuideBase? guideUnderPointer = null;
	var topLevel = TopLevel.GetTopLevel(this);
	if (topLevel is not null) {
		// Find the top most DockGuideBase at the pointer location
		// Note this is done manually instead of using methods like TopLevel.PointerOverElement since an Adorner might be on top of a control causing every guide underneath to be ignored
		foreach (var dockGuide in this.GetVisualDescendants()
			.OfType<DockGuideBase>()
			.Where(x => x is not null && x.IsVisible && x.Opacity > 0 && (x.FindAncestorOfType<DockGuideCross>(includeSelf: false) is not { } dockGuideCross || (dockGuideCross.IsVisible && dockGuideCross.Opacity > 0)))) {
			if (dockGuide is not null) {
				var relativeOffset = dockGuide.TranslatePoint(new Point(0, 0), this);
				if (relativeOffset.HasValue) {
					var dockGuideBounds = new Rect(relativeOffset.Value, dockGuide.Bounds.Size);
					if (dockGuideBounds.Contains(position)) {
						guideUnderPointer = dockGuide;
						break;
					}
				}
			}
		}
	}

	DockGuideDescriptor? dockGuideDescriptor = null;
	if (guideUnderPointer is not null) {
		// Guide descriptors are resolved in the guide's own coordinate space.
		var offset = this.TransformToVisual(guideUnderPointer) is { } translation ? translation.Transform(position) : position;
		dockGuideDescriptor = guideUnderPointer.GetDockGuideDescriptor(offset);
	}
	else {
		// Look for a dock target in the hierarchy
		var dockTarget = DockTargetHitTester.GetDockTarget(this.DockHost, position);
		if (dockTarget is not null && draggedWindow is not null) {
			// The dragged window cannot be a target for itself. Neither can its parent container
			// when that container holds only this window, because docking there would change
			// nothing.
			if (dockTarget == draggedWindow) {
				dockTarget = null;
			}
			else if (draggedWindow is DockingWindow draggedDockingWindow &&
				ReferenceEquals(dockTarget, draggedDockingWindow.ParentContainer) &&
				draggedDockingWindow.ParentContainer.WindowsCore.Count == 1) {
				dockTarget = null;
			}
		}

		// The cross follows the hit host, and becomes null when no target remains.
		DockHostControl = dockTarget;

		// If attach is allowed, see if the container's title bar or tab strip is over
		if (isAttachDockAllowed && dockGuideDescriptor is null) {
			// Hovering a tabbed container's title bar or tab strip attaches to it directly, even
			// without a guide hit. This is still subject to the dock site's allowed kinds.
			if (dockTarget is TabbedDockContainer container && dockTarget.HasDockGuides && dockTarget.SupportsAttach(draggedDockHost)) {
				var allowedDockGuideKinds = DockGuideKinds.Center;
				if (draggedDockHost is not null) {
					var dockSite = dockTarget.DockSite;
					if (dockSite is not null) allowedDockGuideKinds = dockSite.GetAllowedDockGuideKinds(draggedDockHost, container, allowedDockGuideKinds);
				}

				if ((allowedDockGuideKinds & DockGuideKinds.Center) == DockGuideKinds.Center) {
					if (container is Control control) {
						var offset = this.DockHost.TransformToVisual(control) is { } translation ? translation.Transform(position) : position;
						if (container.IsOverTitleBar(offset) || container.IsOverTabStrip(offset))
							dockGuideDescriptor = new DockGuideDescriptor(null, container, null);
					}
				}
			}
		}
	}

	DockGuideDescriptor = dockGuideDescriptor;
}

/// <inheritdoc />
protected override AutomationPeer OnCreateAutomationPeer() => new DockGuidePanelAutomationPeer(this);

/// <summary>
/// Gets the target <see cref="DockHost"/>.
/// </summary>
/// <value>The target <see cref="DockHost"/>.</value>
public DockHost DockHost => targetDockHost;

/// <summary>
/// Gets the <see cref="DockGuideDescriptor"/> for the dock guide or target currently under the pointer.
/// </summary>
/// <value>The <see cref="DockGuideDescriptor"/> for the dock guide or target currently under the pointer.</value>
public DockGuideDescriptor? DockGuideDescriptor {
	get => dockGuideDescriptor;
	private set {
		// Selection and preview only change when the descriptor actually differs, so repeated
		// pointer moves over the same guide do not restart the fade.
		if (!Equals(dockGuideDescriptor, value)) {
			var oldDockGuide = dockGuideDescriptor?.DockGuide;
			if (oldDockGuide is not null)
				oldDockGuide.IsSelected = false;

			dockGuideDescriptor = value;

			if (dockGuideDescriptor is not null) {
				var newDockGuide = dockGuideDescriptor.DockGuide;
				if (newDockGuide is not null)
					newDockGuide.IsSelected = true;

				// If a preview was shown, hiding is skipped. Any descriptor that cannot produce a
				// preview falls through and clears it.
				if (ShowDockingPreview())
					return;
			}

			HidePreview();
		}
	}
}

internal static DockPreview CreateDockingPreview() {
	var result = new DockPreview() {
		IsHitTestVisible = false,
		Opacity = 0,
		RenderTransform = new ScaleTransform(),
		RenderTransformOrigin = new RelativePoint(new Point(0.5, 0.5), RelativeUnit.Relative)
	};
	
	return result;
}

/// <summary>
/// Gets the approximate size of the control when the specified <paramref name="control"/>
/// is split in two dimensions.
/// </summary>
/// <param name="control">The <see cref="Control"/> used to measure the size.</param>
/// <returns>
/// The <see cref="Size" /> representing the approximate size of the control when the specified <paramref name="control"/>
/// is split in two dimensions.
/// </returns>
internal static Size GetEmptyControlSize(Control control)
	=> new Size(Math.Floor(control.Bounds.Width / 2), Math.Floor(control.Bounds.Height / 2));
}
