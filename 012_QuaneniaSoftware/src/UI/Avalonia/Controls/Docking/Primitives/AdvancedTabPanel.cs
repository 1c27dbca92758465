using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Lays out the tabs of an <see cref="AdvancedTabControl"/> in a row or column: pinned tabs first, then normal tabs, then the
/// preview tab.
/// </summary>
public class AdvancedTabPanel : AnimatedPanelBase
{
	/// <summary>Identifies the <see cref="Orientation"/> property.</summary>
	public static readonly StyledProperty<Orientation> OrientationProperty = AvaloniaProperty.Register<AdvancedTabPanel, Orientation>(nameof(Orientation));

	static AdvancedTabPanel()
	{
		AffectsMeasure<AdvancedTabPanel>(OrientationProperty);
	}

	/// <summary>Gets or sets the direction of the tabs.</summary>
	public Orientation Orientation { get => GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }

	/// <summary>Gets the tabs, in layout order, of one layout kind or of all.</summary>
	internal IEnumerable<AdvancedTabItem> GetTabItemElements(TabLayoutKind? layoutKind) =>
		Children.OfType<AdvancedTabItem>().Where(t => t.IsVisible && (layoutKind is null || t.LayoutKind == layoutKind)).OrderBy(t => t.LayoutKind switch { TabLayoutKind.Pinned => 0, TabLayoutKind.Normal => 1, _ => 2 });

	/// <summary>Gets the start and end offset of the span the tabs of a layout kind take.</summary>
	internal Tuple<double, double> GetLayoutKindRange(TabLayoutKind layoutKind)
	{
		var start = double.PositiveInfinity;
		var end = 0.0;
		foreach (var tabItem in GetTabItemElements(layoutKind))
		{
			var bounds = GetArrangeBounds(tabItem);
			start = Math.Min(start, Orientation == Orientation.Horizontal ? bounds.Left : bounds.Top);
			end = Math.Max(end, Orientation == Orientation.Horizontal ? bounds.Right : bounds.Bottom);
		}
		return Tuple.Create(double.IsPositiveInfinity(start) ? 0 : start, end);
	}

	/// <inheritdoc/>
	protected override Size MeasureOverride(Size availableSize)
	{
		base.MeasureOverride(availableSize);
		double extent = 0, breadth = 0;
		foreach (var child in Children)
		{
			child.Measure(Size.Infinity);
			var size = child.DesiredSize;
			extent += Orientation == Orientation.Horizontal ? size.Width : size.Height;
			breadth = Math.Max(breadth, Orientation == Orientation.Horizontal ? size.Height : size.Width);
		}
		return Orientation == Orientation.Horizontal ? new Size(extent, breadth) : new Size(breadth, extent);
	}

	/// <inheritdoc/>
	protected override Size ArrangeOverride(Size finalSize)
	{
		double offset = 0;
		var ordered = GetTabItemElements(null).Cast<Control>().Concat(Children.Where(c => c is not AdvancedTabItem || !c.IsVisible)).ToArray();
		foreach (var child in ordered)
		{
			var size = child.DesiredSize;
			var rect = Orientation == Orientation.Horizontal
				? new Rect(offset, 0, size.Width, finalSize.Height)
				: new Rect(0, offset, finalSize.Width, size.Height);
			ArrangeChildWithAnimation(child, rect, child is AdvancedTabItem { IsDraggingChild: false });
			offset += Orientation == Orientation.Horizontal ? size.Width : size.Height;
		}
		return finalSize;
	}
}
