namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Input;
using QuaneniaSoftware.UI.Avalonia.Themes;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Input;
using global::Avalonia.Media;
using global::Avalonia.Threading;
using global::Avalonia.VisualTree;

/// <summary>Represents a panel used in the <see cref="BarMenu"/> control.</summary>
[ToolboxItem(false)]
public class BarMenuPanel : Panel, ICustomKeyboardNavigation, INavigableContainer, IRenderingControl {
	private readonly List<double> separatorPositions = [];
	
	/// <summary>
	/// Initializes the <see cref="BarMenuPanel"/> class.
	/// </summary>
	static BarMenuPanel() {
		// The panel can take focus for arrow navigation but is skipped by Tab.
		FocusableProperty.OverrideDefaultValue<BarMenuPanel>(true);
		IsTabStopProperty.OverrideDefaultValue<BarMenuPanel>(false);
	}
	
	/// <inheritdoc/>
	(bool handled, IInputElement? next) ICustomKeyboardNavigation.GetNext(IInputElement element, NavigationDirection direction) {
		var control = GetNextControl(element, direction);
		return (control != null, control);
	}

	/// <inheritdoc/>
	IInputElement? INavigableContainer.GetControl(NavigationDirection direction, IInputElement? from, bool wrap)
		=> this.GetNextControl(from!, direction);

	/// <inheritdoc />
	void IRenderingControl.Render(DrawingContext context) {
		if (this.separatorPositions.Count > 0) {
			// The application is matched first so that resourceValue is assigned when it is read.
			if ((Application.Current is { } app && app.TryGetResource(ThemeResourceKind.BarMenuSeparatorBackground.ToResourceKey(), this.ActualThemeVariant, out var resourceValue)) && (resourceValue is IBrush brush)) {
				foreach (var yOffset in this.separatorPositions)
					context.DrawRectangle(brush, null, new Rect(0, yOffset, this.Bounds.Width, 1));
			}
		}
	}
	
	private IInputElement? GetNextControl(IInputElement current, NavigationDirection direction) {
		var result = KeyboardNavigationHelper.GetNext(current, direction, this);
		if (result is null) {
			switch (direction) {
				case NavigationDirection.Up:
					// If moving up finds nothing, focus wraps to the last item, and moving down
					// wraps to the first. Other directions return null, so they are not handled.
					result = KeyboardNavigationHelper.GetNext(current, NavigationDirection.Last, this);
					break;
				case NavigationDirection.Down:
					result = KeyboardNavigationHelper.GetNext(current, NavigationDirection.First, this);
					break;
			}
		}
		return result;
	}

	private void ExtractRenderInfo(out IList<Control> visibleChildren, out BarMenuGallery? firstGallery, out IList<Control>? autoHiddenChildElements) {
		visibleChildren = this.Children.Where(c => c.IsVisible).ToList();
		firstGallery = null;
		autoHiddenChildElements = null;

		var allowSeparatorAbove = true;
		// Walk from the bottom up so allowSeparatorAbove tells whether the item just below ends in
		// a separator or gallery edge. Separators that sit directly above another separator, above
		// a separator-framed gallery, or at the very bottom are dropped, so no two lines ever
		// stack.
		for (var index = visibleChildren.Count - 1; index >= 0; index--) {
			var child = visibleChildren[index];
			
			// Process galleries
			if (child is BarMenuGallery gallery) {
				// If allowed and element below is a separator...remove it from the measure (if same thing happens above the gallery, it will show)
				if (allowSeparatorAbove && gallery.AreSurroundingSeparatorsAllowed && ((index + 1) < visibleChildren.Count)) {
					if (visibleChildren[index + 1] is BarMenuSeparator separatorBelow) {
						visibleChildren.RemoveAt(index + 1);
						autoHiddenChildElements ??= [];
						autoHiddenChildElements.Add(separatorBelow);
					}
				}
				
				// Because the loop runs bottom-up, the last gallery assigned is the topmost one,
				// and only it gets to fill the spare height.
				firstGallery = gallery;
				// A gallery that draws its own surrounding lines suppresses a separator directly
				// above it, while one that doesn't leaves the next separator visible.
				allowSeparatorAbove = gallery.AreSurroundingSeparatorsAllowed;
				continue;
			}
			
			if (child is BarMenuSeparator) {
				if (allowSeparatorAbove) {
					visibleChildren.RemoveAt(index);
					autoHiddenChildElements ??= [];
					autoHiddenChildElements.Add(child);
				}
				allowSeparatorAbove = true; // This separator is now on top
				continue;
			}
			
			// Any ordinary item means a separator above it is meaningful again.
			allowSeparatorAbove = false;
		}
		
		// If the first item is a separator...remove it from the measure
		if (visibleChildren.FirstOrDefault() is BarMenuSeparator separator) {
			visibleChildren.RemoveAt(0);
			autoHiddenChildElements ??= [];
			autoHiddenChildElements.Add(separator);
		}
	}

