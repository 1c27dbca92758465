using QuaneniaSoftware.Extensions;
using Avalonia;
using Avalonia.Media;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

/// <summary>
/// Provides shape helper functionality for barcode rendering.
/// </summary>
internal static class BarcodeShapeHelper {
	/// <summary>
	/// Specifies which relative corner an inset-circle connector belongs to.
	/// </summary>
	internal enum RoundedRectangleCornerKind {
		/// <summary>
		/// The top-left connector.
		/// </summary>
		TopLeft,

		/// <summary>
		/// The top-right connector.
		/// </summary>
		TopRight,

		/// <summary>
		/// The bottom-right connector.
		/// </summary>
		BottomRight,

		/// <summary>
		/// The bottom-left connector.
		/// </summary>
		BottomLeft
	}

	/// <summary>
	/// Stores information about an individual module's effective rounded corners.
	/// </summary>
	/// <param name="Bounds">The module bounds.</param>
	/// <param name="IsTopLeftRounded">Whether the top-left corner is rounded.</param>
	/// <param name="IsTopRightRounded">Whether the top-right corner is rounded.</param>
	/// <param name="IsBottomRightRounded">Whether the bottom-right corner is rounded.</param>
	/// <param name="IsBottomLeftRounded">Whether the bottom-left corner is rounded.</param>
	internal readonly record struct RoundedRectangleModuleInfo(
		Rect Bounds,
		bool IsTopLeftRounded,
		bool IsTopRightRounded,
		bool IsBottomRightRounded,
		bool IsBottomLeftRounded);

	/// <summary>
	/// Stores information about an inset-circle connector.
	/// </summary>
	/// <param name="Corner">The shared corner.</param>
	/// <param name="CornerKind">The relative corner kind.</param>
	internal readonly record struct RoundedRectangleConnectorInfo(
		Point Corner,
		RoundedRectangleCornerKind CornerKind);

	/// <summary>
	/// Stores module layout details for rounded rectangle and inset-circle rendering.
	/// </summary>
	/// <param name="Modules">The module shape details.</param>
	/// <param name="Connectors">The connector shape details.</param>
	internal readonly record struct RoundedRectangleModuleLayout(
		IList<RoundedRectangleModuleInfo> Modules,
		IList<RoundedRectangleConnectorInfo> Connectors);

	/// <summary>
	/// Defines the relative size used for an inset circle compared to its wrapping circle.
	/// </summary>
	internal const double InsetCircleSideInsetFactor = 0.1;

	/// <summary>
	/// Builds the outer and inner connector geometry between two corners.
	/// </summary>
	/// <param name="corner">The shared corner point.</param>
	/// <param name="cornerKind">The corner kind.</param>
	/// <param name="insetAmount">The inset amount.</param>
	/// <param name="outerConnectorPoint">The outer connector point.</param>
	/// <param name="innerConnectorPoint">The inner connector point.</param>
	private static void BuildRoundedRectangleConnectorGeometry(
		Point corner,
		RoundedRectangleCornerKind cornerKind,
		double insetAmount,
		out Point outerConnectorPoint,
		out Point innerConnectorPoint) {
		// Each connector is a small fillet wedge: it starts at the shared corner, runs outward
		// along one edge by insetAmount, then arcs clockwise to a point insetAmount along the
		// other edge. For example, a TopLeft corner at (10,10) with inset 1.75 gives an outer
		// point of (8.25,10) and an inner point of (10,8.25).
		switch (cornerKind) {
			case RoundedRectangleCornerKind.TopLeft:
				outerConnectorPoint = new Point(corner.X - insetAmount, corner.Y);
				innerConnectorPoint = new Point(corner.X, corner.Y - insetAmount);
				break;
			case RoundedRectangleCornerKind.TopRight:
				outerConnectorPoint = new Point(corner.X, corner.Y - insetAmount);
				innerConnectorPoint = new Point(corner.X + insetAmount, corner.Y);
				break;
			case RoundedRectangleCornerKind.BottomRight:
				outerConnectorPoint = new Point(corner.X + insetAmount, corner.Y);
				innerConnectorPoint = new Point(corner.X, corner.Y + insetAmount);
				break;
			// This branch handles BottomLeft. The points of every corner kind are ordered so that
			// the clockwise arc bulges toward the corner.
			default:
				outerConnectorPoint = new Point(corner.X, corner.Y + insetAmount);
				innerConnectorPoint = new Point(corner.X - insetAmount, corner.Y);
				break;
		}
	}

	/// <summary>
	/// Determines whether the specified grid cell is populated.
	/// </summary>
	/// <param name="occupancy">The occupancy grid.</param>
	/// <param name="columnCount">The grid width.</param>
	/// <param name="rowCount">The grid height.</param>
	/// <param name="columnIndex">The desired column index.</param>
	/// <param name="rowIndex">The desired row index.</param>
	/// <returns><see langword="true"/> when the cell contains a module; otherwise, <see langword="false"/>.</returns>
	private static bool IsModuleAt(
		bool[] occupancy,
		int columnCount,
		int rowCount,
		int columnIndex,
		int rowIndex) {
		// Cells outside the grid count as empty, so neighbour probes at the edges need no separate
		// range checks.
		return columnIndex >= 0
			&& columnIndex < columnCount
			&& rowIndex >= 0
			&& rowIndex < rowCount
			&& occupancy[(rowIndex * columnCount) + columnIndex];
	}

