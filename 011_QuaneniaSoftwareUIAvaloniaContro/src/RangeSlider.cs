using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Properties.Fundamentals;
using QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Input;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Styling;
using Avalonia.Threading;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace QuaneniaSoftware.UI.Avalonia.Controls {

	/// <summary>
	/// Represents a range slider in which a selected range of values can be adjusted.
	/// </summary>
	[PseudoClasses(":horizontal", ":vertical")]
	[TemplatePart(Name = "PART_InactiveRange", Type = typeof(Layoutable))]
	[TemplatePart(Name = "PART_Container", Type = typeof(Canvas))]
	[TemplatePart(Name = "PART_ActiveRange", Type = typeof(Layoutable))]
	public class RangeSlider : TemplatedControl, IOrientedElement {
		// Members
		private readonly ObservableCollection<RangeSliderThumb> thumbs = new ObservableCollection<RangeSliderThumb>();
		private bool isIntializeCompleted;
		private Size? cachedDefaultThumbSize;
		private Canvas? containerPart;
		private double dragExtentMaximum, dragExtentMinimum;
		private RangeSliderThumb? dragSourceThumb;
		private bool isValuesCollectionCleared;
		private bool isRangeEndSpecified, isRangeStartSpecified;
		private bool isValuesSpecified;
		private Size? lastThumbSize;
		private MovementSession? movementSession;
		private PullSession? pullSession;
		private Layoutable? rangeActivePart;
		private Layoutable? rangeInactivePart;
		private double reservedSpaceAscent;
		private Rect tickBarReservedSpace;
		internal const int DefaultRoundingDecimalPlace = 8;

		/// <summary>
		/// Identifies the <see cref="IsDirectionReversed"/> property.
		/// </summary>
		public static readonly StyledProperty<bool> IsDirectionReversedProperty = AvaloniaProperty.Register<RangeSlider, bool>(nameof(IsDirectionReversed), false);

		/// <summary>
		/// Identifies the <see cref="IsInclusive"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> IsInclusiveProperty = AvaloniaProperty.Register<RangeSlider, bool>(nameof(IsInclusive), true);

		/// <summary>
		/// Identifies the <see cref="IsMarkContentVisible"/> property.
		/// </summary>
		public static readonly StyledProperty<bool> IsMarkContentVisibleProperty = AvaloniaProperty.Register<RangeSlider, bool>(nameof(IsMarkContentVisible), true);

		/// <summary>
		/// Identifies the <see cref="IsMarkTrackDecorationVisible"/> property.
		/// </summary>
		public static readonly StyledProperty<bool> IsMarkTrackDecorationVisibleProperty = AvaloniaProperty.Register<RangeSlider, bool>(nameof(IsMarkTrackDecorationVisible), true);

		/// <summary>
		/// Identifies the <see cref="IsRanged"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> IsRangedProperty = AvaloniaProperty.Register<RangeSlider, bool>(nameof(IsRanged), true);

		/// <summary>
		/// Identifies the <see cref="IsRangeDragEnabled"/> property.
		/// </summary>
		public static readonly StyledProperty<bool> IsRangeDragEnabledProperty = AvaloniaProperty.Register<RangeSlider, bool>(nameof(IsRangeDragEnabled), false);

		/// <summary>
		/// Identifies the <see cref="IsRangeEditEnabled"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> IsRangeEditEnabledProperty = AvaloniaProperty.Register<RangeSlider, bool>(nameof(IsRangeEditEnabled), false);

		/// <summary>
		/// Identifies the <see cref="IsSnapToTickEnabled"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> IsSnapToTickEnabledProperty = AvaloniaProperty.Register<RangeSlider, bool>(nameof(IsSnapToTickEnabled), false);

		/// <summary>
		/// Identifies the <see cref="IsTrackEdgeAlignedWithValue"/> property.
		/// </summary>
		public static readonly StyledProperty<bool> IsTrackEdgeAlignedWithValueProperty = AvaloniaProperty.Register<RangeSlider, bool>(nameof(IsTrackEdgeAlignedWithValue), false);

		/// <summary>
		/// Identifies the <see cref="LargeChange"/> property.
		/// </summary>
		public static readonly StyledProperty<double> LargeChangeProperty = AvaloniaProperty.Register<RangeSlider, double>(nameof(LargeChange), 10d);

		/// <summary>
		/// Identifies the <see cref="MarkContentPlacement"/> property.
		/// </summary>
		public static readonly StyledProperty<RangeSliderPlacement> MarkContentPlacementProperty = AvaloniaProperty.Register<RangeSlider, RangeSliderPlacement>(nameof(MarkContentPlacement), RangeSliderPlacement.BottomRight);

		/// <summary>
		/// Identifies the <see cref="MarkElements"/> property.
		/// </summary>
		public static readonly StyledProperty<ObservableCollection<RangeSliderMark>?> MarkElementsProperty = AvaloniaProperty.Register<RangeSlider, ObservableCollection<RangeSliderMark>?>(nameof(MarkElements));

		/// <summary>
		/// Identifies the <see cref="MarkSnapDistance"/> property.
		/// </summary>
		public static readonly StyledProperty<double> MarkSnapDistanceProperty = AvaloniaProperty.Register<RangeSlider, double>(nameof(MarkSnapDistance), 0d);

		/// <summary>
		/// Identifies the <see cref="Marks"/> property.
		/// </summary>
		public static readonly StyledProperty<AvaloniaList<double>?> MarksProperty = AvaloniaProperty.Register<RangeSlider, AvaloniaList<double>?>(nameof(Marks));

		/// <summary>
		/// Identifies the <see cref="MarkTheme"/> property.
		/// </summary>
		public static readonly StyledProperty<ControlTheme?> MarkThemeProperty = AvaloniaProperty.Register<RangeSlider, ControlTheme?>(nameof(MarkTheme));

		/// <summary>
		/// Identifies the <see cref="Maximum"/> property.
		/// </summary>
		public static readonly StyledProperty<double> MaximumProperty = AvaloniaProperty.Register<RangeSlider, double>(nameof(Maximum), DefaultMaximum, coerce: delegate (AvaloniaObject d, double baseValue) {
			// Maximum is never allowed below Minimum. A NaN or infinite value keeps the current
			// Maximum. The result is rounded so comparisons against values, which are rounded the
			// same way, line up.
			if (d is RangeSlider instance) {
				var result = IsValidValue(baseValue) ? Math.Max(baseValue, instance.Minimum) : instance.Maximum;
				result = instance.RoundToDecimalPlace(result);
				return result;
			}
			return baseValue;
		});

		/// <summary>
		/// Identifies the <see cref="Minimum"/> property.
		/// </summary>
		public static readonly StyledProperty<double> MinimumProperty = AvaloniaProperty.Register<RangeSlider, double>(nameof(Minimum), DefaultMinimum, coerce: delegate (AvaloniaObject d, double baseValue) {
			if (d is RangeSlider instance) {
				var result = IsValidValue(baseValue) ? baseValue : instance.Minimum;
				result = instance.RoundToDecimalPlace(result);

				return result;
			}
			return baseValue;
		});

		/// <summary>
		/// Identifies the <see cref="MinimumStepsBetweenThumbs"/> property.
		/// </summary>
		public static readonly StyledProperty<int> MinimumStepsBetweenThumbsProperty = AvaloniaProperty.Register<RangeSlider, int>(nameof(MinimumStepsBetweenThumbs), 0);

		/// <summary>
		/// Identifies the <see cref="Orientation"/> property.
		/// </summary>
		public static readonly StyledProperty<Orientation> OrientationProperty = AvaloniaProperty.Register<RangeSlider, Orientation>(nameof(Orientation), Orientation.Horizontal);

		/// <summary>
		/// Identifies the <see cref="OverlapKind"/> property.
		/// </summary>
		public static readonly StyledProperty<RangeSliderOverlapKind> OverlapKindProperty = AvaloniaProperty.Register<RangeSlider, RangeSliderOverlapKind>(nameof(OverlapKind), RangeSliderOverlapKind.Overlap);

		/// <summary>
		/// Identifies the <see cref="RangeEditMaximumValueCount"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<int> RangeEditMaximumValueCountProperty = AvaloniaProperty.Register<RangeSlider, int>(nameof(RangeEditMaximumValueCount), int.MaxValue);

		/// <summary>
		/// Identifies the <see cref="RangeEditMinimumValueCount"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<int> RangeEditMinimumValueCountProperty = AvaloniaProperty.Register<RangeSlider, int>(nameof(RangeEditMinimumValueCount), 1);

		/// <summary>
		/// Identifies the <see cref="RangeEnd"/> property.
		/// </summary>
		public static readonly StyledProperty<double> RangeEndProperty = AvaloniaProperty.Register<RangeSlider, double>(nameof(RangeEnd), 0d, coerce: delegate (AvaloniaObject d, double baseValue) {
			if (d is RangeSlider instance) {
				if (IsValidValue(baseValue)) {
					return instance.RoundToDecimalPlace(baseValue);
				}

				// A NaN or infinite end on a non-ranged inclusive slider falls back to Minimum. In
				// every other case the invalid value passes through. UpdateRangeFromValues relies
				// on NaN surviving here, to mark an empty range.
				if (!instance.IsRanged && instance.IsInclusive) {
					return instance.Minimum;
				}
			}
			return baseValue;
		});

		/// <summary>
		/// Identifies the <see cref="RangeStart"/> property.
		/// </summary>
		public static readonly StyledProperty<double> RangeStartProperty = AvaloniaProperty.Register<RangeSlider, double>(nameof(RangeStart), 0d, coerce: delegate (AvaloniaObject d, double baseValue) {
			if (d is RangeSlider instance) {
				if (instance.IsRanged) {
					if (IsValidValue(baseValue)) {
						return instance.RoundToDecimalPlace(baseValue);
					}
				}
				else {
					if (!instance.IsInclusive) {
						return instance.RangeEnd;
					}

					return instance.Minimum;
				}
			}
			return baseValue;
		});

		/// <summary>
		/// Identifies the <see cref="RoundingDecimalPlace"/> property.
		/// </summary>
		public static readonly StyledProperty<int?> RoundingDecimalPlaceProperty = AvaloniaProperty.Register<RangeSlider, int?>(nameof(RoundingDecimalPlace), DefaultRoundingDecimalPlace);

		/// <summary>
		/// Identifies the <see cref="SmallChange"/> property.
		/// </summary>
		public static readonly StyledProperty<double> SmallChangeProperty = AvaloniaProperty.Register<RangeSlider, double>(nameof(SmallChange), 1d);

		/// <summary>
		/// Identifies the <see cref="StepFrequency"/> property.
		/// </summary>
		public static readonly StyledProperty<double> StepFrequencyProperty = AvaloniaProperty.Register<RangeSlider, double>(nameof(StepFrequency), 0d);

		/// <summary>
		/// Identifies the <see cref="ThumbTheme"/> property.
		/// </summary>
		public static readonly StyledProperty<ControlTheme?> ThumbThemeProperty = AvaloniaProperty.Register<RangeSlider, ControlTheme?>(nameof(ThumbTheme));

		/// <summary>
		/// Identifies the <see cref="ThumbValueBadgeDisplayKinds"/> property.
		/// </summary>
		public static readonly StyledProperty<RangeSliderValueBadgeDisplayKinds> ThumbValueBadgeDisplayKindsProperty = AvaloniaProperty.Register<RangeSlider, RangeSliderValueBadgeDisplayKinds>(nameof(ThumbValueBadgeDisplayKinds), RangeSliderValueBadgeDisplayKinds.Interacting);

		/// <summary>
		/// Identifies the <see cref="ThumbValueBadgePlacement"/> property.
		/// </summary>
		public static readonly StyledProperty<RangeSliderPlacement> ThumbValueBadgePlacementProperty = AvaloniaProperty.Register<RangeSlider, RangeSliderPlacement>(nameof(ThumbValueBadgePlacement), RangeSliderPlacement.TopLeft);

		/// <summary>
		/// Identifies the <see cref="TickBarReservedSpace"/> property.
		/// </summary>
		public static readonly DirectProperty<RangeSlider, Rect> TickBarReservedSpaceProperty = AvaloniaProperty.RegisterDirect<RangeSlider, Rect>(nameof(TickBarReservedSpace), d => d.TickBarReservedSpace);

		/// <summary>
		/// Identifies the <see cref="TickBarTheme"/> property.
		/// </summary>
		public static readonly StyledProperty<ControlTheme?> TickBarThemeProperty = AvaloniaProperty.Register<RangeSlider, ControlTheme?>(nameof(TickBarTheme));

		/// <summary>
		/// Identifies the <see cref="TickFrequency"/> property.
		/// </summary>
		public static readonly StyledProperty<double> TickFrequencyProperty = AvaloniaProperty.Register<RangeSlider, double>(nameof(TickFrequency), 0d);

		/// <summary>
		/// Identifies the <see cref="TickPlacement"/> property.
		/// </summary>
		public static readonly StyledProperty<TickPlacement> TickPlacementProperty = AvaloniaProperty.Register<RangeSlider, TickPlacement>(nameof(TickPlacement), TickPlacement.None);

		/// <summary>
		/// Identifies the <see cref="Ticks"/> property.
		/// </summary>
		public static readonly StyledProperty<AvaloniaList<double>?> TicksProperty = TickBar.TicksProperty.AddOwner<RangeSlider>();

		/// <summary>
		/// Identifies the <see cref="Values"/> property.
		/// </summary>
		public static readonly StyledProperty<ObservableCollection<double>?> ValuesProperty = AvaloniaProperty.Register<RangeSlider, ObservableCollection<double>?>(nameof(Values));

		/// <summary>
		/// Identifies the <see cref="ValueContentConverter"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<IValueConverter?> ValueContentConverterProperty = AvaloniaProperty.Register<RangeSlider, IValueConverter?>(nameof(ValueContentConverter));

		/// <summary>
		/// Identifies the <see cref="ValueFormat"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<string?> ValueFormatProperty = AvaloniaProperty.Register<RangeSlider, string?>(nameof(ValueFormat));

		// Constants
		internal const double DefaultMinimum = 0d;
		internal const double DefaultMaximum = 100d;
		internal const int ThumbZIndexMinimum = 100;
		internal const int ThumbZIndexMaximum = ThumbZIndexMinimum + 99;

		/// <summary>
		/// Initializes static members of the <see cref="RangeSlider"/> class.
		/// </summary>
		static RangeSlider() {
			KeyboardNavigation.TabNavigationProperty.OverrideDefaultValue<RangeSlider>(KeyboardNavigationMode.Local);
			// These class handlers run for every instance. The handlers that check the initialized
			// flag ignore changes made before the template is applied.
			global::Avalonia.AvaloniaObjectExtensions.AddClassHandler<RangeSlider>(IsInclusiveProperty.Changed, delegate (RangeSlider x, AvaloniaPropertyChangedEventArgs _) {
				x.OnIsInclusivePropertyChanged();
			});
			global::Avalonia.AvaloniaObjectExtensions.AddClassHandler<RangeSlider>(IsRangedProperty.Changed, delegate (RangeSlider x, AvaloniaPropertyChangedEventArgs _) {
				x.OnIsRangedPropertyChanged();
			});
			global::Avalonia.AvaloniaObjectExtensions.AddClassHandler<RangeSlider>(IsDirectionReversedProperty.Changed, delegate (RangeSlider x, AvaloniaPropertyChangedEventArgs _) {
				x.OnIsDirectionReversedChanged();
			});
			global::Avalonia.AvaloniaObjectExtensions.AddClassHandler<RangeSlider>(IsTrackEdgeAlignedWithValueProperty.Changed, delegate (RangeSlider x, AvaloniaPropertyChangedEventArgs _) {
				x.OnIsTrackEdgeAlignedWithValuePropertyChanged();
			});
			global::Avalonia.AvaloniaObjectExtensions.AddClassHandler<RangeSlider>(MarkElementsProperty.Changed, delegate (RangeSlider x, AvaloniaPropertyChangedEventArgs e) {
				x.OnMarkElementsPropertyChanged(e);
			});
			global::Avalonia.AvaloniaObjectExtensions.AddClassHandler<RangeSlider>(MarksProperty.Changed, delegate (RangeSlider x, AvaloniaPropertyChangedEventArgs _) {
				x.OnMarksPropertyChanged();
			});
			global::Avalonia.AvaloniaObjectExtensions.AddClassHandler<RangeSlider>(MaximumProperty.Changed, delegate (RangeSlider x, AvaloniaPropertyChangedEventArgs e) {
				x.OnMaximumPropertyChanged(e);
			});
			global::Avalonia.AvaloniaObjectExtensions.AddClassHandler<RangeSlider>(MinimumProperty.Changed, delegate (RangeSlider x, AvaloniaPropertyChangedEventArgs e) {
				x.OnMinimumPropertyChanged(e);
			});
			global::Avalonia.AvaloniaObjectExtensions.AddClassHandler<RangeSlider>(OrientationProperty.Changed, delegate (RangeSlider x, AvaloniaPropertyChangedEventArgs _) {
				x.OnOrientationPropertyChanged();
			});
			global::Avalonia.AvaloniaObjectExtensions.AddClassHandler<RangeSlider>(RangeEndProperty.Changed, delegate (RangeSlider x, AvaloniaPropertyChangedEventArgs e) {
				x.OnRangeEndPropertyChanged(e);
			});
			global::Avalonia.AvaloniaObjectExtensions.AddClassHandler<RangeSlider>(RangeStartProperty.Changed, delegate (RangeSlider x, AvaloniaPropertyChangedEventArgs e) {
				x.OnRangeStartPropertyChanged(e);
			});
			global::Avalonia.AvaloniaObjectExtensions.AddClassHandler<RangeSlider>(ValuesProperty.Changed, delegate (RangeSlider x, AvaloniaPropertyChangedEventArgs e) {
				x.OnValuesPropertyChanged(e);
			});
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RangeSlider"/> class.
		/// </summary>
		public RangeSlider() {
			AssemblyInfo.Instance.ValidateLicense(this);
			MarkElements = new ObservableCollection<RangeSliderMark>();
			Values = new ObservableCollection<double>();
			isValuesSpecified = false;
			((INotifyCollectionChanged)this.GetThumbs()).CollectionChanged += ThumbsCollectionChanged;
			SetPseudoClasses();
		}

		private Layoutable? ActivePart {
			get {
				return rangeActivePart;
			}
			set {
				rangeActivePart = value;
			}
		}

		/// <summary>
		/// Rounds a value to the <see cref="RoundingDecimalPlace"/>, if one is specified.
		/// </summary>
		/// <param name="value">The value to round.</param>
		/// <returns>The resulting value.</returns>
		private double RoundToDecimalPlace(double value) {
			// The place count is clamped to 0..15, the range Math.Round accepts for doubles, so an
			// out-of-range setting cannot throw.
			if (RoundingDecimalPlace is int val) {
				val = val.ClampToRange(0, 15);
				return value.Round(val, RoundMode.AwayFromZero);
			}
			return value;
		}

		/// <summary>
		/// Calculates how extended the track must be beyond the thumb values in order for the thumbs to not overlap the actual minimum and maximum values.
		/// </summary>
		/// <returns>The track extent beyond the thumb values.</returns>
		private double CalculateTrackOvershootEnd() {
			if (Container is Canvas containerPart) {
				var totalExtent = this.GetSizeExtent(containerPart.Bounds);
				var thumbExtent = this.GetSizeExtent(GetDefaultThumbSize());
				// This is the usable travel for the thumb's leading edge: the container extent
				// minus one thumb extent. For example, a 220 px container with a 20 px thumb gives
				// 200 px. Abs keeps the travel non-negative when the thumb is larger than the
				// container.
				return Math.Abs(totalExtent - thumbExtent);
			}
			return 0d;
		}

		private bool CanGetTicksFromFrequency([NotNullWhen(true)] out IEnumerable<double>? ticks) {
			// An explicit Ticks list, bounded by Minimum and Maximum, is only used outside a
			// whole-range drag. During such a drag, snapping relies on frequencies only.
			if (!IsRangeDragActive() && IsSnapToTickEnabled && Ticks is AvaloniaList<double> ticks2) {
				ticks = new double[2] { Minimum, Maximum }.Concat(ticks2);
				return true;
			}
			ticks = null;
			return false;
		}

		private bool CanGetTicksFromFrequency(double referenceValue, bool includeMarkSnapTicks, [NotNullWhen(true)] out IEnumerable<double>? intervals) {
			// Explicit snapping to a positive TickFrequency takes precedence. Otherwise
			// StepFrequency drives the intervals, and a zero step means there are no intervals.
			var frequency = (IsSnapToTickEnabled && TickFrequency.IsGreaterThan(0d)) ? TickFrequency : StepFrequency;
			if (!frequency.IsZero()) {
				intervals = MakeIntervalsFromFrequency(frequency);
				return true;
			}
			intervals = null;
			return false;

			IEnumerable<double> MakeIntervalsFromFrequency(double intervalFrequency) {
				yield return Minimum;
				yield return Maximum;
				foreach (var item in GetSnapIntervals(referenceValue, intervalFrequency)) {
					yield return item;
				}
				// Grid points around each mark zone's edges are added as well, so keyboard
				// stepping can stop just outside a zone rather than skip over it.
				if (includeMarkSnapTicks && CanGetTicksFromMarkSnapDistance(out var marks)) {
					foreach (var mark in marks) {
						foreach (var item in GetSnapIntervals(RoundToDecimalPlace(mark.Value - mark.SnapDistance), intervalFrequency)) {
							yield return item;
						}
						foreach (var item in GetSnapIntervals(RoundToDecimalPlace(mark.Value + mark.SnapDistance), intervalFrequency)) {
							yield return item;
						}
					}
				}
			}
		}

		private bool CanGetTicksFromMarkSnapDistance([NotNullWhen(true)] out IEnumerable<RangeSliderMark>? marks) {
			// Mark snapping is suspended during a whole-range drag, so all thumbs shift together
			// without any of them being captured by a mark.
			if (!IsRangeDragActive() && IsMarkSnapEnabled() && MarkElements is ObservableCollection<RangeSliderMark> { Count: > 0 } markElements) {
				marks = from RangeSliderMark x in markElements
						where !x.SnapDistance.IsZero()
						orderby x.Index
						select x;
				return true;
			}
			marks = null;
			return false;
		}

		private void CoerceRangeValues() {
			this.CoerceValue(MaximumProperty);
			this.CoerceValue(MinimumProperty);
			this.CoerceValue(RangeStartProperty);
			this.CoerceValue(RangeEndProperty);
		}

		/// <summary>
		/// Gets the <see cref="Canvas"/> container.
		/// </summary>
		internal Canvas? Container {
			get {
				return containerPart;
			}
			set {
				if (containerPart != null) {
					containerPart.SizeChanged -= OnContainerSizeChanged;
					containerPart.PointerCaptureLost -= OnContainerPartPointerCaptureLost;
					containerPart.PointerMoved -= OnContainerPartPointerMoved;
					containerPart.PointerPressed -= OnContainerPartPointerPressed;
					containerPart.PointerReleased -= OnContainerPartPointerReleased;
				}
				containerPart = value;
				if (containerPart != null) {
					containerPart.SizeChanged += OnContainerSizeChanged;
					containerPart.PointerCaptureLost += OnContainerPartPointerCaptureLost;
					containerPart.PointerMoved += OnContainerPartPointerMoved;
					containerPart.PointerPressed += OnContainerPartPointerPressed;
					containerPart.PointerReleased += OnContainerPartPointerReleased;
				}
			}
		}

		/// <summary>
		/// Converts a track position pixel offset to a logical value.
		/// </summary>
		/// <param name="offset">The pixel offset.</param>
		/// <returns>The converted value.</returns>
		private double ConvertOffsetToValue(double offset) {
			// Without usable travel, the offset cannot be mapped, and 0 is returned instead of
			// dividing by zero.
			var travel = CalculateTrackOvershootEnd();
			if (travel.IsLessThanOrCloseTo(0d)) {
				return 0d;
			}
			offset = offset.ClampToRange(0d, travel);
			if (this.IsOrientationReversed()) {
				offset = travel - offset;
			}
			// The offset is mapped linearly onto the value range. With 200 px of travel, Minimum 0
			// and Maximum 100, an offset of 50 gives 25. A reversed orientation measures the
			// offset from the far end.
			var fraction = offset / travel;
			var valueOffset = (Maximum - Minimum) * fraction;
			var value = Minimum + valueOffset;
			return RoundToDecimalPlace(value);
		}

		/// <summary>
		/// Converts the provided pointer event arguments to a relative offset along the primary axis.
		/// </summary>
		/// <param name="pointerArgs">The pointer event arguments to convert.</param>
		/// <returns>The offset.</returns>
		private double ConvertPointerToOffset(PointerEventArgs pointerArgs) {
			if (Container == null) {
				throw new InvalidOperationException("Container must be defined.");
			}
			var orientatedValue = this.GetLocationExtent(pointerArgs.GetCurrentPoint(this.Container).Position);
			var sizeExtent = this.GetSizeExtent(GetDefaultThumbSize());
			// The pointer position is taken as the thumb's centre and turned into a leading-edge
			// offset by subtracting half the thumb extent, so offsets match those used for thumb
			// placement.
			return orientatedValue - sizeExtent / 2d;
		}

		/// <summary>
		/// Converts a logical value to a track position pixel offset.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns>The converted offset.</returns>
		private double ConvertValueToOffset(double value) {
			var travel = CalculateTrackOvershootEnd();
			if (travel.IsLessThanOrCloseTo(0d)) {
				return 0d;
			}
			// This is the inverse of ConvertOffsetToValue, with the value clamped first. Maximum
			// equal to Minimum gives 0/0, which is NaN.
			value = value.ClampToRange(Minimum, Maximum);
			var distance = value - Minimum;
			var range = Maximum - Minimum;
			var fraction = distance / range;
			var offset = travel * fraction;
			if (this.IsOrientationReversed()) {
				offset = travel - offset;
			}
			return offset;
		}

		private double ConvertValueToTranslation(AvaloniaObject layoutable) {
			return this.GetOrientedValue(() => Canvas.GetLeft(layoutable), () => Canvas.GetTop(layoutable));
		}

		private RangeSliderThumb? FindThumb(double value) {
			// The nearest thumb is found by on-screen offset. Ties go to the thumb with the lower
			// value.
			return (from thumb in GetThumbs()
				orderby Math.Abs(GetThumbTranslation(thumb) - value)
				select thumb).ThenBy((RangeSliderThumb x) => x.Value).FirstOrDefault();
		}

		private IEnumerable<double> GenerateSnapIntervals(double referenceValue, bool includeMarkSnapTicks, out bool hasIntervals) {
			hasIntervals = false;
			IEnumerable<double> intervals;
			if (includeMarkSnapTicks && MarkElements is ObservableCollection<RangeSliderMark> source) {
				intervals = from x in source.Where((RangeSliderMark x) => x.SnapDistance.IsGreaterThan(0d))
							select x.Value;
			}
			else {
				intervals = Array.Empty<double>();
			}
			if (CanGetTicksFromFrequency(out var ticks)) {
				hasIntervals = true;
				intervals = intervals.Concat(ticks);
			}
			else if (CanGetTicksFromFrequency(referenceValue, includeMarkSnapTicks, out var frequencyIntervals)) {
				hasIntervals = true;
				intervals = intervals.Concat(frequencyIntervals);
			}
			return intervals;
		}

		/// <summary>
		/// Returns an adjusted value by incremental delta.
		/// </summary>
		/// <param name="originalValue">Original value.</param>
		/// <param name="rangeDelta">Delta value.</param>
		/// <returns>The incremented value.</returns>
		internal double GetIncrementedValue(double originalValue, double rangeDelta) {
			if (rangeDelta.IsZero()) {
				return originalValue;
			}
			var result = SnapRangeValue(originalValue + rangeDelta);
			var isIncreasing = rangeDelta.IsGreaterThan(0d);
			// If snapping kept the value moving in the direction of the delta, the snapped value
			// is used as is. The code below runs only when snapping pulled the value back to or
			// behind the original, which happens when the delta is smaller than half the snap
			// spacing. For example, a SmallChange of 1 with ticks every 5 snaps 10 + 1 back to 10.
			if ((!isIncreasing || !result.IsLessThanOrCloseTo(originalValue)) && (isIncreasing || !result.IsGreaterThanOrCloseTo(originalValue))) {
				return result;
			}
			// A result at the end of the track in the direction of travel cannot go further, so it
			// is returned unchanged.
			if (isIncreasing && result.IsCloseTo(Maximum)) {
				return Maximum;
			}
			if (!isIncreasing && result.IsCloseTo(Minimum)) {
				return Minimum;
			}
			// Without this, the value would stay stuck on the same snap point. The code walks the
			// candidate snap points in the direction of travel and takes the first one that, once
			// snapped, is strictly beyond the original value.
			var intervals = GenerateSnapIntervals(originalValue, includeMarkSnapTicks: true, out var hasIntervals);
			if (hasIntervals) {
				foreach (var item in isIncreasing ? intervals.Where((double x) => x.IsGreaterThan(originalValue)).OrderBy((double x) => x) : intervals.Where((double x) => x.IsLessThan(originalValue)).OrderByDescending((double x) => x)) {
					result = SnapRangeValue(item);
					if (isIncreasing ? result.IsGreaterThan(originalValue) : result.IsLessThan(originalValue)) {
						break;
					}
				}
				// If no candidate gets past the original value, the value jumps to the end of the
				// track in the direction of travel so the key press still moves the thumb.
				if (isIncreasing ? result.IsLessThanOrCloseTo(originalValue) : result.IsGreaterThanOrCloseTo(originalValue)) {
					result = (isIncreasing ? Maximum : Minimum);
				}
			}
			else if (CanGetTicksFromMarkSnapDistance(out var marks)) {
				var source = marks.Where((RangeSliderMark x) => originalValue.IsBetween(RoundToDecimalPlace(x.Value - x.SnapDistance), RoundToDecimalPlace(x.Value + x.SnapDistance), false));
				result = (isIncreasing ? (from z in source
					where z.Value.IsLessThanOrCloseTo(originalValue)
					select RoundToDecimalPlace(z.Value + z.SnapDistance)).OrderByDescending((double x) => x).FirstOrDefault(Maximum) : (from y in source
					where y.Value.IsGreaterThanOrCloseTo(originalValue)
					select RoundToDecimalPlace(y.Value - y.SnapDistance)).OrderBy((double x) => x).FirstOrDefault(Minimum));
			}
			return result;
		}

		private static Size GetMeasuredSize(Layoutable layoutable) {
			return layoutable.Bounds.Size;
		}

		private IEnumerable<double> GetSnapIntervals(double referenceValue, double frequency) {
			var value = referenceValue.ClampToRange(Minimum, Maximum);
			var distance = value - Minimum;
			// The remainder is the value's distance past the last frequency step counted from
			// Minimum. When value - Minimum overflows to infinity, each side is reduced modulo the
			// frequency first so the result stays finite. For example, with Minimum 0, frequency 5
			// and value 12, the remainder is 2 and the base is 10.
			var remainder = double.IsInfinity(distance) ? ((value % frequency - Minimum % frequency) % frequency) : (distance % frequency);
			// The % operator keeps the sign of the dividend, so a negative remainder is moved into
			// [0, frequency) to keep baseValue at or below value.
			if (remainder < 0d) {
				remainder += frequency;
			}
			var baseValue = value - remainder;
			// This yields up to four candidates around the base: one step below, the base, and two
			// steps above. With base 10 and frequency 5, they are 5, 10, 15 and 20. Candidates
			// outside [Minimum, Maximum], and NaN or infinite ones, are dropped. The caller may
			// therefore get fewer than four, or none.
			for (var step = -1; step <= 2; step++) {
				var candidate = baseValue + step * frequency;
				if (!double.IsNaN(candidate) && !double.IsInfinity(candidate) && candidate >= Minimum && candidate <= Maximum) {
					yield return candidate;
				}
			}
		}

		/// <summary>
		/// Returns a default thumb size.
		/// </summary>
		/// <returns>The default thumb size.</returns>
		private Size GetDefaultThumbSize() {
			Size? size;
			size = default(Size?);
			// The size of an arranged thumb is preferred and is cached when it is non-zero.
			// Without any thumb, a throwaway thumb is measured once so the layout has a size
			// before the first value exists.
			var rangeSliderThumb = GetThumbs().FirstOrDefault((RangeSliderThumb x) => x.IsArrangeValid);
			if (rangeSliderThumb != null) {
				var bounds = rangeSliderThumb.Bounds;
				size = bounds.Size;
				if (size.Value.Width.IsGreaterThan(0d) || size.Value.Height.IsGreaterThan(0d)) {
					cachedDefaultThumbSize = size;
				}
			}
			else if (!cachedDefaultThumbSize.HasValue) {
				if (Container is Canvas containerPart) {
					var thumbs = GetThumbs();
					var size2 = thumbs.FirstOrDefault()?.DesiredSize ?? MeasureThumb();
					if (size2.Width.IsGreaterThan(0d) || size2.Height.IsGreaterThan(0d)) {
						cachedDefaultThumbSize = size2;
					}
					// The probe thumb is added to the container, so styles and a template apply,
					// and is removed again right after it is measured.
					Size MeasureThumb() {
						var measuredThumb = new RangeSliderThumb();
						containerPart.Children.Add(measuredThumb);
						measuredThumb.ApplyStyling();
						measuredThumb.ApplyTemplate();
						measuredThumb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
						var desiredSize = measuredThumb.DesiredSize;
						_ = containerPart.Children.Remove(measuredThumb);
						return desiredSize;
					}
				}
			}
			size = size ?? cachedDefaultThumbSize ?? new Size(0d, 0d);
			// A change of size reaches the tick bar reserved space. A reading that does not change
			// the size raises nothing.
			if (lastThumbSize != size) {
				lastThumbSize = size;
				OnDefaultThumbSizeChanged();
			}
			return size.Value;
		}

		private double GetThumbTranslation(RangeSliderThumb thumb) {
			return ConvertValueToTranslation(thumb);
		}

		private double GetTrackAscentPadding() {
			if (IsTrackEdgeAlignedWithValue) {
				var sizeExtent = this.GetSizeExtent(GetDefaultThumbSize());
				if (sizeExtent.IsGreaterThan(0d)) {
					// Rounding up keeps the inset on whole pixels when the thumb extent is odd.
					return (sizeExtent / 2d).Round(RoundMode.ToPositiveInfinity);
				}
			}
			return 0d;
		}

		internal static object? GetValueContent(double value, IValueConverter? converter, string? format, object context) {
			if (converter != null) {
				return converter.Convert(value, typeof(object), context, CultureInfo.CurrentCulture);
			}
			if (format != null) {
				try {
					return value.FormatNumber(format);
				}
				catch (FormatException ex) {
					return ex.Message;
				}
			}
			return value.ToString();
		}

		/// <summary>
		/// Vertical tracks have Minimum at the bottom, so they count as reversed by default.
		/// IsDirectionReversed flips that. A reversed horizontal track and a vertical track that is
		/// not reversed therefore compare the same way in every offset calculation.
		/// </summary>
		private bool IsOrientationReversed() {
			var isReversed = Orientation == Orientation.Vertical;
			if (IsDirectionReversed) {
				isReversed = !isReversed;
			}
			return isReversed;
		}

		private Layoutable? InactivePart {
			get {
				return rangeInactivePart;
			}
			set {
				rangeInactivePart = value;
			}
		}

		private bool IsRangeDragActive() {
			return movementSession != null;
		}

		private static bool IsMarkHit(PointerEventArgs e, [NotNullWhen(true)] out RangeSliderMark? mark) {
			if (e.Source is ILogical logical) {
				if (logical.FindLogicalAncestorOfType<RangeSliderMark>(true) is RangeSliderMark rangeSliderMark) {
					var trackDecoration = rangeSliderMark.TrackDecoration;
					if (trackDecoration == null || !e.IsPointerOver(trackDecoration)) {
						mark = rangeSliderMark;
						return true;
					}
				}
			}
			mark = null;
			return false;
		}

		private bool IsMarkSnapEnabled() {
			var markElements = MarkElements;
			if (markElements == null) {
				return false;
			}
			return markElements.Any((RangeSliderMark x) => x.SnapDistance.IsGreaterThan(0d));
		}

		private bool IsPushOverrideEnabled() {
			return StepFrequency.IsGreaterThan(0d);
		}

		private static bool IsValidValue(double value) {
			return !double.IsInfinity(value) && !double.IsNaN(value);
		}

		private double GetMinimumSeparationDelta() {
			if (OverlapKind == RangeSliderOverlapKind.Overlap) {
				return 0.0;
			}

			// The separation step is TickFrequency only when tick snapping is driven by frequency
			// with no explicit Ticks list. In all other cases StepFrequency is used. For example,
			// two steps of 0.5 give a separation of 1.
			var referenceValue = (IsSnapToTickEnabled && !TickFrequency.IsCloseTo(0.0) && Ticks == null) ? TickFrequency : StepFrequency;
			if (!IsValidValue(referenceValue)) {
				return 0.0;
			}

			return MinimumStepsBetweenThumbs * RoundToDecimalPlace(referenceValue);
		}

		internal bool ProcessRangeEditRemoveThumb(RangeSliderThumb thumb) {
			if (!IsRanged || !IsRangeEditEnabled) {
				return false;
			}
			if (Values is not ObservableCollection<double> values) {
				return false;
			}
			var minimumValueCount = RangeEditMinimumValueCount.ClampToNonnegative();
			// Removal is refused once the count reaches the minimum. A negative minimum counts as
			// 0.
			if (values.Count <= minimumValueCount) {
				return false;
			}
			if (thumb.IsFocused) {
				var values2 = GetThumbs().Where((RangeSliderThumb x) => x != thumb);
				// Before the focused thumb goes away, focus moves to the next thumb in tab order,
				// or else to the previous one, so keyboard focus stays inside the slider.
				var focusThumb = values2.Where((RangeSliderThumb x) => x.TabIndex > thumb.TabIndex).OrderBy((RangeSliderThumb x) => x.TabIndex).FirstOrDefault() ?? values2.Where((RangeSliderThumb x) => x.TabIndex <= thumb.TabIndex).OrderByDescending((RangeSliderThumb x) => x.TabIndex).FirstOrDefault();
				if (focusThumb != null) {
					_ = focusThumb.Focus();
				}
			}
			// Remove deletes the first entry with this value, which can belong to another thumb
			// when two values are equal.
			values.Remove(thumb.Value);
			return true;
		}

		private void OffsetThumbFromReferenceValue(RangeSliderThumb thumb, double rangeDelta) {
			if (rangeDelta.IsZero()) {
				return;
			}
			var value = thumb.Value;
			var incrementedValue = GetIncrementedValue(value, rangeDelta);
			if (!value.IsCloseTo(incrementedValue)) {
				StartMovementSession(thumb);
				try {
					var offset = ConvertValueToOffset(incrementedValue);
					ChangeThumbValue(thumb, offset);
				}
				finally {
					EndMovementSession();
				}
			}
		}

		private void PositionMarks() {
			var index = 0;
			if (MarkElements is ObservableCollection<RangeSliderMark> marks) {
				foreach (var item in from x in marks
						orderby ConvertValueToTranslation(x)
						select x) {
					item.Index = index++;
				}
			}
		}

		private void PositionThumbs() {
			var index = 0;
			foreach (var item in from x in UnsortedThumbValues
					orderby x.value
					select x.thumb) {
				item.Index = index++;
			}
		}

		private void OnContainerPartPointerCaptureLost(object? sender, PointerCaptureLostEventArgs e) {
			if (movementSession != null) {
				movementSession.End();
				movementSession = null;
			}
			if (pullSession != null) {
				pullSession.End();
				pullSession = null;
			}
		}

		/// <summary>
		/// Handles the <see cref="Control.SizeChanged"/> event of the <see cref="Container"/> part.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="SizeChangedEventArgs"/> instance containing the event data.</param>
		private void OnContainerSizeChanged(object? sender, SizeChangedEventArgs e) {
			UpdateTrack();
		}

		private void OnContainerPartPointerMoved(object? sender, PointerEventArgs e) {
			if (!e.Handled) {
				movementSession?.DragContinue(e);
			}
			if (!e.Handled) {
				pullSession?.DragContinue(e);
			}
		}

		private void OnContainerPartPointerPressed(object? sender, PointerPressedEventArgs e) {
			if (!e.Handled && Container is Canvas containerPart) {
				var keyModifiers = e.KeyModifiers;
				// A plain press on a mark, outside its track decoration, is left unhandled so the
				// release can move the nearest thumb onto the mark's value.
				if (keyModifiers == KeyModifiers.None && IsMarkHit(e, out _)) {
					return;
				}
				if (IsRanged && IsRangeEditEnabled && keyModifiers == KeyModifiers.Control) {
					// Control-click adds a value only while the count is below
					// RangeEditMaximumValueCount. At the limit, the press falls through to the
					// normal drag handling.
					if ((Values?.Count ?? 0) < RangeEditMaximumValueCount) {
						var o2 = ConvertPointerToOffset(e);
						var value = ConvertOffsetToValue(o2);
						value = SnapRangeValue(value);
						if (AddRangeEditThumb(value) && PullSession.Start(this, e, out pullSession)) {
							e.Pointer.Capture(containerPart);
						}
						e.Handled = true;
						return;
					}
				}
				if (keyModifiers == KeyModifiers.None) {
					// A press inside the active range starts a whole-range drag when that is
					// enabled. Any other press pulls the nearest thumb to the pointer.
					if (IsRangeDragEnabled && MovementSession.Start(this, e, out movementSession)) {
						e.Pointer.Capture(containerPart);
						e.Handled = true;
					}
					else if (PullSession.Start(this, e, out pullSession)) {
						e.Pointer.Capture(containerPart);
						e.Handled = true;
					}
				}
			}
		}

		private void OnContainerPartPointerReleased(object? sender, PointerReleasedEventArgs e) {
			if (!e.Handled && e.KeyModifiers == KeyModifiers.None && IsMarkHit(e, out var mark) && Container != null) {
				var orientedOffset = ConvertPointerToOffset(e);
				if (FindThumb(orientedOffset) is RangeSliderThumb rangeSliderThumb) {
					e.Handled = true;
					rangeSliderThumb.Value = mark.Value;
				}
			}
		}

		private void OnIsDirectionReversedChanged() {
			UpdateTrack();
		}

		private void OnIsInclusivePropertyChanged() {
			UpdateTrack();
			this.CoerceValue(RangeStartProperty);
			this.CoerceValue(RangeEndProperty);
		}

		private void OnIsRangedPropertyChanged() {
			if (!isIntializeCompleted) {
				return;
			}
			LayoutReferenceValues();
			UpdateRangeFromValues();
			UpdateTrack();
		}

		private void OnIsTrackEdgeAlignedWithValuePropertyChanged() {
			UpdateActiveRange();
			UpdateInactiveRange();
		}

		private void OnMarkCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
			switch (e.Action) {
				case NotifyCollectionChangedAction.Add:
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Replace:
					if (e.OldItems != null) {
						foreach (var item in e.OldItems.OfType<RangeSliderMark>()) {
							if (item.Owner == this) {
								item.Owner = null;
							}
						}
					}
					if (e.NewItems != null) {
						foreach (var item in e.NewItems.OfType<RangeSliderMark>()) {
							if (item.Owner != this) {
								item.Owner = this;
							}
						}
					}
					RefreshMarkInstances();
					break;
				case NotifyCollectionChangedAction.Reset:
					// A Reset carries no old items, so ownership could not be released, and it is
					// rejected.
					throw new NotSupportedException();
			}
		}

		private void OnMarkElementsPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
			if (e.OldValue is ObservableCollection<RangeSliderMark> oldCollection) {
				oldCollection.CollectionChanged -= OnMarkCollectionChanged;
			}
			if (e.NewValue is ObservableCollection<RangeSliderMark> newCollection) {
				newCollection.CollectionChanged += OnMarkCollectionChanged;
			}
			RefreshMarkInstances();
		}

		private void OnMarksPropertyChanged() {
			if (!isIntializeCompleted) {
				return;
			}
			RefreshMarkScale();
		}

		private void OnMaximumPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
			if (!isIntializeCompleted) {
				return;
			}
			var value = (double)e.NewValue!;
			value = RoundToDecimalPlace(value);
			if (Minimum > value) {
				Minimum = value;
			}
			if (RangeEnd > value) {
				RangeEnd = value;
			}
			if (RangeStart > value) {
				RangeStart = value;
			}
		}

		private void OnMinimumPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
			if (!isIntializeCompleted) {
				return;
			}
			var value = (double)e.NewValue!;
			var narrowedValue = RoundToDecimalPlace(value);
			if (Maximum < narrowedValue) {
				Maximum = narrowedValue;
			}
			if (RangeStart < narrowedValue) {
				RangeStart = narrowedValue;
			}
			if (RangeEnd < narrowedValue) {
				RangeEnd = narrowedValue;
			}
		}

		private void OnOrientationPropertyChanged() {
			// Thumb size depends on orientation, so the cached size is cleared and measured again.
			cachedDefaultThumbSize = default;
			SetPseudoClasses();
		}

		private void OnRangeEndPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
			isRangeEndSpecified = true;
			if (!isIntializeCompleted) {
				return;
			}
			var unroundedValue = (double)e.NewValue!;
			var value = RoundToDecimalPlace(unroundedValue);
			value = SnapRangeValue(value).ClampToRange(Minimum, Maximum);
			if (Values is ObservableCollection<double> { Count: > 0 } source) {
				// RangeEnd always maps to the largest entry in Values. When several entries tie,
				// IndexOf picks the first of them. Every other entry above the new end is pulled
				// down to it, so RangeEnd stays the maximum.
				var maximumIndex = source.IndexOf(source.Max<double>());
				if (maximumIndex >= 0 && source[maximumIndex] != value) {
					source[maximumIndex] = value;
				}
				for (var i = 0; i < source.Count; i++) {
					if (i != maximumIndex && source[i] > value) {
						source[i] = value;
					}
				}
				return;
			}
			// With Values empty, setting RangeEnd seeds the collection with that value. This does
			// not happen right after the list was cleared by the user, or when the value is NaN or
			// infinite.
			if (!isValuesCollectionCleared && IsValidValue(value)) {
				if (Values == null) {
					Values = new ObservableCollection<double>();
				}
				Values.Add(value);
			}
		}

		private void OnRangeStartPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
			isRangeStartSpecified = true;
			if (!isIntializeCompleted) {
				return;
			}
			var unroundedValue = (double)e.NewValue!;
			var value = RoundToDecimalPlace(unroundedValue);
			value = SnapRangeValue(value).ClampToRange(Minimum, Maximum);
			// A non-ranged inclusive slider has no start thumb, since RangeStart is coerced to
			// Minimum. In that case the start is not written into Values.
			if (IsRanged || !IsInclusive) {
				if (Values is ObservableCollection<double> { Count: > 0 } source) {
					// This mirrors the RangeEnd handler: the smallest entry is replaced, and every
					// other entry is raised to at least the new start.
					var minimumIndex = source.IndexOf(source.Min<double>());
					if (minimumIndex >= 0 && source[minimumIndex] != value) {
						source[minimumIndex] = value;
					}
					for (var i = 0; i < source.Count; i++) {
						if (i != minimumIndex && source[i] < value) {
							source[i] = value;
						}
					}
					return;
				}
				if (!isValuesCollectionCleared && IsValidValue(value)) {
					if (Values == null) {
						Values = new ObservableCollection<double>();
					}
					Values.Add(value);
				}
			}
		}

		private void OnThumbDragCompleted(object? sender, VectorEventArgs e) {
			EndMovementSession();
		}

		private void OnThumbDragDelta(object? sender, VectorEventArgs e) {
			if (sender is RangeSliderThumb thumb) {
				var orientedOffset = this.GetLocationExtent(thumb.LastDragAbsolutePosition);
				ChangeThumbValue(thumb, orientedOffset);
			}
		}

		private void OnThumbDragStarted(object? sender, VectorEventArgs e) {
			if (sender is RangeSliderThumb thumb) {
				StartMovementSession(thumb);
			}
		}

		private void OnThumbKeyDown(object? sender, KeyEventArgs e) {
			var source = sender as RangeSliderThumb;
			var keyModifiers = e.KeyModifiers;
			if (!e.Handled && keyModifiers == KeyModifiers.None && source != null) {
				var value = source.Value;
				switch (e.Key) {
					case Key.Left:
					case Key.Up:
						// Left/Up decrease the value on a normal horizontal track. Where the
						// orientation is reversed, the sign flips, so the key moves the thumb in
						// its on-screen direction.
						OffsetThumbFromReferenceValue(source, this.IsOrientationReversed() ? SmallChange : (0.0 - SmallChange));
						e.Handled = true;
						break;
					case Key.Down:
					case Key.Right:
						OffsetThumbFromReferenceValue(source, this.IsOrientationReversed() ? (0.0 - SmallChange) : SmallChange);
						e.Handled = true;
						break;
					case Key.PageUp:
						// On a vertical track, PageUp raises the value unless the direction is
						// reversed. This follows the value direction rather than the on-screen
						// direction used by the arrow keys.
						if (Orientation == Orientation.Vertical) {
							OffsetThumbFromReferenceValue(source, (IsDirectionReversed ? (0.0 - LargeChange) : LargeChange));
						}
						else {
							OffsetThumbFromReferenceValue(source, this.IsOrientationReversed() ? (0.0 - LargeChange) : LargeChange);
						}
						e.Handled = true;
						break;
					case Key.PageDown:
						if (Orientation == Orientation.Vertical) {
							OffsetThumbFromReferenceValue(source, (IsDirectionReversed ? LargeChange : (0.0 - LargeChange)));
						}
						else {
							OffsetThumbFromReferenceValue(source, this.IsOrientationReversed() ? LargeChange : (0.0 - LargeChange));
						}
						e.Handled = true;
						break;
					case Key.Home:
						// When thumbs are kept apart, only the lowest thumb may jump to Minimum,
						// so Home cannot push a thumb past its neighbours.
						if (!IsRanged || OverlapKind == RangeSliderOverlapKind.Overlap) {
							source.Value = Minimum;
						}
						else if (!GetThumbs().Any((RangeSliderThumb x) => x.Value.IsLessThan(source.Value))) {
							source.Value = Minimum;
						}
						break;
					case Key.End:
						if (!IsRanged || OverlapKind == RangeSliderOverlapKind.Overlap) {
							source.Value = Maximum;
						}
						else if (!GetThumbs().Any((RangeSliderThumb x) => x.Value.IsGreaterThan(source.Value))) {
							source.Value = Maximum;
						}
						break;
					case Key.Delete:
						e.Handled = ProcessRangeEditRemoveThumb(source);
						break;
					case Key.Insert:
						if ((Values?.Count ?? 0) < RangeEditMaximumValueCount) {
							e.Handled = AddRangeEditThumb(source.Value);
						}
						break;
				}
				// Only a real change is reported, so keys that leave the value alone, such as Home
				// on a blocked thumb, raise no notification.
				if (!value.IsCloseTo(source.Value)) {
					source.NotifyValueChangedByKeyboard();
				}
			}
		}

		private void OnThumbLoaded(object? sender, RoutedEventArgs e) {
			if (sender is RangeSliderThumb thumb) {
				RepositionThumb(thumb);
			}
		}

		private void OnThumbPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
			if (e.Property != RangeSliderThumb.ValueProperty) {
				return;
			}
			if (sender is RangeSliderThumb thumb) {
				ThumbOnValueChanged(thumb);
			}
		}

		private void ThumbsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
			switch (e.Action) {
				case NotifyCollectionChangedAction.Add:
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Replace:
					if (e.OldItems != null) {
						foreach (var item in e.OldItems.OfType<RangeSliderThumb>()) {
							ConfigureThumb(item, shouldSubscribe: false);
						}
					}
					if (e.NewItems != null) {
						foreach (var item in e.NewItems.OfType<RangeSliderThumb>()) {
							ConfigureThumb(item, shouldSubscribe: true);
						}
						break;
					}
					break;
				case NotifyCollectionChangedAction.Reset:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Occurs when the default thumb size changes.
		/// </summary>
		private void OnDefaultThumbSizeChanged() {
			UpdateTickBarReservedSpace();
		}

		private void ThumbOnValueChanged(RangeSliderThumb thumb) {
			var value = thumb.Value;
			var values = Values;
			// The thumb's value is written back to its own slot in Values. That write is then
			// handled by the posted collection handler.
			if (values != null && 0 <= thumb.ValueIndex && thumb.ValueIndex < values.Count && values[thumb.ValueIndex] != value) {
				values[thumb.ValueIndex] = value;
			}
			UpdateRangeFromValues();
			UpdateTrack();
		}

		/// <summary>
		/// Handles the <see cref="Values"/> collection changed event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
		private void ValuesCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
			isValuesSpecified = true;
			if (!isIntializeCompleted) {
				return;
			}
			// The work is posted to the dispatcher so it runs after the collection change has
			// finished. The handler below writes back into the same collection, which
			// ObservableCollection forbids while it is still raising CollectionChanged.
			global::Avalonia.Threading.Dispatcher.UIThread.Post(() => {
				try {
					if (Values is ObservableCollection<double> source) {
						int addedCount;
						int removedCount;
						RangeSliderThumb? rangeSliderThumb;
						switch (e.Action) {
						case NotifyCollectionChangedAction.Add:
							addedCount = e.NewItems?.Count ?? 0;
							// Each thumb keeps the index of its value in Values. An insert before
							// the end shifts the indexes of later thumbs up by the number of
							// inserted items, for example from 2 to 3 after one insert at index 1.
							// Appends leave existing indexes unchanged.
							if (addedCount > 0 && addedCount + e.NewStartingIndex < source.Count) {
								foreach (var laterThumb in thumbs.Where((RangeSliderThumb x) => x.ValueIndex >= e.NewStartingIndex)) {
									laterThumb.ValueIndex += addedCount;
								}
							}
							break;
						case NotifyCollectionChangedAction.Remove:
							removedCount = e.OldItems?.Count ?? 0;
							// A removal shifts the indexes of later thumbs down. The thumb of the
							// removed item is removed later by LayoutReferenceValues.
							if (removedCount > 0) {
								foreach (var laterThumb in thumbs.Where((RangeSliderThumb x) => x.ValueIndex >= e.OldStartingIndex)) {
									laterThumb.ValueIndex -= removedCount;
								}
							}
							break;
						case NotifyCollectionChangedAction.Move:
							rangeSliderThumb = thumbs.FirstOrDefault((RangeSliderThumb x) => x.ValueIndex == e.OldStartingIndex);
							if (rangeSliderThumb != null) {
								rangeSliderThumb.ValueIndex = e.NewStartingIndex;
							}
							break;
						}
						// This flag is checked while the range properties are re-synchronised
						// below. When Values has just emptied, it stops the RangeStart/RangeEnd
						// handlers from adding a value back. The finally block resets it even if
						// the update throws.
						isValuesCollectionCleared = (source.Count == 0);
						IList? list = e.NewItems;
						if (list != null) {
							var endIndex = e.NewStartingIndex + list.Count;
							// New items are clamped and rounded in place. Each write raises
							// another change, which runs this handler again, but the IsCloseTo
							// guard stops that from repeating.
							for (var i = e.NewStartingIndex; i < endIndex; i++) {
								var value = source[i];
								var roundedValue = RoundToDecimalPlace(value.ClampToRange(Minimum, Maximum));
								if (!value.IsCloseTo(roundedValue)) {
									source[i] = roundedValue;
								}
							}
						}
					}
					UpdateRangeFromValues();
					LayoutReferenceValues();
				}
				finally {
					isValuesCollectionCleared = false;
				}
			});
		}

		private void OnValuesPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
			isValuesSpecified = true;
			if (e.OldValue is ObservableCollection<double> oldCollection) {
				oldCollection.CollectionChanged -= ValuesCollectionChanged;
			}
			if (e.NewValue is ObservableCollection<double> newCollection) {
				newCollection.CollectionChanged += ValuesCollectionChanged;
			}
			if (!isIntializeCompleted) {
				return;
			}
			UpdateRangeFromValues();
			LayoutReferenceValues();
		}

		private bool AddRangeEditThumb(double value) {
			if (IsRanged && IsRangeEditEnabled) {
				if (Values == null) {
					Values = new ObservableCollection<double>();
				}
				Values.Add(value);
				var itemIndex = Values.Count - 1;
				LayoutReferenceValues();

				// The new thumb is looked up by value and by its index as the last entry. If that
				// fails, any thumb with the same value is taken, so focus still moves when the
				// index differs.
				var newThumb = (from x in GetThumbs()
					where x.Value == value && x.ValueIndex == itemIndex
					select x).FirstOrDefault() ?? (from x in GetThumbs()
					where x.Value == value
					select x).FirstOrDefault();
				if (newThumb != null) {
					_ = newThumb.Focus();
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Changes a thumb by a provided pixel offset.
		/// </summary>
		/// <param name="thumb">The thumb to change.</param>
		/// <param name="offset">The pixel offset.</param>
		private void ChangeThumbValue(RangeSliderThumb thumb, double offset) {
			// The clamp to the drag extents happens before arranging, so the thumb is drawn at the
			// restrained position and its value is read back from that same position.
			offset = ApplyThumbBoundaryRestraints(offset, dragExtentMinimum, dragExtentMaximum);
			ArrangeThumb(thumb, offset);
			var incrementedValue = ConvertOffsetToValue(offset);
			thumb.Value = incrementedValue;
			// Thumbs are pushed one after another, away from the moved thumb. Each pushed thumb is
			// placed one separation beyond the previous one, and the walk stops at the first thumb
			// that is already far enough away.
			if (IsRanged && OverlapKind == RangeSliderOverlapKind.Push) {
				var otherThumbs = (from x in GetThumbs()
					where x != thumb
					select x).ToArray();
				var separation = GetMinimumSeparationDelta();
				var lowerThumbs = otherThumbs.Where((RangeSliderThumb x) => x.Index < thumb.Index).OrderByDescending((RangeSliderThumb x) => x.Index);
				// The direction of the separation follows the screen order. Index order rises with
				// screen offset, so on a reversed track lower-index thumbs hold higher values.
				double lowerStep = IsOrientationReversed() ? separation : (0.0 - separation);
				var lowerValue = RoundToDecimalPlace(incrementedValue + lowerStep);
				foreach (var lowerThumb in lowerThumbs) {
					if (!IsOrientationReversed() && lowerThumb.Value.IsLessThanOrCloseTo(lowerValue)) {
						break;
					}
					if (IsOrientationReversed() && lowerThumb.Value.IsGreaterThanOrCloseTo(lowerValue)) {
						break;
					}
					lowerThumb.Value = lowerValue;
					lowerValue = RoundToDecimalPlace(lowerValue + lowerStep);
				}
				var higherThumbs = otherThumbs.Where((RangeSliderThumb x) => x.Index > thumb.Index).OrderBy((RangeSliderThumb x) => x.Index);
				var higherStep = IsOrientationReversed() ? (0.0 - separation) : separation;
				var higherValue = RoundToDecimalPlace(incrementedValue + higherStep);
				foreach (var higherThumb in higherThumbs) {
					if (!IsOrientationReversed() && higherThumb.Value.IsGreaterThanOrCloseTo(higherValue)) {
						break;
					}
					if (IsOrientationReversed() && higherThumb.Value.IsLessThanOrCloseTo(higherValue)) {
						break;
					}
					higherThumb.Value = higherValue;
					higherValue = RoundToDecimalPlace(higherValue + higherStep);
				}
			}
		}

		private void EndMovementSession() {
			dragExtentMaximum = double.NaN;
			dragExtentMinimum = double.NaN;
			dragSourceThumb = default(RangeSliderThumb?);
			UpdateTrack();
			PositionThumbs();
		}

		/// <summary>
		/// Starts a thumb movement session.
		/// </summary>
		/// <param name="sourceThumb">The thumb about to be moved.</param>
		private void StartMovementSession(RangeSliderThumb sourceThumb) {
			dragSourceThumb = sourceThumb;
			if (dragSourceThumb != null) {
				double separation;

				// The zero member of the overlap enum limits the drag to the space between the
				// neighbouring thumbs, keeping the minimum separation away from each of them.
				// Neighbours are chosen by Index, which is their sorted position on screen.
				if (OverlapKind == default(RangeSliderOverlapKind)) {
					var otherThumbs = thumbs.Where((RangeSliderThumb thumb) => thumb != sourceThumb).ToArray();
					separation = GetMinimumSeparationDelta();
					var previousThumb = otherThumbs.Where((RangeSliderThumb thumb) => thumb.Index < sourceThumb.Index).OrderByDescending((RangeSliderThumb thumb) => thumb.Index).FirstOrDefault();
					dragExtentMinimum = 0d;
					if (previousThumb != null) {
						if (separation.IsGreaterThan(0.0)) {
							var offsetMaximum = IsOrientationReversed() ? previousThumb.Value - separation : previousThumb.Value + separation;
							dragExtentMinimum = ConvertValueToOffset(offsetMaximum);
						}
						else {
							dragExtentMinimum = GetThumbTranslation(previousThumb);
						}
					}
					var nextThumb = otherThumbs.Where((RangeSliderThumb thumb) => thumb.Index > sourceThumb.Index).OrderBy((RangeSliderThumb thumb) => thumb.Index).FirstOrDefault();
					dragExtentMaximum = CalculateTrackOvershootEnd();
					if (nextThumb != null) {
						if (separation.IsGreaterThan(0.0)) {
							var offsetMinimum = IsOrientationReversed() ? nextThumb.Value + separation : nextThumb.Value - separation;
							dragExtentMaximum = ConvertValueToOffset(offsetMinimum);
						}
						else {
							dragExtentMaximum = GetThumbTranslation(nextThumb);
						}
					}
					// If the neighbours sit closer together than the separation allows, the
					// maximum can fall below the minimum. Raising it to the minimum leaves a
					// zero-width drag range instead of an inverted one.
					dragExtentMaximum = Math.Max(dragExtentMinimum, dragExtentMaximum);
				}
				else {
					dragExtentMinimum = 0d;
					dragExtentMaximum = CalculateTrackOvershootEnd();
					var pushSeparation = GetMinimumSeparationDelta();
					if (OverlapKind == RangeSliderOverlapKind.Push && pushSeparation.IsGreaterThan(0.0)) {
						// In push mode, the thumb's travel shrinks by one separation width for
						// each thumb it would push ahead of it. For example, a 2 px separation
						// with three thumbs below keeps the thumb at least 6 px from the start.
						var separationOffset = ConvertValueToOffset(Minimum + pushSeparation) - ConvertValueToOffset(Minimum);
						var lowerThumbsOffset = thumbs.Count((RangeSliderThumb thumb) => thumb.Index < sourceThumb.Index) * separationOffset;
						var higherThumbsOffset = thumbs.Count((RangeSliderThumb thumb) => thumb.Index > sourceThumb.Index) * separationOffset;
						dragExtentMinimum += lowerThumbsOffset;
						dragExtentMaximum -= higherThumbsOffset;
					}
				}
			}
		}

		/// <summary>
		/// Sets the position of an element along the secondary axis.
		/// </summary>
		/// <param name="element">The element to position.</param>
		/// <param name="offset">The offset.</param>
		private void SetAscentOffset(AvaloniaObject element, double offset) {
			this.PerformOrientedAction(() => Canvas.SetTop(element, offset), () => Canvas.SetLeft(element, offset));
		}

		/// <summary>
		/// Sets the position of an element along the primary axis.
		/// </summary>
		/// <param name="element">The element to position.</param>
		/// <param name="offset">The offset.</param>
		private void SetExtentOffset(AvaloniaObject element, double offset) {
			this.PerformOrientedAction(() => Canvas.SetLeft(element, offset), () => Canvas.SetTop(element, offset));
		}

		/// <summary>
		/// Arranges a mark so that its center aligns with the center of a thumb at the provided offset.
		/// </summary>
		/// <param name="mark">The mark to arrange.</param>
		/// <param name="offset">The pixel offset.</param>
		private void ArrangeMark(RangeSliderMark mark, double offset) {
			Layoutable target = mark.TrackDecoration ?? mark;
			// The mark's visual centre, or the centre of its track decoration if it has one, is
			// lined up with the thumb centre for the mark's value.
			var center = target.TranslatePoint(new Point(target.Bounds.Width / 2d, target.Bounds.Height / 2d), mark)!.Value;
			var extentOffset = offset;
			extentOffset += this.GetSizeExtent(GetDefaultThumbSize()) / 2d;
			extentOffset -= this.GetLocationExtent(center);
			SetExtentOffset(mark, extentOffset);
			// LayoutAscent is the part of the mark above the track centre line.
			var ascentOffset = TickBarAscentPadding - mark.LayoutAscent;
			SetAscentOffset(mark, ascentOffset);
		}

		/// <summary>
		/// Arranges a thumb at the provided offset.
		/// </summary>
		/// <param name="thumb">The thumb to arrange.</param>
		/// <param name="offset">The pixel offset.</param>
		private void ArrangeThumb(RangeSliderThumb thumb, double offset) {
			SetExtentOffset(thumb, offset);
			var halfAscent = this.GetSizeAscent(GetDefaultThumbSize()) / 2d;
			SetAscentOffset(thumb, TickBarAscentPadding - halfAscent);
		}

		private void ConfigureThumb(RangeSliderThumb thumb, bool shouldSubscribe) {
			if (thumb == null) {
				return;
			}
			if (shouldSubscribe) {
				thumb.DragCompleted += OnThumbDragCompleted;
				thumb.DragDelta += OnThumbDragDelta;
				thumb.DragStarted += OnThumbDragStarted;
				thumb.KeyDown += OnThumbKeyDown;
				thumb.Loaded += OnThumbLoaded;
				thumb.PropertyChanged += OnThumbPropertyChanged;
				return;
			}
			thumb.DragCompleted -= OnThumbDragCompleted;
			thumb.DragDelta -= OnThumbDragDelta;
			thumb.DragStarted -= OnThumbDragStarted;
			thumb.KeyDown -= OnThumbKeyDown;
			thumb.Loaded -= OnThumbLoaded;
			thumb.PropertyChanged -= OnThumbPropertyChanged;
		}

		/// <summary>
		/// Restrains an offset to the provided boundaries, honoring any snapping.
		/// </summary>
		/// <param name="offset">The pixel offset.</param>
		/// <param name="minimum">The minimum offset.</param>
		/// <param name="maximum">The maximum offset.</param>
		/// <returns>The restrained offset.</returns>
		private double ApplyThumbBoundaryRestraints(double offset, double minimum, double maximum) {
			// A snapped value can land outside the allowed extents. In that case it is moved one
			// step back inside, using StepFrequency. If it still does not fit, the unsnapped
			// clamped offset is used.
			offset = offset.ClampToRange(minimum, maximum);
			if (IsPushOverrideEnabled() || IsSnapToTickEnabled || IsMarkSnapEnabled()) {
				var value = ConvertOffsetToValue(offset);
				var snappedValue = SnapRangeValue(value);
				var minimumValue = ConvertOffsetToValue(minimum);
				// On a reversed track, larger values sit nearer offset 0, so the comparisons
				// against the extent values are mirrored.
				if (IsOrientationReversed() && snappedValue.IsGreaterThan(minimumValue)) {
					snappedValue = RoundToDecimalPlace(snappedValue - StepFrequency);
				}
				else if (!IsOrientationReversed() && snappedValue.IsLessThan(minimumValue)) {
					snappedValue = RoundToDecimalPlace(snappedValue + StepFrequency);
				}
				var maximumValue = ConvertOffsetToValue(maximum);
				if (IsOrientationReversed() && snappedValue.IsLessThan(maximumValue)) {
					snappedValue = RoundToDecimalPlace(snappedValue + StepFrequency);
				}
				else if (!IsOrientationReversed() && snappedValue.IsGreaterThan(maximumValue)) {
					snappedValue = RoundToDecimalPlace(snappedValue - StepFrequency);
				}
				var snappedOffset = ConvertValueToOffset(snappedValue);
				if (snappedOffset.IsBetween(minimum, maximum, true)) {
					return snappedOffset;
				}
			}
			return offset;
		}

		/// <summary>
		/// Snaps a value to the nearest mark, tick, or step, if any apply.
		/// </summary>
		/// <param name="value">The value to snap.</param>
		/// <returns>The snapped value.</returns>
		internal double SnapRangeValue(double value) {
			// Mark snap zones take precedence over ticks and steps. The first zone containing the
			// value, in mark index order, wins, and the zone edges themselves are excluded.
			if (CanGetTicksFromMarkSnapDistance(out var marks)) {
				var roundedValue = RoundToDecimalPlace(value);
				foreach (var mark in marks) {
					if (roundedValue.IsBetween(RoundToDecimalPlace(mark.Value - mark.SnapDistance), RoundToDecimalPlace(mark.Value + mark.SnapDistance), false)) {
						value = RoundToDecimalPlace(mark.Value).ClampToRange(Minimum, Maximum);
						return value;
					}
				}
			}
			// Mark values are left out here because the zone check above already handled them.
			var intervals = GenerateSnapIntervals(value, false, out var hasIntervals);
			if (hasIntervals) {
				// Ties in distance go to the lower candidate. With no candidates at all, the
				// result falls back to Minimum.
				var closestValue = intervals.OrderBy((double x) => Math.Abs(x - value)).ThenBy((double x) => x).FirstOrDefault(Minimum);
				return RoundToDecimalPlace(closestValue);
			}
			return value;
		}

		private ObservableCollection<RangeSliderThumb> GetThumbs() {
			return thumbs;
		}

		/// <summary>
		/// Returns a tuple containing a collection of unsorted thumbs along with their current offset.
		/// </summary>
		private IEnumerable<(RangeSliderThumb thumb, double value)> UnsortedThumbValues {
			get {
				return GetThumbs().Select((RangeSliderThumb thumb) => (thumb, GetThumbTranslation(thumb)));
			}
		}

		/// <summary>
		/// Gets the <see cref="TickBar"/> ascent padding.
		/// </summary>
		private double TickBarAscentPadding {
			get {
				return reservedSpaceAscent;
			}
			set {
				reservedSpaceAscent = value;
			}
		}

		/// <summary>
		/// Updates the position and size of the active range part.
		/// </summary>
		private void UpdateActiveRange() {
			if (Container is Canvas container && ActivePart is Layoutable activePart) {
				activePart.IsVisible = IsInclusive;
				if (!IsInclusive) {
					return;
				}
				var halfAscent = this.GetSizeAscent(GetMeasuredSize(activePart)) / 2d;
				SetAscentOffset(activePart, TickBarAscentPadding - halfAscent);
				var startOffset = 0d;
				var endOffset = 0d;
				if (IsRanged) {
					var sortedThumbs = GetThumbs().OrderBy((RangeSliderThumb x) => x.Value).ToList();
					if (sortedThumbs.FirstOrDefault() is RangeSliderThumb firstThumb) {
						startOffset = ConvertValueToTranslation(firstThumb) + this.GetSizeExtent(GetMeasuredSize(firstThumb)) / 2d;
					}
					if (sortedThumbs.LastOrDefault() is RangeSliderThumb lastThumb) {
						endOffset = ConvertValueToTranslation(lastThumb) + this.GetSizeExtent(GetMeasuredSize(lastThumb)) / 2d;
					}
				}
				else if (GetThumbs().FirstOrDefault() is RangeSliderThumb thumb) {
					// A single thumb's active part runs from the track edge where Minimum sits,
					// inset by the edge padding, to the thumb's centre.
					startOffset = IsOrientationReversed() ? this.GetSizeExtent(GetMeasuredSize(container)) - GetTrackAscentPadding() : 0d + GetTrackAscentPadding();
					endOffset = ConvertValueToTranslation(thumb) + this.GetSizeExtent(GetMeasuredSize(thumb)) / 2d;
				}
				SetExtentOffset(activePart, Math.Min(startOffset, endOffset));
				var length = Math.Abs(endOffset - startOffset);
				this.PerformOrientedAction(() => activePart.Width = length, () => activePart.Height = length);
			}
		}

		/// <summary>
		/// Updates the position and size of the inactive range part.
		/// </summary>
		private void UpdateInactiveRange() {
			if (Container is Canvas container && InactivePart is Layoutable inactivePart) {
				var offset = 0d;
				var length = this.GetSizeExtent(GetMeasuredSize(container));
				var padding = GetTrackAscentPadding();
				// With edge alignment, the inactive track is inset by half a thumb at each end.
				// For example, with a 300 px container and a 10 px padding, the track starts at 10
				// px and is 280 px long.
				if (!padding.IsZero()) {
					offset += padding;
					length = Math.Abs(length - 2d * padding);
				}
				SetExtentOffset(inactivePart, offset);
				this.PerformOrientedAction(() => inactivePart.Width = length, () => inactivePart.Height = length);
				var halfAscent = this.GetSizeAscent(GetMeasuredSize(inactivePart)) / 2d;
				SetAscentOffset(inactivePart, TickBarAscentPadding - halfAscent);
			}
		}

		/// <summary>
		/// Regenerates the <see cref="MarkElements"/> from the <see cref="Marks"/> values.
		/// </summary>
		private void RefreshMarkScale() {
			var existingMarks = MarkElements?.ToArray();
			if (existingMarks != null) {
				foreach (var mark in existingMarks) {
					MarkElements!.Remove(mark);
				}
			}
			if (Marks is AvaloniaList<double> marks) {
				if (MarkElements == null) {
					MarkElements = new ObservableCollection<RangeSliderMark>();
				}
				foreach (var value in marks) {
					MarkElements.Add(new RangeSliderMark() { Value = value });
				}
			}
		}

		private void RepositionMark(RangeSliderMark mark) {
			var offset = ConvertValueToOffset(mark.Value);
			ArrangeMark(mark, offset);
		}

		/// <summary>
		/// Updates <see cref="RangeStart"/> and <see cref="RangeEnd"/> from the <see cref="Values"/>.
		/// </summary>
		private void UpdateRangeFromValues() {
			// An empty or null Values gives NaN for both range ends. The coercion keeps that NaN
			// in ranged mode.
			if (Values is ObservableCollection<double> { Count: > 0 } values) {
				// RangeStart and RangeEnd are the minimum and maximum of Values, whatever order
				// the entries are in.
				RangeStart = values.Min();
				RangeEnd = values.Max();
				return;
			}
			RangeStart = double.NaN;
			RangeEnd = double.NaN;
		}

		/// <summary>
		/// Creates, updates, and removes thumbs so that they match the <see cref="Values"/>.
		/// </summary>
		private void LayoutReferenceValues() {
			if (Container is Canvas container) {
				var unusedThumbs = GetThumbs().ToList();
				if (Values is ObservableCollection<double> { Count: > 0 } values) {
					// A non-ranged slider shows a single thumb bound to the largest value. Any
					// extra thumbs are removed below.
					if (!IsRanged) {
						var value = values.Max();
						var valueIndex = values.IndexOf(value);
						var thumb = unusedThumbs.FirstOrDefault();
						if (thumb == null) {
							thumb = CreateThumb();
							thumb.Value = value;
							thumb.ValueIndex = valueIndex;
							container.Children.Add(thumb);
							GetThumbs().Add(thumb);
							thumb.ApplyStyling();
						}
						else {
							thumb.ValueIndex = valueIndex;
							thumb.Value = value;
							unusedThumbs.Remove(thumb);
						}
					}
					else {
						for (var i = 0; i < values.Count; i++) {
							var value = values[i];
							var index = i;
							// Thumbs are matched to values by ValueIndex, so existing thumbs keep
							// their focus and state as long as their value's position stays the
							// same.
							var thumb = unusedThumbs.FirstOrDefault((RangeSliderThumb x) => x.ValueIndex == index);
							if (thumb == null) {
								thumb = CreateThumb();
								thumb.Value = value;
								thumb.ValueIndex = index;
								container.Children.Add(thumb);
								GetThumbs().Add(thumb);
								thumb.ApplyStyling();
							}
							else {
								thumb.Value = value;
								unusedThumbs.Remove(thumb);
							}
						}
					}
				}
				foreach (var thumb in unusedThumbs) {
					Container?.Children.Remove(thumb);
					GetThumbs().Remove(thumb);
				}
				UpdateTrack();
				// Index sorting is posted until after layout, because it reads the Canvas offsets
				// that UpdateTrack has just set.
				global::Avalonia.Threading.Dispatcher.UIThread.Post(PositionThumbs);
			}
		}

		private void RepositionThumb(RangeSliderThumb thumb) {
			// The thumb being dragged is positioned by ChangeThumbValue from the pointer.
			// Re-placing it from its value here would make it jump to the snapped position while
			// the drag is in progress.
			if (thumb == dragSourceThumb) {
				return;
			}
			var offset = ConvertValueToOffset(thumb.Value);
			ArrangeThumb(thumb, offset);
		}

		private void UpdateTickBarReservedSpace() {
			var size = GetDefaultThumbSize();
			TickBarReservedSpace = new Rect(default(Point), size);
		}

		/// <summary>
		/// Updates the layout of the track, marks, and thumbs.
		/// </summary>
		internal void UpdateTrack() {
			if (Container is Canvas container) {
				// The cross-axis padding is the largest half extent among the track, the thumb and
				// the marks' ascent and descent. The container's minimum cross size is set to fit
				// them all.
				var ascent = 0d;
				var descent = 0d;
				if (InactivePart is Layoutable inactivePart) {
					descent = ascent = this.GetSizeAscent(GetMeasuredSize(inactivePart)) / 2d;
				}
				var thumbHalfAscent = this.GetSizeAscent(GetDefaultThumbSize()) / 2d;
				ascent = Math.Max(ascent, thumbHalfAscent);
				descent = Math.Max(descent, thumbHalfAscent);
				var marks = MarkElements?.ToArray();
				if (marks != null) {
					foreach (var mark in marks) {
						ascent = Math.Max(ascent, mark.LayoutAscent);
						descent = Math.Max(descent, mark.LayoutDescent);
					}
				}
				TickBarAscentPadding = ascent;
				var totalAscent = ascent + descent;
				if (Orientation == Orientation.Horizontal) {
					container.MinHeight = totalAscent;
					container.MinWidth = 0d;
				}
				else {
					container.MinWidth = totalAscent;
					container.MinHeight = 0d;
				}
				if (marks != null) {
					// A non-ranged slider is active from the track start, so double.MinValue makes
					// every mark below RangeEnd active.
					var rangeStart = IsRanged ? RangeStart : double.MinValue;
					var rangeEnd = RangeEnd;
					foreach (var mark in marks) {
						RepositionMark(mark);
						mark.IsActive = IsInclusive && rangeStart <= mark.Value && mark.Value <= rangeEnd;
					}
				}
				var currentThumbs = GetThumbs().ToArray();
				foreach (var thumb in currentThumbs) {
					RepositionThumb(thumb);
				}
				var zIndex = 0;
				// Z-order follows the last drag time, so the most recently moved thumb draws on
				// top. Index breaks ties.
				foreach (var thumb in currentThumbs.OrderBy((RangeSliderThumb x) => x.LastDragTimeStamp).ThenBy((RangeSliderThumb x) => x.Index)) {
					thumb.DefaultZIndex = zIndex++;
				}
				// Indexes are not re-sorted during a drag, so the neighbour relations computed
				// when the movement session started stay valid.
				if (dragSourceThumb == null) {
					PositionThumbs();
				}
				UpdateActiveRange();
				UpdateInactiveRange();
			}
		}

		/// <summary>
		/// Synchronizes the marks within the <see cref="Container"/> with the <see cref="MarkElements"/>.
		/// </summary>
		private void RefreshMarkInstances() {
			if (Container is Canvas container) {
				var existingMarks = container.Children.OfType<RangeSliderMark>().ToList();
				var markElements = MarkElements?.ToList() ?? new List<RangeSliderMark>();
				// Marks no longer in MarkElements lose their bindings and are removed from the
				// container. New marks are first detached from any other panel, because a control
				// can have only one parent.
				foreach (var mark in existingMarks.Except(markElements).ToArray()) {
					mark.ClearValue(RangeSliderMark.OrientationProperty);
					mark.ClearValue(ThemeProperty);
					container.Children.Remove(mark);
				}
				foreach (var mark in markElements.Except(existingMarks).ToArray()) {
					if (mark.Parent is Panel parentPanel) {
						mark.ClearValue(RangeSliderMark.OrientationProperty);
						parentPanel.Children.Remove(mark);
					}
					mark.BindToProperty(RangeSliderMark.OrientationProperty, this, OrientationProperty, BindingMode.OneWay, null, null);
					mark.BindToProperty(ThemeProperty, this, MarkThemeProperty, BindingMode.OneWay, null, null);
					container.Children.Add(mark);
					mark.ApplyStyling();
				}
				PositionMarks();
				UpdateTrack();
			}
		}

		/// <summary>
		/// Validates the range settings and initializes the <see cref="Values"/> from them when not explicitly specified.
		/// </summary>
		private void ValidateValues() {
			if (Minimum > Maximum) {
				Minimum = Maximum;
			}
			// Values given explicitly win. Otherwise Values is built from RangeStart/RangeEnd,
			// using the ones that were set, or Minimum/Maximum.
			if (isValuesSpecified) {
				if (Values is ObservableCollection<double> values) {
					for (var i = 0; i < values.Count; i++) {
						values[i] = values[i].ClampToRange(Minimum, Maximum);
					}
				}
				UpdateRangeFromValues();
				return;
			}
			var isRangeEditable = IsRanged && IsRangeEditEnabled;
			var hasRangeStart = isRangeStartSpecified;
			var hasRangeEnd = isRangeEndSpecified;
			// In range edit mode, a start or end that was not set becomes NaN, so an unset end
			// adds no thumb.
			if (isRangeEditable) {
				if (!hasRangeStart) {
					RangeStart = double.NaN;
				}
				if (!hasRangeEnd) {
					RangeEnd = double.NaN;
				}
			}
			else {
				if (!hasRangeStart) {
					RangeStart = Minimum;
				}
				else {
					RangeStart = RangeStart.ClampToRange(Minimum, Maximum);
				}
				if (!hasRangeEnd) {
					RangeEnd = IsRanged ? Maximum : Minimum;
				}
				else {
					RangeEnd = RangeEnd.ClampToRange(Minimum, Maximum);
				}
				// A start set after the end is moved down onto the end.
				if (hasRangeStart && hasRangeEnd && RangeEnd < RangeStart) {
					RangeStart = RangeEnd;
				}
			}
			isValuesSpecified = true;
			if (Values == null) {
				Values = new ObservableCollection<double>();
			}
			else {
				Values.Clear();
			}
			if (isRangeEditable) {
				if (hasRangeStart) {
					Values.Add(RangeStart);
				}
				if (hasRangeEnd) {
					// Two equal ends add a single value, so no duplicate thumb is created.
					if (!hasRangeStart || RangeStart != RangeEnd) {
						Values.Add(RangeEnd);
					}
				}
				if (!hasRangeStart && hasRangeEnd) {
					RangeStart = RangeEnd;
				}
				if (!hasRangeEnd && hasRangeStart) {
					RangeEnd = RangeStart;
				}
			}
			else {
				if (IsRanged && !double.IsNaN(RangeStart)) {
					Values.Add(RangeStart);
				}
				if (!double.IsNaN(RangeEnd)) {
					Values.Add(RangeEnd);
				}
			}
			if (Marks != null) {
				RefreshMarkScale();
			}
		}

		/// <summary>
		/// Creates a new range thumb.
		/// </summary>
		/// <returns>A <see cref="RangeSliderThumb"/> control.</returns>
		protected RangeSliderThumb CreateThumb() {
			var rangeSliderThumb = new RangeSliderThumb();
			rangeSliderThumb.IsTabStop = true;
			rangeSliderThumb.BindToProperty(ThemeProperty, this, ThumbThemeProperty, BindingMode.OneWay, null, null);
			rangeSliderThumb.BindToProperty(RangeSliderThumb.OrientationProperty, this, OrientationProperty, BindingMode.OneWay, null, null);
			rangeSliderThumb.BindToProperty(RangeSliderThumb.ValueBadgeDisplayKindsProperty, this, ThumbValueBadgeDisplayKindsProperty, BindingMode.OneWay, null, null);
			rangeSliderThumb.BindToProperty(RangeSliderThumb.ValueBadgePlacementProperty, this, ThumbValueBadgePlacementProperty, BindingMode.OneWay, null, null);
			rangeSliderThumb.BindToProperty(RangeSliderThumb.ValueContentConverterProperty, this, ValueContentConverterProperty, BindingMode.OneWay, null, null);
			rangeSliderThumb.BindToProperty(RangeSliderThumb.ValueFormatProperty, this, ValueFormatProperty, BindingMode.OneWay, null, null);
			return rangeSliderThumb;
		}

		/// <summary>
		/// Gets or sets a value indicating whether to invert the direction of decreasing and increasing values.
		/// </summary>
		/// <returns>
		/// <c>true</c> to invert the direction of decreasing and increasing values; otherwise, <c>false</c>. The default is <c>false</c>.
		/// </returns>
		public bool IsDirectionReversed {
			get {
				return GetValue(IsDirectionReversedProperty);
			}
			set {
				SetValue(IsDirectionReversedProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets whether the thumb(s) may go all the way to the <see cref="Minimum"/>/<see cref="Maximum"/> values.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the thumb(s) may go all the way to the <see cref="Minimum"/>/<see cref="Maximum"/> values; <c>false</c> if both thumb(s) must be inside the <see cref="Minimum"/>/<see cref="Maximum"/> values. The default is <c>true</c>.
		/// </returns>
		public bool IsInclusive {
			get {
				return GetValue(IsInclusiveProperty);
			}
			set {
				SetValue(IsInclusiveProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets whether <see cref="RangeSliderMark.Content"/> is shown in the track.
		/// </summary>
		/// <returns>
		/// <c>true</c> if <see cref="RangeSliderMark.Content"/> is shown in the track; otherwise, <c>false</c>. The default is <c>true</c>.
		/// </returns>
		public bool IsMarkContentVisible {
			get {
				return GetValue(IsMarkContentVisibleProperty);
			}
			set {
				SetValue(IsMarkContentVisibleProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets whether <see cref="RangeSliderMark.TrackDecoration"/> is shown in the track.
		/// </summary>
		/// <returns>
		/// <c>true</c> if <see cref="RangeSliderMark.TrackDecoration"/> is shown in the track; otherwise, <c>false</c>. The default is <c>true</c>.
		/// </returns>
		public bool IsMarkTrackDecorationVisible {
			get {
				return GetValue(IsMarkTrackDecorationVisibleProperty);
			}
			set {
				SetValue(IsMarkTrackDecorationVisibleProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets whether the <see cref="RangeSlider"/> is ranged or solitary.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the <see cref="RangeSlider"/> is ranged; <c>false</c> if the <see cref="RangeSlider"/> is solitary. The default is <c>true</c>.
		/// </returns>
		public bool IsRanged {
			get {
				return GetValue(IsRangedProperty);
			}
			set {
				SetValue(IsRangedProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets whether the range can be dragged by its inner track region.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the range can be dragged by its inner track region; otherwise, <c>false</c>. The default is <c>false</c>.
		/// </returns>
		public bool IsRangeDragEnabled {
			get {
				return GetValue(IsRangeDragEnabledProperty);
			}
			set {
				SetValue(IsRangeDragEnabledProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets whether <see cref="Values"/> can be dynamically edited by the user by using the control key with press, release, and move pointer inputs.
		/// </summary>
		/// <returns>
		/// <c>true</c> if <see cref="Values"/> can be dynamically edited by the user; otherwise, <c>false</c>. The default is <c>false</c>.
		/// </returns>
		public bool IsRangeEditEnabled {
			get {
				return GetValue(IsRangeEditEnabledProperty);
			}
			set {
				SetValue(IsRangeEditEnabledProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets if the thumb can automatically snap to the closest <see cref="RangeSlider"/> tick value when the thumb moves due to it being dragged by the end user.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the thumb should snap to the closest tick value; otherwise, <c>false</c>. The default is <c>false</c>.
		/// </returns>
		public bool IsSnapToTickEnabled {
			get {
				return GetValue(IsSnapToTickEnabledProperty);
			}
			set {
				SetValue(IsSnapToTickEnabledProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets whether the track should adjust the size of the track start/end edges when <see cref="RangeStart"/>/<see cref="RangeEnd"/> values, respectively, go outside the value for start/end edges.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the track edge and value align if <see cref="RangeStart"/>/<see cref="RangeEnd"/> values, respectively, go outside the value for start/end edges; <c>false</c> if such a track shouldn't happen. The default is <c>false</c>.
		/// </returns>
		public bool IsTrackEdgeAlignedWithValue {
			get {
				return GetValue(IsTrackEdgeAlignedWithValueProperty);
			}
			set {
				SetValue(IsTrackEdgeAlignedWithValueProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets a large amount to change the <see cref="RangeSlider"/> value as a result of user actions such as keyboard and mouse actions.  Supports changing <see cref="RangeStart"/> and <see cref="RangeEnd"/> properties of current slider.
		/// </summary>
		/// <returns>
		/// A double-precision floating-point number that specifies the delta value. The default value is 10.0.
		/// </returns>
		public double LargeChange {
			get {
				return GetValue(LargeChangeProperty);
			}
			set {
				SetValue(LargeChangeProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets where mark content appears relative to the mark.
		/// </summary>
		/// <returns>
		/// One of the <see cref="RangeSliderPlacement"/> enumeration values. The default value is <see cref="RangeSliderPlacement.BottomRight"/>.
		/// </returns>
		public RangeSliderPlacement MarkContentPlacement {
			get {
				return GetValue(MarkContentPlacementProperty);
			}
			set {
				SetValue(MarkContentPlacementProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets a collection of <see cref="RangeSliderMark"/> instances that describes the marks.
		/// </summary>
		/// <returns>
		/// The collection of mark instances.
		/// </returns>
		public ObservableCollection<RangeSliderMark>? MarkElements {
			get {
				return GetValue(MarkElementsProperty);
			}
			set {
				SetValue(MarkElementsProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets a collection of double values for auto-generating mark instances.
		/// </summary>
		/// <returns>
		/// The collection of double values.
		/// </returns>
		public AvaloniaList<double>? Marks {
			get {
				return GetValue(MarksProperty);
			}
			set {
				SetValue(MarksProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets a distance (along the <see cref="RangeSliderMark.TrackDecoration"/>) where a range will snap to a mark's value.
		/// </summary>
		/// <returns>
		/// The double-precision floating-point distance. The default is 0.0.
		/// </returns>
		public double MarkSnapDistance {
			get {
				return GetValue(MarkSnapDistanceProperty);
			}
			set {
				SetValue(MarkSnapDistanceProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets maximum range value.
		/// </summary>
		/// <returns>
		/// A double-precision floating-point number that specifies the maximum. The default value is 100.0.
		/// </returns>
		public double Maximum {
			get {
				return GetValue(MaximumProperty);
			}
			set {
				SetValue(MaximumProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets minimum range value.
		/// </summary>
		/// <returns>
		/// A double-precision floating-point number that specifies the minimum value for the range. The default value is 0.0.
		/// </returns>
		public double Minimum {
			get {
				return GetValue(MinimumProperty);
			}
			set {
				SetValue(MinimumProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the minimum allowed number of steps between thumbs in the range slider.
		/// </summary>
		/// <returns>
		/// The minimum number of steps between thumbs. The default is 0.
		/// </returns>
		public int MinimumStepsBetweenThumbs {
			get {
				return GetValue(MinimumStepsBetweenThumbsProperty);
			}
			set {
				SetValue(MinimumStepsBetweenThumbsProperty, value);
			}
		}

		/// <summary>
		/// Invoked when the control's template is applied.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
			// Thumbs from an earlier template are dropped from the list. They are rebuilt in the
			// new container by LayoutReferenceValues.
			foreach (var item in GetThumbs().ToArray()) {
				GetThumbs().Remove(item);
			}

			// Values are validated before the initialized flag is set, so the property handlers
			// that return early until then do not react to the values set during validation.
			ValidateValues();
			isIntializeCompleted = true;
			CoerceRangeValues();
			ActivePart = e.NameScope.Find<Layoutable>("PART_ActiveRange");
			Container = e.NameScope.Find<Canvas>("PART_Container");
			InactivePart = e.NameScope.Find<Layoutable>("PART_InactiveRange");
			RefreshMarkInstances();
			// Marks are added before thumbs, and the reserved space is updated last, after a thumb
			// exists to measure.
			LayoutReferenceValues();
			UpdateTickBarReservedSpace();
			base.OnApplyTemplate(e);
		}

		/// <summary>
		/// Creates the automation peer for this control.
		/// </summary>
		/// <returns>The automation peer.</returns>
		protected override AutomationPeer OnCreateAutomationPeer() {
			return new RangeSliderAutomationPeer(this);
		}

		/// <summary>
		/// Gets or sets whether the <see cref="RangeSlider"/> is horizontally or vertically oriented.
		/// </summary>
		/// <returns>
		/// One of the <see cref="Orientation"/> enumeration values. The default value is <see cref="Orientation.Horizontal"/>.
		/// </returns>
		public Orientation Orientation {
			get {
				return GetValue(OrientationProperty);
			}
			set {
				SetValue(OrientationProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets how thumbs behave when they meet.
		/// </summary>
		/// <returns>
		/// Overlap style.
		/// </returns>
		public RangeSliderOverlapKind OverlapKind {
			get {
				return GetValue(OverlapKindProperty);
			}
			set {
				SetValue(OverlapKindProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of values allowed when <see cref="IsRangeEditEnabled"/> is <c>true</c>.  The default is <see cref="int.MaxValue"/>.
		/// </summary>
		/// <returns>
		/// The maximum number of values allowed when <see cref="IsRangeEditEnabled"/> is <c>true</c>.
		/// </returns>
		public int RangeEditMaximumValueCount {
			get {
				return GetValue(RangeEditMaximumValueCountProperty);
			}
			set {
				SetValue(RangeEditMaximumValueCountProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the minimum number of values allowed when <see cref="IsRangeEditEnabled"/> is <c>true</c>.  The default is 1.
		/// </summary>
		/// <returns>
		/// The minimum number of values allowed when <see cref="IsRangeEditEnabled"/> is <c>true</c>.
		/// </returns>
		public int RangeEditMinimumValueCount {
			get {
				return GetValue(RangeEditMinimumValueCountProperty);
			}
			set {
				SetValue(RangeEditMinimumValueCountProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets selected range's end.
		/// </summary>
		/// <returns>
		/// A double-precision floating-point number that specifies the end point of the selected range. The default value is 0.0.
		/// </returns>
		public double RangeEnd {
			get {
				return GetValue(RangeEndProperty);
			}
			set {
				SetValue(RangeEndProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets selected range's start.
		/// </summary>
		/// <returns>
		/// A double-precision floating-point number that specifies the start point of the selected range. The default value is 0.0.
		/// </returns>
		public double RangeStart {
			get {
				return GetValue(RangeStartProperty);
			}
			set {
				SetValue(RangeStartProperty, value);
			}
		}

		/// <summary>
		/// Returns the decimal place to automatically round range slider values to.  Returns <see langword="null"/> if not rounding.
		/// </summary>
		/// <returns>
		/// Number of decimal places or <see langword="null"/>.  The default is <see cref="DefaultRoundingDecimalPlace"/>, which will round to 8 decimal places.
		/// </returns>
		public int? RoundingDecimalPlace {
			get {
				return GetValue(RoundingDecimalPlaceProperty);
			}
			set {
				SetValue(RoundingDecimalPlaceProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets a small amount to change the <see cref="RangeSlider"/> value as a result of user actions such as keyboard and mouse actions. Supports changing <see cref="RangeStart"/> and <see cref="RangeEnd"/> properties of current slider.
		/// </summary>
		/// <returns>
		/// A double-precision floating-point number that specifies the delta value. The default value is 1.0.
		/// </returns>
		public double SmallChange {
			get {
				return GetValue(SmallChangeProperty);
			}
			set {
				SetValue(SmallChangeProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets an optional frequency value for thumb movement.
		/// </summary>
		/// <returns>
		/// The frequency value.
		/// </returns>
		public double StepFrequency {
			get {
				return GetValue(StepFrequencyProperty);
			}
			set {
				SetValue(StepFrequencyProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets whether the thumb displays its value content.
		/// </summary>
		/// <returns>
		/// One or more of the <see cref="RangeSliderValueBadgeDisplayKinds"/> flags. The default value is <see cref="RangeSliderValueBadgeDisplayKinds.Interacting"/>.
		/// </returns>
		public RangeSliderValueBadgeDisplayKinds ThumbValueBadgeDisplayKinds {
			get {
				return GetValue(ThumbValueBadgeDisplayKindsProperty);
			}
			set {
				SetValue(ThumbValueBadgeDisplayKindsProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets where the thumb value badge appears relative to the thumb.
		/// </summary>
		/// <returns>
		/// One of the <see cref="RangeSliderPlacement"/> enumeration values. The default value is <see cref="RangeSliderPlacement.TopLeft"/>.
		/// </returns>
		public RangeSliderPlacement ThumbValueBadgePlacement {
			get {
				return GetValue(ThumbValueBadgePlacementProperty);
			}
			set {
				SetValue(ThumbValueBadgePlacementProperty, value);
			}
		}

		/// <summary>
		/// Gets the space reserved for a tick bar, based on the default thumb size.
		/// </summary>
		public Rect TickBarReservedSpace {
			get {
				return tickBarReservedSpace;
			}
			private set {
				SetAndRaise(TickBarReservedSpaceProperty, ref tickBarReservedSpace, value);
			}
		}

		/// <summary>
		/// Gets or sets an optional frequency value for tick spacing.
		/// </summary>
		/// <returns>
		/// The frequency value.
		/// </returns>
		public double TickFrequency {
			get {
				return GetValue(TickFrequencyProperty);
			}
			set {
				SetValue(TickFrequencyProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the tick marks placement.
		/// </summary>
		/// <returns>
		/// A <see cref="T:Avalonia.Controls.TickPlacement" /> that represents the location of ticks on the slider. The default is <see cref="TickPlacement.None"/>.
		/// </returns>
		public TickPlacement TickPlacement {
			get {
				return GetValue(TickPlacementProperty);
			}
			set {
				SetValue(TickPlacementProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets a value in double-precision floating-point numbers that represent the positions of the major tick marks.
		/// </summary>
		/// <returns>
		/// The values in double-precision floating-point numbers that represent the positions of the major tick marks. The default is null.
		/// </returns>
		public AvaloniaList<double>? Ticks {
			get {
				return GetValue(TicksProperty);
			}
			set {
				SetValue(TicksProperty, value);
			}
		}

		/// <summary>
		/// Returns a <see cref="string"/> that represents the current <see cref="RangeSlider"/> instance.
		/// </summary>
		/// <returns>A <see cref="string"/> that represents the current <see cref="RangeSlider"/> instance.</returns>
		public override string ToString() {
			return GetType().FullName ?? "";
		}

		/// <summary>
		/// Gets or sets a converter to use to generate value content from a value.
		/// </summary>
		/// <returns>
		/// A <see cref="IValueConverter"/> value that represents the converter.
		/// </returns>
		public IValueConverter? ValueContentConverter {
			get {
				return GetValue(ValueContentConverterProperty);
			}
			set {
				SetValue(ValueContentConverterProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the currently selected values.
		/// </summary>
		/// <returns>
		/// A collection of double-precision floating-point numbers values that represents the selected values. The default is an empty list.
		/// </returns>
		public ObservableCollection<double>? Values {
			get {
				return GetValue(ValuesProperty);
			}
			set {
				SetValue(ValuesProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the format string used to generate value content.
		/// </summary>
		/// <returns>
		/// A <see cref="string"/> that represents the format.
		/// </returns>
		public string? ValueFormat {
			get {
				return GetValue(ValueFormatProperty);
			}
			set {
				SetValue(ValueFormatProperty, value);
			}
		}

		private void SetPseudoClasses() {
			var orientation = Orientation;
			global::Avalonia.Controls.PseudoClassesExtensions.Set(base.PseudoClasses, ":horizontal", orientation == Orientation.Horizontal);
			global::Avalonia.Controls.PseudoClassesExtensions.Set(base.PseudoClasses, ":vertical", orientation == Orientation.Vertical);
		}

		/// <summary>
		/// Gets or sets the theme used for <see cref="RangeSliderMark"/> instances.
		/// </summary>
		/// <returns>
		/// The theme used for <see cref="RangeSliderMark"/> instances.
		/// </returns>
		public ControlTheme? MarkTheme {
			get {
				return GetValue(MarkThemeProperty);
			}
			set {
				SetValue(MarkThemeProperty, value);
			}
		}

		/// <summary>
		/// Raises the <see cref="StyledElement.Initialized" /> event.
		/// </summary>
		protected override void OnInitialized() {
			base.OnInitialized();
			CoerceRangeValues();
		}

		/// <summary>
		/// Gets or sets the theme used for <see cref="RangeSliderThumb"/> instances.
		/// </summary>
		/// <returns>
		/// The theme used for <see cref="RangeSliderThumb"/> instances.
		/// </returns>
		public ControlTheme? ThumbTheme {
			get {
				return GetValue(ThumbThemeProperty);
			}
			set {
				SetValue(ThumbThemeProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the theme used for <see cref="TickBar"/> instances.
		/// </summary>
		/// <returns>
		/// The theme used for <see cref="TickBar"/> instances.
		/// </returns>
		public ControlTheme? TickBarTheme {
			get {
				return GetValue(TickBarThemeProperty);
			}
			set {
				SetValue(TickBarThemeProperty, value);
			}
		}

		/// <summary>
		/// Represents a session in which the whole range is dragged by its inner track region.
		/// </summary>
		private class MovementSession {
			private readonly Canvas container;
			private readonly double maximumDelta;
			private readonly double minimumDelta;
			private readonly RangeSlider owner;
			private readonly double startLocation;
			private readonly Dictionary<RangeSliderThumb, double> thumbOffsets;

			private MovementSession(RangeSlider owner, PointerPressedEventArgs e) {
				this.owner = owner;
				container = owner.Container ?? throw new InvalidOperationException("Cannot start a range drag session if the container is undefined.");
				startLocation = owner.GetLocationExtent(e.GetCurrentPoint(container).Position);
				var thumbValues = owner.UnsortedThumbValues.ToArray();
				// A whole-range drag needs at least two thumbs. Start accepts only inclusive,
				// ranged sliders, but a range edit can still leave fewer thumbs, and that fails
				// here.
				if (thumbValues.Length < 2) {
					throw new InvalidOperationException("Cannot start a range session with fewer than two values.");
				}
				thumbOffsets = thumbValues.ToDictionary(x => x.thumb, x => x.value);
				var minimumOffset = thumbValues.Min(x => x.value);
				// The delta limits let the leftmost thumb reach offset 0 and the rightmost reach
				// the end of the track, so the range's shape is kept while it moves.
				minimumDelta = -minimumOffset;
				var maximumOffset = thumbValues.Max(x => x.value);
				maximumDelta = owner.CalculateTrackOvershootEnd() - maximumOffset;
				foreach (var thumb in thumbValues.Select(x => x.thumb)) {
					thumb.NotifyManualDragStart();
				}
			}

			public void DragContinue(PointerEventArgs e) {
				var delta = (owner.GetLocationExtent(e.GetCurrentPoint(container).Position) - startLocation).ClampToRange(minimumDelta, maximumDelta);
				foreach (var pair in thumbOffsets) {
					var thumb = pair.Key;
					// Each thumb moves from the offset it had when the drag started, not from its
					// last snapped position, so rounding errors do not build up over the drag.
					var offset = pair.Value + delta;
					var value = owner.ConvertOffsetToValue(offset);
					thumb.Value = owner.SnapRangeValue(value);
				}
				e.Handled = true;
			}

			public static bool Start(RangeSlider owner, PointerPressedEventArgs e, [NotNullWhen(true)] out MovementSession? session) {
				if (owner != null && owner.IsInclusive && owner.IsRanged && owner.ActivePart is Layoutable activePart) {
					var location = owner.GetLocationExtent(e.GetCurrentPoint(activePart).Position);
					var extent = owner.GetSizeExtent(activePart.Bounds);
					if (location.IsBetween(0d, extent, true)) {
						session = new MovementSession(owner, e);
						return true;
					}
				}
				session = null;
				return false;
			}

			public void End() {
				foreach (var thumb in thumbOffsets.Select(x => x.Key)) {
					thumb.NotifyManualDragStop();
				}
			}
		}

		/// <summary>
		/// Represents a session in which the nearest thumb is pulled to the pointer.
		/// </summary>
		private class PullSession {
			private readonly RangeSlider owner;
			private readonly RangeSliderThumb thumb;

			private PullSession(RangeSlider owner, RangeSliderThumb thumb) {
				this.owner = owner;
				this.thumb = thumb;
			}

			public void DragContinue(PointerEventArgs e) {
				var offset = owner.ConvertPointerToOffset(e);
				owner.ChangeThumbValue(thumb, offset);
				e.Handled = true;
			}

			public static bool Start(RangeSlider owner, PointerPressedEventArgs e, [NotNullWhen(true)] out PullSession? session) {
				if (owner.Container != null) {
					var offset = owner.ConvertPointerToOffset(e);
					if (owner.FindThumb(offset) is RangeSliderThumb thumb) {
						// The chosen thumb jumps to the snapped value under the pointer before the
						// drag limits are computed, so the session starts from its new position.
						var value = owner.ConvertOffsetToValue(offset);
						value = owner.SnapRangeValue(value);
						thumb.Value = value;
						thumb.NotifyManualDragStart();
						owner.StartMovementSession(thumb);
						session = new PullSession(owner, thumb);
						return true;
					}
				}
				session = null;
				return false;
			}

			public void End() {
				thumb.NotifyManualDragStop();
				// Ending the movement session clears the drag limits and re-sorts the thumb
				// indexes.
				owner.EndMovementSession();
			}
		}
	}

}
