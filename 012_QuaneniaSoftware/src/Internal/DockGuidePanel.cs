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
/// Represents a panel used to select a dock guide.
/// </summary>
internal partial class DockGuidePanel : Grid {
	// Internal  instance  fields
	private bool isLoadedHandled;
	/// <summary>
	/// The three use* flags are fixed at construction and gate which guide kinds UpdateCross and
	/// ProcessMove may offer; the dock site can still narrow them further through
	/// GetDockGuideKinds.
	/// </summary>
	private readonly bool useTabbedDocumentPlacementSupport;
	private readonly bool useWindowTabSupport;
	private readonly bool useSideDockSupport;
	private readonly Size draggedDockHostRenderSize;
	private readonly DockHost draggedDockHost;
	private readonly IDockHostControl? exceptDockTarget;
	private readonly Canvas guideCanvas;
	private IDockHostControl? hoverTarget;
	private DockGuideTarget? destination;

	private readonly DockGuideCross cross;
	private readonly DockGuideOuterBottom outerBottom;
	private readonly DockGuideOuterLeft outerLeft;
	private readonly DockGuideOuterRight outerRight;
	private readonly DockGuideOuterTop outerTop;
	private DockPreview preview;
	private DockPreview alternatePreview;

	private readonly DockHost targetDockHost;
	private readonly DockingAnimationHelper timeline = new();

	/// <summary>Initializes a new instance of the <see cref="DockGuidePanel"/> class.</summary>
	public DockGuidePanel(
		DockHost draggedDockHost,
		DockHost targetDockHost,
		Size draggedDockHostRenderSize,
		bool useSideDockSupport,
		bool useTabbedDocumentPlacementSupport,
		bool useWindowTabSupport) {
		this.draggedDockHost = draggedDockHost ?? throw new ArgumentNullException(nameof(draggedDockHost));
		this.targetDockHost = targetDockHost ?? throw new ArgumentNullException(nameof(targetDockHost));
		this.draggedDockHostRenderSize = draggedDockHostRenderSize;
		this.useSideDockSupport = useSideDockSupport;
		this.useTabbedDocumentPlacementSupport = useTabbedDocumentPlacementSupport;
		this.useWindowTabSupport = useWindowTabSupport;
		this.exceptDockTarget = draggedDockHost.GetDockTarget() as IDockHostControl;

		// Create canvas
		this.guideCanvas = new Canvas();
		this.Children.Add(this.guideCanvas);

		// Create preview control
		this.preview = new DockPreview {
			IsHitTestVisible = false,
			Opacity = 0.0,
			RenderTransform = new ScaleTransform(),
			RenderTransformOrigin = new RelativePoint(.5, .5, RelativeUnit.Relative),
		};
		this.alternatePreview = new DockPreview {
			IsHitTestVisible = false,
			Opacity = 0.0,
			RenderTransform = new ScaleTransform(),
			RenderTransformOrigin = new RelativePoint(.5, .5, RelativeUnit.Relative),
		};
		this.guideCanvas.Children.Add(this.preview);
		this.guideCanvas.Children.Add(this.alternatePreview);

		// Create cross control
		this.cross = new DockGuideCross {
			Opacity = 0.0,
			RenderTransform = new ScaleTransform(),
			RenderTransformOrigin = new RelativePoint(.5, .5, RelativeUnit.Relative),
		};
		this.guideCanvas.Children.Add(this.cross);

		// Create outer Left
		this.outerLeft = new DockGuideOuterLeft {
			Target = targetDockHost,
			Opacity = 0.0,
			IsVisible = false,
			RenderTransform = new ScaleTransform(),
			RenderTransformOrigin = new RelativePoint(.5, .5, RelativeUnit.Relative),
		};
		this.Children.Add(this.outerLeft);

		// Create outer Top
		this.outerTop = new DockGuideOuterTop {
			Target = targetDockHost,
			Opacity = 0.0,
			IsVisible = false,
			RenderTransform = new ScaleTransform(),
			RenderTransformOrigin = new RelativePoint(.5, .5, RelativeUnit.Relative),
		};
		this.Children.Add(this.outerTop);

		// Create outer Right
		this.outerRight = new DockGuideOuterRight {
			Target = targetDockHost,
			Opacity = 0.0,
			IsVisible = false,
			RenderTransform = new ScaleTransform(),
			RenderTransformOrigin = new RelativePoint(.5, .5, RelativeUnit.Relative),
		};
		this.Children.Add(this.outerRight);

		// Create outer Bottom
		this.outerBottom = new DockGuideOuterBottom {
			Target = targetDockHost,
			Opacity = 0.0,
			IsVisible = false,
			RenderTransform = new ScaleTransform(),
			RenderTransformOrigin = new RelativePoint(.5, .5, RelativeUnit.Relative),
		};
		this.Children.Add(this.outerBottom);

		// Animate outer guides
		switch (targetDockHost.LayoutKind) {
			case DockHostLayoutKind.Docked:
			case >= DockHostLayoutKind.Normal and <= DockHostLayoutKind.Minimized:
				this.Loaded += (_, _) => {
					// Loaded can fire again on re-attach; the flag makes the outer guides fade in
					// only once.
					if (!this.isLoadedHandled) {
						IDockHostControl dockHost = targetDockHost;
						if (this.useSideDockSupport && dockHost.HasDockGuides && dockHost.SupportsOuterSideDock(draggedDockHost)) {
							var dockGuideKinds = DockGuideKinds.Outer;
							var dockSite = dockHost.DockSite;
							if ((draggedDockHost is not null) && (dockSite is not null))
								dockGuideKinds = dockSite.GetDockGuideKinds(draggedDockHost, dockHost, dockGuideKinds);

							if (dockGuideKinds.HasFlag(DockGuideKinds.OuterLeft)) {
								this.outerLeft.IsVisible = true;
								this.Animate(this.outerLeft, false, AnimationEffects.Opacity, 0, 1.0);
							}

							if (dockGuideKinds.HasFlag(DockGuideKinds.OuterTop)) {
								this.outerTop.IsVisible = true;
								this.Animate(this.outerTop, false, AnimationEffects.Opacity, 0, 1.0);
							}

							if (dockGuideKinds.HasFlag(DockGuideKinds.OuterRight)) {
								this.outerRight.IsVisible = true;
								this.Animate(this.outerRight, false, AnimationEffects.Opacity, 0, 1.0);
							}

							if (dockGuideKinds.HasFlag(DockGuideKinds.OuterBottom)) {
								this.outerBottom.IsVisible = true;
								this.Animate(this.outerBottom, false, AnimationEffects.Opacity, 0, 1.0);
							}
						}

						this.isLoadedHandled = true;
					}
				};
				break;
		}
	}