	/// <summary>
	/// Determines whether a planar rounded rectangle layout can be derived from the supplied modules.
	/// </summary>
	/// <param name="modules">The modules to inspect.</param>
	/// <param name="layout">When this method returns, contains the resolved layout information.</param>
	/// <returns><see langword="true"/> if the modules form a uniformly spaced rectangular planar layout; otherwise, <see langword="false"/>.</returns>
	internal static bool TryGetRoundedRectangleModuleLayout(IList<BarcodeModule> modules, out RoundedRectangleModuleLayout layout) {
		// A null list throws. An empty list succeeds with an empty layout, so callers draw nothing
		// and never read modules[0].
		ArgumentNullException.ThrowIfNull(modules);

		layout = new RoundedRectangleModuleLayout(
			new List<RoundedRectangleModuleInfo>(),
			new List<RoundedRectangleConnectorInfo>());

		if (modules.Count == 0) {
			return true;
		}

		// The first module sets the cell size that every other module must match.
		var firstBounds = modules[0].Bounds;
		double cellWidth = firstBounds.Width;
		double cellHeight = firstBounds.Height;

		// A zero or negative cell size would divide by zero below, so the layout is rejected and
		// the caller falls back to plain rounded squares.
		if (cellWidth <= 0 || cellHeight <= 0) {
			return false;
		}

		// Grid indices are counted from the smallest X and Y, so the layout does not need to start
		// at the origin.
		double minX = modules.Min(module => module.Bounds.X);
		double minY = modules.Min(module => module.Bounds.Y);

		int[] columnIndex = new int[modules.Count];
		int[] rowIndex = new int[modules.Count];
		int maxColumnIndex = 0;
		int maxRowIndex = 0;

		// Determine the logical grid location of each module and verify that the modules form a uniform rectangular planar layout
		for (int index = 0; index < modules.Count; index++) {
			var bounds = modules[index].Bounds;

			// Modules of different sizes cannot share one grid, so one mismatch rejects the whole
			// layout.
			if (!bounds.Width.IsCloseTo(cellWidth) || !bounds.Height.IsCloseTo(cellHeight)) {
				return false;
			}

			// For example, with minX 5 and cell width 10, a module at X 25 gets a column offset of
			// 2.0 and becomes column 2.
			double columnOffset = (bounds.X - minX) / cellWidth;
			double rowOffset = (bounds.Y - minY) / cellHeight;

			int currentColumnIndex = (int)(columnOffset.Round());
			int currentRowIndex = (int)(rowOffset.Round());

			// Rounding alone would snap a module at X 29 into column 2, so its position is checked
			// against the exact grid position and any off-grid module rejects the layout.
			if (!bounds.X.IsCloseTo(minX + (currentColumnIndex * cellWidth))
				|| !bounds.Y.IsCloseTo(minY + (currentRowIndex * cellHeight))) {
				return false;
			}

			columnIndex[index] = currentColumnIndex;
			rowIndex[index] = currentRowIndex;
			maxColumnIndex = Math.Max(maxColumnIndex, currentColumnIndex);
			maxRowIndex = Math.Max(maxRowIndex, currentRowIndex);
		}

		// The grid covers the range from index 0 to the highest index found, and cells with no
		// module stay false.
		int columnCount = maxColumnIndex + 1;
		int rowCount = maxRowIndex + 1;
		bool[] occupancy = new bool[columnCount * rowCount];
		// This maps a grid cell back to its position in modules, and empty cells hold -1. It is
		// only read for cells already known to be occupied.
		int[] occupancyIndexByCell = new int[columnCount * rowCount];
		Array.Fill(occupancyIndexByCell, -1);

		for (int index = 0; index < modules.Count; index++) {
			int occupancyIndex = (rowIndex[index] * columnCount) + columnIndex[index];

			// Two modules in the same cell reject the layout.
			if (occupancy[occupancyIndex]) {
				return false;
			}

			occupancy[occupancyIndex] = true;
			occupancyIndexByCell[occupancyIndex] = index;
		}

		bool[] topLeftRounded = new bool[modules.Count];
		bool[] topRightRounded = new bool[modules.Count];
		bool[] bottomRightRounded = new bool[modules.Count];
		bool[] bottomLeftRounded = new bool[modules.Count];
		var connectors = new List<RoundedRectangleConnectorInfo>();
		var moduleInfos = new RoundedRectangleModuleInfo[modules.Count];

		// Determine which corners are euffectively visible after considering neighboring cells
		for (int index = 0; index < modules.Count; index++) {
			int currentColumnIndex = columnIndex[index];
			int currentRowIndex = rowIndex[index];

			bool leftModule = IsModuleAt(occupancy, columnCount, rowCount, currentColumnIndex - 1, currentRowIndex);
			bool rightModule = IsModuleAt(occupancy, columnCount, rowCount, currentColumnIndex + 1, currentRowIndex);
			bool topModule = IsModuleAt(occupancy, columnCount, rowCount, currentColumnIndex, currentRowIndex - 1);
			bool bottomModule = IsModuleAt(occupancy, columnCount, rowCount, currentColumnIndex, currentRowIndex + 1);

			bool topLeftModule = IsModuleAt(occupancy, columnCount, rowCount, currentColumnIndex - 1, currentRowIndex - 1);
			bool topRightModule = IsModuleAt(occupancy, columnCount, rowCount, currentColumnIndex + 1, currentRowIndex - 1);
			bool bottomRightModule = IsModuleAt(occupancy, columnCount, rowCount, currentColumnIndex + 1, currentRowIndex + 1);
			bool bottomLeftModule = IsModuleAt(occupancy, columnCount, rowCount, currentColumnIndex - 1, currentRowIndex + 1);

			// A corner stays rounded only when both edge neighbours that touch it are empty. A
			// module with a neighbour on that side keeps a square corner so the two fill together
			// without a gap.
			topLeftRounded[index] = !topModule && !leftModule;
			topRightRounded[index] = !topModule && !rightModule;
			bottomRightRounded[index] = !bottomModule && !rightModule;
			bottomLeftRounded[index] = !bottomModule && !leftModule;

			// Track shared interior corners and clear the adjacent module corners
			if (leftModule && topModule && !topLeftModule) {
				connectors.Add(new RoundedRectangleConnectorInfo(
					modules[index].Bounds.TopLeft,
					RoundedRectangleCornerKind.TopLeft));
				topLeftRounded[index] = false;
				// This points to the left neighbour, which shares this corner as its top-right
				// corner. The lookup is valid because leftModule is true.
				topRightRounded[occupancyIndexByCell[(currentRowIndex * columnCount) + currentColumnIndex - 1]] = false;
				bottomLeftRounded[occupancyIndexByCell[((currentRowIndex - 1) * columnCount) + currentColumnIndex]] = false;
			}

			// This is the same inner-corner rule for the top-right notch. The neighbours above and
			// to the right lose their shared corners.
			if (topModule && rightModule && !topRightModule) {
				connectors.Add(new RoundedRectangleConnectorInfo(
					modules[index].Bounds.TopRight,
					RoundedRectangleCornerKind.TopRight));
				topRightRounded[index] = false;
				bottomRightRounded[occupancyIndexByCell[((currentRowIndex - 1) * columnCount) + currentColumnIndex]] = false;
				topLeftRounded[occupancyIndexByCell[(currentRowIndex * columnCount) + currentColumnIndex + 1]] = false;
			}

			// This is the same inner-corner rule for the bottom-right notch, shared with the right
			// and lower neighbours.
			if (rightModule && bottomModule && !bottomRightModule) {
				connectors.Add(new RoundedRectangleConnectorInfo(
					modules[index].Bounds.BottomRight,
					RoundedRectangleCornerKind.BottomRight));
				bottomRightRounded[index] = false;
				bottomLeftRounded[occupancyIndexByCell[(currentRowIndex * columnCount) + currentColumnIndex + 1]] = false;
				topRightRounded[occupancyIndexByCell[((currentRowIndex + 1) * columnCount) + currentColumnIndex]] = false;
			}

			// This is the same inner-corner rule for the bottom-left notch, shared with the lower
			// and left neighbours.
			if (bottomModule && leftModule && !bottomLeftModule) {
				connectors.Add(new RoundedRectangleConnectorInfo(
					modules[index].Bounds.BottomLeft,
					RoundedRectangleCornerKind.BottomLeft));
				bottomLeftRounded[index] = false;
				topLeftRounded[occupancyIndexByCell[((currentRowIndex + 1) * columnCount) + currentColumnIndex]] = false;
				bottomRightRounded[occupancyIndexByCell[(currentRowIndex * columnCount) + currentColumnIndex - 1]] = false;
			}
		}

		// Records are built only after every corner flag is final.
		for (int index = 0; index < modules.Count; index++) {
			moduleInfos[index] = new RoundedRectangleModuleInfo(
				modules[index].Bounds,
				topLeftRounded[index],
				topRightRounded[index],
				bottomRightRounded[index],
				bottomLeftRounded[index]);
		}

		layout = new RoundedRectangleModuleLayout(moduleInfos, connectors);
		return true;
	}

