/*
 * Measures visible children at unbounded width and places them left to right at the full row
 * height, with a 7-unit gap between them.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

public class RibbonTabRowToolBarPanel : Panel
{
	protected override Size ArrangeOverride(Size finalSize)
	{
		double offset = 0.0;
		foreach (Control item in Children.Where((Control c) => c.IsVisible))
		{
			// The gap follows the same rule as in MeasureOverride, so widths of 20 and 30 need 57.
			if (offset > 0.0)
			{
				offset += 7.0;
			}
			Rect finalRect = new Rect(offset, 0.0, item.DesiredSize.Width, finalSize.Height);
			item.Arrange(finalRect);
			offset += item.DesiredSize.Width;
		}
		return finalSize;
	}

	protected override Size MeasureOverride(Size availableSize)
	{
		double desiredWidth = 0.0;
		double desiredHeight = 0.0;
		foreach (Control item in Children.Where((Control c) => c.IsVisible))
		{
			item.Measure(new Size(double.PositiveInfinity, availableSize.Height));
			if (desiredWidth > 0.0)
			{
				desiredWidth += 7.0;
			}
			desiredWidth += item.DesiredSize.Width;
			desiredHeight = Math.Max(desiredHeight, item.DesiredSize.Height);
		}
		return new Size(desiredWidth, desiredHeight);
	}
}
