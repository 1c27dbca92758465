/*
 * Snaps a proposed window rectangle to other magnet sources. SnapWindow moves the whole rectangle
 * during a drag, and SnapEdge moves a single edge during a resize. In both, the target is an edge
 * of another source or a gap-separated position next to it, within the snap distance. Both methods
 * clamp gap and snap distance to zero or more and skip null entries and the source itself. Each
 * candidate source must pass a widened overlap test on the opposite axis. IsCloser keeps a running
 * best distance, so a later candidate replaces an earlier one only when it is strictly nearer.
 */
using Avalonia;
using Avalonia.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Provides methods for snapping window bounds to the bounds of other magnet sources.
	/// </summary>
	internal static class MagnetismHelper {

		// Private methods
		#region MagnetismHelper

		private static bool IsCloser(double value, double target, ref double closestDistance) {
			// The comparison is strict, so on a tie the candidate checked first wins. Because
			// callers start the best distance at the snap distance, a target exactly that far away
			// never snaps. Example: value 100, target 96 and best 10 give distance 4, so best
			// becomes 4 and true is returned.
			var distance = Math.Abs(value - target);
			if (distance < closestDistance) {
				closestDistance = distance;
				return true;
			}
			return false;
		}

		/// <summary>
		/// The horizontal span is widened by snapDistance on both sides, less 1.0 on the right
		/// side. Example: other spanning 0 to 200 with snapDistance 10 accepts a Left below 209
		/// together with a Right above -10.
		/// </summary>
		private static bool OverlapsHorizontally(Rect bounds, Rect otherBounds, double snapDistance)
			=> bounds.Left < otherBounds.Right + snapDistance - 1.0 && bounds.Right > otherBounds.Left - snapDistance;

		/// <summary>
		/// This is the vertical counterpart of OverlapsHorizontally, with the same widening and the
		/// same 1.0 trim.
		/// </summary>
		private static bool OverlapsVertically(Rect bounds, Rect otherBounds, double snapDistance)
			=> bounds.Top < otherBounds.Bottom + snapDistance - 1.0 && bounds.Bottom > otherBounds.Top - snapDistance;

		#endregion

		// Public methods
		#region MagnetismHelper

		public static Rect SnapWindow(double gap, double snapDistance, IEnumerable<IMagnetSource> windows, IMagnetSource sourceWindow, Rect bounds) {
			if (windows == null)
				throw new ArgumentNullException(nameof(windows));
			if (sourceWindow == null)
				throw new ArgumentNullException(nameof(sourceWindow));

			// Negative inputs become zero. With a snap distance of zero, no distance is below the
			// starting best, so the bounds come back unchanged.
			gap = Math.Max(0.0, gap);
			snapDistance = Math.Max(0.0, snapDistance);

			// X and Y keep separate best distances, so one source can decide the horizontal snap
			// and another the vertical one.
			var closestX = snapDistance;
			var closestY = snapDistance;
			var result = bounds;

			foreach (var window in windows) {
				if (window == null || window == sourceWindow)
					continue;

				// Every candidate is measured from the original bounds, not from result, so
				// earlier snaps in the loop do not shift later measurements.
				var otherBounds = window.Bounds;

				if (OverlapsVertically(bounds, otherBounds, snapDistance)) {
					// There are four horizontal targets: left to left, left to right plus gap,
					// right to left minus gap, and right to right. Example: gap 4, other Right
					// 300, Left 306 and snapDistance 10 give distance 2 to 304, so X becomes 304.
					if (IsCloser(bounds.Left, otherBounds.Left, ref closestX))
						result = result.WithX(otherBounds.Left);
					if (IsCloser(bounds.Left, otherBounds.Right + gap, ref closestX))
						result = result.WithX(otherBounds.Right + gap);
					if (IsCloser(bounds.Right, otherBounds.Left - gap, ref closestX))
						result = result.WithX(otherBounds.Left - result.Width - gap);
					if (IsCloser(bounds.Right, otherBounds.Right, ref closestX))
						result = result.WithX(otherBounds.Right - result.Width);
				}

				if (OverlapsHorizontally(bounds, otherBounds, snapDistance)) {
					// The vertical targets mirror the horizontal ones, using top and bottom with
					// the same gap rules.
					if (IsCloser(bounds.Top, otherBounds.Top, ref closestY))
						result = result.WithY(otherBounds.Top);
					if (IsCloser(bounds.Top, otherBounds.Bottom + gap, ref closestY))
						result = result.WithY(otherBounds.Bottom + gap);
					if (IsCloser(bounds.Bottom, otherBounds.Top - gap, ref closestY))
						result = result.WithY(otherBounds.Top - result.Height - gap);
					if (IsCloser(bounds.Bottom, otherBounds.Bottom, ref closestY))
						result = result.WithY(otherBounds.Bottom - result.Height);
				}
			}

			return result;
		}

		/// <summary>
		/// This runs the same nearest-target search for one edge coordinate of a resize rectangle.
		/// The edge picks the overlap test and the pair of targets, and only the coordinate is
		/// returned. If no target lies within range, edgeValue comes back unchanged.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public static double SnapEdge(double gap, double snapDistance, IEnumerable<IMagnetSource> windows, IMagnetSource sourceWindow, Rect bounds, double edgeValue, Dock edge) {
			if (windows == null)
				throw new ArgumentNullException(nameof(windows));
			if (sourceWindow == null)
				throw new ArgumentNullException(nameof(sourceWindow));

			gap = Math.Max(0.0, gap);
			snapDistance = Math.Max(0.0, snapDistance);

			var result = edgeValue;
			var closest = snapDistance;

			foreach (var window in windows) {
				if (window == null || window == sourceWindow)
					continue;

				var otherBounds = window.Bounds;

				switch (edge) {
					case Dock.Left:
						if (OverlapsVertically(bounds, otherBounds, snapDistance)) {
							// A left edge can line up with the other source's left edge or sit gap
							// beyond its right edge.
							if (IsCloser(edgeValue, otherBounds.Left, ref closest))
								result = otherBounds.Left;
							if (IsCloser(edgeValue, otherBounds.Right + gap, ref closest))
								result = otherBounds.Right + gap;
						}
						break;
					case Dock.Top:
						if (OverlapsHorizontally(bounds, otherBounds, snapDistance)) {
							if (IsCloser(edgeValue, otherBounds.Top, ref closest))
								result = otherBounds.Top;
							if (IsCloser(edgeValue, otherBounds.Bottom + gap, ref closest))
								result = otherBounds.Bottom + gap;
						}
						break;
					case Dock.Right:
						if (OverlapsVertically(bounds, otherBounds, snapDistance)) {
							// A right edge can sit gap before the other source's left edge or line
							// up with its right edge.
							if (IsCloser(edgeValue, otherBounds.Left - gap, ref closest))
								result = otherBounds.Left - gap;
							if (IsCloser(edgeValue, otherBounds.Right, ref closest))
								result = otherBounds.Right;
						}
						break;
					case Dock.Bottom:
						if (OverlapsHorizontally(bounds, otherBounds, snapDistance)) {
							if (IsCloser(edgeValue, otherBounds.Top - gap, ref closest))
								result = otherBounds.Top - gap;
							if (IsCloser(edgeValue, otherBounds.Bottom, ref closest))
								result = otherBounds.Bottom;
						}
						break;
				}
			}

			return result;
		}

		#endregion
	}
}
