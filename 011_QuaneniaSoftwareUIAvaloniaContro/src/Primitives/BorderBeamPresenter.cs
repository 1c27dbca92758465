/*
 * Draws an animated glow around a rounded-rectangle border in three modes: a beam moving at
 * constant speed, a sling beam paced by angle on a fixed reference shape, and pulsing fields
 * spread around the edge. An activation intensity from 0 to 1 fades the whole effect; it follows
 * the owner's active flag and the high-contrast setting, and it is animated over frames when
 * animation is enabled. A continuous-rendering subscription calls UpdateAnimationPhase each frame
 * to advance that fade and the mode's clock or phase. OnDraw then paints from that state, the
 * cached perimeter geometry and per-slot brush caches. Lifecycle, visibility and size overrides
 * decide whether the subscription runs.
 */
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Animation;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Rendering;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// Renders a <see cref="BorderBeam"/> as retained canvas drawing.
/// </summary>
internal sealed class BorderBeamPresenter : CanvasControl
{
	#region pulse
	/// <summary>
	/// Frame interval requested in Pulse mode; 1/30 s limits pulse updates to about 30 per second,
	/// while the other modes pass TimeSpan.Zero.
	/// </summary>
	private static readonly TimeSpan pulseContinuousRenderingInterval = TimeSpan.FromSeconds(1d / 30d);

	/// <summary>
	/// Nine templates for pulse fields. Read through the PulseFieldSlot constructor, the values are
	/// phase within a slot, length, depth, wave variant, envelope variant, color phase, drift scale
	/// and opacity. GetPulseFieldSlot picks a template by index modulo nine, so with more than nine
	/// fields the templates repeat.
	/// </summary>
	private static readonly PulseFieldSlot[] pulseFieldSlots =
	[
		new PulseFieldSlot(0.07d, 35d, 20d, 0, 0, 0d, 0.82d, 0.92d),
		new PulseFieldSlot(0.205d, 30d, 18d, 1, 0, 0.14d, 1d, 0.78d),
		new PulseFieldSlot(0.355d, 37d, 16d, 2, 1, 0.78d, 0.74d, 0.94d),
		new PulseFieldSlot(0.425d, 13d, 21d, 0, 1, 0.88d, 0.68d, 0.72d),
		new PulseFieldSlot(0.425d, 26d, 24d, 1, 1, 0.68d, 0.92d, 0.86d),
		new PulseFieldSlot(0.555d, 90d, 19d, 1, 3, 0.48d, 0.72d, 0.82d),
		new PulseFieldSlot(0.655d, 43d, 16d, 2, 3, 0.34d, 1d, 0.76d),
		new PulseFieldSlot(0.855d, 20d, 35d, 2, 2, 0.2d, 0.78d, 0.88d),
		new PulseFieldSlot(0.855d, 10d, 18d, 0, 2, 0.08d, 0.62d, 0.68d),
	];

	#endregion

	#region sling

	/// <summary>
	/// Fixed 500 by 112 shape with 18-unit corners. Sling timing and the sling glow tails are
	/// measured on it, so the sling's angular motion does not depend on the control's real size. A
	/// beam thickness of 0 is passed.
	/// </summary>
	private static readonly BorderBeamPerimeterGeometry referencePerimeterGeometry = BorderBeamPerimeterGeometry.Create(new Rect(0d, 0d, 500d, 112d), new CornerRadius(18d), 0d);
	/// <summary>
	/// Sling head length for the inner glow tails: 180 units expressed as a fraction of the
	/// reference perimeter.
	/// </summary>
	private static readonly double referenceSlingHeadLength = 180d / referencePerimeterGeometry.PerimeterLength;

	#endregion

	/// <summary>
	/// Single transparent stop, used when neither the owner nor a theme resource supplies gradient
	/// stops; GetColorAt then returns this color for every phase.
	/// </summary>
	private static readonly ParsedGradientStop[] fallbackGradientStops = [new ParsedGradientStop(Colors.Transparent, 0d)];

	#region fields

	/// <summary>
	/// Current fade level of the whole effect: 0 draws nothing and 1 is fully on.
	/// SetActivationTarget only targets 0 or 1, and ApplyAnimationDelta moves between them.
	/// </summary>
	private double activationIntensity;
	/// <summary>
	/// Start and end values of the running activation transition; SetActivationIntensity sets both
	/// to the settled value.
	/// </summary>
	private double animatedActivationFrom;
	private double animatedActivationTo;
	private TimeSpan activationTransitionDuration;
	private TimeSpan activationTransitionElapsed;
	/// <summary>
	/// Head position as a fraction of the actual perimeter length, kept in [0, 1) by
	/// NormalizedPhase.
	/// </summary>
	private double beamPhase;
	private TimeSpan continuousRenderingMinimumFrameInterval;
	private IDisposable? continuousRenderingSubscription;
	private ParsedGradientStop[]? parsedGradientStops;
	private GradientStops? cachedGradientStops;
	/// <summary>
	/// Set once any activation value has been applied. Until then, attaching, becoming visible or
	/// resizing starts an animated fade-in instead of only refreshing the frame subscription.
	/// </summary>
	private bool isActivationInitialized;
	private bool isActivationTransitionAnimationActive;
	private bool isAttachedToVisualTree;
	private bool isBeamPhaseInitialized;
	private bool isHighContrastPreferred;
	/// <summary>
	/// Timestamp of the last frame; null means the next frame sets a baseline and uses a zero
	/// delta.
	/// </summary>
	private TimeSpan? previousAnimationTimestamp;
	private BorderBeamMode borderBeamMode;
	/// <summary>
	/// Cached geometry plus the bounds, thickness and corner radius it was built from; the
	/// PerimeterGeometry getter rebuilds it when any of these differs or hasPerimeterGeometry is
	/// false.
	/// </summary>
	private BorderBeamPerimeterGeometry? borderBeamPerimeterGeometry;
	private double borderBeamPerimeterGeometryBeamThickness;
	private Rect perimeterGeometryBounds;
	private CornerRadius perimeterGeometryCornerRadius;
	private bool hasPerimeterGeometry;
	/// <summary>
	/// Full-perimeter stroke geometry for the pulse heads, cached together with the bounds and
	/// corner radius it was built for.
	/// </summary>
	private StreamGeometry? pulsePerimeterGeometry;
	private Rect pulsePerimeterGeometryBounds;
	private CornerRadius pulsePerimeterGeometryCornerRadius;
	/// <summary>
	/// Pulse animation clock in seconds, wrapped so it stays below 3600.
	/// </summary>
	private double pulseTimeSeconds;
	/// <summary>
	/// Sling position as an angular fraction around the reference shape's center, with 0 straight
	/// up. It advances linearly with time, and MapSlingPhase turns it into beamPhase.
	/// </summary>
	private double slingPhase;
	private readonly BorderBeam owner;
	private PlatformThemeSettings? platformThemeSettings;
	/// <summary>
	/// Starts true so a newly built presenter is not treated as hidden before it is attached.
	/// </summary>
	private bool isEffectivelyVisible = true;

	#endregion

	#region caches
	/// <summary>
	/// Per-color-bucket caches, with 192 buckets dividing the color phase range.
	/// brushCoreQuantization stores, in 1/256 steps, the inset ratio last written into each
	/// bucket's brush. A stored 0 matches a freshly created brush, whose offsets are already those
	/// for zero inset.
	/// </summary>
	private readonly int[] brushCoreQuantization = new int[192];
	private readonly RadialGradientBrush?[] cachedBrushCore = new RadialGradientBrush?[192];
	/// <summary>
	/// Indexed by pulse field, so 16 slots cover the largest count GetPulseFieldCount allows.
	/// cachedHeadCoreQuantization holds the color bucket last written, or -1 for a new brush.
	/// </summary>
	private readonly int[] cachedHeadCoreQuantization = new int[16];
	private readonly RadialGradientBrush?[] cachedHeadCoreBrush = new RadialGradientBrush?[16];
	private readonly Pen?[] cachedHeadPen = new Pen?[16];
	/// <summary>
	/// Holds the inner glow tail brushes, which GetInnerGlowTailBrush creates with
	/// CreatePulseHeadBrush. The index is tail times three plus layer, so 54 slots fit the 18 tails
	/// GetInnerGlowTailCount allows.
	/// </summary>
	private readonly RadialGradientBrush?[] cachedPulseHeadBrush = new RadialGradientBrush?[54];
	#endregion

	/// <summary>
	/// Subscribes to the owner's theme variant changes so cached brushes get rebuilt. It also
	/// copies the mode so UpdateBorderBeamMode can detect later changes. Hit testing is off, so the
	/// overlay takes no pointer input.
	/// </summary>
	public BorderBeamPresenter(BorderBeam owner)
	{
		this.owner = owner ?? throw new ArgumentNullException(nameof(owner));
		InitializeThemeHandling();
		borderBeamMode = owner.Mode;
		IsHitTestVisible = false;
	}

	/// <summary>
	/// Gets the current effective beam intensity.
	/// </summary>
	public double ActivationIntensity => activationIntensity;

	/// <summary>
	/// Gets the current normalized perimeter phase.
	/// </summary>
	public double BeamPhase => beamPhase;

	/// <summary>
	/// Gets the minimum continuous rendering frame interval requested by the current visual state.
	/// </summary>
	public TimeSpan ContinuousRenderingMinimumFrameInterval => continuousRenderingMinimumFrameInterval;

	/// <summary>
	/// Releases any cached drawing resources and schedules a render refresh.
	/// </summary>
	public void InvalidateDrawingResources()
	{
		// Dropping the stop cache makes GetParsedGradientStops reread and resort the stops, and
		// clearing the brush arrays makes each brush be recreated lazily with the new colors.
		// Because the stop cache compares collections by reference, edits inside the same
		// GradientStops collection are only seen after this call.
		cachedGradientStops = null;
		parsedGradientStops = null;
		Array.Clear(brushCoreQuantization, 0, brushCoreQuantization.Length);
		Array.Clear(cachedBrushCore, 0, cachedBrushCore.Length);
		Array.Clear(cachedHeadCoreQuantization, 0, cachedHeadCoreQuantization.Length);
		Array.Clear(cachedHeadCoreBrush, 0, cachedHeadCoreBrush.Length);
		Array.Clear(cachedHeadPen, 0, cachedHeadPen.Length);
		Array.Clear(cachedPulseHeadBrush, 0, cachedPulseHeadBrush.Length);
		InvalidateRender();
	}

	/// <summary>
	/// Releases the cached perimeter geometry so it rebuilds on the next render.
	/// </summary>
	public void InvalidatePerimeterGeometry()
	{
		// Only the flag is reset; the getter rebuilds from the current bounds, thickness and
		// corner radius on its next access.
		hasPerimeterGeometry = false;
		pulsePerimeterGeometry = null;
		InvalidateRender();
	}

