namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars {
	using System;
	using System.Linq;
	using System.Windows.Input;
	using global::Avalonia;
	using global::Avalonia.Automation.Peers;
	using global::Avalonia.Controls;
	using global::Avalonia.Controls.Metadata;
	using global::Avalonia.Controls.Primitives;
	using global::Avalonia.Data;
	using global::Avalonia.Input;
	using global::Avalonia.Interactivity;
	using global::Avalonia.Layout;
	using global::Avalonia.LogicalTree;
	using global::Avalonia.Media;
	using global::Avalonia.Styling;
	using global::Avalonia.Threading;
	using global::Avalonia.VisualTree;
	using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
	using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
	using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

	/// <summary>
	/// Represents an individual tab in a <see cref="Ribbon"/>.
	/// </summary>
	[TemplatePart(Name = "PART_OverflowPresenter", Type = typeof(ScrollableOverflowPresenter), IsRequired = true)]
	[TemplatePart(Name = "PART_OverflowButton", Type = typeof(Primitives.RibbonTabItemOverflowButton), IsRequired = true)]
	public class RibbonTabItem : ItemsControl, IVariantSizeItemContainer, IOrientedElement, Primitives.ISupportsCoerceLabel {

		// Fields
		private bool isLoaded;
		private VariantSizeItemContainerHelper? variantSizeItemContainerHelper;

		/// <summary>
		/// Identifies the <see cref="ContextualTabGroup"/> styled property.
		/// </summary>
		public static readonly StyledProperty<RibbonContextualTabGroup?> ContextualTabGroupProperty =
			AvaloniaProperty.Register<RibbonTabItem, RibbonContextualTabGroup?>(
				nameof(ContextualTabGroup),
				defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Identifies the <see cref="ContextualTabGroupKey"/> styled property.
		/// </summary>
		public static readonly StyledProperty<string?> ContextualTabGroupKeyProperty =
			AvaloniaProperty.Register<RibbonTabItem, string?>(
				nameof(ContextualTabGroupKey),
				defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Identifies the <see cref="ControlVariants"/> styled property.
		/// </summary>
		public static readonly StyledProperty<VariantCollection?> ControlVariantsProperty =
			AvaloniaProperty.Register<RibbonTabItem, VariantCollection?>(
				nameof(ControlVariants),
				defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Identifies the <see cref="GroupLabelMode"/> styled property.
		/// </summary>
		public static readonly StyledProperty<RibbonGroupLabelMode> GroupLabelModeProperty =
			Ribbon.GroupLabelModeProperty.AddOwner<RibbonTabItem>();

		/// <summary>
		/// Identifies the <see cref="GroupVariants"/> styled property.
		/// </summary>
		public static readonly StyledProperty<VariantCollection?> GroupVariantsProperty =
			AvaloniaProperty.Register<RibbonTabItem, VariantCollection?>(
				nameof(GroupVariants),
				defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Identifies the <see cref="HeaderToolTip"/> styled property.
		/// </summary>
		public static readonly StyledProperty<object?> HeaderToolTipProperty =
			AvaloniaProperty.Register<RibbonTabItem, object?>(
				nameof(HeaderToolTip),
				defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Identifies the <see cref="IsFirstTabInContextualTabGroup"/> styled property.
		/// </summary>
		public static readonly StyledProperty<bool> IsFirstTabInContextualTabGroupProperty =
			AvaloniaProperty.Register<RibbonTabItem, bool>(
				nameof(IsFirstTabInContextualTabGroup),
				defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Identifies the <see cref="IsLastTabInContextualTabGroup"/> styled property.
		/// </summary>
		public static readonly StyledProperty<bool> IsLastTabInContextualTabGroupProperty =
			AvaloniaProperty.Register<RibbonTabItem, bool>(
				nameof(IsLastTabInContextualTabGroup),
				defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Identifies the <see cref="IsOverflowButtonVisible"/> styled property.
		/// </summary>
		public static readonly StyledProperty<bool> IsOverflowButtonVisibleProperty =
			AvaloniaProperty.Register<RibbonTabItem, bool>(
				nameof(IsOverflowButtonVisible),
				defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Identifies the <see cref="IsSelected"/> styled property.
		/// </summary>
		public static readonly StyledProperty<bool> IsSelectedProperty =
			SelectingItemsControl.IsSelectedProperty.AddOwner<RibbonTabItem>();

		/// <summary>
		/// Identifies the <see cref="Key"/> styled property.
		/// </summary>
		public static readonly StyledProperty<string?> KeyProperty =
			BarControlService.KeyProperty.AddOwner<RibbonTabItem>();

		/// <summary>
		/// Identifies the <see cref="KeyTipText"/> styled property.
		/// </summary>
		public static readonly StyledProperty<string?> KeyTipTextProperty =
			AvaloniaProperty.Register<RibbonTabItem, string?>(
				nameof(KeyTipText),
				defaultBindingMode: BindingMode.OneWay,
				validate: KeyTipService.ValidateKeyTipTextPropertyValue);

		/// <summary>
		/// Identifies the <see cref="Label"/> styled property.
		/// </summary>
		public static readonly StyledProperty<string?> LabelProperty =
			BarControlService.LabelProperty.AddOwner<RibbonTabItem>();

		/// <summary>
		/// Identifies the <see cref="LayoutMode"/> styled property.
		/// </summary>
		public static readonly StyledProperty<RibbonLayoutMode> LayoutModeProperty =
			Ribbon.LayoutModeProperty.AddOwner<RibbonTabItem>();

		/// <summary>
		/// Identifies the <see cref="OverflowButtonToolTip"/> styled property.
		/// </summary>
		public static readonly StyledProperty<object?> OverflowButtonToolTipProperty =
			AvaloniaProperty.Register<RibbonTabItem, object?>(
				nameof(OverflowButtonToolTip),
				defaultValue: QuaneniaSoftware.Properties.Bars.SR.GetString(QuaneniaSoftware.Properties.Bars.SRName.UIRibbonTabItemOverflowButtonText),
				defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Identifies the <see cref="Ribbon"/> styled property.
		/// </summary>
		public static readonly StyledProperty<Primitives.IRootBarControl?> RibbonProperty =
			BarControlService.RootBarControlProperty.AddOwner<RibbonTabItem>();

		/// <summary>
		/// Identifies the <see cref="Title"/> styled property.
		/// </summary>
		public static readonly StyledProperty<string?> TitleProperty =
			BarControlService.TitleProperty.AddOwner<RibbonTabItem>();

		private Primitives.RibbonTabItemOverflowButton? overflowButton;
		private ScrollableOverflowPresenter? overflowPresenter;

		/// <summary>
		/// Initializes static members of the <see cref="RibbonTabItem"/> class.
		/// </summary>
		static RibbonTabItem() {
			// Coercion ties a tab's visibility to its contextual tab group, so a tab inside a
			// hidden group stays hidden even when IsVisible is set to true.
			IsVisibleProperty.OverrideMetadata<RibbonTabItem>(new StyledPropertyMetadata<bool>(coerce: CoerceIsVisible));

			ContextualTabGroupKeyProperty.Changed.AddClassHandler<RibbonTabItem>((x, e) => x.OnContextualTabGroupKeyPropertyValueChanged());
			ContextualTabGroupProperty.Changed.AddClassHandler<RibbonTabItem>((x, e) => x.OnContextualTabGroupPropertyValueChanged());
			// Any change to variants or layout mode discards cached sizing results, since they
			// were computed for the old variant set.
			ControlVariantsProperty.Changed.AddClassHandler<RibbonTabItem>((x, e) => x.InvalidateVariantsAndPanelLayout());
			GroupVariantsProperty.Changed.AddClassHandler<RibbonTabItem>((x, e) => x.InvalidateVariantsAndPanelLayout());
			IsSelectedProperty.Changed.AddClassHandler<RibbonTabItem>((x, e) => x.OnIsSelectedPropertyValueChanged());
			IsVisibleProperty.Changed.AddClassHandler<RibbonTabItem>((x, e) => x.OnIsVisiblePropertyValueChanged());
			LayoutModeProperty.Changed.AddClassHandler<RibbonTabItem>((x, e) => x.InvalidateVariantsAndPanelLayout());
			RibbonProperty.Changed.AddClassHandler<RibbonTabItem>((x, e) => x.OnRibbonPropertyValueChanged());
			// Each tab starts a new key tip scope by default, so key tips of its groups are shown
			// only after the tab itself is chosen.
			KeyTipService.IsKeyTipBoundaryProperty.OverrideDefaultValue<RibbonTabItem>(true);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonTabItem"/> class.
		/// </summary>
		public RibbonTabItem() {
			QuaneniaSoftware.Properties.Bars.AssemblyInfo.Instance.ValidateLicense(this);
		}

		/// <summary>
		/// Gets the orientation.
		/// </summary>
		/// <value>The orientation.</value>
		Orientation IOrientedElement.Orientation => Orientation.Horizontal;

		/// <summary>
		/// Gets or sets a value indicating whether the item has overflowed items.
		/// </summary>
		/// <value><c>true</c> if the item has overflowed items; otherwise, <c>false</c>.</value>
		bool IVariantSizeItemContainer.HasOverflowedItems {
			// The overflow button is shown exactly when variant sizing reports items that did not
			// fit.
			get => IsOverflowButtonVisible;
			set => IsOverflowButtonVisible = value;
		}

		/// <summary>
		/// Gets the set of items that should be controlled for variant sizing.
		/// </summary>
		/// <value>The set of items.</value>
		System.Collections.Generic.IEnumerable<IVariantSizeItem> IVariantSizeItemContainer.Items {
			get {
				// In simplified mode the sizing helper sees each group followed by its contained
				// items, so controls can shrink individually; in standard mode only whole groups
				// are sized.
				bool simplifiedLayoutMode = this.LayoutMode == RibbonLayoutMode.Simplified;

				for (int index = 0; index < this.Items.Count; index++) {
					// Items that are not RibbonGroup containers, or have no realized container
					// yet, are skipped and take no part in variant sizing.
					var ribbonGroup = this.ContainerFromIndex(index) as RibbonGroup;
					if (ribbonGroup != null) {
						yield return ribbonGroup;

						if (simplifiedLayoutMode)
							foreach (var ribbonItem in ribbonGroup.GetContainedVariantSizeItems())
								if (ribbonItem != null)
									yield return ribbonItem;
					}
				}
			}
		}

		/// <summary>
		/// Gets the variants.
		/// </summary>
		/// <value>The variants.</value>
		System.Collections.Generic.IEnumerable<IVariant> IVariantSizeItemContainer.Variants => this.LayoutMode == RibbonLayoutMode.Simplified ? this.ControlVariants : this.GroupVariants;

		/// <summary>
		/// Applies variant sizing based on the specified available size.
		/// </summary>
		/// <param name="availableSize">The available size.</param>
		/// <returns>The new desired size.</returns>
		Size IVariantSizeItemContainer.ApplyVariantSizing(Size availableSize) {
			return this.VariantSizeHelper.ApplyVariantSizing(availableSize);
		}

		/// <summary>
		/// Coerces the value of the <see cref="Visual.IsVisible"/> property to <c>false</c> when the contextual tab group, if any, is hidden.
		/// </summary>
		/// <param name="obj">The object whose value is coerced.</param>
		/// <param name="value">The value to coerce.</param>
		/// <returns>The coerced value.</returns>
		private static bool CoerceIsVisible(AvaloniaObject obj, bool value) {
			// A contextual group that is not a Visual leaves the requested value unchanged.
			if (obj is RibbonTabItem tabItem && tabItem.ContextualTabGroup is Visual contextualTabGroup)
				return value && contextualTabGroup.IsVisible;

			return value;
		}

		/// <summary>
		/// Invalidates the measure of the items host panel and its ancestors up to this item.
		/// </summary>
		private void InvalidatePanelLayout() {
			this.ItemsHostPanel.InvalidateMeasureForVisualAncestorPath<RibbonTabItem>(true);
		}

		/// <summary>
		/// Invalidates the cache and re-measures visuals if applicable.
		/// </summary>
		internal void InvalidateVariantsAndPanelLayout() {
			this.VariantSizeHelper.InvalidateCache();

			// The local flag keeps returning true once loaded, even while IsLoaded is false after
			// unloading, so layout is still invalidated then; before the first load only the cache
			// is cleared.
			if (this.isLoaded || this.IsLoaded) {
				this.InvalidatePanelLayout();
			}
		}

		internal Primitives.RibbonTabItemPanel? ItemsHostPanel => this.ItemsPanelRoot as Primitives.RibbonTabItemPanel;

		/// <summary>
		/// Occurs when the <see cref="ContextualTabGroup"/> property changes.
		/// </summary>
		private void OnContextualTabGroupPropertyValueChanged() {
			// Re-run coercion so the tab's visibility follows its new contextual group, or its own
			// value when the group is cleared.
			this.CoerceValue(IsVisibleProperty);
		}

		/// <summary>
		/// Occurs when the <see cref="ContextualTabGroupKey"/> property changes.
		/// </summary>
		private void OnContextualTabGroupKeyPropertyValueChanged() {
			// The ribbon rebuilds group membership; without a ribbon nothing happens until
			// OnRibbonPropertyValueChanged resolves the key.
			this.Ribbon?.RequestUpdateContextualTabGroups();
		}

		/// <summary>
		/// Occurs when the <see cref="IsSelected"/> property changes.
		/// </summary>
		private void OnIsSelectedPropertyValueChanged() {
			// Header selection is deferred to Loaded priority so the ribbon and header exist
			// before SelectTabHeader runs; it checks IsSelected again when it runs.
			if (this.Ribbon != null)
				Dispatcher.UIThread.InvokeAsync(SelectTabHeader, DispatcherPriority.Loaded);

			// If deselecting, reset tab animations
			if (!this.IsSelected)
				this.ResetAnimations();
		}

		/// <summary>
		/// Occurs when the value of the <see cref="IsVisible"/> property changes.
		/// </summary>
		private void OnIsVisiblePropertyValueChanged() {
			// A selected tab that becomes hidden hands selection back to the ribbon's first tab so
			// no invisible tab stays selected.
			if (!this.IsVisible && this.IsSelected)
				this.Ribbon?.SelectFirstTab();
		}

		/// <summary>
		/// Occurs when the value of the <see cref="Ribbon"/> property changes.
		/// </summary>
		private void OnRibbonPropertyValueChanged() {
			// Attaching to a ribbon, or moving to another, re-resolves the contextual group, since
			// keys are looked up per ribbon.
			this.UpdateContextualTabGroupFromKey();
		}

		/// <summary>
		/// Gets the overflow button.
		/// </summary>
		/// <value>The overflow button.</value>
		internal Primitives.RibbonTabItemOverflowButton? OverflowButton {
			get => this.overflowButton;
			private set => this.overflowButton = value;
		}

		/// <summary>
		/// Gets the overflow presenter.
		/// </summary>
		/// <value>The overflow presenter.</value>
		internal ScrollableOverflowPresenter? OverflowPresenter {
			get => this.overflowPresenter;
			private set => this.overflowPresenter = value;
		}

		/// <summary>
		/// Resets the animations in ribbon groups.
		/// </summary>
		private void ResetAnimations() {
			// Animation state is reset on every animated panel below the tab, so reselecting it
			// later starts from a fresh state.
			foreach (var panel in this.GetVisualDescendants().OfType<AnimatedPanelBase>())
				panel.ResetAnimationState();
		}

		/// <summary>
		/// Gets the ribbon the tab item belongs to.
		/// </summary>
		/// <value>The ribbon the tab item belongs to, or <c>null</c> if it does not belong to a ribbon.</value>
		private Ribbon? Ribbon => BarControlService.GetRootBarControl(this) as Ribbon;

		/// <summary>
		/// Updates the <see cref="ContextualTabGroup"/> property from the <see cref="ContextualTabGroupKey"/> property.
		/// </summary>
		internal void UpdateContextualTabGroupFromKey() {
			var key = this.ContextualTabGroupKey;
			// A null or empty key clears the group; an unknown key or missing ribbon also leaves
			// it null.
			this.ContextualTabGroup = string.IsNullOrEmpty(key) ? null : this.Ribbon?.GetContextualTabGroup(key);
		}

		/// <summary>
		/// Gets the <see cref="VariantSizeItemContainerHelper"/> object.
		/// </summary>
		/// <value>A <see cref="VariantSizeItemContainerHelper"/> object.</value>
		private VariantSizeItemContainerHelper VariantSizeHelper => this.variantSizeItemContainerHelper ?? (this.variantSizeItemContainerHelper = new VariantSizeItemContainerHelper(this));

		/// <summary>
		/// Undoes the effects of preparing the specified element to display an item.
		/// </summary>
		/// <param name="container">The element used to display the item.</param>
		protected override void ClearContainerForItemOverride(Control container) {
			// Removes the GroupLabelMode and LayoutMode bindings set up in
			// PrepareContainerForItemOverride before the container is reused or dropped.
			BarsHelper.ClearCommonParentElementPropertyBindings(
				container,
				Ribbon.GroupLabelModeProperty,
				Ribbon.LayoutModeProperty);

			base.ClearContainerForItemOverride(container);
		}

		/// <summary>
		/// Gets the <see cref="RibbonContextualTabGroup"/> the tab belongs to.
		/// </summary>
		/// <value>The <see cref="RibbonContextualTabGroup"/> the tab belongs to, or <c>null</c> if not applicable.</value>
		public RibbonContextualTabGroup? ContextualTabGroup {
			get => GetValue(ContextualTabGroupProperty);
			private set => SetValue(ContextualTabGroupProperty, value);
		}

		/// <summary>
		/// Gets or sets the key that identifies the <see cref="RibbonContextualTabGroup"/> the tab belongs to.
		/// </summary>
		/// <value>The key that identifies the <see cref="RibbonContextualTabGroup"/> the tab belongs to, or <c>null</c> if not applicable.</value>
		public string? ContextualTabGroupKey {
			get => GetValue(ContextualTabGroupKeyProperty);
			set => SetValue(ContextualTabGroupKeyProperty, value);
		}

		/// <summary>
		/// Gets or sets the <see cref="VariantCollection"/> to apply when all groups are hidden and the layout mode is simplified.
		/// </summary>
		/// <value>The <see cref="VariantCollection"/> to apply when all groups are hidden and the layout mode is simplified, or <c>null</c> if not applicable.</value>
		public VariantCollection? ControlVariants {
			get => GetValue(ControlVariantsProperty);
			set => SetValue(ControlVariantsProperty, value);
		}

		/// <summary>
		/// Creates or identifies the element that is used to display the given item.
		/// </summary>
		/// <param name="item">The item to create a container for.</param>
		/// <param name="index">The index of the item to create a container for.</param>
		/// <param name="recycleKey">The recycle key of the item to create a container for.</param>
		/// <returns>The element that is used to display the given item.</returns>
		protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey) {
			// A selector result of null falls back to a plain RibbonGroup, so every item always
			// gets a container.
			var selector = BarControlService.GetItemContainerTemplateSelector(this);
			return
				(selector != null ? BarsHelper.CreateItemsControlContainer(selector, this, item) : null) ??
				new RibbonGroup();
		}

		/// <summary>
		/// Gets the <see cref="RibbonGroupLabelMode"/> of the tab.
		/// </summary>
		/// <value>One of the enumeration values that specifies how group labels are displayed.</value>
		public RibbonGroupLabelMode GroupLabelMode {
			get => GetValue(GroupLabelModeProperty);
			private set => SetValue(GroupLabelModeProperty, value);
		}

		/// <summary>
		/// Gets or sets the <see cref="VariantCollection"/> to apply when all groups are shown and the layout mode is standard.
		/// </summary>
		/// <value>The <see cref="VariantCollection"/> to apply when all groups are shown and the layout mode is standard, or <c>null</c> if not applicable.</value>
		public VariantCollection? GroupVariants {
			get => GetValue(GroupVariantsProperty);
			set => SetValue(GroupVariantsProperty, value);
		}

		/// <summary>
		/// Gets or sets the content to display inside a ToolTip when the mouse is over the <see cref="Primitives.RibbonTabHeader"/>.
		/// </summary>
		/// <value>
		/// The content to display inside a ToolTip when the mouse is over the <see cref="Primitives.RibbonTabHeader"/>, or <c>null</c> to not
		/// display a tooltip.
		/// </value>
		public object? HeaderToolTip {
			get => GetValue(HeaderToolTipProperty);
			set => SetValue(HeaderToolTipProperty, value);
		}

		/// <summary>
		/// Gets a value indicating whether the tab is the first tab in its <see cref="ContextualTabGroup"/>.
		/// </summary>
		/// <value><c>true</c> if it is the first tab in its <see cref="ContextualTabGroup"/>; otherwise, <c>false</c>.</value>
		public bool IsFirstTabInContextualTabGroup {
			get => GetValue(IsFirstTabInContextualTabGroupProperty);
			internal set => SetValue(IsFirstTabInContextualTabGroupProperty, value);
		}

		/// <summary>
		/// Gets a value indicating whether the tab is the last tab in its <see cref="ContextualTabGroup"/>.
		/// </summary>
		/// <value><c>true</c> if it is the last tab in its <see cref="ContextualTabGroup"/>; otherwise, <c>false</c>.</value>
		public bool IsLastTabInContextualTabGroup {
			get => GetValue(IsLastTabInContextualTabGroupProperty);
			internal set => SetValue(IsLastTabInContextualTabGroupProperty, value);
		}

		/// <summary>
		/// Gets a value indicating whether the overflow button should be visible for the tab.
		/// </summary>
		/// <value><c>true</c> if the overflow button is visible for the tab; otherwise, <c>false</c>.</value>
		public bool IsOverflowButtonVisible {
			get => GetValue(IsOverflowButtonVisibleProperty);
			private set => SetValue(IsOverflowButtonVisibleProperty, value);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the tab is selected.
		/// </summary>
		/// <value><c>true</c> if the tab is selected; otherwise, <c>false</c>.</value>
		public bool IsSelected {
			get => GetValue(IsSelectedProperty);
			set => SetValue(IsSelectedProperty, value);
		}

		/// <summary>
		/// Gets or sets the unique identifier of the item.
		/// </summary>
		/// <value>The unique identifier of the item, or an empty string if not set.</value>
		public string? Key {
			get => GetValue(KeyProperty);
			set => SetValue(KeyProperty, value);
		}

		/// <summary>
		/// Gets or sets the text snippet that identifies the key tip.
		/// </summary>
		/// <value>The text snippet that identifies the key tip.</value>
		public string? KeyTipText {
			get => GetValue(KeyTipTextProperty);
			set => SetValue(KeyTipTextProperty, value);
		}

		/// <summary>
		/// Gets or sets a display label.
		/// </summary>
		/// <value>The display label, or <c>null</c> if not applicable.</value>
		public string? Label {
			get => GetValue(LabelProperty);
			set => SetValue(LabelProperty, value);
		}

		/// <summary>
		/// Gets the <see cref="RibbonLayoutMode"/> of the tab.
		/// </summary>
		/// <value>One of the enumeration values that specifies the ribbon layout mode.</value>
		public RibbonLayoutMode LayoutMode {
			get => GetValue(LayoutModeProperty);
			private set => SetValue(LayoutModeProperty, value);
		}

		/// <summary>
		/// Determines whether the specified item needs a container.
		/// </summary>
		/// <param name="item">The item to check.</param>
		/// <param name="index">The index of the item to check.</param>
		/// <param name="recycleKey">The recycle key of the item to check.</param>
		/// <returns><c>true</c> if the item needs a container; otherwise, <c>false</c>.</returns>
		protected override bool NeedsContainerOverride(object item, int index, out object? recycleKey) {
			// Visual items are shown as they are, with no wrapping container and no recycle key.
			if (item is Visual) {
				recycleKey = null;
				return false;

			}

			recycleKey = DefaultRecycleKey;
			return true;
		}

		/// <summary>
		/// Invoked when a new <see cref="TemplatedControl.ApplyTemplate"></see> is applied on the control.
		/// </summary>
		/// <param name="e">Details about the applied template.</param>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
			base.OnApplyTemplate(e);

			// Both parts are required; Get throws if the template does not define them.
			this.OverflowButton = e.NameScope.Get<Primitives.RibbonTabItemOverflowButton>("PART_OverflowButton");
			this.OverflowPresenter = e.NameScope.Get<ScrollableOverflowPresenter>("PART_OverflowPresenter");
		}

		/// <summary>
		/// Returns class-specific <see cref="AutomationPeer"/> implementations.
		/// </summary>
		/// <returns>A instance of <see cref="AutomationPeer"/> appropriate to the class.</returns>
		protected override AutomationPeer OnCreateAutomationPeer() {
			return new RibbonTabItemAutomationPeer(this);
		}

		/// <summary>
		/// Occurs when the control is loaded.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnLoaded(RoutedEventArgs e) {
			base.OnLoaded(e);

			this.isLoaded = true;
		}

		/// <summary>
		/// Gets or sets the content to display inside a ToolTip when the mouse is over the <see cref="Primitives.RibbonTabItemOverflowButton"/>.
		/// </summary>
		/// <value>
		/// The content to display inside a ToolTip when the mouse is over the <see cref="Primitives.RibbonTabItemOverflowButton"/>, or <c>null</c> to not
		/// display a tooltip.
		/// </value>
		public object? OverflowButtonToolTip {
			get => GetValue(OverflowButtonToolTipProperty);
			set => SetValue(OverflowButtonToolTipProperty, value);
		}

		/// <summary>
		/// Prepares the specified element to display the specified item.
		/// </summary>
		/// <param name="container">The element used to display the specified item.</param>
		/// <param name="item">The item to display.</param>
		/// <param name="index">The index of the specified item.</param>
		protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
			// Containers follow this tab's GroupLabelMode and LayoutMode through bindings, which
			// ClearContainerForItemOverride must undo.
			BarsHelper.BindToCommonPropertiesFromParentElement(
				container,
				this,
				Ribbon.GroupLabelModeProperty,
				Ribbon.LayoutModeProperty);

			base.PrepareContainerForItemOverride(container, item, index);
		}

		/// <summary>
		/// Gets or sets the title of the content.
		/// </summary>
		/// <value>The title of the content, or <c>null</c> if not applicable.</value>
		public string? Title {
			get => GetValue(TitleProperty);
			set => SetValue(TitleProperty, value);
		}

		/// <summary>
		/// Returns a string representation of the item.
		/// </summary>
		/// <returns>A string representation of the item.</returns>
		public override string ToString() {
			return this.GetType().FullName + "[Label='" + this.Label + "']";
		}

		/// <summary>
		/// Selects the tab header associated with the item.
		/// </summary>
		private void SelectTabHeader() {
			if (this.IsSelected) {
				var ribbon = this.Ribbon;
				// Only notifies when the ribbon does not already have this tab selected, which
				// avoids a feedback loop with the ribbon's own selection.
				if (ribbon != null && ribbon.SelectedTabItem != this) {
					var tabHeader = ribbon.GetTabHeaderForTabItem(this);

					// Passing 1 to NotifyTabHeaderSelected; a tab with no header does nothing.
					if (tabHeader != null)
						ribbon.NotifyTabHeaderSelected(tabHeader, 1);
				}
			}
		}
	}
}