	private ResizablePopupContentHost? ResizablePopupContentHost
		=> this.FindAncestorOfType<ResizablePopupContentHost>();

	/// <inheritdoc/>
	protected override Size ArrangeOverride(Size finalSize) {
		this.ExtractRenderInfo(out var measureVisibleChildren, out var firstGallery, out var autoHiddenChildElements);
		
		// Arrange hidden children off the screen
		if (autoHiddenChildElements is not null) {
			// Hidden separators are still children, so they are arranged at a zero size off-screen
			// to keep stale bounds from showing.
			foreach (var child in autoHiddenChildElements)
				child.Arrange(new Rect(-100, -100, 0, 0));
		}
		
		// Measure the height of auto-sized children so we can determine the max-size for the one that needs to fill the rest of the space
		var autoSizeChildrenHeight = 0d;
		var first = false;
		foreach (var child in measureVisibleChildren) {
			var isSeparator = child is BarMenuGallery separatorGallery && separatorGallery.AreSurroundingSeparatorsAllowed;
			// This mirrors the measure pass exactly. A 3-pixel gap goes above a framed gallery
			// unless it is at the top, and after it whatever comes next. With the layout item,
			// framed gallery, item and a gallery height of 100, this gives 20+3+100+3+20.
			if (first || (isSeparator && (autoSizeChildrenHeight > 0))) {
				autoSizeChildrenHeight += 3;
			}
			first = isSeparator;

			if (child != firstGallery)
				autoSizeChildrenHeight += child.DesiredSize.Height;
		}
		// The fill gallery gets whatever height the others leave. With a height of 300 and 126
		// used, it gets 174, and never less than zero.
		var maximumChildHeight = (finalSize.Height - autoSizeChildrenHeight).ClampToNonnegative();

		// Now arrange the children
		var measureOffsetY = 0d;
		first = false;
		this.separatorPositions.Clear();
		foreach (var child in measureVisibleChildren) {
			var isSeparator = child is BarMenuGallery separatorGallery && separatorGallery.AreSurroundingSeparatorsAllowed;

			if (first || (isSeparator && (measureOffsetY > 0))) {
				// The line is drawn one pixel into the 3-pixel gap, centered, and Render uses
				// these offsets.
				separatorPositions.Add(measureOffsetY + 1);
				measureOffsetY += 3;
			}
			first = isSeparator;
			
			var bounds = (child == firstGallery)
				? new Rect(0, measureOffsetY, finalSize.Width.ClampToNonnegative(), maximumChildHeight)
				: new Rect(0, measureOffsetY, finalSize.Width.ClampToNonnegative(), child.DesiredSize.Height);
			
			child.Arrange(bounds);
			measureOffsetY += bounds.Height;
		}
		
		return finalSize;
	}

