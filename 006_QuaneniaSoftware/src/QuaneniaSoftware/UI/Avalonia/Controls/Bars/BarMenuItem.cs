using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Generators;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Threading;
using Avalonia.VisualTree;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a menu item.
/// </summary>
/// <remarks>Menu items can contain other items.</remarks>
[ToolboxItem(false), PseudoClasses(":variant-medium", ":variant-large")]
[PseudoClasses(":has-description")]
[PseudoClasses(":checked", ":unchecked")]
[TemplatePart("PART_Popup", typeof(Popup), IsRequired = true)]
public class BarMenuItem : MenuItem, ISupportsCoerceKeyTipText, ISupportsCoerceLabel {

	/// <summary>
	/// Identifies the <see cref="CanCloneToRibbonQuickAccessToolBar"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> CanCloneToRibbonQuickAccessToolBarProperty = 
		BarControlService.CanCloneToRibbonQuickAccessToolBarProperty.AddOwner<BarMenuItem>(new StyledPropertyMetadata<bool>(true));

	/// <summary>
	/// Identifies the <see cref="CanEffectivelyExecute"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> CanEffectivelyExecuteProperty = 
		AvaloniaProperty.Register<BarMenuItem, bool>(nameof(CanEffectivelyExecute), defaultValue: true);

	/// <summary>
	/// Identifies the <see cref="CanEffectivelyOpenPopup"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> CanEffectivelyOpenPopupProperty = 
		AvaloniaProperty.Register<BarMenuItem, bool>(nameof(CanEffectivelyOpenPopup), defaultValue: true);

	/// <summary>
	/// Identifies the <see cref="Description"/> property.
	/// </summary>
	public static readonly StyledProperty<string> DescriptionProperty = 
		AvaloniaProperty.Register<BarMenuItem, string>(nameof(Description));

	/// <summary>
	/// Identifies the <see cref="IsCheckable"/> property.
	/// </summary>
	public static readonly DirectProperty<BarMenuItem, bool> IsCheckableProperty = 
		AvaloniaProperty.RegisterDirect<BarMenuItem, bool>(nameof(IsCheckable), x => x.IsCheckable, null);

	/// <summary>
	/// Identifies the <see cref="IsInputGestureTextVisible"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsInputGestureTextVisibleProperty = 
		BarControlService.IsInputGestureTextVisibleProperty.AddOwner<BarMenuItem>();

	/// <summary>
	/// Identifies the <see cref="Key"/> property.
	/// </summary>
	public static readonly StyledProperty<string> KeyProperty = 
		BarControlService.KeyProperty.AddOwner<BarMenuItem>();

	/// <summary>
	/// Identifies the <see cref="KeyTipText"/> property.
	/// </summary>
	public static readonly StyledProperty<string> KeyTipTextProperty = 
		KeyTipService.KeyTipTextProperty.AddOwner<BarMenuItem>();

	/// <summary>
	/// Identifies the <see cref="Label"/> property.
	/// </summary>
	public static readonly StyledProperty<string> LabelProperty = 
		BarControlService.LabelProperty.AddOwner<BarMenuItem>();

	/// <summary>
	/// Identifies the <see cref="LargeIcon"/> property.
	/// </summary>
	public static readonly StyledProperty<object> LargeIconProperty = 
		BarControlService.LargeIconProperty.AddOwner<BarMenuItem>();

	/// <summary>
	/// Identifies the <see cref="PopupClosedCommand"/> property.
	/// </summary>
	public static readonly StyledProperty<ICommand> PopupClosedCommandProperty =
		AvaloniaProperty.Register<BarMenuItem, ICommand>(nameof(PopupClosedCommand), enableDataValidation: true);

	/// <summary>
	/// Identifies the <see cref="PopupOpeningCommand"/> property.
	/// </summary>
	public static readonly StyledProperty<ICommand> PopupOpeningCommandProperty =
		AvaloniaProperty.Register<BarMenuItem, ICommand>(nameof(PopupOpeningCommand), enableDataValidation: true);

	/// <summary>
	/// Identifies the <see cref="ScreenTipFooter"/> property.
	/// </summary>
	public static readonly StyledProperty<object> ScreenTipFooterProperty = 
		ScreenTipService.ScreenTipFooterProperty.AddOwner<BarMenuItem>();

	/// <summary>
	/// Identifies the <see cref="ScreenTipHeader"/> property.
	/// </summary>
	public static readonly StyledProperty<object> ScreenTipHeaderProperty =
		ScreenTipService.ScreenTipHeaderProperty.AddOwner<BarMenuItem>();

