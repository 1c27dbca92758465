/*
 * Stacks visible children in a row. Measure runs from last to first, offering each child only the
 * extent that later children left over. Arrange then places the children first to last at running
 * offsets, each with the full final ascent.
 */
using QuaneniaSoftware.Extensions;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using System;
using System.ComponentModel;
using System.Linq;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents a constrained stack panel.
/// </summary>
[ToolboxItem(false)]
public class ConstrainedStackPanel : StackPanel, IOrientedElement
{
	/// <summary>
	/// Initializes the <see cref="ConstrainedStackPanel"/> class.
	/// </summary>
	static ConstrainedStackPanel()
	{
		// Override "Orientation" property
		OrientationProperty.OverrideDefaultValue<ConstrainedStackPanel>(Orientation.Horizontal);
	}

	/// <inheritdoc />
	protected override Size ArrangeOverride(Size finalSize)
	{
		var x = 0d;
		foreach (var child in Children.Where(c => c.IsVisible))
		{
			// Each child starts where the previous visible child ended and spans its measured
			// extent.
			var childRect = this.CreateRect(x, 0, this.GetSizeExtent(child.DesiredSize), this.GetSizeAscent(finalSize));
			child.Arrange(childRect);

			x += this.GetSizeExtent(child.DesiredSize);
		}

		return finalSize;
	}

	/// <inheritdoc />
	protected override Size MeasureOverride(Size availableSize)
	{
		var maxXExtent = this.GetSizeExtent(availableSize);
		var maxAscent = this.GetSizeAscent(availableSize);
		var totalXExtent = 0d;
		var maxYExtent = 0d;

		// Example: with 100 available, a last child wanting 60 leaves 40 for the child before it.
		for (var i = Children.Count - 1; i >= 0; i--)
		{
			var child = this.Children[i];
			if ((child is not null) && (child.IsVisible))
			{
				child.Measure(this.CreateSize(maxXExtent, maxAscent));
				var childXExtent = this.GetSizeExtent(child.DesiredSize);

				// Keeps the leftover extent at zero rather than negative once the space runs out.
				maxXExtent = (maxXExtent - childXExtent).ClampToNonnegative();
				totalXExtent += childXExtent;
				maxYExtent = Math.Max(maxYExtent, this.GetSizeAscent(child.DesiredSize));
			}
		}

		// Reports the summed extents and the tallest ascent among the visible children.
		return this.CreateSize(totalXExtent, maxYExtent);
	}

	/// <inheritdoc />
	Orientation IOrientedElement.Orientation => this.Orientation;
}
