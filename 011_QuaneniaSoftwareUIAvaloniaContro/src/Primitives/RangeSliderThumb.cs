using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Styling;
using Avalonia.VisualTree;
using System;
using QuaneniaSoftware.UI.Avalonia.Controls;
using Automation = Avalonia.Automation;
using Input = Avalonia.Input;
using Logging = QuaneniaSoftware.Logging;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// Represents a thumb control that can be positioned dynamically within a slider.
/// </summary>
[PseudoClasses(":left", ":right", ":top", ":bottom")]
[PseudoClasses(":horizontal", ":vertical")]
public class RangeSliderThumb : Thumb, IOrientedElement
{
	internal const RangeSliderPlacement DefaultValueBadgePlacement = RangeSliderPlacement.TopLeft;
	private static readonly Logging.Logger logger = Logging.LoggerFactory.DefaultInstance.CreateLogger<RangeSliderThumb>();
	/// <summary>
	/// Set when the value changes by keyboard so the badge shows even if ":focus-visible" is not
	/// present; cleared only on lost focus.
	/// </summary>
	private bool isNextFocusMethodKeyboardFocusedSequenced;
	/// <summary>
	/// Pointer position within the thumb at press time, used to turn later pointer positions into
	/// the thumb's top-left corner.
	/// </summary>
	private Point mouseDownPosition;
	private Badge? valueBadge;
	/// <summary>
	/// Z-index used when the thumb is idle; an active thumb always uses 199, so values at or above
	/// 199 stop an active thumb from rising above idle ones.
	/// </summary>
	private int defaultZIndex = RangeSlider.ThumbZIndexMinimum;
	private Point lastDragAbsolutePosition;
	/// <summary>
	/// MinValue means the thumb has never been dragged; only drag start updates it.
	/// </summary>
	private DateTime lastDragTimeStamp = DateTime.MinValue;
	private int valueIndex = -1;

	/// <summary>
	/// Identifies the <see cref="Index"/> property.
	/// </summary>
	public static readonly DirectProperty<RangeSliderThumb, int> IndexProperty =
	   AvaloniaProperty.RegisterDirect<RangeSliderThumb, int>(
		  nameof(Index),
		  o => o.Index,
		  unsetValue: 0);

	/// <summary>
	/// Identifies the <see cref="IsDragging"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsDraggingProperty =
	   AvaloniaProperty.Register<RangeSliderThumb, bool>(
		  nameof(IsDragging),
		  defaultValue: false);

	/// <summary>
	/// Identifies the <see cref="Orientation"/> property.
	/// </summary>
	public static readonly StyledProperty<Orientation> OrientationProperty =
	   AvaloniaProperty.Register<RangeSliderThumb, Orientation>(
		  nameof(Orientation),
		  Orientation.Horizontal);

	/// <summary>
	/// Identifies the <see cref="ValueBadgeDisplayKinds"/> property.
	/// </summary>
	public static readonly StyledProperty<RangeSliderValueBadgeDisplayKinds> ValueBadgeDisplayKindsProperty =
	   AvaloniaProperty.Register<RangeSliderThumb, RangeSliderValueBadgeDisplayKinds>(
		  nameof(ValueBadgeDisplayKinds),
		  RangeSliderValueBadgeDisplayKinds.Interacting);

	/// <summary>
	/// Identifies the <see cref="ValueBadgePlacement"/> property.
	/// </summary>
	public static readonly StyledProperty<RangeSliderPlacement> ValueBadgePlacementProperty =
	   AvaloniaProperty.Register<RangeSliderThumb, RangeSliderPlacement>(
		  nameof(ValueBadgePlacement),
		  defaultValue: DefaultValueBadgePlacement);

	/// <summary>
	/// Identifies the <see cref="ValueBadgeTheme"/> property.
	/// </summary>
	public static readonly StyledProperty<ControlTheme?> ValueBadgeThemeProperty =
	   AvaloniaProperty.Register<RangeSliderThumb, ControlTheme?>(
		  nameof(ValueBadgeTheme));

	/// <summary>
	/// Identifies the <see cref="ValueContentConverter"/> property.
	/// </summary>
	public static readonly StyledProperty<IValueConverter?> ValueContentConverterProperty =
	   AvaloniaProperty.Register<RangeSliderThumb, IValueConverter?>(
		  nameof(ValueContentConverter));

	/// <summary>
	/// Identifies the <see cref="Value"/> property.
	/// </summary>
	public static readonly StyledProperty<double> ValueProperty =
	   AvaloniaProperty.Register<RangeSliderThumb, double>(
		  nameof(Value));

