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
			ILinearGradientBrush linearGradientBrush = brush as ILinearGradientBrush;
			if (linearGradientBrush != null)
			{
				var gradientStops = linearGradientBrush.GradientStops;
				if ((gradientStops != null) &&
					(gradientStops.Count > 0))
					return new SolidColorBrush(gradientStops[linearGradientBrush.GradientStops.Count - 1].Color);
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
			IBrush result = brush.Clone(true);

			// Determine if tinting should be performed
			if (color != Colors.Transparent)
			{
				// Perform the tint procedure
				SolidColorBrush solidColorBrush = result as SolidColorBrush;
				if (solidColorBrush != null)
					solidColorBrush.Color = TintColor(solidColorBrush.Color, color, preserveAlpha);
				else
				{
					GradientBrush gradientBrush = result as GradientBrush;
					if (gradientBrush != null)
					{
						foreach (GradientStop gradientStop in gradientBrush.GradientStops)
							gradientStop.Color = TintColor(gradientStop.Color, color, preserveAlpha);
					}
				}
			}

			// Return
			return result;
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
			UIColor tinted = color.ToUIColor().Tint((UIColor)tintColor);
			if (preserveAlpha)
			{
				// Obtain tint percentage
				double tintPercentage = (tintColor.A / (double)255);

				// Store original alpha
				var oldAlpha = color.A;

				// Blend value
				var blended = UIColor.FromMix((UIColor)color, tinted, tintPercentage, ColorInterpolationMode.Alpha);

				// Apply adjusted alphas
				blended.RgbAlpha = (Byte)(oldAlpha - ((oldAlpha - blended.RgbAlpha) * tintPercentage));

				// Return
				tinted = (UIColor)blended.ToRgb();
			}

			// Return color
			return (Color)tinted;
		}
	}
}
