using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

public partial class BorderBeam
{
	/// <summary>
	/// Gets or sets a value indicating how long a beam takes to animate when activated starting from its position when it was previously deactivated.
	/// </summary>
	/// <value>The duration of the beam's activation animation.</value>
	public TimeSpan ActivationDuration
	{
		// A negative value is coerced to zero, which means the beam shows at once with no
		// animation.
		get => GetValue(ActivationDurationProperty);
		set => SetValue(ActivationDurationProperty, value);
	}

	/// <summary>
	/// Gets or sets the brush used to fill the interior of the border surface.
	/// </summary>
	/// <value>The brush used.  The default is <see langword="null"/>.</value>
	public IBrush? Background
	{
		get => GetValue(BackgroundProperty);
		set => SetValue(BackgroundProperty, value);
	}

	/// <summary>
	/// Gets or sets a value that determines how the background of a <see cref="BorderBeam"/> will be drawn.
	/// </summary>
	/// <value>One of the enumeration values.  The default is <see cref="BackgroundSizing.InnerBorderEdge"/>.</value>
	public BackgroundSizing BackgroundSizing
	{
		// This default comes from Border, through AddOwner.
		get => GetValue(BackgroundSizingProperty);
		set => SetValue(BackgroundSizingProperty, value);
	}

	/// <summary>
	/// Gets or sets the length of each beam, measured along the perimeter.
	/// </summary>
	/// <value>The beam length, in device-independent units.  The default is 180.</value>
	public double BeamLength
	{
		// The value must be finite and at least 0. Zero is allowed.
		get => GetValue(BeamLengthProperty);
		set => SetValue(BeamLengthProperty, value);
	}

	/// <summary>
	/// Gets or sets the speed, in device-independent units per second, at which beams travel.
	/// </summary>
	/// <value>The beam speed, in device-independent units per second.  The default is 275.</value>
	public double BeamSpeed
	{
		// The value must be finite and at least 0. Zero is allowed.
		get => GetValue(BeamSpeedProperty);
		set => SetValue(BeamSpeedProperty, value);
	}

	/// <summary>
	/// Gets or sets the thickness, in device-independent units, of the beam's visible stroke path.
	/// </summary>
	/// <value>The beam thickness, in device-independent units.  The default is 1.</value>
	/// <remarks>
	/// <see cref="BorderThickness"/> remains the host border's layout thickness.
	/// </remarks>
	public double BeamThickness
	{
		// The value must be finite and at least 0. A change rebuilds the perimeter geometry.
		get => GetValue(BeamThicknessProperty);
		set => SetValue(BeamThicknessProperty, value);
	}

	/// <summary>
	/// Gets or sets the brush used to draw the border around a <see cref="BorderBeam"/>.
	/// </summary>
	/// <value>The brush used.  The default is <see langword="null"/>.</value>
	public IBrush? BorderBrush
	{
		get => GetValue(BorderBrushProperty);
		set => SetValue(BorderBrushProperty, value);
	}

	/// <summary>
	/// Gets or sets the thickness of a border.
	/// </summary>
	/// <value>The thickness of the border.  The default is <see cref="Thickness.Empty"/>.</value>
	public Thickness BorderThickness
	{
		get => GetValue(BorderThicknessProperty);
		set => SetValue(BorderThicknessProperty, value);
	}

	/// <summary>
	/// Gets or sets the current box shadows of the <see cref="BorderBeam"/> surface.
	/// </summary>
	/// <value>The box shadow setting.</value>
	public BoxShadows BoxShadow
	{
		get => GetValue(BoxShadowProperty);
		set => SetValue(BoxShadowProperty, value);
	}

	/// <summary>
	/// Gets or sets the content controlled by the <see cref="BorderBeam"/>.
	/// </summary>
	/// <value>The control that is the content of this <see cref="BorderBeam"/>.  The default is <see langword="null"/>.</value>
	[global::Avalonia.Metadata.Content]
	public Control? Child
	{
		// Setting this moves the control into this control's logical tree and into the surface's
		// hosted child.
		get => GetValue(ChildProperty);
		set => SetValue(ChildProperty, value);
	}

