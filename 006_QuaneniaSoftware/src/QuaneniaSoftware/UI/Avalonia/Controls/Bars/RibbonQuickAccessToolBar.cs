namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.KeyTips;
using QuaneniaSoftware.UI.Avalonia.Themes;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Layout;
using global::Avalonia.Markup.Xaml.Templates;
using global::Avalonia.Metadata;
using global::Avalonia.VisualTree;

/// <summary>
/// Represents a Quick Access Tool Bar for a Ribbon control.
/// </summary>
[TemplatePart("PART_InlineCustomizeButton", typeof(RibbonQuickAccessToolBarCustomizeButton))]
[TemplatePart("PART_InlineOverflowButton", typeof(RibbonQuickAccessToolBarOverflowButton))]
[TemplatePart("PART_OverflowCustomizeButton", typeof(RibbonQuickAccessToolBarCustomizeButton))]
[TemplatePart("PART_OverflowPanel", typeof(RibbonQuickAccessToolBarOverflowPanel))]
public class RibbonQuickAccessToolBar : ItemsControl, IOverflowingBarItemsControl, IOrientedElement {
    private readonly Dictionary<string, HashSet<IDisposable>> customizableContainerBindingMap = [];
    private RibbonQuickAccessToolBarCustomizeButton? inlineCustomizeButton;
    private RibbonQuickAccessToolBarOverflowButton? inlineOverflowButton;
    private RibbonQuickAccessToolBarCustomizeButton? overflowCustomizeButton;
    private OverflowingItemsControlOverflowPanel? overflowPanel;

    /// <summary>
    /// Identifies the <see cref="AllowLabelsProperty"/> property.
    /// </summary>
    public static readonly StyledProperty<bool> AllowLabelsProperty =
        AvaloniaProperty.Register<RibbonQuickAccessToolBar, bool>(
            nameof(AllowLabels),
            false,
            false,
            global::Avalonia.Data.BindingMode.OneWay);

    /// <summary>
    /// Identifies the <see cref="CommonItemsProperty"/> property.
    /// </summary>
    public static readonly StyledProperty<IList?> CommonItemsProperty =
        AvaloniaProperty.Register<RibbonQuickAccessToolBar, IList?>(
            nameof(CommonItems),
            default,
            false,
            global::Avalonia.Data.BindingMode.OneWay);

    /// <summary>
    /// Identifies the <see cref="CustomizeButtonKeyTipTextProperty"/> property.
    /// </summary>
    public static readonly StyledProperty<string?> CustomizeButtonKeyTipTextProperty =
        AvaloniaProperty.Register<RibbonQuickAccessToolBar, string?>(
            nameof(CustomizeButtonKeyTipText),
            "00",
            false,
            global::Avalonia.Data.BindingMode.OneWay);

    /// <summary>
    /// Identifies the <see cref="CustomizeButtonToolTipProperty"/> property.
    /// </summary>
    public static readonly StyledProperty<object?> CustomizeButtonToolTipProperty =
        AvaloniaProperty.Register<RibbonQuickAccessToolBar, object?>(
            nameof(CustomizeButtonToolTip),
            default,
            false,
            global::Avalonia.Data.BindingMode.OneWay);

    /// <summary>
    /// Identifies the <see cref="IsCustomizeButtonVisibleProperty"/> property.
    /// </summary>
    public static readonly StyledProperty<bool> IsCustomizeButtonVisibleProperty =
        AvaloniaProperty.Register<RibbonQuickAccessToolBar, bool>(
            nameof(IsCustomizeButtonVisible),
            true,
            false,
            global::Avalonia.Data.BindingMode.OneWay);

    /// <summary>
    /// Identifies the <see cref="IsInWindowTitleBarProperty"/> property.
    /// </summary>
    public static readonly StyledProperty<bool> IsInWindowTitleBarProperty =
        BarControlService.IsInWindowTitleBarProperty.AddOwner<RibbonQuickAccessToolBar>();

    /// <summary>
    /// Identifies the <see cref="IsOverflowedProperty"/> property.
    /// </summary>
    public static readonly StyledProperty<bool> IsOverflowedProperty =
        AvaloniaProperty.Register<RibbonQuickAccessToolBar, bool>(
            nameof(IsOverflowed),
            false,
            false,
            global::Avalonia.Data.BindingMode.OneWay);

