namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using System;
using System.ComponentModel;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Input;
using global::Avalonia.Interactivity;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents a tab header within the <see cref="Ribbon"/> control.
/// </summary>
[TemplatePart("PART_SelectionElement", typeof(Control), IsRequired = true)]
[PseudoClasses(":contextual", ":selected", ":truncated")]
[ToolboxItem(false)]
public class RibbonTabHeader : TemplatedControl, ISupportsCoerceKeyTipText
{
	// Fields
	private double separatorOpacity;
	public static readonly StyledProperty<RibbonContextualTabGroup?> ContextualTabGroupProperty = AvaloniaProperty.Register<RibbonTabHeader, RibbonContextualTabGroup?>(nameof(ContextualTabGroup));
	public static readonly StyledProperty<bool> IsContentTruncatedProperty = AvaloniaProperty.Register<RibbonTabHeader, bool>(nameof(IsContentTruncated));
	public static readonly StyledProperty<bool> IsContextualTabProperty = AvaloniaProperty.Register<RibbonTabHeader, bool>(nameof(IsContextualTab));
	public static readonly StyledProperty<bool> IsFirstTabInContextualTabGroupProperty = AvaloniaProperty.Register<RibbonTabHeader, bool>(nameof(IsFirstTabInContextualTabGroup));
	public static readonly StyledProperty<bool> IsLastTabInContextualTabGroupProperty = AvaloniaProperty.Register<RibbonTabHeader, bool>(nameof(IsLastTabInContextualTabGroup));
	public static readonly StyledProperty<bool> IsSelectedProperty = SelectingItemsControl.IsSelectedProperty.AddOwner<RibbonTabHeader>();
	public static readonly StyledProperty<bool> IsTabContentVisibleProperty = RibbonTabHeaderItemsControl.IsTabContentVisibleProperty.AddOwner<RibbonTabHeader>();
	public static readonly StyledProperty<string?> KeyProperty = BarControlService.KeyProperty.AddOwner<RibbonTabHeader>();
	public static readonly StyledProperty<string?> KeyTipTextProperty = KeyTipService.KeyTipTextProperty.AddOwner<RibbonTabHeader>();
	public static readonly StyledProperty<string?> LabelProperty = BarControlService.LabelProperty.AddOwner<RibbonTabHeader>();
	public static readonly StyledProperty<double> MaxPaddingExtentProperty = AvaloniaProperty.Register<RibbonTabHeader, double>(nameof(MaxPaddingExtent), 9);
	public static readonly StyledProperty<double> MinPaddingExtentProperty = AvaloniaProperty.Register<RibbonTabHeader, double>(nameof(MinPaddingExtent), 4);
	public static readonly StyledProperty<object?> ScreenTipFooterProperty = ScreenTipService.ScreenTipFooterProperty.AddOwner<RibbonTabHeader>();
	public static readonly StyledProperty<object?> ScreenTipHeaderProperty = ScreenTipService.ScreenTipHeaderProperty.AddOwner<RibbonTabHeader>();
	public static readonly DirectProperty<RibbonTabHeader, double> SeparatorOpacityProperty;
	public static readonly StyledProperty<string?> TitleProperty = BarControlService.TitleProperty.AddOwner<RibbonTabHeader>();
	private Control? selectionElement;

