/*
 * Composes an animated-border control from two children laid over the same rectangle: a surface
 * that draws the background, border and shadow and hosts the content, and a presenter added after
 * it, so drawn on top, that draws the beams. Property changes are routed in the static
 * constructor. Appearance values are copied wholesale onto the surface. Beam settings refresh the
 * presenter's state. Thickness and corner radius also discard the presenter's perimeter geometry.
 * Only the surface's desired size sets the control's size, and the constructor must build both
 * children before it pushes the initial values to them.
 */
using System;
using QuaneniaSoftware.Properties.Fundamentals;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Renders an animated beam around the host surface's border.
/// </summary>
public partial class BorderBeam : Control
{
	/// <summary>
	/// Identifies the <see cref="ActivationDuration"/> property.
	/// </summary>
	public static readonly StyledProperty<TimeSpan> ActivationDurationProperty = AvaloniaProperty.Register<
		BorderBeam,
		TimeSpan
	>(
		nameof(ActivationDuration),
		TimeSpan.FromMilliseconds(250),
		coerce: static (_, value) => value < TimeSpan.Zero ? TimeSpan.Zero : value
	);

	/// <summary>
	/// Identifies the <see cref="Background"/> property.
	/// </summary>
	public static readonly StyledProperty<IBrush?> BackgroundProperty = Border.BackgroundProperty.AddOwner<BorderBeam>();

	/// <summary>
	/// Identifies the <see cref="BackgroundSizing"/> property.
	/// </summary>
	public static readonly StyledProperty<BackgroundSizing> BackgroundSizingProperty = Border.BackgroundSizingProperty.AddOwner<BorderBeam>();

	/// <summary>
	/// Identifies the <see cref="BeamLength"/> property.
	/// </summary>
	public static readonly StyledProperty<double> BeamLengthProperty = AvaloniaProperty.Register<BorderBeam, double>(
		nameof(BeamLength),
		180,
		validate: static value => double.IsFinite(value) && value >= 0
	);

	/// <summary>
	/// Identifies the <see cref="BeamSpeed"/> property.
	/// </summary>
	public static readonly StyledProperty<double> BeamSpeedProperty = AvaloniaProperty.Register<BorderBeam, double>(
		nameof(BeamSpeed),
		275,
		validate: static value => double.IsFinite(value) && value >= 0
	);

	/// <summary>
	/// Identifies the <see cref="BeamThickness"/> property.
	/// </summary>
	public static readonly StyledProperty<double> BeamThicknessProperty = AvaloniaProperty.Register<BorderBeam, double>(
		nameof(BeamThickness),
		1,
		validate: static value => double.IsFinite(value) && value >= 0
	);

	/// <summary>
	/// Identifies the <see cref="BorderBrush"/> property.
	/// </summary>
	public static readonly StyledProperty<IBrush?> BorderBrushProperty = Border.BorderBrushProperty.AddOwner<BorderBeam>();

	/// <summary>
	/// Identifies the <see cref="BorderThickness"/> property.
	/// </summary>
	public static readonly StyledProperty<Thickness> BorderThicknessProperty = Border.BorderThicknessProperty.AddOwner<BorderBeam>();

	/// <summary>
	/// Identifies the <see cref="BoxShadow"/> property.
	/// </summary>
	public static readonly StyledProperty<BoxShadows> BoxShadowProperty = Border.BoxShadowProperty.AddOwner<BorderBeam>();

	/// <summary>
	/// Identifies the <see cref="Child"/> property.
	/// </summary>
	public static readonly StyledProperty<Control?> ChildProperty = AvaloniaProperty.Register<BorderBeam, Control?>(nameof(Child));

	/// <summary>
	/// Identifies the <see cref="CornerRadius"/> property.
	/// </summary>
	public static readonly StyledProperty<CornerRadius> CornerRadiusProperty = Border.CornerRadiusProperty.AddOwner<BorderBeam>();

	/// <summary>
	/// Identifies the <see cref="GradientStops"/> property.
	/// </summary>
	public static readonly StyledProperty<GradientStops?> GradientStopsProperty = AvaloniaProperty.Register<
		BorderBeam,
		GradientStops?
	>("GradientStops");

	/// <summary>
	/// Identifies the <see cref="InnerGlowIntensity"/> property.
	/// </summary>
	public static readonly StyledProperty<double> InnerGlowIntensityProperty = AvaloniaProperty.Register<BorderBeam, double>(
		nameof(InnerGlowIntensity),
		0.35,
		validate: double.IsFinite,
		coerce: static (_, value) => Math.Clamp(value, 0, 1)
	);