    /// <summary>
    /// Identifies the <see cref="KeyTipTextPrefixProperty"/> property.
    /// </summary>
    public static readonly StyledProperty<string?> KeyTipTextPrefixProperty =
        AvaloniaProperty.Register<RibbonQuickAccessToolBar, string?>(
            nameof(KeyTipTextPrefix),
            default,
            false,
            global::Avalonia.Data.BindingMode.OneWay);

    /// <summary>
    /// Identifies the <see cref="LocationProperty"/> property.
    /// </summary>
    public static readonly StyledProperty<RibbonQuickAccessToolBarLocation> LocationProperty =
        AvaloniaProperty.Register<RibbonQuickAccessToolBar, RibbonQuickAccessToolBarLocation>(
            nameof(Location),
            RibbonQuickAccessToolBarLocation.Below,
            false,
            global::Avalonia.Data.BindingMode.OneWay);

    /// <summary>
    /// Identifies the <see cref="OverflowButtonKeyTipTextProperty"/> property.
    /// </summary>
    public static readonly StyledProperty<string?> OverflowButtonKeyTipTextProperty =
        AvaloniaProperty.Register<RibbonQuickAccessToolBar, string?>(
            nameof(OverflowButtonKeyTipText),
            "00",
            false,
            global::Avalonia.Data.BindingMode.OneWay);

    /// <summary>
    /// Identifies the <see cref="OverflowButtonToolTipProperty"/> property.
    /// </summary>
    public static readonly StyledProperty<object?> OverflowButtonToolTipProperty =
        AvaloniaProperty.Register<RibbonQuickAccessToolBar, object?>(
            nameof(OverflowButtonToolTip),
            default,
            false,
            global::Avalonia.Data.BindingMode.OneWay);