	/// <summary>
	/// Resolves the effective shape kind for an individual module.
	/// </summary>
	/// <param name="module">The module to inspect.</param>
	/// <param name="moduleShapeKind">The desired shape for data and addendum modules.</param>
	/// <returns>The resolved module shape kind.</returns>
	public static BarcodeShapeKind ResolveModuleShapeKind(BarcodeModule module, BarcodeShapeKind moduleShapeKind) {
		// Finder and alignment modules always keep the default square shape, whatever shape is
		// requested for the other modules.
		return module.Kind switch {
			BarcodeModuleKind.FinderPatternOuter or BarcodeModuleKind.FinderPatternInner => BarcodeShapeKind.Default,
			BarcodeModuleKind.AlignmentPatternOuter or BarcodeModuleKind.AlignmentPatternInner => BarcodeShapeKind.Default,
			_ => moduleShapeKind
		};
	}

	/// <summary>
	/// Adds a full circle figure to the specified geometry context.
	/// </summary>
	/// <param name="geometryContext">The geometry context to which the circle is added.</param>
	/// <param name="centerX">The X-coordinate of the circle center.</param>
	/// <param name="centerY">The Y-coordinate of the circle center.</param>
	/// <param name="radius">The circle radius.</param>
	private static void AddCircleToGeometry(StreamGeometryContext geometryContext, double centerX, double centerY, double radius) {
		// A single arc whose start and end points are the same draws nothing, so the circle is
		// built from two clockwise half arcs.
		geometryContext.BeginFigure(new Point(centerX + radius, centerY), true);
		geometryContext.ArcTo(
			new Point(centerX - radius, centerY),
			new Size(radius, radius),
			0,
			false,
			SweepDirection.Clockwise,
			true
		);
		geometryContext.ArcTo(
			new Point(centerX + radius, centerY),
			new Size(radius, radius),
			0,
			false,
			SweepDirection.Clockwise,
			true
		);
		geometryContext.EndFigure(true);
	}

	/// <summary>
	/// Appends a full circle to incrementally build an SVG path.
	/// </summary>
	/// <param name="svg">The SVG currently being generated.</param>
	/// <param name="centerX">The X-coordinate of the circle center.</param>
	/// <param name="centerY">The Y-coordinate of the circle center.</param>
	/// <param name="radius">The circle radius.</param>
	private static void AddCircleToSvgPath(System.Text.StringBuilder svg, double centerX, double centerY, double radius) {
		// The path starts at the left edge, while the geometry version starts at the right. Both
		// sweep clockwise, so either one still forms a closed circle.
		svg.Append($"M{NumberToString(centerX - radius)},{NumberToString(centerY)}");
		svg.Append($"A{NumberToString(radius)},{NumberToString(radius)} 0 0,1 {NumberToString(centerX + radius)},{NumberToString(centerY)}");
		svg.Append($"A{NumberToString(radius)},{NumberToString(radius)} 0 0,1 {NumberToString(centerX - radius)},{NumberToString(centerY)}z ");
	}