	/// <summary>
	/// Identifies the <see cref="InnerGlowRadius"/> property.
	/// </summary>
	public static readonly StyledProperty<double> InnerGlowRadiusProperty = AvaloniaProperty.Register<BorderBeam, double>(
		nameof(InnerGlowRadius),
		15,
		validate: static value => double.IsFinite(value) && value >= 0
	);

	/// <summary>
	/// Identifies the <see cref="IsActive"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsActiveProperty = AvaloniaProperty.Register<BorderBeam, bool>(nameof(IsActive), true);

	/// <summary>
	/// Identifies the <see cref="IsAnimationEnabled"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsAnimationEnabledProperty = ThemeProperties.IsAnimationEnabledProperty.AddOwner<BorderBeam>();

	/// <summary>
	/// Identifies the <see cref="Mode"/> property.
	/// </summary>
	public static readonly StyledProperty<BorderBeamMode> ModeProperty = AvaloniaProperty.Register<BorderBeam, BorderBeamMode>(
		nameof(Mode),
		BorderBeamMode.Sling
	);

	/// <summary>
	/// Identifies the <see cref="Padding"/> property.
	/// </summary>
	public static readonly StyledProperty<Thickness> PaddingProperty = Decorator.PaddingProperty.AddOwner<BorderBeam>();

	/// <summary>
	/// Identifies the <see cref="SlingCircuitDuration"/> property.
	/// </summary>
	public static readonly StyledProperty<TimeSpan> SlingCircuitDurationProperty = AvaloniaProperty.Register<BorderBeam, TimeSpan>(
		nameof(SlingCircuitDuration),
		TimeSpan.FromSeconds(2),
		validate: static value => value > TimeSpan.Zero
	);

	/// <summary>
	/// Initializes static members of the <see cref="BorderBeam"/> class.
	/// </summary>
	static BorderBeam()
	{
		// The control's own desired size comes from the surface, so changes to these three
		// properties must re-run this control's measure pass.
		AffectsMeasure<BorderBeam>(BorderThicknessProperty, ChildProperty, PaddingProperty);

		// Each surface handler recopies every surface value, not just the changed one. A new
		// surface property needs both a line in UpdateSurfaceProperties and a handler here.
		BackgroundProperty.Changed.AddClassHandler<BorderBeam>(static (owner, _) => owner.UpdateSurfaceProperties());
		BackgroundSizingProperty.Changed.AddClassHandler<BorderBeam>(static (owner, _) => owner.UpdateSurfaceProperties());
		BeamLengthProperty.Changed.AddClassHandler<BorderBeam>(static (owner, _) => owner.UpdatePresenterState());
		BeamSpeedProperty.Changed.AddClassHandler<BorderBeam>(static (owner, _) => owner.UpdatePresenterState());
		// Beam thickness goes through the perimeter path, the same as corner radius, so cached
		// perimeter geometry is dropped before the state update.
		BeamThicknessProperty.Changed.AddClassHandler<BorderBeam>(static (owner, _) => owner.UpdatePerimeterInvalidation());
		BorderBrushProperty.Changed.AddClassHandler<BorderBeam>(static (owner, _) => owner.UpdateSurfaceProperties());
		BorderThicknessProperty.Changed.AddClassHandler<BorderBeam>(static (owner, _) => owner.UpdateSurfaceProperties());
		BoxShadowProperty.Changed.AddClassHandler<BorderBeam>(static (owner, _) => owner.UpdateSurfaceProperties());
		ChildProperty.Changed.AddClassHandler<BorderBeam>(static (owner, e) => owner.OnChildChanged(e));
		// ClipToBounds and UseLayoutRounding belong to the base control, but they are mirrored
		// onto the surface like the border-specific properties.
		ClipToBoundsProperty.Changed.AddClassHandler<BorderBeam>(static (owner, _) => owner.UpdateSurfaceProperties());
		CornerRadiusProperty.Changed.AddClassHandler<BorderBeam>(static (owner, _) => owner.OnCornerRadiusChanged());
		// Gradient stops only invalidate the presenter's drawing resources. No state update is
		// triggered.
		GradientStopsProperty.Changed.AddClassHandler<BorderBeam>(static (owner, _) => owner.OnGradientStopsChanged());
		InnerGlowIntensityProperty.Changed.AddClassHandler<BorderBeam>(static (owner, _) => owner.UpdatePresenterState());
		InnerGlowRadiusProperty.Changed.AddClassHandler<BorderBeam>(static (owner, _) => owner.UpdatePresenterState());
		IsActiveProperty.Changed.AddClassHandler<BorderBeam>(static (owner, _) => owner.OnIsActiveChanged());
		IsAnimationEnabledProperty.Changed.AddClassHandler<BorderBeam>(static (owner, _) => owner.OnIsAnimationEnabledChanged());
		ModeProperty.Changed.AddClassHandler<BorderBeam>(static (owner, _) => owner.UpdatePresenterState());
		PaddingProperty.Changed.AddClassHandler<BorderBeam>(static (owner, _) => owner.UpdateSurfaceProperties());
		UseLayoutRoundingProperty.Changed.AddClassHandler<BorderBeam>(static (owner, _) => owner.UpdateSurfaceProperties());
	}
	/// <summary>
	/// The presenter and surface are created once per instance and are the only two visual
	/// children.
	/// </summary>
	private readonly BorderBeamPresenter presenter;
	private readonly BorderBeamSurface surface;

