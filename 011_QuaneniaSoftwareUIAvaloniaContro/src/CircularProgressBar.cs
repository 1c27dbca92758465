using System;
using System.Globalization;
using QuaneniaSoftware.Extensions;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Automation.Peers;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents a control that provides a circular progress bar.
/// </summary>
[PseudoClasses(":has-progress-text", ":no-progress-text")]
[PseudoClasses(":determinate", ":indeterminate", ":indeterminate-animating")]
public partial class CircularProgressBar : RangeBase
{
	/// <summary>
	/// A single settings instance lives for the control's lifetime, so template bindings to
	/// TemplateSettings never need rebinding.
	/// </summary>
	private readonly CircularProgressBarTemplateSettings _templateSettings = new CircularProgressBarTemplateSettings();

	/// <summary>
	/// Identifies the <see cref="IndicatorBrush"/> styled property.
	/// </summary>
	public static readonly StyledProperty<IBrush?> IndicatorBrushProperty =
		AvaloniaProperty.Register<CircularProgressBar, IBrush?>(nameof(IndicatorBrush));

	/// <summary>
	/// Identifies the <see cref="IsAnimationEnabled"/> styled property.
	/// </summary>
	public static readonly StyledProperty<bool> IsAnimationEnabledProperty =
		QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.IsAnimationEnabledProperty.AddOwner<CircularProgressBar>();

	/// <summary>
	/// Identifies the <see cref="IsIndeterminate"/> styled property.
	/// </summary>
	public static readonly StyledProperty<bool> IsIndeterminateProperty =
		AvaloniaProperty.Register<CircularProgressBar, bool>(nameof(IsIndeterminate));

	/// <summary>
	/// Identifies the <see cref="IsProgressTextAllowed"/> styled property.
	/// </summary>
	public static readonly StyledProperty<bool> IsProgressTextAllowedProperty =
		AvaloniaProperty.Register<CircularProgressBar, bool>(nameof(IsProgressTextAllowed), defaultValue: true);

	/// <summary>
	/// Identifies the <see cref="LineCap"/> styled property.
	/// </summary>
	public static readonly StyledProperty<PenLineCap> LineCapProperty =
		AvaloniaProperty.Register<CircularProgressBar, PenLineCap>(nameof(LineCap), defaultValue: PenLineCap.Round);

	/// <summary>
	/// Identifies the <see cref="LineDashArray"/> styled property.
	/// </summary>
	public static readonly StyledProperty<AvaloniaList<double>?> LineDashArrayProperty =
		AvaloniaProperty.Register<CircularProgressBar, AvaloniaList<double>?>(nameof(LineDashArray));

	/// <summary>
	/// Identifies the <see cref="LineDashOffset"/> styled property.
	/// </summary>
	public static readonly StyledProperty<double> LineDashOffsetProperty =
		AvaloniaProperty.Register<CircularProgressBar, double>(nameof(LineDashOffset));

	/// <summary>
	/// Identifies the <see cref="LineThickness"/> styled property.
	/// </summary>
	public static readonly StyledProperty<double> LineThicknessProperty =
		AvaloniaProperty.Register<CircularProgressBar, double>(nameof(LineThickness), defaultValue: 4);

	/// <summary>
	/// Identifies the <see cref="ProgressTextFormat"/> styled property.
	/// </summary>
	public static readonly StyledProperty<string> ProgressTextFormatProperty =
		AvaloniaProperty.Register<CircularProgressBar, string>(nameof(ProgressTextFormat), defaultValue: GetDefaultProgressTextFormat());

	/// <summary>
	/// Identifies the <see cref="TrackBrush"/> styled property.
	/// </summary>
	public static readonly StyledProperty<IBrush?> TrackBrushProperty =
		AvaloniaProperty.Register<CircularProgressBar, IBrush?>(nameof(TrackBrush));

