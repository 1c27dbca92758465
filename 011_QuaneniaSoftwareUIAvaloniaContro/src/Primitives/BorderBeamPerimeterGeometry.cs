using System;
using QuaneniaSoftware.Extensions;
using Avalonia;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// Provides clockwise distance-based access to the border-aligned perimeter of a rectangular border.
/// </summary>
internal readonly struct BorderBeamPerimeterGeometry
{
	/// <summary>
	/// Lengths below this are treated as zero, which stops floating-point leftovers from producing
	/// empty path segments or endless loops.
	/// </summary>
	private const double Tolerance = 0.0001;

	private readonly double bottomEdgeLength;
	private readonly double bottomLeftArcLength;
	private readonly double bottomRightArcLength;
	private readonly double leftEdgeLength;
	private readonly double perimeterLength;
	private readonly double rightEdgeLength;
	private readonly double topEdgeLength;
	private readonly double topLeftArcLength;
	private readonly double topRightArcLength;

	/// <summary>
	/// Gets the border-edge bounds represented by this perimeter.
	/// </summary>
	public Rect Bounds { get; }

	/// <summary>
	/// Gets the border-edge corner radii represented by this perimeter.
	/// </summary>
	public CornerRadius CornerRadius { get; }

	private BorderBeamPerimeterGeometry(Rect bounds, CornerRadius cornerRadius)
	{
		this.Bounds = bounds;
		this.CornerRadius = cornerRadius;

		// Non-positive bounds leave every length at zero, so PerimeterLength is 0 and IsEmpty is
		// true.
		if (bounds.Width <= 0 || bounds.Height <= 0)
			return;

		// Top edge links the top-left and top-right corner arcs
		this.topEdgeLength = Math.Max(0, bounds.Width - cornerRadius.TopLeft - cornerRadius.TopRight);
		this.topRightArcLength = GetArcLength(cornerRadius.TopRight);
		this.rightEdgeLength = Math.Max(0, bounds.Height - cornerRadius.TopRight - cornerRadius.BottomRight);
		this.bottomRightArcLength = GetArcLength(cornerRadius.BottomRight);
		this.bottomEdgeLength = Math.Max(0, bounds.Width - cornerRadius.BottomRight - cornerRadius.BottomLeft);
		this.bottomLeftArcLength = GetArcLength(cornerRadius.BottomLeft);
		this.leftEdgeLength = Math.Max(0, bounds.Height - cornerRadius.BottomLeft - cornerRadius.TopLeft);
		this.topLeftArcLength = GetArcLength(cornerRadius.TopLeft);
		// Sub-box order is clockwise from the top edge: 0 top, 1 top-right arc, 2 right, 3
		// bottom-right arc, 4 bottom, 5 bottom-left arc, 6 left, 7 top-left arc.
		this.perimeterLength =
			this.topEdgeLength +
			this.topRightArcLength +
			this.rightEdgeLength +
			this.bottomRightArcLength +
			this.bottomEdgeLength +
			this.bottomLeftArcLength +
			this.leftEdgeLength +
			this.topLeftArcLength;
	}

	/// <summary>
	/// Updates the specified streaming geometry with the perimeter range of the specified length, starting at the specified clockwise distance.
	/// </summary>
	/// <param name="context">The active geometry context.</param>
	/// <param name="startDistance">The normalized starting distance along the perimeter.</param>
	/// <param name="rangeLength">The length of the range along the perimeter.</param>
	private void AppendRangePath(StreamGeometryContext context, double startDistance, double rangeLength)
	{
		var currentDistance = this.NormalizeDistance(startDistance);
		// Distance and sub-box index advance together; each loop pass emits at most one segment,
		// ending at either the range end or the sub-box end.
		var inverseSubBoxCount = FindBorderSubBox(currentDistance, out var subBoxDistance);
		var remainingRange = rangeLength.ClampToRange(0, this.PerimeterLength);

		while (remainingRange > Tolerance)
		{
			var subBoxLength = GetSubBoxLength(inverseSubBoxCount);
			var remainingSubBoxLength = subBoxLength - subBoxDistance;
			// Zero-length sub-boxes, such as square corners, are skipped without drawing.
			if (remainingSubBoxLength <= Tolerance)
			{
				inverseSubBoxCount = (inverseSubBoxCount + 1) % 8;
				subBoxDistance = 0;
				continue;
			}

			var currentRange = Math.Min(remainingRange, remainingSubBoxLength);
			currentDistance = this.NormalizeDistance(currentDistance + currentRange);
			var point = this.GetPointAtNormalizedDistance(currentDistance);
			var arcRadius = this.GetArcRadius(inverseSubBoxCount);
			// Arcs from corners stay within one quarter, so the small-arc flag is always false.
			if (arcRadius > 0)
				context.PreciseArcTo(point, new(arcRadius, arcRadius), 0, false, SweepDirection.Clockwise);
			else
				context.LineTo(point);

			remainingRange -= currentRange;
			subBoxDistance += currentRange;
			if (subBoxLength - subBoxDistance <= Tolerance)
			{
				inverseSubBoxCount = (inverseSubBoxCount + 1) % 8;
				subBoxDistance = 0;
			}
		}
	}

	/// <summary>
	/// Creates a new perimeter instance for the specified outer-edge bounds and corner radii.
	/// </summary>
	/// <param name="bounds">The outer-edge bounds to create a border-line perimeter within.</param>
	/// <param name="cornerRadius">The outer-edge corner radii.</param>
	/// <param name="beamThickness">The desired rendered effect thickness.</param>
	public static BorderBeamPerimeterGeometry Create(Rect bounds, CornerRadius cornerRadius, double beamThickness)
	{
		// The beam is stroked on its centerline, so bounds shrink by half the thickness; NaN,
		// infinite or negative thickness means no inset.
		var inset = (!double.IsNaN(beamThickness) && !double.IsInfinity(beamThickness) ? Math.Max(0, beamThickness) : 0) / 2;
		var centerlineBounds = InflateRect(bounds, inset);
		// Collapsed bounds give an empty perimeter with square corners.
		if (centerlineBounds.Width <= 0 || centerlineBounds.Height <= 0)
			return new BorderBeamPerimeterGeometry(centerlineBounds, default);

		var scaledCornerRadius = new CornerRadius(
			InsetCornerRadius(cornerRadius.TopLeft, inset),
			InsetCornerRadius(cornerRadius.TopRight, inset),
			InsetCornerRadius(cornerRadius.BottomRight, inset),
			InsetCornerRadius(cornerRadius.BottomLeft, inset));

		// Radii are inset first and then scaled down together so adjacent corners fit each edge.
		return new BorderBeamPerimeterGeometry(centerlineBounds, ConstrainCornerRadius(centerlineBounds, scaledCornerRadius));
	}

	/// <summary>
	/// Gets the normalized border-line point at the specified clockwise distance.
	/// </summary>
	/// <param name="normalizedDistance">The normalized clockwise distance.</param>
	private Point GetPointAtNormalizedDistance(double normalizedDistance)
	{
		if (this.IsEmpty)
			return new Point(
				this.Bounds.Left + this.Bounds.Width / 2,
				this.Bounds.Top + this.Bounds.Height / 2);

		normalizedDistance = this.NormalizeDistance(normalizedDistance);
		var inverseSubBoxCount = FindBorderSubBox(normalizedDistance, out var subBoxDistance);
		var subBoxLength = GetSubBoxLength(inverseSubBoxCount);
		// Fraction through the current sub-box; on arcs this maps to 0 to 90 degrees.
		var angleProgress = subBoxLength > 0 ? subBoxDistance / subBoxLength : 0;

		return inverseSubBoxCount switch
		{
			0 => new Point(this.Bounds.Left + this.CornerRadius.TopLeft + subBoxDistance, this.Bounds.Top),
			1 => GetArcPoint(
				this.Bounds.Right - this.CornerRadius.TopRight,
				this.Bounds.Top + this.CornerRadius.TopRight,
				this.CornerRadius.TopRight,
				-Math.PI / 2,
				angleProgress),
			2 => new Point(this.Bounds.Right, this.Bounds.Top + this.CornerRadius.TopRight + subBoxDistance),
			3 => GetArcPoint(
				this.Bounds.Right - this.CornerRadius.BottomRight,
				this.Bounds.Bottom - this.CornerRadius.BottomRight,
				this.CornerRadius.BottomRight,
				0,
				angleProgress),
			4 => new Point(this.Bounds.Right - this.CornerRadius.BottomRight - subBoxDistance, this.Bounds.Bottom),
			5 => GetArcPoint(
				this.Bounds.Left + this.CornerRadius.BottomLeft,
				this.Bounds.Bottom - this.CornerRadius.BottomLeft,
				this.CornerRadius.BottomLeft,
				Math.PI / 2,
				angleProgress),
			6 => new Point(this.Bounds.Left, this.Bounds.Bottom - this.CornerRadius.BottomLeft - subBoxDistance),
			7 => GetArcPoint(
				this.Bounds.Left + this.CornerRadius.TopLeft,
				this.Bounds.Top + this.CornerRadius.TopLeft,
				this.CornerRadius.TopLeft,
				Math.PI,
				angleProgress),
			_ => new Point(this.Bounds.Left + this.Bounds.Width / 2, this.Bounds.Top + this.Bounds.Height / 2),
		};
	}

	private double GetArcRadius(int inverseSubBoxCount)
	{
		return inverseSubBoxCount switch
		{
			1 => this.CornerRadius.TopRight,
			3 => this.CornerRadius.BottomRight,
			5 => this.CornerRadius.BottomLeft,
			7 => this.CornerRadius.TopLeft,
			_ => 0,
		};
	}

	private int FindBorderSubBox(double normalizedDistance, out double subBoxDistance)
	{
		// Walk the eight sub-boxes until the requested distance falls within one of them
		for (var index = 0; index < 8; index++)
		{
			var subBoxLength = this.GetSubBoxLength(index);
			// Strict comparison places a distance exactly at a boundary at the start of the next
			// sub-box.
			if (normalizedDistance < subBoxLength)
			{
				subBoxDistance = normalizedDistance;
				return index;
			}

			normalizedDistance -= subBoxLength;
		}

		// Reached only when the distance is not below the total, which a normalized distance never
		// is unless rounding interferes; this falls back to the start.
		subBoxDistance = 0;
		return 0;
	}

	private double GetSubBoxLength(int inverseSubBoxCount)
	{
		return inverseSubBoxCount switch
		{
			0 => this.topEdgeLength,
			1 => this.topRightArcLength,
			2 => this.rightEdgeLength,
			3 => this.bottomRightArcLength,
			4 => this.bottomEdgeLength,
			5 => this.bottomLeftArcLength,
			6 => this.leftEdgeLength,
			7 => this.topLeftArcLength,
			_ => 0,
		};
	}

	private static CornerRadius ConstrainCornerRadius(Rect bounds, CornerRadius cornerRadius)
	{
		var topLeft = cornerRadius.TopLeft;
		var topRight = cornerRadius.TopRight;
		var bottomRight = cornerRadius.BottomRight;
		var bottomLeft = cornerRadius.BottomLeft;
		var scale = 1d;

		// Reduce every radius proportionally when adjacent corners would exceed an edge
		ReduceScale(ref scale, bounds.Width, topLeft + topRight);
		ReduceScale(ref scale, bounds.Width, bottomLeft + bottomRight);
		ReduceScale(ref scale, bounds.Height, topLeft + bottomLeft);
		ReduceScale(ref scale, bounds.Height, topRight + bottomRight);

		return new(
			topLeft * scale,
			topRight * scale,
			bottomRight * scale,
			bottomLeft * scale);
	}

	private double NormalizeDistance(double normalizedDistance)
	{
		if (this.IsEmpty || double.IsNaN(normalizedDistance) || double.IsInfinity(normalizedDistance))
			return 0;

		// Keep all distances within the half-open interval [0, this.perimeterLength)
		normalizedDistance %= this.perimeterLength;
		// C# % keeps the dividend's sign; adding the perimeter maps -10 on a 200 perimeter to 190.
		return normalizedDistance < 0 ? normalizedDistance + this.perimeterLength : normalizedDistance;
	}

	private static void ReduceScale(ref double scale, double availableLength, double requestedLength)
	{
		// A zero requested length is skipped so the division never runs with a zero divisor.
		if (requestedLength > availableLength && requestedLength > 0)
			scale = Math.Min(scale, availableLength / requestedLength);
	}

	private static double GetArcLength(double radius)
	{
		// A quarter-circle arc has length = 2 * pi * r * (90 / 360) = pi * r / 2
		return Math.PI * radius / 2;
	}

	private static double InsetCornerRadius(double radius, double inset)
	{
		if (double.IsNaN(radius) || double.IsInfinity(radius))
			return 0;

		return Math.Max(0, radius - inset);
	}

	private static Rect InflateRect(Rect bounds, double amount)
	{
		var left = bounds.Left + amount;
		var top = bounds.Top + amount;
		var right = bounds.Right - amount;
		var bottom = bounds.Bottom - amount;
		if (right <= left)
			left = right = (left + right) / 2;
		if (bottom <= top)
			top = bottom = (top + bottom) / 2;
		return new(left, top, right - left, bottom - top);
	}

	private static Point GetArcPoint(double centerX, double centerY, double radius, double startAngle, double progress)
	{
		var angle = startAngle + Math.PI * progress / 2;
		return new(
			centerX + Math.Cos(angle) * radius,
			centerY + Math.Sin(angle) * radius);
	}

	private static Vector GetArcTangent(double startAngle, double progress)
	{
		var angle = startAngle + Math.PI * progress / 2;
		// The derivative of (cos, sin), giving the clockwise direction of travel in y-down
		// coordinates.
		return new(-Math.Sin(angle), Math.Cos(angle));
	}

	/// <summary>
	/// Gets the border-line tangent at the specified normalized progress.
	/// </summary>
	/// <param name="progress">The normalized clockwise progress.</param>
	public Vector GetTangent(double progress)
	{
		if (this.IsEmpty)
			return new(1, 0);

		// Progress is a fraction of the perimeter; 1.25 wraps to 0.25.
		var normalizedDistance = this.NormalizeDistance(!double.IsNaN(progress) && !double.IsInfinity(progress) ? progress * this.perimeterLength : 0);
		var inverseSubBoxCount = FindBorderSubBox(normalizedDistance, out var subBoxDistance);
		var subBoxLength = GetSubBoxLength(inverseSubBoxCount);
		var angleProgress = subBoxLength > 0 ? subBoxDistance / subBoxLength : 0;

		return inverseSubBoxCount switch
		{
			0 => new(1, 0),
			1 => GetArcTangent(-Math.PI / 2, angleProgress),
			2 => new(0, 1),
			3 => GetArcTangent(0, angleProgress),
			4 => new(-1, 0),
			5 => GetArcTangent(Math.PI / 2, angleProgress),
			6 => new(0, -1),
			7 => GetArcTangent(Math.PI, angleProgress),
			_ => new(1, 0),
		};
	}

	/// <summary>
	/// Creates a streaming geometry that represents the specified clockwise segment.
	/// </summary>
	/// <param name="startDistance">The normalized starting distance.</param>
	/// <param name="rangeLength">The normalized segment length.</param>
	public StreamGeometry CreateRangeGeometry(double startDistance, double rangeLength)
	{
		var geometry = new StreamGeometry();
		if (this.IsEmpty || rangeLength <= Tolerance)
			return geometry;

		// A range longer than the perimeter is drawn once around, not overlapped.
		var clampedRange = rangeLength.ClampToRange(0, this.perimeterLength);

		using (var context = geometry.Open())
		{
			// A full-length range closes the figure so the join at the start point has no gap.
			var closeFigure = clampedRange >= this.perimeterLength - Tolerance;
			context.BeginFigure(this.GetPointAtNormalizedDistance(startDistance), false);
			this.AppendRangePath(context, startDistance, clampedRange);
			context.EndFigure(closeFigure);
		}

		return geometry;
	}

	/// <summary>
	/// Gets the point on the border-aligned perimeter at the specified normalized progress.
	/// </summary>
	/// <param name="progress">The normalized clockwise progress.</param>
	public Point GetPoint(double progress)
	{
		return this.GetPointAtNormalizedDistance(!double.IsNaN(progress) && !double.IsInfinity(progress) ? progress * this.perimeterLength : 0);
	}

	/// <summary>
	/// Gets whether the perimeter has no visible length.
	/// </summary>
	public bool IsEmpty => this.PerimeterLength <= 0;

	/// <summary>
	/// Gets the total border-line length of the perimeter.
	/// </summary>
	public double PerimeterLength => this.perimeterLength;
}
