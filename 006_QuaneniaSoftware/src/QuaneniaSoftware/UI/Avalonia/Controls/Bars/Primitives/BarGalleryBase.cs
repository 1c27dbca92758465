namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia.Input;
using QuaneniaSoftware.Logging;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Input;
using global::Avalonia.Interactivity;
using global::Avalonia.LogicalTree;
using global::Avalonia.Threading;
using System;
using System.Linq;
using System.Windows.Input;

/// <summary>
/// Represents a gallery.
/// </summary>
public abstract class BarGalleryBase : SelectingItemsControl, ICommandSource, ISupportsCoerceLabel {

	/// <summary>
	/// Identifies the <see cref="HighlightedItemChanged"/> event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> HighlightedItemChangedEvent = RoutedEvent.Register<BarGalleryBase, RoutedEventArgs>(nameof(HighlightedItemChanged), RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the <see cref="BetweenPreviewDelayProperty"/> styled property.
	/// </summary>
	public static readonly StyledProperty<int> BetweenPreviewDelayProperty = AvaloniaProperty.Register<BarGalleryBase, int>(nameof(BetweenPreviewDelay), 0);

	/// <summary>
	/// Identifies the <see cref="CanCloneToRibbonQuickAccessToolBarProperty"/> styled property.
	/// </summary>
	public static readonly StyledProperty<bool> CanCloneToRibbonQuickAccessToolBarProperty = BarControlService.CanCloneToRibbonQuickAccessToolBarProperty.AddOwner<BarGalleryBase>(
		new StyledPropertyMetadata<bool>(defaultValue: true));

	/// <summary>
	/// Identifies the <see cref="CommandProperty"/> styled property.
	/// </summary>
	public static readonly StyledProperty<ICommand?> CommandProperty = AvaloniaProperty.Register<BarGalleryBase, ICommand?>(
		nameof(Command),
		null,
		enableDataValidation: true);

	/// <summary>
	/// Identifies the <see cref="CommandParameterProperty"/> styled property.
	/// </summary>
	public static readonly StyledProperty<object?> CommandParameterProperty = AvaloniaProperty.Register<BarGalleryBase, object?>(nameof(CommandParameter));

	/// <summary>
	/// Identifies the <see cref="HighlightedItemProperty"/> styled property.
	/// </summary>
	public static readonly StyledProperty<object?> HighlightedItemProperty = AvaloniaProperty.Register<BarGalleryBase, object?>(nameof(HighlightedItem));

	/// <summary>
	/// Identifies the <see cref="InitialPreviewDelayProperty"/> styled property.
	/// </summary>
	public static readonly StyledProperty<int> InitialPreviewDelayProperty = AvaloniaProperty.Register<BarGalleryBase, int>(nameof(InitialPreviewDelay), 300);

	/// <summary>
	/// Identifies the <see cref="IsSelectionSupportedProperty"/> styled property.
	/// </summary>
	public static readonly StyledProperty<bool> IsSelectionSupportedProperty = AvaloniaProperty.Register<BarGalleryBase, bool>(nameof(IsSelectionSupported), true);

	/// <summary>
	/// Identifies the <see cref="ItemContainerTemplateSelectorProperty"/> styled property.
	/// </summary>
	public static readonly StyledProperty<IItemContainerTemplateSelector?> ItemContainerTemplateSelectorProperty = BarControlService.ItemContainerTemplateSelectorProperty.AddOwner<BarGalleryBase>();

	/// <summary>
	/// Identifies the <see cref="ItemSpacingProperty"/> styled property.
	/// </summary>
	public static readonly StyledProperty<double> ItemSpacingProperty = AvaloniaProperty.Register<BarGalleryBase, double>(nameof(ItemSpacing), 0);

	/// <summary>
	/// Identifies the <see cref="KeyProperty"/> styled property.
	/// </summary>
	public static readonly StyledProperty<string?> KeyProperty = BarControlService.KeyProperty.AddOwner<BarGalleryBase>();

	/// <summary>
	/// Identifies the <see cref="LabelProperty"/> styled property.
	/// </summary>
	public static readonly StyledProperty<string?> LabelProperty = BarControlService.LabelProperty.AddOwner<BarGalleryBase>();

	/// <summary>
	/// Identifies the <see cref="LargeIconProperty"/> styled property.
	/// </summary>
	public static readonly StyledProperty<object?> LargeIconProperty = BarControlService.LargeIconProperty.AddOwner<BarGalleryBase>();

	/// <summary>
	/// Identifies the <see cref="MediumIconProperty"/> styled property.
	/// </summary>
	public static readonly StyledProperty<object?> MediumIconProperty = BarControlService.MediumIconProperty.AddOwner<BarGalleryBase>();

	/// <summary>
	/// Identifies the <see cref="MinItemHeightProperty"/> styled property.
	/// </summary>
	public static readonly StyledProperty<double> MinItemHeightProperty = AvaloniaProperty.Register<BarGalleryBase, double>(nameof(MinItemHeight), 16);

	/// <summary>
	/// Identifies the <see cref="MinItemWidthProperty"/> styled property.
	/// </summary>
	public static readonly StyledProperty<double> MinItemWidthProperty = AvaloniaProperty.Register<BarGalleryBase, double>(nameof(MinItemWidth), 16);