	/// <summary>
	/// Initializes a new instance of the <see cref="BorderBeam"/> class.
	/// </summary>
	public BorderBeam()
	{
		AssemblyInfo.Instance.ValidateLicense(this);

		surface = new();
		// The presenter receives this control as its owner.
		presenter = new(this);

		// The children are attached first. Then the current values are pushed by hand, because the
		// class handlers only run on later changes, and otherwise default or preset values would
		// never reach the surface or presenter.
		InitializeVisualChildren();
		UpdateSurfaceProperties();
		OnIsAnimationEnabledChanged();
	}

	/// <inheritdoc/>
	protected override Size ArrangeOverride(Size finalSize)
	{
		// Both children get the full final rectangle, so the beam overlay lines up exactly with
		// the surface's border.
		var bounds = new Rect(finalSize);
		surface.Arrange(bounds);
		presenter.Arrange(bounds);
		return finalSize;
	}

	/// <inheritdoc/>
	protected override Size MeasureOverride(Size availableSize)
	{
		// The presenter is measured so it has a valid layout, but its desired size is ignored. The
		// surface alone decides the result.
		surface.Measure(availableSize);
		presenter.Measure(availableSize);
		return surface.DesiredSize;
	}

	private void InitializeVisualChildren()
	{
		// Adding the presenter after the surface puts it above the surface in the visual order.
		VisualChildren.Add(surface);
		VisualChildren.Add(presenter);
	}

	/// <summary>
	/// Detaches the old content before attaching the new. For example, when A is replaced by B, A
	/// is unhosted, removed from the logical children and unparented, and only then is B parented,
	/// added and hosted. The content is a logical child of this control, while the surface hosts it
	/// for display.
	/// </summary>
	private void OnChildChanged(AvaloniaPropertyChangedEventArgs e)
	{
		(Control? oldContent, Control? newContent) = e.GetOldAndNewValue<Control?>();

		// Clearing HostedChild first means the surface releases the old control before its parent
		// is reset.
		if (oldContent is not null)
		{
			surface.HostedChild = null;
			_ = LogicalChildren.Remove(oldContent);
			oldContent.SetParent(null);
		}

		if (newContent is not null)
		{
			// The parent is set before the control joins the logical children and before the
			// surface hosts it.
			newContent.SetParent(this);
			LogicalChildren.Add(newContent);
			surface.HostedChild = newContent;
		}
	}

	/// <summary>
	/// Corner radius shapes both the drawn border and the path the beams travel, so both the
	/// surface and the presenter geometry are refreshed.
	/// </summary>
	private void OnCornerRadiusChanged()
	{
		UpdateSurfaceProperties();
		UpdatePerimeterInvalidation();
	}

	private void OnGradientStopsChanged()
	{
		presenter.InvalidateDrawingResources();
	}

	/// <summary>
	/// The presenter handles the activation change itself, for example animating over
	/// ActivationDuration.
	/// </summary>
	private void OnIsActiveChanged()
	{
		presenter.UpdateActivation();
	}

	private void OnIsAnimationEnabledChanged()
	{
		// Mirrors the property onto the presenter. The constructor calls this once so the initial
		// value also reaches it.
		presenter.IsAnimationEnabled = IsAnimationEnabled;
	}

	/// <summary>
	/// The geometry is invalidated before UpdateState so the state update works from a rebuilt
	/// perimeter rather than the stale one.
	/// </summary>
	private void UpdatePerimeterInvalidation()
	{
		presenter.InvalidatePerimeterGeometry();
		presenter.UpdateState();
	}

	private void UpdatePresenterState()
	{
		presenter.UpdateState();
	}

	/// <summary>
	/// Copies all nine surface values each time it is called, whichever property changed.
	/// </summary>
	private void UpdateSurfaceProperties()
	{
		surface.Background = Background;
		surface.BackgroundSizing = BackgroundSizing;
		surface.BoxShadow = BoxShadow;
		surface.BorderBrush = BorderBrush;
		surface.BorderThickness = BorderThickness;
		surface.ClipToBounds = ClipToBounds;
		surface.CornerRadius = CornerRadius;
		surface.Padding = Padding;
		surface.UseLayoutRounding = UseLayoutRounding;
	}
}
