using System;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Media;
using static QuaneniaSoftware.UI.Avalonia.Media.ColorExtensions;
using static QuaneniaSoftware.UI.Avalonia.Media.BrushExtensions;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a utility class that provides drawing functionality.
	/// </summary>
	static class DrawingHelper
	{
		/// <summary>
		/// Returns the last color from the gradient stops of an <see cref="IBrush" />; otherwise, returns the original <see cref="IBrush" />.
		/// </summary>
		/// <param name="brush">An <see cref="IBrush" /> from which to retrieve the last color.</param>
		[return: NotNullIfNotNull("brush")]
		public static IBrush GetLastColorBrush(IBrush brush)
		{
			ILinearGradientBrush zlinearGradientBrush = brush as ILinearGradientBrush;
			if (zlinearGradientBrush != null)
			{
				var zgradientStops = zlinearGradientBrush.GradientStops;
				if ((zgradientStops != null) &&
					(zgradientStops.Count > 0))
					return new SolidColorBrush(zgradientStops[zlinearGradientBrush.GradientStops.Count - 1].Color);
			}

			return brush;
		}

		/// <summary>
		/// Tints the specified <see cref="IBrush" />.
		/// </summary>
		/// <param name="brush">The <see cref="IBrush" /> to tint.</param>
		/// <param name="color">A <see cref="Color" /> to use as the tint.</param>
		/// <param name="preserveAlpha">Indicates whether to preserve the original alpha of the brush.</param>
		/// <returns>A copy of the specified <see cref="IBrush" /> that has been tinted.</returns>
		public static IBrush TintBrush(IBrush brush, Color color, Boolean preserveAlpha)
		{
			// Ensure the brush is valid
			if (brush == null)
				return null;

			// Always clone in case it can't be tinted and acts as a sanity check
			IBrush zreturn = brush.Clone(true);

			// Determine if tinting should be performed
			if (color != Colors.Transparent)
			{
				// Perform the tint procedure
				SolidColorBrush zsolidColorBrush = zreturn as SolidColorBrush;
				if (zsolidColorBrush != null)
					zsolidColorBrush.Color = TintColor(zsolidColorBrush.Color, color, preserveAlpha);
				else
				{
					GradientBrush zgradientBrush = zreturn as GradientBrush;
					if (zgradientBrush != null)
					{
						foreach (GradientStop zgradientStop in zgradientBrush.GradientStops)
							zgradientStop.Color = TintColor(zgradientStop.Color, color, preserveAlpha);
					}
				}
			}

			// Return
			return zreturn;
		}

		/// <summary>
		/// Tints the specified color.
		/// </summary>
		/// <param name="color">The <see cref="Color" /> to tint.</param>
		/// <param name="tintColor">A <see cref="Color" /> to use as the tint.</param>
		/// <param name="preserveAlpha">Indicates whether to preserve the original alpha of the color.</param>
		/// <returns>A copy of the specified <see cref="Color" /> that has been tinted.</returns>
		public static Color TintColor(Color color, Color tintColor, Boolean preserveAlpha)
		{
			// Obtain tint
			UIColor ztinted = color.ToUIColor().Tint((UIColor)tintColor);
			if (preserveAlpha)
			{
				// Obtain tint percentage
				double ztintPercentage = (tintColor.A / (double)255);

				// Store original alpha
				var zoldAlpha = color.A;

				// Blend value
				var zblended = UIColor.FromMix((UIColor)color, ztinted, ztintPercentage, ColorInterpolationMode.Alpha);

				// Apply adjusted alphas
				zblended.RgbAlpha = (Byte)(zoldAlpha - ((zoldAlpha - zblended.RgbAlpha) * ztintPercentage));

				// Return
				ztinted = (UIColor)zblended.ToRgb();
			}

			// Return color
			return (Color)ztinted;
		}
	}
}
