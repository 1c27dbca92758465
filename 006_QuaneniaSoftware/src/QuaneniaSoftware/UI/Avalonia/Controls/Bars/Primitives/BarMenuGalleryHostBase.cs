using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents the base class for a menu gallery host.
/// </summary>
/// <remarks>Inheritors include <see cref="BarComboBox"/>.</remarks>
public abstract class BarMenuGalleryHostBase : BarGalleryBase {

	private ObservableCollection<object>? menuItemsSource;

	/// <summary>Identifies the <see cref="AboveMenuItems"/> dependency property.</summary>
	public static readonly StyledProperty<IList?> AboveMenuItemsProperty =
		AvaloniaProperty.Register<BarMenuGalleryHostBase, IList?>(nameof(AboveMenuItems));

	/// <summary>Identifies the <see cref="AreSurroundingSeparatorsAllowedOnMenu"/> dependency property.</summary>
	public static readonly StyledProperty<bool> AreSurroundingSeparatorsAllowedOnMenuProperty =
		AvaloniaProperty.Register<BarMenuGalleryHostBase, bool>(nameof(AreSurroundingSeparatorsAllowedOnMenu), true);

	/// <summary>Identifies the <see cref="BelowMenuItems"/> dependency property.</summary>
	public static readonly StyledProperty<IList?> BelowMenuItemsProperty =
		AvaloniaProperty.Register<BarMenuGalleryHostBase, IList?>(nameof(BelowMenuItems));

	/// <summary>Identifies the <see cref="CanCategorizeOnMenu"/> dependency property.</summary>
	public static readonly StyledProperty<bool> CanCategorizeOnMenuProperty =
		AvaloniaProperty.Register<BarMenuGalleryHostBase, bool>(nameof(CanCategorizeOnMenu), true);

	/// <summary>Identifies the <see cref="CanFilterOnMenu"/> dependency property.</summary>
	public static readonly StyledProperty<bool> CanFilterOnMenuProperty =
		AvaloniaProperty.Register<BarMenuGalleryHostBase, bool>(nameof(CanFilterOnMenu));

	/// <summary>Identifies the <see cref="CategoryHeaderTemplate"/> dependency property.</summary>
	public static readonly StyledProperty<IDataTemplate?> CategoryHeaderTemplateProperty =
		AvaloniaProperty.Register<BarMenuGalleryHostBase, IDataTemplate?>(nameof(CategoryHeaderTemplate));

	/// <summary>Identifies the <see cref="HasCategoryHeadersOnMenu"/> dependency property.</summary>
	public static readonly StyledProperty<bool> HasCategoryHeadersOnMenuProperty =
		AvaloniaProperty.Register<BarMenuGalleryHostBase, bool>(nameof(HasCategoryHeadersOnMenu), true);
	
	/// <summary>Identifies the <see cref="InvocationFocusBehavior"/> dependency property.</summary>
	public static readonly StyledProperty<InvocationFocusBehavior> InvocationFocusBehaviorProperty =
		BarControlService.InvocationFocusBehaviorProperty.AddOwner<BarMenuGalleryHostBase>();

	/// <summary>Identifies the <see cref="ItemTemplateSelector"/> dependency property.</summary>
	public static readonly StyledProperty<IDataTemplateSelector?> ItemTemplateSelectorProperty =
		AvaloniaProperty.Register<BarMenuGalleryHostBase, IDataTemplateSelector?>(nameof(ItemTemplateSelector));

	/// <summary>Identifies the <see cref="MaxMenuColumnCount"/> dependency property.</summary>
	public static readonly StyledProperty<int> MaxMenuColumnCountProperty =
		AvaloniaProperty.Register<BarMenuGalleryHostBase, int>(nameof(MaxMenuColumnCount), int.MaxValue, false, BindingMode.OneWay, QuaneniaSoftware.Extensions.Int32Extensions.IsPositive, null);
	
