using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

public class RibbonTabRowToolBarPanel : Panel
{
	/// <summary>
	/// Uses a fixed 7-unit gap between visible items, with no gap before the first; measuring and
	/// arranging must agree on it.
	/// </summary>
	protected override Size ArrangeOverride(Size finalSize)
	{
		double num = 0.0;
		foreach (Control item in Children.Where((Control c) => c.IsVisible))
		{
			if (num > 0.0)
			{
				num += 7.0;
			}
			Rect finalRect = new Rect(num, 0.0, item.DesiredSize.Width, finalSize.Height);
			item.Arrange(finalRect);
			num += item.DesiredSize.Width;
		}
		return finalSize;
	}

	protected override Size MeasureOverride(Size availableSize)
	{
		double num = 0.0;
		double num2 = 0.0;
		foreach (Control item in Children.Where((Control c) => c.IsVisible))
		{
			item.Measure(new Size(double.PositiveInfinity, availableSize.Height));
			if (num > 0.0)
			{
				num += 7.0;
			}
			num += item.DesiredSize.Width;
			num2 = Math.Max(num2, item.DesiredSize.Height);
		}
		return new Size(num, num2);
	}
}