	/// <summary>
	/// Gets a value indicating whether an activation transition animation is running.
	/// </summary>
	public bool IsActivationTransitionActive => isActivationTransitionAnimationActive;

	/// <summary>
	/// Gets a value indicating whether the presenter has an active continuous-rendering subscription.
	/// </summary>
	public bool IsContinuousRenderingRequested => continuousRenderingSubscription is not null;

	/// <summary>
	/// Gets a value indicating whether platform high-contrast settings are active.
	/// </summary>
	public bool IsHighContrastPreferred => isHighContrastPreferred;

	/// <inheritdoc />
	protected override void OnDraw(CanvasDrawContext context)
	{
		base.OnDraw(context);

		// Nothing is drawn when the effect is faded out or the perimeter is empty. Pulse draws its
		// own layers, and the other modes need a positive beam length. Inner glows are drawn
		// first, under the beam, and carry activation in their own opacity; the beam stroke gets
		// activation from the pushed opacity.
		if (activationIntensity <= 0d)
			return;

		var perimeterGeometry = PerimeterGeometry;
		if (perimeterGeometry.IsEmpty)
			return;

		if (Owner.Mode == BorderBeamMode.Pulse)
		{
			// With animation off, the pulses are frozen at time 0 instead of following the running
			// clock.
			var currentPulseTimeSeconds = IsAnimationEnabled ? pulseTimeSeconds : 0d;
			DrawPulsedBorderBeam(context, perimeterGeometry, currentPulseTimeSeconds);
			return;
		}

		if (Owner.BeamLength <= 0d)
			return;

		// When animation is off this returns the static starting phase, so the beam still shows in
		// a fixed place.
		var currentBeamPhase = GetCanvasBeamPhase(perimeterGeometry);
		DrawInnerGlows(context, perimeterGeometry, currentBeamPhase);
		using var beamOpacityState = context.PushOpacity(activationIntensity);
		DrawBeam(context, perimeterGeometry, currentBeamPhase);
	}

	/// <inheritdoc />
	protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
	{
		base.OnAttachedToVisualTree(e);

		// Attachment and visibility are recorded first because CanDriveAnimationTick reads both.
		// Reading the high-contrast setting can already call SetActivationTarget if the value
		// changed.
		isAttachedToVisualTree = true;
		isEffectivelyVisible = IsEffectivelyVisible;
		platformThemeSettings = PlatformThemeSettings.GetFor(this);
		if (platformThemeSettings is not null)
			platformThemeSettings.ColorValuesChanged += OnPlatformColorValuesChanged;

		UpdateIsHighContrastPreferred(platformThemeSettings?.IsHighContrast ?? false);

		// The first activation after attaching fades in. Later attachments only resume or stop the
		// frame subscription to match the intensity that was kept.
		if (!isActivationInitialized && CanDriveAnimationTick())
			SetActivationTarget(animate: true);
		else
			UpdateContinuousRenderingState();
	}

	/// <inheritdoc />
	protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
	{
		base.OnDetachedFromVisualTree(e);

		// Unhooks the platform color event so a detached presenter no longer reacts to it.
		if (platformThemeSettings is not null)
		{
			platformThemeSettings.ColorValuesChanged -= OnPlatformColorValuesChanged;
			platformThemeSettings = null;
		}

		isAttachedToVisualTree = false;
		// When the beam is not wanted, intensity snaps to 0, which also ends the subscription
		// because CanDriveAnimationTick is now false. When it is wanted, intensity is kept so
		// reattaching shows it at once, and only the frames stop.
		if (!GetRequestedActive())
		{
			SetActivationIntensity(0d);
			return;
		}

		StopContinuousRendering();
	}

	/// <inheritdoc />
	protected override void OnEffectiveVisibilityChanged()
	{
		base.OnEffectiveVisibilityChanged();

		// Hidden and inactive snaps to 0 with no fade, because no frames would drive one.
		isEffectivelyVisible = IsEffectivelyVisible;
		if (!isEffectivelyVisible && !GetRequestedActive())
		{
			SetActivationIntensity(0d);
			return;
		}

		if (!isActivationInitialized && CanDriveAnimationTick())
			SetActivationTarget(animate: true);
		else
			UpdateContinuousRenderingState();
	}

	/// <inheritdoc />
	protected override void OnIsAnimationEnabledChanged()
	{
		base.OnIsAnimationEnabledChanged();
		// Turning animation on or off snaps intensity to its target and drops any transition in
		// progress.
		SetActivationTarget(animate: false);
	}

	/// <inheritdoc />
	protected override void OnSizeChanged(SizeChangedEventArgs e)
	{
		base.OnSizeChanged(e);

		// A control with no area that is not requested active is switched off directly. Otherwise
		// a first-time fade starts, or the subscription is re-evaluated for the new size.
		if (!CanDriveAnimationTick() && !GetRequestedActive())
		{
			SetActivationIntensity(0d);
			return;
		}

		if (!isActivationInitialized && CanDriveAnimationTick())
			SetActivationTarget(animate: true);
		else
			UpdateContinuousRenderingState();
	}

	/// <summary>
	/// Gets the current perimeter geometry for the rendered border bounds.
	/// </summary>
	public BorderBeamPerimeterGeometry PerimeterGeometry
	{
		get
		{
			// Coordinates are local, with the origin at 0,0. The .Value read always has a value,
			// because the rebuild branch runs whenever hasPerimeterGeometry is false.
			var boundaryBounds = new Rect(Bounds.Size);
			var currentBeamThickness = Owner.BeamThickness;
			var cornerRadius = Owner.CornerRadius;
			if ((!hasPerimeterGeometry) ||
				(perimeterGeometryBounds != boundaryBounds) ||
				(borderBeamPerimeterGeometryBeamThickness != currentBeamThickness) ||
				(perimeterGeometryCornerRadius != cornerRadius))
			{
				borderBeamPerimeterGeometry = BorderBeamPerimeterGeometry.Create(boundaryBounds, cornerRadius, currentBeamThickness);
				perimeterGeometryBounds = boundaryBounds;
				borderBeamPerimeterGeometryBeamThickness = currentBeamThickness;
				perimeterGeometryCornerRadius = cornerRadius;
				hasPerimeterGeometry = true;
			}

			return borderBeamPerimeterGeometry.Value;
		}
	}

	/// <summary>
	/// Gets the current pulse-only animation time in seconds.
	/// </summary>
	public double PulseTimeSeconds => pulseTimeSeconds;

	/// <summary>
	/// Updates the presenter from the current active and animation settings.
	/// </summary>
	public void UpdateActivation()
	{
		// Animated, so the fade runs when frames can be driven; SetActivationTarget snaps instead
		// when animation is off or when a control that cannot be driven is switched off.
		SetActivationTarget(animate: true);
	}

	/// <summary>
	/// Advances every animation enabled for the current mode to <paramref name="timestamp"/>.
	/// </summary>
	/// <remarks>
	/// The first timestamp establishes a baseline so an inactive host does not accumulate
	/// its idle age when its visual tree is attached. Later positive deltas are applied to the
	/// activation transition and then to pulse age, sling phase, or uniform-mode phase.
	/// Pulse age wraps every hour.
	/// </remarks>
	/// <param name="timestamp">The current host animation timestamp.</param>
	public void UpdateAnimationPhase(TimeSpan timestamp)
	{
		// The delta is zero on the first frame after a baseline reset, so time spent unsubscribed
		// is not added. Non-positive deltas leave the transition and the pulse clock unchanged.
		var previousRenderTimestamp = previousAnimationTimestamp;
		previousAnimationTimestamp = timestamp;

		var deltaTicks = previousRenderTimestamp is { } previousTimestamp
			? timestamp - previousTimestamp
			: TimeSpan.Zero;
		if (deltaTicks > TimeSpan.Zero)
			ApplyAnimationDelta(deltaTicks);

		if (borderBeamMode == BorderBeamMode.Pulse)
		{
			// Pulse mode only advances its clock. Modulo 3600 keeps the value small: 3599.99 plus
			// 0.02 gives 0.01.
			if (deltaTicks > TimeSpan.Zero)
				pulseTimeSeconds = (pulseTimeSeconds + deltaTicks.TotalSeconds) % 3600d;
			return;
		}

		// Phase modes need a non-empty perimeter and pick a starting phase lazily before
		// advancing.
		var currentPerimeterGeometry = PerimeterGeometry;
		if (currentPerimeterGeometry.IsEmpty)
			return;

		EnsureBeamPhase(currentPerimeterGeometry);
		switch (borderBeamMode)
		{
			case BorderBeamMode.Sling:
				// Sling phase moves one full turn per SlingCircuitDuration. A 4 s circuit and a
				// 0.016 s frame add 0.004 of a turn, which MapSlingPhase turns into a perimeter
				// position on the reference shape.
				slingPhase = NormalizedPhase(slingPhase + (deltaTicks.TotalSeconds / Owner.SlingCircuitDuration.TotalSeconds));
				beamPhase = MapSlingPhase(slingPhase);
				break;
			case BorderBeamMode.Uniform:
				// Speed is in length units per second, converted to a perimeter fraction.
				// BeamSpeed 120, a 0.016 s frame and an 800-unit perimeter give 1.92 / 800 =
				// 0.0024.
				var travelDistance = Owner.BeamSpeed * deltaTicks.TotalSeconds;
				beamPhase = NormalizedPhase(beamPhase + (travelDistance / currentPerimeterGeometry.PerimeterLength));
				break;
		}
	}

	/// <summary>
	/// Updates the platform high-contrast preference and refreshes the activation state.
	/// </summary>
	public void UpdateIsHighContrastPreferred(bool value)
	{
		// Entering high contrast snaps to the new target without a fade; leaving it fades back in.
		if (isHighContrastPreferred == value)
			return;

		isHighContrastPreferred = value;
		SetActivationTarget(animate: !value);
	}

	/// <summary>
	/// Refreshes visual state and schedules a render pass.
	/// </summary>
	public void UpdateState()
	{
		// The mode is refreshed first because whether to subscribe, and at which frame interval,
		// depends on it.
		UpdateBorderBeamMode();
		UpdateContinuousRenderingState();
		InvalidateRender();
	}

	/// <summary>
	/// Conic brush around the bounds center, rotated so its zero angle sits at the beam tail's
	/// angular position. The stop offsets are then angles measured from that tail, in turns.
	/// </summary>
	private ConicGradientBrush CreateBrightnessBrush(BorderBeamPerimeterGeometry bordermeter, double beamPhase, double beamLength)
		=> new()
		{
			Angle = GetOuterBoundaryParameter(bordermeter, beamPhase) * 360d,
			Center = new RelativePoint(bordermeter.Bounds.Center, RelativeUnit.Absolute),
			GradientStops = CreateBrightnessGradientStops(bordermeter, beamPhase, beamLength),
		};