	/// <summary>
	/// Identifies the <see cref="SmallIcon"/> property.
	/// </summary>
	public static readonly StyledProperty<object> SmallIconProperty = 
		BarControlService.SmallIconProperty.AddOwner<BarMenuItem>();

	/// <summary>
	/// Identifies the <see cref="Title"/> property.
	/// </summary>
	public static readonly StyledProperty<string> TitleProperty = 
		BarControlService.TitleProperty.AddOwner<BarMenuItem>();

	/// <summary>
	/// Identifies the <see cref="UseLargeSize"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> UseLargeSizeProperty = 
		AvaloniaProperty.Register<BarMenuItem, bool>(nameof(UseLargeSize));

	/// <summary>
	/// Identifies the <see cref="IsCheckedChanged"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> IsCheckedChangedEvent = 
		RoutedEvent.Register<BarMenuItem, RoutedEventArgs>(nameof(IsCheckedChanged), RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <see cref="SubmenuOpening"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<CancelRoutedEventArgs> SubmenuOpeningEvent =
		RoutedEvent.Register<BarMenuItem, CancelRoutedEventArgs>(nameof(SubmenuOpening), RoutingStrategies.Bubble);

    /// <summary>
    /// Occurs when the value of the IsChecked property changes.
    /// </summary>
    public event EventHandler<RoutedEventArgs> IsCheckedChanged {
        add => AddHandler<RoutedEventArgs>(IsCheckedChangedEvent, value);
        remove => RemoveHandler<RoutedEventArgs>(IsCheckedChangedEvent, value);
    }

    /// <summary>
    /// Occurs when a submenu is about to be open.
    /// </summary>
    public event EventHandler<CancelRoutedEventArgs> SubmenuOpening {
        add => AddHandler<CancelRoutedEventArgs>(SubmenuOpeningEvent, value);
        remove => RemoveHandler<CancelRoutedEventArgs>(SubmenuOpeningEvent, value);
    }

	private Popup? m_popup;
	private bool m_isCheckable;

	/// <summary>
	/// Initializes the <see cref="BarMenuItem"/> class.
	/// </summary>
	static BarMenuItem() {
		// The coercion callback turns the inherited IsSubMenuOpen into the cancellable opening
		// path used by the opening command, the SubmenuOpening event and the root bar control.
		IsSubMenuOpenProperty.OverrideMetadata<BarMenuItem>(new StyledPropertyMetadata<bool>(coerce: CoerceIsSubMenuOpenProperty));
		ItemsPanelProperty.OverrideDefaultValue<BarMenuItem>(new FuncTemplate<Panel>(() => new BarMenuPanel()));
		BarControlService.IsLabelVisibleProperty.OverrideDefaultValue<BarMenuItem>(true);
		BarControlService.IsMenuControlProperty.OverrideDefaultValue<BarMenuItem>(true);
		BarControlService.IsMenuItemHostProperty.OverrideDefaultValue<BarMenuItem>(true);

		// These class handlers run for every instance and keep the pseudo classes, IsCheckable and
		// the enabled state in sync with their source properties.
		CommandProperty.Changed.AddClassHandler<BarMenuItem>((x, e) => x.OnCommandChanged(e));
		DescriptionProperty.Changed.AddClassHandler<BarMenuItem>((x, e) => x.OnDescriptionChanged(e));
		IsCheckedProperty.Changed.AddClassHandler<BarMenuItem>((x, e) => x.OnIsCheckedPropertyChanged());
		IsSubMenuOpenProperty.Changed.AddClassHandler<BarMenuItem>((x, e) => x.OnIsSubMenuOpenChanged(e));
		PopupOpeningCommandProperty.Changed.AddClassHandler<BarMenuItem>((x, e) => x.OnPopupOpeningCommandChanged(e));
		ToggleTypeProperty.Changed.AddClassHandler<BarMenuItem>((x, e) => x.OnToggleTypeChanged(e));
		UseLargeSizeProperty.Changed.AddClassHandler<BarMenuItem>((x, e) => x.OnUseLargeSizeChanged(e));

		ScreenTipService.ConfigureScreenTipProperties<BarMenuItem>();

		// Key tip events are routed to the virtual methods so subclasses can override placement
		// and invocation.
		KeyTipService.KeyTipInvokedEvent.AddClassHandler<BarMenuItem>(OnInvokedHandler);
		KeyTipService.KeyTipOpeningEvent.AddClassHandler<BarMenuItem>(OnOpeningHandler);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BarMenuItem"/> class.
	/// </summary>
	public BarMenuItem() {
		AssemblyInfo.Instance.ValidateLicense(this);

		// Coercing Key at construction lets the shared KeyProperty coercion supply a value before
		// any key is assigned.
		this.CoerceValue(KeyProperty);
		// The two-way binding keeps the bar-service IsChecked attached property and
		// MenuItem.IsChecked equal, so code using either sees the same checked state.
		this.BindToProperty(BarControlService.IsCheckedProperty, this, IsCheckedProperty, BindingMode.TwoWay, null, null);

		// IsCheckable and the pseudo classes are computed once here because the change handlers
		// fire only on later changes.
		UpdateIsCheckableProperty();
		UpdateStateProperties();
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BarMenuItem"/> class with the specified label.
	/// </summary>
	/// <param name="label">The label text.</param>
	public BarMenuItem(string label) : this() {
		this.Label = label;
	}

	internal Popup? Popup {
		get => m_popup;
		private set => m_popup = value;
	}

	/// <summary>
	/// Coercion is the single gate for opening. Only a change from closed to open is checked, so an
	/// item that is already open passes through without raising the opening notifications again. A
	/// false result keeps the submenu closed, and closing is never blocked.
	/// </summary>
	private static bool CoerceIsSubMenuOpenProperty(AvaloniaObject d, bool baseValue) {
		if (baseValue == true) {
			if (d is BarMenuItem item && !item.IsSubMenuOpen) {
				// The cheap CanEffectivelyOpenPopup check runs first. RaiseSubmenuOpening runs
				// only when it passes, so the opening command and event never fire for an item
				// that cannot open.
				if (!item.CanEffectivelyOpenPopup || !item.RaiseSubmenuOpening()) {
					return false;
				}
			}
		}
		return baseValue;
	}

	private void OnCanExecuteChanged(object? sender, EventArgs e) {
		UpdateEnabledProperties();
	}

	private void OnCommandChanged(AvaloniaPropertyChangedEventArgs e) {
		// Command subscriptions are moved only while attached. OnAttachedToLogicalTree subscribes
		// the current commands and OnDetachedFromLogicalTree unsubscribes them, so subscribing
		// here while detached would add a second handler on attach. The enabled state is refreshed
		// either way.
		if (((ILogical)this).IsAttachedToLogicalTree) {
			var (oldCommand, newCommand) = e.GetOldAndNewValue<ICommand>();
			if (oldCommand != null) oldCommand.CanExecuteChanged -= OnCanExecuteChanged;
			if (newCommand != null) newCommand.CanExecuteChanged += OnCanExecuteChanged;
		}
		UpdateEnabledProperties();
	}

	private void OnDescriptionChanged(AvaloniaPropertyChangedEventArgs e) {
		UpdateStateProperties();
	}

	private void OnIsCheckedPropertyChanged() {
		UpdateStateProperties();
		OnIsCheckedChanged();
	}

    /// <summary>
    /// Called when the value of the IsChecked property has changed.
    /// </summary>
    protected virtual void OnIsCheckedChanged() {
		this.RaiseEvent(new RoutedEventArgs(IsCheckedChangedEvent, this));
    }

    /// <summary>
    /// Called when the value of the property has changed.
    /// </summary>
    /// <param name="e">Event data for the event.</param>
    private void OnIsSubMenuOpenChanged(AvaloniaPropertyChangedEventArgs e) {
        // The closed command runs on every change to false, including closes that were never
        // preceded by a successful open through the opening command. Opening is handled in
        // coercion instead.
        if ((bool?)e.NewValue == false) {
			CommandHelper.Invoke(this.PopupClosedCommand, CommandParameter, CommandOperation.Execute);
        }
    }

    /// <summary>
    /// Called when the routed event E:InputElement.KeyTipInvoked needs to be raised.
    /// </summary>
    /// <param name="e">A <see cref="RoutedEventArgs"/> that contains event data.</param>
    protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e) {
        // Only key tips that target this item are handled, even though the class handler also sees
        // key tips that bubble up from child items.
        if (e.Source == this) {
            e.Handled = true;

			// Open submenu
			if (this.HasSubMenu) {
				this.OpenSubmenu(true);

				// The key tip scope moves into the opened popup's child. If there is no popup yet,
				// the target scope becomes null. Popping the scope closes the submenu and returns
				// focus to this item.
				e.TargetScope = this.Popup?.Child;
				e.PopScopeAction = () => {
					this.IsSubMenuOpen = false;
					this.Focus();
				};
					
			}
			else {
				// A leaf item is clicked directly, and the key tip system may restore focus
				// afterwards. OnClick still applies its own focus behavior first.
				e.CanRestoreFocus = true;
				this.OnClick(new RoutedEventArgs(ClickEvent, this));
			}
        }
    }

    /// <summary>
    /// Called when the routed event E:InputElement.KeyTipOpening needs to be raised.
    /// </summary>
    /// <param name="e">A <see cref="RoutedEventArgs"/> that contains event data.</param>
    protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e) {
        if (e.Source == this) {
			if (this.IsTopLevel) {
				e.HorizontalAlignment = KeyTipHorizontalAlignment.KeyTipCenterAtTargetCenter;
				e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipTopAtTargetBottom;
				// A top-level item centers its key tip under itself, pulled up 4 pixels to overlap
				// the bottom edge. A nested item puts the tip's right edge at its left edge and
				// then shifts it 28 pixels right, so the tip sits over the icon area, with the
				// same 4 pixel lift.
				e.VerticalOffset = -4;
			}
			else {
				e.HorizontalAlignment = KeyTipHorizontalAlignment.KeyTipRightAtTargetLeft;
                e.HorizontalOffset = 28;
                e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipCenterAtTargetBottom;
                e.VerticalOffset = -4;
            }
        }
    }

    /// <summary>
    /// Called when a submenu is about to be opened.
    /// </summary>
    /// <param name="e">A <see cref="CancelRoutedEventArgs"/> that contains event data.</param>
    protected virtual void OnSubmenuOpening(CancelRoutedEventArgs e) {
        // The event is raised here, before focus moves, so handlers can cancel through the
        // arguments or mark it handled. A handled event, an item with no submenu, or one with no
        // items leaves focus alone. Focus moves to the first navigable child only when it is not
        // already inside the popup, so existing keyboard focus within the popup is kept.
        this.RaiseEvent(e);
		if (!e.Handled && this.HasSubMenu && this.Items.Any()) {
			if (this.Popup?.Child is { } popupChild && !popupChild.IsKeyboardFocusWithin)
				KeyboardNavigationHelper.GetNext(popupChild, NavigationDirection.First, popupChild)?.Focus();
		}
    }

	private static void OnInvokedHandler(object? sender, RoutedEventArgs e) => (sender as BarMenuItem)?.OnKeyTipInvoked((KeyTipInvokedEventArgs)e);
	private static void OnOpeningHandler(object? sender, RoutedEventArgs e) => (sender as BarMenuItem)?.OnKeyTipOpening((KeyTipOpeningEventArgs)e);

	private void OnPopupOpeningCommandChanged(AvaloniaPropertyChangedEventArgs e) {
		// This follows the same attach rule as OnCommandChanged. Both commands share one
		// CanExecuteChanged handler, so either command can change the enabled state.
		if (((ILogical)this).IsAttachedToLogicalTree) {
			var (oldCommand, newCommand) = e.GetOldAndNewValue<ICommand>();
			if (oldCommand != null) oldCommand.CanExecuteChanged -= OnCanExecuteChanged;
			if (newCommand != null) newCommand.CanExecuteChanged += OnCanExecuteChanged;
		}
		UpdateEnabledProperties();
	}

	private void OnToggleTypeChanged(AvaloniaPropertyChangedEventArgs e) {
		UpdateIsCheckableProperty();
	}

	private void OnUseLargeSizeChanged(AvaloniaPropertyChangedEventArgs e) {
		UpdateStateProperties();
	}

	private bool OpenSubmenu(bool setFocusWithinMenu = false) {
        if (CanEffectivelyOpenPopup) {
			this.IsSubMenuOpen = true;
			// IsSubMenuOpen is read back after being set because the coercion callback may have
			// refused the change. Focus is moved into the popup only when it actually opened. The
			// method still returns true in that case, since the result reflects only
			// CanEffectivelyOpenPopup.
			if (this.IsSubMenuOpen && setFocusWithinMenu) {
				if (this.Popup?.Child is { } popupChild)
					KeyboardNavigationHelper.GetNext(popupChild, NavigationDirection.First, popupChild)?.Focus();
			}
            return true;
        }
		else {
			return false;
		}
    }

	/// <summary>
	/// Executes the popup opening command and raises the submenu opening notifications.
	/// </summary>
	/// <returns><c>true</c> if the submenu may open; otherwise, <c>false</c>.</returns>
	private bool RaiseSubmenuOpening() {
		// The opening command runs before any handler or the root bar control can cancel. It
		// therefore executes even when the opening is later refused.
		CommandHelper.Invoke(this.PopupOpeningCommand, CommandParameter, CommandOperation.Execute);

		var args = new CancelRoutedEventArgs(SubmenuOpeningEvent, this);
		this.OnSubmenuOpening(args);

		// The root bar control is consulted only when no SubmenuOpening handler has already
		// cancelled. It has the last veto, and items outside a bar control skip this step.
		if (!args.Cancel) {
			var rootBarControl = BarControlService.GetRootBarControl(this);
			if (rootBarControl != null)
				args.Cancel = !rootBarControl.NotifyMenuOpening(this);
		}

		return !args.Cancel;
	}

	/// <summary>
	/// Updates the E:BarMenuItem.IsCheckable property.
	/// </summary>
	private void UpdateIsCheckableProperty() {
		// IsCheckable is read-only from outside and derived only from ToggleType, for example
		// ToggleType CheckBox gives true and None gives false.
		this.IsCheckable = this.ToggleType != MenuItemToggleType.None;
	}
	
	/// <summary>
	/// Updates properties that track state changes.
	/// </summary>
	private void UpdateStateProperties() {
		UpdateHasDescriptionProperty();
		UpdateIsCheckedProperty();
		UpdateUseLargeSizeProperty();
	}

	private void UpdateHasDescriptionProperty() {
        // Both null and an empty description count as having none.
        this.PseudoClasses.Set(":has-description", !string.IsNullOrEmpty(this.Description));
	}
	
	private void UpdateIsCheckedProperty() {
        var newValue = this.IsChecked;
        // Exactly one of :checked and :unchecked is set at any time, and likewise one of
        // :variant-medium and :variant-large.
        this.PseudoClasses.Set(":checked", newValue);
        this.PseudoClasses.Set(":unchecked", !newValue);
    }

	private void UpdateUseLargeSizeProperty() {
		var useLargeSize = this.UseLargeSize;
        this.PseudoClasses.Set(":variant-medium", !useLargeSize);
        this.PseudoClasses.Set(":variant-large", useLargeSize);
    }

	/// <summary>
	/// Gets or sets a value indicating whether this instance can be cloned to the
	/// E:QuaneniaSoftware.UI.Avalonia.Controls.Bars.Ribbon.RibbonQuickAccessToolBar control.
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance can be cloned to the
	/// E:QuaneniaSoftware.UI.Avalonia.Controls.Bars.Ribbon.RibbonQuickAccessToolBar control;
	/// otherwise, <c>false</c>.
	/// </value>
	public bool CanCloneToRibbonQuickAccessToolBar {
		get => GetValue(CanCloneToRibbonQuickAccessToolBarProperty);
		set => SetValue(CanCloneToRibbonQuickAccessToolBarProperty, value);
	}

	/// <summary>
	/// Gets whether this menu item effectively can execute.
	/// </summary>
	/// <value>
	/// <c>true</c> if the E:BarMenuItem.Command is not <c>null</c>, can execute,
	/// and this item has no submenu; otherwise, <c>false</c>.
	/// </value>
	public bool CanEffectivelyExecute {
		get => GetValue(CanEffectivelyExecuteProperty);
		protected set => SetValue(CanEffectivelyExecuteProperty, value);
	}

	/// <summary>
	/// Gets whether this menu item effectively can open a submenu.
	/// </summary>
	/// <value><c>true</c> if this item has a submenu and it can be opened; otherwise, <c>false</c>.</value>
	/// <remarks>
	/// This property will return <c>false</c> when
	/// E:BarMenuItem.IsCheckable is <c>true</c> on a menu item with a submenu.
	/// </remarks>
	public bool CanEffectivelyOpenPopup {
		get => GetValue(CanEffectivelyOpenPopupProperty);
		protected set => SetValue(CanEffectivelyOpenPopupProperty, value);
	}

	/// <summary>
	/// Gets whether the item should explicitly be toggled when clicked.
	/// </summary>
	/// <value>
	/// <c>true</c> if the item should explicitly be toggled when clicked; otherwise, <c>false</c>.
	/// </value>
	protected virtual bool CanExplicitlyToggleOnClick {
		get { return this.ToggleType == MenuItemToggleType.None; }
	}

	/// <summary>
	/// Clears the specified container.
	/// </summary>
	/// <param name="container">The container to clear.</param>
	protected override void ClearContainerForItemOverride(Control container) {
		// The parent bindings added in PrepareContainerForItemOverride are removed first so a
		// recycled container does not keep values from this item.
		BarsHelper.ClearCommonParentElementPropertyBindings(container);
		base.ClearContainerForItemOverride(container);
	}

	/// <summary>
	/// Generates the container for an item.
	/// </summary>
	/// <returns>
	/// The container to use for an item.
	/// </returns>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
		var itemContainerTemplateSelector = BarControlService.GetItemContainerTemplateSelector(this);
		// Containers are resolved in order. The item container template selector comes first, if
		// one is set. Next, the selector's result or the raw item is wrapped as a bar menu
		// control, and the base MenuItem container is the fallback. A null selector skips straight
		// to wrapping the item.
		var container = itemContainerTemplateSelector != null ? BarsHelper.CreateItemsControlContainer(itemContainerTemplateSelector, this, item!) : null;
		return BarMenuControlWrapper.WrapContainer(container) ??
			BarMenuControlWrapper.WrapItem(item) ??
			base.CreateContainerForItemOverride(item, index, recycleKey);
	}