	/// <summary>Identifies the <see cref="MaxMenuGalleryHeight"/> dependency property.</summary>
	public static readonly StyledProperty<double> MaxMenuGalleryHeightProperty =
		AvaloniaProperty.Register<BarMenuGalleryHostBase, double>(nameof(MaxMenuGalleryHeight), 1000, false, BindingMode.OneWay, QuaneniaSoftware.Extensions.DoubleExtensions.IsNonnegative, null);

	/// <summary>Identifies the <see cref="MenuResizeMode"/> dependency property.</summary>
	public static readonly StyledProperty<ControlResizeMode> MenuResizeModeProperty =
		AvaloniaProperty.Register<BarMenuGalleryHostBase, ControlResizeMode>(nameof(MenuResizeMode));

	/// <summary>Identifies the <see cref="MinMenuColumnCount"/> dependency property.</summary>
	public static readonly StyledProperty<int> MinMenuColumnCountProperty =
		AvaloniaProperty.Register<BarMenuGalleryHostBase, int>(nameof(MinMenuColumnCount), 1, false, BindingMode.OneWay, QuaneniaSoftware.Extensions.Int32Extensions.IsPositive, null);
	
	/// <summary>Identifies the <see cref="PopupClosedCommand"/> dependency property.</summary>
	public static readonly StyledProperty<ICommand?> PopupClosedCommandProperty =
		AvaloniaProperty.Register<BarMenuGalleryHostBase, ICommand?>(nameof(PopupClosedCommand));

	/// <summary>Identifies the <see cref="PopupOpeningCommand"/> dependency property.</summary>
	public static readonly StyledProperty<ICommand?> PopupOpeningCommandProperty =
		AvaloniaProperty.Register<BarMenuGalleryHostBase, ICommand?>(nameof(PopupOpeningCommand));

	/// <summary>Identifies the <see cref="SelectedFilterCategory"/> dependency property.</summary>
	public static readonly StyledProperty<string?> SelectedFilterCategoryProperty =
		AvaloniaProperty.Register<BarMenuGalleryHostBase, string?>(nameof(SelectedFilterCategory), null, false, BindingMode.TwoWay);

	/// <summary>Identifies the <see cref="UseMenuItemAppearance"/> dependency property.</summary>
	public static readonly StyledProperty<bool> UseMenuItemAppearanceProperty =
		AvaloniaProperty.Register<BarMenuGalleryHostBase, bool>(nameof(UseMenuItemAppearance));

	/// <summary>Identifies the <see cref="UseMenuItemIndent"/> dependency property.</summary>
	public static readonly StyledProperty<bool> UseMenuItemIndentProperty =
		AvaloniaProperty.Register<BarMenuGalleryHostBase, bool>(nameof(UseMenuItemIndent));