	/// <summary>
	/// Identifies the <see cref="PreviewedItemProperty"/> styled property.
	/// </summary>
	public static readonly StyledProperty<object?> PreviewedItemProperty = AvaloniaProperty.Register<BarGalleryBase, object?>(nameof(PreviewedItem));

	/// <summary>
	/// Identifies the <see cref="SmallIconProperty"/> styled property.
	/// </summary>
	public static readonly StyledProperty<object?> SmallIconProperty = BarControlService.SmallIconProperty.AddOwner<BarGalleryBase>();

	/// <summary>
	/// Identifies the <see cref="StaysOpenOnClickProperty"/> styled property.
	/// </summary>
	public static readonly StyledProperty<bool> StaysOpenOnClickProperty = AvaloniaProperty.Register<BarGalleryBase, bool>(nameof(StaysOpenOnClick), false);

	/// <summary>
	/// Identifies the <see cref="TitleProperty"/> styled property.
	/// </summary>
	public static readonly StyledProperty<string?> TitleProperty = BarControlService.TitleProperty.AddOwner<BarGalleryBase>();

	/// <summary>
	/// Identifies the <see cref="UseAccentedItemBorderProperty"/> styled property.
	/// </summary>
	public static readonly StyledProperty<bool> UseAccentedItemBorderProperty = AvaloniaProperty.Register<BarGalleryItem, bool>(nameof(UseAccentedItemBorder), false);

	/// <summary>
	/// Occurs when the <see cref="HighlightedItem"/> property value changes.
	/// </summary>
	public event EventHandler<RoutedEventArgs> HighlightedItemChanged {
		add => AddHandler(HighlightedItemChangedEvent, value);
		remove => RemoveHandler(HighlightedItemChangedEvent, value);
	}

	/// <summary>
	/// Indicates whether a change of the highlighted item is being processed, which prevents reentrancy.
	/// </summary>
	private bool isDeserializingFromXaml;

	/// <summary>
	/// The delay-type that is processing, if any.
	/// </summary>
	private DelayType delayType;

	/// <summary>
	/// The new item to transition to.
	/// </summary>
	private object? newDelayItem;

	/// <summary>
	/// A dispatcher timer for temporary use.
	/// </summary>
	private DispatcherTimer? delayTimer;

	/// <summary>
	/// The logger instance.
	/// </summary>
	private static readonly Logger logger = LoggerFactory.DefaultInstance.CreateLogger<BarGalleryBase>();

	/// <summary>
	/// A value indicating whether the control can be enabled.
	/// </summary>
	private bool canBeEnabled = true;