	/// <summary>
	/// Gets or sets description (screen tip) text.
	/// </summary>
	/// <value>A description (screen tip) text.</value>
	public string Description {
		get => GetValue(DescriptionProperty);
		set => SetValue(DescriptionProperty, value);
	}

	/// <summary>
	/// Gets whether the item can be set to a checked state.
	/// </summary>
	/// <value><c>true</c> if the item can be set to a checked state; otherwise, <c>false</c>.</value>
	public bool IsCheckable {
		get => this.m_isCheckable;
		private set => SetAndRaise(IsCheckableProperty, ref this.m_isCheckable, value);
	}

	/// <summary>
	/// Gets a value indicating whether this menu item is effectively enabled in the UI.
	/// </summary>
	/// <value>
	/// <c>true</c> if this E:BarMenuItem is enabled; otherwise, <c>false</c>.
	/// </value>
	/// <remarks>
	/// A menu item is enabled only when its E:BarMenuItem.CanEffectivelyExecute
	/// or E:BarMenuItem.CanEffectivelyOpenPopup property returns <c>true</c>.
	/// </remarks>
	protected override bool IsEnabledCore {
		// Even when IsEnabled is true, the item is shown disabled unless it can execute or open
		// its popup. An item with a submenu whose command cannot execute is therefore disabled.
		get { return base.IsEnabled && (this.CanEffectivelyExecute || this.CanEffectivelyOpenPopup); }
	}