	private GradientStops CreateBrightnessGradientStops(BorderBeamPerimeterGeometry bordermeter, double startPhase, double length)
	{
		// Stops are laid from the tail toward the head. Progress i/(n-1) maps to 89% of the beam
		// length, and alpha rises as 0.14 + 0.86 * progress^0.65, so four stops give about 0.14,
		// 0.56, 0.80 and 1.0. The count is the number of parsed stops plus one, passed through
		// ClampToRange with 4 and 10.
		var startParameter = GetOuterBoundaryParameter(bordermeter, startPhase);
		var stopCount = (GetParsedGradientStops().Length + 1).ClampToRange(4, 10);
		var stops = new GradientStops();
		for (var i = 0; i < stopCount; i++)
		{
			var progress = (double)i / (stopCount - 1);
			var fraction = progress * 0.89d;
			var brightness = 0.14d + (0.86d * Math.Pow(progress, 0.65d));
			stops.Add(new GradientStop(WithAlphaRatio(GetColorAt(progress), brightness), GetBrightnessGradientOffset(bordermeter, startPhase, length, startParameter, fraction)));
		}

		// A final transparent stop at the full length fades the last 11% of the beam, from the
		// brightest point to the head tip.
		stops.Add(new GradientStop(WithAlphaRatio(GetColorAt(1d), 0d), GetBrightnessGradientOffset(bordermeter, startPhase, length, startParameter, 1d)));
		return stops;
	}

	/// <summary>
	/// Radial falloff from the center: the current color at 84% and 48% alpha, then the cooled
	/// color at 18% and 0. GetPulseCoreBrush later moves the first three offsets outward by the
	/// inset ratio.
	/// </summary>
	private static RadialGradientBrush CreateCoreBrush(Color currentColor, Color cooledColor)
	{
		var brush = new RadialGradientBrush
		{
			Center = new RelativePoint(.5, .5, RelativeUnit.Relative),
			GradientOrigin = new RelativePoint(.5, .5, RelativeUnit.Relative),
			RadiusX = new RelativeScalar(.5, RelativeUnit.Relative),
			RadiusY = new RelativeScalar(.5, RelativeUnit.Relative),
			GradientStops =
			[
				new GradientStop(WithAlphaRatio(currentColor, .84), offset: 0d),
				new GradientStop(WithAlphaRatio(currentColor, .48), offset: .28),
				new GradientStop(WithAlphaRatio(cooledColor, .18), offset: .62),
				new GradientStop(WithAlphaRatio(cooledColor, .0), offset: 1),
			],
		};
		return brush;
	}

	/// <summary>
	/// Five transparent placeholder stops. GetPulseHeadBrush fills stops 0 to 4 and sets the
	/// geometry, so the stop count must stay at five.
	/// </summary>
	private static RadialGradientBrush CreateClearSeedBrush()
	{
		var brush = new RadialGradientBrush();
		brush.GradientStops =
		[
			new GradientStop(Colors.Transparent, offset: 0d),
			new GradientStop(Colors.Transparent, offset: .18),
			new GradientStop(Colors.Transparent, offset: .55),
			new GradientStop(Colors.Transparent, offset: .82),
			new GradientStop(Colors.Transparent, offset: 1),
		];
		return brush;
	}

	/// <summary>
	/// Rotation in radians from Math.Atan2, about center. Callers lay out an axis-aligned ellipse
	/// around the same center, so the ellipse ends up turned to follow the perimeter tangent.
	/// </summary>
	private static Matrix CreateHeadMatrix(double angle, Point center)
		=> Matrix.CreateRotation(angle, center);

	/// <summary>
	/// Seven placeholder stops with an off-center origin; GetInnerGlowTailBrush rewrites all seven
	/// stops and resets the geometry on every use.
	/// </summary>
	private static RadialGradientBrush CreatePulseHeadBrush()
	{
		var brush = new RadialGradientBrush
		{
			Center = new RelativePoint(.5, .5, RelativeUnit.Relative),
			GradientOrigin = new RelativePoint(.46, .42, RelativeUnit.Relative),
		};
		brush.GradientStops =
		[
			new GradientStop(Colors.Transparent, offset: 0d),
			new GradientStop(Colors.Transparent, offset: .16),
			new GradientStop(Colors.Transparent, offset: .34),
			new GradientStop(Colors.Transparent, offset: .54),
			new GradientStop(Colors.Transparent, offset: .72),
			new GradientStop(Colors.Transparent, offset: .88),
			new GradientStop(Colors.Transparent, offset: 1),
		];
		return brush;
	}

	/// <summary>
	/// Turns a slot into the field for a given time. Size scales as minimumSide/150 limited to
	/// 0.8–1.1, so a 300 by 100 border gives 0.667, raised to 0.8. Drift amplitude is 0.24 of that
	/// side, limited to 20–38, times the drift scale and a sine; it becomes a perimeter-fraction
	/// offset to the phase. Length wobbles by 30%, depth by 25%, and a shared 5.1 s breathing adds
	/// 14%. Color phase advances one cycle every 16 s.
	/// </summary>
	private static PulseField CreatePulseField(PulseFieldSlot slot, Rect bounds, double perimeterLength, double time)
	{
		var minimumSide = Math.Min(bounds.Width, bounds.Height);
		var sizeScale = (minimumSide / 150d).ClampToRange(0.8d, 1.1d);
		var drift = (minimumSide * 0.24d).ClampToRange(20d, 38d) * slot.DriftScale * GetPulseWave(slot.WaveVariant, 0, time);
		var lengthWave = 1d + (0.3d * GetPulseWave(slot.WaveVariant, 1, time));
		var depthWave = 1d + (0.25d * GetPulseWave(slot.WaveVariant, 2, time));
		var breathing = 1d + (0.14d * Math.Sin((time / 5.1d * 2d * Math.PI) + 0.8d));
		return new PulseField(
			slot.Length * sizeScale * lengthWave,
			slot.ColorPhase + (time / 16d),
			slot.Depth * sizeScale * depthWave * breathing,
			slot.Opacity * GetPulseEnvelope(slot.EnvelopeVariant, time),
			slot.Phase + (drift / perimeterLength));
	}

	/// <summary>
	/// Builds a fixed per-tail layout from deterministic jitter, so the same index always gets the
	/// same tail. Each tail sits at (index + jitter) / tailCount with jitter 0.12–0.88, which keeps
	/// it inside its own slot. Length is 0.3–0.82 of a slot, times 1.35 when index % 4 is 1, and
	/// held between 18 and the larger of 18 or 1.05 slots. Depth is capped at innerGlowRadius / (1
	/// + outwardDrift), so the outward shift stays within the radius.
	/// </summary>
	private static InnerGlowTailProfile CreateInnerGlowTailProfile(int index, int tailCount, double perimeterLength, double innerGlowRadius)
	{
		var segmentLength = perimeterLength / tailCount;
		var trailJitter = 0.12d + (0.76d * GetTrailJitter(index, 4));
		var lengthScale = 0.3d + (0.52d * GetTrailJitter(index, 0));
		if (index % 4 == 1)
			lengthScale *= 1.35d;

		var maximumLength = Math.Max(18d, segmentLength * 1.05d);
		var length = (segmentLength * lengthScale).ClampToRange(18d, maximumLength);
		var outwardDrift = 0.02d + (0.12d * GetTrailJitter(index, 2));
		var depth = Math.Min(innerGlowRadius * (0.55d + (0.45d * GetTrailJitter(index, 1))), innerGlowRadius / (1d + outwardDrift));
		return new InnerGlowTailProfile(
			length,
			((index * 0.61803398875d) + (0.18d * GetTrailJitter(index, 5))) % 1d,
			depth,
			index % 3 == 1,
			index % 3 == 0,
			0.66d + (0.32d * GetTrailJitter(index, 3)),
			outwardDrift,
			(index + trailJitter) / tailCount);
	}

	/// <summary>
	/// Draws a beam along a specific perimeter range.
	/// </summary>
	private void DrawBeam(CanvasDrawContext context, BorderBeamPerimeterGeometry bordermeter, double currentBeamPhase)
	{
		// Nothing is stroked for zero thickness or a zero rendered length.
		var beamThickness = Owner.BeamThickness;
		if (beamThickness <= 0d)
			return;

		var perimeterLength = bordermeter.PerimeterLength;
		var clampedBeamLength = GetRenderedBeamLength(perimeterLength, currentBeamPhase);
		if (clampedBeamLength <= 0d)
			return;

		var beamFraction = clampedBeamLength / perimeterLength;
		var borderTailStart = currentBeamPhase - beamFraction;
		// The stroked range ends at the head, so it starts one beam length before the head
		// distance: phase 0.25, perimeter 800 and length 120 cover 80 to 200. The brush starts at
		// the tail phase, which is currentBeamPhase minus the length fraction.
		var visibleBeamRange = bordermeter.CreateRangeGeometry((currentBeamPhase * perimeterLength) - clampedBeamLength, clampedBeamLength);
		var beamBrush = CreateBrightnessBrush(bordermeter, borderTailStart, beamFraction);
		var beamPen = new Pen(beamBrush, beamThickness, lineCap: PenLineCap.Round, lineJoin: PenLineJoin.Round);
		context.PlatformRenderer.DrawGeometry(null, beamPen, visibleBeamRange);
	}

	/// <summary>
	/// Draws soft arc-shaped beam glows inside the border.
	/// </summary>
	private void DrawInnerGlows(CanvasDrawContext context, BorderBeamPerimeterGeometry bordermeter, double currentBeamPhase)
	{
		// Skips when the boosted intensity, the radius or the rendered length is zero. Glows are
		// clipped to the rounded border and faded by intensity times activation.
		var innerGlowIntensity = GetCanvasInnerGlowIntensity();
		var innerGlowRadius = Owner.InnerGlowRadius;
		var beamLength = GetRenderedBeamLength(bordermeter.PerimeterLength, currentBeamPhase);
		if (innerGlowIntensity <= 0d || innerGlowRadius <= 0d || beamLength <= 0d)
			return;

		using var clipState = PushBorderClip(context);
		using var intensityState = context.PushOpacity(innerGlowIntensity * activationIntensity);
		DrawInnerGlowTails(context, bordermeter, currentBeamPhase, beamLength, innerGlowRadius, innerGlowIntensity);
	}

