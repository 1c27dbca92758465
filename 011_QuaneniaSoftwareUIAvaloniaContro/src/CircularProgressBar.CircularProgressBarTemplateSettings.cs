using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

partial class CircularProgressBar
{
	/// <summary>
	/// Represents template settings used in <see cref="CircularProgressBar"/> styles.
	/// </summary>
	public class CircularProgressBarTemplateSettings : AvaloniaObject
	{
		/// <summary>
		/// Identifies the <see cref="Percentage"/> direct property.
		/// </summary>
		public static readonly DirectProperty<CircularProgressBarTemplateSettings, double> PercentageProperty =
			AvaloniaProperty.RegisterDirect<CircularProgressBarTemplateSettings, double>(nameof(Percentage), x => x.Percentage);

		/// <summary>
		/// Identifies the <see cref="ProgressText"/> direct property.
		/// </summary>
		public static readonly DirectProperty<CircularProgressBarTemplateSettings, string?> ProgressTextProperty =
			AvaloniaProperty.RegisterDirect<CircularProgressBarTemplateSettings, string?>(nameof(ProgressText), x => x.ProgressText);

		/// <summary>
		/// Identifies the <see cref="Radius"/> direct property.
		/// </summary>
		public static readonly DirectProperty<CircularProgressBarTemplateSettings, double> RadiusProperty =
			AvaloniaProperty.RegisterDirect<CircularProgressBarTemplateSettings, double>(nameof(Radius), x => x.Radius);

		/// <summary>
		/// Identifies the <see cref="StartAngle"/> direct property.
		/// </summary>
		public static readonly DirectProperty<CircularProgressBarTemplateSettings, double> StartAngleProperty =
			AvaloniaProperty.RegisterDirect<CircularProgressBarTemplateSettings, double>(nameof(StartAngle), x => x.StartAngle);

		/// <summary>
		/// Identifies the <see cref="SweepAngle"/> direct property.
		/// </summary>
		public static readonly DirectProperty<CircularProgressBarTemplateSettings, double> SweepAngleProperty =
			AvaloniaProperty.RegisterDirect<CircularProgressBarTemplateSettings, double>(nameof(SweepAngle), x => x.SweepAngle);

		/// <summary>
		/// These fields back the direct properties. SetAndRaise raises a change notification only
		/// when the value actually differs.
		/// </summary>
		private double _percentage;
		private string? _progressText;
		private double _radius;
		private double _startAngle;
		private double _sweepAngle;

		/// <summary>
		/// Gets the percentage.
		/// </summary>
		/// <value>The percentage.</value>
		public double Percentage
		{
			get => _percentage;
			// Percentage is a fraction from 0 to 1, not 0 to 100; the control scales it by 100
			// only for the text.
			internal set => SetAndRaise(PercentageProperty, ref _percentage, value);
		}

		/// <summary>
		/// Gets the progress text.
		/// </summary>
		/// <value>The progress text.</value>
		public string? ProgressText
		{
			get => _progressText;
			// This stays null until the control first builds the text. Afterwards it holds the
			// formatted string, even when the control is indeterminate.
			internal set => SetAndRaise(ProgressTextProperty, ref _progressText, value);
		}

		/// <summary>
		/// Gets the radius.
		/// </summary>
		/// <value>The radius.</value>
		public double Radius
		{
			get => _radius;
			// This is written during arrange, so it is 0 until the first layout pass and then
			// follows the control's padded size.
			internal set => SetAndRaise(RadiusProperty, ref _radius, value);
		}

		/// <summary>
		/// Gets the start angle.
		/// </summary>
		/// <value>The start angle.</value>
		public double StartAngle
		{
			get => _startAngle;
			// The internal setters mean only code in this assembly, in practice the owning
			// control, can change these values; templates can only read them.
			internal set => SetAndRaise(StartAngleProperty, ref _startAngle, value);
		}

		/// <summary>
		/// Gets the sweep angle.
		/// </summary>
		/// <value>The sweep angle.</value>
		public double SweepAngle
		{
			get => _sweepAngle;
			// For a determinate control this is in degrees from 0 to 360. For an indeterminate
			// control it is fixed at 90.
			internal set => SetAndRaise(SweepAngleProperty, ref _sweepAngle, value);
		}
	}
}
