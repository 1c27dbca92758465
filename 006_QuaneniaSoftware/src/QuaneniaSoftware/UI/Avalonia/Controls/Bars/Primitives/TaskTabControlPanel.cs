/*
 * Stacks visible children top to bottom at the panel's full width, measuring each at the available
 * width and unbounded height.
 */
using System.Linq;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

public class TaskTabControlPanel : Panel
{
	/// <summary>
	/// The gap between children is 0.75 scaled by LayoutSettings, read anew on every use.
	/// </summary>
	private static double Spacing => LayoutSettings.Instance.ScaleDouble(0.75);

	protected override Size ArrangeOverride(Size finalSize)
	{
		double offset = 0.0;
		foreach (Control item in Children.Where((Control c) => c.IsVisible))
		{
			if (offset > 0.0)
			{
				offset += Spacing;
			}
			Rect finalRect = new Rect(0.0, offset, finalSize.Width, item.DesiredSize.Height);
			item.Arrange(finalRect);
			offset += item.DesiredSize.Height;
		}
		return finalSize;
	}

	protected override Size MeasureOverride(Size availableSize)
	{
		double desiredHeight = 0.0;
		double desiredWidth = 0.0;
		foreach (Control item in Children.Where((Control c) => c.IsVisible))
		{
			item.Measure(new Size(availableSize.Width, double.PositiveInfinity));
			// A gap is added only once the height is already positive, so heights of 20 and 30
			// need 50 plus one gap.
			if (desiredHeight > 0.0)
			{
				desiredHeight += Spacing;
			}
			desiredHeight += item.DesiredSize.Height;
			desiredWidth = System.Math.Max(desiredWidth, item.DesiredSize.Width);
		}
		return new Size(desiredWidth, desiredHeight);
	}
}
