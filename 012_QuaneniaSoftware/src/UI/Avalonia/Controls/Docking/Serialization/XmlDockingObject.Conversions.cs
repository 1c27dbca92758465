namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;

using System.Globalization;
using global::Avalonia;

public abstract partial class XmlDockingObject
{
	/// <summary>Writes a point as "x,y" in the invariant culture; <c>null</c> gives <c>null</c>.</summary>
	protected static string? PointToString(Point? point) =>
		point is { } p ? string.Create(CultureInfo.InvariantCulture, $"{p.X},{p.Y}") : null;

	/// <summary>Reads a point written by <see cref="PointToString"/>; empty text gives <c>null</c>.</summary>
	protected static Point? StringToPoint(string? text) => string.IsNullOrWhiteSpace(text) ? null : Point.Parse(text);

	/// <summary>Writes a size as "width,height" in the invariant culture.</summary>
	protected static string SizeToString(Size size) => string.Create(CultureInfo.InvariantCulture, $"{size.Width},{size.Height}");

	/// <summary>Reads a size written by <see cref="SizeToString"/>; empty text gives <c>null</c>.</summary>
	protected static Size? StringToSize(string? text) => string.IsNullOrWhiteSpace(text) ? null : Size.Parse(text);
}
