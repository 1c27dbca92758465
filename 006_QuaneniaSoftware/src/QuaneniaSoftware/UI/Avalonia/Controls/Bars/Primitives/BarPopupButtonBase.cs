using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Logging;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia.Input;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents a base class for controls that have a popup portion.
/// </summary>
[PseudoClasses(":layout-mode-classic", ":layout-mode-simplified")]
[PseudoClasses(":pointerover-indicator")]
[PseudoClasses(":pressed", ":flyout-open")]
[TemplatePart("PART_Popup", typeof(Popup), IsRequired = true)]
[TemplatePart("PART_PopupToggle", typeof(IInputElement), IsRequired = true)]
public abstract class BarPopupButtonBase : MenuBase, ICommandSource
{
	// Statics
	private static readonly Logger? _logger = LoggerFactory.DefaultInstance.CreateLogger<BarPopupButtonBase>();

	/// <summary>
	/// Identifies the <see cref="CanEffectivelyExecute"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> CanEffectivelyExecuteProperty = AvaloniaProperty.Register<BarPopupButtonBase, bool>(
		nameof(CanEffectivelyExecute),
		true,
		false,
		BindingMode.OneWay,
		null,
		null);

	/// <summary>
	/// Identifies the <see cref="CanEffectivelyOpenPopup"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> CanEffectivelyOpenPopupProperty = AvaloniaProperty.Register<BarPopupButtonBase, bool>(
		nameof(CanEffectivelyOpenPopup),
		true,
		false,
		BindingMode.OneWay,
		null,
		null);

	/// <summary>
	/// Identifies the <see cref="Command"/> property.
	/// </summary>
	public static readonly StyledProperty<ICommand?> CommandProperty = AvaloniaProperty.Register<BarPopupButtonBase, ICommand?>(
		nameof(Command),
		null,
		false,
		BindingMode.OneWay,
		null,
		null,
		true);

	/// <summary>
	/// Identifies the <see cref="CommandParameter"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> CommandParameterProperty = AvaloniaProperty.Register<BarPopupButtonBase, object?>(
		nameof(CommandParameter),
		null,
		false,
		BindingMode.OneWay,
		null,
		null);

	/// <summary>
	/// Identifies the <see cref="Opening"/> event.
	/// </summary>
	public static readonly RoutedEvent<CancelRoutedEventArgs> OpeningEvent = RoutedEvent.Register<BarPopupButtonBase, CancelRoutedEventArgs>(
		nameof(Opening),
		RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <see cref="HasLabel"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> HasLabelProperty = BarControlService.HasLabelProperty.AddOwner<BarPopupButtonBase>();

	/// <summary>
	/// Identifies the <see cref="IsPointerOverPopupToggle"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsPointerOverPopupToggleProperty = AvaloniaProperty.Register<BarPopupButtonBase, bool>(
		nameof(IsPointerOverPopupToggle),
		false,
		false,
		BindingMode.OneWay,
		null,
		null);

	/// <summary>
	/// Identifies the <see cref="IsPressed"/> property.
	/// </summary>
	public static readonly DirectProperty<BarPopupButtonBase, bool> IsPressedProperty = AvaloniaProperty.RegisterDirect<BarPopupButtonBase, bool>(
		nameof(IsPressed),
		x => x.IsPressed,
		null,
		false,
		BindingMode.OneWay,
		false);

	/// <summary>
	/// Identifies the <see cref="KeyTipText"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> KeyTipTextProperty = KeyTipService.KeyTipTextProperty.AddOwner<BarPopupButtonBase>();

	/// <summary>
	/// Identifies the <see cref="Label"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> LabelProperty = BarControlService.LabelProperty.AddOwner<BarPopupButtonBase>();

	/// <summary>
	/// Identifies the <see cref="ParentGalleryMinWidth"/> property.
	/// </summary>
	public static readonly StyledProperty<double> ParentGalleryMinWidthProperty = AvaloniaProperty.Register<BarPopupButtonBase, double>(
		nameof(ParentGalleryMinWidth),
		0F,
		false,
		BindingMode.OneWay,
		null,
		null);

	/// <summary>
	/// Identifies the <see cref="PopupClosedCommand"/> property.
	/// </summary>
	public static readonly StyledProperty<ICommand?> PopupClosedCommandProperty = AvaloniaProperty.Register<BarPopupButtonBase, ICommand?>(
		nameof(PopupClosedCommand),
		null,
		false,
		BindingMode.OneWay,
		null,
		null,
		true);

	/// <summary>
	/// Identifies the <see cref="PopupIndicatorTemplate"/> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> PopupIndicatorTemplateProperty = AvaloniaProperty.Register<BarPopupButtonBase, IDataTemplate?>(
		nameof(PopupIndicatorTemplate),
		null,
		false,
		BindingMode.OneWay,
		null,
		null);

	/// <summary>
	/// Identifies the <see cref="PopupOpeningCommand"/> property.
	/// </summary>
	public static readonly StyledProperty<ICommand?> PopupOpeningCommandProperty = AvaloniaProperty.Register<BarPopupButtonBase, ICommand?>(
		nameof(PopupOpeningCommand),
		null,
		false,
		BindingMode.OneWay,
		null,
		null,
		true);

	// Fields
	private Popup? _popup;
	private IInputElement? _popupToggle;
	private IDisposable? _isPointerOverPopupToggleBinding;
	private bool _isPressed;
	private DateTime? _lastClosedTime;
	private bool _isFocusingWithPointer;
	private bool _wasPopupOpenedWithKeyboard;

	/// <summary>
	/// Initializes static members of the <see cref="BarPopupButtonBase"/> class.
	/// </summary>
	static BarPopupButtonBase()
	{
		// Override default values
		Control.FocusableProperty.OverrideDefaultValue<BarPopupButtonBase>(true);
		AutomationProperties.ControlTypeOverrideProperty.OverrideDefaultValue<BarPopupButtonBase>(AutomationControlType.Button);
		AutomationProperties.AccessibilityViewProperty.OverrideDefaultValue<BarPopupButtonBase>(AccessibilityView.Control);
		ItemsControl.ItemsPanelProperty.OverrideDefaultValue<BarPopupButtonBase>(new FuncTemplate<Panel>(() => new BarMenuPanel()));
		BarControlService.IsLabelVisibleProperty.OverrideDefaultValue<BarPopupButtonBase>(true);
		BarControlService.IsMenuItemHostProperty.OverrideDefaultValue<BarPopupButtonBase>(true);

		// Bind events
		CommandProperty.Changed.AddClassHandler<BarPopupButtonBase> (static (x, e) => x.CommandProperty_Changed(e));
		CommandParameterProperty.Changed.AddClassHandler<BarPopupButtonBase>((x,e) => x.CommandChanged(x, EventArgs.Empty));
		CanEffectivelyExecuteProperty.Changed.AddClassHandler<BarPopupButtonBase>((x, b) => x.UpdateIsEffectivelyEnabled());
		CanEffectivelyOpenPopupProperty.Changed.AddClassHandler<BarPopupButtonBase>((x, b) => x.UpdateIsEffectivelyEnabled());
		IsOpenProperty.Changed.AddClassHandler<BarPopupButtonBase>(static (x, e) => x.IsOpenPropertyChanged());

		// Property change handlers
		IsPointerOverPopupToggleProperty.Changed.AddClassHandler<BarPopupButtonBase>((x, e) => x.UpdatePseudoClasses());
		IsPressedProperty.Changed.AddClassHandler<BarPopupButtonBase>((x, e) => x.UpdatePseudoClasses());
		ParentGalleryMinWidthProperty.Changed.AddClassHandler<BarPopupButtonBase>((x, e) => BarsHelper.ExecuteOnItemsControlChildren<BarMenuGallery>(x, c => c.InvalidateItemsHostPanelLayouts()));
		PopupOpeningCommandProperty.Changed.AddClassHandler<BarPopupButtonBase>((x, e) => x.PopupOpeningCommandOrPopupClosedCommandChanged(e));

		// Ribbon.LayoutModeProperty changed event handlers
		Ribbon.LayoutModeProperty.Changed.AddClassHandler<BarPopupButtonBase>(static (x, e) => x.UpdatePseudoClasses());

		// KeyTip event handlers
		KeyTipService.KeyTipInvokedEvent.AddClassHandler<BarPopupButtonBase>(static (x, e) => x.OnKeyTipInvoked(e));
		KeyTipService.KeyTipOpeningEvent.AddClassHandler<BarPopupButtonBase>(static (x, e) => x.OnKeyTipOpening(e));
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BarPopupButtonBase"/> class.
	/// </summary>
	/// <exception cref="InvalidOperationException">A valid license is not set for Quanenia Bars for Avalonia.</exception>
	protected BarPopupButtonBase()
	{
		AssemblyInfo.Instance.ValidateLicense(this);
	}

	/// <summary>
	/// Occurs before the popup is opened, allowing the opening to be cancelled.
	/// </summary>
	public event EventHandler<CancelRoutedEventArgs>? Opening
	{
		add => AddHandler(OpeningEvent, value, RoutingStrategies.Direct | RoutingStrategies.Bubble);
		remove => RemoveHandler(OpeningEvent, value);
	}

	/// <inheritdoc/>
	void ICommandSource.CanExecuteChanged(object sender, EventArgs e) => CommandChanged(sender, e);

	/// <summary>
	/// Gets the realized menu item containers.
	/// </summary>
	IEnumerable<MenuItem> GetRealizedMenuItemContainers()
	{
		return GetRealizedContainers().OfType<MenuItem>();
	}

	/// <summary>
	/// Occurs when the ability of a command to execute changes.
	/// </summary>
	void CommandChanged(object? sender, EventArgs e)
	{
		UpdateEnabledProperties();
	}

	/// <summary>
	/// Called when the Command property changes.
	/// </summary>
	private void CommandProperty_Changed(AvaloniaPropertyChangedEventArgs e)
	{
		// IsAttachedToLogicalTree is an explicit member of ILogical.
		if (((ILogical)this).IsAttachedToLogicalTree)
		{
			var (oldValue, newValue) = e.GetOldAndNewValue<ICommand>();

			if (oldValue != null)
				oldValue.CanExecuteChanged -= this.CommandChanged;
			if (newValue != null)
				newValue.CanExecuteChanged += this.CommandChanged;
		}

		UpdateEnabledProperties();
	}

	/// <summary>
	/// Occurs when a pointer is pressed over the popup toggle.
	/// </summary>
	private void PopupToggle_PointerPressed(object? sender, PointerPressedEventArgs e)
	{
		var isEnabled = CanEffectivelyOpenPopup == true;
		if (isEnabled)
		{
			var currentPoint = e.GetCurrentPoint(this);
			if (currentPoint.Properties.IsLeftButtonPressed)
			{
				IsPressed = false;
				// Mouse input is handled on press, while touch and pen wait for release in
				// PopupToggle_PointerReleased, so each pointer type toggles the popup exactly
				// once.
				if (currentPoint.Pointer.Type == PointerType.Mouse)
				{
					// A mouse press on the toggle arriving under 200 ms after the popup last
					// closed is taken as the same click that dismissed it. Toggling here would
					// reopen the menu at once, so focus is returned to the main scope instead and
					// the press is swallowed.
					if ((_lastClosedTime.HasValue ? DateTime.Now.Subtract(_lastClosedTime.Value).TotalMilliseconds : double.MaxValue) < 200)		// If pointer recently closed the parent popup
					{
						if (!IsOpen)
							BarsFocusManager.RestoreFocusToMainFocusScope(this);
					}
					else
						TogglePopup();

					e.Handled = true;
				}
			}
		}
	}

	/// <summary>
	/// Occurs when a pointer is released over the popup toggle.
	/// </summary>
	private void PopupToggle_PointerReleased(object? sender, PointerReleasedEventArgs e)
	{
		var isEnabled = CanEffectivelyOpenPopup == true;
		if (isEnabled)
		{
			var currentPoint = e.GetCurrentPoint(this);
			if (e.InitialPressMouseButton == MouseButton.Left)
			{
				IsPressed = false;
				// Only non-mouse pointers toggle on release; the mouse has already toggled on
				// press, and handling it here too would close the popup it just opened.
				if (currentPoint.Pointer.Type != PointerType.Mouse)
				{
					// Same 200 ms window as the press handler: a tap that just dismissed the popup
					// must not reopen it.
					if ((_lastClosedTime.HasValue ? DateTime.Now.Subtract(_lastClosedTime.Value).TotalMilliseconds : double.MaxValue) < 200)		// If pointer recently closed the parent popup
					{
						if (!IsOpen)
							BarsFocusManager.RestoreFocusToMainFocusScope(this);
					}
					else
						TogglePopup();

					e.Handled = true;
				}
			}
		}
	}

	/// <summary>
	/// Called when the IsOpen property changes, updating focus and automation asynchronously.
	/// </summary>
	void IsOpenPropertyChanged() =>
		Dispatcher.UIThread.InvokeAsync(() =>
		{
			if (this.IsOpen)
			{
				// Keyboard opening moves focus onto the first usable entry so arrow keys work at
				// once; pointer opening focuses the items panel, or this control as a fallback.
				if (this.WasPopupOpenedWithKeyboard)
					SetFocusToFirstPopupItemContainer();
				else
					this.SetFocusForPopupTogglePointerPressed();
			}

			if (ControlAutomationPeer.FromElement(this) is BarPopupButtonBaseAutomationPeer automationPeer)
			{
				// Clear the cached children
				automationPeer.ResetChildrenCache();

				// Notify automation that the expanded state changed
				automationPeer.RaiseExpandCollapseStatePropertyChangedAutomationEvent(this.IsOpen);
			}
		}, DispatcherPriority.Loaded);

	/// <summary>
	/// Called when the PopupOpeningCommand property changes.
	/// </summary>
	private void PopupOpeningCommandOrPopupClosedCommandChanged(AvaloniaPropertyChangedEventArgs e)
	{
		// IsAttachedToLogicalTree is an explicit member of ILogical.
		if (((ILogical)this).IsAttachedToLogicalTree)
		{
			var (oldValue, newValue) = e.GetOldAndNewValue<ICommand>();

			if (oldValue != null)
				oldValue.CanExecuteChanged -= this.CommandChanged;
			if (newValue != null)
				newValue.CanExecuteChanged += this.CommandChanged;
		}

		UpdateEnabledProperties();
	}

	/// <summary>
	/// Raises the <see cref="ClosedEvent"/> routed event.
	/// </summary>
	void ClosePopup()
	{
		// Execute the PopupClosedCommand before raising the event so that it works correctly even if the event is locally handled
		CommandHelper.Invoke(PopupClosedCommand, CommandParameter, CommandOperation.Execute);

		RoutedEventArgs e = new RoutedEventArgs(ClosedEvent, this);
		OnClosed(e);
	}

	/// <summary>
	/// Raises the <see cref="OpenedEvent"/> routed event.
	/// </summary>
	void OpenPopup()
	{
		RoutedEventArgs e = new RoutedEventArgs(OpenedEvent, this);
		OnOpened(e);
	}

	/// <summary>
	/// Raises the <see cref="OpeningEvent"/> routed event.
	/// </summary>
	bool TryOpenPopup()
	{
		// Placement is computed before the opening command and Opening event run, so handlers see
		// the popup already sized.
		UpdatePopupPlacement();

		CommandHelper.Invoke(PopupOpeningCommand, CommandParameter, CommandOperation.Execute);

		CancelRoutedEventArgs e = new CancelRoutedEventArgs(OpeningEvent, this);
		OnOpening(e);

		// Allow the root bar control to reject the opening
		if (!e.Cancel)
		{
			var parentRibbonControl = BarControlService.GetRootBarControl(this);
			if (parentRibbonControl != null)
				e.Cancel = !parentRibbonControl.NotifyMenuOpening(this);
		}

		return !e.Cancel;
	}

	/// <summary>
	/// Focuses this control for pointer input, without the focus being blocked.
	/// </summary>
	private bool FocusFromPointer()
	{
		// OnGettingFocus reads this flag; without it BarsFocusManager could cancel the focus
		// change this method requests. The finally block resets it even when Focus throws.
		_isFocusingWithPointer = true;
		try
		{
			return this.Focus(NavigationMethod.Pointer);
		}
		finally
		{
			_isFocusingWithPointer = false;
		}
	}

	/// <summary>
	/// Updates the pseudo-classes of the control.
	/// </summary>
	private void UpdatePseudoClasses()
	{
		var layoutMode = Ribbon.GetLayoutMode(this);
		PseudoClasses.Set(":layout-mode-classic", layoutMode == RibbonLayoutMode.Classic);
		PseudoClasses.Set(":layout-mode-simplified", layoutMode == RibbonLayoutMode.Simplified);
		PseudoClasses.Set(":pointerover-indicator", IsPointerOverPopupToggle);
		PseudoClasses.Set(":pressed", IsPressed);
		PseudoClasses.Set(":flyout-open", IsOpen);
	}

	/// <summary>
	/// Gets a value indicating whether the command can effectively execute.
	/// </summary>
	public bool CanEffectivelyExecute
	{
		get => GetValue(CanEffectivelyExecuteProperty);
		protected set => SetValue(CanEffectivelyExecuteProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether the popup can effectively be opened.
	/// </summary>
	public bool CanEffectivelyOpenPopup
	{
		get => GetValue(CanEffectivelyOpenPopupProperty);
		protected set => SetValue(CanEffectivelyOpenPopupProperty, value);
	}

	/// <summary>
	/// Undoes the effects of the <see cref="PrepareContainerForItemOverride"/> method.
	/// </summary>
	protected override void ClearContainerForItemOverride(Control container)
	{
		BarsHelper.ClearCommonParentElementPropertyBindings(container);
		base.ClearContainerForItemOverride(container);
	}

	/// <summary>
	/// Sets the IsOpen value to False, raising the <see cref="ClosedEvent"/> event.
	/// </summary>
	public override void Close()
	{
		if (this.IsOpen)
		{
			// Close any descendant items on our close
			foreach (MenuItem descendant in GetRealizedMenuItemContainers())
				descendant.Close();

			base.IsOpen = false;
			// Clears the menu selection so that reopening starts with nothing selected.
			SelectedIndex = -1;

			UpdatePseudoClasses();

			this.ClosePopup();

			// The time is recorded after closing and read by the toggle pointer handlers to ignore
			// a press that arrives within 200 ms.
			this._lastClosedTime = DateTime.Now;
		}
	}

	/// <summary>
	/// Gets or sets the command to execute.
	/// </summary>
	public ICommand? Command
	{
		get => GetValue(CommandProperty);
		set => SetValue(CommandProperty, value);
	}

	/// <summary>
	/// Gets or sets the parameter to pass to the commands.
	/// </summary>
	public object? CommandParameter
	{
		get => GetValue(CommandParameterProperty);
		set => SetValue(CommandParameterProperty, value);
	}

	/// <summary>
	/// Creates or identifies the element used to display the specified item.
	/// </summary>
	/// <returns>The element that is used to display the given item.</returns>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
	{
		var itemContainerTemplateSelector = BarControlService.GetItemContainerTemplateSelector(this);
		Control? container = itemContainerTemplateSelector == null
			? null
			: BarsHelper.CreateItemsControlContainer(itemContainerTemplateSelector, this, item);
		// Order of preference: a container from the template selector, then the item wrapped as a
		// container, then a plain BarMenuItem.
		return BarMenuControlWrapper.WrapContainer(container)
			?? BarMenuControlWrapper.WrapItem(item)
			?? new BarMenuItem();
	}

	/// <summary>
	/// Invokes the button as if clicked from the keyboard.
	/// </summary>
	protected internal virtual void ExecuteClickFromKeyboard()
	{
		this.WasPopupOpenedWithKeyboard = true;
		Open();
	}

	/// <summary>
	/// Gets or sets a value indicating whether the control's <see cref="Label"/> has a value.  Primarily used for styling.
	/// </summary>
	public bool HasLabel
	{
		get => GetValue(HasLabelProperty);
		private set => SetValue(HasLabelProperty, value);
	}

	/// <summary>
	/// Gets a value indicating if this control is enabled.
	/// </summary>
	protected override bool IsEnabledCore => this.IsEnabled && (CanEffectivelyExecute || CanEffectivelyOpenPopup);

	/// <summary>
	/// Gets a value indicating whether the pointer is currently over the pointer pop-up toggle.
	/// </summary>
	public bool IsPointerOverPopupToggle
	{
		get => GetValue(IsPointerOverPopupToggleProperty);
		private set => SetValue(IsPointerOverPopupToggleProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether the button is currently pressed for styling purposes.
	/// </summary>
	public bool IsPressed
	{
		get => this._isPressed;
		private set => SetAndRaise(IsPressedProperty, ref this._isPressed, value);
	}

	/// <summary>
	/// Gets or sets the KeyTip text shown for the visual element.
	/// </summary>
	public string? KeyTipText
	{
		get => GetValue(KeyTipTextProperty);
		set => SetValue(KeyTipTextProperty, value);
	}

	/// <summary>
	/// Gets or sets the label shown for the button.
	/// </summary>
	public string? Label
	{
		get => GetValue(LabelProperty);
		set => SetValue(LabelProperty, value);
	}

	/// <summary>
	/// Gets the maximum height of the popup portion.
	/// </summary>
	protected virtual double MaxPopupHeight => double.PositiveInfinity;

	/// <summary>
	/// Gets the minimum width of the popup portion.
	/// </summary>
	protected virtual double MinPopupWidth => this.Bounds.Width;

	/// <summary>
	/// Returns a value indicating whether the specified item is (or is eligible to be) its own container.
	/// </summary>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey)
	{
		// Item is its own container, or is a menu control
		if (!base.NeedsContainerOverride(item, index, out _)
			|| ((item is AvaloniaObject avaloniaObject) && BarControlService.GetIsMenuControl(avaloniaObject)))
		{
			recycleKey = null;
			return false;
		}

		recycleKey = ItemsControl.DefaultRecycleKey;
		return true;
	}

	/// <summary>
	/// Called when the template's tree has been generated.
	/// </summary>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
	{
		base.OnApplyTemplate(e);

		this.Popup = e.NameScope.Get<Popup>("PART_Popup");
		this.PopupToggle = e.NameScope.Get<IInputElement>("PART_PopupToggle");
	}

	/// <summary>
	/// Invoked when the control is added to a rooted logical tree.
	/// </summary>
	protected override void OnAttachedToLogicalTree(LogicalTreeAttachmentEventArgs e)
	{
		base.OnAttachedToLogicalTree(e);

		var shouldUpdateEnabledProperties = false;
		// Handlers are attached only while the control is in the logical tree and removed again in
		// OnDetachedFromLogicalTree, so a command never keeps a detached control alive through its
		// CanExecuteChanged event.
		if (this.Command != null)
		{
			shouldUpdateEnabledProperties = true;
			this.Command.CanExecuteChanged += this.CommandChanged;
		}

		if (this.PopupOpeningCommand != null)
		{
			shouldUpdateEnabledProperties = true;
			this.PopupOpeningCommand.CanExecuteChanged += this.CommandChanged;
		}

		if (shouldUpdateEnabledProperties)
			UpdateEnabledProperties();
	}

	/// <summary>
	/// Called when the button is clicked.
	/// </summary>
	protected virtual void OnClick()
	{
		if (!IsOpen)
			Open();
	}

	/// <summary>
	/// Called before the <see cref="MenuBase.ClosedEvent"/> event occurs.
	/// </summary>
	protected virtual void OnClosed(RoutedEventArgs e)
	{
		this.RaiseEvent(e);
		// The keyboard flag is reset after the event is raised, so Closed handlers can still read
		// how the popup was opened.
		this.WasPopupOpenedWithKeyboard = false;
	}

	#region OnKeyDown
	/// <summary>
	/// Called when an unhandled key down event bubbles up through the element.
	/// </summary>
	protected override void OnKeyDown(KeyEventArgs e)
	{
		switch (e.Key)
		{
			case Key.Enter:
				if (!this.IsOpen)
				{
					this.OnClick();
					e.Handled = true;
				}
				break;

			case Key.Escape:
				if (this.IsOpen)
				{
					// If the popup was opened by pointer and focus sits outside the main scope,
					// focus goes back to the main scope; otherwise it returns to this button so
					// keyboard navigation continues from here.
					if (!BarsFocusManager.IsInMainFocusScope(this) && !this.WasPopupOpenedWithKeyboard)
						BarsFocusManager.RestoreFocusToMainFocusScope();
					else
						this.Focus(NavigationMethod.Tab);

					this.Close();
					e.Handled = true;
				}
				break;

			case Key.Space:
				if (!this.IsOpen)
				{
					// Space only marks the button as pressed; the click fires on key up, matching
					// standard button behaviour.
					this.IsPressed = true;
					e.Handled = true;
				}
				break;

			case Key.Up:
			case Key.Down:
				// Alt+Up or Alt+Down toggles the popup. The keyboard flag is set only when
				// opening, so the first entry gets focus.
				if (e.KeyModifiers.HasFlag(KeyModifiers.Alt))
				{
					if (!this.IsOpen)
						this.WasPopupOpenedWithKeyboard = true;
					this.TogglePopup();
					e.Handled = true;
				}
				else if (!e.Handled &&
					(this.IsOpen && ((this.ItemsPanelRoot?.IsFocused) == true)))
				{
					SetFocusToFirstPopupItemContainer();
					e.Handled = true;
				}
				break;
		}

		base.OnKeyDown(e);
	}
	#endregion

	#region OnKeyUp
	/// <summary>
	/// Called when an unhandled key up event bubbles up through the element.
	/// </summary>
	protected override void OnKeyUp(KeyEventArgs e)
	{
		if (e.Key == Key.Space)
		{
			if (!this.IsOpen)
			{
				this.OnClick();
				this.IsPressed = false;
				e.Handled = true;
			}
		}

		base.OnKeyUp(e);
	}
	#endregion

	#region OnLostFocus
	/// <summary>
	/// Called when any other element gets focus in the same focus scope.
	/// </summary>
	protected override void OnLostFocus(FocusChangedEventArgs e)
	{
		base.OnLostFocus(e);
		this.IsPressed = false;
	}
	#endregion

	#region OnGettingFocus
	/// <summary>
	/// Occurs when focus is attempted to be moved to this control.
	/// </summary>
	protected override void OnGettingFocus(FocusChangingEventArgs e)
	{
		// Pointer-driven focus attempts may be refused by BarsFocusManager, except the ones this
		// control makes itself through FocusFromPointer.
		if (!this._isFocusingWithPointer && BarsFocusManager.CanBlockFocusWithPointer(this, e))
			e.TryCancel();
	}
	#endregion

	#region OnDetachedFromVisualTree
	/// <summary>
	/// Called when this control is detached from the visual tree.
	/// </summary>
	protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
	{
		base.OnDetachedFromVisualTree(e);

		// A popup must not stay open for a control that is no longer displayed; Close also raises
		// Closed and runs PopupClosedCommand.
		this.Close();
	}
	#endregion

	#region OnDetachedFromLogicalTree
	/// <summary>
	/// Invoked when the control is removed from a rooted logical tree.
	/// </summary>
	protected override void OnDetachedFromLogicalTree(LogicalTreeAttachmentEventArgs e)
	{
		base.OnDetachedFromLogicalTree(e);

		if (this.Command != null)
			this.Command.CanExecuteChanged -= this.CommandChanged;
		if (this.PopupOpeningCommand != null)
			this.PopupOpeningCommand.CanExecuteChanged -= this.CommandChanged;
	}
	#endregion

	#region OnOpening
	/// <summary>
	/// Called before the popup is opened, raising the <see cref="OpeningEvent"/> event.
	/// </summary>
	protected virtual void OnOpening(CancelRoutedEventArgs e)
	{
		this.RaiseEvent(e);
	}
	#endregion

	#region OnOpened
	/// <summary>
	/// Called before the <see cref="MenuBase.OpenedEvent"/> event occurs.
	/// </summary>
	protected virtual void OnOpened(RoutedEventArgs e)
	{
		this.RaiseEvent(e);
	}
	#endregion

	#region OnPointerCaptureLost
	/// <summary>
	/// Called when this control is no longer the mouse capture.
	/// </summary>
	protected override void OnPointerCaptureLost(PointerCaptureLostEventArgs e)
	{
		base.OnPointerCaptureLost(e);
		this.IsPressed = false;
	}
	#endregion

	#region OnPointerPressed(PointerPressedEventArgs)
	/// <summary>
	/// Called when an unhandled pointer pressed event bubbles up through the element.
	/// </summary>
	protected override void OnPointerPressed(PointerPressedEventArgs e)
	{
		base.OnPointerPressed(e);

		var currentPoint = e.GetCurrentPoint(this);
		if (currentPoint.Properties.IsLeftButtonPressed &&
			e.IsPointerOver(this))
		{
			if (currentPoint.Pointer.Type == PointerType.Mouse)
			{
				// The mouse takes focus on press, while touch and pen take it on release below, so
				// a touch scroll that never releases over the control does not steal focus.
				this.FocusFromPointer();
			}

			// Presses on the toggle part are left to the toggle's own handlers, so the pressed
			// look applies only to the main area.
			if (!this.IsPointerOverPopupToggle)
			{
				this.IsPressed = true;
				e.Handled = true;
			}
		}
	}
	#endregion

	#region OnPointerReleased(PointerReleasedEventArgs)
	/// <summary>
	/// Called when an unhandled pointer released event bubbles up through the element.
	/// </summary>
	protected override void OnPointerReleased(PointerReleasedEventArgs e)
	{
		base.OnPointerReleased(e);

		// Only a release that ends a left-button press begun here counts as a click, and only when
		// the pointer is still over the control.
		if (this.IsPressed && e.InitialPressMouseButton == MouseButton.Left)
		{
			this.IsPressed = false;
			e.Handled = true;

			if (e.IsPointerOver(this))
			{
				var currentPoint = e.GetCurrentPoint(this);
				if (currentPoint.Pointer.Type != PointerType.Mouse)
				{
					this.FocusFromPointer();
				}

				this.OnClick();
			}
		}
	}
	#endregion

	#region Open
	/// <summary>
	/// Sets the IsOpen value to True, raising the <see cref="OpenedEvent"/> event.
	/// </summary>
	public override void Open()
	{
		if (!this.IsOpen && TryOpenPopup())
		{
			// IsOpen is set only after every Opening check has passed; a cancelled opening leaves
			// the state untouched and raises no Opened event.
			base.IsOpen = true;

			UpdatePseudoClasses();

			this.OpenPopup();
		}
	}
	#endregion

	/// <summary>
	/// Gets the minimum width of a parent gallery.
	/// </summary>
	public double ParentGalleryMinWidth
	{
		get => GetValue(ParentGalleryMinWidthProperty);
		protected set => SetValue(ParentGalleryMinWidthProperty, value);
	}

	/// <summary>
	/// Gets or sets the command executed when the popup is closed.
	/// </summary>
	public ICommand? PopupClosedCommand
	{
		get => GetValue(PopupClosedCommandProperty);
		set => SetValue(PopupClosedCommandProperty, value);
	}

	/// <summary>
	/// Gets or sets the template used for the popup indicator.
	/// </summary>
	public IDataTemplate? PopupIndicatorTemplate
	{
		get => GetValue(PopupIndicatorTemplateProperty);
		set => SetValue(PopupIndicatorTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets the command executed when the popup is opening.
	/// </summary>
	public ICommand? PopupOpeningCommand
	{
		get => GetValue(PopupOpeningCommandProperty);
		set => SetValue(PopupOpeningCommandProperty, value);
	}

	#region PrepareContainerForItemOverride
	/// <summary>
	/// Prepares the element to display the specified item.
	/// </summary>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index)
	{
		BarsHelper.ValidateContainerForMenuContext(container);
		BarsHelper.BindToCommonPropertiesFromParentElement(container, this);
		base.PrepareContainerForItemOverride(container, item, index);
	}
	#endregion

	#region SetFocusForPopupTogglePointerPressed method

	/// <summary>
	/// Sets the focus to the items panel, or otherwise to this control, after pointer input.
	/// </summary>
	protected virtual bool SetFocusForPopupTogglePointerPressed() => (ItemsPanelRoot?.Focus(NavigationMethod.Unspecified) ?? false) || this.FocusFromPointer();
	#endregion

	/// <summary>
	/// Sets the focus to first focusable item container.
	/// </summary>
	/// <remarks>
	/// For a gallery, its selected item is focused first, else its first enabled item.
	/// When no item container can be focused, the first tab stop within the popup's content is focused.
	/// </remarks>
	void SetFocusToFirstPopupItemContainer()
	{
		// Focus is moved only while the popup is actually shown; this method runs deferred and the
		// popup may already have closed.
		var popup = Popup;
		if ((popup is null) || !popup.IsOpen)
			return;

		for (var index = 0; index < Items.Count; index++)
		{
			var container = ContainerFromIndex(index);
			if (container is MenuItem menuItem)
			{
				if ((menuItem.Focusable == true)
					&& (menuItem.IsVisible)
					&& (menuItem.IsEnabled == true))
				{
					using (_logger?.BeginScope())
						menuItem.Focus(NavigationMethod.Tab);
					return;
				}
			}
			else if (container is BarMenuGallery gallery)
			{
				var galleryItems = gallery.Items;
				if ((galleryItems != null) && (galleryItems.Count > 0))
				{
					if (gallery.IsVisible && (gallery.IsEnabled == true))
					{
						// In a gallery, the selected item is preferred so focus lands on the
						// current choice; otherwise the first enabled item is used.
						if (gallery.SelectedItem is object selectedItem)
						{
							if ((gallery.ContainerFromItem(selectedItem) is BarGalleryItem selectedGalleryItem)
								&& (selectedGalleryItem.IsEnabled == true))
							{
								using (_logger?.BeginScope())
									selectedGalleryItem.Focus(NavigationMethod.Tab);
								return;
							}
						}

						for (var galleryItemIndex = 0; galleryItemIndex < galleryItems.Count; galleryItemIndex++)
						{
							if ((gallery.ContainerFromIndex(galleryItemIndex) is BarGalleryItem galleryItem)
								&& (galleryItem.IsEnabled == true))
							{
								using (_logger?.BeginScope())
									galleryItem.Focus(NavigationMethod.Tab);
								return;
							}
						}
					}
				}
			}
		}

		// Fallback when no menu item or gallery item can take focus: the first focusable tab stop
		// in the popup content, for example a custom panel.
		var focusableControl = popup.Child?.GetLogicalDescendants()
			.OfType<Control>()
			.FirstOrDefault(c => c.Focusable && c.IsTabStop);
		if (focusableControl != null)
		{
			// Key-tip mode is stopped before focusing the plain content so that key presses go to
			// that control instead of the key-tip system.
			KeyTipService.Current.EnsureKeyTipModeStopped();
			using (_logger?.BeginScope())
				focusableControl.Focus(NavigationMethod.Tab);
		}
	}

	/// <summary>
	/// Closes the popup and restores focus to this control.
	/// </summary>
	void CloseAndRestoreFocus()
	{
		Close();

		this.Focus(NavigationMethod.Tab);
	}

	/// <summary>
	/// Occurs when a KeyTip is invoked.
	/// </summary>
	protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e)
	{
		// Do not trigger on descendant KeyTip invokes aside from actual KeyTip target
		if (e.Source == this)
		{
			WasPopupOpenedWithKeyboard = true;
			Open();

			e.Handled = true;
			// Later key tips are scoped to the popup content, and leaving that scope closes the
			// popup and returns focus to this button.
			e.TargetScope = Popup?.Child;
			e.PopScopeAction = CloseAndRestoreFocus;
		}
	}

	/// <summary>
	/// Occurs when a KeyTip is opening.
	/// </summary>
	protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e)
	{ }

	/// <summary>
	/// Opens or closes the popup.
	/// </summary>
	public void TogglePopup()
	{
		if (this.IsOpen)
			Close();
		else
			Open();
	}

	/// <summary>
	/// Updates the <see cref="CanEffectivelyExecute"/> and <see cref="CanEffectivelyOpenPopup"/> properties.
	/// </summary>
	protected virtual void UpdateEnabledProperties()
	{
		// This base class always reports the command as not executable, so enablement depends on
		// CanEffectivelyOpenPopup; derived split buttons can override this.
		this.CanEffectivelyExecute = false;

		// PopupOpeningCommand takes precedence over Command when deciding whether the popup can
		// open; with neither set it can always open.
		var command = this.PopupOpeningCommand
			?? this.Command;
		if (command != null)
			this.CanEffectivelyOpenPopup = CommandHelper.CanExecute(command, CommandParameter);
		else
			this.CanEffectivelyOpenPopup = true;
	}

	/// <summary>
	/// Updates properties that control the popup's placement.
	/// </summary>
	protected virtual void UpdatePopupPlacement()
	{
		if (Popup?.Child is Control popupRootContainer)
			if (popupRootContainer.FindDescendantOfType<ResizablePopupContentHost>() is ResizablePopupContentHost resizablePopupContentHost)
			{
				// The border thickness is subtracted so the outer popup size matches the limits.
				// Example: a MinPopupWidth of 100 with 1 px left and right borders gives a content
				// minimum of 98, clamped at 0.
				var popupBorderThickness = resizablePopupContentHost
					.FindAncestorOfType<Border>()
				?.BorderThickness ?? new Thickness();
				resizablePopupContentHost.RequestedMinWidth = (MinPopupWidth - popupBorderThickness.Left - popupBorderThickness.Right).ClampToNonnegative();
				resizablePopupContentHost.MaxHeight = (MaxPopupHeight - popupBorderThickness.Top - popupBorderThickness.Bottom).ClampToNonnegative();

				// With a resizable host, the limits sit on the host, so the root container's
				// limits are reset to avoid applying them twice.
				popupRootContainer.MinWidth = 0;
				popupRootContainer.MaxHeight = double.PositiveInfinity;
			}
			else
			{
				popupRootContainer.MinWidth = this.MinPopupWidth;
				popupRootContainer.MaxHeight = this.MaxPopupHeight;
			}
	}

	/// <summary>
	/// Gets a value indicating whether the popup was opened with the keyboard.
	/// </summary>
	internal bool WasPopupOpenedWithKeyboard
	{
		get => this._wasPopupOpenedWithKeyboard;
		set => this._wasPopupOpenedWithKeyboard = value;
	}

	/// <summary>
	/// The <see cref="Popup"/> child control.
	/// </summary>
	internal Popup? Popup
	{
		get => this._popup;
		private set => this._popup = value;
	}

	/// <summary>
	/// The pop-up toggle <see cref="IInputElement"/>.
	/// </summary>
	internal IInputElement? PopupToggle
	{
		get => this._popupToggle;
		private set
		{
			// The old toggle's handlers and pointer-over binding are removed before the new toggle
			// is attached, so reapplying the template never leaves duplicate handlers or a stale
			// binding.
			if (_popupToggle != value)
			{
				// Remove existing popup toggle handlers
				_isPointerOverPopupToggleBinding?.Dispose();
				_isPointerOverPopupToggleBinding = null;
				if (_popupToggle != null)
				{
					_popupToggle.PointerPressed -= PopupToggle_PointerPressed;
					_popupToggle.PointerReleased -= PopupToggle_PointerReleased;
				}

				_popupToggle = value;

				// Attach new popup toggle handlers
				if (_popupToggle != null)
				{
					_popupToggle.PointerPressed += PopupToggle_PointerPressed;
					_popupToggle.PointerReleased += PopupToggle_PointerReleased;
					_isPointerOverPopupToggleBinding = this.BindToProperty(BarPopupButtonBase.IsPointerOverPopupToggleProperty, _popupToggle, InputElement.IsPointerOverProperty, BindingMode.OneWay);
				}
			}
		}
	}
}
