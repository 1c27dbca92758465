using Avalonia;
using Avalonia.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a button used to invoke a popup of content.
/// </summary>
[PseudoClasses(":layout-orientation-vertical")]
[PseudoClasses(":variant-small", ":variant-medium", ":variant-large")]
[PseudoClasses(":image-only", ":label-only", ":image-and-label")]
public class BarPopupButton : BarPopupButtonBase, IVariantSizeItem, ISupportsCoerceKeyTipText, ISupportsCoerceLabel {
	/// <summary>
	/// Identifies the <see cref="CanCloneToRibbonQuickAccessToolBar"/> attached property.
	/// </summary>
	public static readonly StyledProperty<bool> CanCloneToRibbonQuickAccessToolBarProperty =
		BarControlService.CanCloneToRibbonQuickAccessToolBarProperty.AddOwner<BarPopupButton>(new StyledPropertyMetadata<bool>(true));

	/// <summary>
	/// Identifies the read-only <see cref="IconResolved"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object> IconResolvedProperty =
		BarControlService.IconResolvedProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="InputGesture"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<KeyGesture> InputGestureProperty =
		BarControlService.InputGestureProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="InvocationFocusBehavior"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<InvocationFocusBehavior> InvocationFocusBehaviorProperty =
		BarControlService.InvocationFocusBehaviorProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="IsInputGestureTextVisible"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsInputGestureTextVisibleProperty =
		BarControlService.IsInputGestureTextVisibleProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="Key"/> attached property.
	/// </summary>
	public static readonly StyledProperty<string> KeyProperty =
		BarControlService.KeyProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="LargeIcon"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object> LargeIconProperty =
		BarControlService.LargeIconProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="MediumIcon"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object> MediumIconProperty =
		BarControlService.MediumIconProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="ScreenTipFooter"/> attached property.
	/// </summary>
	public static readonly StyledProperty<object> ScreenTipFooterProperty =
		ScreenTipService.ScreenTipFooterProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="ScreenTipHeader"/> attached property.
	/// </summary>
	public static readonly StyledProperty<object> ScreenTipHeaderProperty =
		ScreenTipService.ScreenTipHeaderProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="SmallIcon"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object> SmallIconProperty =
		BarControlService.SmallIconProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="Title"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string> TitleProperty =
		BarControlService.TitleProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="ToolBarItemCollapseBehavior"/> attached property.
	/// </summary>
	public static readonly StyledProperty<ItemCollapseBehavior> ToolBarItemCollapseBehaviorProperty =
		BarControlService.ToolBarItemCollapseBehaviorProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="ToolBarItemVariantBehavior"/> attached property.
	/// </summary>
	public static readonly StyledProperty<ItemVariantBehavior> ToolBarItemVariantBehaviorProperty =
		BarControlService.ToolBarItemVariantBehaviorProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="VariantSize"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<VariantSize> VariantSizeProperty =
		BarControlService.VariantSizeProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Initializes any type information for this class.
	/// </summary>
	static BarPopupButton() {
		// Override the CanResolveIcons attached property
		BarControlService.CanResolveIconsProperty.OverrideMetadata<BarPopupButton>(new StyledPropertyMetadata<bool>(true));

		// Override the IsVerticalLayoutOrientationSupported dependency property
		BarControlService.IsVerticalLayoutOrientationSupportedProperty.OverrideDefaultValue<BarPopupButton>(true);

		// Setup coercion for IsVisible
		IsVisibleProperty.OverrideMetadata<BarPopupButton>(new StyledPropertyMetadata<bool>(true,
			coerce: (b, c) => ((b as BarPopupButton)!).VariantSize == VariantSize.None ? false : c
		));

		// Update pseudo-classes
		HasLabelProperty.Changed.AddClassHandler<BarPopupButton>((x, _) => x.UpdatePseudoClasses());
		// A change of resolved icon can switch the button between the image-only, label-only and
		// image-and-label pseudo-classes, so styles must be refreshed here as well as on label
		// changes.
		IconResolvedProperty.Changed.AddClassHandler<BarPopupButton>((x, _) => x.UpdatePseudoClasses());
		// Variant size drives both the size pseudo-classes and whether the label is shown beside
		// an icon, so every size change has to re-run the update.
		VariantSizeProperty.Changed.AddClassHandler<BarPopupButton>((x, _) => x.UpdatePseudoClasses());
		// The vertical layout pseudo-class follows the inherited item layout orientation, which
		// can change when the button is moved between containers.
		BarControlService.ItemLayoutOrientationProperty.Changed.AddClassHandler<BarPopupButton>((x, _) => x.UpdatePseudoClasses());
		// Switching the ribbon layout mode can change which icon size applies, so the resolved
		// icon is re-coerced rather than left at the value picked for the previous mode.
		Ribbon.LayoutModeProperty.Changed.AddClassHandler<BarPopupButton>((x, _) => BarControlService.RequestCoerceIconResolvedPropertyValue(x, false));


		// Setup the ScreenTip properties following the chain-of-responsibility
		ScreenTipService.ConfigureScreenTipProperties<BarPopupButton>();
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BarPopupButton"/> class.
	/// </summary>
	public BarPopupButton() {
		// Key is coerced once at construction so that a default key is in place before any binding
		// or lookup by key happens.
		CoerceValue(KeyProperty);
		// Sets the initial pseudo-classes, since the change handlers only fire on later changes
		// and styles would otherwise start with none set.
		UpdatePseudoClasses();
	}

	/// <summary>
	/// The button has a single appearance for each variant size, so there is never more than one
	/// step to pass through.
	/// </summary>
	int IVariantSizeItem.GetVariantStepCount(VariantSize variantSize) {
		return 1;
	}

	/// <summary>
	/// In a simplified ribbon the tool bar collapse and variant behaviors decide which sizes are
	/// allowed; in every other container any size except None is accepted.
	/// </summary>
	bool IVariantSizeItem.IsVariantSizeSupported(IVariantSizeItemContainer container, VariantSize variantSize) {
		// Simplified Ribbon supports any variant size not equal to None
		if (container is AvaloniaObject avaloniaContainer && Ribbon.GetLayoutMode(avaloniaContainer) == RibbonLayoutMode.Simplified)
			return BarControlService.IsToolBarVariantSizeSupportedByBehavior(ToolBarItemCollapseBehavior, ToolBarItemVariantBehavior, variantSize);

		// Normal behavior
		return variantSize != VariantSize.None;
	}

	/// <summary>
	/// Measures with unlimited extent along the container's main axis but the container's available
	/// ascent, so the result is the button's natural length at the height or width the container
	/// allows.
	/// </summary>
	Size IVariantSizeItem.MeasureDesiredSize(IVariantSizeItemContainer container, Size availableSize) {
		ArgumentNullException.ThrowIfNull(container);

		Measure(container.CreateSize(double.PositiveInfinity, container.GetSizeAscent(availableSize)));
		return DesiredSize;
	}

	/// <summary>
	/// With only one step per variant size the index is always 0, and attempts to set it are
	/// ignored on purpose.
	/// </summary>
	int IVariantSizeItem.VariantStepIndex {
		get => 0;
		set { }
	}

	/// <summary>
	/// Gets or sets a value indicating whether the item can be cloned to the <see cref="RibbonQuickAccessToolBar"/>.
	/// </summary>
	public bool CanCloneToRibbonQuickAccessToolBar {
		get => GetValue(CanCloneToRibbonQuickAccessToolBarProperty);
		set => SetValue(CanCloneToRibbonQuickAccessToolBarProperty, value);
	}

	/// <summary>
	/// Gets an object representing the icon for the button.
	/// </summary>
	public object? IconResolved {
		get => GetValue(IconResolvedProperty);
		private set => SetValue(IconResolvedProperty, value);
	}

	/// <summary>
	/// Gets or sets the <see cref="KeyGesture"/> that is associated with the command.
	/// </summary>
	public KeyGesture? InputGesture {
		get => (KeyGesture?)GetValue(InputGestureProperty);
		set => SetValue(InputGestureProperty, value);
	}

	/// <summary>
	/// Gets or sets how focus is returned to the owning <see cref="IInputElement"/> when the popup is closed.
	/// </summary>
	public InvocationFocusBehavior InvocationFocusBehavior {
		get => GetValue(InvocationFocusBehaviorProperty);
		set => SetValue(InvocationFocusBehaviorProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether <see cref="InputGesture"/> text should be visible.
	/// </summary>
	public bool IsInputGestureTextVisible {
		get => GetValue(IsInputGestureTextVisibleProperty);
		set => SetValue(IsInputGestureTextVisibleProperty, value);
	}

	/// <summary>
	/// Gets or sets the key of the control.
	/// </summary>
	public string? Key {
		get => (string?)GetValue(KeyProperty);
		set => SetValue(KeyProperty, value);
	}

	/// <summary>
	/// Gets or sets an object representing the large icon.
	/// </summary>
	public object? LargeIcon {
		get => GetValue(LargeIconProperty);
		set => SetValue(LargeIconProperty, value);
	}

	/// <summary>
	/// Gets or sets an object representing the medium icon.
	/// </summary>
	public object? MediumIcon {
		get => GetValue(MediumIconProperty);
		set => SetValue(MediumIconProperty, value);
	}

	/// <summary>
	/// Invoked when the control's template is applied.
	/// </summary>
	/// <param name="e">Event data for the event.</param>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);

		// Right after templating, a button that has neither an icon nor a label would render
		// empty, so icon resolution is requested again now that template parts exist.
		if (IconResolved is null && !HasLabel)
			BarControlService.RequestCoerceIconResolvedPropertyValue(this, false);
	}

	/// <summary>
	/// When overridden in a derived class, returns class-specific <see cref="AutomationPeer"/> subclass to use for the <see cref="BarPopupButton"/> class.
	/// </summary>
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new BarPopupButtonAutomationPeer(this);
	}

	/// <summary>
	/// Gets or sets an object containing footer content for a screen tip.
	/// </summary>
	public object? ScreenTipFooter {
		get => GetValue(ScreenTipFooterProperty);
		set => SetValue(ScreenTipFooterProperty, value);
	}

	/// <summary>
	/// Gets or sets an object containing header content for a screen tip.
	/// </summary>
	public object? ScreenTipHeader {
		get => GetValue(ScreenTipHeaderProperty);
		set => SetValue(ScreenTipHeaderProperty, value);
	}

	/// <summary>
	/// Gets or sets an object representing the small icon.
	/// </summary>
	public object? SmallIcon {
		get => GetValue(SmallIconProperty);
		set => SetValue(SmallIconProperty, value);
	}

	/// <summary>
	/// Gets or sets the title of the control.
	/// </summary>
	public string? Title {
		get => (string?)GetValue(TitleProperty);
		set => SetValue(TitleProperty, value);
	}

	/// <summary>
	/// Gets or sets how a tool bar item behaves when the tool bar is collapsed.
	/// </summary>
	public ItemCollapseBehavior ToolBarItemCollapseBehavior {
		get => GetValue(ToolBarItemCollapseBehaviorProperty);
		set => SetValue(ToolBarItemCollapseBehaviorProperty, value);
	}

	/// <summary>
	/// Gets or sets which variant sizes a tool bar item supports.
	/// </summary>
	public ItemVariantBehavior ToolBarItemVariantBehavior {
		get => GetValue(ToolBarItemVariantBehaviorProperty);
		set => SetValue(ToolBarItemVariantBehaviorProperty, value);
	}

	/// <summary>
	/// Gets a <see cref="System.String"/> that represents the current instance of this object.
	/// </summary>
	public override string ToString() {
		// Return the string
		return GetType().FullName + "[Label='" + Label + "']";
	}

	/// <summary>
	/// Gets or sets which size variant should be used for the button when the button is contained by a <see cref="StandaloneToolBar"/> or <see cref="Ribbon"/>.
	/// </summary>
	public VariantSize VariantSize {
		get => GetValue(VariantSizeProperty);
		set => SetValue(VariantSizeProperty, value);
	}

	/// <summary>
	/// Updates pseudo classes.
	/// </summary>
	private void UpdatePseudoClasses() {
		var variantSize = VariantSize;
		PseudoClasses.Set(":variant-small", variantSize == VariantSize.Small);
		PseudoClasses.Set(":variant-medium", variantSize == VariantSize.Medium);
		PseudoClasses.Set(":variant-large", variantSize == VariantSize.Large);

		var hasIcon = IconResolved is not null;
		// The label counts as shown only when there is no icon or the size is Medium or Large. A
		// Small button that has both an icon and a label is treated as image-only. For example,
		// Small with icon and label gives :image-only, while Medium gives :image-and-label.
		var hasLabel = HasLabel && (!hasIcon || variantSize is VariantSize.Medium or VariantSize.Large);
		PseudoClasses.Set(":image-and-label", hasIcon && hasLabel);
		// Image-only is set whenever no label is shown, which includes the case where there is no
		// icon either; the three flags are not meant to be mutually exclusive in that case.
		PseudoClasses.Set(":image-only", !hasLabel);
		PseudoClasses.Set(":label-only", !hasIcon && hasLabel);

		// The orientation is read from the inherited attached property on this element, not from
		// the parent container directly.
		PseudoClasses.Set(":layout-orientation-vertical", BarControlService.GetItemLayoutOrientation(this) == Orientation.Vertical);
	}
}
