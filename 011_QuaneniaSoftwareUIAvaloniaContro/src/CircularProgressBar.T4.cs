/*
 * Derives the fraction complete, progress text and arc angles from the range, value, format and
 * indeterminate state, for styles to bind to.
 */
using System;
using QuaneniaSoftware.Extensions;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

partial class CircularProgressBar
{
	/// <summary>
	/// Updates the template settings.
	/// </summary>
	private void UpdateTemplateSettings()
	{
		var templateSettings = this.TemplateSettings;

		// Equal Minimum and Maximum give a fraction of 1, avoiding division by zero; e.g. Min 0,
		// Max 200, Value 50 gives 0.25.
		templateSettings.Percentage = Math.Abs(this.Maximum - this.Minimum) < double.Epsilon
			? 1
			: ((this.Value - this.Minimum) / (this.Maximum - this.Minimum)).ClampToPercentage();
		templateSettings.ProgressText = string.Format(this.ProgressTextFormat, this.Value, templateSettings.Percentage * 100, this.Minimum, this.Maximum);

		if (this.IsIndeterminate)
		{
			templateSettings.StartAngle = 0;
			templateSettings.SweepAngle = 90;
		}
		else
		{
			templateSettings.StartAngle = 0;
			// A fraction of 0.25 gives a 90-degree arc.
			templateSettings.SweepAngle = 360 * templateSettings.Percentage;
		}
	}
}
