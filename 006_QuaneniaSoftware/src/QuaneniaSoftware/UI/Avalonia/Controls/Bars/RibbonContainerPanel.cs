namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Input;
using global::Avalonia.Layout;
using System;
using System.Linq;

/// <summary>
/// Provides a specialized panel for arranging a <see cref="Ribbon"/> above other content.
/// </summary>
public class RibbonContainerPanel : AnimatedPanelBase {
	/// <summary>
	/// Holds the last arrange size, so children animate only when the panel's size has changed
	/// since the previous pass.
	/// </summary>
	private Size ribbonPanelArrangeSize;  // Stores the last arrange size

	/// <summary>
	/// Gets the visible <see cref="Ribbon"/>, if any.
	/// </summary>
	/// <remarks>
	/// Either returns a <see cref="Ribbon"/> that is the direct child of the panel
	/// or returns the content of a visible <see cref="ContentControl"/>.
	/// </remarks>
	private Ribbon? GetRibbon() {
		var ribbonPanel = this.GetRibbonPanel();
		if (ribbonPanel is ContentControl contentControl)
			ribbonPanel = contentControl.Content as Control;

		return ribbonPanel as Ribbon;
	}

	/// <summary>
	/// Gets the visible ribbon panel, if any.
	/// </summary>
	/// <remarks>
	/// Either returns a visible <see cref="Ribbon"/> that is the direct child of the panel
	/// or returns a <see cref="ContentControl"/> whose content is a visible <see cref="Ribbon"/>.
	/// </remarks>
	private Control? GetRibbonPanel() {
		// A direct visible Ribbon is preferred over one wrapped in a ContentControl; when there
		// are several, only the first is used as the ribbon.
		return (
			(Control?)this.Children.OfType<Ribbon>().FirstOrDefault(e => e.IsEffectivelyVisible) ??
			this.Children.OfType<ContentControl>().FirstOrDefault(e => e.Content is Ribbon r && r.IsEffectivelyVisible)
		);
	}

	/// <summary>
	/// When implemented in a derived class, arranges and sizes the content of a
	/// <see cref="QuaneniaSoftware.UI.Avalonia.Controls.Primitives.AnimatedPanelBase"/>.
	/// </summary>
	protected override Size ArrangeOverride(Size finalSize) {
		var finalY = finalSize.Height;
		// The comparison is made before the stored size is updated at the end of this method.
		var isArrangeSizeChanged = (this.ribbonPanelArrangeSize.Equals(finalSize) == false);

		var ribbonPanel = this.GetRibbonPanel();
		if (ribbonPanel != null) {
			// The ribbon gets its desired height only and is never squeezed, even when finalSize
			// is shorter.
			ribbonPanel.Arrange(new Rect(0, 0, finalSize.Width, ribbonPanel.DesiredSize.Height));
			// For example, a height of 500 with a ribbon of 120 leaves 380 for the content; a
			// ribbon taller than the panel leaves 0.
			finalY = (finalSize.Height - ribbonPanel.DesiredSize.Height).ClampToNonnegative();
		}

		foreach (var child in this.Children) {
			if ((child != ribbonPanel) && child.IsEffectivelyVisible) {
				// The top is finalSize.Height - finalY, which is the ribbon height, so all other
				// children overlap in the same area below the ribbon.
				var arrangeBounds = new Rect(0d, finalSize.Height - finalY, finalSize.Width, finalY);
				this.ArrangeChildWithAnimation(child, arrangeBounds, isArrangeSizeChanged);
			}
		}

		this.ribbonPanelArrangeSize = finalSize;
		return finalSize;
	}

	/// <summary>
	/// Provides the behavior for the Measure pass of Avalonia layout. Classes can override this method to 
	/// define their own Measure pass behavior.
	/// </summary>
	/// <param name="availableSize">
	/// The available size that parent elements can give to the child elements.
	/// </param>
	/// <returns>
	/// The size that the object determines it needs during layout, based on its calculations of child
	/// element sizes.
	/// </returns>
	protected override Size MeasureOverride(Size availableSize) {
		var maxWidth = 0d;
		var ribbonHeight = 0d;
		var maxChildHeight = 0d;

		var ribbonPanel = this.GetRibbonPanel();
		if (ribbonPanel != null) {
			ribbonPanel.Measure(availableSize);
			ribbonHeight = ribbonPanel.DesiredSize.Height;
		}
		// Other children are measured only against the height the ribbon leaves, and never against
		// a negative value.
		var heightAvailableToOtherChildren = (availableSize.Height - ribbonHeight).ClampToNonnegative();

		foreach (var child in this.Children) {
			if ((child != ribbonPanel) && child.IsEffectivelyVisible) {
				child.Measure(new Size(availableSize.Width, heightAvailableToOtherChildren));
				maxWidth = Math.Max(maxWidth, child.DesiredSize.Width);
				maxChildHeight = Math.Max(maxChildHeight, child.DesiredSize.Height);
			}
		}

		var desiredWidth = maxWidth;
		// Children share one area, so the height is the ribbon plus the tallest child, not the sum
		// of the children.
		var desiredHeight = ribbonHeight + maxChildHeight;

		// The result is clamped to the finite sizes offered, but with an unbounded size the full
		// desired size is kept.
		if (!double.IsPositiveInfinity(availableSize.Width))
			desiredWidth = Math.Min(availableSize.Width, desiredWidth);
		if (!double.IsPositiveInfinity(availableSize.Height))
			desiredHeight = Math.Min(availableSize.Height, desiredHeight);

		return new Size(desiredWidth, desiredHeight);
	}

	/// <summary>
	/// Occurs when a key is pressed.
	/// </summary>
	/// <param name="e">The arguments of the event.</param>
	protected override void OnKeyDown(KeyEventArgs e) {
		base.OnKeyDown(e);

		// The shortcut applies to Ctrl alone; when another modifier is held or a child has handled
		// the key, it is skipped.
		if (!e.Handled && e.KeyModifiers == KeyModifiers.Control && e.Key == Key.F1) {
			var ribbon = this.GetRibbon();
			if (ribbon != null)
				ribbon.ToggleMinimized();
		}
	}
}