	/// <summary>
	/// Draws the trailing glow segments that follow the beam head.
	/// </summary>
	private void DrawInnerGlowTails(CanvasDrawContext context, BorderBeamPerimeterGeometry bordermeter, double currentBeamPhase, double beamLength, double innerGlowRadius, double innerGlowIntensity)
	{
		// Tails sit at fixed perimeter positions and light up as the head passes them. Each frame
		// measures how far each tail is behind the head and fades it by that distance. In animated
		// Sling mode the distances are angular fractions on the reference shape, with a trail
		// length of 1 and the fixed reference head length; otherwise they are length units on the
		// real perimeter.
		var perimeterLength = bordermeter.PerimeterLength;
		var tailCount = GetInnerGlowTailCount(perimeterLength);
		var densityQuantization = GetInnerGlowDensityQuantization(innerGlowIntensity, innerGlowRadius, Owner.BeamThickness);
		var isSlingAnimated = borderBeamMode == BorderBeamMode.Sling && IsAnimationEnabled;
		var trailLength = isSlingAnimated ? 1d : perimeterLength;
		var headLength = isSlingAnimated ? referenceSlingHeadLength : beamLength;
		if (headLength <= 0.0001d)
			return;

		var headDistance = isSlingAnimated
			? GetNormalizedDistance(slingPhase, trailLength)
			: GetNormalizedDistance(currentBeamPhase * perimeterLength, trailLength);
		// Spreads and fade distances come in two scales to match those units: small fractions for
		// sling, and fixed lengths or multiples of the glow radius otherwise. For example, radius
		// 16 outside sling gives fadeDistance 88 and reverseDistance 120.
		var outerSpread = isSlingAnimated ? (headLength * 0.15d).ClampToRange(0.02d, 0.05d) : 6d;
		var innerSpread = isSlingAnimated ? (headLength * 0.55d).ClampToRange(0.08d, 0.15d) : 36d;
		var fadeDistance = isSlingAnimated ? (headLength * 1.15d).ClampToRange(0.18d, 0.38d) : (innerGlowRadius * 5.5d).ClampToRange(78d, 132d);
		var reverseDistance = isSlingAnimated ? (fadeDistance * 1.55d).ClampToRange(0.26d, 0.48d) : (innerGlowRadius * 7.5d).ClampToRange(112d, 180d);
		var reverseFadeDistance = Math.Min(reverseDistance, fadeDistance * 1.22d);
		// Tails farther behind than wrapLimit are dropped, except those within outerSpread of a
		// full lap. Those sit just ahead of the head and are moved to a small negative distance,
		// so they fade in before the head arrives.
		var wrapLimit = Math.Min(headLength + reverseDistance, trailLength - outerSpread);
		for (var i = 0; i < tailCount; i++)
		{
			var tailProfile = CreateInnerGlowTailProfile(i, tailCount, perimeterLength, innerGlowRadius);
			var tailOffset = isSlingAnimated ? GetReferenceBoundaryParameter(tailProfile.TrailDistance) : (tailProfile.TrailDistance * perimeterLength);
			// Example outside sling: with the head at 400 on an 800 perimeter, a tail at 360 is 40
			// behind. A tail at 403 gives 797, which becomes -3 when outerSpread is 6.
			var trailDistance = GetNormalizedDistance(headDistance - tailOffset, trailLength);
			if (trailDistance > wrapLimit)
			{
				if (trailDistance < trailLength - outerSpread)
					continue;

				trailDistance -= trailLength;
			}

			if (trailDistance < -outerSpread || trailDistance > wrapLimit)
				continue;

			// headFade rises from 0 just ahead of the head to 1 at innerSpread behind it.
			// distanceFromTail is positive while the tail lies within the beam length. Past the
			// beam's tail, tailFade drops to 0 over fadeDistance: 80 units past with fadeDistance
			// 88 leaves about 0.023.
			var headFade = SmootherStep(-outerSpread, innerSpread, trailDistance);
			if (headFade <= 0d)
				continue;

			var distanceFromTail = headLength - trailDistance;
			var tailProgress = (distanceFromTail / headLength).ClampToPercentage();
			var tailFade = SmoothStep(-fadeDistance, 0d, distanceFromTail);
			var reverseTailFade = SmoothStep(-reverseFadeDistance, 0d, distanceFromTail);
			var opacity = tailProfile.Opacity * headFade * tailFade;
			var coreBoost = 0.78d + (0.22d * headFade);
			var wobbleScale = SmootherStep(innerSpread * .65d, headLength + fadeDistance, trailDistance);
			var outwardShift = i % 3 == 2 ? (1d + (2d * GetTrailJitter(i, 13))) * wobbleScale * (GetTrailJitter(i, 14) < .8d ? 1d : -1d) : 0d;
			var reverseShift = (3d + (3d * GetTrailJitter(i, 15))) * wobbleScale * (GetTrailJitter(i, 16) < .72d ? 1d : -1d);
			var maximumRingDrift = Math.Min(5d, innerGlowRadius * .25d);
			var directionSign = GetTrailJitter(i, 10) < .72d ? -1d : .35d;
			var arcDrift = maximumRingDrift * (.45d + (.55d * GetTrailJitter(i, 11))) * wobbleScale * directionSign;
			// The core color blends from the tail's own color phase toward the color at the tail's
			// progress along the beam, by up to 32%, scaled by tailFade.
			var currentColor = GetColorAt(tailProgress);
			var cooling = .32d * tailFade;
			var tailColor = GetColorAt(tailProfile.ColorPhase);
			var tailColorBehind = GetColorAt(tailProfile.ColorPhase - .08d);
			var coreColor = LerpColor(tailColor, currentColor, cooling);
			var coreFadeColor = LerpColor(tailColorBehind, currentColor, cooling * .55d);
			// Each tail owns three brush slots, at i*3, i*3+1 and i*3+2, for the seed, core and
			// reverse layers, so no two layers share a cached brush.
			var segmentIndex = i * 3;
			// The seed layer is drawn for every tail at density 3 and only for seeded tails at
			// density 2. Its offset, length and drift grow with distance behind the head through
			// seedSpread.
			if (densityQuantization >= 3 || (densityQuantization >= 2 && tailProfile.IsSeeded))
			{
				var seedReverseFade = SmoothStep(-reverseDistance, Math.Min(fadeDistance * .35d, headLength * .2d), distanceFromTail);
				var seedOpacityFactor = densityQuantization >= 3
					? tailProfile.IsSeeded ? .24d : .17d
					: .14d;
				var seedOpacity = tailProfile.Opacity * seedOpacityFactor * headFade * seedReverseFade;
				var seedSpread = SmootherStep(innerSpread, headLength + reverseDistance, trailDistance);
				var seedCurveOffset = 6d * (.65d + (.35d * GetTrailJitter(i, 7))) * seedSpread;
				var seedDrift = tailProfile.IsSeeded ? -maximumRingDrift * (.65d + (.35d * GetTrailJitter(i, 12))) * seedSpread : arcDrift * .65d;
				DrawInnerGlowTailSegment(
					context,
					segmentIndex,
					bordermeter,
					tailProfile.TrailDistance - ((tailProfile.IsSeeded ? seedCurveOffset : -seedCurveOffset * .25d) / perimeterLength),
					tailProfile.Length * (tailProfile.IsSeeded ? 1d + (.28d * seedSpread) : 1.16d),
					tailProfile.Depth * (tailProfile.IsSeeded ? .48d + (.18d * seedSpread) : .72d),
					tailProfile.OutwardDrift + .08d,
					seedDrift,
					LerpColor(tailColor, currentColor, cooling * .45d),
					tailColorBehind,
					seedOpacity,
					tailProfile.IsSeeded ? .56d : .42d,
					innerGlowRadius);
			}

			// The core layer is always drawn, with color strength 1, 0.94 or 0.82 for density 1, 2
			// and 3.
			var coreColorStrength = densityQuantization switch { 1 => 1d, 2 => .94d, _ => .82d };
			DrawInnerGlowTailSegment(context, segmentIndex + 1, bordermeter, tailProfile.TrailDistance + (outwardShift / perimeterLength), tailProfile.Length * coreBoost, tailProfile.Depth * coreBoost, tailProfile.OutwardDrift, 0d, coreColor, coreFadeColor, opacity, coreColorStrength, innerGlowRadius);
			// The reverse layer appears at density 2 and above. It is shifted along the perimeter
			// by jitter and reverseShift and faded over the longer reverseFadeDistance;
			// strong-reverse tails get 0.42 opacity instead of 0.33.
			if (densityQuantization >= 2)
			{
				var reverseLengthScale = 1.02d + (.24d * GetTrailJitter(i, 6));
				var reverseColor = GetColorAt(tailProfile.ColorPhase + .12d);
				var reversePhase = tailProfile.TrailDistance + ((GetTrailJitter(i, 8) - .5d) * tailProfile.Length * .68d / perimeterLength) + (reverseShift / perimeterLength);
				DrawInnerGlowTailSegment(
					context,
					segmentIndex + 2,
					bordermeter,
					reversePhase,
					tailProfile.Length * reverseLengthScale * coreBoost,
					tailProfile.Depth * (.5d + (.16d * GetTrailJitter(i, 7))) * coreBoost,
					tailProfile.OutwardDrift * (tailProfile.HasStrongReverse ? .35d : .55d),
					arcDrift,
					LerpColor(reverseColor, currentColor, cooling * .7d),
					GetColorAt(tailProfile.ColorPhase + .04d),
					tailProfile.Opacity * headFade * reverseTailFade * (tailProfile.HasStrongReverse ? .42d : .33d),
					densityQuantization >= 3 ? .62d : .72d,
					innerGlowRadius);
			}
		}
	}

	/// <summary>
	/// Draws one soft ellipse whose long axis follows the tangent at phase. Depth is capped so the
	/// ellipse, its outward shift and its drift fit within innerGlowRadius. radiusY adds the border
	/// inset so the gradient starts past it. The center moves from the border point along the (-Y,
	/// X) normal by 0.5 minus half the thickness, plus the outward shift and drift.
	/// </summary>
	private void DrawInnerGlowTailSegment(CanvasDrawContext context, int segmentIndex, BorderBeamPerimeterGeometry bordermeter, double phase, double halfLength, double depth, double outwardFactor, double inwardDrift, Color color, Color fadeColor, double opacity, double colorStrength, double innerGlowRadius)
	{
		if (opacity <= 0.001d || halfLength <= 0d || depth <= 0d)
			return;

		var availableDepth = Math.Max(0d, innerGlowRadius - Math.Max(0d, inwardDrift));
		var glowDepth = Math.Min(depth, availableDepth / (1d + outwardFactor));
		if (glowDepth <= 0d)
			return;

		var beamThickness = Owner.BeamThickness;
		var halfBeamThickness = beamThickness / 2d;
		var borderInset = Math.Max(0d, beamThickness - 0.5d);
		var radiusY = glowDepth + borderInset;
		var point = bordermeter.GetPoint(phase);
		var tangent = bordermeter.GetTangent(phase);
		var normal = new Vector(-tangent.Y, tangent.X);
		var center = point + (normal * (0.5d - halfBeamThickness + (glowDepth * outwardFactor) + inwardDrift));
		var ellipseBounds = new Rect(center.X - halfLength, center.Y - radiusY, halfLength * 2d, radiusY * 2d);
		var matrix = CreateHeadMatrix(Math.Atan2(tangent.Y, tangent.X), center);
		var brush = GetInnerGlowTailBrush(segmentIndex, color, fadeColor, colorStrength, borderInset, radiusY);
		// Opacity goes on this segment's own cached brush, which no other segment index uses.
		brush.Opacity = opacity.ClampToPercentage();
		DrawTransformedEllipse(context, brush, ellipseBounds, matrix);
	}