	internal void AnimateOpacity(bool isEnter) {
		this.timeline.AnimateAsync(this,
			new Maybe<Setter>(new Setter(OpacityProperty, this.Opacity)),
			new Maybe<Setter>(new Setter(OpacityProperty, isEnter ? 1d : 0d)),
			isEnter ? AnimationSettings.Instance.StandardEnterDuration : AnimationSettings.Instance.StandardExitDuration,
			isEnter ? AnimationSettings.Instance.StandardEnterEasing : AnimationSettings.Instance.StandardExitEasing
		);
	}

	/// <summary>
	/// Creates an <see cref="AutomationPeer"/> for this control.
	/// </summary>
	/// <returns>An <see cref="AutomationPeer"/> for this control.</returns>
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new DockGuidePanelAutomationPeer(this);
	}

	// ---------------------------------------------------------
	// Private Methods                                         -
	// ---------------------------------------------------------

	private void Animate(Control control, bool opacityToOne, AnimationEffects effects, double extraInitialOpacity, double extraInitialScale, bool isSuspended = false) {
		if (control is null)
			throw new ArgumentNullException(nameof(control));

		// opacityToOne is true for fade-out calls, which start at full opacity and 0.92 scale.
		// Fade-in calls start at 0.92 opacity and full scale.
		var initialOpacity = opacityToOne ? 1.0 : .92;
		var initialScale = opacityToOne ? .92 : 1.0;
		var animateOpacity = effects.HasFlag(AnimationEffects.Opacity);
		var animateScale = effects.HasFlag(AnimationEffects.Scale);

		var dockSite = this.GetTargetDockHost()?.DockSite;
		// Animation collapses to the instant duration when it is suspended, when there is no dock
		// site, when guide animation is disabled, or when no effects are requested.
		var duration = (isSuspended || dockSite is null || !dockSite.IsDockGuideAnimationEnabled || effects == AnimationEffects.None) ? AnimationSettings.Instance.InstantDuration : opacityToOne ? AnimationSettings.Instance.StandardExitDuration : AnimationSettings.Instance.StandardEnterDuration;
		DockGuideAnimator.Animate(control, duration, animateOpacity, animateScale, extraInitialOpacity, extraInitialScale, initialOpacity, initialScale);
	}

	private static Geometry CreateTabbedGeometry(in Rect boundingRect, Dock dock, double margin) {
		bool marginPreferred;
		double otherDimension;

		if (dock is Dock.Left or Dock.Right) {
			// The tab-notch shape is used only when more than 5 units remain beside the tab strip.
			// Otherwise a plain rectangle is returned.
			marginPreferred = boundingRect.Width - margin > 5;
			// The notch length is capped at 30 for side strips and 70 for top and bottom strips,
			// and at half the perpendicular edge. For example, a 100-wide rect with a top strip
			// gets a notch of min(70, 50) = 50.
			otherDimension = Math.Min(30, boundingRect.Height / 2);
		}
		else {
			marginPreferred = boundingRect.Height - margin > 5;
			otherDimension = Math.Min(70, boundingRect.Width / 2);
		}

		if (marginPreferred) {
			switch (dock) {
				case Dock.Left:
					return new PathGeometry { Figures = new PathFigures { 
						new PathFigure {
							IsClosed = true,
							StartPoint = new Point(boundingRect.Left, boundingRect.Top),
							Segments = new PathSegments {
								new LineSegment { Point = new Point(boundingRect.Right, boundingRect.Top) },
								new LineSegment { Point = new Point(boundingRect.Right, boundingRect.Bottom) },
								new LineSegment { Point = new Point(boundingRect.Left + margin, boundingRect.Bottom) },
								new LineSegment { Point = new Point(boundingRect.Left + margin, boundingRect.Top + otherDimension) },
								new LineSegment { Point = new Point(boundingRect.Left, boundingRect.Top + otherDimension) },
							},
						}
					}};

				case Dock.Top:
					return new PathGeometry { Figures = new PathFigures { 
						new PathFigure {
							IsClosed = true,
							StartPoint = new Point(boundingRect.Left, boundingRect.Top),
							Segments = new PathSegments {
								new LineSegment { Point = new Point(boundingRect.Left + otherDimension, boundingRect.Top) },
								new LineSegment { Point = new Point(boundingRect.Left + otherDimension, boundingRect.Top + margin) },
								new LineSegment { Point = new Point(boundingRect.Right, boundingRect.Top + margin) },
								new LineSegment { Point = new Point(boundingRect.Right, boundingRect.Bottom) },
								new LineSegment { Point = new Point(boundingRect.Left, boundingRect.Bottom) },
							},
						}
					}};

				case Dock.Right:
					return new PathGeometry { Figures = new PathFigures { 
						new PathFigure {
							IsClosed = true,
							StartPoint = new Point(boundingRect.Left, boundingRect.Top),
							Segments = new PathSegments {
								new LineSegment { Point = new Point(boundingRect.Right, boundingRect.Top) },
								new LineSegment { Point = new Point(boundingRect.Right, boundingRect.Top + otherDimension) },
								new LineSegment { Point = new Point(boundingRect.Right - margin, boundingRect.Top + otherDimension) },
								new LineSegment { Point = new Point(boundingRect.Right - margin, boundingRect.Bottom) },
								new LineSegment { Point = new Point(boundingRect.Left, boundingRect.Bottom) },
							},
						}
					}};

				default:  // case Dock.Bottom:
					return new PathGeometry { Figures = new PathFigures { 
						new PathFigure {
							IsClosed = true,
							StartPoint = new Point(boundingRect.Left, boundingRect.Top),
							Segments = new PathSegments {
								new LineSegment { Point = new Point(boundingRect.Right, boundingRect.Top) },
								new LineSegment { Point = new Point(boundingRect.Right, boundingRect.Bottom - margin) },
								new LineSegment { Point = new Point(boundingRect.Left + otherDimension, boundingRect.Bottom - margin) },
								new LineSegment { Point = new Point(boundingRect.Left + otherDimension, boundingRect.Bottom) },
								new LineSegment { Point = new Point(boundingRect.Left, boundingRect.Bottom) },
							},
						}
					}};
			}
		}

		return new RectangleGeometry { Rect = boundingRect };
	}

	/// <summary>
	/// Returns an adjusted rect based on the current preview border thickness so it lines up with the original.
	/// </summary>
	private Rect AdjustForBorder(in Rect rect) {
		// The border is offset by half on each side and the size shrinks by the full thickness,
		// clamped at zero. This makes the stroke fall inside the original bounds, for example a
		// 2-unit border on 100x50 gives (1,1,98,48).
		var offset = (this.preview?.BorderThickness.Left ?? 0d);
		return new Rect(rect.X + (offset / 2), rect.Y + (offset / 2), Math.Max(0d, rect.Width - offset), Math.Max(0d, rect.Height - offset));
	}

	private void ClearPreview() {
		this.SetPreview(0, 0, null);
	}

	/// <summary>
	/// Sets the preview's top-left location and geometry.
	/// </summary>
	/// <param name="left">The left offset to set.</param>
	/// <param name="top">The top offset to set.</param>
	/// <param name="geometry">The geometry to set.</param>
	private void SetPreview(double left, double top, Geometry? geometry) {
		if ((this.preview is not null) && (this.alternatePreview is not null)) {

			// Fade the current one out with transforms
			if (this.preview.Opacity > 0) {
				this.Animate(this.preview, true, AnimationEffects.Opacity | AnimationEffects.Scale, ((geometry is not null) ? 0 : .4), 0);

				// Swap for performance
				var temp = this.alternatePreview;
				this.alternatePreview = this.preview;
				this.preview = temp;
			}

			Canvas.SetLeft(this.preview, left);
			Canvas.SetTop(this.preview, top);
			this.preview.Geometry = geometry;

			// Fade the new one in with transforms
			if (geometry is not null)
				this.Animate(this.preview, false, AnimationEffects.Opacity | AnimationEffects.Scale, 0, .4);
		}
	}

	private bool UpdatePreview() {
		var hoverTarget = this.Destination?.Target; // GetTarget()/GetDock(): DockGuideTarget names them Target and TargetDock
		if (hoverTarget is not null) {
			// Get the dock guide kind
			var dockGuideKind = this.Destination!.TargetDock;
			if (dockGuideKind.HasValue) {
				var dock = dockGuideKind.Value;
				// Guides on the target host itself use whole-host bounds; guides on containers use
				// split-aware bounds.
				if (hoverTarget == this.GetTargetDockHost())
					return this.ShowDockHostPreview(dock);  // It's a dock guide for a dock host
				else if ((hoverTarget is DockingWindowContainerBase) || (hoverTarget is IDockableContainer) || (hoverTarget is Workspace))
					return this.ShowContainerPreview(hoverTarget as Control, dock);  // It's a dock guide for a container
			}
			else {
				if (hoverTarget is Control hoverTargetControl)
					return this.ShowTabbedPreview(hoverTargetControl);
			}
		}
		return false;
	}

	private bool ShowDockHostPreview(Dock dock) {
		if (this.GetTargetDockHost()?.GetLayoutRoot() is not null) {
			// Get the preview bounds
			var previewBounds = GetDockHostPreviewBounds(this.GetTargetDockHost(), dock, this.draggedDockHostRenderSize);

			// Adjust based on border thickness so it lines up with the original
			var previewRect = this.AdjustForBorder(new Rect(0, 0, previewBounds.Width, previewBounds.Height));

			// Set
			this.SetPreview(previewBounds.X, previewBounds.Y, new RectangleGeometry { Rect = previewRect });
			return true;
		}
		return false;
	}

	private bool ShowContainerPreview(Control? control, Dock dock) {
		var thisDockHost = this.GetTargetDockHost();
		if ((thisDockHost is not null) && (control is not null)) {
			// Get the preview bounds
			var previewBounds = GetContainerPreviewBounds(thisDockHost, control, dock, this.draggedDockHostRenderSize);

			// Adjust based on border thickness so it lines up with the original
			var previewRect = this.AdjustForBorder(new Rect(0, 0, previewBounds.Width, previewBounds.Height));

			// Set
			this.SetPreview(previewBounds.X, previewBounds.Y, new RectangleGeometry { Rect = previewRect });
			return true;
		}
		return false;
	}

	private bool ShowTabbedPreview(Control? control) {
		if (control is not null) {
			// Get the control bounds
			var thisPoint = control.TransformToVisual(this.GetTargetDockHost())?.Transform(default) ?? default;
			var controlBounds = new Rect(thisPoint, control.Bounds.Size);

			// Adjust based on border thickness so it lines up with the original
			var previewRect =  this.AdjustForBorder(new Rect(default, controlBounds.Size));

			Geometry? geometry = null;

			// Obtain geometry based on the tabstrip
			if (control is IDockableContainer dockContainer) {
				var size = dockContainer.GetSizeAscent(dockContainer.TabPanelSize);
				// A tab strip that measures as zero still gets a 20-unit notch, so the tabbed
				// preview remains distinguishable from a plain rectangle.
				if (size.Round(2, default(RoundMode)) == 0)
					size = 20;
				geometry = CreateTabbedGeometry(previewRect, dockContainer.TabStripPlacement, size);
			}

			geometry ??= new RectangleGeometry { Rect = previewRect };

			// Set
			this.SetPreview(controlBounds.X, controlBounds.Y, geometry);
			return true;
		}
		return false;
	}

	[System.Diagnostics.CodeAnalysis.SuppressMessage(
		"Microsoft.Performance",
		"CA1811:AvoidUncalledPrivateCode")]
	private IDockHostControl? HoverTarget {
		get => this.hoverTarget;
		set {
			if (this.hoverTarget == value)
				return;

			// The old cross fades out instantly (suspended) when switching directly to another
			// target, so it doesn't overlap the newly positioned one.
			if (this.hoverTarget is not null)
				this.Animate(this.cross, true, AnimationEffects.Opacity, 1, 0, value is not null);

			this.hoverTarget = value;

			if (this.hoverTarget is not null) {
				// Make sure it's a control that shows dock guides
				if ((this.hoverTarget is Control dockControl) && this.UpdateCross()) {
					// Get origin point
					var centerPoint = new Point(Math.Round(dockControl.Bounds.Width / 2), Math.Round(dockControl.Bounds.Height / 2));
					var point = dockControl.TransformToVisual(this.GetTargetDockHost())?.Transform(centerPoint) ?? centerPoint;

					// Position cross
					this.cross.Measure(new Size(1000, 1000));
					var left = point.X - Math.Round(this.cross.DesiredSize.Width / 2);
					var top = point.Y - Math.Round(this.cross.DesiredSize.Height / 2);
					Canvas.SetLeft(this.cross, left);
					Canvas.SetTop(this.cross, top);

					// Animate in
					this.Animate(this.cross, false, AnimationEffects.Opacity, 0, 1);
				}
			}
		}
	}

	/// <summary>
	/// Updates the individual dock guides based on the <see cref="HoverTarget"/> being hovered over.
	/// </summary>
	private bool UpdateCross() {
		// Get dock guide kinds from deeper in dock model
		var dockGuideKinds = DockGuideKinds.None;
		if ((this.hoverTarget?.HasDockGuides == true)) {
			var isContainer = (this.hoverTarget is IMdiHostContainer) || (this.hoverTarget is DockingWindowContainerBase);

			if (this.useSideDockSupport && this.hoverTarget.SupportsOuterSideDock(this.draggedDockHost))
				dockGuideKinds |= DockGuideKinds.Outer;

			// Containers offer inner side guides only when window tab support is on; other targets
			// always may.
			var addInner = isContainer && this.useWindowTabSupport || !isContainer;
			if (this.useSideDockSupport && addInner && this.hoverTarget.SupportsInnerSideDock(this.draggedDockHost))
				dockGuideKinds |= DockGuideKinds.Inner;

			if (this.useTabbedDocumentPlacementSupport && this.hoverTarget.SupportsAttach(this.draggedDockHost))
				dockGuideKinds |= DockGuideKinds.Center;

			var dockSite = this.hoverTarget.DockSite;
			if ((this.draggedDockHost is not null) && (dockSite is not null))
				dockGuideKinds = dockSite.GetDockGuideKinds(this.draggedDockHost, this.hoverTarget, dockGuideKinds);
		}

		var isOuter = (dockGuideKinds & DockGuideKinds.Outer) != 0;
		var isInner = (dockGuideKinds & DockGuideKinds.Inner) != 0;
		var isCenter = dockGuideKinds.HasFlag(DockGuideKinds.Center);

		var outerTarget = isOuter ? this.hoverTarget : null;
		var innerTarget = isInner ? this.hoverTarget : null;
		var centerTarget = isCenter ? this.hoverTarget : null;

		// Outer guides on an MDI container dock against its MDI host rather than the container
		// itself.
		if (outerTarget is IMdiHostContainer outerDockContainer)
			outerTarget = outerDockContainer.MdiHost as IDockHostControl;

		this.cross.UpdateTargets(outerTarget, innerTarget, centerTarget, dockGuideKinds);

		return isOuter || isInner || isCenter;
	}

	/// <summary>
	/// Determines where a preview rect that will design-time fit a dock host would be placed on that screen.
	/// </summary>
	/// <param name="dockHost">A <see cref="DockHost"/> object.</param>
	/// <param name="dock">The side of the dock host to calculate the rect.</param>
	/// <param name="dockHostRenderSize">The render size of the dragged dock host.</param>
	/// <returns>The <see cref="Rect"/> value.</returns>
	public static Rect GetDockHostPreviewBounds(DockHost? dockHost, Dock dock, Size dockHostRenderSize) {
		// Default location and size
		double x = 0;
		double y = 0;
		double width = 200;
		double height = 200;

		if (dockHost?.GetLayoutRoot() is not null) {
			// Determine top/left and width/height
			var thisPoint = dockHost.GetLayoutRoot()!.TransformToVisual(dockHost)?.Transform(default) ?? default;
			var thisRect = new Rect(thisPoint, dockHost.GetLayoutRoot()!.Bounds.Size);

			// Determine ideal width
			if ((dock == Dock.Left) || (dock == Dock.Right)) {
				// A side preview is capped at half the layout root and at the dragged host's
				// width, never negative.
				width = Math.Max(0, Math.Min(thisRect.Width / 2, dockHostRenderSize.Width));
				height = thisRect.Height;
			}
			else {
				width = thisRect.Width;
				height = Math.Max(0, Math.Min(thisRect.Height / 2, dockHostRenderSize.Height));
			}

			// Determine top and left so it's on the requested side of the dock host
			switch (dock) {
				case Dock.Left:
					x = thisRect.X;
					y = thisRect.Y;
					break;

				case Dock.Right:
					x = thisRect.Right - width;
					y = thisRect.Y;
					break;

				case Dock.Top:
					x = thisRect.X;
					y = thisRect.Y;
					break;

				case Dock.Bottom:
					x = thisRect.X;
					y = thisRect.Bottom - height;
					break;
			}
		}

		return new Rect(x, y, width, height);
	}

	/// <summary>
	/// Determines where a preview rect that will design-time fit inner of a dock host would be placed on that screen.
	/// </summary>
	/// <param name="dockHost">A <see cref="DockHost"/> object.</param>
	/// <param name="control">A control to use for sizing the preview rectangle.</param>
	/// <param name="dock">The side of the dock host to calculate the rect.</param>
	/// <param name="dockHostRenderSize">The render size of the dragged dock host.</param>
	/// <returns>The <see cref="Rect"/> value.</returns>
	[System.Diagnostics.CodeAnalysis.SuppressMessage(
		"Microsoft.Maintainability",
		"CA1502:AvoidExcessiveComplexity")]
	public static Rect GetContainerPreviewBounds(DockHost? dockHost, Control? control, Dock dock, Size dockHostRenderSize) {
		// Default location and size
		double left = 0;
		double top = 0;
		double width = 200;
		double height = 200;

		if ((dockHost is not null) && (control is not null)) {
			var orientation = dock switch {
				Dock.Left or Dock.Right => Orientation.Horizontal,
				_                       => Orientation.Vertical,
			};

			// Get closest split container and its index
			var splitContainer = SplitContainer.GetParentSplitContainer(control)?.Item1;
			var isInSplitContainer = (splitContainer is not null) && (splitContainer.Orientation == orientation);

			// Determine the index and whether it has a workspace on its left/top or right/bottom
			var childLocation = isInSplitContainer ? splitContainer!.GetChildLocation(control) : Tuple.Create<int, int, IResizableNode?, IResizableNode?>(-1, 0, null, null);
			var index = childLocation.Item1;
			var workspaceIndex = childLocation.Item2;
			var leftTopHasWorkspaceAny = childLocation.Item3?.ContainsWorkspace == true;
			var rightBottomHasWorkspaceAny = childLocation.Item4?.ContainsWorkspace == true;

			// Determine sizes of control, sibling, and the workspace
			var controlSize = new Size(Math.Floor(control.Bounds.Width / 2), Math.Floor(control.Bounds.Height / 2));
			var siblingSize = isInSplitContainer ? new Size(Math.Floor(splitContainer!.Bounds.Width / 2), Math.Floor(splitContainer.Bounds.Height / 2)) : controlSize;
			var workspace = dockHost.Workspace;
			// Workspace size only contributes inside a matching split container, so outside one
			// the preview is limited to half the control.
			var workspaceSize = isInSplitContainer && (workspace != null) ? new Size(Math.Floor(workspace.Bounds.Width / 2), Math.Floor(workspace.Bounds.Height / 2)) : new Size(0, 0);

			// Determine top/left and width/height
			var thisPoint = control.TransformToVisual(dockHost)?.Transform(default) ?? default;
			var thisRect = new Rect(thisPoint, control.Bounds.Size);
			var siblingRect = thisRect;
			if (splitContainer is not null) {
				var siblingPoint = splitContainer.TransformToVisual(dockHost)?.Transform(default) ?? default;
				siblingRect = new Rect(siblingPoint, splitContainer.Bounds.Size);
			}

			if ((dock == Dock.Left) || (dock == Dock.Right)) {
				// The width is the smallest of half the split container, half the control plus
				// half the workspace, and the dragged host's render size. For example, with a
				// 400-wide container, a 300-wide control, no workspace and a 500-wide dragged
				// host, the width is min(200, min(150, 500)) = 150.
				width = Math.Max(0, Math.Min(siblingSize.Width, Math.Min(controlSize.Width + workspaceSize.Width, dockHostRenderSize.Width)));
				height = thisRect.Height;
			}
			else {
				width = thisRect.Width;
				height = Math.Max(0, Math.Min(siblingSize.Height, Math.Min(controlSize.Height + workspaceSize.Height, dockHostRenderSize.Height)));
			}

			// Determine top/left
			if (isInSplitContainer && (index != -1))
				switch (dock) {
					case Dock.Bottom:
						left = thisRect.X;
						// Offsets the preview past the bottom edge unless the control sits at or
						// just before the workspace index. It moves a full preview height plus the
						// splitter when a workspace lies below, otherwise half the height. The
						// result is clamped so the preview stays inside the split container's
						// bounds.
						top = Math.Max(siblingRect.Y, Math.Min(siblingRect.Bottom - height, thisRect.Bottom - height + (index >= (workspaceIndex - 1) ? 0 : rightBottomHasWorkspaceAny ? dockHost.SplitterSize + height : Math.Round(height / 2))));
						break;

					case Dock.Left:
						// When the control is first (index 0) the preview stays at its left edge.
						// Otherwise it shifts left by a full width plus the splitter if a
						// workspace lies to the left, or by half the width, so it straddles the
						// gap between siblings. It is clamped to the split container.
						left = Math.Max(siblingRect.X, Math.Min(siblingRect.Right - width, thisRect.X - (index == 0 ? 0 : leftTopHasWorkspaceAny ? width + dockHost.SplitterSize : Math.Round(width / 2))));
						top = thisRect.Y;
						break;

					case Dock.Right:
						// Mirror of the Bottom case on the horizontal axis, with the same clamp to
						// the split container's left and right.
						left = Math.Max(siblingRect.X, Math.Min(siblingRect.Right - width, thisRect.Right - width + (index >= (workspaceIndex - 1) ? 0 : rightBottomHasWorkspaceAny ? dockHost.SplitterSize + width : Math.Round(width / 2))));
						top = thisRect.Y;
						break;

					default:  // case Dock.Top:
						left = thisRect.X;
						// Mirror of the Left case on the vertical axis. For example, with index 2,
						// no workspace above and height 100, the preview starts 50 above the
						// control's top, but never above the split container.
						top = Math.Max(siblingRect.Y, Math.Min(siblingRect.Bottom - height, thisRect.Y - (index == 0 ? 0 : leftTopHasWorkspaceAny ? height + dockHost.SplitterSize : Math.Round(height / 2))));
						break;
				}

			else
				switch (dock) {
					case Dock.Bottom:
						left = thisRect.X;
						top = thisRect.Bottom - height;
						break;

					case Dock.Right:
						left = thisRect.Right - width;
						top = thisRect.Y;
						break;

					default:
						left = thisRect.X;
						top = thisRect.Y;
						break;
				}
		}

		return new Rect(left, top, width, height);
	}

	/// <summary>
	/// Called whenever the mouse is moved over the window.
	/// </summary>
	/// <param name="screenPoint">The <see cref="Point"/> that identifies the mouse location.</param>
	[System.Diagnostics.CodeAnalysis.SuppressMessage(
		"Microsoft.Maintainability",
		"CA1506:AvoidExcessiveClassCoupling")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage(
		"Microsoft.Maintainability",
		"CA1502:AvoidExcessiveComplexity")]
	public void ProcessMove(Point screenPoint) {
		// A guide only counts when it is visible and non-transparent, and so is any enclosing
		// cross. This lets guides that are fading out or sitting in a hidden cross be skipped by
		// hit testing.
		static bool isVisibleAndOpaque(DockGuideBase? x) {
			static bool isVisibleAndOpaqueInternal(Control? x) => (x is not null) && (x.IsVisible) && (x.Opacity > 0);
			return isVisibleAndOpaqueInternal(x) && ((x!.FindAncestorOfType<DockGuideCross>() is not { } cross) || isVisibleAndOpaqueInternal(cross));
		}

		// Find any contract controls
		var topLevelControl = TopLevel.GetTopLevel(this);
		DockGuideBase? contractControl = null;
		if (topLevelControl is not null)
			foreach (var control in this.GetVisualDescendants().OfType<DockGuideBase>().Where(x => isVisibleAndOpaque(x))) {
				if (control is not null) {
					var controlPoint = control.TranslatePoint(default, this);
					if (controlPoint is not null) {
						var controlRect = new Rect((Point)controlPoint, control.Bounds.Size);
						if (controlRect.Contains(screenPoint)) {
							contractControl = control;
							break;
						}
					}
				}
			}

		var destination = null as DockGuideTarget;

		// Use contract control if present
		if (contractControl is not null) {
			// Determine the offset
			var transform = this.TransformToVisual(contractControl);
			var localPoint = (transform is not null) ? transform.Value.Transform(screenPoint) : screenPoint;

			// Get destination
			destination = contractControl.HitTest(localPoint); // OverInternal: the guide names its hit test HitTest
		}
		else {
			// Determine the hover target
			var hoverTarget = ArrangementHelper.GetLayoutSubregionAt(this.GetTargetDockHost(), screenPoint);
			// If hoverTarget is the dragged control, then ignore it
			if (hoverTarget is not null && this.exceptDockTarget is not null) {
				if (hoverTarget == this.exceptDockTarget)
					hoverTarget = null;
				else if (this.exceptDockTarget is DockingWindow dockingWindow && hoverTarget == dockingWindow.ParentContainer && dockingWindow.ParentContainer.WindowsCore.Count == 1)
					hoverTarget = null;
			}

			this.HoverTarget = hoverTarget;

			// Check if there is an overlapping tabstrip as last resort if center tabbed document placement is allowed
			if (this.useTabbedDocumentPlacementSupport && destination is null) {
				if (hoverTarget is IDockableContainer tabStrip && ((IDockHostControl)tabStrip).HasDockGuides && ((IDockHostControl)tabStrip).SupportsAttach(this.draggedDockHost)) {
					var dockGuideKinds = DockGuideKinds.Center;
					if (this.draggedDockHost is not null) {
						var dockSite = ((IDockTarget)tabStrip).DockSite;
						if (dockSite is not null)
							dockGuideKinds = dockSite.GetDockGuideKinds(this.draggedDockHost, tabStrip, dockGuideKinds);
					}

					if (dockGuideKinds.HasFlag(DockGuideKinds.Center)) {
						if (tabStrip is Control tabStripControl) {
							// Determine contract point
							var transform = this.GetTargetDockHost().TransformToVisual(tabStripControl);
							var localPoint = (transform is not null) ? transform.Value.Transform(screenPoint) : screenPoint;

							if (tabStrip.IsOverTitleBar(localPoint) || tabStrip.IsOverTabStrip(localPoint))
								destination = new DockGuideTarget(null, tabStrip, null);
						}
					}
				}
			}
		}

		this.Destination = destination;
	}

	/// <summary>
	/// Gets the <see cref="DockHost"/> that is the drop target.
	/// </summary>
	public DockHost GetTargetDockHost() {
		return this.targetDockHost;
	}

	public DockGuideTarget? Destination {
		get => this.destination;
		private set {
			// The selection and preview are only touched when the destination actually changes, so
			// repeated moves over the same guide don't restart animations.
			var isEqual = (this.destination is null) && (value is null);
			if ((!isEqual) && (this.destination is not null) && (value is not null))
				isEqual = this.destination.Equals(value);

			if (!isEqual) {
				// Clear out the previous drag contract to restore its original dock guide state (if the source hasn't been removed from the tree)
				if (this.destination?.DockGuide is not null)
					this.destination.DockGuide.IsSelected = false;

				this.destination = value;
				if (this.destination is not null) {
					// Set the new dock guide state (if the source hasn't been removed from the tree)
					if (this.destination.DockGuide is not null)
						this.destination.DockGuide.IsSelected = true;

					// When no preview could be shown for a non-null destination, execution falls
					// through to ClearPreview, so a stale preview never lingers.
					if (this.UpdatePreview())
						return;
				}

				this.ClearPreview();
			}
		}
	}
}