	/// <inheritdoc/>
    protected override Size MeasureOverride(Size constraint) {
		this.ExtractRenderInfo(out var measureVisibleChildren, out var firstGallery, out var autoHiddenChildElements);

		// Pre-measure the children so we can correctly determine the desired total size
		var measureDesiredWidth = 0d;
		var autoSizeChildrenHeight = 0d;
		var first = false;

		// First we'll manually measure/track all but the gallery (if one exists)
		foreach (var child in measureVisibleChildren) {
			var prevGallery = child as BarMenuGallery;
			var isSeparator = (child is BarMenuGallery gallery) && gallery.AreSurroundingSeparatorsAllowed;
			if (first || (isSeparator && (autoSizeChildrenHeight > 0))) {
				autoSizeChildrenHeight += 3;
			}
			first = isSeparator;

			// Galleries are skipped here so their width can be capped by the widest ordinary item,
			// which is only known after this loop.
			if (prevGallery is null) {
				child.Measure(constraint);
				measureDesiredWidth = Math.Max(measureDesiredWidth, child.DesiredSize.Width);
				autoSizeChildrenHeight += child.DesiredSize.Height;
			}
		}
		// An unbounded height lets the gallery take its natural height. Otherwise it gets only
		// what the auto-sized items leave.
		var maximumChildHeight = double.IsPositiveInfinity(constraint.Height) ? double.PositiveInfinity : (constraint.Height - autoSizeChildrenHeight).ClampToNonnegative();

		// Now handle the gallery (if one exists)
		if (firstGallery is not null) {
			foreach (var child in measureVisibleChildren.OfType<BarMenuGallery>()) {
				// Only the top gallery is limited to the leftover height. Other galleries measure
				// against the full constraint.
				var childConstraint = (child == firstGallery)
					? new Size(constraint.Width, maximumChildHeight)
					: new Size(constraint.Width, constraint.Height);
				
				// Set max width before measure so text elements inside know exactly when to wrap
				child.SurroundingMenuItemMaxWidth = measureDesiredWidth;
				
				child.Measure(childConstraint);
				measureDesiredWidth = Math.Max(measureDesiredWidth, child.DesiredSize.Width);
			}
		}

		// Height is recomputed now that the galleries have desired sizes, because the first sum
		// left them out.
		autoSizeChildrenHeight = 0;
		first = false;
		foreach (var child in measureVisibleChildren) {
			var isSeparator = (child is BarMenuGallery gallery) && gallery.AreSurroundingSeparatorsAllowed;
			if (first || (isSeparator && (autoSizeChildrenHeight > 0))) {
				autoSizeChildrenHeight += 3;
			}
			first = isSeparator;
			
			autoSizeChildrenHeight += child.DesiredSize.Height;
		}
		
		// I noticed some weird constraint handling using proportional sizing that caused lots of narrow text wrapping
		// when there was more than enough width available.  Using Math.Round with MidpointRounding.AwayFromZero gets
		// around the problem.
		var width = Math.Round(measureDesiredWidth, MidpointRounding.AwayFromZero);
		var height = Math.Round(autoSizeChildrenHeight, MidpointRounding.AwayFromZero);

		if (!double.IsPositiveInfinity(constraint.Width))
			width = Math.Min(constraint.Width, width);
		
		if (!double.IsPositiveInfinity(constraint.Height))
			height = Math.Min(constraint.Height, height);
		
		var resizablePopupContentHost = this.ResizablePopupContentHost;
		// The host is told which gallery to drag-resize only when that changes, which avoids
		// re-queuing every measure.
		if ((resizablePopupContentHost is not null) && (resizablePopupContentHost.DragResizableControl != firstGallery)) {
			resizablePopupContentHost.DragResizableControl = firstGallery;
			
			// The ancestor is invalidated through the dispatcher rather than during this measure
			// pass.
			Dispatcher.UIThread.InvokeAsync(this.InvalidateResizablePopupContentHostMeasure, DispatcherPriority.Send);
		}

		return new Size(width, height);
	}

	private void InvalidateResizablePopupContentHostMeasure()
		=> this.InvalidateMeasureForVisualAncestorPath<ResizablePopupContentHost>(true);
}