	private void DrawPulsedBorderBeam(CanvasDrawContext context, BorderBeamPerimeterGeometry bordermeter, double currentPulseTimeSeconds)
	{
		// Fields are clipped to the border and take activation in their own opacity. Heads need a
		// positive thickness and get activation from the pushed opacity.
		var innerGlowIntensity = GetCanvasInnerGlowIntensity();
		var innerGlowRadius = Owner.InnerGlowRadius;
		if (innerGlowIntensity > 0d && innerGlowRadius > 0d)
		{
			using var clipState = PushBorderClip(context);
			DrawPulseFields(context, bordermeter, innerGlowIntensity, innerGlowRadius, currentPulseTimeSeconds);
		}

		if (Owner.BeamThickness > 0d)
		{
			using var opacityState = context.PushOpacity(activationIntensity);
			DrawPulseHeads(context, bordermeter, currentPulseTimeSeconds);
		}
	}

	private void DrawPulseFields(CanvasDrawContext context, BorderBeamPerimeterGeometry bordermeter, double innerGlowIntensity, double innerGlowRadius, double currentPulseTimeSeconds)
	{
		// Field count and slots depend only on the perimeter length, and DrawPulseHeads computes
		// them the same way, so index i describes the same field in both.
		var fieldCount = GetPulseFieldCount(bordermeter.PerimeterLength);
		for (var i = 0; i < fieldCount; i++)
			DrawPulseField(context, bordermeter, innerGlowIntensity, innerGlowRadius, currentPulseTimeSeconds, GetPulseFieldSlot(i, fieldCount));
	}

	private void DrawPulseField(CanvasDrawContext context, BorderBeamPerimeterGeometry bordermeter, double innerGlowIntensity, double innerGlowRadius, double currentPulseTimeSeconds, PulseFieldSlot slot)
	{
		// Each field is three overlapping glows: a dimmer trailing glow 0.42 of a span behind with
		// an earlier color, the main glow at 74% opacity, and a small leading glow 0.34 of a span
		// ahead. A span is the half length, at least 20, as a perimeter fraction. Opacity is the
		// boosted glow intensity times the field envelope and activation, and nearly invisible
		// fields are skipped.
		var field = CreatePulseField(slot, bordermeter.Bounds, bordermeter.PerimeterLength, currentPulseTimeSeconds);
		var opacity = (innerGlowIntensity * 1.25d).ClampToPercentage() * field.Opacity * activationIntensity;
		if (opacity <= 0.001d)
			return;

		var halfLength = Math.Max(20d, field.Length);
		var phaseSpan = halfLength / bordermeter.PerimeterLength;
		DrawPulseGlow(context, bordermeter, field.Phase - (phaseSpan * 0.42d), halfLength * 0.68d, field.Depth * 0.88d, field.ColorPhase - 0.045d, opacity * 0.4d, 0.02d, innerGlowRadius);
		DrawPulseGlow(context, bordermeter, field.Phase, halfLength, field.Depth, field.ColorPhase, opacity * 0.74d, 0d, innerGlowRadius);
		DrawPulseGlow(context, bordermeter, field.Phase + (phaseSpan * 0.34d), halfLength * 0.54d, field.Depth * 0.72d, field.ColorPhase + 0.055d, opacity * 0.3d, 0.06d, innerGlowRadius);
	}

	private void DrawPulseGlow(CanvasDrawContext context, BorderBeamPerimeterGeometry bordermeter, double phase, double halfLength, double depth, double colorPhase, double opacity, double outwardFactor, double innerGlowRadius)
	{
		// Half length is at least 14, and depth is capped so depth times (1 + outwardFactor) stays
		// within innerGlowRadius.
		halfLength = Math.Max(14d, halfLength);
		depth = Math.Min(depth, innerGlowRadius / (1d + outwardFactor));
		if (depth <= 0d)
			return;

		var beamThickness = Owner.BeamThickness;
		var halfBeamThickness = beamThickness / 2d;
		var borderInset = Math.Max(0d, beamThickness - 0.5d);
		var radiusY = depth + borderInset;
		var point = bordermeter.GetPoint(phase);
		var tangent = bordermeter.GetTangent(phase);
		// The offset points from the border point toward the bounds center, falling back to the
		// tangent normal when the point lies at the center.
		var inward = NormalizeOrDefault(GetCenter(bordermeter.Bounds) - point, new Vector(-tangent.Y, tangent.X));
		var center = point + (inward * (0.5d - halfBeamThickness + (depth * outwardFactor)));
		var ellipseBounds = new Rect(center.X - halfLength, center.Y - radiusY, halfLength * 2d, radiusY * 2d);
		var matrix = CreateHeadMatrix(Math.Atan2(tangent.Y, tangent.X), center);
		// The core brush is shared by every glow in the same color bucket, so each glow's opacity
		// is pushed on the context rather than set on the brush.
		var brush = GetPulseCoreBrush(colorPhase, borderInset, radiusY);
		using var opacityState = context.PushOpacity(opacity);
		DrawTransformedEllipse(context, brush, ellipseBounds, matrix);
	}

	private void DrawPulseHeads(CanvasDrawContext context, BorderBeamPerimeterGeometry bordermeter, double currentPulseTimeSeconds)
	{
		// Each head strokes the full perimeter with a radial brush centered on its field point.
		// The brush's last stop is transparent, so color shows only near the head. Index i selects
		// the same cached brush and pen on every frame.
		var perimeterGeometry = GetActivePulsePerimeterGeometry(bordermeter);
		var fieldCount = GetPulseFieldCount(bordermeter.PerimeterLength);
		for (var i = 0; i < fieldCount; i++)
		{
			var field = CreatePulseField(GetPulseFieldSlot(i, fieldCount), bordermeter.Bounds, bordermeter.PerimeterLength, currentPulseTimeSeconds);
			var pen = GetPulseHeadPen(i, GetPulseHeadBrush(i, field, bordermeter), Owner.BeamThickness);
			context.PlatformRenderer.DrawGeometry(null, pen, perimeterGeometry);
		}
	}

	private static void DrawTransformedEllipse(CanvasDrawContext context, RadialGradientBrush brush, Rect bounds, Matrix matrix)
	{
		// The pushed transform is popped when the using scope ends, after the ellipse is drawn.
		using var transformState = context.PlatformRenderer.PushTransform(matrix);
		context.PlatformRenderer.DrawEllipse(brush, null, bounds);
	}

	private void UpdateContinuousRenderingState()
	{
		// Frames are needed while fading, or while lit and something moves: pulses when a stroke
		// or glow is visible, sling always, and uniform only with positive speed. Beam modes also
		// need a positive length and a visible stroke or glow. All of this also requires
		// CanDriveAnimationTick and animation enabled; otherwise the subscription stops.
		var isPhaseAnimated = borderBeamMode == BorderBeamMode.Sling || (borderBeamMode == BorderBeamMode.Uniform && Owner.BeamSpeed > 0d);
		var hasInnerGlow = Owner.InnerGlowIntensity > 0d && Owner.InnerGlowRadius > 0d;
		var isPulseVisible = borderBeamMode == BorderBeamMode.Pulse && (Owner.BeamThickness > 0d || hasInnerGlow);
		var isBeamVisible = Owner.BeamLength > 0d && (Owner.BeamThickness > 0d || hasInnerGlow);
		var requiresFrames = activationIntensity > 0d && (isPulseVisible || (isBeamVisible && isPhaseAnimated));
		if (CanDriveAnimationTick() && IsAnimationEnabled && (isActivationTransitionAnimationActive || requiresFrames))
		{
			var desiredFrameInterval = borderBeamMode == BorderBeamMode.Pulse
				? pulseContinuousRenderingInterval
				: TimeSpan.Zero;
			StartContinuousRendering(desiredFrameInterval);
			return;
		}

		StopContinuousRendering();
	}

	private void UpdateBorderBeamMode()
	{
		var mode = Owner.Mode;
		if (borderBeamMode == mode)
			return;

		borderBeamMode = mode;
		// Entering Sling converts the current perimeter phase into the angular sling phase. On the
		// reference shape, GetReferenceBoundaryParameter and MapSlingPhase undo each other, so the
		// head continues from about the same place.
		if (mode == BorderBeamMode.Sling && isBeamPhaseInitialized)
			slingPhase = GetReferenceBoundaryParameter(beamPhase);
	}

	/// <summary>
	/// Uses the shared value-change easing for the activation fade.
	/// </summary>
	private static double ApplyEasing(double point)
		=> AnimationSettings.Instance.ValueChangeEasing.Ease(point);

	private void ApplyAnimationDelta(TimeSpan delta)
	{
		// Progress is elapsed time over duration, passed through the easing: 150 ms into a 300 ms
		// fade from 0 to 1 gives easing(0.5). At progress 1 the value snaps to the target and the
		// transition flags clear, which lets the subscription stop.
		if (!isActivationTransitionAnimationActive || delta <= TimeSpan.Zero)
			return;

		activationTransitionElapsed += delta;
		var progress = (activationTransitionElapsed.TotalMilliseconds / activationTransitionDuration.TotalMilliseconds).ClampToPercentage();
		var easedProgress = ApplyEasing(progress);
		activationIntensity = animatedActivationFrom + ((animatedActivationTo - animatedActivationFrom) * easedProgress);
		if (progress >= 1d)
			SetActivationIntensity(animatedActivationTo);
	}

	private void AnimateActivationIntensity(double target)
	{
		// The fade starts from the current value, and its duration scales with the remaining
		// distance. ActivationDuration 400 ms from 0.25 to 1 gives 300 ms, so an interrupted fade
		// continues without a jump. A zero duration, from equal values or a zero setting, applies
		// the target directly.
		var distance = Math.Abs(target - activationIntensity);
		var duration = TimeSpan.FromTicks((long)(Owner.ActivationDuration.Ticks * distance));
		if (duration <= TimeSpan.Zero)
		{
			SetActivationIntensity(target);
			InvalidateRender();
			return;
		}

		animatedActivationFrom = activationIntensity;
		animatedActivationTo = target;
		activationTransitionDuration = duration;
		activationTransitionElapsed = TimeSpan.Zero;
		isActivationInitialized = true;
		isActivationTransitionAnimationActive = true;
		UpdateContinuousRenderingState();
		InvalidateRender();
	}