	/// <summary>
	/// Initializes the <see cref="RibbonTabHeader"/> type.
	/// </summary>
	static RibbonTabHeader()
	{
		// Tab headers are focusable by default so keyboard navigation and Enter or Space selection
		// can reach them.
		FocusableProperty.OverrideDefaultValue<RibbonTabHeader>(true);
		ContextualTabGroupProperty.Changed.AddClassHandler<RibbonTabHeader>(delegate(RibbonTabHeader x, AvaloniaPropertyChangedEventArgs e)
		{
			// IsContextualTab is derived from ContextualTabGroup and has a private setter, so it
			// is only changed through this handler.
			x.OnContextualTabGroupPropertyValueChanged();
		});
		IsContextualTabProperty.Changed.AddClassHandler<RibbonTabHeader>(delegate(RibbonTabHeader x, AvaloniaPropertyChangedEventArgs e)
			{ x.UpdatePseudoClasses(); });
		IsContentTruncatedProperty.Changed.AddClassHandler<RibbonTabHeader>(delegate(RibbonTabHeader x, AvaloniaPropertyChangedEventArgs e)
			{ x.UpdatePseudoClasses(); });
		// A selected header asks the ribbon to reanimate its selection indicator when the pointer
		// enters or leaves; unselected headers do nothing.
		IsPointerOverProperty.Changed.AddClassHandler<RibbonTabHeader>(delegate(RibbonTabHeader x, AvaloniaPropertyChangedEventArgs e)
			{ x.OnIsPointerOverChanged(); });
		IsSelectedProperty.Changed.AddClassHandler<RibbonTabHeader>(delegate(RibbonTabHeader x, AvaloniaPropertyChangedEventArgs e)
			{ x.UpdatePseudoClasses(); });
		IsTabContentVisibleProperty.Changed.AddClassHandler<RibbonTabHeader>(delegate(RibbonTabHeader x, AvaloniaPropertyChangedEventArgs e)
			{ x.UpdatePseudoClasses(); });
		MaxPaddingExtentProperty.Changed.AddClassHandler<RibbonTabHeader>(delegate(RibbonTabHeader x, AvaloniaPropertyChangedEventArgs e)
		{
			// Padding extents feed the header panel's layout, so the measure is invalidated up the
			// visual path to that panel rather than only on this header.
			x.InvalidateMeasureForVisualAncestorPath<RibbonTabHeaderItemsControlPanel>(true);
		});
		MinPaddingExtentProperty.Changed.AddClassHandler<RibbonTabHeader>(delegate(RibbonTabHeader x, AvaloniaPropertyChangedEventArgs e)
		{
			x.InvalidateMeasureForVisualAncestorPath<RibbonTabHeaderItemsControlPanel>(true);
		});

		ScreenTipService.ConfigureScreenTipProperties<RibbonTabHeader>();
		// Registered for Direct and Bubble routes; the handlers themselves act only when the event
		// source is this header.
		KeyTipService.KeyTipInvokedEvent.AddClassHandler<RibbonTabHeader>(RibbonTabHeader_KeyTipInvoked, RoutingStrategies.Direct | RoutingStrategies.Bubble);
		KeyTipService.KeyTipOpeningEvent.AddClassHandler<RibbonTabHeader>(RibbonTabHeader_KeyTipOpening, RoutingStrategies.Direct | RoutingStrategies.Bubble);

		// Tunnel routing lets the header see presses and releases before child elements, which
		// could otherwise handle them first.
		InputElement.PointerPressedEvent.AddClassHandler<RibbonTabHeader>(RibbonTabHeader_PointerPressed, RoutingStrategies.Tunnel);
		InputElement.PointerReleasedEvent.AddClassHandler<RibbonTabHeader>(RibbonTabHeader_PointerReleased, RoutingStrategies.Tunnel);

		// Registered after the class handlers; the getter reads the backing field that
		// SeparatorOpacity sets through SetAndRaise.
		SeparatorOpacityProperty = AvaloniaProperty.RegisterDirect<RibbonTabHeader, double>(nameof(SeparatorOpacity), x => x.SeparatorOpacity);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonTabHeader"/> class.
	/// </summary>
	public RibbonTabHeader()
		=> UpdatePseudoClasses();

	/// <summary>
	/// Measures the header using the specified horizontal padding.
	/// </summary>
	/// <param name="availableSize">The available size.</param>
	/// <param name="horizontalPadding">The padding to apply on the left and right sides.</param>
	/// <returns>The desired size of the header.</returns>
	internal Size MeasureWithHorizontalPadding(Size availableSize, double horizontalPadding)
	{
		var orgPadding = Padding;
		// Only the left and right padding are replaced; top and bottom keep their current values.
		// SetCurrentValue is used so any binding or style on Padding is kept.
		SetCurrentValue(PaddingProperty, new Thickness(horizontalPadding, orgPadding.Top, horizontalPadding, orgPadding.Bottom));
		Measure(availableSize);

		// The padding set above is left in place after measuring, so the last call decides the
		// padding used at arrange time.
		return DesiredSize;
	}

	/// <summary>
	/// Occurs when the value of the <see cref="ContextualTabGroupProperty"/> property changes.
	/// </summary>
	private void OnContextualTabGroupPropertyValueChanged()
		=> IsContextualTab = (ContextualTabGroup != null);

	/// <summary>
	/// Called when <see cref="IsPointerOverProperty"/> changes on the <see cref="RibbonTabHeader"/>.
	/// </summary>
	private void OnIsPointerOverChanged()
	{
		if (IsSelected)
			Ribbon?.AnimateTabSelectionIndicator();
	}

	/// <summary>
	/// Handles the <see cref="KeyTipService.KeyTipInvokedEvent"/> for the <see cref="RibbonTabHeader"/> class.
	/// </summary>
	/// <param name="sender">The "sender" of the event.</param>
	/// <param name="e">A <see cref="KeyTipInvokedEventArgs"/> that contains the event data.</param>
	private static void RibbonTabHeader_KeyTipInvoked(object? sender, RoutedEventArgs e)
		=> (sender as RibbonTabHeader)?.OnKeyTipInvoked((KeyTipInvokedEventArgs)e);

	/// <summary>
	/// Handles the <see cref="KeyTipService.KeyTipOpeningEvent"/> for the <see cref="RibbonTabHeader"/> class.
	/// </summary>
	/// <param name="sender">The "sender" of the event.</param>
	/// <param name="e">A <see cref="KeyTipOpeningEventArgs"/> that contains the event data.</param>
	private static void RibbonTabHeader_KeyTipOpening(object? sender, RoutedEventArgs e)
		=> (sender as RibbonTabHeader)?.OnKeyTipOpening((KeyTipOpeningEventArgs)e);

	/// <summary>
	/// Handles the <see cref="InputElement.PointerPressedEvent"/> for the <see cref="RibbonTabHeader"/> class.
	/// </summary>
	/// <param name="sender">The "sender" of the event.</param>
	/// <param name="e">A <see cref="PointerPressedEventArgs"/> that contains the event data.</param>
	private static void RibbonTabHeader_PointerPressed(object? sender, PointerPressedEventArgs e)
	{
		// Presses already handled further along the tunnel route are ignored.
		if (e.Handled) return;

		if (sender is RibbonTabHeader ribbonTabHeader)
		{
			var point = e.GetCurrentPoint(ribbonTabHeader);
			// Mouse input selects on press and passes the click count, so the ribbon can tell a
			// single click from a double click.
			if (point.Pointer?.Type == PointerType.Mouse)
			{
				if (point.Properties.PointerUpdateKind == PointerUpdateKind.LeftButtonPressed)
				{
					e.Handled = true;
					ribbonTabHeader.Ribbon?.NotifyTabHeaderSelected(ribbonTabHeader, e.ClickCount);
				}
			}
		}
	}

	/// <summary>
	/// Handles the <see cref="InputElement.PointerReleasedEvent"/> for the <see cref="RibbonTabHeader"/> class.
	/// </summary>
	/// <param name="sender">The "sender" of the event.</param>
	/// <param name="e">A <see cref="PointerReleasedEventArgs"/> that contains the event data.</param>
	private static void RibbonTabHeader_PointerReleased(object? sender, PointerReleasedEventArgs e)
	{
		if (e.Handled) return;

		if (sender is RibbonTabHeader ribbonTabHeader)
		{
			var point = e.GetCurrentPoint(ribbonTabHeader);
			// Touch and pen select on release instead of press; a null pointer is skipped.
			if (point.Pointer is { } pointer && pointer.Type != PointerType.Mouse)
			{
				if (e.InitialPressMouseButton == MouseButton.Left)
				{
					e.Handled = true;
					// A release is always reported as one click.
					ribbonTabHeader.Ribbon?.NotifyTabHeaderSelected(ribbonTabHeader, 1);
				}
			}
		}
	}

	/// <summary>
	/// Gets the root <see cref="Ribbon"/>.
	/// </summary>
	private Ribbon? Ribbon
		=> BarControlService.GetRootBarControl(this) as Ribbon;

	/// <summary>
	/// Gets the underlying data for the header.
	/// </summary>
	private RibbonTabItem? Data
		=> DataContext as RibbonTabItem;

	/// <summary>
	/// Gets an <see cref="Control"/> that can be used to automate <see cref="RibbonTabHeader"/> selection.
	/// </summary>
	internal Control? SelectionElement
	{
		get => this.selectionElement;
		private set => this.selectionElement = value;
	}

	/// <summary>
	/// Updates the header pseudo-classes based on the current truncation and contextual status.
	/// </summary>
	private void UpdatePseudoClasses()
	{
		this.PseudoClasses.Set(":contextual", IsContextualTab);
		// The selected look needs the tab content to be visible as well, so a selected tab whose
		// content is hidden shows unselected.
		this.PseudoClasses.Set(":selected", (IsSelected && IsTabContentVisible));
		this.PseudoClasses.Set(":truncated", IsContentTruncated);
	}

	/// <summary>
	/// Gets or sets the <see cref="RibbonContextualTabGroup"/> to which the <see cref="RibbonTabHeader"/> belongs.
	/// </summary>
	/// <value>The <see cref="RibbonContextualTabGroup"/> to which the <see cref="RibbonTabHeader"/> belongs.</value>
	public RibbonContextualTabGroup? ContextualTabGroup
	{
		get => GetValue(ContextualTabGroupProperty);
		set => SetValue(ContextualTabGroupProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether the content is truncated.
	/// </summary>
	/// <value><see langword="true"/> if the content is truncated; otherwise, <see langword="false"/>.</value>
	public bool IsContentTruncated
	{
		get => GetValue(IsContentTruncatedProperty);
		internal set => SetValue(IsContentTruncatedProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether the <see cref="RibbonTabHeader"/> is a contextual tab.
	/// </summary>
	/// <value><see langword="true"/> if the <see cref="RibbonTabHeader"/> is a contextual tab; otherwise, <see langword="false"/>.</value>
	public bool IsContextualTab
	{
		get => GetValue(IsContextualTabProperty);
		private set => SetValue(IsContextualTabProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether the <see cref="RibbonTabHeader"/> is the first tab header in a <see cref="RibbonContextualTabGroup"/>.
	/// </summary>
	/// <value><see langword="true"/> if the <see cref="RibbonTabHeader"/> is the first tab header in a <see cref="RibbonContextualTabGroup"/>; otherwise, <see langword="false"/>.</value>
	public bool IsFirstTabInContextualTabGroup
	{
		get => GetValue(IsFirstTabInContextualTabGroupProperty);
		set => SetValue(IsFirstTabInContextualTabGroupProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether the <see cref="RibbonTabHeader"/> is the last tab header in a <see cref="RibbonContextualTabGroup"/>.
	/// </summary>
	/// <value><see langword="true"/> if the <see cref="RibbonTabHeader"/> is the last tab header in a <see cref="RibbonContextualTabGroup"/>; otherwise, <see langword="false"/>.</value>
	public bool IsLastTabInContextualTabGroup
	{
		get => GetValue(IsLastTabInContextualTabGroupProperty);
		set => SetValue(IsLastTabInContextualTabGroupProperty, value);
	}

	/// <summary>
	/// Gets or sets a value that indicates whether the tab is selected.
	/// </summary>
	/// <value><see langword="true"/> if the tab is selected; otherwise, <see langword="false"/>.</value>
	public bool IsSelected
	{
		get => GetValue(IsSelectedProperty);
		set => SetValue(IsSelectedProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the tab content is visible.
	/// </summary>
	/// <value><see langword="true"/> if the tab content is visible; otherwise, <see langword="false"/>.</value>
	public bool IsTabContentVisible
	{
		get => GetValue(IsTabContentVisibleProperty);
		internal set => SetValue(IsTabContentVisibleProperty, value);
	}

	/// <inheritdoc />
	public string? Key
	{
		get => GetValue(KeyProperty);
		set => SetValue(KeyProperty, value);
	}

	/// <inheritdoc cref="KeyTipService.KeyTipTextProperty" />
	public string? KeyTipText
	{
		get => GetValue(KeyTipTextProperty);
		set => SetValue(KeyTipTextProperty, value);
	}

	/// <inheritdoc cref="BarControlService.LabelProperty" />
	public string? Label
	{
		get => GetValue(LabelProperty);
		set => SetValue(LabelProperty, value);
	}

	/// <summary>
	/// Gets or sets the maximum padding extent (margin) on either side of the tab content displayed horizontally in the header.
	/// </summary>
	/// <value>The maximum padding extent (margin) on either side of the tab content displayed horizontally in the header.</value>
	public double MaxPaddingExtent
	{
		get => GetValue(MaxPaddingExtentProperty);
		set => SetValue(MaxPaddingExtentProperty, value);
	}

	/// <summary>
	/// Gets or sets the minimum padding extent (margin) on either side of the tab content displayed horizontally in the header.
	/// </summary>
	/// <value>The minimum padding extent (margin) on either side of the tab content displayed horizontally in the header.</value>
	public double MinPaddingExtent
	{
		get => GetValue(MinPaddingExtentProperty);
		set => SetValue(MinPaddingExtentProperty, value);
	}

	/// <inheritdoc />
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
	{
		base.OnApplyTemplate(e);

		// Get throws if the required template part is missing, in line with the TemplatePart
		// attribute.
		SelectionElement = e.NameScope.Get<Control>("PART_SelectionElement");
	}

	/// <inheritdoc />
	protected override AutomationPeer OnCreateAutomationPeer()
		=> new RibbonTabHeaderAutomationPeer(this);

	/// <inheritdoc />
	protected override void OnGotFocus(FocusChangedEventArgs e)
	{
		base.OnGotFocus(e);

		// The ribbon is told about every focus gain, including the focus set when a key tip is
		// invoked.
		Ribbon?.NotifyTabHeaderFocused(this);
	}

	/// <inheritdoc />
	protected override void OnKeyDown(KeyEventArgs e)
	{
		base.OnKeyDown(e);

		// Enter, Space and Return select only when the base handler or a child did not handle the
		// key; they pass zero as the click count.
		if (!e.Handled)
		{
			var key = e.Key;
			if (key is global::Avalonia.Input.Key.Enter or global::Avalonia.Input.Key.Space or global::Avalonia.Input.Key.Return)
				Ribbon?.NotifyTabHeaderSelected(this, 0);
		}
	}

	/// <summary>
	/// Raises the <see cref="KeyTipService.KeyTipInvokedEvent"/>.
	/// </summary>
	/// <param name="e">A <see cref="KeyTipInvokedEventArgs"/> that contains the event data.</param>
	protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e)
	{
		if (e.Source == this)
		{
			// Focus is set before selection so the ribbon already sees this header as focused when
			// it is told about the selection.
			Focus(NavigationMethod.Tab);
			e.Handled = true;
			// The tab item data becomes the next key tip scope, so the tab's own controls show
			// their key tips; it is null when DataContext is not a RibbonTabItem.
			e.TargetScope = Data;

			Ribbon?.NotifyTabHeaderSelected(this, 1);
		}
	}

	/// <summary>
	/// Raises the <see cref="KeyTipService.KeyTipOpeningEvent"/>.
	/// </summary>
	/// <param name="e">A <see cref="KeyTipOpeningEventArgs"/> that contains the event data.</param>
	protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e)
	{
		if (e.Source == this)
		{
			// A header scrolled out of view in the overflow presenter hides its key tip instead of
			// showing it at an off-screen place.
			e.IsVisible = ScrollableOverflowPresenter.IsDescendantVisibleWithin(this);
			// The key tip is moved down by two units from where it would otherwise sit.
			e.VerticalOffset = 2;
		}
	}

	/// <summary>
	/// Gets or sets the content for the tab header screen tip footer.
	/// </summary>
	/// <value>The content for the tab header screen tip footer.</value>
	public object? ScreenTipFooter
	{
		get => GetValue(ScreenTipFooterProperty);
		set => SetValue(ScreenTipFooterProperty, value);
	}

	/// <summary>
	/// Gets or sets the content for the tab header screen tip header.
	/// </summary>
	/// <value>The content for the tab header screen tip header.</value>
	public object? ScreenTipHeader
	{
		get => GetValue(ScreenTipHeaderProperty);
		set => SetValue(ScreenTipHeaderProperty, value);
	}

	/// <summary>
	/// Gets the opacity to use to render the separator elements around the element.
	/// </summary>
	/// <value>The opacity to use to render the separator elements around the element.</value>
	public double SeparatorOpacity
	{
		get => this.separatorOpacity;
		internal set => SetAndRaise(SeparatorOpacityProperty, ref this.separatorOpacity, value);
	}

	/// <inheritdoc />
	public string? Title
	{
		get => GetValue(TitleProperty);
		set => SetValue(TitleProperty, value);
	}

	/// <summary>
	/// Returns a string representation of the element.
	/// </summary>
	/// <returns>A string representation of the element.</returns>
	public override string ToString()
		=> GetType().FullName + "[Label='" + this.Label + "']";
}