	/// <summary>
	/// Gets or sets the corner radius of a border.
	/// </summary>
	/// <value>The corner radius <see cref="CornerRadius"/>.  The default is <see cref="CornerRadius.Default"/>.</value>
	public CornerRadius CornerRadius
	{
		get => GetValue(CornerRadiusProperty);
		set => SetValue(CornerRadiusProperty, value);
	}

	/// <summary>
	/// Gets or sets the gradient stops that style each animated beam.
	/// </summary>
	/// <value>The gradient stops.  The default is <see langword="null"/>.</value>
	public GradientStops? GradientStops
	{
		// When this is set to a new value, the presenter drops its cached drawing resources.
		get => GetValue(GradientStopsProperty);
		set => SetValue(GradientStopsProperty, value);
	}

	/// <summary>
	/// Gets or sets the optional inner glow intensity.
	/// </summary>
	/// <value>The inner glow intensity clamped to <c>0..1</c>.  The default is <c>0.35</c>.</value>
	public double InnerGlowIntensity
	{
		// Non-finite values are rejected. Finite values are clamped, so for example 1.5 becomes 1
		// and -0.2 becomes 0.
		get => GetValue(InnerGlowIntensityProperty);
		set => SetValue(InnerGlowIntensityProperty, value);
	}

	/// <summary>
	/// Gets or sets the optional inner glow width, in device-independent units.
	/// </summary>
	/// <value>The inner glow width.  The default is <c>15</c>.</value>
	public double InnerGlowRadius
	{
		// The value must be finite and at least 0.
		get => GetValue(InnerGlowRadiusProperty);
		set => SetValue(InnerGlowRadiusProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the beam animation is currently active.
	/// </summary>
	/// <value><see langword="true"/> to run the animation; otherwise, <see langword="false"/>.  The default is <see langword="true"/>.</value>
	public bool IsActive
	{
		// A change only asks the presenter to update activation. The timing of that comes from
		// ActivationDuration.
		get => GetValue(IsActiveProperty);
		set => SetValue(IsActiveProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the border beam animation should be displayed.
	/// </summary>
	/// <value><see langword="true"/> to allow the beam animation to be displayed for transitions and other effects; otherwise, <see langword="false"/>.  The default is <see langword="true"/>.</value>
	public bool IsAnimationEnabled
	{
		// This shares the theme's property, so it can follow the theme's animation setting.
		get => GetValue(IsAnimationEnabledProperty);
		set => SetValue(IsAnimationEnabledProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether beams are distributed evenly or use the slinging cadence behavior.
	/// </summary>
	/// <value>The beam animation mode.  The default is <see cref="BorderBeamMode.Sling"/>.</value>
	public BorderBeamMode Mode
	{
		get => GetValue(ModeProperty);
		set => SetValue(ModeProperty, value);
	}

	/// <summary>
	/// Gets or sets the distance between the border and the <see cref="Child"/> control.
	/// </summary>
	/// <value>The thickness that describes the distance between the <see cref="Child"/> and the border.  The default is <see cref="Thickness.Empty"/>.</value>
	public Thickness Padding
	{
		get => GetValue(PaddingProperty);
		set => SetValue(PaddingProperty, value);
	}

	/// <summary>
	/// Gets or sets the steady-state time for transmitting into and arriving at a corner in <see cref="BorderBeamMode.Sling"/> mode.
	/// </summary>
	/// <value>The sling circuit duration.  The default is two seconds.</value>
	public TimeSpan SlingCircuitDuration
	{
		// The value must be strictly positive. Zero or a negative duration is rejected.
		get => GetValue(SlingCircuitDurationProperty);
		set => SetValue(SlingCircuitDurationProperty, value);
	}
}
