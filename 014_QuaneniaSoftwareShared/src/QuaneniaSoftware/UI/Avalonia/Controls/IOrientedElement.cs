namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// An element laid out along an orientation.
/// </summary>
public interface IOrientedElement {

	/// <summary>Gets the orientation of the element.</summary>
	Orientation Orientation { get; }
}

/// <summary>
/// Converts between sizes and positions and their oriented parts: the extent runs along the element's orientation, the ascent across it.
/// </summary>
public static class OrientedElementExtensions {

	/// <summary>Creates a size from an extent and an ascent.</summary>
	public static Size CreateSize(this IOrientedElement element, double extent, double ascent) =>
		element.Orientation == Orientation.Horizontal ? new Size(extent, ascent) : new Size(ascent, extent);

	/// <summary>Creates a rectangle from oriented positions and lengths.</summary>
	public static Rect CreateRect(this IOrientedElement element, double extentPos, double ascentPos, double extent, double ascent) =>
		element.Orientation == Orientation.Horizontal ? new Rect(extentPos, ascentPos, extent, ascent) : new Rect(ascentPos, extentPos, ascent, extent);

	/// <summary>Returns the length of the size along the orientation.</summary>
	public static double GetSizeExtent(this IOrientedElement element, Size size) => element.Orientation == Orientation.Horizontal ? size.Width : size.Height;

	/// <summary>Returns the length of the size across the orientation.</summary>
	public static double GetSizeAscent(this IOrientedElement element, Size size) => element.Orientation == Orientation.Horizontal ? size.Height : size.Width;

	/// <summary>Returns the length of the size along the element's orientation.</summary>
	public static double GetSizeExtent(this Size size, IOrientedElement element) => element.GetSizeExtent(size);

	/// <summary>Returns the length of the size across the element's orientation.</summary>
	public static double GetSizeAscent(this Size size, IOrientedElement element) => element.GetSizeAscent(size);

	/// <summary>Returns the length of the rectangle along the orientation.</summary>
	public static double GetSizeExtent(this IOrientedElement element, Rect rect) => element.GetSizeExtent(rect.Size);

	/// <summary>Returns the coordinate of the point along the orientation.</summary>
	public static double GetLocationExtent(this IOrientedElement element, Point point) => element.Orientation == Orientation.Horizontal ? point.X : point.Y;

	/// <summary>Returns the coordinate of the point across the orientation.</summary>
	public static double GetLocationAscent(this IOrientedElement element, Point point) => element.Orientation == Orientation.Horizontal ? point.Y : point.X;

	/// <summary>Returns the value for the element's orientation.</summary>
	public static T GetOrientedValue<T>(this IOrientedElement element, T horizontal, T vertical) => element.Orientation == Orientation.Horizontal ? horizontal : vertical;

	/// <summary>Returns the value the function for the element's orientation gives.</summary>
	public static T GetOrientedValue<T>(this IOrientedElement element, Func<T> horizontal, Func<T> vertical) => element.Orientation == Orientation.Horizontal ? horizontal() : vertical();

	/// <summary>Runs the action for the element's orientation.</summary>
	public static void PerformOrientedAction(this IOrientedElement element, Action horizontal, Action vertical) {
		if (element.Orientation == Orientation.Horizontal)
			horizontal();
		else
			vertical();
	}
}
