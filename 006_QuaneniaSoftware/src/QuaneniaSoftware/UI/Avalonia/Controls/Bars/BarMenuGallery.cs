using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia.Data;
using QuaneniaSoftware.UI.Avalonia.Input;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
	/// <summary>
	/// A menu gallery control.
	/// </summary>
	[PseudoClasses(":no-padding")]
	[TemplatePart("PART_FilterButton", typeof(Primitives.BarMenuGalleryFilterButton))]
	[TemplatePart("PART_ResizablePanel", typeof(Primitives.BarMenuGalleryResizablePanel))]
	[System.ComponentModel.ToolboxItem(false)]
	public class BarMenuGallery : Primitives.BarGalleryBase, IDragResizableControl
	{
		private Primitives.BarMenuGalleryFilterButton? filterButton;
		private bool isFilterButtonVisible = false;
		private IEnumerable? controllingItemsSource;
		private DelegateCommand<string>? selectFilterCategoryCommand;

		/// <summary>
		/// Identifies the <see cref="AreSurroundingSeparatorsAllowed"/> property.
		/// </summary>
		public static readonly StyledProperty<bool> AreSurroundingSeparatorsAllowedProperty = AvaloniaProperty.Register<BarMenuGallery, bool>(
			nameof(AreSurroundingSeparatorsAllowed),
			defaultValue: true);

		/// <summary>
		/// Identifies the <see cref="CanCategorize"/> property.
		/// </summary>
		public static readonly StyledProperty<bool> CanCategorizeProperty = AvaloniaProperty.Register<BarMenuGallery, bool>(
			nameof(CanCategorize),
			defaultValue: true);

		/// <summary>
		/// Identifies the <see cref="CanFilter"/> property.
		/// </summary>
		public static readonly StyledProperty<bool> CanFilterProperty = AvaloniaProperty.Register<BarMenuGallery, bool>(
			nameof(CanFilter),
			defaultValue: false);

		/// <summary>
		/// Identifies the <see cref="CategoryContainerTheme"/> property.
		/// </summary>
		public static readonly StyledProperty<ControlTheme> CategoryContainerThemeProperty = AvaloniaProperty.Register<BarMenuGallery, ControlTheme>(
			nameof(CategoryContainerTheme));

		/// <summary>
		/// Identifies the <see cref="CategoryHeaderTemplate"/> property.
		/// </summary>
		public static readonly StyledProperty<IDataTemplate?> CategoryHeaderTemplateProperty = AvaloniaProperty.Register<BarMenuGallery, IDataTemplate?>(
			nameof(CategoryHeaderTemplate),
			coerce: (o, v) => ((BarMenuGallery)o).CoerceCategoryHeaderTemplate(v));

		/// <summary>
		/// Identifies the <see cref="DefaultCategoryHeaderTemplate"/> property.
		/// </summary>
		public static readonly StyledProperty<IDataTemplate?> DefaultCategoryHeaderTemplateProperty = AvaloniaProperty.Register<BarMenuGallery, IDataTemplate?>(
			nameof(DefaultCategoryHeaderTemplate));

		/// <summary>
		/// Identifies the <see cref="HasCategoryHeaders"/> property.
		/// </summary>
		public static readonly StyledProperty<bool> HasCategoryHeadersProperty = AvaloniaProperty.Register<BarMenuGallery, bool>(
			nameof(HasCategoryHeaders),
			defaultValue: true);

		/// <summary>
		/// Identifies the <see cref="IsFilterButtonVisible"/> property.
		/// </summary>
		public static readonly DirectProperty<BarMenuGallery, bool> IsFilterButtonVisibleProperty = AvaloniaProperty.RegisterDirect<BarMenuGallery, bool>(
			nameof(IsFilterButtonVisible),
			x => x.IsFilterButtonVisible);

		/// <summary>
		/// Identifies the <see cref="ItemTemplateSelector"/> property.
		/// </summary>
		public static readonly StyledProperty<IDataTemplateSelector?> ItemTemplateSelectorProperty = AvaloniaProperty.Register<BarMenuGallery, IDataTemplateSelector?>(
			nameof(ItemTemplateSelector));

		/// <summary>
		/// Identifies the <see cref="MaxColumnCount"/> property.
		/// </summary>
		public static readonly StyledProperty<int> MaxColumnCountProperty = AvaloniaProperty.Register<BarMenuGallery, int>(
			nameof(MaxColumnCount),
			defaultValue: Int32.MaxValue,
			// IsPositive is a plain static method (not an extension), used as in the other galleries.
			validate: Int32Extensions.IsPositive);

		/// <summary>
		/// Identifies the <see cref="MinColumnCount"/> property.
		/// </summary>
		public static readonly StyledProperty<int> MinColumnCountProperty = AvaloniaProperty.Register<BarMenuGallery, int>(
			nameof(MinColumnCount),
			defaultValue: 1,
			validate: Int32Extensions.IsPositive);

		/// <summary>
		/// Identifies the <see cref="ResizeMode"/> property.
		/// </summary>
		public static readonly StyledProperty<ControlResizeMode> ResizeModeProperty = AvaloniaProperty.Register<BarMenuGallery, ControlResizeMode>(
			nameof(ResizeMode),
			defaultValue: ControlResizeMode.None);

		/// <summary>
		/// Identifies the <see cref="SelectedFilterCategory"/> property.
		/// </summary>
		public static readonly StyledProperty<string?> SelectedFilterCategoryProperty = AvaloniaProperty.Register<BarMenuGallery, string?>(
			nameof(SelectedFilterCategory),
			defaultBindingMode: BindingMode.TwoWay);

		/// <summary>
		/// Identifies the <see cref="UseMenuItemAppearance"/> property.
		/// </summary>
		public static readonly StyledProperty<bool> UseMenuItemAppearanceProperty = AvaloniaProperty.Register<BarMenuGallery, bool>(
			nameof(UseMenuItemAppearance),
			defaultValue: false);

		/// <summary>
		/// Identifies the <see cref="UseMenuItemIndent"/> property.
		/// </summary>
		public static readonly StyledProperty<bool> UseMenuItemIndentProperty = AvaloniaProperty.Register<BarMenuGallery, bool>(
			nameof(UseMenuItemIndent),
			defaultValue: false);

		private Primitives.BarMenuGalleryResizablePanel? resizablePanel;
		private double? surroundingMenuItemMaxWidth;

		/// <summary>
		/// Initializes static members of the <see cref="BarMenuGallery"/> class.
		/// </summary>
		static BarMenuGallery()
		{
			BarControlService.IsMenuControlProperty.OverrideDefaultValue<BarMenuGallery>(true);

			// ItemsSource is always run through CoerceItemsSource, so the value the base control
			// sees can be a wrapper, while the value that was actually assigned is kept in
			// controllingItemsSource.
			ItemsControl.ItemsSourceProperty.OverrideMetadata<BarMenuGallery>(new(coerce: static (o, v) => ((BarMenuGallery)o).CoerceItemsSource(v)));

			AreSurroundingSeparatorsAllowedProperty.Changed.AddClassHandler<BarMenuGallery>(static (x, _) => x.OnAreSurroundingSeparatorsAllowedChanged());
			CanCategorizeProperty.Changed.AddClassHandler<BarMenuGallery>(static (x, _) => x.OnCanCategorizeChanged());
			CanFilterProperty.Changed.AddClassHandler<BarMenuGallery>(static (x, _) => x.OnCanFilterChanged());
			CategoryHeaderTemplateProperty.Changed.AddClassHandler<BarMenuGallery>(static (x, _) => x.CoerceValue(CategoryHeaderTemplateProperty));
			DefaultCategoryHeaderTemplateProperty.Changed.AddClassHandler<BarMenuGallery>(static (x, _) => x.CoerceValue(CategoryHeaderTemplateProperty));
			ItemTemplateSelectorProperty.Changed.AddClassHandler<BarMenuGallery>(static (x, _) => x.OnItemTemplateSelectorChanged());
			MaxColumnCountProperty.Changed.AddClassHandler<BarMenuGallery>(static (x, _) => x.OnMaxColumnCountChanged());
			MinColumnCountProperty.Changed.AddClassHandler<BarMenuGallery>(static (x, _) => x.OnMinColumnCountChanged());
			SelectedFilterCategoryProperty.Changed.AddClassHandler<BarMenuGallery>(static (x, _) => x.OnSelectedFilterCategoryChanged());
			UseMenuItemAppearanceProperty.Changed.AddClassHandler<BarMenuGallery>(static (x, _) => x.OnUseMenuItemAppearanceChanged());
			UseMenuItemIndentProperty.Changed.AddClassHandler<BarMenuGallery>(static (x, _) => x.InvalidateItemsHostPanelLayouts());

			// A redraw is needed on scroll because Render positions the panel's drawing using a
			// transform that changes as the content scrolls.
			ScrollViewer.ScrollChangedEvent.AddClassHandler<BarMenuGallery>(static (x, _) => x.InvalidateVisual());
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BarMenuGallery"/> class.
		/// </summary>
		public BarMenuGallery()
		{
			// Because the ItemsSource coercer is called prior to the MinColumnCount and MaxColumnCount being set, we must coerce it initially so we have the correct ItemsSource initially
			this.CoerceValue(ItemsSourceProperty);
		}

		/// <inheritdoc/>
		void IDragResizableControl.ApplyDragResizeDelta(double horizontalDelta, double verticalDelta)
		{
			if (this.ResizablePanel is not { } resizablePanel)
				return;

			Size? newSize = default;
			// A size the user already requested takes priority. Otherwise the current bounds are
			// used, but only once the panel has been laid out with a positive size. If neither
			// applies, the drag is ignored.
			if (resizablePanel.RequestedSize is { } requestedSize)
				newSize = new Size(
					(requestedSize.Width + horizontalDelta).ClampToNonnegative(),
					(requestedSize.Height + verticalDelta).ClampToNonnegative());
			else if (resizablePanel.Bounds.Width > 0 && resizablePanel.Bounds.Height > 0)
				newSize = new Size(
					(resizablePanel.Bounds.Width + horizontalDelta).ClampToNonnegative(),
					(resizablePanel.Bounds.Height + verticalDelta).ClampToNonnegative());

			if (newSize.HasValue)
			{
				resizablePanel.RequestedSize = newSize.Value;
				// Measure is invalidated up through the hosting flyout presenter so the popup
				// grows or shrinks with the panel.
				resizablePanel.InvalidateMeasureForVisualAncestorPath<Primitives.BarMenuFlyoutPresenter>(true);
			}
		}

		/// <summary>
		/// Creates or identifies the element that is used to display the given item.
		/// </summary>
		/// <param name="item">The item to create the container for.</param>
		/// <param name="index">The index of the item in the <see cref="ItemsControl.Items"/> collection.</param>
		/// <param name="recycleKey">The key that was previously passed to the <see cref="VirtualizingPanel.IndexForContainer"/> method, if any, to indicate that the container is being recycled to avoid a call to the <see cref="ItemsControl.CreateContainerForItemOverride"/> method.</param>
		/// <returns>The element that is used to display the given item.</returns>
		protected override Control CreateContainerForItemOverride(object item, int index, object? recycleKey)
		{
			if (item is Data.CollectionViewGroup)
				return new BarMenuGalleryGroupItem();
			return base.CreateContainerForItemOverride(item, index, recycleKey);
		}

		/// <summary>
		/// A null template falls back to DefaultCategoryHeaderTemplate. Both properties re-run this
		/// coercion when they change.
		/// </summary>
		private IDataTemplate? CoerceCategoryHeaderTemplate(IDataTemplate? value)
			=> value ?? this.DefaultCategoryHeaderTemplate;

		private IEnumerable? CoerceItemsSource(IEnumerable? value)
		{
			// Remember the controlling items source
			this.controllingItemsSource = value;
			// When categorizing, the view's filter is reassigned on every coercion. It is cleared
			// to null when CanFilter is false, so turning filtering off also removes any earlier
			// category filter.
			if (this.IsCategorizing)
			{
				// Filtering and grouping are done here manually
				if (value is ICollectionView cv)
				{
					cv.Filter = (this.CanFilter ? new Predicate<object?>(this.GroupFilter) : null);
					// The view is replaced by a flat sequence that lists each group followed by
					// its items. CreateContainerForItemOverride and
					// PrepareContainerForItemOverride tell the two apart by checking for
					// CollectionViewGroup.
					value = new GroupItemUnionEnumerable(cv);
				}
			}
			else if (value is ICollectionView plainView &&
			         Equals(plainView.Filter, new Predicate<object?>(this.GroupFilter)))
			{
				// A category filter installed here earlier is removed once categorizing stops
				plainView.Filter = null;
			}

			// This runs after the filter is assigned, because IsFiltering reads HasFilter from the
			// view.
			this.UpdateFilterButtonVisibility();

			return value;
		}

		private BarMenuItem CreateCategoryMenuItem(string? category)
		{
			string header = category ??
			                SR.GetString(SRName.UIRibbonMenuItemAllFilterText);
			// The "All" item, whose category is null, is checked only while the selection is null.
			// A named item is checked when it equals the selection, and the comparison here is
			// case-sensitive.
			var menuItem = MenuHelper.CreateBarMenuItem(null, header, this.SelectFilterCategoryCommand, category, category?.Equals(this.SelectedFilterCategory) ?? (this.SelectedFilterCategory == null));
			// The menu stays open when an item is clicked. SelectFilterCategory closes the filter
			// button itself after applying the choice.
			menuItem.StaysOpenOnClick = true;
			return menuItem;
		}

		internal Primitives.BarMenuGalleryFilterButton? FilterButton
		{
			get => this.filterButton;
			set
			{
				// The old button is unsubscribed before the new one is hooked up, so swapping
				// templates never leaves a handler attached twice.
				if (!Object.ReferenceEquals(this.filterButton, value))
				{
					if (this.filterButton != null)
					{
						this.filterButton.Closed -= this.HandleFilterButtonClosed;
						this.filterButton.Opening -= this.HandleFilterButtonOpening;
					}

					this.filterButton = value;

					if (this.filterButton != null)
					{
						this.filterButton.Closed += this.HandleFilterButtonClosed;
						this.filterButton.Opening += this.HandleFilterButtonOpening;

						// The label is set as soon as a button arrives, because a selection may
						// already exist before the template is applied.
						this.UpdateFilterButtonLabel();
					}
				}
			}
		}

		private double GetResizablePopupHostMinWidth()
		{
			return this.FindAncestorOfType<ResizablePopupContentHost>()?.RequestedMinWidth ?? 0;
		}

		internal double GetResolvedGalleryMinWidth()
		{
			double popupHostMinWidth = this.GetResizablePopupHostMinWidth();
			double surroundingMenuItemMaxWidth = this.SurroundingMenuItemMaxWidth ?? 0;
			// A missing host or a missing menu item width counts as 0. For example, a host minimum
			// of 180 and a menu item width of 220 resolve to 220.
			return Math.Max(popupHostMinWidth, surroundingMenuItemMaxWidth);
		}

		/// <summary>
		/// Invalidates the measure of the items host panels and of the parent menu panel.
		/// </summary>
		internal void InvalidateItemsHostPanelLayouts()
		{
			// Each gallery panel invalidates measure along its path up to this gallery, and the
			// parent menu panel is invalidated too, so column changes reflow the whole menu.
			foreach (var panel in this.GetVisualDescendants().OfType<Primitives.BarMenuGalleryPanel>())
				panel.InvalidateMeasureForVisualAncestorPath<BarMenuGallery>(true);

			if (this.GetVisualParent() is Primitives.BarMenuPanel barPanel)
				barPanel.InvalidateMeasure();
		}

		/// <summary>
		/// Gets a value indicating whether this control is categorizing.
		/// </summary>
		internal bool IsCategorizing => this.CanCategorize &&
		                                this.controllingItemsSource is ICollectionView { HasGroups: true };

		/// <summary>
		/// Gets a value indicating whether this control is in a state that allows filtering.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if this control is in a state that allows filtering; otherwise, <see langword="false"/>.
		/// </returns>
		private bool IsFiltering()
		{
			// All three conditions must hold. HasFilter is only true here when coercion has
			// installed GroupFilter, or when the caller set its own filter on the view.
			return this.CanFilter &&
			       this.IsCategorizing &&
			       this.controllingItemsSource is ICollectionView { HasFilter: true };
		}

		private Primitives.BarMenuGalleryPanel? ItemsHostPanel => this.ItemsPanelRoot as Primitives.BarMenuGalleryPanel;

		private void OnAreSurroundingSeparatorsAllowedChanged()
		{
			this.InvalidateMeasureForVisualAncestorPath<Primitives.BarMenuPanel>(true);
			this.UpdateAreSurroundingSeparatorsVisibility();
		}

		private void OnCanCategorizeChanged()
		{
			// ItemsSource is coerced before the visibility update, so IsFiltering sees the view's
			// new filter state.
			this.CoerceValue(ItemsSourceProperty);
			this.UpdateFilterButtonVisibility();
		}

		private void OnCanFilterChanged()
		{
			// ItemsSource is coerced before the visibility update, so IsFiltering sees the view's
			// new filter state.
			this.CoerceValue(ItemsSourceProperty);
			this.UpdateFilterButtonVisibility();
		}

		private void HandleFilterButtonClosed(object? sender, RoutedEventArgs e)
		{
			// The category items are thrown away on close and rebuilt on every open, so the list
			// always reflects the view's current groups.
			this.FilterButton?.Items.Clear();
		}

		private void HandleFilterButtonOpening(object? sender, CancelRoutedEventArgs e)
		{
			if (this.filterButton != null &&
			    this.controllingItemsSource is ICollectionView { HasGroups: true } cv)
			{
				// Empty and null group names are dropped, and the rest are sorted with the default
				// string comparer.
				var groupNames = cv.GetGroupNames(true)
				                   .Where(static x => !String.IsNullOrEmpty(x))
				                   .OrderBy(static x => x)
				                   .ToArray();
				// If there are no named groups, the items are left as they are. Since closing
				// clears them, the menu opens empty in that case.
				if (groupNames.Length > 0)
				{
					this.filterButton.Items.Clear();
					var allMenuItem = this.CreateCategoryMenuItem(null);
					this.filterButton.Items.Add(allMenuItem);
					foreach (string groupName in groupNames)
						this.filterButton.Items.Add(this.CreateCategoryMenuItem(groupName));
				}
			}
		}

		private bool GroupFilter(object? value)
		{
			string? selectedFilterCategory = this.SelectedFilterCategory;
			// A null or empty selection lets every item through. Otherwise an item passes only
			// when its group name matches the selection, ignoring case with an ordinal comparison.
			if (!String.IsNullOrEmpty(selectedFilterCategory) &&
			    this.controllingItemsSource is ICollectionView { HasGroups: true } cv)
				return (String.Compare(cv.ResolveGroupName(value), selectedFilterCategory, StringComparison.OrdinalIgnoreCase) == 0);
			return true;
		}

		private void OnItemTemplateSelectorChanged()
		{
			// Containers that pair a GroupItem with a CollectionViewGroup are skipped, because
			// they are set up through their header and ItemsSource rather than a content template.
			for (int i = this.Items.Count - 1; i >= 0; i--)
			{
				var container = this.ContainerFromIndex(i);
				var item = this.Items[i];
				if (!(container is GroupItem && item is Data.CollectionViewGroup))
					SetTemplate(this, container, item);
			}
		}

		private void OnMaxColumnCountChanged()
		{
			this.InvalidateItemsHostPanelLayouts();
			this.UpdateAreSurroundingSeparatorsVisibility();
		}

		private void OnMinColumnCountChanged()
		{
			this.InvalidateItemsHostPanelLayouts();
		}

		private void OnSelectedFilterCategoryChanged()
		{
			this.UpdateFilterButtonLabel();
			this.RefreshFilter();
		}

		private void OnUseMenuItemAppearanceChanged()
		{
			BarsHelper.TransferPropertyValueToItemsControlChildren<BarGalleryItem>(this, BarGalleryItem.UseMenuItemAppearanceProperty, this.GetUseMenuItemAppearance);
			this.UpdateAreSurroundingSeparatorsVisibility();
		}

		private void RefreshFilter()
		{
			if (this.CanFilter &&
			    this.controllingItemsSource is ICollectionView { HasFilter: true } cv)
			{
				cv.Refresh();
				// After the refresh, coercion runs again so a new union wrapper is built over the
				// filtered groups.
				this.CoerceValue(ItemsSourceProperty);
			}
		}

		private void ResetLayout()
		{
			foreach (var panel in this.GetVisualDescendants().OfType<Primitives.BarMenuGalleryPanel>())
				panel.InvalidateMeasure();

			this.ResizablePanel?.ResetRequestedSize();
		}

		private static void SetTemplate(BarMenuGallery? gallery, Control? container, object? item)
		{
			// Nothing is applied when the item is its own container or when a ContentTemplate was
			// set explicitly, so explicit templates always win over the selector.
			if (!Object.ReferenceEquals(container, item) &&
			    container is ContentControl cc &&
			    !cc.IsSet(ContentControl.ContentTemplateProperty) &&
			    gallery?.ItemTemplateSelector?.SelectTemplate(item, container) is { } contentTemplate)
			{
				// SetCurrentValue is used so that any binding or style on the container's
				// ContentTemplate is left in place.
				cc.SetCurrentValue(ContentControl.ContentTemplateProperty, contentTemplate);
			}
		}

		private void UpdateFilterButtonLabel()
		{
			if (this.filterButton != null)
			{
				string? label = this.SelectedFilterCategory;
				if (String.IsNullOrEmpty(label))
					label = SR.GetString(SRName.UIRibbonMenuItemAllFilterText);
				this.filterButton.Label = label;
			}
		}

		private void UpdateFilterButtonVisibility()
		{
			this.IsFilterButtonVisible = this.IsFiltering();
		}

		private void UpdateAreSurroundingSeparatorsVisibility()
		{
			// Padding is removed when separators are not allowed, when only a single column can
			// exist, or when items look like menu items.
			var hasNoPadding = (!this.AreSurroundingSeparatorsAllowed || this.MaxColumnCount == 1 || this.UseMenuItemAppearance);
			this.PseudoClasses.Set(":no-padding", hasNoPadding);
		}

		/// <summary>
		/// Gets or sets a value indicating whether surrounding separators for the gallery are displayed when the gallery is set to show a categorized list and filtering is not allowed.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if surrounding separators for the gallery are displayed when the gallery is set to show a categorized list and filtering is not allowed; otherwise, <see langword="false"/>.
		/// </value>
		public bool AreSurroundingSeparatorsAllowed
		{
			get => this.GetValue(AreSurroundingSeparatorsAllowedProperty);
			set => this.SetValue(AreSurroundingSeparatorsAllowedProperty, value);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the this control will categorize.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if the this control will categorize; otherwise, <see langword="false"/>.
		/// </value>
		public bool CanCategorize
		{
			get => this.GetValue(CanCategorizeProperty);
			set => this.SetValue(CanCategorizeProperty, value);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the this control can filter.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if the this control can filter; otherwise, <see langword="false"/>.
		/// </value>
		public bool CanFilter
		{
			get => this.GetValue(CanFilterProperty);
			set => this.SetValue(CanFilterProperty, value);
		}

		/// <summary>
		/// Gets or sets the <see cref="ControlTheme"/> that is applied to a category container.
		/// </summary>
		/// <value>
		/// The <see cref="ControlTheme"/> that is applied to a category container.
		/// </value>
		public ControlTheme CategoryContainerTheme
		{
			get => this.GetValue(CategoryContainerThemeProperty);
			set => this.SetValue(CategoryContainerThemeProperty, value);
		}

		/// <summary>
		/// Gets or sets the <see cref="IDataTemplate"/> to the category headers.
		/// </summary>
		/// <value>
		/// The <see cref="IDataTemplate"/> to the category headers.
		/// </value>
		public IDataTemplate? CategoryHeaderTemplate
		{
			get => this.GetValue(CategoryHeaderTemplateProperty);
			set => this.SetValue(CategoryHeaderTemplateProperty, value);
		}

		/// <summary>
		/// Gets or sets the default <see cref="IDataTemplate"/> of the control.
		/// </summary>
		/// <value>
		/// The default <see cref="IDataTemplate"/> of the control.
		/// </value>
		public IDataTemplate? DefaultCategoryHeaderTemplate
		{
			get => this.GetValue(DefaultCategoryHeaderTemplateProperty);
			set => this.SetValue(DefaultCategoryHeaderTemplateProperty, value);
		}

		/// <summary>
		/// Gets or sets a value indicating whether category headers are allowed and will be displayed when the gallery is set to show a categorized list.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if category headers will be displayed when the gallery is set to show a categorized list; otherwise, <see langword="false"/>.
		/// </value>
		public bool HasCategoryHeaders
		{
			get => this.GetValue(HasCategoryHeadersProperty);
			set => this.SetValue(HasCategoryHeadersProperty, value);
		}

		/// <summary>
		/// Gets a value indicating whether the filter button is visible.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if the filter button is visible; otherwise, <see langword="false"/>.
		/// </value>
		public bool IsFilterButtonVisible
		{
			get => this.isFilterButtonVisible;
			private set => this.SetAndRaise(IsFilterButtonVisibleProperty, ref this.isFilterButtonVisible, value);
		}

		/// <summary>
		/// Gets or sets a <see cref="IDataTemplateSelector"/> that provides a template based on the data added to the items collection.
		/// </summary>
		/// <value>
		/// The <see cref="IDataTemplateSelector"/> that provides a template based on the data added to the items collection.
		/// </value>
		public IDataTemplateSelector? ItemTemplateSelector
		{
			get => this.GetValue(ItemTemplateSelectorProperty);
			set => this.SetValue(ItemTemplateSelectorProperty, value);
		}

		/// <summary>
		/// Gets or sets the maximum number of columns allowed to be displayed.
		/// </summary>
		/// <value>
		/// The maximum number of columns allowed to be displayed.
		/// </value>
		public int MaxColumnCount
		{
			get => this.GetValue(MaxColumnCountProperty);
			set => this.SetValue(MaxColumnCountProperty, value);
		}

		/// <summary>
		/// Gets or sets the minimum number of columns allowed to be displayed.
		/// </summary>
		/// <value>
		/// The minimum number of columns allowed to be displayed.
		/// </value>
		public int MinColumnCount
		{
			get => this.GetValue(MinColumnCountProperty);
			set => this.SetValue(MinColumnCountProperty, value);
		}

		/// <inheritdoc/>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
		{
			base.OnApplyTemplate(e);
			this.FilterButton = e.NameScope.Find<Primitives.BarMenuGalleryFilterButton>("PART_FilterButton");
			this.ResizablePanel = e.NameScope.Find<Primitives.BarMenuGalleryResizablePanel>("PART_ResizablePanel");
		}

		/// <inheritdoc/>
		protected override AutomationPeer OnCreateAutomationPeer() => new BarMenuGalleryAutomationPeer(this);

		/// <inheritdoc/>
		protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
		{
			// The requested size and cached panel measurements are dropped on detach, so the next
			// time the gallery opens it starts from its natural size.
			this.ResetLayout();
			base.OnDetachedFromVisualTree(e);
		}

		/// <inheritdoc/>
		protected override void OnGotFocus(FocusChangedEventArgs e)
		{
			base.OnGotFocus(e);

			// UpdateSelectionFromEvent is a member of SelectingItemsControl, so the owner is matched as one.
			if (SelectingItemsControl.ItemsControlFromItemContainer(this) is SelectingItemsControl itemsControl)
				itemsControl.UpdateSelectionFromEvent(this, e);
		}

		private object? GetUseMenuItemAppearance(BarGalleryItem item)
			=> this.UseMenuItemAppearance;

		/// <inheritdoc/>
		protected override void PrepareContainerForItemOverride(Control container, object? item, int index)
		{
			// Transfer properties
			BarsHelper.TransferPropertyValueToControlChild<BarGalleryItem>(container, BarGalleryItem.UseMenuItemAppearanceProperty, this.UseMenuItemAppearance);

			base.PrepareContainerForItemOverride(container, item, index);

			// Set this here instead of through a data template so we can access the CollectionViewGroup
			if (container is GroupItem groupItem &&
			    item is Data.CollectionViewGroup collectionViewGroup)
			{
				// The group name becomes the header, and the group's own items feed the nested
				// container.
				groupItem.Header = collectionViewGroup.Name;
				groupItem.ItemsSource = collectionViewGroup.Items;
				groupItem.Theme = this.CategoryContainerTheme;
			}
			else
			{
				SetTemplate(this, container, item);
			}
		}

		/// <inheritdoc/>
		public override void Render(DrawingContext context)
		{
			base.Render(context);

			// The items host panel draws extra content through this control's drawing context. The
			// transform maps it into the panel's coordinates.
			if (this.ItemsHostPanel is { } panel &&
			    panel is IRenderingControl renderingControl &&
			    panel.TransformToVisual(this) is { } transform)
			{
				using (context.PushTransform(transform))
					renderingControl.Render(context);
			}
		}

		/// <summary>
		/// Gets or sets the resize mode for the control.
		/// </summary>
		/// <value>The resize mode for the control.</value>
		public ControlResizeMode ResizeMode
		{
			get => this.GetValue(ResizeModeProperty);
			set => this.SetValue(ResizeModeProperty, value);
		}

		/// <summary>
		/// Gets or sets the selected filter category.
		/// </summary>
		/// <value>
		/// The selected filter category.
		/// </value>
		public string? SelectedFilterCategory
		{
			get => this.GetValue(SelectedFilterCategoryProperty);
			set => this.SetValue(SelectedFilterCategoryProperty, value);
		}

		/// <summary>
		/// Gets the <see cref="ICommand"/> that selects a category.
		/// </summary>
		/// <value>
		/// The <see cref="ICommand"/> that selects a category.
		/// </value>
		public ICommand SelectFilterCategoryCommand => this.selectFilterCategoryCommand ??= new(this.SelectFilterCategory);

		private void SelectFilterCategory(string? category)
		{
			// An empty string is stored as null, so both mean "All" and the label and the checked
			// state stay consistent.
			if (category == String.Empty)
				category = null;

			this.SelectedFilterCategory = category;

			if (this.filterButton?.IsOpen == true)
				this.filterButton.Close();
		}

		/// <summary>
		/// Gets or sets a value indicating that all items should use the appearance of a parent <see cref="Primitives.BarMenuFlyout"/> control.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if all items should use the appearance of a parent <see cref="Primitives.BarMenuFlyout"/> control; otherwise, <see langword="false"/>.
		/// </value>
		public bool UseMenuItemAppearance
		{
			get => this.GetValue(UseMenuItemAppearanceProperty);
			set => this.SetValue(UseMenuItemAppearanceProperty, value);
		}

		/// <summary>
		/// Gets or sets a value indicating whether menu items can have icon and checkbox gutters that indent content.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if menu items can have icon and checkbox gutters that indent content; otherwise, <see langword="false"/> to omit those gutters.
		/// </value>
		public bool UseMenuItemIndent
		{
			get => this.GetValue(UseMenuItemIndentProperty);
			set => this.SetValue(UseMenuItemIndentProperty, value);
		}

		private Primitives.BarMenuGalleryResizablePanel? ResizablePanel { get => this.resizablePanel; set => this.resizablePanel = value; }

		/// <summary>
		/// Gets whether the user requested a size by resizing the menu.
		/// </summary>
		internal bool HasRequestedSize => this.ResizablePanel?.RequestedSize != null;

		internal double? SurroundingMenuItemMaxWidth { get => this.surroundingMenuItemMaxWidth; set => this.surroundingMenuItemMaxWidth = value; }

		/// <summary>
		/// Represents a group container used by the <see cref="BarMenuGallery"/> class.
		/// </summary>
		internal class BarMenuGalleryGroupItem : GroupItem
		{
			/// <summary>
			/// Creates or identifies the element that is used to display the given item.
			/// </summary>
			/// <param name="item">The item to create the container for.</param>
			/// <param name="index">The index of the item in the <see cref="ItemsControl.Items"/> collection.</param>
			/// <param name="recycleKey">The key that was previously passed to the <see cref="VirtualizingPanel.IndexForContainer"/> method, if any, to indicate that the container is being recycled to avoid a call to the <see cref="ItemsControl.CreateContainerForItemOverride"/> method.</param>
			/// <returns>The element that is used to display the given item.</returns>
			protected override Control CreateContainerForItemOverride(object item, int index, object? recycleKey)
			{
				if (this.FindAncestorOfType<BarMenuGallery>() is { } gallery)
				{
					var itemContainerTemplateSelector = BarControlService.GetItemContainerTemplateSelector(gallery);
					// A selector that is absent or returns null falls back to a plain
					// BarGalleryItem. Without an enclosing gallery, the base container is used.
					return (itemContainerTemplateSelector != null ? BarsHelper.CreateItemsControlContainer(itemContainerTemplateSelector, gallery, item) : null) ??
					       new BarGalleryItem();
				}
				return base.CreateContainerForItemOverride(item, index, recycleKey);
			}

			/// <inheritdoc/>
			protected override void PrepareContainerForItemOverride(Control container, object? item, int index)
			{
				base.PrepareContainerForItemOverride(container, item, index);
				BarMenuGallery.SetTemplate(this.FindAncestorOfType<BarMenuGallery>(), container, item);
			}
		}

		/// <summary>
		/// Represents a union of the groups and items of a <see cref="ICollectionView"/> instance.
		/// </summary>
		internal class GroupItemUnionEnumerable : IEnumerable
		{
			private readonly ICollectionView collectionView;

			/// <summary>
			/// Creates a new instance of the <see cref="GroupItemUnionEnumerable"/> class.
			/// </summary>
			/// <param name="collectionView">The collection view to union.</param>
			public GroupItemUnionEnumerable(ICollectionView collectionView)
			{
				this.collectionView = collectionView;
			}

			/// <inheritdoc/>
			public IEnumerator GetEnumerator()
			{
				// The groups are enumerated lazily on each pass, so every enumeration reflects the
				// view's current grouping and filtering.
				foreach (Data.CollectionViewGroup group in this.collectionView.Groups)
				{
					yield return group;
					foreach (var item in group.Items)
						yield return item!;
				}
			}
		}
	}
}
