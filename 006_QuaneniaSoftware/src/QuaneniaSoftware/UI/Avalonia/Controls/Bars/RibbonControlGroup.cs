namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a set of Ribbon controls that are arranged together within a <see cref="RibbonGroup"/>.
/// </summary>
[ToolboxItem(false)]
public class RibbonControlGroup : ItemsControl {

	/// <summary>
	/// Identifies the <see cref="CanArrangeVertically"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> CanArrangeVerticallyProperty =
		AvaloniaProperty.Register<RibbonControlGroup, bool>(nameof(CanArrangeVertically));

	/// <summary>
	/// Identifies the <see cref="HorizontalContentAlignment"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<HorizontalAlignment> HorizontalContentAlignmentProperty =
		ContentControl.HorizontalContentAlignmentProperty.AddOwner<RibbonControlGroup>();

	/// <summary>
	/// Identifies the <see cref="Orientation"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<Orientation> OrientationProperty =
		AvaloniaProperty.Register<RibbonControlGroup, Orientation>(nameof(Orientation), Orientation.Horizontal, coerce: CoerceOrientation);

	/// <summary>
	/// Identifies the <see cref="SeparatorMode"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<RibbonControlGroupSeparatorMode> SeparatorModeProperty =
		AvaloniaProperty.Register<RibbonControlGroup, RibbonControlGroupSeparatorMode>(nameof(SeparatorMode));

	/// <summary>
	/// Initializes static members of the <see cref="RibbonControlGroup"/> class.
	/// </summary>
	static RibbonControlGroup() {
		// A vertical arrangement is only kept while the parent group allows it.
		CanArrangeVerticallyProperty.Changed.AddClassHandler<RibbonControlGroup>((x, _) => x.CoerceValue(OrientationProperty));
		OrientationProperty.Changed.AddClassHandler<RibbonControlGroup>((x, _) => x.InvalidateItemsHostPanelLayout());
		HorizontalContentAlignmentProperty.Changed.AddClassHandler<RibbonControlGroup>((x, _) => x.InvalidateItemsHostPanelLayout());
		Ribbon.LayoutModeProperty.Changed.AddClassHandler<RibbonControlGroup>((x, _) => x.OnLayoutModeChanged());
	}

	/// <summary>
	/// Gets or sets whether the parent group allows the items to be arranged vertically.
	/// </summary>
	public bool CanArrangeVertically {
		get => this.GetValue(CanArrangeVerticallyProperty);
		set => this.SetValue(CanArrangeVerticallyProperty, value);
	}

	/// <summary>
	/// Gets or sets the horizontal alignment of the items within the group.
	/// </summary>
	public HorizontalAlignment HorizontalContentAlignment {
		get => this.GetValue(HorizontalContentAlignmentProperty);
		set => this.SetValue(HorizontalContentAlignmentProperty, value);
	}

	/// <summary>
	/// Gets whether the layout mode is changing; item variant size changes made until the next layout are part of that change.
	/// </summary>
	internal bool IsChangingLayoutMode { get; private set; }

	/// <summary>
	/// Gets or sets the orientation of the items; it is horizontal while <see cref="CanArrangeVertically"/> is <c>false</c>.
	/// </summary>
	public Orientation Orientation {
		get => this.GetValue(OrientationProperty);
		set => this.SetValue(OrientationProperty, value);
	}

	/// <summary>
	/// Gets or sets when a separator is shown next to the group.
	/// </summary>
	public RibbonControlGroupSeparatorMode SeparatorMode {
		get => this.GetValue(SeparatorModeProperty);
		set => this.SetValue(SeparatorModeProperty, value);
	}

	private static Orientation CoerceOrientation(AvaloniaObject obj, Orientation value)
		=> ((RibbonControlGroup)obj).CanArrangeVertically ? value : Orientation.Horizontal;

	private void OnLayoutModeChanged() {
		// The flag holds until the layout after the change has run.
		this.IsChangingLayoutMode = true;
		Dispatcher.UIThread.Post(() => this.IsChangingLayoutMode = false, DispatcherPriority.Loaded);
		this.InvalidateItemsHostPanelLayout();
	}

	/// <summary>
	/// Invalidates the measure of the external headers of every item.
	/// </summary>
	internal void InvalidateAllExternalHeaderMeasure() {
		foreach (var container in this.GetRealizedContainers())
			ExternalHeaderPresenter.GetExternalHeaderPresenter(container)?.InvalidateMeasure();
	}

	/// <summary>
	/// Invalidates the layout for the items host panel.
	/// </summary>
	internal void InvalidateItemsHostPanelLayout() {
		// Does nothing before the template has produced the items panel.
		this.ItemsPanelRoot?.InvalidateMeasureForVisualAncestorPath<RibbonControlGroup>(true);
	}

	/// <summary>
	/// Gets whether this control can be sized to the specified variant size.
	/// </summary>
	/// <param name="container">The container.</param>
	/// <param name="variantSize">The variant size to test against.</param>
	/// <returns><see langword="true"/> if any item supports <paramref name="variantSize"/>; otherwise, <see langword="false"/>.</returns>
	internal bool IsVariantSizeSupported(IVariantSizeItemContainer container, VariantSize variantSize) {
		// An entry that is not an IVariantSizeItem counts as supporting every size, as does an
		// empty group.
		if (this.Items.Count == 0)
			return true;
		for (var index = this.Items.Count - 1; index >= 0; index--) {
			if ((this.ContainerFromIndex(index) ?? this.Items[index] as Control) is not IVariantSizeItem item || item.IsVariantSizeSupported(container, variantSize))
				return true;
		}
		return false;
	}

	/// <inheritdoc/>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
		BarsHelper.ValidateContainerForDefaultContext(container);
		BarsHelper.BindToCommonPropertiesFromParentElement(container, this, Ribbon.LayoutModeProperty);
		base.PrepareContainerForItemOverride(container, item, index);
	}

	/// <inheritdoc/>
	protected override void ClearContainerForItemOverride(Control container) {
		BarsHelper.ClearCommonParentElementPropertyBindings(container, Ribbon.LayoutModeProperty);
		base.ClearContainerForItemOverride(container);
	}

	/// <inheritdoc/>
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new RibbonControlGroupAutomationPeer(this);
	}
}
