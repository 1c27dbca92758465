namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a standalone tool bar.
/// </summary>
[TemplatePart(Name = "PART_OverflowPanel", Type = typeof(StandaloneToolBarOverflowPanel), IsRequired = true)]
[TemplatePart(Name = "PART_OverflowButton", Type = typeof(StandaloneToolBarOverflowButton))]
public class StandaloneToolBar : ItemsControl, IOrientedElement, IOverflowingBarItemsControl, IOverflowingItemsControl, IRootBarControl, IVariantSizeItemContainer {

	// Value properties
	/// <summary>
	/// Identifies the <see cref="HasShadow"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> HasShadowProperty;
	/// <summary>
	/// Identifies the <see cref="IsOverflowed"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsOverflowedProperty;
	/// <summary>
	/// Identifies the <see cref="ItemContainerTemplateSelector"/> property.
	/// </summary>
	public static readonly StyledProperty<IItemContainerTemplateSelector?> ItemContainerTemplateSelectorProperty;
	/// <summary>
	/// Identifies the <see cref="ItemSpacing"/> property.
	/// </summary>
	public static readonly StyledProperty<double> ItemSpacingProperty;
	/// <summary>
	/// Identifies the <see cref="Orientation"/> property.
	/// </summary>
	public static readonly StyledProperty<Orientation> OrientationProperty;
	/// <summary>
	/// Identifies the <see cref="OverflowButtonKeyTipText"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> OverflowButtonKeyTipTextProperty;
	/// <summary>
	/// Identifies the <see cref="OverflowButtonToolTip"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> OverflowButtonToolTipProperty;

	// Private members
	private StandaloneToolBarOverflowButton? _overflowButton;
	private OverflowingItemsControlOverflowPanel? _overflowPanel;

	/// <summary>
	/// Identifies the <see cref="MenuOpening"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<BarMenuEventArgs> MenuOpeningEvent;

	/// <summary>
	/// Initializes the type.
	/// </summary>
	static StandaloneToolBar() {
		// Initialize value properties
		HasShadowProperty = AvaloniaProperty.Register<StandaloneToolBar, bool>(nameof(HasShadow), false, false, BindingMode.OneWay, null, null, false);
		IsOverflowedProperty = AvaloniaProperty.Register<StandaloneToolBar, bool>(nameof(IsOverflowed), false, false, BindingMode.OneWay, null, null, false);
		ItemContainerTemplateSelectorProperty = BarControlService.ItemContainerTemplateSelectorProperty.AddOwner<StandaloneToolBar>(null);
		// Spacing must be nonnegative; a negative value fails validation.
		ItemSpacingProperty = AvaloniaProperty.Register<StandaloneToolBar, double>(nameof(ItemSpacing), 1d, false, BindingMode.OneWay, DoubleExtensions.IsNonnegative, null, false);
		OrientationProperty = AvaloniaProperty.Register<StandaloneToolBar, Orientation>(nameof(Orientation), Orientation.Horizontal, false, BindingMode.OneWay, null, null, false);
		OverflowButtonKeyTipTextProperty = AvaloniaProperty.Register<StandaloneToolBar, string?>(nameof(OverflowButtonKeyTipText), "00", false, BindingMode.OneWay, null, null, false);
		OverflowButtonToolTipProperty = AvaloniaProperty.Register<StandaloneToolBar, object?>(nameof(OverflowButtonToolTip), null, false, BindingMode.OneWay, null, null, false);

		// Initialize routed events
		MenuOpeningEvent = RoutedEvent.Register<StandaloneToolBar, BarMenuEventArgs>(nameof(MenuOpening), RoutingStrategies.Bubble);

		// A zero default keeps IsOverflowed false until the panel reports a count, because the
		// change handler below only runs on real changes.
		OverflowingItemsControlPanelBase.OverflowedItemCountProperty.OverrideDefaultValue<StandaloneToolBar>(0);

		// Each of these affects how many items fit, so the host panel and its ancestors up to this
		// bar are measured again and can redistribute items into the overflow panel.
		IsOverflowedProperty.Changed.AddClassHandler<StandaloneToolBar>(
			(x, _) => x.InvalidateItemsHostPanelLayout()
		);
		ItemSpacingProperty.Changed.AddClassHandler<StandaloneToolBar>(
			(x, _) => x.InvalidateItemsHostPanelLayout()
		);
		OrientationProperty.Changed.AddClassHandler<StandaloneToolBar>(
			(x, _) => x.InvalidateItemsHostPanelLayout()
		);
		OverflowingItemsControlPanelBase.OverflowedItemCountProperty.Changed.AddClassHandler<StandaloneToolBar>(
			(x, e) => x.OnOverflowedItemCountPropertyChanged(e)
		);
	}