    static RibbonQuickAccessToolBar() {
        IsVisibleProperty.OverrideMetadata<RibbonQuickAccessToolBar>(
            new StyledPropertyMetadata<bool>(
                coerce: static (b, c) => {
                    if (b is RibbonQuickAccessToolBar atb) {
                        var ribbon = atb.Ribbon;
                        // While the backstage is open, this toolbar is forced hidden only when it
                        // is the ribbon's own toolbar, sits above the ribbon in the title bar, and
                        // the backstage asks for it to be hidden; in every other case the
                        // requested value stands.
                        if (ribbon?.IsBackstageOpen == true &&
                            ribbon.QuickAccessToolBar == atb &&
                            ribbon.IsQuickAccessToolBarVisibleAboveInTitleBar) {
                            if (ribbon.Backstage?.ShouldHideQuickAccessToolBarWhenOpen == true)
                                return false;
                        }
                    }
                    return c;
                }
            )
        );

        // The attached overflow count set by the items panel is what drives IsOverflowed.
        OverflowingItemsControlPanelBase.OverflowedItemCountProperty.Changed.AddClassHandler<RibbonQuickAccessToolBar>(
            static (x, e) => x.OnOverflowedItemCountPropertyChanged(e)
        );

        // Labels matter only below the ribbon, so the handler re-sizes items only in that
        // location.
        AllowLabelsProperty.Changed.AddClassHandler<RibbonQuickAccessToolBar>(
            static (x, e) => x.OnFormFactorPropertyChanged()
        );

        // A location change always re-sizes items, because Medium size is allowed only below the
        // ribbon.
        LocationProperty.Changed.AddClassHandler<RibbonQuickAccessToolBar>(
            static (x, e) => x.OnLocationPropertyChanged()
        );
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RibbonQuickAccessToolBar"/> class.
    /// </summary>
    public RibbonQuickAccessToolBar() {
        // Each instance gets its own collection, so common items are never shared through a
        // property default.
        this.CommonItems = new ObservableCollection<object>();
        // The toolbar marks itself as inside the quick access toolbar so that its containers can
        // inherit the flag through the common parent bindings.
        BarControlService.SetIsInRibbonQuickAccessToolBar(this, true);
    }

    /// <summary>
    /// Represents the orientation of this control.
    /// </summary>
    /// <returns>The orientation value.</returns>
    global::Avalonia.Layout.Orientation IOrientedElement.Orientation => Orientation.Horizontal;

    /// <summary>
    /// Gets a value indicating whether the item control is overflowed.
    /// </summary>
    bool IOverflowingBarItemsControl.IsOverflowed => this.IsOverflowed;

    /// <summary>
    /// Gets the space between items.
    /// </summary>
    /// <returns>A <see cref="Double"/> that represents the space between items.</returns>
    double IOverflowingBarItemsControl.ItemSpacing => 2;

    /// <summary>
    /// Gets whether this item container can potentially overflow.
    /// </summary>
    bool IOverflowingItemsControl.CanOverflow => true;

    /// <summary>
    /// Gets the element that should host the displayed item controls.
    /// </summary>
    Panel? IOverflowingItemsControl.ItemsHostPanel => this.ItemsHostPanel;

    /// <summary>
    /// Gets the overflow panel.
    /// </summary>
    /// <returns>A <see cref="Panel"/> that represents the overflow panel.</returns>
    Panel? IOverflowingItemsControl.OverflowPanel => this.OverflowPanel;

    /// <summary>
    /// Call this when any input to the IsVisible coercion changes, such as backstage state or
    /// location, since the coercion reads ribbon state that is not its own property.
    /// </summary>
    internal void CoerceIsVisible() => this.CoerceValue(IsVisibleProperty);

    /// <summary>
    /// Creates a clone of the specified item for use in the Quick Access Tool Bar.
    /// </summary>
    /// <param name="cloneService">The clone service.</param>
    /// <param name="original">The item to clone.</param>
    /// <returns>The cloned item, the original item if it is not an <see cref="AvaloniaObject"/>, or <c>null</c> if no clone service is available.</returns>
    [UnconditionalSuppressMessage(
        "Trimming",
        "IL2026:Members annotated with 'RequiresUnreferencedCodeAttribute' require dynamic access otherwise can break functionality when trimming application code",
        Justification = "Unreferenced code primarily applies to XAML configurations only and documentation warns against the use of trimming."
    )]
    internal static object? CloneItemForQuickAccessToolBar(ICloneService? cloneService, object? original) {
        // Only Avalonia objects are cloned; any other item (for example a plain data object) is
        // returned as is. An Avalonia object with no clone service gives null, which callers treat
        // as cannot add.
        if (original is AvaloniaObject) {
            if (cloneService is not null) {
                var cloneOptions = new CloneOptions();

                // A split menu item becomes a split button, toggle or not, matching its checkable
                // state; this test must stay before the MenuItem test because a split menu item
                // would also match that test.
                if (original is BarSplitMenuItem splitMenuItem)
                    cloneOptions.CloneType = splitMenuItem.IsCheckable
                        ? typeof(BarSplitToggleButton)
                        : typeof(BarSplitButton);
                else if (original is MenuItem mi) {
                    // A menu item with children becomes a popup button, or a split toggle button
                    // when it toggles; a leaf item becomes a plain or toggle button. The toggle
                    // type decides only between the two variants of each pair.
                    if (mi.ItemCount > 0)
                        cloneOptions.CloneType = mi.ToggleType == MenuItemToggleType.None
                            ? typeof(BarPopupButton)
                            : typeof(BarSplitToggleButton);
                    else
                        cloneOptions.CloneType = mi.ToggleType == MenuItemToggleType.None
                            ? typeof(BarButton)
                            : typeof(BarToggleButton);
                }

                return cloneService.CreateClone(original, cloneOptions);
            }

            return default;
        }
        else
            return original;
    }

    /// <summary>
    /// Attempts to find a <see cref="AvaloniaObject"/> within the Quick Access Tool Bar that has the specified key.
    /// </summary>
    /// <param name="key">The key to find.</param>
    /// <returns>The found <see cref="AvaloniaObject"/>, or <c>null</c> if not found.</returns>
    internal AvaloniaObject? FindItemContainerWithKey(string key) {
        AvaloniaObject? containerToReturn = null;
        // A null or empty key never matches anything. When several children share a key, only the
        // first one visited is returned.
        // ExecuteOnItemsControlChildren is a plain static method of BarsHelper, not an extension.
        if (!String.IsNullOrEmpty(key))
            BarsHelper.ExecuteOnItemsControlChildren<Control>(this,
                obj => {
                    if (containerToReturn is null && BarControlService.GetKey(obj) == key)
                        containerToReturn = obj;
                }
            );

        return containerToReturn;
    }

    /// <summary>
    /// Ribbon groups always show collapsed. Other items show Medium only when labels are allowed,
    /// the item supports Medium, and the toolbar is below the ribbon; every other case is Small.
    /// </summary>
    private VariantSize GetVariantSizeFromItem(AvaloniaObject item) {
        if (item is RibbonGroup)
            return VariantSize.Collapsed;

        if (this.AllowLabels) {
            if (item is IVariantSizeItem vsi &&
                vsi.IsVariantSizeSupported(default, VariantSize.Medium) &&
                this.Location == RibbonQuickAccessToolBarLocation.Below) {
                return VariantSize.Medium;
            }
        }

        return VariantSize.Small;
    }

    internal RibbonQuickAccessToolBarCustomizeButton? InlineCustomizeButton {
        get => this.inlineCustomizeButton;
        // Bindings are cleared from the old template part before the new part binds, so a replaced
        // part no longer tracks this toolbar.
        private set {
            if (this.inlineCustomizeButton != value) {
                this.inlineCustomizeButton?.ClearCommonParentElementPropertyBindings();
                this.inlineCustomizeButton = value;
                this.inlineCustomizeButton?.BindToCommonPropertiesFromParentElement(this);
            }
        }
    }

    internal RibbonQuickAccessToolBarOverflowButton? InlineOverflowButton {
        get => this.inlineOverflowButton;
        private set {
            if (this.inlineOverflowButton != value) {
                this.inlineOverflowButton?.ClearCommonParentElementPropertyBindings();
                this.inlineOverflowButton = value;
                this.inlineOverflowButton?.BindToCommonPropertiesFromParentElement(this);
            }
        }
    }

    /// <summary>
    /// Gets the element that should host the item controls currently within the items area.
    /// </summary>
    internal Panel? ItemsHostPanel => this.ItemsPanelRoot;

    private void OnFormFactorPropertyChanged() {
        if (this.Location == RibbonQuickAccessToolBarLocation.Below)
            this.TransferVariantSizePropertyToItems();
    }

    private void OnLocationPropertyChanged() => this.TransferVariantSizePropertyToItems();

    /// <summary>
    /// Returns class-specific <see cref="AutomationPeer"/> implementations for the Avalonia automation infrastructure.
    /// </summary>
    /// <returns>The class-specific <see cref="AutomationPeer"/> subclass to return to the Avalonia automation infrastructure.</returns>
    protected override AutomationPeer OnCreateAutomationPeer() => new RibbonQuickAccessToolBarAutomationPeer(this);

    /// <summary>
    /// Any positive overflow count means overflowed; zero means not. For example, a count of 3
    /// gives true.
    /// </summary>
    private void OnOverflowedItemCountPropertyChanged(AvaloniaPropertyChangedEventArgs e) =>
        this.IsOverflowed = e.GetNewValue<int>() > 0;

    private RibbonQuickAccessToolBarCustomizeButton? OverflowCustomizeButton {
        get => this.overflowCustomizeButton;
        set {
            if (this.overflowCustomizeButton != value) {
                this.overflowCustomizeButton?.ClearCommonParentElementPropertyBindings();
                this.overflowCustomizeButton = value;
                this.overflowCustomizeButton?.BindToCommonPropertiesFromParentElement(this);
            }
        }
    }

    internal OverflowingItemsControlOverflowPanel? OverflowPanel { get => this.overflowPanel; private set => this.overflowPanel = value; }

    internal Ribbon? Ribbon => BarControlService.GetRootBarControl(this) as Ribbon;

    /// <summary>
    /// An ItemsSource that is an IList is edited directly; otherwise the Items collection is used.
    /// Any add, remove or clear fails when the list is read-only.
    /// </summary>
    private IList? GetItemsSource() => this.ItemsSource as IList ?? this.Items;

    internal bool TryAddElement(string key) {
        ArgumentNullException.ThrowIfNull(key);

        // Look for an item in the ribbon with this key
        var ribbon = this.Ribbon;
        if (ribbon is not null) {
            var items = this.GetItemsSource();

            // Make sure there isn't already an item with this key
            if (items?.IsReadOnly == false &&
                items.OfType<AvaloniaObject>().FirstOrDefault(obj => BarControlService.GetKey(obj) == key) is null) {
                // First, attempt to find an equivalent in the common items
                var originalToClone = ribbon.QuickAccessToolBar?.CommonItems?.OfType<AvaloniaObject>()
                    .FirstOrDefault(obj => BarControlService.GetKey(obj) == key);

                originalToClone ??= BarKeyedObjectResolver.Find(ribbon, key) as AvaloniaObject;

                // A null original still reaches TryAddItemCore, so the adding event is raised even
                // for an unknown key, and a handler may supply the item.
                return this.TryAddItemCore(ribbon, items, key, originalToClone, true);
            }
        }

        return false;
    }

    internal bool TryAddItem(object? item, bool canAdd) {
        var ribbon = this.Ribbon;
        if (ribbon is not null && item is not null) {
            var items = this.GetItemsSource();
            if (items?.IsReadOnly == false) {

                // Return false if the item is already in the quick access toolbar
                if (item is AvaloniaObject avaloniaObject && BarControlService.GetIsInRibbonQuickAccessToolBar(avaloniaObject))
                    return false;

                if (item is AvaloniaObject avaloniaItem) {
                    var key = BarControlService.GetKey(avaloniaItem);
                    // Avalonia objects need a non-empty key to be added; non-Avalonia items are
                    // added without a key and only when the list does not already contain them.
                    if (!String.IsNullOrEmpty(key))
                        return this.TryAddItemCore(ribbon, items, key, avaloniaItem, canAdd);
                }
                else if (!items.Contains(item))
                    return this.TryAddItemCore(ribbon, items, default, item, canAdd);
            }
        }

        return false;
    }

    /// <summary>
    /// Attempts to add an item, or determines if the item can be added.
    /// </summary>
    /// <param name="canAdd">A value indicating whether to actually add the item or just return whether it can be added.</param>
    /// <returns>
    /// <c>true</c> if the item can be added; otherwise <c>false</c>.
    /// </returns>
    private bool TryAddItemCore(Ribbon? ribbon, IList? items, string? key, object? item, bool canAdd) {
        // A control whose view model BarsHelper finds is replaced by that view model, so the
        // adding event and the cloning both work on the view model; otherwise the control itself
        // is used.
        var originalItem = item;
        if (originalItem is AvaloniaObject avaloniaObject)
            item = BarsHelper.GetViewModel(avaloniaObject) ?? avaloniaObject;

        // (Must raise event even if we will not allow it, so that telemetry at least knows an attempt was made to add an unsupported item)
        var e = new RibbonQuickAccessToolBarItemAddingEventArgs(key, item);
        // The adding event is raised before any clone is attempted and even when canAdd is false,
        // so handlers see every attempt and can cancel it or swap the item through e.Item.
        ribbon!.RaiseQuickAccessToolBarItemAddingEvent(e);
        if (e.Cancel)
            return false;

        item = e.Item;
        if (item is not null) {
            if (canAdd) {
                // The cloning service and/or clone strategies may reveal, that a certain control cannot be added, or the only allowed variant is another control than the original one thus the
                //  stated action fails and a default value is returned
                var clonedItem = CloneItemForQuickAccessToolBar(ribbon.CloneService, item);
                if (clonedItem is not null) {
                    // A text box copy gets a two-way binding to the source text so both stay in
                    // sync; its disposables are stored by key so that removing or clearing the
                    // copy releases the binding.
                    if (item is BarTextBox && clonedItem is BarTextBox clonedTextBox && clonedTextBox.Key is String textBoxKey) {
                        var bindingDisposables = new HashSet<IDisposable> {
                            clonedTextBox.BindToProperty(TextBox.TextProperty, item, TextBox.TextProperty, global::Avalonia.Data.BindingMode.TwoWay),
                        };
                        // The map holds one entry per key, so adding a second copy with the same
                        // key replaces the stored bindings without disposing the earlier ones.
                        this.customizableContainerBindingMap[textBoxKey] = bindingDisposables;
                    }
                    else if (item is BarComboBox && clonedItem is BarComboBox clonedComboBox && clonedComboBox.Key is String comboBoxKey) {
                        // A combo box copy keeps both the selected index and the free text in
                        // two-way sync with the source, under the same key-based cleanup as text
                        // boxes.
                        var bindingDisposables = new HashSet<IDisposable> {
                            clonedComboBox.BindToProperty(BarComboBox.SelectedIndexProperty, item, BarComboBox.SelectedIndexProperty, global::Avalonia.Data.BindingMode.TwoWay),
                            clonedComboBox.BindToProperty(BarComboBox.TextProperty, item, BarComboBox.TextProperty, global::Avalonia.Data.BindingMode.TwoWay),
                        };
                        this.customizableContainerBindingMap[comboBoxKey] = bindingDisposables;
                    }

                    // The clone is added before the added event is raised, so handlers of that
                    // event already find it in the list.
                    items!.Add(clonedItem);
                    ribbon.RaiseQuickAccessToolBarItemAddedEvent(new RibbonQuickAccessToolBarItemAddedEventArgs(key, clonedItem));
                    return true;
                }
            }
            else
                return true;
        }

        return false;
    }

    internal bool TryClearItems() {
        var items = this.GetItemsSource();
        if (items?.IsReadOnly == false) {
            // The list is emptied before every stored sync binding is disposed, so that no binding
            // outlives its copy.
            items.Clear();
            foreach (var hashSetDisposables in this.customizableContainerBindingMap.Values)
                foreach (var disposable in hashSetDisposables)
                    disposable?.Dispose();

            this.customizableContainerBindingMap.Clear();

            return true;
        }

        return false;
    }

    internal static bool TryFindElementToClone(AvaloniaObject? sourceElement, out AvaloniaObject? elementToClone, out bool isRoutedToParentGallery) {
        elementToClone = default;
        isRoutedToParentGallery = false;

        if (sourceElement is not null) {

            // A gallery item routes to its owning gallery, so the gallery is cloned rather than
            // the single item.
            if (sourceElement is BarGalleryItem galleryItem) {
                sourceElement = ItemsControl.ItemsControlFromItemContainer(galleryItem);
                isRoutedToParentGallery = true;
            }

            if (sourceElement is not null &&
                BarControlService.GetCanCloneToRibbonQuickAccessToolBar(sourceElement)) {
                var cloneStrategy = BarControlService.GetCloneToRibbonQuickAccessToolBarStrategy(sourceElement);
                switch (cloneStrategy) {
                    case CloneToRibbonQuickAccessToolBarStrategy.Self:
                        elementToClone = sourceElement;
                        return true;

                    case CloneToRibbonQuickAccessToolBarStrategy.Parent:
                        // The Parent strategy looks only at the templated parent of the nearest
                        // ItemsPresenter ancestor. Any other kind of parent, or a parent that
                        // disallows cloning, gives false.
                        var itemsPresenter = (sourceElement as Visual)?.FindAncestorOfType<global::Avalonia.Controls.Presenters.ItemsPresenter>();
                        var parent = itemsPresenter?.TemplatedParent;
                        if (parent is not null) {

                            // Check the first ancestor that is an ItemsPresenter's TemplatedParent
                            switch (parent) {
                                case RibbonGalleryMoreButton galleryMoreButton
                                    when galleryMoreButton.TemplatedParent is RibbonGallery ribbonGallery &&
                                         BarControlService.GetCanCloneToRibbonQuickAccessToolBar(ribbonGallery):
                                    elementToClone = ribbonGallery;
                                    isRoutedToParentGallery = true;
                                    return true;

                                case BarPopupButtonBase { } popupButton when BarControlService.GetCanCloneToRibbonQuickAccessToolBar(popupButton):
                                    elementToClone = popupButton;
                                    // A popup button or menu item counts as routed to a gallery
                                    // only when its popup hosts a resizable menu gallery.
                                    isRoutedToParentGallery = popupButton.Popup is ChromedPopup {
                                        ChromeChild: ResizablePopupContentHost { DragResizableControl: BarMenuGallery },
                                    };
                                    return true;

                                case BarMenuItem { } menuItem when BarControlService.GetCanCloneToRibbonQuickAccessToolBar(menuItem):
                                    elementToClone = menuItem;
                                    isRoutedToParentGallery = menuItem.Popup is ChromedPopup {
                                        ChromeChild: ResizablePopupContentHost { DragResizableControl: BarMenuGallery },
                                    };
                                    return true;
                            }
                        }

                        break;

                    default: break;
                }
            }
        }

        return false;
    }

    internal bool TryRemoveItem(object? item, bool canRemove) {
        // Get a container for that item in the ribbon and remove it
        var ribbon = this.Ribbon;
        if (ribbon is not null && item is not null) {
            // Get the source for the Quick Access Tool Bar
            var items = this.GetItemsSource();
            if (items?.IsReadOnly == false) {

                // If item is a Control within this Quick Access Tool Bar, it is a container, so convert the container to its item
                var control = item as Control;
                // A container that belongs to this ribbon's toolbar is mapped back to its item,
                // because the source list holds items rather than containers.
                if (control is not null && BarControlService.GetIsInRibbonQuickAccessToolBar(control) && BarControlService.GetRootBarControl(control) == ribbon)
                    item = this.ItemFromContainer(control);

                if (item is not null) {
                    // If there's an exact (reference and type) test for the item in the source, remove it
                    var index = items.IndexOf(item);
                    // With canRemove false, this only reports whether the item is present in the
                    // list.
                    if (index != -1) {
                        if (canRemove) {
                            items.RemoveAt(index);
                            // Bindings are released only when the caller passed a container, since
                            // the key is read from that control.
                            if (control is not null) {
                                var key = BarControlService.GetKey(control);
                                if (key is not null && this.customizableContainerBindingMap.TryGetValue(key, out var hashSetDisposables)) {
                                    foreach (var disposable in hashSetDisposables)
                                        disposable?.Dispose();
                                    this.customizableContainerBindingMap.Remove(key);
                                }
                            }
                        }

                        return true;
                    }
                }
            }
        }

        return false;
    }

    // TransferPropertyValueToItemsControlChildren is a plain static method of BarsHelper, not an extension.
    private void TransferVariantSizePropertyToItems() =>
        BarsHelper.TransferPropertyValueToItemsControlChildren<Control>(this,
            BarControlService.VariantSizeProperty,
            obj => this.GetVariantSizeFromItem(obj)
        );

    /// <summary>
    /// Gets whether labels are allowed in small items.
    /// </summary>
    public bool AllowLabels {
        get => this.GetValue(AllowLabelsProperty);
        set => this.SetValue(AllowLabelsProperty, value);
    }

    /// <inheritdoc />
    protected override void ClearContainerForItemOverride(Control container) {
        // These property bindings are the same ones set in PrepareContainerForItemOverride, so a
        // recycled container stops following this toolbar.
        container.ClearCommonParentElementPropertyBindings(BarControlService.IsInRibbonQuickAccessToolBarProperty, BarControlService.IsInWindowTitleBarProperty, ThemeProperties.IsActiveProperty);
        base.ClearContainerForItemOverride(container);
    }

    /// <summary>
    /// Gets the list used to hold the Quick Access Tool Bar's common items.
    /// </summary>
    public IList? CommonItems { get => this.GetValue(CommonItemsProperty); set => this.SetValue(CommonItemsProperty, value); }

    /// <summary>
    /// Gets the text for the customize button key tip.
    /// </summary>
    /// <remarks>
    /// The default value is <c>"00"</c>.
    /// </remarks>
    public string? CustomizeButtonKeyTipText {
        get => this.GetValue(CustomizeButtonKeyTipTextProperty);
        set => this.SetValue(CustomizeButtonKeyTipTextProperty, value);
    }

    /// <summary>
    /// Gets the UI for a <see cref="ToolTip"/> associated with the QAT customize button drop-down.
    /// </summary>
    public object? CustomizeButtonToolTip { get => this.GetValue(CustomizeButtonToolTipProperty); set => this.SetValue(CustomizeButtonToolTipProperty, value); }

    /// <inheritdoc />
    protected override Control? CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
        var containerTemplateSelector = BarControlService.GetItemContainerTemplateSelector(this);
        // The template selector, when present, decides the container type first; a null result
        // falls back to the default container.
        Control? result = containerTemplateSelector?.CreateItemsControlContainer(this, item);
        return result ?? base.CreateContainerForItemOverride(item, index, recycleKey);
    }