	/// <summary>
	/// Frames can only advance the effect while the presenter is attached, effectively visible and
	/// has a non-zero area.
	/// </summary>
	private bool CanDriveAnimationTick()
		=> isAttachedToVisualTree && isEffectivelyVisible && Bounds.Width > 0d && Bounds.Height > 0d;

	/// <summary>
	/// Picks the starting phase once and seeds slingPhase to match, so both modes start from the
	/// same point.
	/// </summary>
	private void EnsureBeamPhase(BorderBeamPerimeterGeometry bordermeter)
	{
		if (isBeamPhaseInitialized)
			return;

		beamPhase = GetInitialBeamPhase(bordermeter);
		slingPhase = GetReferenceBoundaryParameter(beamPhase);
		isBeamPhaseInitialized = true;
	}

	private GradientStops? GetActiveGradientStops()
	{
		// Non-empty owner stops take priority. Otherwise the theme's default stops are looked up
		// in the owner's resources, then in the application for the owner's theme variant. An
		// empty resource, or one that is not GradientStops, yields null, which leads to the
		// transparent fallback.
		if (Owner.GradientStops is { Count: > 0 } ownerStops)
			return ownerStops;

		var resourceKey = ThemeResourceKind.DefaultBorderBeamGradientStops.ToResourceKey();
		if (!Owner.TryFindResource(resourceKey, out var resource))
		{
			var application = global::Avalonia.Application.Current;
			if (application is null ||
				!application.TryGetResource(resourceKey, Owner.ActualThemeVariant, out resource))
			{
				return null;
			}
		}

		return resource is GradientStops resolvedStops && resolvedStops.Count > 0
			? resolvedStops
			: null;
	}

	private StreamGeometry GetActivePulsePerimeterGeometry(BorderBeamPerimeterGeometry bordermeter)
	{
		// Rebuilt when missing, or when the bounds or corner radius differ from the ones it was
		// built for.
		if (pulsePerimeterGeometry is null ||
			pulsePerimeterGeometryBounds != bordermeter.Bounds ||
			pulsePerimeterGeometryCornerRadius != bordermeter.CornerRadius)
		{
			pulsePerimeterGeometry = bordermeter.CreateRangeGeometry(0d, bordermeter.PerimeterLength);
			pulsePerimeterGeometryBounds = bordermeter.Bounds;
			pulsePerimeterGeometryCornerRadius = bordermeter.CornerRadius;
		}

		return pulsePerimeterGeometry;
	}

	/// <summary>
	/// Angular offset, in turns, of a point along the beam measured from the tail. Normalizing
	/// keeps the offset in [0, 1) when the beam crosses the top, where the parameter wraps from 1
	/// to 0.
	/// </summary>
	private static double GetBrightnessGradientOffset(BorderBeamPerimeterGeometry bordermeter, double startPhase, double length, double startParameter, double fraction)
		=> NormalizedPhase(GetOuterBoundaryParameter(bordermeter, startPhase + (length * fraction)) - startParameter);

	private double GetCanvasBeamPhase(BorderBeamPerimeterGeometry bordermeter)
	{
		if (!IsAnimationEnabled)
			return GetInitialBeamPhase(bordermeter);

		EnsureBeamPhase(bordermeter);
		return beamPhase;
	}

	private double GetCanvasInnerGlowIntensity()
	{
		// Thicker beams strengthen the glow by 12% per unit above 1, capped at 1.6, and the result
		// is capped at 1. Intensity 0.5 with thickness 3 gives 0.5 * 1.1 * 1.24 = 0.682.
		var innerGlowIntensity = Owner.InnerGlowIntensity;
		var beamThickness = Math.Max(1d, Owner.BeamThickness);
		var thicknessBoost = Math.Min(1.6d, 1d + ((beamThickness - 1d) * 0.12d));
		return Math.Min(1d, innerGlowIntensity * 1.1d * thicknessBoost);
	}

	private static Point GetCenter(Rect bounds)
		=> new(bounds.Left + (bounds.Width / 2d), bounds.Top + (bounds.Height / 2d));

	private Color GetColorAt(double phase)
	{
		// Samples the parsed stops as a loop. Before the first stop it blends from the last stop
		// shifted back one turn, and after the last stop it blends toward the first stop shifted
		// forward. With red at 0.2 and blue at 0.8, phase 0.1 is 75% of the way from blue to red,
		// and phase 0.9 is 25% of the way.
		var stops = GetParsedGradientStops();
		if (stops.Length == 1)
			return stops[0].Color;

		phase = NormalizedPhase(phase);
		var firstStop = stops[0];
		if (phase < firstStop.Offset)
		{
			var wrappedStop = stops[^1];
			return LerpColor(wrappedStop.Color, firstStop.Color, GetInterpolationRatio(wrappedStop.Offset - 1d, firstStop.Offset, phase));
		}

		if (phase == firstStop.Offset)
			return firstStop.Color;

		for (var i = 1; i < stops.Length; i++)
		{
			var nextStop = stops[i];
			if (phase <= nextStop.Offset)
			{
				var previousStop = stops[i - 1];
				return LerpColor(previousStop.Color, nextStop.Color, GetInterpolationRatio(previousStop.Offset, nextStop.Offset, phase));
			}
		}

		var lastStop = stops[^1];
		return LerpColor(lastStop.Color, firstStop.Color, GetInterpolationRatio(lastStop.Offset, firstStop.Offset + 1d, phase));
	}

	private static double GetInitialBeamPhase(BorderBeamPerimeterGeometry bordermeter)
	{
		if (bordermeter.IsEmpty)
			return 0d;

		var cornerRadius = bordermeter.CornerRadius;
		// The start point is 20% along the straight top edge, at most 48 units. Width 300 with
		// 10-unit top corners gives 280 * 0.2 = 56, held to 48, and the result is 48 / perimeter.
		var topEdgeLength = Math.Max(0d, bordermeter.Bounds.Width - cornerRadius.TopLeft - cornerRadius.TopRight);
		return Math.Min(48d, topEdgeLength * 0.2d) / bordermeter.PerimeterLength;
	}

	private static int GetInnerGlowDensityQuantization(double innerGlowIntensity, double innerGlowRadius, double beamThickness)
	{
		// The tests run in order, so a faint glow on a thin beam stays at 1 even with a large
		// radius. Otherwise any one strong input gives 3.
		if (innerGlowIntensity <= 0.25d && beamThickness <= 2d)
			return 1;

		if (innerGlowIntensity >= 0.68d || innerGlowRadius >= 22d || beamThickness >= 4d)
			return 3;

		return 2;
	}

	private RadialGradientBrush GetInnerGlowTailBrush(int index, Color color, Color fadeColor, double colorStrength, double borderInset, double radius)
	{
		colorStrength = colorStrength.ClampToPercentage();
		// A brush slot is created only once. Every call rewrites all seven stops and the geometry,
		// so nothing carries over from an earlier frame. Offsets are pushed past the inset by
		// ScaleOffsetAfterInset: an inset ratio of 0.2 moves 0.54 to 0.632.
		var brush = cachedPulseHeadBrush[index] ??= CreatePulseHeadBrush();
		ResetTailBrushGeometry(brush, index);
		var insetRatio = (borderInset / radius).ClampToPercentage();
		var stops = brush.GradientStops;
		stops[0].Color = WithAlphaRatio(color, 0.58d * colorStrength);
		stops[0].Offset = ScaleOffsetAfterInset(0d, insetRatio);
		stops[1].Color = WithAlphaRatio(color, 0.49d * colorStrength);
		stops[1].Offset = ScaleOffsetAfterInset(0.16d, insetRatio);
		stops[2].Color = WithAlphaRatio(color, 0.33d * colorStrength);
		stops[2].Offset = ScaleOffsetAfterInset(0.34d, insetRatio);
		stops[3].Color = WithAlphaRatio(fadeColor, 0.16d * colorStrength);
		stops[3].Offset = ScaleOffsetAfterInset(0.54d, insetRatio);
		stops[4].Color = WithAlphaRatio(fadeColor, 0.065d * colorStrength);
		stops[4].Offset = ScaleOffsetAfterInset(0.72d, insetRatio);
		stops[5].Color = WithAlphaRatio(fadeColor, 0.018d * colorStrength);
		stops[5].Offset = ScaleOffsetAfterInset(0.88d, insetRatio);
		stops[6].Color = WithAlphaRatio(fadeColor, 0d);
		stops[6].Offset = 1d;
		return brush;
	}

	private static int GetInnerGlowTailCount(double perimeterLength)
		=> ((int)Math.Ceiling(perimeterLength / 90d)).ClampToRange(5, 18);

	private static double GetInterpolationRatio(double start, double end, double value)
	{
		// Returns 1 when the range is empty, reversed or NaN, so callers take the end color. The
		// result is not clamped here; LerpColor clamps it.
		if (!(end > start))
			return 1d;

		return (value - start) / (end - start);
	}

	private static double GetNormalizedDistance(double distance, double length)
	{
		// The C# remainder keeps the dividend's sign, so negative results get one length added:
		// -30 on an 800 perimeter becomes 770.
		distance %= length;
		if (!(distance < 0d))
			return distance;

		return distance + length;
	}

	private static double GetOuterBoundaryParameter(BorderBeamPerimeterGeometry bordermeter, double phase)
	{
		// Angle of the point around the bounds center as a fraction of a turn, shifted a quarter
		// turn so straight up is 0; a point directly right of center gives 0.25. Conic brush
		// angles and sling phases use this parameter.
		var point = bordermeter.GetPoint(phase);
		var center = GetCenter(bordermeter.Bounds);
		return NormalizedPhase((Math.Atan2(point.Y - center.Y, point.X - center.X) + (Math.PI / 2d)) / (2d * Math.PI));
	}

	private ParsedGradientStop[] GetParsedGradientStops()
	{
		// The cache is keyed on the identity of the active collection, and switching to a
		// different collection discards the parsed array.
		var gradientStops = GetActiveGradientStops();
		if (!ReferenceEquals(cachedGradientStops, gradientStops))
		{
			cachedGradientStops = gradientStops;
			parsedGradientStops = null;
		}

		if (parsedGradientStops is not null)
			return parsedGradientStops;

		if (gradientStops is null)
		{
			parsedGradientStops = fallbackGradientStops;
			return parsedGradientStops;
		}

		var stops = new ParsedGradientStop[gradientStops.Count];
		for (var i = 0; i < gradientStops.Count; i++)
		{
			var gradientStop = gradientStops[i];
			// NaN or infinite offsets become 0 and the rest are clamped. The stops are then sorted
			// so GetColorAt can scan them in order.
			var offset = !double.IsNaN(gradientStop.Offset) && !double.IsInfinity(gradientStop.Offset)
				? gradientStop.Offset.ClampToPercentage()
				: 0d;
			stops[i] = new ParsedGradientStop(gradientStop.Color, offset);
		}

		Array.Sort(stops, (x, y) => x.Offset.CompareTo(y.Offset));
		parsedGradientStops = stops;
		return stops;
	}