	/// <summary>
	/// Adds rounded rectangle modules to an SVG path.
	/// </summary>
	/// <param name="svg">The SVG currently being generated.</param>
	/// <param name="modules">The modules to render.</param>
	public static void AddRoundedRectangleModulesToSvgPathData(
		System.Text.StringBuilder svg,
		IList<BarcodeModule> modules) {
		if (TryGetRoundedRectangleModuleLayout(modules, out var roundedRectangleModuleLayout)) {
			foreach (var roundedRectangleModule in roundedRectangleModuleLayout.Modules) {
				AddRoundedRectangleModuleToSvgPath(svg, roundedRectangleModule);
			}

			// The connector inset is 0.175 of the shorter cell side, half of the 0.35 corner
			// radius. For example, a 10-unit cell gets corners of 3.5 and fillets of 1.75.
			if (roundedRectangleModuleLayout.Connectors.Count > 0) {
				double connectorInset = Math.Min(modules[0].Bounds.Width, modules[0].Bounds.Height) * 0.175;
				foreach (var roundedRectangleConnector in roundedRectangleModuleLayout.Connectors) {
					AddRoundedRectangleConnectorToSvgPath(svg, roundedRectangleConnector, connectorInset);
				}
			}

			return;
		}

		// When the modules do not form a uniform grid, each module is drawn on its own with all
		// four corners at 0.35, and no merging takes place.
		foreach (var module in modules) {
			AddRoundedRectangleToSvgPath(svg, module.Bounds, 0.35);
		}
	}

	/// <summary>
	/// Adds rounded rectangle modules to geometry.
	/// </summary>
	/// <param name="geometryContext">The geometry context to which the shape is added.</param>
	/// <param name="modules">The modules to render.</param>
	public static void AddRoundedRectangleModulesToGeometry(
		StreamGeometryContext geometryContext,
		IList<BarcodeModule> modules) {
		// This mirrors the SVG version. Both must use the same 0.35 and 0.175 factors so that the
		// two outputs match.
		if (TryGetRoundedRectangleModuleLayout(modules, out var roundedRectangleModuleLayout)) {
			foreach (var roundedRectangleModule in roundedRectangleModuleLayout.Modules) {
				AddRoundedRectangleModuleToGeometry(geometryContext, roundedRectangleModule);
			}

			if (roundedRectangleModuleLayout.Connectors.Count > 0) {
				double connectorInset = Math.Min(modules[0].Bounds.Width, modules[0].Bounds.Height) * 0.175;
				foreach (var roundedRectangleConnector in roundedRectangleModuleLayout.Connectors) {
					AddRoundedRectangleConnectorToGeometry(geometryContext, roundedRectangleConnector, connectorInset);
				}
			}

			return;
		}

		foreach (var module in modules) {
			AddRoundedRectangleToGeometry(geometryContext, module.Bounds, 0.35);
		}
	}

	/// <summary>
	/// Adds a shape of the specified kind to the geometry context.
	/// </summary>
	/// <param name="geometryContext">The geometry context to which the shape is added.</param>
	/// <param name="bounds">The bounding rectangle in which the shape is drawn.</param>
	/// <param name="shapeKind">The kind of shape to draw.</param>
	/// <param name="strokeThickness">The stroke thickness for drawing the reversed hole.</param>
	public static void AddShapeToGeometry(
		StreamGeometryContext geometryContext,
		Rect bounds, BarcodeShapeKind shapeKind,
		double strokeThickness = 0) {
		switch (shapeKind) {
			case BarcodeShapeKind.Circle:
			case BarcodeShapeKind.InsetCircle:
				var centerX = bounds.X + (bounds.Width / 2);
				var centerY = bounds.Y + (bounds.Height / 2);
				// The circle fits the shorter side. For an inset circle the radius is reduced by
				// 0.1 on each side, so a 10-unit cell gives a radius of 5 × 0.8 = 4.
				var radius = Math.Min(bounds.Width, bounds.Height) / 2;
				if (shapeKind == BarcodeShapeKind.InsetCircle)
					radius = radius * (1 - (2 * BarcodeShapeHelper.InsetCircleSideInsetFactor));

				// Outer circle
				AddCircleToGeometry(geometryContext, centerX, centerY, radius);

				// Inner hole
				if ((strokeThickness > 0) && (radius > strokeThickness)) {
					var innerRadius = radius - strokeThickness;
					AddCircleToGeometry(geometryContext, centerX, centerY, innerRadius);
				}
				break;

			case BarcodeShapeKind.RoundedRectangle:
				// Square-shaped rounded rectangle
				AddRoundedRectangleToGeometry(geometryContext, bounds, 0.25);

				// Inner hole
				if ((strokeThickness > 0)
					&& ((bounds.Width - (2 * strokeThickness)) > 0)
					&& ((bounds.Height - (2 * strokeThickness)) > 0)) {
					var roundedRectangleInnerBounds = new Rect(bounds.X + strokeThickness, bounds.Y + strokeThickness, bounds.Width - (2 * strokeThickness), bounds.Height - (2 * strokeThickness));
					AddRoundedRectangleToGeometry(geometryContext, roundedRectangleInnerBounds, 0.17);
				}
				break;

			case BarcodeShapeKind.Diamond:
				// The outer diamond grows by 0.2071 × stroke on each side, and the inner one
				// shrinks by the same amount. For example, a stroke of 2 gives 0.4142. With a
				// stroke of 0 both are unchanged and no hole is drawn.
				var diamondDelta = (0.2071) * strokeThickness;
				bounds = bounds.Inflate(diamondDelta);

				// Rotated diamond shape
				AddDiamondToGeometry(geometryContext, bounds);

				// Inner hole
				bounds = bounds.Inflate(-diamondDelta);
				if ((strokeThickness > 0) && ((bounds.Width - (2 * strokeThickness)) > 0) && ((bounds.Height - (2 * strokeThickness)) > 0)) {
					var diamondInnerBounds = new Rect(bounds.X + strokeThickness, bounds.Y + strokeThickness, bounds.Width - (2 * strokeThickness), bounds.Height - (2 * strokeThickness));
					diamondInnerBounds = diamondInnerBounds.Inflate(-diamondDelta);
					AddDiamondToGeometry(geometryContext, diamondInnerBounds);
				}
				break;

			default:
				// Square
				AddRectangleToGeometry(geometryContext, bounds);

				// Inner hole
				if ((strokeThickness > 0)
					&& ((bounds.Width - (2 * strokeThickness)) > 0)
					&& ((bounds.Height - (2 * strokeThickness)) > 0)) {
					var rectangleInnerBounds = new Rect(bounds.X + strokeThickness, bounds.Y + strokeThickness, bounds.Width - (2 * strokeThickness), bounds.Height - (2 * strokeThickness));
					AddRectangleToGeometry(geometryContext, rectangleInnerBounds);
				}
				break;
		}
	}