	/// <summary>
	/// Initializes a new instance of the type.
	/// </summary>
	public StandaloneToolBar() {
		// The bar registers as its own root, so descendant bar items route menu-opening and focus
		// notifications back to this instance.
		BarControlService.SetRootBarControl(this, this);
		// Items hosted here are laid out in the ribbon's simplified mode, regardless of any ribbon
		// ancestor.
		Ribbon.SetLayoutMode(this, RibbonLayoutMode.Simplified);

		AssemblyInfo.Instance.ValidateLicense(this);

		ContextRequested += this.OnContextRequested;
	}

	// IOverflowingItemsControl members
	bool IOverflowingItemsControl.CanOverflow => true;

	// IOverflowingItemsControl members
	Panel? IOverflowingItemsControl.ItemsHostPanel => this.ItemsHostPanel;

	// IOverflowingItemsControl members
	Panel? IOverflowingItemsControl.OverflowPanel => this._overflowPanel;

	// IVariantSizeItemContainer members
	bool IVariantSizeItemContainer.HasOverflowedItems {
		get => this.IsOverflowed;
		set => this.IsOverflowed = value;
	}

	// IVariantSizeItemContainer members
	IEnumerable<IVariantSizeItem> IVariantSizeItemContainer.Items {
		get {
			// Unrealized containers are skipped, as are containers that are not IVariantSizeItem,
			// so this may yield fewer entries than Items.Count.
			for (var index = 0; index < this.Items.Count; index++) {
				if (this.ContainerFromIndex(index) is IVariantSizeItem item)
					yield return item;
			}
		}
	}

	// IVariantSizeItemContainer members
	IEnumerable<IVariant>? IVariantSizeItemContainer.Variants => null;

	// IVariantSizeItemContainer members
	Size IVariantSizeItemContainer.ApplyVariantSizing(Size availableSize) => default;

	/// <summary>
	/// Invalidates the layout for the items host panel.
	/// </summary>
	internal void InvalidateItemsHostPanelLayout() {
		Panel? panel = this.ItemsHostPanel;
		// Does nothing before the template has produced the items panel.
		panel?.InvalidateMeasureForVisualAncestorPath<StandaloneToolBar>(true);
	}

	/// <summary>
	/// Gets or sets whether the overflow popup is open.
	/// </summary>
	internal bool IsOverflowPopupOpen {
		get => this._overflowButton?.IsPopupOpen == true;
		set {
			// The compare skips a redundant set, which would otherwise re-raise the popup button's
			// change handling; with no overflow button from the template, nothing happens.
			if ((this._overflowButton != null) && (this.IsOverflowPopupOpen != value))
				this._overflowButton.IsPopupOpen = value;
		}
	}

	/// <summary>
	/// Gets the items host panel.
	/// </summary>
	internal Panel? ItemsHostPanel => base.ItemsPanelRoot;