	private RadialGradientBrush GetPulseCoreBrush(double colorPhase, double borderInset, double radius)
	{
		// The color phase picks one of 192 buckets; 0.5 gives bucket 96, and Math.Min keeps a
		// value that floors to 192 in range. Each bucket's brush is built once from that bucket's
		// colors.
		colorPhase = NormalizedPhase(colorPhase);
		var colorIndex = Math.Min(191, (int)Math.Floor(colorPhase * 192d));
		var brush = cachedBrushCore[colorIndex] ??= CreateCoreBrush(GetColorAt(colorIndex / 192d), GetColorAt((colorIndex / 192d) - 0.08d));
		var insetRatio = (borderInset / radius).ClampToPercentage();
		// The inset ratio is stored in 1/256 steps, and stop offsets are rewritten only when the
		// step changes. Thickness 3 gives an inset of 2.5; with radius 12.5 that is 0.2, or step
		// 51, which moves the 0.28 stop to about 0.423.
		var quantizedInset = ((int)Math.Round(insetRatio * 256d)).ClampToRange(0, 256);
		if (brushCoreQuantization[colorIndex] != quantizedInset)
		{
			insetRatio = quantizedInset / 256d;
			var stops = brush.GradientStops;
			stops[0].Offset = ScaleOffsetAfterInset(0d, insetRatio);
			stops[1].Offset = ScaleOffsetAfterInset(0.28d, insetRatio);
			stops[2].Offset = ScaleOffsetAfterInset(0.62d, insetRatio);
			brushCoreQuantization[colorIndex] = quantizedInset;
		}

		return brush;
	}

	private static double GetPulseEnvelope(int variant, double time)
	{
		// A per-variant sine, mapped to 0–1 and smoothed, then scaled so the envelope never falls
		// below 0.035 and peaks at 1. Variants other than 0–2 use the last period and offset.
		var period = variant switch { 0 => 2.25d, 1 => 2.95d, 2 => 1.85d, _ => 3.55d };
		var offset = variant switch { 0 => 0.25d, 1 => 1.65d, 2 => 3d, _ => 4.35d };
		var wave = (Math.Sin((time / period * 2d * Math.PI) + offset) + 1d) / 2d;
		return 0.035d + (0.965d * SmoothStep(0d, 1d, wave));
	}

	private static int GetPulseFieldCount(double perimeterLength)
		=> ((int)Math.Ceiling(perimeterLength / 90d)).ClampToRange(8, 16);

	private static PulseFieldSlot GetPulseFieldSlot(int index, int fieldCount)
	{
		// Spreads the fields evenly: field i sits in the i-th of fieldCount equal slots, at its
		// template's phase within that slot. Index 10 of 12 uses template 1 and lands at (10 +
		// 0.205) / 12 ≈ 0.850.
		var template = pulseFieldSlots[index % pulseFieldSlots.Length];
		return new PulseFieldSlot((index + template.Phase) / fieldCount, template.Length, template.Depth, template.WaveVariant, template.EnvelopeVariant, template.ColorPhase, template.DriftScale, template.Opacity);
	}

	private RadialGradientBrush GetPulseHeadBrush(int index, PulseField field, BorderBeamPerimeterGeometry bordermeter)
	{
		// The brush uses absolute coordinates and is centered on the field point. The along and
		// across radii are projected onto the axes by the tangent: a horizontal tangent gives
		// radiusX = along and radiusY = across, and a 45° tangent gives both the root mean square
		// of the two.
		var center = bordermeter.GetPoint(field.Phase);
		var tangent = bordermeter.GetTangent(field.Phase);
		var tangentX = Math.Abs(tangent.X);
		var tangentY = Math.Abs(tangent.Y);
		var alongRadius = Math.Max(18d, field.Length * 1.16d);
		var acrossRadius = field.Depth * 1.08d;
		var radiusX = Math.Sqrt((alongRadius * alongRadius * tangentX * tangentX) + (acrossRadius * acrossRadius * tangentY * tangentY));
		var radiusY = Math.Sqrt((alongRadius * alongRadius * tangentY * tangentY) + (acrossRadius * acrossRadius * tangentX * tangentX));
		var brush = cachedHeadCoreBrush[index];
		if (brush is null)
		{
			brush = CreateClearSeedBrush();
			cachedHeadCoreQuantization[index] = -1;
			cachedHeadCoreBrush[index] = brush;
		}

		UpdateHeadBrushGeometry(brush, center, radiusX, radiusY);
		brush.Opacity = field.Opacity.ClampToPercentage();
		var colorPhase = NormalizedPhase(field.ColorPhase);
		var colorIndex = Math.Min(191, (int)Math.Floor(colorPhase * 192d));
		// Colors are refilled only when the field's color bucket changes. A new brush starts at
		// -1, which matches no bucket, so it is filled on first use.
		if (cachedHeadCoreQuantization[index] != colorIndex)
		{
			colorPhase = colorIndex / 192d;
			var leadingColor = GetColorAt(colorPhase + 0.04d);
			var middleColor = GetColorAt(colorPhase);
			var trailingColor = GetColorAt(colorPhase - 0.05d);
			var stops = brush.GradientStops;
			stops[0].Color = leadingColor;
			stops[1].Color = WithAlphaRatio(leadingColor, 0.92d);
			stops[2].Color = WithAlphaRatio(middleColor, 0.52d);
			stops[3].Color = WithAlphaRatio(trailingColor, 0.14d);
			stops[4].Color = WithAlphaRatio(trailingColor, 0d);
			cachedHeadCoreQuantization[index] = colorIndex;
		}

		return brush;
	}

	private Pen GetPulseHeadPen(int index, RadialGradientBrush brush, double thickness)
	{
		// The pen is rebuilt when its brush object has changed, as happens after
		// InvalidateDrawingResources; otherwise only its thickness is updated.
		var pen = cachedHeadPen[index];
		if (pen is null || !ReferenceEquals(pen.Brush, brush))
		{
			pen = new Pen(brush, thickness) { LineJoin = PenLineJoin.Round };
			cachedHeadPen[index] = pen;
		}
		else if (pen.Thickness != thickness)
		{
			pen.Thickness = thickness;
		}

		return pen;
	}

	private static double GetPulseWave(int variant, int channel, double time)
	{
		// A sine in [-1, 1] with a period set per variant and channel, and a phase offset of 1.71
		// per variant plus 2.23 per channel. CreatePulseField uses channel 0 for drift, 1 for
		// length and 2 for depth.
		var period = variant switch
		{
			0 => channel switch { 0 => 3.15d, 1 => 4.6d, _ => 5.2d },
			1 => channel switch { 0 => 4.1d, 1 => 3.8d, _ => 4.7d },
			2 => channel switch { 0 => 3.55d, 1 => 5.4d, _ => 3.9d },
			_ => 3.9d,
		};
		var offset = (variant * 1.71d) + (channel * 2.23d);
		return Math.Sin((time / period * 2d * Math.PI) + offset);
	}

	private static double GetReferenceBoundaryParameter(double phase)
		=> GetOuterBoundaryParameter(referencePerimeterGeometry, phase);

	private double GetRenderedBeamLength(double perimeterLength, double currentBeamPhase)
	{
		// The beam is held to at most 90% of the perimeter. In animated Sling mode the length
		// stretches with speed: the tail is placed by mapping slingPhase minus the length
		// fraction. The distance from that tail to the head is then soft-clamped to 0.6–1.6 times
		// the configured length, with 0.3 of it as softness.
		var maximumLength = perimeterLength * 0.9d;
		if (maximumLength <= 0d)
			return 0d;

		var beamLength = Math.Min(Owner.BeamLength, maximumLength);
		if (borderBeamMode != BorderBeamMode.Sling || !IsAnimationEnabled)
			return beamLength;

		var beamFraction = beamLength / perimeterLength;
		var tailPhase = MapSlingPhase(slingPhase - beamFraction);
		var stretchedLength = NormalizedPhase(currentBeamPhase - tailPhase) * perimeterLength;
		return SmoothClamp(stretchedLength, beamLength * 0.6d, Math.Min(maximumLength, beamLength * 1.6d), beamLength * 0.3d);
	}

	/// <summary>
	/// High contrast overrides IsActive, so the beam turns off while high contrast is preferred.
	/// </summary>
	private bool GetRequestedActive()
		=> Owner.IsActive && !isHighContrastPreferred;

	private static double GetTrailJitter(int index, int channel)
	{
		// Deterministic value in [0, 1) from the index and channel, taken as the fractional part
		// of a scaled sine. The same pair gives the same value on every frame, which keeps tail
		// layouts still.
		var value = Math.Sin(((index + 1) * 12.9898d) + ((channel + 1) * 78.233d)) * 43758.5453d;
		return value - Math.Floor(value);
	}

	private static Color LerpColor(Color from, Color to, double ratio)
	{
		// Interpolates all four channels, alpha included, with the ratio clamped.
		ratio = ratio.ClampToPercentage();
		return Color.FromArgb(
			(byte)Math.Round(from.A + ((to.A - from.A) * ratio)),
			(byte)Math.Round(from.R + ((to.R - from.R) * ratio)),
			(byte)Math.Round(from.G + ((to.G - from.G) * ratio)),
			(byte)Math.Round(from.B + ((to.B - from.B) * ratio)));
	}

	private static double MapSlingPhase(double phase)
	{
		// Finds the perimeter phase on the reference shape whose angle from the center matches the
		// sling phase, with 0 straight up. Bisection runs over one lap starting at topCenterPhase,
		// which is half the straight top edge as a perimeter fraction. Angles below -π/2 are moved
		// up a turn so they rise across the window. Twenty-four halvings leave a window of 1/2^24
		// of a lap. On this wide shape, equal angle steps cover more perimeter near the short
		// sides than at the top center.
		phase = NormalizedPhase(phase);
		var reference = referencePerimeterGeometry;
		var perimeterLength = reference.PerimeterLength;
		if (reference.IsEmpty)
			return 0d;

		var cornerRadius = reference.CornerRadius;
		var topCenterPhase = Math.Max(0d, reference.Bounds.Width - cornerRadius.TopLeft - cornerRadius.TopRight) / 2d / perimeterLength;
		var targetAngle = (-Math.PI / 2d) + (phase * 2d * Math.PI);
		var low = topCenterPhase;
		var high = topCenterPhase + 1d;
		for (var i = 0; i < 24; i++)
		{
			var middle = (low + high) / 2d;
			var point = reference.GetPoint(middle);
			var center = GetCenter(reference.Bounds);
			var angle = Math.Atan2(point.Y - center.Y, point.X - center.X);
			if (angle < -Math.PI / 2d)
				angle += 2d * Math.PI;

			if (angle < targetAngle)
				low = middle;
			else
				high = middle;
		}

		return NormalizedPhase((low + high) / 2d);
	}

