using System.Linq;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Stacks children vertically with a scaled gap between them; the panel's width is the widest
/// child.
/// </summary>
public class TaskTabControlPanel : Panel
{
	private static double Spacing => LayoutSettings.Instance.ScaleDouble(0.75);

	protected override Size ArrangeOverride(Size finalSize)
	{
		double num = 0.0;
		foreach (Control item in Children.Where((Control c) => c.IsVisible))
		{
			if (num > 0.0)
			{
				num += Spacing;
			}
			Rect finalRect = new Rect(0.0, num, finalSize.Width, item.DesiredSize.Height);
			item.Arrange(finalRect);
			num += item.DesiredSize.Height;
		}
		return finalSize;
	}

	protected override Size MeasureOverride(Size availableSize)
	{
		double num = 0.0;
		double num2 = 0.0;
		foreach (Control item in Children.Where((Control c) => c.IsVisible))
		{
			// Width is constrained while height is unbounded, so each child takes its natural
			// height.
			item.Measure(new Size(availableSize.Width, double.PositiveInfinity));
			if (num > 0.0)
			{
				num += Spacing;
			}
			num += item.DesiredSize.Height;
			num2 = System.Math.Max(num2, item.DesiredSize.Width);
		}
		return new Size(num2, num);
	}
}