	/// <summary>
	/// Identifies the <see cref="ValueFormat"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> ValueFormatProperty =
	   AvaloniaProperty.Register<RangeSliderThumb, string?>(
		  nameof(ValueFormat));

	static RangeSliderThumb()
	{
		// Thumbs are focusable tab stops so keyboard users can reach each one and move its value.
		InputElement.FocusableProperty.OverrideDefaultValue<RangeSliderThumb>(true);
		InputElement.IsTabStopProperty.OverrideDefaultValue<RangeSliderThumb>(true);
		InputElement.TabIndexProperty.OverrideDefaultValue<RangeSliderThumb>(0);

		// Listeners are class-wide, so they are registered once here rather than for each
		// instance.
		RangeSliderThumb.RegisterPropertyChangeListeners();
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="RangeSliderThumb"/> class.
	/// </summary>
	public RangeSliderThumb()
	{
		// Applies the orientation and placement pseudo-classes for the default values, since no
		// change event fires for defaults.
		this.onOrientationChanged();
	}

	/// <summary>
	/// Gets the default z-index for the <see cref="RangeSliderThumb"/> when the <see cref="RangeSliderThumb"/> is not dragging, focused or hovered.
	/// </summary>
	internal int DefaultZIndex
	{
		get => this.defaultZIndex;
		set
		{
			if (this.defaultZIndex != value)
			{
				this.defaultZIndex = value;
				// Only updates when the value differs, which avoids needless z-index writes.
				this.UpdatePrimaryZIndex();
			}
		}
	}

	/// <summary>
	/// Gets the last drag position of the top left corner of the thumb, relative to the slider's container.
	/// </summary>
	internal Point LastDragAbsolutePosition
	{
		get => this.lastDragAbsolutePosition;
		private set => this.lastDragAbsolutePosition = value;
	}

	/// <summary>
	/// Gets the last datetime the thumb was dragged.
	/// </summary>
	internal DateTime LastDragTimeStamp
	{
		get => this.lastDragTimeStamp;
		private set => lastDragTimeStamp = value;
	}


	/// <summary>
	/// Notifies the thumb that programmatic dragging is starting (e.g. timer-based decrement/increment).
	/// </summary>
	/// <remarks>
	/// This sets <see cref="IsDragging"/> to true and adds the ":pressed" pseudo-class
	/// so the thumb displays the activated/pressed visual state.
	/// </remarks>
	internal void NotifyManualDragStart()
	{
		this.IsDragging = true;
		// The base thumb adds ":pressed" only for pointer presses, so a programmatic drag has to
		// add it to get the same pressed look.
		this.PseudoClasses.Add(":pressed");
	}

	/// <summary>
	/// Notifies the thumb that programmatic dragging has ended.
	/// </summary>
	/// <remarks>
	/// This clears <see cref="IsDragging"/> and removes the ":pressed" pseudo-class.
	/// </remarks>
	internal void NotifyManualDragStop()
	{
		this.IsDragging = false;
		this.PseudoClasses.Remove(":pressed");
	}

	/// <summary>
	/// Notifies the thumb that its value was changed by keyboard input (for example, arrow keys, PageUp, PageDown, Home, End).
	/// </summary>
	internal void NotifyValueChangedByKeyboard()
	{
		// Keeps the badge visible after a keyboard change until focus leaves the thumb.
		this.isNextFocusMethodKeyboardFocusedSequenced = true;
		this.UpdateValueBadge();
	}

	/// <summary>
	/// Handles the <see cref="IsDraggingProperty"/> changed event.
	/// </summary>
	private static void isDraggingPropertyChanged(RangeSliderThumb o, AvaloniaPropertyChangedEventArgs e) =>
	   o.onIsDraggingChanged();

	/// <summary>
	/// Handles the <see cref="InputElement.IsPointerOverProperty"/> changed event.
	/// </summary>
	private static void isPointerOverPropertyChanged(RangeSliderThumb o, AvaloniaPropertyChangedEventArgs e) =>
		o.onIsPointerOverChanged();

	/// <summary>
	/// Handles the <see cref="OrientationProperty"/> changed event.
	/// </summary>
	private static void orientationPropertyChanged(RangeSliderThumb o, AvaloniaPropertyChangedEventArgs e) =>
	   o.onOrientationChanged();

	/// <summary>
	/// Handles the <see cref="ValueBadgeDisplayKindsProperty"/> changed event.
	/// </summary>
	private static void valueBadgeDisplayKindsPropertyChanged(RangeSliderThumb o, AvaloniaPropertyChangedEventArgs e) =>
	   o.UpdateValueBadgeIsActive();

	/// <summary>
	/// Handles the <see cref="ValueBadgePlacementProperty"/> changed event.
	/// </summary>
	private static void valueBadgePlacementPropertyChanged(RangeSliderThumb o, AvaloniaPropertyChangedEventArgs e) =>
	   o.onOrientationChanged();

	/// <summary>
	/// Handles the <see cref="ValueProperty"/> changed event.
	/// </summary>
	private static void valuePropertyChanged(RangeSliderThumb o, AvaloniaPropertyChangedEventArgs e) =>
	   o.UpdateValueBadgeContent();

	/// <summary>
	/// Handles the <see cref="ValueContentConverterProperty"/> changed event.
	/// </summary>
	private static void valueContentConverterPropertyChanged(RangeSliderThumb o, AvaloniaPropertyChangedEventArgs e) =>
	   o.UpdateValueBadgeContent();

	/// <summary>
	/// Handles the <see cref="ValueFormatProperty"/> changed event.
	/// </summary>
	private static void valueFormatPropertyChanged(RangeSliderThumb o, AvaloniaPropertyChangedEventArgs e) =>
	   o.UpdateValueBadgeContent();

	/// <summary>
	/// Handles changes to the visual state.
	/// </summary>
	private void onIsDraggingChanged()
	{
		this.UpdateValueBadge();
	}

	/// <summary>
	/// Handles changes to the visual state.
	/// </summary>
	private void onIsPointerOverChanged()
	{
		this.UpdateValueBadge();
	}

	/// <summary>
	/// Updates the tab index.
	/// </summary>
	private void updateTabIndex(int thumbIndex)
	{
		// SetCurrentValue keeps any local or styled TabIndex binding in place while ordering
		// tabbing by thumb position.
		this.SetCurrentValue(TabIndexProperty, thumbIndex);
	}

	/// <summary>
	/// Handle changes to the Orientation property.
	/// </summary>
	private void onOrientationChanged()
	{
		var orientation = this.Orientation;
		this.PseudoClasses.Set(":horizontal", orientation == Orientation.Horizontal);
		this.PseudoClasses.Set(":vertical", orientation == Orientation.Vertical);

		var placement = this.ValueBadgePlacement;
		// Placement maps to a side by orientation: TopLeft is ":left" when vertical and ":top"
		// when horizontal; BottomRight is ":right" or ":bottom".
		this.PseudoClasses.Set(":left", orientation == Orientation.Vertical && placement == RangeSliderPlacement.TopLeft);
		this.PseudoClasses.Set(":right", orientation == Orientation.Vertical && placement == RangeSliderPlacement.BottomRight);
		this.PseudoClasses.Set(":top", orientation == Orientation.Horizontal && placement == RangeSliderPlacement.TopLeft);
		this.PseudoClasses.Set(":bottom", orientation == Orientation.Horizontal && placement == RangeSliderPlacement.BottomRight);
	}

	protected override void OnDragCompleted(VectorEventArgs e)
	{
		base.OnDragCompleted(e);

		this.IsDragging = false;
	}

	protected override void OnDragStarted(VectorEventArgs e)
	{
		// The timestamp and IsDragging are set before the base raises DragStarted, so handlers
		// already see this drag as current.
		this.LastDragTimeStamp = DateTime.Now;
		this.IsDragging = true;

		base.OnDragStarted(e);
	}

	protected override void OnGotFocus(FocusChangedEventArgs e)
	{
		base.OnGotFocus(e);

		this.UpdateValueBadge();
	}

	protected override void OnLoaded(RoutedEventArgs e)
	{
		base.OnLoaded(e);

		// Create and initialize value badge
		if (this.valueBadge is null)
			this.valueBadge = this.CreateValueBadge();
		// Content and active state are refreshed here because change handlers that ran before load
		// found no badge to update.
		this.UpdateValueBadgeContent();
		this.UpdateValueBadgeIsActive();

		// Add value badge
		BadgeService.SetBadge(this, this.valueBadge);
	}

	protected override void OnLostFocus(FocusChangedEventArgs e)
	{
		base.OnLostFocus(e);

		this.isNextFocusMethodKeyboardFocusedSequenced = false;
		this.UpdateValueBadge();
	}

	/// <summary>
	/// Raises the <see cref="InputElement.PointerPressed"/> event.
	/// </summary>
	/// <param name="e">A <see cref="PointerPressedEventArgs"/>.</param>
	protected override void OnPointerPressed(PointerPressedEventArgs e)
	{
		// Recorded before any early handling so drag offsets are computed from this press.
		this.mouseDownPosition = e.GetPosition(this);

		// Only Ctrl on its own, not Ctrl with other modifiers, removes the thumb; the event is
		// marked handled only when a RangeSlider ancestor exists.
		if (!e.Handled && e.KeyModifiers == KeyModifiers.Control)
		{
			var rangeSlider = this.FindAncestorOfType<RangeSlider>();
			if (rangeSlider is not null)
			{
				e.Handled = true;
				rangeSlider.ProcessRangeEditRemoveThumb(this);
			}
		}
		// The base is still called after removal, but with the event handled.
		base.OnPointerPressed(e);
	}

	/// <summary>
	/// Raises the <see cref="InputElement.PointerMoved"/> event.
	/// </summary>
	/// <param name="e">A <see cref="PointerEventArgs"/>.</param>
	protected override void OnPointerMoved(PointerEventArgs e)
	{
		if (this.IsDragging)
		{
			var rangeSlider = this.FindAncestorOfType<RangeSlider>();
			if (rangeSlider is not null)
			{
				// Compute mouse up top left corner location relative to slider
				Point mousePosition = e.GetPosition(rangeSlider.Container);
				// Example: a press at (4,6) in the thumb and a pointer at (120,10) in the
				// container give a top-left of (116,4).
				this.LastDragAbsolutePosition = new Point(mousePosition.X - this.mouseDownPosition.X, mousePosition.Y - this.mouseDownPosition.Y);
			}
		}
		base.OnPointerMoved(e);
	}

	protected override void OnUnloaded(RoutedEventArgs e)
	{
		// Remove value badge
		if (this.valueBadge is not null)
		{
			// Detaches the badge from the element before the reference is dropped, so a later load
			// starts with a fresh one.
			BadgeService.SetBadge(this, null);
			this.valueBadge = null;
		}

		base.OnUnloaded(e);
	}

	/// <summary>
	/// Updates the state of the value badge.
	/// </summary>
	private void UpdateValueBadge()
	{
		this.UpdateValueBadgeIsActive();
		this.UpdatePrimaryZIndex();
	}

	/// <summary>
	/// Updates the content of the value badge.
	/// </summary>
	private void UpdateValueBadgeContent()
	{
		if (this.valueBadge is not null)
		{
			this.valueBadge.Content = RangeSlider.GetValueContent(this.Value, this.ValueContentConverter, this.ValueFormat, this);
		}
	}

	/// <summary>
	/// Updates the <see cref="Badge.IsActive"/> property on the value badge.
	/// </summary>
	private void UpdateValueBadgeIsActive()
	{
		if (this.valueBadge is not null)
		{
			bool isActive = false;
			// None wins over every other flag, and Always wins over the remaining ones; the other
			// flags combine, so any matching state shows the badge.
			if (this.ValueBadgeDisplayKinds == RangeSliderValueBadgeDisplayKinds.None)
				isActive = false;
			else if (this.ValueBadgeDisplayKinds.HasFlag(RangeSliderValueBadgeDisplayKinds.Always))
				isActive = true;
			else
			{
				if (this.ValueBadgeDisplayKinds.HasFlag(RangeSliderValueBadgeDisplayKinds.Dragging))
					isActive |= this.IsDragging;
				if (this.ValueBadgeDisplayKinds.HasFlag(RangeSliderValueBadgeDisplayKinds.KeyboardFocused))
					isActive |= this.isNextFocusMethodKeyboardFocusedSequenced || this.isActiveThumbAndFocusVisible();
				if (this.ValueBadgeDisplayKinds.HasFlag(RangeSliderValueBadgeDisplayKinds.PointerOver))
					isActive |= this.IsPointerOver;
			}
			this.valueBadge.IsActive = isActive;
		}
	}

	/// <summary>
	/// Updates the current z-index.
	/// </summary>
	private void UpdatePrimaryZIndex()
	{
		// The highest thumb z-index keeps the thumb being used above its neighbours, so the thumb
		// under the pointer gets hit-test priority when thumbs overlap.
		this.ZIndex = this.IsDragging || this.IsPointerOver || this.IsFocused ? RangeSlider.ThumbZIndexMaximum : this.DefaultZIndex;
	}

	/// <summary>
	/// Gets or sets the value index of the thumb, where -1 is the default.
	/// </summary>
	internal int ValueIndex
	{
		get => this.valueIndex;
		set => valueIndex = value;
	}

	/// <summary>
	/// Creates the value badge.
	/// </summary>
	protected Badge CreateValueBadge()
	{
		var valueBadge = new Badge();
		// One-way binding lets ValueBadgeTheme changes restyle an existing badge without
		// recreating it.
		valueBadge.BindToProperty(global::Avalonia.StyledElement.ThemeProperty, this, ValueBadgeThemeProperty, BindingMode.OneWay, null, null);
		return valueBadge;
	}

	/// <summary>
	/// Gets or sets the index of the thumb in the <b>RangeSlider</b>.
	/// </summary>
	public int Index
	{
		get => this.index;
		internal set
		{
			// Tab order follows the index and is updated only when the index actually changes.
			if (this.SetAndRaise(IndexProperty, ref this.index, value))
				this.updateTabIndex(value);
		}
	}
	int index;

	/// <summary>
	/// Returns automation (AutomationPeer) object that exposes the internal structure of the control (its simplified tree)
	/// </summary>
	protected override AutomationPeer OnCreateAutomationPeer() =>
	   new Automation.Peers.RangeSliderThumbAutomationPeer(this);

	/// <summary>
	/// Gets or sets a value indicating whether the <see cref="RangeSliderThumb"/> is being dragged.
	/// </summary>
	public bool IsDragging
	{
		get => GetValue(IsDraggingProperty);
		set => SetValue(IsDraggingProperty, value);
	}

	/// <summary>
	/// Gets or sets the orientation.
	/// </summary>
	public Orientation Orientation
	{
		get => GetValue(OrientationProperty);
		set => SetValue(OrientationProperty, value);
	}

	/// <summary>
	/// Returns a <see cref="string"/> that represents the current <see cref="RangeSliderThumb"/>.
	/// </summary>
	public override string ToString() =>
	   $"{this.GetType().FullName}[Value='{this.Value}']";

	/// <summary>
	/// Gets or sets the value.
	/// </summary>
	public double Value
	{
		get => GetValue(ValueProperty);
		set => SetValue(ValueProperty, value);
	}

	/// <summary>
	/// Gets or sets the kinds of value badge display.
	/// </summary>
	public RangeSliderValueBadgeDisplayKinds ValueBadgeDisplayKinds
	{
		get => GetValue(ValueBadgeDisplayKindsProperty);
		set => SetValue(ValueBadgeDisplayKindsProperty, value);
	}

	/// <summary>
	/// Gets or sets the placement of the value badge.
	/// </summary>
	public RangeSliderPlacement ValueBadgePlacement
	{
		get => GetValue(ValueBadgePlacementProperty);
		set => SetValue(ValueBadgePlacementProperty, value);
	}

	/// <summary>
	/// Gets or sets the theme of the value badge.
	/// </summary>
	public ControlTheme? ValueBadgeTheme
	{
		get => GetValue(ValueBadgeThemeProperty);
		set => SetValue(ValueBadgeThemeProperty, value);
	}

	/// <summary>
	/// Gets or sets the converter between the value and badge content.
	/// </summary>
	public IValueConverter? ValueContentConverter
	{
		get => GetValue(ValueContentConverterProperty);
		set => SetValue(ValueContentConverterProperty, value);
	}

	/// <summary>
	/// Gets or sets the value format.
	/// </summary>
	public string? ValueFormat
	{
		get => GetValue(ValueFormatProperty);
		set => SetValue(ValueFormatProperty, value);
	}

	/// <summary>
	/// Registers the property change listeners.
	/// </summary>
	private static void RegisterPropertyChangeListeners()
	{
		IsDraggingProperty.Changed.AddClassHandler<RangeSliderThumb>(isDraggingPropertyChanged);
		InputElement.IsPointerOverProperty.Changed.AddClassHandler<RangeSliderThumb>(isPointerOverPropertyChanged);
		OrientationProperty.Changed.AddClassHandler<RangeSliderThumb>(orientationPropertyChanged);
		ValueBadgeDisplayKindsProperty.Changed.AddClassHandler<RangeSliderThumb>(valueBadgeDisplayKindsPropertyChanged);
		ValueBadgePlacementProperty.Changed.AddClassHandler<RangeSliderThumb>(valueBadgePlacementPropertyChanged);
		ValueProperty.Changed.AddClassHandler<RangeSliderThumb>(valuePropertyChanged);
		ValueContentConverterProperty.Changed.AddClassHandler<RangeSliderThumb>(valueContentConverterPropertyChanged);
		ValueFormatProperty.Changed.AddClassHandler<RangeSliderThumb>(valueFormatPropertyChanged);
	}

	/// <summary>
	/// Returns a value indicating whether the thumb is active and focus is visible.
	/// </summary>
	private bool isActiveThumbAndFocusVisible() =>
	   this.IsFocused && this.PseudoClasses.Contains(":focus-visible");
}