	/// <summary>
	/// Initializes static members of the <see cref="BarMenuGalleryHostBase"/> class.
	/// </summary>
	static BarMenuGalleryHostBase() {
		// Both collections share one handler because either one changing means the whole menu list
		// must be rebuilt.
		AboveMenuItemsProperty.Changed.AddClassHandler<BarMenuGalleryHostBase>(
			(x, e) => x.OnMenuItemsPropertyValueChanged(e));

		BelowMenuItemsProperty.Changed.AddClassHandler<BarMenuGalleryHostBase>(
			(x, e) => x.OnMenuItemsPropertyValueChanged(e));
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BarMenuGalleryHostBase"/> class.
	/// </summary>
	protected BarMenuGalleryHostBase() {
		// Assigning these raises the class handlers, which subscribe to the new collections; the
		// menu list is still null, so no rebuild happens yet.
		AboveMenuItems = new ObservableCollection<object>();
		BelowMenuItems = new ObservableCollection<object>();
	}

	/// <summary>
	/// Returns a value indicating whether a menu items item needs its container set.
	/// </summary>
	/// <returns>A value indicating whether a menu items item needs its container set.</returns>
	private bool RequiresMenuItemsItemContainer() {
		// A throwaway container is built only to test whether the selector produces one; its
		// result is discarded and another is created later when the menu is generated.
		var containerTemplateSelector = BarControlService.GetItemContainerTemplateSelector(this);
		Control? itemContainer = (containerTemplateSelector is not null)
			? BarsHelper.CreateItemsControlContainer(containerTemplateSelector, this, DataContext)
			: default;
		return (itemContainer is not null);
	}

	/// <summary>
	/// Creates or identifies an element that is used to display a "More" item.
	/// </summary>
	/// <returns>The element that is used to display a "More" item.</returns>
	private object CreateMenuItemsItem() {
		if (!RequiresMenuItemsItemContainer()) {
			var galleryMenu = new BarMenuGallery();

			// Every host setting that affects the menu is bound rather than copied, so later
			// changes on the host reach a gallery that has already been created.
			galleryMenu.BindToProperty(BarMenuGallery.AreSurroundingSeparatorsAllowedProperty, this, AreSurroundingSeparatorsAllowedOnMenuProperty);
			galleryMenu.BindToProperty(BetweenPreviewDelayProperty, this, BetweenPreviewDelayProperty);
			galleryMenu.BindToProperty(BarMenuGallery.CanCategorizeProperty, this, CanCategorizeOnMenuProperty);
			galleryMenu.BindToProperty(BarMenuGallery.CanFilterProperty, this, CanFilterOnMenuProperty);
			galleryMenu.BindToProperty(BarMenuGallery.CategoryHeaderTemplateProperty, this, CategoryHeaderTemplateProperty);
			galleryMenu.BindToProperty(CommandProperty, this, CommandProperty);
			galleryMenu.BindToProperty(BarMenuGallery.HasCategoryHeadersProperty, this, HasCategoryHeadersOnMenuProperty);
			galleryMenu.BindToProperty(InitialPreviewDelayProperty, this, InitialPreviewDelayProperty);
			galleryMenu.BindToProperty(IsSelectionSupportedProperty, this, IsSelectionSupportedProperty);
			galleryMenu.BindToProperty(ItemContainerThemeProperty, this, ItemContainerThemeProperty);
			galleryMenu.BindToProperty(ItemSpacingProperty, this, ItemSpacingProperty);
			galleryMenu.BindToProperty(ItemTemplateProperty, this, ItemTemplateProperty);
			galleryMenu.BindToProperty(BarMenuGallery.ItemTemplateSelectorProperty, this, ItemTemplateSelectorProperty);
			galleryMenu.BindToProperty(BarMenuGallery.MaxColumnCountProperty, this, MaxMenuColumnCountProperty);
			// The host's MaxMenuGalleryHeight becomes the menu gallery's own MaxHeight, limiting
			// only the gallery and not the fixed items above and below it.
			galleryMenu.BindToProperty(MaxHeightProperty, this, MaxMenuGalleryHeightProperty);
			galleryMenu.BindToProperty(BarMenuGallery.MinColumnCountProperty, this, MinMenuColumnCountProperty);
			galleryMenu.BindToProperty(BarMenuGallery.ResizeModeProperty, this, MenuResizeModeProperty);
			galleryMenu.BindToProperty(BarMenuGallery.SelectedFilterCategoryProperty, this, SelectedFilterCategoryProperty);
			galleryMenu.BindToProperty(StaysOpenOnClickProperty, this, StaysOpenOnClickProperty);
			galleryMenu.BindToProperty(UseAccentedItemBorderProperty, this, UseAccentedItemBorderProperty);
			galleryMenu.BindToProperty(BarMenuGallery.UseMenuItemAppearanceProperty, this, UseMenuItemAppearanceProperty);
			galleryMenu.BindToProperty(BarMenuGallery.UseMenuItemIndentProperty, this, UseMenuItemIndentProperty);

			// Only a combo box hands its items panel to the menu gallery; other hosts leave the
			// menu gallery's own panel in place.
			if (this is BarComboBox)
				galleryMenu.BindToProperty(ItemsPanelProperty, this, ItemsPanelProperty);

			// ItemsSource is bound after the layout, template and selection-mode properties above,
			// so the items are generated with those settings already applied.
			galleryMenu.BindToProperty(ItemsSourceProperty, this, ItemsSourceProperty);
			// Selection is two-way so a choice made on the menu gallery flows back to the host,
			// and a change on the host shows on the menu.
			galleryMenu.BindToProperty(SelectedItemProperty, this, SelectedItemProperty, BindingMode.TwoWay);

			return galleryMenu;
		}

		// When an item container template selector yields a container, the host's DataContext is
		// placed on the menu in place of a generated gallery, so the selected template builds the
		// gallery instead; this assumes DataContext is non-null in that case.
		return DataContext!;
	}

	/// <summary>
	/// Gets the collection of items that should be shown on the menu.
	/// </summary>
	/// <returns>A collection.</returns>
	internal IEnumerable MenuItemsSource {
		get {
			// The list is created lazily on first read and filled at once. Until then
			// UpdateMenuItemsSource does nothing, so property changes during construction do no
			// work.
			if (menuItemsSource is null) {
				menuItemsSource = [];
				UpdateMenuItemsSource();
			}

			return menuItemsSource;
		}
	}

	/// <summary>
	/// Invoked in response to a change to the <see cref="AboveMenuItems"/> or <see cref="BelowMenuItems"/> value.
	/// </summary>
	/// <param name="e">An <see cref="AvaloniaPropertyChangedEventArgs"/> that contains event data.</param>
	private void OnMenuItemsPropertyValueChanged(AvaloniaPropertyChangedEventArgs e) {
		// Attempt to listen for changes if we have a notifier
		var (oldCollection, newCollection) = e.GetOldAndNewValue<IList?>();
		// Unsubscribing from the old collection keeps a replaced collection from still triggering
		// rebuilds of this host's menu.
		if (oldCollection is INotifyCollectionChanged oldNotifier)
			oldNotifier.CollectionChanged -= OnItemsPropertyCollectionChanged;
		// Only collections that raise change notifications keep the menu current; a plain IList is
		// read only when the property itself is assigned.
		if (newCollection is INotifyCollectionChanged newNotifier)
			newNotifier.CollectionChanged += OnItemsPropertyCollectionChanged;

		UpdateMenuItemsSource();
	}

	/// <summary>
	/// Invoked in response to a change to one of the "above"/"below" collection's items.
	/// </summary>
	/// <param name="sender">The object that triggered the event.</param>
	/// <param name="e">The event data.</param>
	private void OnItemsPropertyCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) => UpdateMenuItemsSource();

