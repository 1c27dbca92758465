using System;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Represents a panel for standard MDI layout.
/// </summary>
[ToolboxItem(false)]
public class StandardMdiPanel : Panel
{
	/// <summary>
	/// Arranges the content of the <see cref="Panel"/>.
	/// </summary>
	/// <param name="finalSize">The <see cref="Size"/> that this object should use to arrange its child elements.</param>
	/// <returns>A <see cref="Size"/> that represents the arranged size of this <see cref="Panel"/>.</returns>
	/// <seealso cref="MeasureOverride"/>
	protected override Size ArrangeOverride(Size finalSize)
	{
		var width = finalSize.Width;
		var height = finalSize.Height;

		foreach (var window in this.Children.OfType<StandardMdiWindowControl>())
		{
			// A maximized window fills the whole area and does not add to the extent.
			if (window.WindowState == WindowState.Maximized)
			{
				window.Arrange(new Rect(finalSize));
				continue;
			}

			// Every other window is placed at its own Left and Top with its measured size; the panel
			// does no positioning of its own.
			window.Arrange(new Rect(new Point(window.Left, window.Top), window.DesiredSize));

			// The result grows past finalSize when a window extends beyond it, e.g. Left 300 plus
			// width 500 in an 600-wide area returns 800, so a scroll viewer can reach it.
			width = Math.Max(width, window.Left + window.DesiredSize.Width);
			height = Math.Max(height, window.Top + window.DesiredSize.Height);
		}

		return new Size(width, height);
	}

	/// <summary>
	/// When overridden in a derived class, measures the size in layout required for child elements and determines a size for the <see cref="Panel"/>-derived class.
	/// </summary>
	/// <param name="availableSize">The available size that parent elements can give to the child elements.</param>
	/// <returns>The size that the element determines it needs during layout, based on its calculations of child object allotted sizes.</returns>
	/// <seealso cref="ArrangeOverride"/>
	protected override Size MeasureOverride(Size availableSize)
	{
		var width = 0.0;
		var height = 0.0;

		foreach (var child in this.Children.OfType<Control>())
		{
			// Children get infinite space so that each window's size is set only by its own Width
			// and Height or content.
			child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

			// Maximized windows are left out of the extent so they do not enlarge the scrollable
			// area; they are still measured and arranged.
			if (child is StandardMdiWindowControl window &&
				window.WindowState != WindowState.Maximized)
			{
				width = Math.Max(width, window.Left + window.DesiredSize.Width);
				height = Math.Max(height, window.Top + window.DesiredSize.Height);
			}
		}

		return new Size(width, height);
	}
}