	/// <summary>
	/// Handles when the overflowed item count property changes.
	/// </summary>
	/// <param name="e">An <see cref="AvaloniaPropertyChangedEventArgs"/> that provides the event arguments.</param>
	private void OnOverflowedItemCountPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
		var newValue = e.NewValue;
		// Any non-int or null new value, as when the property is cleared, counts as not
		// overflowed; only a count above zero sets the flag.
		this.IsOverflowed = ((newValue is not null) && newValue is int intValue) ? (intValue > 0) : false;
	}

	/// <summary>
	/// Gets or sets the overflow button.
	/// </summary>
	private StandaloneToolBarOverflowButton? ToolbarOverflowButton {
		get => this._overflowButton;
		set {
			// Bindings from the old button are cleared before the swap, so a replaced template
			// doesn't leave a stale button bound to this bar.
			if (this._overflowButton != value) {
				if (this._overflowButton != null)
					this._overflowButton.ClearCommonParentElementPropertyBindings();

				this._overflowButton = value;

				if (this._overflowButton != null)
					this._overflowButton.BindToCommonPropertiesFromParentElement(this);
			}
		}
	}

	/// <summary>
	/// Gets the overflow panel.
	/// </summary>
	private OverflowingItemsControlOverflowPanel? OverflowPanel {
		get => this._overflowPanel;
		set => this._overflowPanel = value;
	}

	/// <inheritdoc/>
	protected override void ClearContainerForItemOverride(Control container) {
		container.ClearCommonParentElementPropertyBindings();
		base.ClearContainerForItemOverride(container);
	}

	/// <inheritdoc/>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
		var templateSelector = BarControlService.GetItemContainerTemplateSelector(this);
		// With no selector, or when the selector yields nothing, the default container is used.
		var container = (templateSelector != null) ? BarsHelper.CreateItemsControlContainer(templateSelector, this, item) : null;

		return container ?? base.CreateContainerForItemOverride(item, index, recycleKey);
	}

	/// <summary>
	/// Gets or sets whether shadows are enabled.
	/// </summary>
	public bool HasShadow {
		get => this.GetValue(HasShadowProperty);
		set => this.SetValue(HasShadowProperty, value);
	}

	/// <summary>
	/// Gets whether there are overflowed items available when the <see cref="UI.Avalonia.Controls.Primitives.IOverflowingItemsControl.CanOverflow"/> property value is true.
	/// </summary>
	public bool IsOverflowed {
		get => this.GetValue(IsOverflowedProperty);
		private set => this.SetValue(IsOverflowedProperty, value);
	}

	/// <summary>
	/// Gets or sets the template selector for item containers.
	/// </summary>
	public IItemContainerTemplateSelector? ItemContainerTemplateSelector {
		get => this.GetValue(ItemContainerTemplateSelectorProperty);
		set => this.SetValue(ItemContainerTemplateSelectorProperty, value);
	}

	/// <summary>
	/// Gets or sets the spacing between each item.
	/// </summary>
	public double ItemSpacing {
		get => this.GetValue(ItemSpacingProperty);
		set => this.SetValue(ItemSpacingProperty, value);
	}

	/// <inheritdoc/>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);
		var nameScope = e.NameScope;

		// Find returns null when the part is absent, so the overflow button is optional. Get
		// throws when the overflow panel is missing, matching its required template part.
		this.ToolbarOverflowButton = nameScope.Find<StandaloneToolBarOverflowButton>("PART_OverflowButton");
		this.OverflowPanel = nameScope.Get<StandaloneToolBarOverflowPanel>("PART_OverflowPanel");
	}

	/// <inheritdoc/>
	protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
		base.OnAttachedToVisualTree(e);
		// Focus and key tip scope depend on where the bar sits, so both attach and detach refresh
		// them after the base call has updated the tree.
		BarsFocusManager.NotifyRootBarControlVisualParentChanged(this);
		KeyTipService.UpdateIsActiveRootKeyTipScope(this);
	}

	/// <inheritdoc/>
	protected override AutomationPeer OnCreateAutomationPeer() => new StandaloneToolBarAutomationPeer(this);

	/// <inheritdoc/>
	protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
		base.OnDetachedFromVisualTree(e);
		BarsFocusManager.NotifyRootBarControlVisualParentChanged(this);
		KeyTipService.UpdateIsActiveRootKeyTipScope(this);
	}

	/// <summary>
	/// Gets or sets the orientation of the bar, which controls its overall layout.
	/// </summary>
	public Orientation Orientation {
		get => this.GetValue(OrientationProperty);
		set => this.SetValue(OrientationProperty, value);
	}

	/// <summary>
	/// Gets or sets the KeyTip text for the overflow button.
	/// </summary>
	public string? OverflowButtonKeyTipText {
		get => this.GetValue(OverflowButtonKeyTipTextProperty);
		set => this.SetValue(OverflowButtonKeyTipTextProperty, value);
	}

	/// <summary>
	/// Gets or sets the tooltip for the overflow button.
	/// </summary>
	public object? OverflowButtonToolTip {
		get => this.GetValue(OverflowButtonToolTipProperty);
		set => this.SetValue(OverflowButtonToolTipProperty, value);
	}

	/// <inheritdoc/>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
		// Containers are validated before binding, so an item unsuitable for a toolbar is rejected
		// before it gets parent bindings.
		BarsHelper.ValidateContainerForToolBarContext(container);
		container.BindToCommonPropertiesFromParentElement(this);
		base.PrepareContainerForItemOverride(container, item, index);
	}

	/// <inheritdoc/>
	public override string ToString() => $"{this.GetType().FullName}[{this.Items.Count} items]";

	/// <summary>
	/// Occurs when a menu is about to be opened.
	/// </summary>
	public event EventHandler<BarMenuEventArgs> MenuOpening {
		add => this.AddHandler<BarMenuEventArgs>(MenuOpeningEvent, value);
		remove => this.RemoveHandler<BarMenuEventArgs>(MenuOpeningEvent, value);
	}

	/// <summary>
	/// Notifies when a menu is about to be opened.
	/// </summary>
	/// <param name="kind">The kind of <see cref="BarMenu"/></param>
	/// <param name="rootMenu">The root menu.</param>
	/// <param name="owner">The owner.</param>
	/// <param name="menu">The prepared menu.</param>
	/// <returns>
	/// true if the menu can be opened; otherwise, false.
	/// </returns>
	private bool RaiseMenuOpeningEvent(BarMenuKind kind, MenuFlyout? rootMenu, object? owner, out MenuFlyout? menu) {
		BarMenuEventArgs e = new BarMenuEventArgs(kind) {
			Menu = rootMenu,
			Owner = owner
		};
		e.RoutedEvent ??= MenuOpeningEvent;
		// Source defaults to this bar, so handlers on ancestors see the toolbar as the origin.
		e.Source ??= this;

		this.OnMenuOpening(e);

		menu = e.Menu as MenuFlyout;
		// Cancel always blocks opening. With no root menu there is nothing to check, so the menu
		// may open; otherwise the handler's resulting menu must be a MenuFlyout holding at least
		// one item, so a handler that empties or swaps out the menu suppresses it.
		return e.Cancel ? false : ((rootMenu == null) || ((menu?.Items?.Count ?? 0) > 0));
	}

	/// <summary>
	/// Notifies when a menu is about to be opened.
	/// </summary>
	/// <param name="kind">The kind of <see cref="BarMenu"/></param>
	/// <param name="menu">The menu.</param>
	/// <returns>
	/// true if the menu can be opened; otherwise, false.
	/// </returns>
	private bool RaiseMenuOpeningEvent(BarMenuKind kind, ItemsControl menu) {
		BarMenuEventArgs e = new BarMenuEventArgs(kind) {
			Menu = menu,
		};
		e.RoutedEvent ??= MenuOpeningEvent;
		e.Source ??= this;

		this.OnMenuOpening(e);

		var menuFlyout = e.Menu as MenuFlyout;
		// Only a ContextMenu is held to the non-empty rule; for submenus and popup button menus,
		// opening depends on Cancel alone. The count is read from e.Menu cast to MenuFlyout, so a
		// menu of any other type counts as empty here. The type is qualified because the
		// ContextMenu property of this control hides it.
		return e.Cancel ? false : ((menu is not global::Avalonia.Controls.ContextMenu) || ((menuFlyout?.Items?.Count ?? 0) > 0));
	}

	/// <summary>
	/// Raises the <see cref="MenuOpening"/> routed event.
	/// </summary>
	/// <param name="e">A <see cref="BarMenuEventArgs"/> that provides the event arguments.</param>
	protected virtual void OnMenuOpening(BarMenuEventArgs e) => this.RaiseEvent(e);

	// IRootBarControl members
	bool IRootBarControl.NotifyMenuOpening(BarMenuItem menuItem) => this.RaiseMenuOpeningEvent(BarMenuKind.MenuItemSubmenu, menuItem);

	// IRootBarControl members
	bool IRootBarControl.NotifyMenuOpening(BarPopupButtonBase popupButton) => this.RaiseMenuOpeningEvent(BarMenuKind.PopupButtonMenu, popupButton);

	/// <summary>
	/// Creates the control context menu.
	/// </summary>
	/// <param name="owner">The owning element for the menu.</param>
	/// <returns>
	/// The control context menu.
	/// </returns>
	private MenuFlyout? CreateControlContextMenu(Control? owner) {
		var rootMenu = MenuHelper.CreateBarMenuFlyout(this);
		return this.RaiseMenuOpeningEvent(BarMenuKind.ControlContextMenu, rootMenu, owner, out var rootMenuResult) ? rootMenuResult : null;
	}

	/// <summary>
	/// Handler when the context menu is requested.
	/// </summary>
	/// <param name="e">An <see cref="ContextRequestedEventArgs"/> that provides the event arguments.</param>
	internal void NotifyContextRequested(ContextRequestedEventArgs e) {
		if (e.Handled)
			return;
		if (e.Source is not Control sourceObj) {
			return;
		}
		// First check if a disabled descendant element is under the requested position.
		if (e.TryGetPosition(sourceObj, out var point)) {
			// A disabled child gets no input hit of its own, so the request surfaces on an enabled
			// ancestor. It is handled here and re-raised on the disabled child itself, so that
			// child's own context handling runs in place of the bar's menu.
			if (sourceObj.InputHitTest(point, false) is InputElement childObj && (childObj.IsEffectivelyEnabled == false) && sourceObj.IsVisualAncestorOf(childObj)) {
				e.Handled = true;
				// Raised with no position, so handlers on the child can't recover the pointer
				// location.
				childObj.RaiseEvent(new ContextRequestedEventArgs());
				return;
			}
		}
		// Handled is set only when a menu was really shown, so an unclaimed request keeps bubbling
		// past the bar.
		e.Handled = this.OpenContextMenuForElement(sourceObj);
	}
	/// <summary>
	/// Handler when the context menu is requested from this instance.
	/// </summary>
	/// <param name="e">An <see cref="RoutedEventArgs"/> that provides the event arguments.</param>
	private void OnContextRequested(object? sender, ContextRequestedEventArgs e) {
		this.NotifyContextRequested(e);
	}

	/// <summary>
	/// Opens the context menu for the target element.
	/// </summary>
	/// <param name="sourceObj">The element that is the source.</param>
	/// <returns>
	/// true if an instance was created and opened; otherwise, false.
	/// </returns>
	public bool OpenContextMenuForElement(Control? sourceObj) {
		var target = MenuHelper.FindContextMenuTarget(sourceObj);
		if (target != null) {
			var menu = this.CreateControlContextMenu(target);
			if (menu != null) {
				menu.ShowAt(target);
				return true;
			}
		}
		return false;
	}
}