	/// <summary>
	/// Adds SVG path data for a shape of the specified kind.
	/// </summary>
	/// <param name="svg">The SVG currently being generated.</param>
	/// <param name="bounds">The bounding rectangle in which the shape is drawn.</param>
	/// <param name="shapeKind">The kind of shape to draw.</param>
	/// <param name="strokeThickness">The stroke thickness for drawing the reversed hole.</param>
	public static void AddShapeToSvgPathData(
		System.Text.StringBuilder svg,
		Rect bounds,
		BarcodeShapeKind shapeKind,
		double strokeThickness = 0) {
		switch (shapeKind) {
			case BarcodeShapeKind.Circle:
			case BarcodeShapeKind.InsetCircle:
				// This must match the geometry branch above so that exported SVG looks like the
				// on-screen rendering.
				var cx = bounds.X + (bounds.Width / 2);
				var cy = bounds.Y + (bounds.Height / 2);
				var radius = Math.Min(bounds.Width, bounds.Height) / 2;
				if (shapeKind == BarcodeShapeKind.InsetCircle)
					radius = radius * (1 - (2 * BarcodeShapeHelper.InsetCircleSideInsetFactor));

				// Outer circle that can be EvenOdd'ed with inner circle
				AddCircleToSvgPath(svg, cx, cy, radius);

				// Inner circle to form a hole when using EvenOdd fill rule
				if ((strokeThickness > 0) && (radius > strokeThickness)) {
					var innerRadius = radius - strokeThickness;
					AddCircleToSvgPath(svg, cx, cy, innerRadius);
				}
				break;

			case BarcodeShapeKind.RoundedRectangle:
				// Square-shaped rounded rectangle
				AddRoundedRectangleToSvgPath(svg, bounds, 0.25);

				// Inner hole
				if ((strokeThickness > 0)
					&& ((bounds.Width - (2 * strokeThickness)) > 0)
					&& ((bounds.Height - (2 * strokeThickness)) > 0)) {
					var roundedRectangleInnerBounds = new Rect(bounds.X + strokeThickness, bounds.Y + strokeThickness, bounds.Width - (2 * strokeThickness), bounds.Height - (2 * strokeThickness));
					AddRoundedRectangleToSvgPath(svg, roundedRectangleInnerBounds, 0.17);
				}
				break;

			case BarcodeShapeKind.Diamond:
				// This uses the same outer-grow and inner-shrink by 0.2071 × stroke as the
				// geometry version.
				var diamondDelta = (0.2071) * strokeThickness;
				bounds = bounds.Inflate(diamondDelta);

				// Rotated diamond shape
				AddDiamondToSvgPath(svg, bounds);

				// Inner hole
				bounds = bounds.Inflate(-diamondDelta);
				if ((strokeThickness > 0) && ((bounds.Width - (2 * strokeThickness)) > 0) && ((bounds.Height - (2 * strokeThickness)) > 0)) {
					var diamondInnerBounds = new Rect(bounds.X + strokeThickness, bounds.Y + strokeThickness, bounds.Width - (2 * strokeThickness), bounds.Height - (2 * strokeThickness));
					diamondInnerBounds = diamondInnerBounds.Inflate(-diamondDelta);
					AddDiamondToSvgPath(svg, diamondInnerBounds);
				}
				break;

			default:
				// Square
				AddRectangleToSvgPath(svg, bounds);

				// Inner hole
				if ((strokeThickness > 0)
					&& ((bounds.Width - (2 * strokeThickness)) > 0)
					&& ((bounds.Height - (2 * strokeThickness)) > 0)) {
					var rectangleInnerBounds = new Rect(bounds.X + strokeThickness, bounds.Y + strokeThickness, bounds.Width - (2 * strokeThickness), bounds.Height - (2 * strokeThickness));
					AddRectangleToSvgPath(svg, rectangleInnerBounds);
				}
				break;
		}
	}