	/// <summary>
	/// Gets or sets a value indicating whether the input gesture text is visible.
	/// </summary>
	/// <value><c>true</c> if the input gesture text is visible; otherwise, <c>false</c>.</value>
	public bool IsInputGestureTextVisible {
		get => GetValue(IsInputGestureTextVisibleProperty);
		set => SetValue(IsInputGestureTextVisibleProperty, value);
	}

	/// <summary>
	/// Gets or sets the unique key for the item.
	/// </summary>
	/// <value>The unique key for the item.</value>
	public string Key {
		get => GetValue(KeyProperty);
		set => SetValue(KeyProperty, value);
	}

	/// <summary>
	/// Gets or sets the text displayed for a key tip.
	/// </summary>
	/// <value>The text displayed for a key tip.</value>
	public string KeyTipText {
		get => GetValue(KeyTipTextProperty);
		set => SetValue(KeyTipTextProperty, value);
	}

	/// <summary>
	/// Gets or sets the label text content of the control.
	/// </summary>
	/// <value>
	/// A <see cref="string"/> that represents the label text content of the control.
	/// </value>
	public string Label {
		get => GetValue(LabelProperty);
		set => SetValue(LabelProperty, value);
	}

	/// <summary>
	/// Gets or sets the large-sized image to use for an icon.
	/// </summary>
	/// <value>The icon image to display.</value>
	public object LargeIcon {
		get => GetValue(LargeIconProperty);
		set => SetValue(LargeIconProperty, value);
	}