	/// <summary>
	/// Initializes the <see cref="CircularProgressBar"/> type.
	/// </summary>
	static CircularProgressBar()
	{
		// Handlers are registered once per type, so every instance reacts to these property
		// changes without its own subscriptions.
		IsIndeterminateProperty.Changed.AddClassHandler<CircularProgressBar>((x, _) => x.OnIsIndeterminateChanged());
		IsProgressTextAllowedProperty.Changed.AddClassHandler<CircularProgressBar>((x, _) => x.OnIsProgressTextAllowedChanged());
		// Minimum and Maximum both feed the fraction's denominator, so either change recomputes
		// the settings.
		MaximumProperty.Changed.AddClassHandler<CircularProgressBar>((x, _) => x.OnMinimumOrMaximumChanged());
		MinimumProperty.Changed.AddClassHandler<CircularProgressBar>((x, _) => x.OnMinimumOrMaximumChanged());
		ProgressTextFormatProperty.Changed.AddClassHandler<CircularProgressBar>((x, _) => x.OnProgressTextFormatChanged());
		ValueProperty.Changed.AddClassHandler<CircularProgressBar>((x, _) => x.OnValueChanged());
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="CircularProgressBar"/> class.
	/// </summary>
	public CircularProgressBar()
	{
		global::QuaneniaSoftware.Properties.Fundamentals.AssemblyInfo.Instance.ValidateLicense(this);

		// Pseudo-classes and settings are initialized before any template or style is applied, so
		// the first style pass sees a consistent state.
		this.UpdatePseudoClasses();
		this.UpdateTemplateSettings();
	}

	/// <summary>
	/// Gets the <see cref="PenLineCap"/> that is used at the start and end of each dash in the dash pattern.
	/// </summary>
	/// <value>
	/// The <see cref="PenLineCap"/> that is used at the start and end of each dash in the dash pattern.
	/// The default value is <see cref="PenLineCap.Round"/>.
	/// </value>
	public PenLineCap LineCap
	{
		get => this.GetValue(LineCapProperty);
		set => this.SetValue(LineCapProperty, value);
	}

	/// <summary>
	/// Gets an array of <see cref="double"/> values that specify the pattern of dashes and gaps used to outline the shape.
	/// </summary>
	/// <value>
	/// An array of <see cref="double"/> values that specify the pattern of dashes and gaps used to outline the shape.
	/// The default value is <see langword="null"/>.
	/// </value>
	/// <remarks>
	/// The values in the array specify the length of each element of the dash pattern. The first element of the array
	/// specifies the dash length, the second element specifies the length of the space, and so on. This pattern repeats
	/// for the length of the outline of the shape.
	/// </remarks>
	public AvaloniaList<double>? LineDashArray
	{
		get => this.GetValue(LineDashArrayProperty);
		set => this.SetValue(LineDashArrayProperty, value);
	}

	/// <summary>
	/// Gets a value that specifies the distance within the dash pattern where a dash begins.
	/// </summary>
	/// <value>
	/// A value that specifies the distance within the dash pattern where a dash begins.
	/// The default value is <c>0</c>.
	/// </value>
	public double LineDashOffset
	{
		get => GetValue(LineDashOffsetProperty);
		set => SetValue(LineDashOffsetProperty, value);
	}

	/// <summary>
	/// Gets the thickness of the indicator line.
	/// </summary>
	/// <value>The thickness of the indicator line.</value>
	public double LineThickness
	{
		get => GetValue(LineThicknessProperty);
		set => SetValue(LineThicknessProperty, value);
	}

	/// <summary>
	/// Gets a value that indicates whether animation is enabled.
	/// </summary>
	/// <value>
	/// <see langword="true"/> to enable animation; otherwise <see langword="false"/>.
	/// </value>
	public bool IsAnimationEnabled
	{
		get => this.GetValue(IsAnimationEnabledProperty);
		set => this.SetValue(IsAnimationEnabledProperty, value);
	}

	/// <summary>
	/// Gets a value that indicates whether the progress indicator is in the indeterminate state.
	///	<see langword="true"/> if the indicator is in indeterminate state; otherwise, <see langword="false"/>.
	///	The default value is <see langword="false"/>.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the indicator is in indeterminate state; otherwise, <see langword="false"/>.
	/// The default value is <see langword="false"/>.
	/// </value>
	public bool IsIndeterminate
	{
		get => this.GetValue(IsIndeterminateProperty);
		set => this.SetValue(IsIndeterminateProperty, value);
	}

	/// <summary>
	/// Gets a value that indicates whether progress text is allowed to display.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if progress text is allowed to display; otherwise, <see langword="false"/>.
	/// The default value is <see langword="true"/>.
	/// </value>
	public bool IsProgressTextAllowed
	{
		get => this.GetValue(IsProgressTextAllowedProperty);
		set => this.SetValue(IsProgressTextAllowedProperty, value);
	}

	/// <summary>
	/// Gets the format to display the progress text.
	/// </summary>
	/// <value>
	/// The format to display the progress text.
	/// The default value depends on the current culture's percent pattern, such as "{1:0}%".
	/// </value>
	/// <remarks>
	/// The format <see cref="string"/> can contain replacement tokens for the current value ({0}), percentage ({1:0}),
	/// minimum ({2}), and maximum ({3}).
	/// </remarks>
	public string ProgressTextFormat
	{
		get => this.GetValue(ProgressTextFormatProperty);
		set => this.SetValue(ProgressTextFormatProperty, value);
	}

	/// <summary>
	/// Gets the template settings for the control.
	/// </summary>
	/// <value>The template settings for the control.</value>
	public CircularProgressBarTemplateSettings TemplateSettings => this._templateSettings;

	/// <summary>
	/// Gets the brush painted on the indicator portion of the component that represents the progress.
	/// </summary>
	/// <value>
	/// The brush painted on the indicator portion of the component that represents the progress.
	/// The default value is <see langword="null"/>.
	/// </value>
	public IBrush? IndicatorBrush
	{
		get => this.GetValue(IndicatorBrushProperty);
		set => this.SetValue(IndicatorBrushProperty, value);
	}

	/// <summary>
	/// Gets the brush painted on the track for the indicator.
	/// </summary>
	/// <value>
	/// The brush painted on the track for the indicator.
	/// The default value is <see langword="null"/>.
	/// </value>
	public IBrush? TrackBrush
	{
		get => this.GetValue(TrackBrushProperty);
		set => this.SetValue(TrackBrushProperty, value);
	}

	/// <summary>
	/// Arranges the controls's child elements.
	/// </summary>
	/// <param name="finalSize">The size available for the child elements to arrange themselves.</param>
	/// <returns>The <see cref="Size"/> that represents the final arranged size of the child elements.</returns>
	protected override Size ArrangeOverride(Size finalSize)
	{
		// The base arrangement result is returned unchanged; only the radius is derived from
		// finalSize.
		var result = base.ArrangeOverride(finalSize);

		var padding = this.Padding;
		var availableSize = finalSize.Deflate(padding);
		// The radius is half the smaller side after padding, with each side clamped so padding
		// larger than the control cannot give a negative radius. For example, 100x60 with uniform
		// padding 10 leaves 80x40, so the radius is 20.
		this.TemplateSettings.Radius = Math.Min(availableSize.Width.ClampToNonnegative(), availableSize.Height.ClampToNonnegative()) / 2;

		return result;
	}

	/// <summary>
	/// Gets the default progress text format for the current culture.
	/// </summary>
	/// <returns>The default progress text format.</returns>
	private static string GetDefaultProgressTextFormat()
	{
		// The .NET PercentPositivePattern values 0 to 3 mean "n %", "n%", "%n" and "% n". Pattern
		// 1 and any unknown value fall to the default case. This runs once, when the property is
		// registered, so the default reflects the culture at type initialization and ignores later
		// culture changes.
		switch (CultureInfo.CurrentCulture.NumberFormat.PercentPositivePattern)
		{
			case 0:
				return "{1:0} %";
			case 2:
				return "%{1:0}";
			case 3:
				return "% {1:0}";
			default:
				return "{1:0}%";
		}
	}

	/// <summary>
	/// Gets a value that indicates whether the indeterminate animation is running.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the animation can run; otherwise <see langword="false"/>.
	/// </value>
	private bool IsIndeterminateAnimating
		=> this.IsIndeterminate && this.IsEffectivelyVisible && this.IsAttachedToVisualTree();

	/// <summary>
	/// Called when the <see cref="IsIndeterminate"/> property changes.
	/// </summary>
	private void OnIsIndeterminateChanged()
	{
		this.UpdatePseudoClasses();
		this.UpdateTemplateSettings();
	}

	/// <summary>
	/// Called when the <see cref="IsProgressTextAllowed"/> property changes.
	/// </summary>
	private void OnIsProgressTextAllowedChanged()
		=> this.UpdatePseudoClasses();

	/// <summary>
	/// Called when the <see cref="RangeBase.Maximum"/> or <see cref="RangeBase.Minimum"/> properties change.
	/// </summary>
	private void OnMinimumOrMaximumChanged()
		=> this.UpdateTemplateSettings();

	/// <summary>
	/// Called when the <see cref="ProgressTextFormat"/> property changes.
	/// </summary>
	private void OnProgressTextFormatChanged()
		=> this.UpdateTemplateSettings();

	/// <summary>
	/// Called when the <see cref="RangeBase.Value"/> property changes.
	/// </summary>
	private void OnValueChanged()
		=> this.UpdateTemplateSettings();

	/// <summary>
	/// Updates the pseudo-classes.
	/// </summary>
	private void UpdatePseudoClasses()
	{
		this.PseudoClasses.Set(":determinate", !this.IsIndeterminate);
		this.PseudoClasses.Set(":indeterminate", this.IsIndeterminate);
		// This state depends on visibility and visual-tree attachment as well as IsIndeterminate.
		// The attach, detach and IsEffectivelyVisible handlers therefore recompute the
		// pseudo-classes, because no property change on this control covers those transitions.
		this.PseudoClasses.Set(":indeterminate-animating", this.IsIndeterminateAnimating);

		// Progress text is only offered in the determinate state, even when IsProgressTextAllowed
		// is true.
		var hasProgressText = !this.IsIndeterminate && this.IsProgressTextAllowed;
		this.PseudoClasses.Set(":has-progress-text", hasProgressText);
		this.PseudoClasses.Set(":no-progress-text", !hasProgressText);
	}

	/// <summary>
	/// Handles when the template is applied.
	/// </summary>
	/// <param name="e">The <see cref="TemplateAppliedEventArgs"/> instance containing the event data.</param>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
	{
		base.OnApplyTemplate(e);

		// Settings are refreshed once the template exists, so template bindings read current
		// values.
		this.UpdateTemplateSettings();
	}

	/// <summary>
	/// Called when the control is attached to a visual tree where it and its style are valid.
	/// </summary>
	/// <param name="e">The event args.</param>
	protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
	{
		base.OnAttachedToVisualTree(e);

		this.UpdatePseudoClasses();
	}

	/// <summary>
	/// Returns class-specific <see cref="AutomationPeer"/> implementation.
	/// </summary>
	/// <returns>The <see cref="AutomationPeer"/> implementation.</returns>
	protected override AutomationPeer OnCreateAutomationPeer()
	{
		// The standard progress bar peer exposes Value, Minimum and Maximum through RangeBase to
		// accessibility tools.
		return new ProgressBarAutomationPeer(this);
	}

	/// <summary>
	/// Called when the control is detached from a visual tree.
	/// </summary>
	/// <param name="e">The event args.</param>
	protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
	{
		base.OnDetachedFromVisualTree(e);

		this.UpdatePseudoClasses();
	}

	/// <summary>
	/// Called when a property changes on the object.
	/// </summary>
	/// <param name="change">Information about the change.</param>
	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
	{
		base.OnPropertyChanged(change);

		// The property is matched by name rather than by identity, so any property named
		// IsEffectivelyVisible triggers the update.
		if (change.Property.Name == nameof(TopLevel.IsEffectivelyVisible))
			this.UpdatePseudoClasses();
	}

	/// <summary>
	/// Handles when the size of the control has changed.
	/// </summary>
	/// <param name="availableSize">The available size that parent can give to the child.</param>
	/// <returns>The size that is required by the control.</returns>
	protected override Size MeasureOverride(Size availableSize)
	{
		// Children are measured, but their desired size does not affect the result; the control is
		// always square.
		base.MeasureOverride(availableSize);

		// When both dimensions are unbounded, the control asks for a 16x16 square. Otherwise it
		// asks for a square of the smallest finite dimension.
		var requiredDimension = 16d;
		if (!double.IsPositiveInfinity(availableSize.Width))
		{
			if (!double.IsPositiveInfinity(availableSize.Height))
				requiredDimension = Math.Min(availableSize.Width, availableSize.Height);
			else
				requiredDimension = availableSize.Width;
		}
		else if (!double.IsPositiveInfinity(availableSize.Height))
			requiredDimension = availableSize.Height;
		return new Size(requiredDimension, requiredDimension);
	}
}
