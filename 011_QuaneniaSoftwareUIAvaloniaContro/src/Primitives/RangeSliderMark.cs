using QuaneniaSoftware.UI.Avalonia.Controls;
using global::Avalonia;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Data;
using global::Avalonia.Layout;
using global::Avalonia.Threading;
using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// Represents a mark on a <see cref="RangeSlider"/>.
/// </summary>
[TemplatePart("PART_TrackDecoration", typeof(global::Avalonia.Layout.Layoutable), IsRequired = false)]
[PseudoClasses(":horizontal", ":vertical")]
[PseudoClasses(":left", ":right", ":top", ":bottom")]
[PseudoClasses(":active")]
public class RangeSliderMark : global::Avalonia.Controls.ContentControl, IOrientedElement
{
	#region Private Fields
	internal const RangeSliderPlacement DefaultContentPlacement = RangeSliderPlacement.BottomRight;
	internal const bool DefaultIsContentVisible = true;
	internal const bool DefaultIsTrackDecorationVisible = true;

	private bool isBindingInitialized;
	private RangeSlider? owner;
	private double layoutAscent;
	private double layoutDescent;
	private global::Avalonia.Layout.Layoutable? trackDecoration;
	private int index;
	private bool isActive;

	private IDisposable? contentPlacementBinding;
	private IDisposable? isContentVisibleBinding;
	private IDisposable? isTrackDecorationVisibleBinding;
	private IDisposable? snapDistanceBinding;
	private IDisposable? valueContentConverterBinding;
	private IDisposable? valueFormatBinding;
	#endregion

	#region Static Constructors

	/// <summary>
	/// Initializes static members of the <see cref="RangeSliderMark"/> class.
	/// </summary>
	static RangeSliderMark()
	{
		// Property changed handlers
		ContentPlacementProperty.Changed.AddClassHandler<RangeSliderMark>((x, _) => x.UpdatePseudoClasses());
		OrientationProperty.Changed.AddClassHandler<RangeSliderMark>((x, _) => x.UpdatePseudoClasses());
		// Value, ValueContentConverter and ValueFormat all feed the generated content, so a change to any must re-run
		// the Content coercion, or the displayed text would stay stale.
		ValueProperty.Changed.AddClassHandler<RangeSliderMark>((x, _) => x.CoerceValue(ContentProperty));
		ValueContentConverterProperty.Changed.AddClassHandler<RangeSliderMark>((x, _) => x.CoerceValue(ContentProperty));
		ValueFormatProperty.Changed.AddClassHandler<RangeSliderMark>((x, _) => x.CoerceValue(ContentProperty));

		// Indicates that a change to ContentPlacementProperty affects the arrangement
		AffectsArrange<RangeSliderMark>(ContentPlacementProperty);

		// Override metadata
		ContentProperty.OverrideMetadata<RangeSliderMark>(
			new StyledPropertyMetadata<object?>(
				coerce: (obj, value) =>
				{
					// Content is filled only when nothing else supplied it, so explicit or bound
					// content always wins over the value text. A null result from the coerce
					// becomes value-derived content built from Value, ValueContentConverter and
					// ValueFormat.
					if ((value is null) &&
						(obj is RangeSliderMark slider))
					{
						return RangeSlider.GetValueContent(
							slider.Value,
							slider.ValueContentConverter,
							slider.ValueFormat,
							slider);
					}
					return value;
				}));
	}
	#endregion