	/// <summary>
	/// Adds a rounded rectangle to the supplied stream geometry context.
	/// </summary>
	/// <param name="geometryContext">The geometry context to update.</param>
	/// <param name="bounds">The rectangle bounds.</param>
	/// <param name="radiusFactor">The corner radius relative to the smaller side.</param>
	private static void AddRoundedRectangleToGeometry(
		StreamGeometryContext geometryContext,
		Rect bounds,
		double radiusFactor) {
		// The radius is a fraction of the shorter side. For example, 0.25 on a 10 × 8 rectangle
		// gives 2. Factors above 0.5 would make the corner arcs overlap.
		var radiusDelta = (Math.Min(bounds.Width, bounds.Height)) * radiusFactor;

		// The figure goes clockwise from the end of the top-left arc, and each arc ends where the
		// next edge starts.
		geometryContext.BeginFigure(new Point(bounds.X + radiusDelta, bounds.Y), true);
		geometryContext.LineTo(new Point(bounds.Right - radiusDelta, bounds.Y), true);
		geometryContext.ArcTo(
			new Point(bounds.Right, bounds.Y + radiusDelta),
			new Size(radiusDelta, radiusDelta),
			0,
			false,
			SweepDirection.Clockwise,
			true
			);
		geometryContext.LineTo(new Point(bounds.Right, bounds.Bottom - radiusDelta), true);
		geometryContext.ArcTo(
			new Point(bounds.Right - radiusDelta, bounds.Bottom),
			new Size(radiusDelta, radiusDelta),
			0,
			false,
			SweepDirection.Clockwise,
			true
			);
		geometryContext.LineTo(new Point(bounds.X + radiusDelta, bounds.Bottom), true);
		geometryContext.ArcTo(
			new Point(bounds.X, bounds.Bottom - radiusDelta),
			new Size(radiusDelta, radiusDelta),
			0,
			false,
			SweepDirection.Clockwise,
			true
			);
		geometryContext.LineTo(new Point(bounds.X, bounds.Y + radiusDelta), true);
		geometryContext.ArcTo(
			new Point(bounds.X + radiusDelta, bounds.Y),
			new Size(radiusDelta, radiusDelta),
			0,
			false,
			SweepDirection.Clockwise,
			true
			);
		geometryContext.EndFigure(true);
	}

	/// <summary>
	/// Adds a module square with selected rounded corners to geometry.
	/// </summary>
	/// <param name="geometryContext">The geometry context to update.</param>
	/// <param name="module">The module information.</param>
	private static void AddRoundedRectangleModuleToGeometry(
		StreamGeometryContext geometryContext,
		RoundedRectangleModuleInfo module) {
		var bounds = module.Bounds;
		// The radius is computed once, and corners marked as not rounded get 0, which produces a
		// sharp corner.
		var cornerRadius = Math.Min(bounds.Width, bounds.Height) * 0.35;

		AddRoundedRectangleCornersToGeometry(
			geometryContext,
			bounds,
			module.IsTopLeftRounded ? cornerRadius : 0,
			module.IsTopRightRounded ? cornerRadius : 0,
			module.IsBottomRightRounded ? cornerRadius : 0,
			module.IsBottomLeftRounded ? cornerRadius : 0);
	}

	/// <summary>
	/// Adds one interior inset-circle geometry connector.
	/// </summary>
	/// <param name="geometryContext">The geometry context to update.</param>
	/// <param name="connector">The connector information.</param>
	/// <param name="insetAmount">The inset amount.</param>
	private static void AddRoundedRectangleConnectorToGeometry(
		StreamGeometryContext geometryContext,
		RoundedRectangleConnectorInfo connector,
		double insetAmount) {
		BuildRoundedRectangleConnectorGeometry(
			connector.Corner,
			connector.CornerKind,
			insetAmount,
			out var outerConnectorPoint,
			out var innerConnectorPoint);

		// The wedge is closed back to the shared corner, so it covers the notch between the two
		// module edges and the arc.
		geometryContext.BeginFigure(connector.Corner, true);
		geometryContext.LineTo(outerConnectorPoint, true);
		geometryContext.ArcTo(
			innerConnectorPoint,
			new Size(insetAmount, insetAmount),
			0,
			false,
			SweepDirection.Clockwise,
			true);
		geometryContext.EndFigure(true);
	}

	/// <summary>
	/// Adds a diamond to the supplied stream geometry context.
	/// </summary>
	/// <param name="geometryContext">The geometry context to which the shape is added.</param>
	/// <param name="bounds">The bounding rectangle in which the shape is drawn.</param>
	private static void AddDiamondToGeometry(
		StreamGeometryContext geometryContext,
		Rect bounds) {
		// The diamond touches the midpoint of each side of the bounds, so it fills half the area
		// of the cell.
		var x = bounds.X + (bounds.Width / 2);
		var y = bounds.Y + (bounds.Height / 2);

		geometryContext.BeginFigure(new Point(x, bounds.Y), true);
		geometryContext.LineTo(new Point(bounds.Right, y), true);
		geometryContext.LineTo(new Point(x, bounds.Bottom), true);
		geometryContext.LineTo(new Point(bounds.X, y), true);
		geometryContext.EndFigure(true);
	}

	/// <summary>
	/// Adds a rectangle to the supplied stream geometry context.
	/// </summary>
	/// <param name="geometryContext">The geometry context to update.</param>
	/// <param name="bounds">The rectangle bounds.</param>
	private static void AddRectangleToGeometry(
		StreamGeometryContext geometryContext,
		Rect bounds) {
		geometryContext.BeginFigure(new Point(bounds.X, bounds.Y), true);
		geometryContext.LineTo(new Point(bounds.Right, bounds.Y), true);
		geometryContext.LineTo(new Point(bounds.Right, bounds.Bottom), true);
		geometryContext.LineTo(new Point(bounds.X, bounds.Bottom), true);
		geometryContext.EndFigure(true);
	}