	/// <summary>
	/// Called to determine whether the specified item is (or is eligible to be) its own container.
	/// </summary>
	/// <param name="item">The item to check.</param>
	/// <param name="index">The index of the item to check.</param>
	/// <param name="recycleKey">When the method returns, returns the recycle key.</param>
	/// <returns><c>true</c> if the specified item is its own container; otherwise, <c>false</c>.</returns>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) {
		// Items that are not eligible for a container in the base class, and objects already
		// marked as menu controls, are used directly. Everything else gets a container with the
		// default recycle key, so containers of different kinds are not mixed when recycled.
		if (!base.NeedsContainerOverride(item, index, out _) || (item is AvaloniaObject avaloniaObject && BarControlService.GetIsMenuControl(avaloniaObject))) {
			recycleKey = null;
			return false;
        }

		recycleKey = ItemsControl.DefaultRecycleKey;
		return true;
	}

	/// <summary>
	/// Called when the control's template is applied.
	/// </summary>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);
		// PART_Popup is a required template part. The key tip and focus code read Popup and treat
		// a null popup child as nothing to focus.
		this.Popup = e.NameScope.Get<Popup>("PART_Popup");
	}

	/// <summary>
	/// Called when an E:L:ILogical is added to a logical tree.
	/// </summary>
	/// <param name="e">A <see cref="LogicalTreeAttachmentEventArgs"/> that contains the event data.</param>
	protected override void OnAttachedToLogicalTree(LogicalTreeAttachmentEventArgs e) {
		base.OnAttachedToLogicalTree(e);

		var hasCommand = false;
        // The enabled state is refreshed on attach only when a command exists. With no commands,
        // the values set by the constructor and the change handlers still apply.
        if (this.Command != null) {
            hasCommand = true;
            this.Command.CanExecuteChanged += OnCanExecuteChanged;
        }
        if (this.PopupOpeningCommand != null) {
            hasCommand = true;
            this.PopupOpeningCommand.CanExecuteChanged += OnCanExecuteChanged;
        }
        if (hasCommand)
            this.UpdateEnabledProperties();
    }

	/// <summary>
	/// Called when the user invokes the menu item.
	/// </summary>
	/// <param name="e">A <see cref="RoutedEventArgs"/> that contains event data.</param>
	protected override void OnClick(RoutedEventArgs e) {
        // With the shown definitions, IsCheckable requires a ToggleType other than None, while
        // CanExplicitlyToggleOnClick requires None. Both are true together only when a subclass
        // overrides CanExplicitlyToggleOnClick.
        if (this.IsCheckable && this.CanExplicitlyToggleOnClick)
            this.Toggle();
		// Focus is restored only when the click finishes the interaction: the item does not stay
		// open and has no submenu to show. Default focus behavior returns focus to the main focus
		// scope, Self focuses the root popup anchor if there is one, and any other behavior leaves
		// focus where it is. All of this happens before base.OnClick runs the command.
		if (!this.StaysOpenOnClick && !this.HasSubMenu) {
			BarsHelper.GetRootPopupAnchorInvocationFocusBehavior(this, out var anchor, out var focusBehavior);

			switch (focusBehavior) {
				case InvocationFocusBehavior.Default:
					BarsFocusManager.RestoreFocusToMainFocusScope(this);
					break;
				case InvocationFocusBehavior.Self:
					anchor?.Focus();
					break;
			}
		}

		base.OnClick(e);
    }

	/// <summary>
	/// Returns class-specific <see cref="AutomationPeer"/> implementations for the automation infrastructure.
	/// </summary>
	/// <returns>The class-specific <see cref="AutomationPeer"/> subclass to return.</returns>
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new BarMenuItemAutomationPeer(this);
	}
	
	/// <summary>
	/// Called when the E:L:ILogical is removed from a logical tree.
	/// </summary>
	/// <param name="e">A <see cref="LogicalTreeAttachmentEventArgs"/> that contains the event data.</param>
	protected override void OnDetachedFromLogicalTree(LogicalTreeAttachmentEventArgs e) {
        base.OnDetachedFromLogicalTree(e);

        // This mirrors the subscriptions made on attach. Commands replaced while detached were
        // never subscribed, so removing the handler from them does nothing.
        if (this.Command != null)
            this.Command.CanExecuteChanged -= OnCanExecuteChanged;
        if (this.PopupOpeningCommand != null)
            this.PopupOpeningCommand.CanExecuteChanged -= OnCanExecuteChanged;
    }

	/// <summary>
	/// Called when the user presses a keyboard key.
	/// </summary>
	/// <param name="e">A <see cref="KeyEventArgs"/> that contains event data.</param>
	protected override void OnKeyDown(KeyEventArgs e) {
		base.OnKeyDown(e);
		if (!e.Handled) {
			// Close the submenu
			if (e.Key == global::Avalonia.Input.Key.Escape || e.Key == global::Avalonia.Input.Key.Left) {
				// Escape closes at any level, but Left is ignored on a top-level item, because
				// there Left moves between items rather than closing a submenu.
				if (!this.IsTopLevel || e.Key != global::Avalonia.Input.Key.Left) {
    				if (this.IsSubMenuOpen) {
						this.IsSelected = false;
						// Focus returns to this item before it closes, so keyboard navigation
						// continues from the item that owned the submenu. The event is marked
						// handled only when a submenu was actually open.
						this.Focus(NavigationMethod.Tab);
						this.Close();
						e.Handled = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Gets or sets the command invoked when the popup is closed.
	/// </summary>
	/// <value>The command invoked when the popup is closed.</value>
	public ICommand? PopupClosedCommand {
		get => GetValue(PopupClosedCommandProperty);
		set => SetValue(PopupClosedCommandProperty, value);
	}

	/// <summary>
	/// Gets or sets the command invoked when a popup attempts to open.
	/// </summary>
	/// <value>The command invoked when a popup attempts to open.</value>
	public ICommand? PopupOpeningCommand {
		get => GetValue(PopupOpeningCommandProperty);
		set => SetValue(PopupOpeningCommandProperty, value);
	}

	/// <summary>
	/// Prepares the specified element to display the specified item.
	/// </summary>
	/// <param name="container">Element used to display the specified item.</param>
	/// <param name="item">Specified item.</param>
	/// <param name="index">The index of the item.</param>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
		// The container is validated and bound to the parent's common properties before base
		// preparation, so those values are already in place when the base class applies its own
		// item settings.
		BarsHelper.ValidateContainerForMenuContext(container);
		BarsHelper.BindToCommonPropertiesFromParentElement(container, this);
		base.PrepareContainerForItemOverride(container, item, index);
	}

	/// <summary>
	/// Gets or sets the content for the footer of the screen tip.
	/// </summary>
	/// <value>The content of the screen tip footer.</value>
	public object? ScreenTipFooter {
		get => GetValue(ScreenTipFooterProperty);
		set => SetValue(ScreenTipFooterProperty, value);
	}

	/// <summary>
	/// Gets or sets the content for the header of the screen tip.
	/// </summary>
	/// <value>The content of the screen tip header.</value>
	public object? ScreenTipHeader {
		get => GetValue(ScreenTipHeaderProperty);
		set => SetValue(ScreenTipHeaderProperty, value);
	}

	/// <summary>
	/// Gets or sets the small-sized image to use for an icon.
	/// </summary>
	/// <value>The icon image to display.</value>
	public object? SmallIcon {
		get => GetValue(SmallIconProperty);
		set => SetValue(SmallIconProperty, value);
	}

	/// <summary>
	/// Gets or sets the title (heading) text.
	/// </summary>
	/// <value>A title (heading) text.</value>
	public string Title {
		get => GetValue(TitleProperty);
		set => SetValue(TitleProperty, value);
	}

	/// <summary>
	/// Toggles <see cref="MenuItem.IsChecked">IsChecked</see>.
	/// </summary>
	protected virtual void Toggle() {
		// SetCurrentValue changes the value without removing a binding on IsChecked, so a bound
		// checked state keeps its binding after a click.
		this.SetCurrentValue(IsCheckedProperty, !this.IsChecked);
	}

	/// <summary>
	/// Returns a <see cref="String"/> that represents the current <see cref="Object"/>.
	/// </summary>
	/// <returns>A <see cref="String"/> that represents the current <see cref="Object"/>.</returns>
	public override string ToString() {
		// For example, an item labelled Paste gives its full type name followed by
		// [Label='Paste'].
		return this.GetType().FullName + "[Label='" + this.Label + "']";
	}

	/// <summary>
	/// Updates the E:BarMenuItem.CanEffectivelyExecute property.
	/// </summary>
	protected virtual void UpdateEnabledProperties() {
        // An item with a submenu never executes a command; it only opens. Its enabled state
        // follows PopupOpeningCommand when one is set, otherwise Command. A checkable item with a
        // submenu can never open its popup. Without a submenu, the item can only execute, based on
        // Command.
        if (this.HasSubMenu) {
            var command = this.PopupOpeningCommand ?? this.Command;

            this.CanEffectivelyExecute = false;
			// The trailing HasSubMenu test repeats the branch condition and is always true here.
			this.CanEffectivelyOpenPopup = !this.IsCheckable && CommandHelper.CanExecute(command, CommandParameter) && this.HasSubMenu;
        } else {
            var command = this.Command;

            this.CanEffectivelyExecute = CommandHelper.CanExecute(command, CommandParameter);
            this.CanEffectivelyOpenPopup = false;
        }
	}

	/// <summary>
	/// Gets or sets a value indicating whether to use a large size.
	/// </summary>
	/// <value><c>true</c> if a large image should be used; otherwise, <c>false</c>.</value>
	public bool UseLargeSize {
		get => GetValue(UseLargeSizeProperty);
		set => SetValue(UseLargeSizeProperty, value);
	}
}