	/// <summary>
	/// Initializes the <see cref="BarGalleryBase"/> class.
	/// </summary>
	static BarGalleryBase() {
		// The coercion callback is registered here so that every IsEnabled value passes through
		// CoerceIsEnabled.
		IsEnabledProperty.OverrideMetadata<BarGalleryBase>(new StyledPropertyMetadata<bool>(true, coerce: CoerceIsEnabled));

		CommandProperty.Changed.AddClassHandler<BarGalleryBase>((x, e) => x.OnCommandChanged(e));
		HighlightedItemProperty.Changed.AddClassHandler<BarGalleryBase>((x, e) => x.OnHighlightedItemChanged(e));
		IsKeyboardFocusWithinProperty.Changed.AddClassHandler<BarGalleryBase>((x, e) => x.OnIsKeyboardFocusWithinChanged(e));
		IsSelectionSupportedProperty.Changed.AddClassHandler<BarGalleryBase>((x, e) => x.OnIsSelectionSupportedChanged(e));
		ItemContainerTemplateSelectorProperty.Changed.AddClassHandler<BarGalleryBase>((x, e) => x.RefreshContainers());
		ItemSpacingProperty.Changed.AddClassHandler<BarGalleryBase>((x, e) => x.OnItemSpacingPropertyValueChanged(e));
		MinItemHeightProperty.Changed.AddClassHandler<BarGalleryBase>((x, e) => x.OnMinItemHeightPropertyValueChanged(e));
		MinItemWidthProperty.Changed.AddClassHandler<BarGalleryBase>((x, e) => x.OnMinItemWidthPropertyValueChanged(e));
		PreviewedItemProperty.Changed.AddClassHandler<BarGalleryBase>((x, e) => x.OnPreviewedItemChanged(e));
		UseAccentedItemBorderProperty.Changed.AddClassHandler<BarGalleryBase>((x, e) => x.OnUseAccentedItemBorderChanged(e));
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BarGalleryBase"/> class.
	/// </summary>
	protected BarGalleryBase() {
		QuaneniaSoftware.Properties.Bars.AssemblyInfo.Instance.ValidateLicense(this);

		// This runs coercion for KeyProperty once at construction, so the default value is coerced
		// even if Key is never set.
		CoerceValue(KeyProperty);

		SelectionChanged += this.OnSelectionChanged;
	}

	/// <summary>
	/// Called when the ability of the <see cref="ICommandSource.Command"/> to execute changes.
	/// </summary>
	void ICommandSource.CanExecuteChanged(object? sender, EventArgs e) => this.OnCommandCanExecuteChanged(sender, e);

	/// <summary>
	/// Gets the command parameter for a button command.
	/// </summary>
	object? ICommandSource.CommandParameter => this.SelectedItem;

	/// <summary>
	/// Gets a value indicating whether the control can be enabled.
	/// </summary>
	/// <returns><c>true</c> if <see cref="InputElement.IsEnabled"/> is allowed to be <c>true</c>; otherwise, <c>false</c>.</returns>
	private bool GetCanBeEnabled() => canBeEnabled;

	/// <summary>
	/// Sets a value indicating whether the control can be enabled.
	/// </summary>
	/// <param name="value">Whether the control can be enabled.</param>
	private void SetCanBeEnabled(bool value) {
		if (canBeEnabled != value) {
			canBeEnabled = value;
			// CoerceValue re-runs CoerceIsEnabled, so IsEnabled follows the new state without
			// anyone setting it.
			CoerceValue(IsEnabledProperty);
		}
	}

	/// <summary>
	/// Coerces the control's enabled state.
	/// </summary>
	/// <param name="o">The control instance.</param>
	/// <param name="value">The value.</param>
	/// <returns>The coerced value.</returns>
	private static bool CoerceIsEnabled(AvaloniaObject o, bool value) {
		// IsEnabled is coerced to false whenever the command cannot execute for the current
		// SelectedItem. The requested value is used only when the command allows it.
		var control = (BarGalleryBase)o;

		// Don't allow enabled if the command can't execute
		if (!control.GetCanBeEnabled())
			return false;

		// Return the actual value
		return value;
	}

	/// <summary>
	/// Highlights the specified item.
	/// </summary>
	internal void HighlightItem(object? item) {
		// Setting the property runs OnHighlightedItemChanged, which updates container highlights
		// and the preview delay. The item is then scrolled into view only if it has a realized
		// BarGalleryItem container.
		this.HighlightedItem = item;
		if (item is not null) {
			if (this.ContainerFromItem(item) is BarGalleryItem container)
				container.BringIntoView();
		}
		else {
			// Stop any transitions
			this.StopTransitioning();
		}
	}

	/// <summary>
	/// Highlights the next sibling item based on the specified key.
	/// </summary>
	internal object? HighlightNextItem(NavigationDirection direction, bool canFocusExternal) {
		// An empty Items collection always yields null, with no highlight change and no attempt to
		// move focus elsewhere.
		if (this.Items.Count > 0) {
			var item = this.HighlightedItem ?? this.SelectedItem;
			var container = item is not null ? this.ContainerFromItem(item) as BarGalleryItem : null;

			// Use TraversalRequest to find next focusable element
			if (container is not null) {
				// The candidate is accepted only if its container belongs to this gallery.
				// Otherwise navigation falls through to the index-based search below.
				if (KeyboardNavigationHelper.GetNext(container, direction, this) is Control c && ItemsControlFromItemContainer(c) == this) {
					// Items that are their own containers have no separate data item, so the
					// control itself is used as the item.
					var result = ItemFromContainer(c) ?? c;
					if (result is not null && this.Items.Contains(result)) {
						this.HighlightItem(result);
						return result;
					}
				}
			}

			// Determine whether to go forward or backward
			var isMovingForward = direction is not (NavigationDirection.Left or NavigationDirection.Up or NavigationDirection.Previous or NavigationDirection.First);

			// Get the current index
			var index = this.Items.IndexOf(item);
			// If neither the highlight nor the selection is found in Items, SelectedIndex is used.
			// When that is also -1, forward search starts from the first item and backward search
			// finds nothing before the external-focus step.
			if (index == -1)
				index = this.SelectedIndex;

			// Find the next item in the specified direction
			object? nextItem = null;
			if (isMovingForward) {

				// First, try the rest of the items in the list
				if (index < this.Items.Count - 1)
					nextItem = this.Items.Skip(index + 1).FirstOrDefault(i => !(i is QuaneniaSoftware.UI.Avalonia.Data.CollectionViewGroup));

				// Can we focus the next element in the focus tree?
				if (canFocusExternal) {
					var topLevel = TopLevel.GetTopLevel(this);
					if (topLevel is not null) {
						var nextFocus = KeyboardNavigationHelper.GetNext(this, direction, topLevel);
						if (nextFocus is not null) {
							// When focus moves successfully to an element outside the gallery,
							// null is returned and nothing is highlighted, even if a later item in
							// the list was found.
							if (nextFocus.Focus(NavigationMethod.Unspecified, KeyModifiers.None))
								return null;
						}
					}
				}

				// Otherwise, fall back to cycling back from the beginning (if needed)
				if (nextItem is null && index > 0)
					nextItem = this.Items.Take(index).FirstOrDefault(i => !(i is QuaneniaSoftware.UI.Avalonia.Data.CollectionViewGroup));
			}
			else {

				// First, try the remainder of the items we've navigated so far
				if (index > 0)
					nextItem = this.Items.Take(index).LastOrDefault(i => !(i is QuaneniaSoftware.UI.Avalonia.Data.CollectionViewGroup));

				// Can we focus the next element in the focus tree?
				if (canFocusExternal) {
					var topLevel = TopLevel.GetTopLevel(this);
					if (topLevel is not null) {
						var nextFocus = KeyboardNavigationHelper.GetNext(this, direction, topLevel);
						if (nextFocus is not null) {
							if (nextFocus.Focus(NavigationMethod.Unspecified, KeyModifiers.None))
								return null;
						}
					}
				}

				// Otherwise, fall back to cycling forward from the end (if needed)
				if (nextItem is null && index < this.Items.Count - 1)
					nextItem = this.Items.Skip(index + 1).LastOrDefault(i => !(i is QuaneniaSoftware.UI.Avalonia.Data.CollectionViewGroup));
			}

			// Highlight and return the index of the next item, if found
			if (nextItem is not null) {
				this.HighlightItem(nextItem);
				return nextItem;
			}
		}

		return null;
	}

	/// <summary>
	/// Notifies the gallery that an item within it was clicked.
	/// </summary>
	/// <param name="container">The container for the item that was clicked.</param>
	internal void NotifyItemClick(BarGalleryItem container) {
		var item = this.ItemFromContainer(container);
		this.SelectItemAndExecuteCommand(item);
	}

	/// <summary>
	/// Called when a property defined by the <see cref="ICommand"/> property has changed.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
	private void OnCommandCanExecuteChanged(object? sender, EventArgs e) => this.UpdateCanUserClick();

	/// <summary>
	/// Handles the change of the <see cref="CommandProperty"/> value.
	/// </summary>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing the event data.</param>
	private void OnCommandChanged(AvaloniaPropertyChangedEventArgs e) {
		// CanExecuteChanged is hooked only while attached, matching the hook and unhook in the
		// attach and detach overrides. A command set while detached is hooked later on attach.
		if (((ILogical)this).IsAttachedToLogicalTree) {
			var (oldValue, newValue) = e.GetOldAndNewValue<ICommand?>();
			if (oldValue is not null) oldValue.CanExecuteChanged -= this.OnCommandCanExecuteChanged;
			if (newValue is not null) newValue.CanExecuteChanged += this.OnCommandCanExecuteChanged;
		}

		// This runs even when detached, so the enabled state reflects the new command immediately.
		this.UpdateCanUserClick();
		ScreenTipService.RequestCoerceToolTipPropertyValue(this);
		BarControlService.RequestCoerceLabelPropertyValue(this);
		if (this is ISupportsCoerceKeyTipText)
			KeyTipService.RequestCoerceKeyTipTextPropertyValue(this);
	}

	/// <summary>
	/// Handles the change of the <see cref="HighlightedItemProperty"/> value.
	/// </summary>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing the event data.</param>
	private void OnHighlightedItemChanged(AvaloniaPropertyChangedEventArgs e) {
		if (!this.isDeserializingFromXaml) {
			var oldItem = e.OldValue;
			var newItem = e.NewValue;

			try {
				// While this flag is set, any further HighlightedItem change made inside this
				// block is not processed. It is cleared in the finally block so that an exception
				// cannot leave later highlight changes ignored.
				this.isDeserializingFromXaml = true;

				var oldContainer = oldItem is not null ? this.ContainerFromItem(oldItem) as BarGalleryItem : null;
				var newContainer = newItem is not null ? this.ContainerFromItem(newItem) as BarGalleryItem : null;
				if (oldContainer is not null)
					oldContainer.HasHighlight = false;
				if (newContainer is not null)
					newContainer.HasHighlight = true;

				this.EnsurePreviewTransition(newItem);
			}
			finally {
				this.isDeserializingFromXaml = false;
			}

			// The routed event is raised only after the guard is cleared. A handler that changes
			// HighlightedItem is therefore processed normally rather than dropped.
			this.OnHighlightedItemChanged();
		}
	}

	/// <summary>
	/// Handles the change of the <see cref="IsSelectionSupportedProperty"/> value.
	/// </summary>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing the event data.</param>
	private void OnIsSelectionSupportedChanged(AvaloniaPropertyChangedEventArgs e) {
		// Turning selection support off clears any existing selection at once.
		if (false.Equals(e.NewValue)) {
			// Deselect the items in the list
			this.SelectedItem = null;
		}
	}

	/// <summary>
	/// Handles the change of the <see cref="PreviewedItemProperty"/> value.
	/// </summary>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing the event data.</param>
	private void OnPreviewedItemChanged(AvaloniaPropertyChangedEventArgs e) {
		// The old preview is cancelled before the new one starts, so the command never sees two
		// previews active at once.
		var oldItem = e.OldValue;
		var newItem = e.NewValue;

		// Cancel the preview of the old item
		if (oldItem is not null)
			CommandHelper.Invoke(this.Command, oldItem, CommandOperation.CancelPreview);

		// Preview the new item
		if (newItem is not null)
			CommandHelper.Invoke(this.Command, newItem, CommandOperation.Preview);
	}

	/// <summary>
	/// Called when the delay timer ticks.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
	private void OnDelayTimerTick(object? sender, EventArgs e) {
		if (this.delayType is DelayType.Initial or DelayType.Between) {
			// newDelayItem is read before StopTransitioning, because that call always clears it.
			// If no pending item was recorded, the current highlight is used instead.
			var item = this.newDelayItem ?? this.HighlightedItem;
			// The state becomes Previewing only when there is an item to preview. The next
			// highlight change then uses BetweenPreviewDelay; with no item, it returns to None and
			// the next change starts again from InitialPreviewDelay.
			this.StopTransitioning(item is not null ? DelayType.Previewing : DelayType.None);
			this.PreviewedItem = item;
			return;
		}

		// A tick in the Previewing or None state only stops the timer. Passing null keeps the
		// current delay type, so an active preview stays active.
		this.StopTransitioning(null);
	}

	/// <summary>
	/// Called when a selection occurs within the gallery.
	/// </summary>
	private void OnSelectionChanged(object? sender, SelectionChangedEventArgs e) {
		// SelectionChanged bubbles, so selection changes raised by nested selecting controls are
		// ignored here.
		if (e.Source != this)
			return;

		// Prevent selection if not supported (at the moment this only fires if selection occurs from mouse/keyboard)
		if (!this.IsSelectionSupported && this.SelectedItem is not null)
			this.SelectedItem = null;

		// Update whether the user can click
		this.UpdateCanUserClick();
	}

	/// <summary>
	/// Handles the change of the <see cref="UseAccentedItemBorderProperty"/> value.
	/// </summary>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing the event data.</param>
	private void OnUseAccentedItemBorderChanged(AvaloniaPropertyChangedEventArgs e) {
		// This updates existing containers. Containers created later receive the value in
		// PrepareContainerForItemOverride.
		BarsHelper.TransferPropertyValueToItemsControlChildren<BarGalleryItem>(this, BarGalleryItem.UseAccentedBorderProperty, b => this.UseAccentedItemBorder);
	}

	/// <summary>
	/// Ensures the preview transition being observed is valid for the specified item.
	/// </summary>
	/// <param name="item">The target item.</param>
	private void EnsurePreviewTransition(object? item) {
		// Ensure new delay transition
		if (item is not null) {
			this.newDelayItem = item;
			// When an Initial or Between delay is already running, only newDelayItem is replaced
			// and the timer keeps its schedule. After rapid highlight changes, the tick previews
			// whichever item was highlighted last.
			switch (this.delayType) {
				case DelayType.None:
					// Not currently in a transition, so initiate transition
					this.TransitionPreview(DelayType.Initial);
					break;
				case DelayType.Previewing:
					// Already previewing, so use the delay between transitions
					this.TransitionPreview(DelayType.Between);
					break;
			}
		}
	}

	/// <summary>
	/// Restarts the initial preview delay if the initial transition is pending.
	/// </summary>
	private void RestartInitialPreviewDelay() {
		// Only a pending Initial delay is restarted. The first preview appears once the pointer
		// has rested for InitialPreviewDelay, and pointer movement never delays later Between
		// transitions.
		if (this.delayType == DelayType.Initial)
			this.TransitionPreview(DelayType.Initial);
	}

	/// <summary>
	/// Selects the specified item and executes the command.
	/// </summary>
	/// <param name="item">The item to select.</param>
	/// <returns><c>true</c> if the command was executed; otherwise, <c>false</c>.</returns>
	internal bool SelectItemAndExecuteCommand(object? item) {
		// The selection is set before the command runs, so the command sees the new SelectedItem.
		// The item itself is passed as the parameter.
		this.SelectedItem = item;
		return CommandHelper.Invoke(this.Command, item, CommandOperation.Execute);
	}

	/// <summary>
	/// Transitions the preview highlight.
	/// </summary>
	private void TransitionPreview(DelayType delayType) {
		// Did we already have a timer?
		if (this.delayTimer is null) {
			// Create a new timer
			this.delayTimer = new DispatcherTimer();
			// The timer is created lazily once, and its Tick handler is attached only at creation,
			// so ticks are never handled twice.
			this.delayTimer.Tick += this.OnDelayTimerTick;
		}
		else if (this.delayTimer.IsEnabled) {
			// Stop timing
			this.delayTimer.Stop();
		}

		// Set new delay type
		this.delayType = delayType;

		// Start timer using the proper delay
		var delayInterval = delayType == DelayType.Initial ? this.InitialPreviewDelay : this.BetweenPreviewDelay;
		// A delay of 0 or less is clamped to 1 ms. With the default BetweenPreviewDelay of 0,
		// moving from one previewed item to another therefore takes about 1 ms, while the first
		// preview waits the default 300 ms.
		this.delayTimer.Interval = TimeSpan.FromMilliseconds(Math.Max(1, delayInterval));
		this.delayTimer.Start();
	}

	/// <summary>
	/// Stops any current or pending preview transitions.
	/// </summary>
	private void StopTransitioning() {
		// This resets the state to None and stops the timer, so the next highlight starts a fresh
		// Initial delay.
		this.StopTransitioning(DelayType.None);
		// Clearing PreviewedItem runs OnPreviewedItemChanged, which sends CancelPreview for the
		// item that was being previewed.
		this.PreviewedItem = null;
	}

	/// <summary>
	/// Stops any current or pending preview transitions.
	/// </summary>
	private void StopTransitioning(DelayType? delayType) {
		// The pending item is always cleared, whichever delay type is requested.
		this.newDelayItem = null;

		// Leave the delay type unchanged when no value is specified
		if (delayType.HasValue)
			this.delayType = delayType.Value;

		// Stop any timer
		if (this.delayTimer?.IsEnabled ?? false)
			this.delayTimer.Stop();
	}

	/// <summary>
	/// Updates the ability for the user to click, which depends on the command being enabled value.
	/// </summary>
	private void UpdateCanUserClick() => this.SetCanBeEnabled(CommandHelper.CanExecute(this.Command, this.SelectedItem));

	/// <summary>
	/// Occurs when a mouse-over event occurs over an item and helps determine if we should highlight an item
	/// even though the dropdown itself might be inactive.
	/// </summary>
	internal void UpdateHighlightedItem(BarGalleryItem container, bool isHighlighted) {
		var item = this.ItemFromContainer(container);
		if (isHighlighted) {
			// Re-setting an unchanged highlight is skipped, so the delay state is not disturbed.
			if (this.HighlightedItem != item)
				this.HighlightedItem = item;
		}
		else {
			// The highlight is cleared only if it still points at this container's item. When the
			// pointer leaves an old item after entering a new one, the new highlight is kept.
			if (this.HighlightedItem == item)
				this.HighlightedItem = null;
		}
	}

	/// <summary>
	/// Gets or sets the preview delay between transitions.
	/// </summary>
	/// <value>The preview delay between transitions, in milliseconds; the default is 0.</value>
	public int BetweenPreviewDelay {
		get => this.GetValue(BetweenPreviewDelayProperty);
		set => this.SetValue(BetweenPreviewDelayProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the control can be cloned to the ribbon quick access toolbar.
	/// </summary>
	/// <value><c>true</c> if the control can be cloned; otherwise, <c>false</c>.</value>
	public bool CanCloneToRibbonQuickAccessToolBar {
		get => this.GetValue(CanCloneToRibbonQuickAccessToolBarProperty);
		set => this.SetValue(CanCloneToRibbonQuickAccessToolBarProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether the control can stop previewing when the mouse leaves the control.
	/// </summary>
	/// <value>
	/// <c>true</c> if the control can stop previewing when the mouse leaves the control; otherwise, <c>false</c>.
	/// </value>
	protected virtual bool CanStopPreviewingOnMouseLeave => true;

	/// <summary>
	/// Undoes the effects of preparing the specified element to display an item.
	/// </summary>
	/// <param name="container">Element that is used to display the given item.</param>
	protected override void ClearContainerForItemOverride(Control container) {
		// Clear any bindings to common parent element properties
		BarsHelper.ClearCommonParentElementPropertyBindings(container);

		// A container being cleared for reuse must not keep the highlight of the item it showed.
		if (container is BarGalleryItem item)
			this.UpdateHighlightedItem(item, false);

		base.ClearContainerForItemOverride(container);
	}

	/// <summary>
	/// Gets the data command (<see cref="ICommand"/>) to invoke when the button is pressed.
	/// </summary>
	/// <value>The <see cref="ICommand"/> instance to invoke; the default is <c>null</c>.</value>
	public ICommand? Command {
		get => this.GetValue(CommandProperty);
		set => this.SetValue(CommandProperty, value);
	}

	/// <summary>
	/// Gets or sets the command parameter.
	/// </summary>
	/// <value>The command parameter; the default is <c>null</c>.</value>
	public object? CommandParameter {
		get => this.GetValue(CommandParameterProperty);
		set => this.SetValue(CommandParameterProperty, value);
	}

	/// <summary>
	/// Creates and returns a container for items.
	/// </summary>
	/// <param name="item">The item to generate the container for.</param>
	/// <param name="index">The index of the item.</param>
	/// <param name="recycleKey">The recycle key.</param>
	/// <returns>The generated container.</returns>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
		// A selector may return no container, in which case the default BarGalleryItem is used.
		var template = BarControlService.GetItemContainerTemplateSelector(this);
		Control? container;

		// Was there an explicit container template selector provided?
		if (template is not null)
			container = BarsHelper.CreateItemsControlContainer(template, this, item);
		else
			container = null;

		// Default container template
		if (container is null)
			container = new BarGalleryItem();

		return container;
	}

	/// <summary>
	/// Gets the highlighted item.
	/// </summary>
	/// <value>The highlighted item, or <c>null</c> if no item is highlighted.</value>
	public object? HighlightedItem {
		get => this.GetValue(HighlightedItemProperty);
		private set => this.SetValue(HighlightedItemProperty, value);
	}

	/// <summary>
	/// Gets or sets the initial preview delay between focus gaining and starting the first transition.
	/// </summary>
	/// <value>The initial preview delay between focus gaining and starting the first transition, in milliseconds; the default is 300.</value>
	public int InitialPreviewDelay {
		get => this.GetValue(InitialPreviewDelayProperty);
		set => this.SetValue(InitialPreviewDelayProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether selection is supported.
	/// </summary>
	/// <value><c>true</c> if selection is supported; otherwise, <c>false</c>.</value>
	public bool IsSelectionSupported {
		get => this.GetValue(IsSelectionSupportedProperty);
		set => this.SetValue(IsSelectionSupportedProperty, value);
	}

	/// <summary>
	/// Gets or sets the amount of spacing that exists between the items in the gallery.
	/// </summary>
	/// <value>The amount of spacing; the default is 0.</value>
	public double ItemSpacing {
		get => (double)this.GetValue(ItemSpacingProperty);
		set => this.SetValue(ItemSpacingProperty, value);
	}

	/// <summary>
	/// Gets or sets the string used to activate the element using the keyboard.
	/// </summary>
	/// <value>The string used to activate the element using the keyboard; the default is <c>null</c>.</value>
	public string? Key {
		get => this.GetValue(KeyProperty);
		set => this.SetValue(KeyProperty, value);
	}

	/// <summary>
	/// Gets or sets the label.
	/// </summary>
	/// <value>The label; the default is <c>null</c>.</value>
	public string? Label {
		get => this.GetValue(LabelProperty);
		set => this.SetValue(LabelProperty, value);
	}

	/// <summary>
	/// Gets or sets the large icon.
	/// </summary>
	/// <value>The large icon, or <c>null</c> if no large icon is specified.</value>
	public object? LargeIcon {
		get => this.GetValue(LargeIconProperty);
		set => this.SetValue(LargeIconProperty, value);
	}

	/// <summary>
	/// Gets or sets the medium icon.
	/// </summary>
	/// <value>The medium icon, or <c>null</c> if no medium icon is specified.</value>
	public object? MediumIcon {
		get => this.GetValue(MediumIconProperty);
		set => this.SetValue(MediumIconProperty, value);
	}

	/// <summary>
	/// Gets or sets the minimum height of an item.
	/// </summary>
	/// <value>The minimum height of an item.</value>
	public double MinItemHeight {
		get => this.GetValue(MinItemHeightProperty);
		set => this.SetValue(MinItemHeightProperty, value);
	}

	/// <summary>
	/// Gets or sets the minimum width of an item.
	/// </summary>
	/// <value>The minimum width of an item.</value>
	public double MinItemWidth {
		get => this.GetValue(MinItemWidthProperty);
		set => this.SetValue(MinItemWidthProperty, value);
	}

	/// <summary>
	/// Determines if the element item is its own container.
	/// </summary>
	/// <param name="item">The element to evaluate.</param>
	/// <param name="index">The index of the item.</param>
	/// <param name="recycleKey">The recycle key.</param>
	/// <returns><c>true</c> if the element item is its own container; otherwise, <c>false</c>.</returns>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) {
		// Visual items act as their own containers and get no recycle key. All other items share
		// DefaultRecycleKey.
		if (item is Visual) {
			recycleKey = null;
			return false;
		}

		recycleKey = DefaultRecycleKey;
		return true;
	}

	/// <summary>
	/// Handles when this <see cref="BarGalleryBase"/> is added to a rooted logical tree.
	/// </summary>
	/// <param name="e">The <see cref="LogicalTreeAttachmentEventArgs"/> that contains the event data.</param>
	protected override void OnAttachedToLogicalTree(LogicalTreeAttachmentEventArgs e) {
		base.OnAttachedToLogicalTree(e);

		// Hook CanExecuteChanged
		var cmd = this.Command;
		if (cmd is not null) {
			cmd.CanExecuteChanged += this.OnCommandCanExecuteChanged;
			this.UpdateCanUserClick();
		}
	}

	/// <summary>
	/// Handles when this <see cref="BarGalleryBase"/> is removed from a rooted logical tree.
	/// </summary>
	/// <param name="e">The <see cref="LogicalTreeAttachmentEventArgs"/> that contains the event data.</param>
	protected override void OnDetachedFromLogicalTree(LogicalTreeAttachmentEventArgs e) {
		base.OnDetachedFromLogicalTree(e);

		// Unhook CanExecuteChanged
		var cmd = this.Command;
		if (cmd is not null)
			cmd.CanExecuteChanged -= this.OnCommandCanExecuteChanged;
	}

	/// <summary>
	/// Called when the control is removed from a visual tree.
	/// </summary>
	/// <param name="e">The event args.</param>
	protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {

		// Stop transitions since we're leaving
		this.StopTransitioning();
		// The timer is stopped first. Clearing the highlight then finds no item to preview, so no
		// new delay starts while the control is detached.
		this.HighlightedItem = null;

		base.OnDetachedFromVisualTree(e);
	}

	/// <summary>
	/// Called when the <see cref="HighlightedItem"/> property value changes.
	/// </summary>
	protected virtual void OnHighlightedItemChanged() {
		var routedEventArgs = new RoutedEventArgs {
			RoutedEvent = HighlightedItemChangedEvent,
			Source = this,
		};
		this.RaiseEvent(routedEventArgs);
	}

	/// <summary>
	/// Handles the change of the <see cref="InputElement.IsKeyboardFocusWithinProperty"/> value.
	/// </summary>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing the event data.</param>
	protected virtual void OnIsKeyboardFocusWithinChanged(AvaloniaPropertyChangedEventArgs e) {
		// Only the loss of keyboard focus within the control stops previews; gaining focus does
		// nothing here.
		if (false.Equals(e.NewValue))
			this.StopTransitioning();
	}

	/// <summary>
	/// Called when the <see cref="ItemSpacingProperty"/> value changes.
	/// </summary>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing the event data.</param>
	protected virtual void OnItemSpacingPropertyValueChanged(AvaloniaPropertyChangedEventArgs e) {
	}

	/// <summary>
	/// Called when the <see cref="MinItemHeightProperty"/> value changes.
	/// </summary>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing the event data.</param>
	protected virtual void OnMinItemHeightPropertyValueChanged(AvaloniaPropertyChangedEventArgs e) {
	}

	/// <summary>
	/// Called when the <see cref="MinItemWidthProperty"/> value changes.
	/// </summary>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing the event data.</param>
	protected virtual void OnMinItemWidthPropertyValueChanged(AvaloniaPropertyChangedEventArgs e) {
	}

	/// <summary>
	/// Called when the pointer leaves the control.
	/// </summary>
	/// <param name="e">A <see cref="PointerEventArgs"/> that contains the event data.</param>
	/// <remarks>This member overrides <see cref="InputElement.OnPointerExited"/>.</remarks>
	protected override void OnPointerExited(PointerEventArgs e) {
		base.OnPointerExited(e);
		// Derived galleries can keep a preview alive after the pointer leaves by overriding
		// CanStopPreviewingOnMouseLeave.
		if (this.CanStopPreviewingOnMouseLeave)
			this.StopTransitioning();
	}

	/// <summary>
	/// Called when the pointer moves over the control.
	/// </summary>
	/// <param name="e">The event data.</param>
	/// <remarks>This member overrides <see cref="InputElement.OnPointerMoved"/>.</remarks>
	protected override void OnPointerMoved(PointerEventArgs e) {
	  base.OnPointerMoved(e);
	  this.RestartInitialPreviewDelay();
	}

	/// <summary>
	/// Prepares the specified element to display the specified item.
	/// </summary>
	/// <param name="container">Element that is used to display the given item.</param>
	/// <param name="item">Specified item to display.</param>
	/// <param name="index">The index of the item.</param>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
		// Bind any properties marked as common to the parent ControlBar
		BarsHelper.BindToCommonPropertiesFromParentElement(container, this);

		// Workaround for AttachedPropertyValueTransferring
		BarsHelper.TransferPropertyValueToControlChild<BarGalleryItem>(container, BarGalleryItem.UseAccentedBorderProperty, this.UseAccentedItemBorder);

		// The common bindings and the accented-border value are applied before the base
		// preparation runs.
		base.PrepareContainerForItemOverride(container, item, index);
	}

	/// <summary>
	/// Gets the previewed item, which is the target transition item.
	/// </summary>
	/// <value>The previewed item, or <c>null</c> if no item is previewed.</value>
	public object? PreviewedItem {
		get => this.GetValue(PreviewedItemProperty);
		private set => this.SetValue(PreviewedItemProperty, value);
	}

	/// <summary>
	/// Scrolls the selected item into view.
	/// </summary>
	/// <param name="canFocus">Whether focus can be given to the item container.</param>
	public void ScrollToSelectedItem(bool canFocus) {
		var selectedItem = this.SelectedItem;
		if (selectedItem is not null) {
			if (this.ContainerFromItem(selectedItem) is BarGalleryItem container) {
				container.BringIntoView();

				// Give it focus
				if (canFocus)
					container.Focus(NavigationMethod.Unspecified);
			}
		}
	}

	/// <summary>
	/// Gets or sets the small icon.
	/// </summary>
	/// <value>The small icon, or <c>null</c> if no small icon is specified.</value>
	public object? SmallIcon {
		get => this.GetValue(SmallIconProperty);
		set => this.SetValue(SmallIconProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the control stays open when a gallery item is clicked.
	/// </summary>
	/// <value><c>true</c> if the control stays open; otherwise, <c>false</c>.</value>
	public bool StaysOpenOnClick {
		get => this.GetValue(StaysOpenOnClickProperty);
		set => this.SetValue(StaysOpenOnClickProperty, value);
	}

	/// <summary>
	/// Gets or sets the title.
	/// </summary>
	/// <value>The title; the default is <c>null</c>.</value>
	public string? Title {
		get => this.GetValue(TitleProperty);
		set => this.SetValue(TitleProperty, value);
	}

	/// <summary>
	/// Returns the string representation of the object.
	/// </summary>
	/// <returns>A string that represents the object.</returns>
	public override string ToString() => $"{this.GetType().FullName}[Label='{this.Label}', Items.Count={this.Items.Count}]";

	/// <summary>
	/// Gets or sets a value indicating whether an accented border is used for all gallery items.
	/// </summary>
	/// <value><c>true</c> to use an accented border for all gallery items; otherwise, <c>false</c>.</value>
	public bool UseAccentedItemBorder {
		get => this.GetValue(UseAccentedItemBorderProperty);
		set => this.SetValue(UseAccentedItemBorderProperty, value);
	}

	/// <summary>
	/// The kinds of preview delays.
	/// </summary>
	private enum DelayType {
		None,
		Initial,
		Between,
		Previewing,
	}
}