	/// <summary>
	/// Adds a rounded rectangle to incrementally build an SVG path of a rounded rectangle.
	/// </summary>
	/// <param name="svg">The SVG currently being generated.</param>
	/// <param name="bounds">The rectangle bounds.</param>
	/// <param name="radiusFactor">The corner radius relative to the smaller side.</param>
	private static void AddRoundedRectangleToSvgPath(
		System.Text.StringBuilder svg,
		Rect bounds,
		double radiusFactor) {
		var radiusDelta = (Math.Min(bounds.Width, bounds.Height)) * radiusFactor;

		// This traces the same clockwise outline as the geometry version. The "0 0,1" flags mean
		// no rotation, the small arc, and a clockwise sweep.
		svg.Append($"M{NumberToString(bounds.X + radiusDelta)},{NumberToString(bounds.Y)}");
		svg.Append($"L{NumberToString(bounds.Right - radiusDelta)},{NumberToString(bounds.Y)}");
		svg.Append($"A{NumberToString(radiusDelta)},{NumberToString(radiusDelta)} 0 0,1 {NumberToString(bounds.Right)},{NumberToString(bounds.Y + radiusDelta)}");
		svg.Append($"L{NumberToString(bounds.Right)},{NumberToString(bounds.Bottom - radiusDelta)}");
		svg.Append($"A{NumberToString(radiusDelta)},{NumberToString(radiusDelta)} 0 0,1 {NumberToString(bounds.Right - radiusDelta)},{NumberToString(bounds.Bottom)}");
		svg.Append($"L{NumberToString(bounds.X + radiusDelta)},{NumberToString(bounds.Bottom)}");
		svg.Append($"A{NumberToString(radiusDelta)},{NumberToString(radiusDelta)} 0 0,1 {NumberToString(bounds.X)},{NumberToString(bounds.Bottom - radiusDelta)}");
		svg.Append($"L{NumberToString(bounds.X)},{NumberToString(bounds.Y + radiusDelta)}");
		svg.Append($"A{NumberToString(radiusDelta)},{NumberToString(radiusDelta)} 0 0,1 {NumberToString(bounds.X + radiusDelta)},{NumberToString(bounds.Y)}z ");
	}

	/// <summary>
	/// Adds a module square with selected rounded corners to incrementally build an SVG path.
	/// </summary>
	/// <param name="svg">The SVG currently being generated.</param>
	/// <param name="module">The module information.</param>
	private static void AddRoundedRectangleModuleToSvgPath(
		System.Text.StringBuilder svg,
		RoundedRectangleModuleInfo module) {
		var bounds = module.Bounds;
		var cornerRadius = Math.Min(bounds.Width, bounds.Height) * 0.35;

		AddRoundedRectangleCornersToSvgPath(
			svg,
			bounds,
			module.IsTopLeftRounded ? cornerRadius : 0,
			module.IsTopRightRounded ? cornerRadius : 0,
			module.IsBottomRightRounded ? cornerRadius : 0,
			module.IsBottomLeftRounded ? cornerRadius : 0);
	}

	/// <summary>
	/// Appends one interior inset-circle SVG connector.
	/// </summary>
	/// <param name="svg">The SVG currently being generated.</param>
	/// <param name="connector">The connector information.</param>
	/// <param name="insetAmount">The inset amount.</param>
	private static void AddRoundedRectangleConnectorToSvgPath(
		System.Text.StringBuilder svg,
		RoundedRectangleConnectorInfo connector,
		double insetAmount) {
		BuildRoundedRectangleConnectorGeometry(
			connector.Corner,
			connector.CornerKind,
			insetAmount,
			out var outerConnectorPoint,
			out var innerConnectorPoint);

		// This follows the same point order as the geometry connector. The closing "z" returns to
		// the corner.
		svg.Append($"M{NumberToString(connector.Corner.X)},{NumberToString(connector.Corner.Y)}");
		svg.Append($"L{NumberToString(outerConnectorPoint.X)},{NumberToString(outerConnectorPoint.Y)}");
		svg.Append($"A{NumberToString(insetAmount)},{NumberToString(insetAmount)} 0 0,1 {NumberToString(innerConnectorPoint.X)},{NumberToString(innerConnectorPoint.Y)}z ");
	}

	/// <summary>
	/// Adds a rhombus to incrementally build an SVG path.
	/// </summary>
	/// <param name="svg">The SVG currently being generated.</param>
	/// <param name="bounds">The bounding rectangle in which the shape is drawn.</param>
	private static void AddDiamondToSvgPath(
		System.Text.StringBuilder svg,
		Rect bounds) {
		var x = bounds.X + (bounds.Width / 2);
		var y = bounds.Y + (bounds.Height / 2);

		svg.Append($"M{NumberToString(x)},{NumberToString(bounds.Y)}");
		svg.Append($"L{NumberToString(bounds.Right)},{NumberToString(y)}");
		svg.Append($"L{NumberToString(x)},{NumberToString(bounds.Bottom)}");
		svg.Append($"L{NumberToString(bounds.X)},{NumberToString(y)}z ");
	}

	/// <summary>
	/// Adds a rectangle to incrementally build an SVG path.
	/// </summary>
	/// <param name="svg">The SVG currently being generated.</param>
	/// <param name="bounds">The rectangle bounds.</param>
	private static void AddRectangleToSvgPath(
		System.Text.StringBuilder svg,
		Rect bounds) {
		svg.Append($"M{NumberToString(bounds.X)},{NumberToString(bounds.Y)}");
		// Relative h and v commands keep the output short, and the final h with a negative width
		// returns to the start X before "z".
		svg.Append($"h{NumberToString(bounds.Width)}");
		svg.Append($"v{NumberToString(bounds.Height)}");
		svg.Append($"h{NumberToString(-bounds.Width)}z ");
	}