	private static double NormalizedPhase(double phase)
	{
		// -0.25 becomes 0.75 and 1.3 becomes 0.3; because of the !(x < 0) test, NaN passes through
		// unchanged.
		phase %= 1d;
		if (!(phase < 0d))
			return phase;

		return phase + 1d;
	}

	private static Vector NormalizeOrDefault(Vector vector, Vector fallback)
	{
		// Returns the fallback when the vector is shorter than 0.0001, as for a border point at
		// the bounds center, instead of dividing by a near-zero length.
		var length = Math.Sqrt((vector.X * vector.X) + (vector.Y * vector.Y));
		if (!(length > 0.0001d))
			return fallback;

		return new Vector(vector.X / length, vector.Y / length);
	}

	private BorderBeam Owner
		=> owner;

	private DrawingContext.PushedState PushBorderClip(CanvasDrawContext context)
	{
		// Clips to the presenter's own rounded rectangle in local coordinates, using the owner's
		// corner radius; disposing the returned state pops the clip.
		var bounds = new Rect(Bounds.Size);
		var cornerRadius = Owner.CornerRadius;
		return context.PlatformRenderer.PushClip(new RoundedRect(bounds, cornerRadius));
	}

	private static void ResetTailBrushGeometry(RadialGradientBrush brush, int index)
	{
		// Relative, centered geometry with a gradient origin jittered per slot, to 0.4–0.6 across
		// and 0.38–0.58 down.
		brush.Center = new RelativePoint(0.5d, 0.5d, RelativeUnit.Relative);
		brush.GradientOrigin = new RelativePoint(0.4d + (0.2d * GetTrailJitter(index, 13)), 0.38d + (0.2d * GetTrailJitter(index, 14)), RelativeUnit.Relative);
		brush.RadiusX = new RelativeScalar(0.5d, RelativeUnit.Relative);
		brush.RadiusY = new RelativeScalar(0.5d, RelativeUnit.Relative);
	}

	private static double ScaleOffsetAfterInset(double offset, double inset)
		=> inset + ((1d - inset) * offset);

	private void SetActivationIntensity(double value)
	{
		// Settles on a value with no transition, marks activation as initialized and re-evaluates
		// the frame subscription, which stops once nothing moves.
		activationIntensity = value;
		animatedActivationFrom = value;
		animatedActivationTo = value;
		activationTransitionDuration = TimeSpan.Zero;
		activationTransitionElapsed = TimeSpan.Zero;
		isActivationInitialized = true;
		isActivationTransitionAnimationActive = false;
		UpdateContinuousRenderingState();
	}

	private void SetActivationTarget(bool animate)
	{
		// Snaps when animating is not wanted or allowed, and also when the control cannot receive
		// frames and is being switched off, since no frame would ever advance that fade. A fade
		// toward 1 can start without frames and runs once they arrive.
		var target = GetRequestedActive() ? 1d : 0d;
		if (!animate || !IsAnimationEnabled)
		{
			SetActivationIntensity(target);
			InvalidateRender();
			return;
		}

		if (!CanDriveAnimationTick() && !GetRequestedActive())
		{
			SetActivationIntensity(target);
			InvalidateRender();
			return;
		}

		AnimateActivationIntensity(target);
	}

	private static double SmoothClamp(double value, double minimum, double maximum, double softness)
	{
		// A clamp with rounded corners: the lower edge goes through SmoothMaximum, and the upper
		// edge through the same function mirrored, with softness held to half the range. Bounds 60
		// and 160 with softness 30 turn 60 into about 64.7 and leave 110 unchanged.
		if (maximum <= minimum)
			return minimum;

		if (softness <= 0d)
			return value.ClampToRange(minimum, maximum);

		softness = Math.Min(softness, (maximum - minimum) / 2d);
		value = SmoothMaximum(value, minimum, softness);
		return maximum - SmoothMaximum(maximum - value, 0d, softness);
	}

	private static double SmoothMaximum(double value, double floor, double softness)
	{
		// Returns floor below floor - softness and the value itself above floor + softness. In
		// between, a polynomial meets both ends: progress 0 gives floor and progress 1 gives floor
		// + softness.
		if (value <= floor - softness)
			return floor;

		if (value >= floor + softness)
			return value;

		var progress = (value - floor + softness) / (2d * softness);
		var progressSquared = progress * progress;
		var progressFourth = progressSquared * progressSquared;
		return floor + (2d * softness * progressFourth * (progressSquared - (3d * progress) + 2.5d));
	}

	private static double SmoothStep(double edge0, double edge1, double value)
	{
		// Cubic ease from 0 at edge0 to 1 at edge1, clamped outside that range; halfway gives 0.5.
		var progress = ((value - edge0) / (edge1 - edge0)).ClampToPercentage();
		return progress * progress * (3d - (2d * progress));
	}

	private static double SmootherStep(double edge0, double edge1, double value)
	{
		// Quintic ease with flat slope and curvature at both ends; a quarter of the way gives
		// about 0.104.
		var progress = ((value - edge0) / (edge1 - edge0)).ClampToPercentage();
		return progress * progress * progress * ((progress * ((progress * 6d) - 15d)) + 10d);
	}

	private void StartContinuousRendering(TimeSpan minimumFrameInterval)
	{
		// Returns early when a subscription with this interval is already running; on an interval
		// change, the next delta still spans from the old subscription's last frame.
		if (continuousRenderingSubscription is not null && continuousRenderingMinimumFrameInterval == minimumFrameInterval)
			return;

		var previousSubscription = continuousRenderingSubscription;
		if (previousSubscription is null)
		{
			// Start a new timestamp baseline only when no subscription was running.
			previousAnimationTimestamp = null;
		}

		// Each frame of the new subscription calls UpdateAnimationPhase with the host timestamp.
		continuousRenderingSubscription = RequestContinuousRendering(UpdateAnimationPhase, minimumFrameInterval);
		continuousRenderingMinimumFrameInterval = minimumFrameInterval;

		// Leave the previous subscription active until replacement succeeds.
		previousSubscription?.Dispose();
	}

	private void StopContinuousRendering()
	{
		// Clearing the timestamp makes the next subscription start from a zero delta, so time
		// spent stopped is not animated.
		continuousRenderingSubscription?.Dispose();
		continuousRenderingSubscription = null;
		continuousRenderingMinimumFrameInterval = TimeSpan.Zero;
		previousAnimationTimestamp = null;
	}

	private static void UpdateHeadBrushGeometry(RadialGradientBrush brush, Point center, double radiusX, double radiusY)
	{
		// Center and origin coincide, and the radii have a floor of 1 unit, so a zero-depth field
		// still gives a usable brush.
		var relativeCenter = new RelativePoint(center, RelativeUnit.Absolute);
		brush.Center = relativeCenter;
		brush.GradientOrigin = relativeCenter;
		brush.RadiusX = new RelativeScalar(Math.Max(1d, radiusX), RelativeUnit.Absolute);
		brush.RadiusY = new RelativeScalar(Math.Max(1d, radiusY), RelativeUnit.Absolute);
	}

	private static Color WithAlphaRatio(Color color, double ratio)
	{
		ratio = ratio.ClampToPercentage();
		// Scales the color's existing alpha, so alpha 200 at ratio 0.5 becomes 100; RGB is kept.
		return Color.FromArgb((byte)Math.Round(color.A * ratio), color.R, color.G, color.B);
	}

	private void InitializeThemeHandling()
	{
		// Theme variant changes can change which default stops resolve, so they clear the stop and
		// brush caches.
		Owner.ActualThemeVariantChanged += OnActualThemeVariantChanged;
	}

	private void OnActualThemeVariantChanged(object? sender, EventArgs e)
	{
		InvalidateDrawingResources();
	}

	private void OnPlatformColorValuesChanged(object? sender, EventArgs e)
	{
		// Reads the current high-contrast flag; missing settings count as not high contrast.
		UpdateIsHighContrastPreferred(platformThemeSettings?.IsHighContrast ?? false);
	}

	/// <summary>
	/// Stop copied from GradientStops, with its offset already turned into a finite, clamped value.
	/// </summary>
	private readonly struct ParsedGradientStop
	{
		public ParsedGradientStop(Color color, double offset)
		{
			Color = color;
			Offset = offset;
		}

		public Color Color { get; }

		public double Offset { get; }
	}

	/// <summary>
	/// Template for one pulse field; GetPulseFieldSlot copies it with the phase moved into that
	/// field's slot.
	/// </summary>
	private readonly struct PulseFieldSlot
	{
		public PulseFieldSlot(double phase, double length, double depth, int waveVariant, int envelopeVariant, double colorPhase, double driftScale, double opacity)
		{
			Phase = phase;
			Length = length;
			Depth = depth;
			WaveVariant = waveVariant;
			EnvelopeVariant = envelopeVariant;
			ColorPhase = colorPhase;
			DriftScale = driftScale;
			Opacity = opacity;
		}

		public double ColorPhase { get; }

		public double Depth { get; }

		public double DriftScale { get; }

		public int EnvelopeVariant { get; }

		public double Length { get; }

		public double Opacity { get; }

		public double Phase { get; }

		public int WaveVariant { get; }
	}

	/// <summary>
	/// One field's animated values at a given time; ColorPhase can exceed 1 and is normalized by
	/// the color lookups.
	/// </summary>
	private readonly struct PulseField
	{
		public PulseField(double length, double colorPhase, double depth, double opacity, double phase)
		{
			Length = length;
			ColorPhase = colorPhase;
			Depth = depth;
			Opacity = opacity;
			Phase = phase;
		}

		public double ColorPhase { get; }

		public double Depth { get; }

		public double Length { get; }

		public double Opacity { get; }

		public double Phase { get; }
	}

	/// <summary>
	/// Per-tail layout from CreateInnerGlowTailProfile. TrailDistance is the tail's fixed position
	/// as a perimeter fraction, and Length is used as a half length in units.
	/// </summary>
	private readonly struct InnerGlowTailProfile
	{
		public InnerGlowTailProfile(double length, double colorPhase, double depth, bool hasStrongReverse, bool isSeeded, double opacity, double outwardDrift, double trailDistance)
		{
			Length = length;
			ColorPhase = colorPhase;
			Depth = depth;
			HasStrongReverse = hasStrongReverse;
			IsSeeded = isSeeded;
			Opacity = opacity;
			OutwardDrift = outwardDrift;
			TrailDistance = trailDistance;
		}

		public double ColorPhase { get; }

		public double Depth { get; }

		public bool HasStrongReverse { get; }

		public bool IsSeeded { get; }

		public double Length { get; }

		public double Opacity { get; }

		public double OutwardDrift { get; }

		public double TrailDistance { get; }
	}
}
