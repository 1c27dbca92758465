using System;
using System.Collections.Generic;
using Avalonia.Media;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia.Media;

#nullable enable

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
	/// <summary>
	/// Provides methods that generate color shades from source colors.
	/// </summary>
	public static class ColorShadeGenerator
	{
		#region Public Methods
		
		/// <summary>
		/// Generates a collection of color shades from the specified source color.
		/// </summary>
		/// <param name="sourceColor">The source color to generate shades from.</param>
		/// <param name="sourceColorName">The name of the source color.</param>
		/// <returns>A collection of color shades based on the specified color.</returns>
		public static IList<NamedColorShade> Generate(Color sourceColor, string sourceColorName)
		{
			// Always returns exactly five shades, ordered to match the step array chosen below.
			var result = new NamedColorShade[5];
			var sourceUIColor = UIColor.FromRgb(sourceColor);
			
			// Determine steps to use
			int[] shadingSteps;
			// Pure white and black get gentle steps, because scaling their lightness by the
			// general steps would drop detail at the extremes. Dark colors get three lighter and
			// two darker shades.
			if (sourceColor == Colors.White)
				shadingSteps = [-5, -15, -25, -35, -50];
			else if (sourceColor == Colors.Black)
				shadingSteps = [50, 35, 25, 15, 5];
			else if (sourceUIColor.IsLight)
				shadingSteps = [-10, -25, -50, -75, -90];
			else
				shadingSteps = [80, 60, 40, -25, -50];
			
			// Generate colors
			for (int i = 0; i < 5; i++)
			{
				UIColor uiColor = UIColor.FromRgb(sourceColor);
				string? colorName;
				var shadingStep = shadingSteps[i];
				if (shadingStep < 0)
				{
					// Negative steps scale lightness down. For example, -25 keeps 75%, so a
					// lightness of 0.8 becomes 0.6.
					uiColor.HslLightness *= ((100 + shadingStep) / 100d);
					// The percentage in the name is formatted with the current culture, for
					// example "25 %" or "25%".
					colorName = SR.GetString(SRName.UINamedColorShadeDarkerFormatText, sourceColorName, Math.Abs(shadingStep / 100D).ToString("P0"));
				}
				else
				{
					// Positive steps move that fraction of the way toward full lightness. For
					// example, 40 with lightness 0.5 gives 0.5 + 0.5 * 0.4 = 0.7.
					uiColor.HslLightness += (1d - uiColor.HslLightness) * shadingStep / 100d;
					colorName = SR.GetString(SRName.UINamedColorShadeLighterFormatText, sourceColorName, (shadingStep / 100D).ToString("P0"));
				}
				
				var newColor = uiColor.ToRgb();
				result[i] = new NamedColorShade(newColor, colorName);
			}
			
			return result;
		}
		
		#endregion
	}
}
