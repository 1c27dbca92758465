namespace QuaneniaSoftware.UI.Avalonia.Media;

/// <summary>
/// Copies brushes.
/// </summary>
public static class BrushExtensions {

	/// <summary>
	/// Returns a modifiable copy of a solid or gradient brush; when deep, the gradient stops are copied too. Other brushes are returned as they are.
	/// </summary>
	public static IBrush Clone(this IBrush brush, bool deep) {
		switch (brush) {
			case ISolidColorBrush solid:
				return new SolidColorBrush(solid.Color, solid.Opacity) { Transform = solid.Transform, TransformOrigin = solid.TransformOrigin };
			case LinearGradientBrush linear:
				return CopyGradient(linear, new LinearGradientBrush { StartPoint = linear.StartPoint, EndPoint = linear.EndPoint }, deep);
			case RadialGradientBrush radial:
				return CopyGradient(radial, new RadialGradientBrush { Center = radial.Center, GradientOrigin = radial.GradientOrigin, RadiusX = radial.RadiusX, RadiusY = radial.RadiusY }, deep);
			case ConicGradientBrush conic:
				return CopyGradient(conic, new ConicGradientBrush { Center = conic.Center, Angle = conic.Angle }, deep);
			default:
				return brush;
		}
	}

	private static IBrush CopyGradient(GradientBrush source, GradientBrush copy, bool deep) {
		copy.Opacity = source.Opacity;
		copy.Transform = source.Transform;
		copy.TransformOrigin = source.TransformOrigin;
		copy.SpreadMethod = source.SpreadMethod;
		foreach (var stop in source.GradientStops)
			copy.GradientStops.Add(deep ? new GradientStop(stop.Color, stop.Offset) : stop);
		return copy;
	}
}
