namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;


using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Input;

using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Input;

/// <summary>
/// Represents a command and a state that is rendered in the <see cref="RibbonBackstage"/>.
/// </summary>
[PseudoClasses(":variant-small", ":variant-medium", ":variant-large")]
public class RibbonBackstageTabItem : TabItem, ISupportsCoerceKeyTipText, ISupportsCoerceLabel {
	/// <summary>
	/// Identifies the <see cref="HeaderAlignment"/> attached property.
	/// </summary>
	public static readonly StyledProperty<RibbonBackstageHeaderAlignment> HeaderAlignmentProperty =
		RibbonBackstage.HeaderAlignmentProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Identifies the <see cref="IconResolved"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object> IconResolvedProperty =
		BarControlService.IconResolvedProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Identifies the <see cref="Key"/> attached property.
	/// </summary>
	public static readonly StyledProperty<string> KeyProperty =
		BarControlService.KeyProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Identifies the <see cref="KeyTipText"/> attached property.
	/// </summary>
	public static readonly StyledProperty<string> KeyTipTextProperty =
		KeyTipService.KeyTipTextProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Identifies the <see cref="Label"/> attached property.
	/// </summary>
	public static readonly StyledProperty<string> LabelProperty =
		BarControlService.LabelProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Identifies the <see cref="LargeIcon"/> attached property.
	/// </summary>
	public static readonly StyledProperty<object> LargeIconProperty =
		BarControlService.LargeIconProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Identifies the <see cref="ScreenTipFooter"/> attached property.
	/// </summary>
	public static readonly StyledProperty<object> ScreenTipFooterProperty =
		ScreenTipService.ScreenTipFooterProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Identifies the <see cref="ScreenTipHeader"/> attached property.
	/// </summary>
	public static readonly StyledProperty<object> ScreenTipHeaderProperty =
		ScreenTipService.ScreenTipHeaderProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Identifies the <see cref="SmallIcon"/> attached property.
	/// </summary>
	public static readonly StyledProperty<object> SmallIconProperty =
		BarControlService.SmallIconProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Identifies the <see cref="Title"/> attached property.
	/// </summary>
	public static readonly StyledProperty<string> TitleProperty =
		BarControlService.TitleProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Identifies the <see cref="VariantSize"/> property.
	/// </summary>
	public static readonly StyledProperty<VariantSize> VariantSizeProperty =
		BarControlService.VariantSizeProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Initializes the <see cref="RibbonBackstageTabItem"/> class.
	/// </summary>
	static RibbonBackstageTabItem() {
		// Icon resolution is switched on by default for backstage tabs, so IconResolved gets a
		// value without any opt-in.
		BarControlService.CanResolveIconsProperty.OverrideDefaultValue<RibbonBackstageTabItem>(true);
		// Medium is the default here, and the constructor applies the matching pseudo-class before
		// any change fires.
		VariantSizeProperty.OverrideDefaultValue<RibbonBackstageTabItem>(VariantSize.Medium);
		// The pseudo-classes are updated only on change, so the constructor has to run the same
		// sync once for the default value.
		VariantSizeProperty.Changed.AddClassHandler<RibbonBackstageTabItem>((x, _) => x.SyncVariantSizePseudoClasses());

		// Registers the screen tip handling that the ScreenTipHeader and ScreenTipFooter
		// properties rely on for this type.
		ScreenTipService.ConfigureScreenTipProperties<RibbonBackstageTabItem>();

		// Key tip events are routed, so both handlers check that the source is this item before
		// acting.
		KeyTipService.KeyTipInvokedEvent.AddClassHandler<RibbonBackstageTabItem>((sender, e) => sender?.OnKeyTipInvoked(e));
		KeyTipService.KeyTipOpeningEvent.AddClassHandler<RibbonBackstageTabItem>((sender, e) => sender?.OnKeyTipOpening(e));
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonBackstageTabItem"/> class.
	/// </summary>
	public RibbonBackstageTabItem() {
		// Coerces Key right away so a coerced value is in place before any binding or setter runs.
		this.CoerceValue(KeyProperty);
		// Needed because the Changed handler does not fire for the default value; without it no
		// variant pseudo-class would be set at first.
		this.SyncVariantSizePseudoClasses();
	}

	/// <summary>
	/// Updates the pseudo-classes that reflect the current variant size.
	/// </summary>
	private void SyncVariantSizePseudoClasses() {
		var variantSize = this.VariantSize;
		// Exactly one of the three pseudo-classes is set for the sizes handled here; any other
		// value clears all three.
		this.PseudoClasses.Set(":variant-small", variantSize == VariantSize.Small);
		this.PseudoClasses.Set(":variant-medium", variantSize == VariantSize.Medium);
		this.PseudoClasses.Set(":variant-large", variantSize == VariantSize.Large);
	}

	/// <summary>
	/// Gets or sets the header alignment.
	/// </summary>
	public RibbonBackstageHeaderAlignment HeaderAlignment {
		get => this.GetValue(HeaderAlignmentProperty);
		set => this.SetValue(HeaderAlignmentProperty, value);
	}

	/// <summary>
	/// Gets the resolved icon.
	/// </summary>
	public object? IconResolved {
		get => this.GetValue(IconResolvedProperty);
		private set => this.SetValue(IconResolvedProperty, value);
	}

	/// <summary>
	/// Gets or sets the key.
	/// </summary>
	public string? Key {
		get => this.GetValue(KeyProperty);
		set => this.SetValue(KeyProperty, value);
	}

	/// <summary>Gets or sets the text that is specific to a key tip.</summary>
	/// <value>The text that appears in the key tip.</value>
	public string? KeyTipText {
		get => this.GetValue(KeyTipTextProperty);
		set => this.SetValue(KeyTipTextProperty, value);
	}

	/// <summary>
	/// Gets or sets the label text.
	/// </summary>
	public string? Label {
		get => this.GetValue(LabelProperty);
		set => this.SetValue(LabelProperty, value);
	}

	/// <summary>
	/// Gets or sets the large icon.
	/// An <see cref="IconSource"/> instance or an object that can be converted to an
	/// <see cref="IconSource"/> implementation.
	/// </summary>
	public object? LargeIcon {
		get => this.GetValue(LargeIconProperty);
		set => this.SetValue(LargeIconProperty, value);
	}

	/// <summary>
	/// Creates a new <see cref="AutomationPeer"/> for this instance.
	/// </summary>
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new RibbonBackstageTabItemAutomationPeer(this);
	}