    /// <summary>
    /// Gets whether the Customize button is displayed.
    /// </summary>
    /// <remarks>
    /// The default value is <c>true</c>.
    /// </remarks>
    public bool IsCustomizeButtonVisible {
        get => this.GetValue(IsCustomizeButtonVisibleProperty);
        set => this.SetValue(IsCustomizeButtonVisibleProperty, value);
    }

    /// <summary>
    /// Gets whether the Quick Access Tool Bar is displayed in the window title bar.
    /// </summary>
    public bool IsInWindowTitleBar { get => this.GetValue(IsInWindowTitleBarProperty); internal set => this.SetValue(IsInWindowTitleBarProperty, value); }

    /// <inheritdoc />
    protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) {
        // Visual items serve as their own containers; all other items get a default container that
        // can be recycled.
        if (item is Visual) {
            recycleKey = default;
            return false;
        }

        recycleKey = DefaultRecycleKey;
        return true;
    }

    /// <summary>
    /// Gets or sets whether the item control is overflowed.
    /// </summary>
    public bool IsOverflowed { get => this.GetValue(IsOverflowedProperty); private set => this.SetValue(IsOverflowedProperty, value); }

    /// <summary>
    /// Gets the optional text to prefix keytip activation values with.
    /// </summary>
    /// <remarks>
    /// The default value is <c>null</c>.
    /// </remarks>
    public string? KeyTipTextPrefix {
        get => this.GetValue(KeyTipTextPrefixProperty);
        set => this.SetValue(KeyTipTextPrefixProperty, value);
    }

    /// <summary>
    /// Gets the location.
    /// </summary>
    /// <remarks>
    /// The default value is <c>RibbonQuickAccessToolBarLocation.Below</c>.
    /// </remarks>
    public RibbonQuickAccessToolBarLocation Location { get => this.GetValue(LocationProperty); set => this.SetValue(LocationProperty, value); }

    /// <inheritdoc />
    protected override void OnApplyTemplate(global::Avalonia.Controls.Primitives.TemplateAppliedEventArgs e) {
        base.OnApplyTemplate(e);

        this.InlineCustomizeButton = e.NameScope.Find<RibbonQuickAccessToolBarCustomizeButton>("PART_InlineCustomizeButton");
        this.InlineOverflowButton = e.NameScope.Find<RibbonQuickAccessToolBarOverflowButton>("PART_InlineOverflowButton");
        this.OverflowCustomizeButton = e.NameScope.Find<RibbonQuickAccessToolBarCustomizeButton>("PART_OverflowCustomizeButton");
        this.OverflowPanel = e.NameScope.Find<RibbonQuickAccessToolBarOverflowPanel>("PART_OverflowPanel");
    }

    /// <summary>
    /// Gets the text for the overflow button key tip.
    /// </summary>
    /// <remarks>
    /// The default value is <c>"00"</c>.
    /// </remarks>
    public string? OverflowButtonKeyTipText {
        get => this.GetValue(OverflowButtonKeyTipTextProperty);
        set => this.SetValue(OverflowButtonKeyTipTextProperty, value);
    }

    /// <summary>
    /// Gets the UI for a <see cref="ToolTip"/> associated with the QAT overflow drop-down button.
    /// </summary>
    public object? OverflowButtonToolTip { get => this.GetValue(OverflowButtonToolTipProperty); set => this.SetValue(OverflowButtonToolTipProperty, value); }

    /// <inheritdoc />
    protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
        container.BindToCommonPropertiesFromParentElement(this, BarControlService.IsInRibbonQuickAccessToolBarProperty, BarControlService.IsInWindowTitleBarProperty, ThemeProperties.IsActiveProperty);
        // Each container gets its size from the same rule used when location or labels change, so
        // new and existing items agree. TransferPropertyValueToControlChild is a plain static
        // method of BarsHelper, and its type argument cannot be inferred.
        BarsHelper.TransferPropertyValueToControlChild<Control>(container, BarControlService.VariantSizeProperty, this.GetVariantSizeFromItem(container));
        base.PrepareContainerForItemOverride(container, item, index);
    }
}