	/// <summary>
	/// Adds a rectangle with selected rounded corners to the supplied geometry context.
	/// </summary>
	/// <param name="geometryContext">The geometry context to update.</param>
	/// <param name="bounds">The rectangle bounds.</param>
	/// <param name="topLeftRadius">The top-left corner radius.</param>
	/// <param name="topRightRadius">The top-right corner radius.</param>
	/// <param name="bottomRightRadius">The bottom-right corner radius.</param>
	/// <param name="bottomLeftRadius">The bottom-left corner radius.</param>
	private static void AddRoundedRectangleCornersToGeometry(
		StreamGeometryContext geometryContext,
		Rect bounds,
		double topLeftRadius,
		double topRightRadius,
		double bottomRightRadius,
		double bottomLeftRadius) {
		// The figure starts just past the top-left radius, so that the final corner step lands
		// back on the start point. With a radius of 0 it starts at the sharp corner itself.
		geometryContext.BeginFigure(new Point(bounds.X + topLeftRadius, bounds.Y), true);
		// Each corner either arcs by its radius or, when the radius is 0, runs straight to the
		// rectangle corner. The order clockwise from the top must be kept.
		if (topRightRadius > 0) {
			geometryContext.LineTo(new Point(bounds.Right - topRightRadius, bounds.Y), true);
			geometryContext.ArcTo(
				new Point(bounds.Right, bounds.Y + topRightRadius),
				new Size(topRightRadius, topRightRadius),
				0,
				false,
				SweepDirection.Clockwise,
				true);
		}
		else {
			geometryContext.LineTo(new Point(bounds.Right, bounds.Y), true);
		}

		if (bottomRightRadius > 0) {
			geometryContext.LineTo(new Point(bounds.Right, bounds.Bottom - bottomRightRadius), true);
			geometryContext.ArcTo(
				new Point(bounds.Right - bottomRightRadius, bounds.Bottom),
				new Size(bottomRightRadius, bottomRightRadius),
				0,
				false,
				SweepDirection.Clockwise,
				true);
		}
		else {
			geometryContext.LineTo(new Point(bounds.Right, bounds.Bottom), true);
		}

		if (bottomLeftRadius > 0) {
			geometryContext.LineTo(new Point(bounds.X + bottomLeftRadius, bounds.Bottom), true);
			geometryContext.ArcTo(
				new Point(bounds.X, bounds.Bottom - bottomLeftRadius),
				new Size(bottomLeftRadius, bottomLeftRadius),
				0,
				false,
				SweepDirection.Clockwise,
				true);
		}
		else {
			geometryContext.LineTo(new Point(bounds.X, bounds.Bottom), true);
		}

		if (topLeftRadius > 0) {
			geometryContext.LineTo(new Point(bounds.X, bounds.Y + topLeftRadius), true);
			geometryContext.ArcTo(
				new Point(bounds.X + topLeftRadius, bounds.Y),
				new Size(topLeftRadius, topLeftRadius),
				0,
				false,
				SweepDirection.Clockwise,
				true);
		}
		else {
			geometryContext.LineTo(new Point(bounds.X, bounds.Y), true);
		}

		geometryContext.EndFigure(true);
	}

	/// <summary>
	/// Adds a rectangle with selected rounded corners to incrementally build an SVG path.
	/// </summary>
	/// <param name="svg">The SVG currently being generated.</param>
	/// <param name="bounds">The rectangle bounds.</param>
	/// <param name="topLeftRadius">The top-left corner radius.</param>
	/// <param name="topRightRadius">The top-right corner radius.</param>
	/// <param name="bottomRightRadius">The bottom-right corner radius.</param>
	/// <param name="bottomLeftRadius">The bottom-left corner radius.</param>
	private static void AddRoundedRectangleCornersToSvgPath(
		System.Text.StringBuilder svg,
		Rect bounds,
		double topLeftRadius,
		double topRightRadius,
		double bottomRightRadius,
		double bottomLeftRadius) {
		// This must trace the same clockwise sequence as AddRoundedRectangleCornersToGeometry so
		// that the SVG and the UI outlines stay the same.
		svg.Append($"M{NumberToString(bounds.X + topLeftRadius)},{NumberToString(bounds.Y)}");
		if (topRightRadius > 0) {
			svg.Append($"L{NumberToString(bounds.Right - topRightRadius)},{NumberToString(bounds.Y)}");
			svg.Append($"A{NumberToString(topRightRadius)},{NumberToString(topRightRadius)} 0 0,1 {NumberToString(bounds.Right)},{NumberToString(bounds.Y + topRightRadius)}");
		}
		else {
			svg.Append($"L{NumberToString(bounds.Right)},{NumberToString(bounds.Y)}");
		}

		if (bottomRightRadius > 0) {
			svg.Append($"L{NumberToString(bounds.Right)},{NumberToString(bounds.Bottom - bottomRightRadius)}");
			svg.Append($"A{NumberToString(bottomRightRadius)},{NumberToString(bottomRightRadius)} 0 0,1 {NumberToString(bounds.Right - bottomRightRadius)},{NumberToString(bounds.Bottom)}");
		}
		else {
			svg.Append($"L{NumberToString(bounds.Right)},{NumberToString(bounds.Bottom)}");
		}

		if (bottomLeftRadius > 0) {
			svg.Append($"L{NumberToString(bounds.X + bottomLeftRadius)},{NumberToString(bounds.Bottom)}");
			svg.Append($"A{NumberToString(bottomLeftRadius)},{NumberToString(bottomLeftRadius)} 0 0,1 {NumberToString(bounds.X)},{NumberToString(bounds.Bottom - bottomLeftRadius)}");
		}
		else {
			svg.Append($"L{NumberToString(bounds.X)},{NumberToString(bounds.Bottom)}");
		}

		if (topLeftRadius > 0) {
			svg.Append($"L{NumberToString(bounds.X)},{NumberToString(bounds.Y + topLeftRadius)}");
			svg.Append($"A{NumberToString(topLeftRadius)},{NumberToString(topLeftRadius)} 0 0,1 {NumberToString(bounds.X + topLeftRadius)},{NumberToString(bounds.Y)}");
		}
		else {
			svg.Append($"L{NumberToString(bounds.X)},{NumberToString(bounds.Y)}");
		}

		svg.Append("z ");
	}

	/// <summary>
	/// Converts a number to its SVG string form.
	/// </summary>
	private static string NumberToString(double number) {
		// All SVG numbers go through the exporter's formatter, so path text stays consistent with
		// the rest of the exported file.
		return BarcodeExporter.NumberToSvg(number);
	}
}