	#region Public Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="RangeSliderMark"/> class.
	/// </summary>
	public RangeSliderMark()
	{
		// Sets the orientation and placement pseudo-classes from defaults right away, so styles
		// match before any property change handler fires.
		UpdatePseudoClasses();
		// Generates the initial value content, since the coerce callback does not run for the
		// default null Content otherwise.
		CoerceValue(ContentProperty);
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Sets <see cref="AvaloniaProperty"/> bindings to the current <see cref="Owner"/>, when available.
	/// </summary>
	private void ApplyBindings()
	{
		// Bindings are applied at most once per owner and only after initialization, because
		// GetBaseValue must already reflect locally set or styled values. Before that, a local
		// value could be overridden by the owner binding.
		if (!isBindingInitialized && IsInitialized)
		{
			// Drops any earlier owner bindings so two sources never drive the same property.
			ClearBindings();

			var owner = Owner;
			if (owner != null)
			{
				// Each setting is inherited from the owner only when the mark has no base value of
				// its own, so a value set on the mark always takes precedence over the slider-wide
				// setting.
				if (!GetBaseValue(ContentPlacementProperty).HasValue)
					contentPlacementBinding = this.BindToProperty(ContentPlacementProperty, owner, RangeSlider.MarkContentPlacementProperty, BindingMode.OneWay);

				if (!GetBaseValue(IsContentVisibleProperty).HasValue)
					isContentVisibleBinding = this.BindToProperty(IsContentVisibleProperty, owner, RangeSlider.IsMarkContentVisibleProperty, BindingMode.OneWay);

				if (!GetBaseValue(IsTrackDecorationVisibleProperty).HasValue)
					isTrackDecorationVisibleBinding = this.BindToProperty(IsTrackDecorationVisibleProperty, owner, RangeSlider.IsMarkTrackDecorationVisibleProperty, BindingMode.OneWay);

				if (!GetBaseValue(SnapDistanceProperty).HasValue)
					snapDistanceBinding = this.BindToProperty(SnapDistanceProperty, owner, RangeSlider.MarkSnapDistanceProperty, BindingMode.OneWay);

				if (!GetBaseValue(ValueContentConverterProperty).HasValue)
					valueContentConverterBinding = this.BindToProperty(ValueContentConverterProperty, owner, RangeSlider.ValueContentConverterProperty, BindingMode.OneWay);

				if (!GetBaseValue(ValueFormatProperty).HasValue)
					valueFormatBinding = this.BindToProperty(ValueFormatProperty, owner, RangeSlider.ValueFormatProperty, BindingMode.OneWay);

				// Set only when an owner exists; with no owner the flag stays false so a later
				// OnApplyTemplate or Owner assignment can retry.
				isBindingInitialized = true;
			}
		}
	}

	/// <summary>
	/// Clears <see cref="AvaloniaProperty"/> bindings to the current <see cref="Owner"/>, when applied.
	/// </summary>
	private void ClearBindings()
	{
		// Nothing to dispose unless ApplyBindings completed; disposing each subscription detaches
		// the mark from the old owner's properties.
		if (isBindingInitialized)
		{
			contentPlacementBinding?.Dispose();
			contentPlacementBinding = null;

			isContentVisibleBinding?.Dispose();
			isContentVisibleBinding = null;

			isTrackDecorationVisibleBinding?.Dispose();
			isTrackDecorationVisibleBinding = null;

			snapDistanceBinding?.Dispose();
			snapDistanceBinding = null;

			valueContentConverterBinding?.Dispose();
			valueContentConverterBinding = null;

			valueFormatBinding?.Dispose();
			valueFormatBinding = null;

			isBindingInitialized = false;
		}
	}

	/// <summary>
	/// Updates the pseudo-classes for the orientation, content placement and active state.
	/// </summary>
	private void UpdatePseudoClasses()
	{
		var orientation = Orientation;
		PseudoClasses.Set(":horizontal", orientation == Orientation.Horizontal);
		PseudoClasses.Set(":vertical", orientation == Orientation.Vertical);

		var placement = ContentPlacement;
		// Placement names are shared between orientations: TopLeft means left on a vertical slider
		// and top on a horizontal one, and BottomRight means right or bottom.
		PseudoClasses.Set(":left", orientation == Orientation.Vertical && placement == RangeSliderPlacement.TopLeft);
		PseudoClasses.Set(":right", orientation == Orientation.Vertical && placement == RangeSliderPlacement.BottomRight);
		PseudoClasses.Set(":top", orientation == Orientation.Horizontal && placement == RangeSliderPlacement.TopLeft);
		PseudoClasses.Set(":bottom", orientation == Orientation.Horizontal && placement == RangeSliderPlacement.BottomRight);

		PseudoClasses.Set(":active", IsActive);
	}
	#endregion

	#region Properties

	/// <summary>
	/// Gets or sets a value indicating whether the mark is active.
	/// </summary>
	/// <value>A value indicating whether the mark is active.</value>
	internal bool IsActive
	{
		get => isActive;
		set
		{
			// Skips redundant pseudo-class updates when the state is unchanged.
			if (value != isActive)
			{
				isActive = value;
				UpdatePseudoClasses();
			}
		}
	}

	/// <summary>
	/// Gets or sets the ascent location of the layout within the designated height.
	/// </summary>
	/// <value>The ascent location of the layout within the designated height.</value>
	internal double LayoutAscent
	{
		get => layoutAscent; private set => layoutAscent = value;
	}

	/// <summary>
	/// Gets or sets the descent location of the layout within the designated height.
	/// </summary>
	/// <value>The descent location of the layout within the designated height.</value>
	internal double LayoutDescent
	{
		get => layoutDescent; private set => layoutDescent = value;
	}

	/// <summary>
	/// Gets or sets the owning <see cref="RangeSlider"/>.
	/// </summary>
	/// <value>The owning <see cref="RangeSlider"/>.</value>
	internal RangeSlider? Owner
	{
		get => owner;
		set
		{
			// Bindings to the previous owner are removed before switching, so a mark moved between
			// sliders never keeps following the old one.
			if (owner != null)
				ClearBindings();

			owner = value;

			// With a null owner the mark keeps whatever values it last had, since bindings are
			// only cleared, not replaced.
			if (owner != null)
				ApplyBindings();
		}
	}

	/// <summary>
	/// Gets or sets the current <see cref="TrackDecoration"/>.
	/// </summary>
	/// <value>The current <see cref="TrackDecoration"/>.</value>
	internal global::Avalonia.Layout.Layoutable? TrackDecoration
	{
		get => trackDecoration;
		private set => trackDecoration = value;
	}

	/// <summary>
	/// Arranges the content of the <see cref="RangeSliderMark"/>.
	/// </summary>
	/// <param name="finalSize">The exact size that should be used to arrange the content and children.</param>
	/// <returns>The actual size that is used after the element is arranged in layout.</returns>
	protected override global::Avalonia.Size ArrangeOverride(global::Avalonia.Size finalSize)
	{
		finalSize = base.ArrangeOverride(finalSize);

		// Ascent and descent are recomputed only when the template supplied the decoration part;
		// otherwise they keep their previous values.
		if (TrackDecoration is { } trackDecoration)
		{
			var bounds = trackDecoration.Bounds;
			// Uses the decoration's centre in this mark's coordinates; if the two are not
			// connected in the visual tree the point falls back to the origin.
			var decorationLocation = trackDecoration.TranslatePoint(new global::Avalonia.Point(bounds.Width / 2, bounds.Height / 2), this)
				?? default;
			var newLayoutAscent = this.GetLocationAscent(decorationLocation);
			var newLayoutDescent = this.GetSizeAscent(finalSize);

			LayoutAscent = newLayoutAscent;
			// Descent is measured from the decoration centre to the far edge. For example, a total
			// ascent of 30 with the centre at 12 gives an ascent of 12 and a descent of 18.
			LayoutDescent = newLayoutDescent - newLayoutAscent;
		}

		return finalSize;
	}

	/// <summary>
	/// Handles when the template is applied.
	/// </summary>
	/// <param name="e">A <see cref="TemplateAppliedEventArgs"/> that contains the event data.</param>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
	{
		// The part is optional, so TrackDecoration may be null and ArrangeOverride then skips the
		// ascent and descent update.
		TrackDecoration = e.NameScope.Find<global::Avalonia.Layout.Layoutable>("PART_TrackDecoration");
		// Content is coerced again here so the generated text reflects values set before the
		// template was applied.
		CoerceValue(ContentProperty);
		// Initialization is usually complete by this point, so this call catches marks whose owner
		// was assigned too early for bindings to be applied.
		ApplyBindings();

		base.OnApplyTemplate(e);
	}

	/// <summary>
	/// Handles when a property value changes.
	/// </summary>
	/// <param name="e">A <see cref="AvaloniaPropertyChangedEventArgs"/> that contains the event data.</param>
	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
	{
		var owner = Owner;
		if (owner != null)
		{
			// A change of value or bounds moves the mark, so the owner's track is refreshed at
			// once.
			if ((e.Property == ValueProperty) || (e.Property == BoundsProperty))
				owner.UpdateTrack();
			else if (e.Property == ContentPlacementProperty)
				Dispatcher.UIThread.Post(owner.UpdateTrack);
		}

		base.OnPropertyChanged(e);
	}
	#endregion

	#region Avalonia Properties

	#region ContentPlacement
	/// <summary>
	/// Identifies the <see cref="ContentPlacement"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<RangeSliderPlacement> ContentPlacementProperty =
		AvaloniaProperty.Register<RangeSliderMark, RangeSliderPlacement>(nameof(ContentPlacement), defaultValue: RangeSliderPlacement.BottomRight);

	/// <summary>
	/// Gets or sets the <see cref="RangeSliderPlacement"/> where the content is placed.
	/// </summary>
	/// <value>The <see cref="RangeSliderPlacement"/> where the content is placed. The default value is <see cref="RangeSliderPlacement.BottomRight"/>.</value>
	public RangeSliderPlacement ContentPlacement
	{
		get => GetValue(ContentPlacementProperty);
		set => SetValue(ContentPlacementProperty, value);
	}
	#endregion

	#region Index
	/// <summary>
	/// Identifies the <see cref="Index"/> avalonia property.
	/// </summary>
	public static readonly DirectProperty<RangeSliderMark, int> IndexProperty =
		AvaloniaProperty.RegisterDirect<RangeSliderMark, int>(nameof(Index), x => x.Index);

	/// <summary>
	/// Gets or sets the index of the <see cref="RangeSliderMark"/> in its owner's mark collection.
	/// </summary>
	/// <value>The index of the <see cref="RangeSliderMark"/> in its owner's mark collection.</value>
	public int Index
	{
		get => index;
		// Only the owner assigns the index; SetAndRaise notifies listeners only when the value
		// actually changes.
		internal set => SetAndRaise(IndexProperty, ref index, value);
	}
	#endregion

	#region IsContentVisible
	/// <summary>
	/// Identifies the <see cref="IsContentVisible"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<bool> IsContentVisibleProperty =
		AvaloniaProperty.Register<RangeSliderMark, bool>(nameof(IsContentVisible), defaultValue: DefaultIsContentVisible);

	/// <summary>
	/// Gets or sets a value indicating whether the content is visible.
	/// </summary>
	/// <value>A value indicating whether the content is visible. The default value is true.</value>
	public bool IsContentVisible
	{
		get => GetValue(IsContentVisibleProperty);
		set => SetValue(IsContentVisibleProperty, value);
	}
	#endregion

	#region IsTrackDecorationVisible
	/// <summary>
	/// Identifies the <see cref="IsTrackDecorationVisible"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<bool> IsTrackDecorationVisibleProperty =
		AvaloniaProperty.Register<RangeSliderMark, bool>(nameof(IsTrackDecorationVisible), defaultValue: DefaultIsTrackDecorationVisible);

	/// <summary>
	/// Gets or sets a value indicating whether the track decoration is visible.
	/// </summary>
	/// <value>A value indicating whether the track decoration is visible. The default value is true.</value>
	public bool IsTrackDecorationVisible
	{
		get => GetValue(IsTrackDecorationVisibleProperty);
		set => SetValue(IsTrackDecorationVisibleProperty, value);
	}
	#endregion

	#region Orientation
	/// <summary>
	/// Identifies the <see cref="Orientation"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<Orientation> OrientationProperty =
		AvaloniaProperty.Register<RangeSliderMark, Orientation>(nameof(Orientation));

	/// <summary>
	/// Gets or sets the <see cref="RangeSliderMark"/>'s <see cref="Orientation"/>.
	/// </summary>
	/// <value>A value that specifies the <see cref="RangeSliderMark"/>'s orientation.</value>
	public Orientation Orientation
	{
		get => GetValue(OrientationProperty);
		set => SetValue(OrientationProperty, value);
	}
	#endregion

	#region SnapDistance
	/// <summary>
	/// Identifies the <see cref="SnapDistance"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<double> SnapDistanceProperty =
		AvaloniaProperty.Register<RangeSliderMark, double>(nameof(SnapDistance), defaultValue: 0d);

	/// <summary>
	/// Gets or sets the distance from the nearest <see cref="RangeSliderMark"/> to snap.  The distance is measured in thumb widths where 0.0 is disabled and 1.0 is exactly one thumb away.
	/// </summary>
	/// <value>The distance from the nearest <see cref="RangeSliderMark"/> to snap.  This value is used for snapping the thumb to the center of the mark.  The default value is 0.0.</value>
	public double SnapDistance
	{
		get => GetValue(SnapDistanceProperty);
		set => SetValue(SnapDistanceProperty, value);
	}
	#endregion

	#region Value
	/// <summary>
	/// Identifies the <see cref="Value"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<double> ValueProperty =
		AvaloniaProperty.Register<RangeSliderMark, double>(nameof(Value), defaultValue: 0d);

	/// <summary>
	/// Gets or sets the value of the current mark.
	/// </summary>
	/// <value>The value of the current mark.  The default value is 0.0.</value>
	public double Value
	{
		get => GetValue(ValueProperty);
		set => SetValue(ValueProperty, value);
	}
	#endregion

	#region ValueContentConverter
	/// <inheritdoc cref="RangeSlider.ValueContentConverterProperty" />
	public static readonly StyledProperty<global::Avalonia.Data.Converters.IValueConverter?> ValueContentConverterProperty =
		AvaloniaProperty.Register<RangeSliderMark, global::Avalonia.Data.Converters.IValueConverter?>(nameof(ValueContentConverter));

	/// <inheritdoc cref="RangeSlider.ValueContentConverter" />
	public global::Avalonia.Data.Converters.IValueConverter? ValueContentConverter
	{
		get => GetValue(ValueContentConverterProperty);
		set => SetValue(ValueContentConverterProperty, value);
	}
	#endregion

	#region ValueFormat
	/// <inheritdoc cref="RangeSlider.ValueFormatProperty" />
	public static readonly StyledProperty<string?> ValueFormatProperty =
		AvaloniaProperty.Register<RangeSliderMark, string?>(nameof(ValueFormat));

	/// <inheritdoc cref="RangeSlider.ValueFormat" />
	public string? ValueFormat
	{
		get => GetValue(ValueFormatProperty);
		set => SetValue(ValueFormatProperty, value);
	}
	#endregion
	#endregion

	/// <inheritdoc />
	public override string ToString() => $"{GetType().FullName}[Value='{Value}']";
}