	/// <summary>
	/// Occurs when a <see cref="KeyTipService.KeyTipInvokedEvent"/> occurs.
	/// </summary>
	/// <param name="e">The event arguments.</param>
	protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e) {
		// A key tip raised on a descendant bubbles up to here; only this item's own key tip
		// selects it.
		if (e.Source == this) {
			// The tab is selected before the scope is resolved, so the next key tips are looked up
			// in the content that was just selected.
			this.IsSelected = true;

			var ribbonBackstage = ItemsControl.ItemsControlFromItemContainer(this) as RibbonBackstage;
			e.Handled = true;
			// Moves key tip navigation into the backstage's selected content; if the container is
			// not in a RibbonBackstage, the scope is null.
			e.TargetScope = ribbonBackstage?.SelectedContentPresenter;
		}
	}

	/// <summary>
	/// Occurs when a <see cref="KeyTipService.KeyTipOpeningEvent"/> occurs.
	/// </summary>
	/// <param name="e">The event arguments.</param>
	protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e) {
		if (e.Source == this) {
			// Places the key tip to the left of its usual spot, 38 left and 2 down from the item's
			// top-left corner.
			e.HorizontalAlignment = KeyTipHorizontalAlignment.KeyTipRightAtTargetLeft;
			e.HorizontalOffset = 38d;
			e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipTopAtTargetTop;
			e.VerticalOffset = 2d;
		}
	}

	/// <summary>
	/// Occurs when a <see cref="InputElement.PointerPressedEvent"/> occurs.
	/// </summary>
	/// <param name="e">The event arguments.</param>
	protected override void OnPointerPressed(PointerPressedEventArgs e) {
		// The item is selected only on a left press that is still over the item, so a right click
		// leaves the selection as it is.
		if (e.GetCurrentPoint(this).Properties.IsLeftButtonPressed &&
			e.IsPointerOver(this)) {
			this.IsSelected = true;
			e.Handled = true;
		}

		// The base handler still runs after the event is marked handled, so TabItem's own pointer
		// processing is kept.
		base.OnPointerPressed(e);
	}

	/// <summary>
	/// Gets or sets the screen tip footer object.
	/// </summary>
	public object? ScreenTipFooter {
		get => this.GetValue(ScreenTipFooterProperty);
		set => this.SetValue(ScreenTipFooterProperty, value);
	}

	/// <summary>
	/// Gets or sets the screen tip header object.
	/// </summary>
	public object? ScreenTipHeader {
		get => this.GetValue(ScreenTipHeaderProperty);
		set => this.SetValue(ScreenTipHeaderProperty, value);
	}

	/// <summary>
	/// Gets or sets the small icon.
	/// An <see cref="IconSource"/> instance or an object that can be converted to an
	/// <see cref="IconSource"/> implementation.
	/// </summary>
	public object? SmallIcon {
		get => this.GetValue(SmallIconProperty);
		set => this.SetValue(SmallIconProperty, value);
	}

	/// <summary>
	/// Gets or sets the title.
	/// </summary>
	public string? Title {
		get => this.GetValue(TitleProperty);
		set => this.SetValue(TitleProperty, value);
	}

	/// <summary>
	/// Returns a <see cref="String"/> that represents the current <see cref="Object"/>.
	/// </summary>
	/// <returns>A <see cref="String"/> that represents the current <see cref="Object"/>.</returns>
	public override string ToString() {
		// For example "…RibbonBackstageTabItem[Label='Open']"; a null label gives empty quotes.
		return (this.GetType().FullName + $"[Label='{this.Label}']");
	}

	/// <summary>
	/// Gets or sets the size of the item.
	/// </summary>
	/// <remarks>
	/// This size is only a request for size only and is dependent upon the scheme in which its slots are laid out.
	/// </remarks>
	public VariantSize VariantSize {
		get => this.GetValue(VariantSizeProperty);
		set => this.SetValue(VariantSizeProperty, value);
	}
}