	/// <summary>
	/// Rebuilds the collection of items that are shown on the menu.
	/// </summary>
	private void UpdateMenuItemsSource() {
		// A null list means the menu has never been read, so no rebuild is needed; the first read
		// builds it.
		if (menuItemsSource is not null) {
			// The list is always rebuilt whole: above items, then the gallery or container item,
			// then below items. Any change in either collection recreates the gallery with fresh
			// bindings.
			menuItemsSource.Clear();

			var items = AboveMenuItems;
			// Null collections are allowed and add nothing; null entries inside a collection are
			// skipped so the menu never holds a null item.
			if (items is not null)
				foreach (var item in items)
					if (item is not null)
						menuItemsSource.Add(item);

			// This runs on every rebuild, so the gallery object differs after each change to the
			// above or below items.
			var backupItem = CreateMenuItemsItem();
			if (backupItem is not null)
				menuItemsSource.Add(backupItem);

			items = BelowMenuItems;
			if (items is not null)
				foreach (var item in items)
					if (item is not null)
						menuItemsSource.Add(item);
		}
	}

	/// <summary>
	/// Gets or sets a collection of items used to generate the immutable "above the menu" items.
	/// </summary>
	/// <value>A collection of items used to generate the immutable "above the menu" items.</value>
	public IList? AboveMenuItems {
		get => GetValue(AboveMenuItemsProperty);
		set => SetValue(AboveMenuItemsProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the surrounding separators appear when the <see cref="SeparatorItem.IsImpliedSecondary"/> or <see cref="SeparatorItem.IsSecondary"/>
	/// properties are <c>true</c> on a <see cref="SeparatorItem"/> on the menu in a <see cref="BarMenuGallery"/> or its host.
	/// </summary>
	/// <value>A value indicating whether the surrounding separators appear when the <see cref="SeparatorItem.IsImpliedSecondary"/> or <see cref="SeparatorItem.IsSecondary"/>
	/// properties are <c>true</c> on a <see cref="SeparatorItem"/> on the menu in a <see cref="BarMenuGallery"/> or its host.</value>
	public bool AreSurroundingSeparatorsAllowedOnMenu {
		get => GetValue(AreSurroundingSeparatorsAllowedOnMenuProperty);
		set => SetValue(AreSurroundingSeparatorsAllowedOnMenuProperty, value);
	}

	/// <summary>
	/// Gets or sets a collection of items used to generate the immutable "below the menu" items.
	/// </summary>
	/// <value>A collection of items used to generate the immutable "below the menu" items.</value>
	public IList? BelowMenuItems {
		get => GetValue(BelowMenuItemsProperty);
		set => SetValue(BelowMenuItemsProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether categorization can be enabled on the menu for the gallery.
	/// </summary>
	/// <value>A value indicating whether categorization can be enabled on the menu for the gallery.</value>
	public bool CanCategorizeOnMenu {
		get => GetValue(CanCategorizeOnMenuProperty);
		set => SetValue(CanCategorizeOnMenuProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether filtering can be enabled on the menu for the gallery.
	/// </summary>
	/// <value>A value indicating whether filtering can be enabled on the menu for the gallery.</value>
	public bool CanFilterOnMenu {
		get => GetValue(CanFilterOnMenuProperty);
		set => SetValue(CanFilterOnMenuProperty, value);
	}

	/// <summary>
	/// Gets or sets the data template used to display a category header on the menu.
	/// </summary>
	/// <value>The data template used to display a category header on the menu.</value>
	public IDataTemplate? CategoryHeaderTemplate {
		get => GetValue(CategoryHeaderTemplateProperty);
		set => SetValue(CategoryHeaderTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether category headers are displayed on the menu.
	/// </summary>
	/// <value>A value indicating whether category headers are displayed on the menu.</value>
	public bool HasCategoryHeadersOnMenu {
		get => GetValue(HasCategoryHeadersOnMenuProperty);
		set => SetValue(HasCategoryHeadersOnMenuProperty, value);
	}

	/// <summary>
	/// Gets or sets the focus behavior applied when a selection is made.
	/// </summary>
	/// <value>An <see cref="InvocationFocusBehavior"/> value that specifies the focus behavior applied when a selection is made.</value>
	public InvocationFocusBehavior InvocationFocusBehavior {
		get => GetValue(InvocationFocusBehaviorProperty);
		set => SetValue(InvocationFocusBehaviorProperty, value);
	}

	/// <summary>
	/// Gets or sets the item template selector used to associate the correct data template with an item on the
	/// menu in a <see cref="BarMenuGallery"/> or its host.
	/// </summary>
	/// <value>The item template selector used to associate the correct data template with an item on the menu in a <see cref="BarMenuGallery"/> or its host.</value>
	public IDataTemplateSelector? ItemTemplateSelector {
		get => GetValue(ItemTemplateSelectorProperty);
		set => SetValue(ItemTemplateSelectorProperty, value);
	}

	/// <summary>
	/// Gets or sets the maximum number of columns used to display items in the menu.
	/// </summary>
	/// <value>The maximum number of columns used to display items in the menu.</value>
	public int MaxMenuColumnCount {
		get => GetValue(MaxMenuColumnCountProperty);
		set => SetValue(MaxMenuColumnCountProperty, value);
	}

	/// <summary>
	/// Gets or sets the maximum height of the menu.
	/// </summary>
	/// <value>The maximum height of the menu.</value>
	public double MaxMenuGalleryHeight {
		get => GetValue(MaxMenuGalleryHeightProperty);
		set => SetValue(MaxMenuGalleryHeightProperty, value);
	}

	/// <summary>
	/// Gets or sets the resize mode of the menu.
	/// </summary>
	/// <value>The resize mode of the menu.</value>
	public ControlResizeMode MenuResizeMode {
		get => GetValue(MenuResizeModeProperty);
		set => SetValue(MenuResizeModeProperty, value);
	}

	/// <summary>
	/// Gets or sets the minimum number of columns used to display items in the menu.
	/// </summary>
	/// <value>The minimum number of columns used to display items in the menu.</value>
	public int MinMenuColumnCount {
		get => GetValue(MinMenuColumnCountProperty);
		set => SetValue(MinMenuColumnCountProperty, value);
	}

	/// <summary>
	/// Gets or sets the command to invoke when the menu closes.
	/// </summary>
	/// <value>The command to invoke when the menu closes.</value>
	public ICommand? PopupClosedCommand {
		get => GetValue(PopupClosedCommandProperty);
		set => SetValue(PopupClosedCommandProperty, value);
	}

	/// <summary>
	/// Gets or sets the command to invoke when the menu is about to open.
	/// </summary>
	/// <value>The command to invoke when the menu is about to open.</value>
	public ICommand? PopupOpeningCommand {
		get => GetValue(PopupOpeningCommandProperty);
		set => SetValue(PopupOpeningCommandProperty, value);
	}

	/// <summary>
	/// Prepares the specified element to display the specified item. This method is called
	/// immediately before the <paramref name="item" /> is displayed as the content of the
	/// <paramref name="container" />.
	/// </summary>
	/// <param name="container">
	/// Element used to display the specified item.
	/// </param>
	/// <param name="item">The item to display.</param>
	/// <param name="index">The index for the item.</param>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
		base.PrepareContainerForItemOverride(container, item, index);

		// A template chosen by ItemTemplateSelector applies only when the item is not its own
		// container and the container has no explicit ContentTemplate. SetCurrentValue keeps any
		// later style or binding able to override it. A null selector or null result leaves the
		// template as it was.
		if (container != item
			&& container is ContentControl contentControl
				&& !contentControl.IsSet(ContentControl.ContentTemplateProperty)) {
			var contentTemplate = ItemTemplateSelector?.SelectTemplate(item, container);
			if (contentTemplate is not null)
				contentControl.SetCurrentValue(ContentControl.ContentTemplateProperty, contentTemplate);
		}
	}

	/// <summary>
	/// Gets or sets the category that the list box is currently filtered on if <see cref="BarGalleryBase.CanFilter"/> is <c>true</c> and a single category is selected
	/// to filter on.
	/// </summary>
	/// <value>The category that the list box is currently filtered on if <see cref="BarGalleryBase.CanFilter"/> is <c>true</c> and a single category is selected to
	/// filter on.</value>
	public string? SelectedFilterCategory {
		get => GetValue(SelectedFilterCategoryProperty);
		set => SetValue(SelectedFilterCategoryProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the <see cref="BarControl.Appearance"/> and <see cref="BarControl.Size"/> properties determine the look and feel of
	/// an item on the menu instead of the gallery or its host.
	/// </summary>
	/// <value>A value indicating whether the <see cref="BarControl.Appearance"/> and <see cref="BarControl.Size"/> properties determine the look and feel of an
	/// item on the menu instead of the gallery or its host.</value>
	public bool UseMenuItemAppearance {
		get => GetValue(UseMenuItemAppearanceProperty);
		set => SetValue(UseMenuItemAppearanceProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the default padding between an item's borders and content on the menu will include an icon column indent regardless
	/// of whether any item on the menu has an icon defined.
	/// </summary>
	/// <value>A value indicating whether the default padding between an item's borders and content on the menu will include an icon column indent regardless of
	/// whether any item on the menu has an icon defined.</value>
	public bool UseMenuItemIndent {
		get => GetValue(UseMenuItemIndentProperty);
		set => SetValue(UseMenuItemIndentProperty, value);
	}

}
