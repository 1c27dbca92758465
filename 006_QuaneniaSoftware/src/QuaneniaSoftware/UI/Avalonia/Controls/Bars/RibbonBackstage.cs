using System;
using System.Windows.Input;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Input;
using QuaneniaSoftware.UI.Avalonia.Themes;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Controls.Presenters;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Data;
using global::Avalonia.Input;
using global::Avalonia.Interactivity;
using global::Avalonia.Media;
using global::Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides a way to display a collection of <see cref="RibbonBackstageTabItem"/> elements that occupy the same window space.
/// </summary>
[TemplatePart(Name = "PART_SelectedContentHost", Type = typeof(ContentPresenter))]
[TemplatePart(Name = "PART_CloseButton", Type = typeof(RibbonBackstageCloseButton))]
public class RibbonBackstage : TabControl, ICustomKeyboardNavigation
{
	private DelegateCommand<object?>? _closeCommand;
	private bool _isPendingInitialAnimationDisable;
	private bool _isPendingOpen;
	private bool _isAnimationEnabledOverridden;
	private Ribbon? ribbon;
	private RibbonBackstageOverlayHost? _overlayHost;
	private ContentPresenter? _selectedContentPresenter;

	/// <summary>
	/// Identifies the <see cref="CanClose"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> CanCloseProperty =
		AvaloniaProperty.Register<RibbonBackstage, bool>(
			nameof(CanClose),
			defaultValue: true);

	/// <summary>
	/// Identifies the <see cref="CanSelectFirstTabOnOpen"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> CanSelectFirstTabOnOpenProperty =
		AvaloniaProperty.Register<RibbonBackstage, bool>(
			nameof(CanSelectFirstTabOnOpen),
			defaultValue: true);

	/// <summary>
	/// Identifies the HeaderAlignment attached property.
	/// </summary>
	public static readonly AttachedProperty<RibbonBackstageHeaderAlignment> HeaderAlignmentProperty =
		AvaloniaProperty.RegisterAttached<Visual, RibbonBackstageHeaderAlignment>(
			"HeaderAlignment",
			typeof(RibbonBackstage),
			RibbonBackstageHeaderAlignment.Top);

	/// <summary>
	/// Identifies the <see cref="HeaderBackground"/> property.
	/// </summary>
	public static readonly StyledProperty<IBrush?> HeaderBackgroundProperty =
		AvaloniaProperty.Register<RibbonBackstage, IBrush?>(
			nameof(HeaderBackground));

	/// <summary>
	/// Identifies the <see cref="IsCloseButtonVisible"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsCloseButtonVisibleProperty =
		AvaloniaProperty.Register<RibbonBackstage, bool>(
			nameof(IsCloseButtonVisible),
			defaultValue: false);

	/// <summary>
	/// Identifies the <see cref="IsOpen"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsOpenProperty =
		AvaloniaProperty.Register<RibbonBackstage, bool>(
			nameof(IsOpen),
			defaultValue: false,
			defaultBindingMode: BindingMode.TwoWay);

	/// <summary>
	/// Identifies the <see cref="MaxHeaderWidth"/> property.
	/// </summary>
	public static readonly StyledProperty<double> MaxHeaderWidthProperty =
		AvaloniaProperty.Register<RibbonBackstage, double>(
			nameof(MaxHeaderWidth),
			defaultValue: 180);

	/// <summary>
	/// Identifies the <see cref="MinHeaderWidth"/> property.
	/// </summary>
	public static readonly StyledProperty<double> MinHeaderWidthProperty =
		AvaloniaProperty.Register<RibbonBackstage, double>(
			nameof(MinHeaderWidth),
			defaultValue: 140);

	/// <summary>
	/// Identifies the <see cref="Ribbon"/> property.
	/// </summary>
	public static readonly DirectProperty<RibbonBackstage, Ribbon?> RibbonProperty =
		AvaloniaProperty.RegisterDirect<RibbonBackstage, Ribbon?>(
			nameof(Ribbon), instance => instance.Ribbon, default, defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="IsOpenChanged"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> IsOpenChangedEvent =
		RoutedEvent.Register<RibbonBackstage, RoutedEventArgs>(
			nameof(IsOpenChanged), RoutingStrategies.Bubble);

	/// <summary>
	/// Occurs when the <see cref="IsOpen"/> property has changed.
	/// </summary>
	public event EventHandler<RoutedEventArgs>? IsOpenChanged
	{
		add => AddHandler(IsOpenChangedEvent, value);
		remove => RemoveHandler(IsOpenChangedEvent, value);
	}

	/// <summary>
	/// Initializes the class.
	/// </summary>
	static RibbonBackstage()
	{
		SelectionModeProperty.OverrideDefaultValue<RibbonBackstage>(SelectionMode.Single);

		// Every IsOpen change, whether from code, a binding or CloseCommand, goes through one path
		// that shows or hides the overlay.
		IsOpenProperty.Changed.AddClassHandler<RibbonBackstage>((x, _) => x.ProcessIsOpenChange());
		// The ribbon reference is refreshed whenever the root bar control changes, so Ribbon
		// follows re-parenting.
		BarControlService.RootBarControlProperty.Changed.AddClassHandler<RibbonBackstage>((x, _) => x.UpdateRibbon());
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonBackstage"/> class.
	/// </summary>
	public RibbonBackstage()
	{
		AssemblyInfo.Instance.ValidateLicense(this);
		// Resolves the ribbon as soon as the instance exists; it is resolved again on attach
		// because the root may be unknown here.
		UpdateRibbon();
	}

	/// <inheritdoc />
	// The tuple names are those of ICustomKeyboardNavigation.GetNext.
	(bool handled, IInputElement? next) ICustomKeyboardNavigation.GetNext(IInputElement element, NavigationDirection direction)
	{
		var next = KeyboardNavigationHelper.GetNext(element, direction, this);
		// A null result falls through to the default navigation instead of being marked handled.
		return (next != null, next);
	}

	internal RibbonBackstageCloseButton? CloseButton { get; private set; }

	internal void CloseInternal(bool removeFromVisualTree = false)
	{
		_isPendingOpen = false;

		if (_overlayHost != null)
		{
			// Only a value this class set is cleared, so an IsAnimationEnabled value set by anyone
			// else on the host stays.
			if (_isAnimationEnabledOverridden)
			{
				_isAnimationEnabledOverridden = false;
				_overlayHost.ClearValue(ThemeProperties.IsAnimationEnabledProperty);
			}

			// Remove the overlay
			var topLevel = GetTopLevel();
			// Without a top level there is nothing to hide from, and the host stays as it is.
			if (topLevel != null)
				WindowOverlayManager.Hide(topLevel, _overlayHost);
		}
	}

	/// <summary>
	/// Ensures focus is on or in the currently selected tab.
	/// </summary>
	private void EnsureFocusIsOnSelectedTab()
	{
		SelectedTabItem?.Focus();
	}

	internal void OpenInternal()
	{
		var ribbon = Ribbon;
		// Opening before the ribbon is in a visual tree is deferred; OnAttachedToVisualTree
		// retries it once the ribbon is attached.
		if (ribbon == null || !ribbon.IsAttachedToVisualTree())
		{
			_isPendingOpen = true;
			return;
		}

		// Throws rather than opening silently when the ribbon is attached but has no top level.
		var topLevel = GetTopLevel() ?? throw new InvalidOperationException("Backstage cannot be shown when TopLevel cannot be resolved.");

		// Close anything open
		CloseInternal(removeFromVisualTree: true);

		// The overlay host is created once and reused on every later open.
		_overlayHost ??= new RibbonBackstageOverlayHost(this);

		// Only a deferred open gets this; it appears immediately instead of animating in.
		if (_isPendingInitialAnimationDisable)
		{
			_isPendingInitialAnimationDisable = false;

			// Disable animation for the opening illusion
			_isAnimationEnabledOverridden = true;
			ThemeProperties.SetIsAnimationEnabled(_overlayHost, false);
		}

		// Open the overlay host
		WindowOverlayManager.Show(topLevel, _overlayHost);

		// Bind the close button visibility to whether the backstage can be closed
		this[!IsCloseButtonVisibleProperty] = this[!CanCloseProperty];
	}

	internal void ProcessIsOpenChange()
	{
		if (IsOpen)
			OpenInternal();
		else
			CloseInternal();

		// The toolbar visibility depends on ShouldHideQuickAccessToolBarWhenOpen, so it is
		// re-coerced after every open or close.
		Ribbon?.QuickAccessToolBar?.CoerceIsVisible();

		// Raise the IsOpenChanged event
		RaiseIsOpenChangedEvent();
	}

	/// <summary>
	/// Ensures a valid tab is selected and focused.
	/// </summary>
	private void EnsureFocusWithinBackstage()
	{
		// Reselects when nothing is selected, the selected container is not a tab item, or
		// first-tab selection is forced; otherwise the previous tab is kept.
		if (SelectedIndex == -1 || ContainerFromIndex(SelectedIndex) is not RibbonBackstageTabItem || CanSelectFirstTabOnOpen)
		{
			// With no enabled, visible tab item, the selection is cleared to -1 instead of left on
			// an unusable tab.
			if (!SelectFirstAvailableTab())
				SelectedIndex = -1;
		}

		EnsureFocusIsOnSelectedTab();
	}

	private void RaiseIsOpenChangedEvent()
	{
		var e = new RoutedEventArgs(IsOpenChangedEvent, this);
		OnIsOpenChanged(e);
	}

	private void UpdateRibbon()
	{
		Ribbon = BarControlService.GetRootBarControl(this) as Ribbon;
	}

	private TopLevel? GetTopLevel()
	{
		return TopLevel.GetTopLevel(Ribbon);
	}

	internal ContentPresenter? SelectedContentPresenter
	{
		get => _selectedContentPresenter;
		set
		{
			// Marking the presenter as a key tip boundary happens only once per new presenter;
			// null is accepted but not marked.
			if (_selectedContentPresenter != value)
			{
				_selectedContentPresenter = value;
				if (_selectedContentPresenter != null)
					KeyTipService.SetIsKeyTipBoundary(_selectedContentPresenter, true);
			}
		}
	}

	internal RibbonBackstageTabItem? SelectedTabItem
	{
		get
		{
			var index = SelectedIndex;
			// Guards ContainerFromIndex against -1 and indices left over from removed items.
			if (index < 0 || index >= Items.Count)
				return null;

			return ContainerFromIndex(index) as RibbonBackstageTabItem;
		}
	}

	/// <summary>
	/// Selects the first enabled and visible tab.
	/// </summary>
	/// <returns><c>true</c> if a tab was selected; otherwise, <c>false</c>.</returns>
	private bool SelectFirstAvailableTab()
	{
		for (var index = 0; index < Items.Count; index++)
		{
			var container = ContainerFromIndex(index);
			// Disabled or hidden tabs and containers of other types are skipped.
			if (container is RibbonBackstageTabItem && container.IsEnabled && container.IsVisible)
			{
				SelectedIndex = index;
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Tied to the close button: the toolbar is hidden only while the close button shows, which
	/// follows CanClose.
	/// </summary>
	internal bool ShouldHideQuickAccessToolBarWhenOpen => IsCloseButtonVisible;

	/// <summary>
	/// Gets or sets whether the backstage can be closed.
	/// </summary>
	public bool CanClose
	{
		get => GetValue(CanCloseProperty);
		set => SetValue(CanCloseProperty, value);
	}

	/// <summary>
	/// Gets or sets whether the first tab is selected when the backstage opens.
	/// </summary>
	public bool CanSelectFirstTabOnOpen
	{
		get => GetValue(CanSelectFirstTabOnOpenProperty);
		set => SetValue(CanSelectFirstTabOnOpenProperty, value);
	}

	/// <inheritdoc />
	protected override void ClearContainerForItemOverride(Control container)
	{
		// Unbind properties from the parent
		container.ClearCommonParentElementPropertyBindings();

		base.ClearContainerForItemOverride(container);
	}

	/// <summary>
	/// Gets the command that can be executed to back out of a <see cref="RibbonBackstage"/>.
	/// </summary>
	/// <value>The command that can be executed to back out of a <see cref="RibbonBackstage"/>.</value>
	public ICommand CloseCommand => _closeCommand ??= new DelegateCommand<object?>(CloseExecuted);

	/// <inheritdoc />
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
	{
		// Apply the item container template if specified
		var itemContainerTemplateSelector = BarControlService.GetItemContainerTemplateSelector(this);
		var result = itemContainerTemplateSelector?.CreateItemsControlContainer(this, item);
		// A container returned by the selector is used as is; otherwise the default tab item is
		// created.
		if (result is not null)
			return result;
		
		// Return a default tab item
		return new RibbonBackstageTabItem();
	}

	/// <summary>
	/// Gets the alignment of the header content.
	/// </summary>
	/// <returns>The alignment of the header content.</returns>
	public static RibbonBackstageHeaderAlignment GetHeaderAlignment(AvaloniaObject obj) => obj.GetValue(HeaderAlignmentProperty);

	/// <summary>
	/// Sets the alignment of the header content.
	/// </summary>
	public static void SetHeaderAlignment(AvaloniaObject obj, RibbonBackstageHeaderAlignment value) => obj.SetValue(HeaderAlignmentProperty, value);

	/// <summary>
	/// Gets or sets the background of the header area.
	/// </summary>
	public IBrush? HeaderBackground
	{
		get => GetValue(HeaderBackgroundProperty);
		set => SetValue(HeaderBackgroundProperty, value);
	}

	/// <summary>
	/// Gets whether the close button is visible.
	/// </summary>
	public bool IsCloseButtonVisible
	{
		get => GetValue(IsCloseButtonVisibleProperty);
		private set => SetValue(IsCloseButtonVisibleProperty, value);
	}

	/// <summary>
	/// Gets or sets whether the backstage is open.
	/// </summary>
	public bool IsOpen
	{
		get => GetValue(IsOpenProperty);
		set => SetValue(IsOpenProperty, value);
	}

	/// <summary>
	/// Gets or sets the maximum width of the header area.
	/// </summary>
	public double MaxHeaderWidth
	{
		get => GetValue(MaxHeaderWidthProperty);
		set => SetValue(MaxHeaderWidthProperty, value);
	}

	/// <summary>
	/// Gets or sets the minimum width of the header area.
	/// </summary>
	public double MinHeaderWidth
	{
		get => GetValue(MinHeaderWidthProperty);
		set => SetValue(MinHeaderWidthProperty, value);
	}

	/// <summary>
	/// Gets the <see cref="Ribbon"/> that contains this backstage.
	/// </summary>
	public Ribbon? Ribbon
	{
		get => ribbon;
		private set => SetAndRaise(RibbonProperty, ref ribbon, value);
	}

	/// <inheritdoc />
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey)
	{
		// Visual items serve as their own containers and are not recycled.
		if (item is Visual)
		{
			// Item is already a container
			recycleKey = null;
			return false;
		}

		// Create a container
		recycleKey = DefaultRecycleKey;
		return true;
	}

	/// <inheritdoc />
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
	{
		base.OnApplyTemplate(e);

		CloseButton = e.NameScope.Find<RibbonBackstageCloseButton>("PART_CloseButton");
		SelectedContentPresenter = e.NameScope.Find<ContentPresenter>("PART_SelectedContentHost");
	}

	/// <inheritdoc />
	protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
	{
		base.OnAttachedToVisualTree(e);

		// Update the Ribbon reference
		UpdateRibbon();

		// Open if an open was requested before the Ribbon was attached
		if (_isPendingOpen)
		{
			_isPendingOpen = false;

			// Disable animation for this open
			_isPendingInitialAnimationDisable = true;

			// Trigger opening
			OpenInternal();
		}
	}

	/// <inheritdoc />
	protected override AutomationPeer OnCreateAutomationPeer()
	{
		return new RibbonBackstageAutomationPeer(this);
	}

	/// <summary>
	/// Raises the <see cref="IsOpenChanged"/> routed event.
	/// </summary>
	/// <param name="e">A <see cref="RoutedEventArgs" /> that contains the arguments from the event subscribed to this method.</param>
	protected virtual void OnIsOpenChanged(RoutedEventArgs e)
	{
		RaiseEvent(e);
	}

	/// <inheritdoc />
	protected override void OnLoaded(RoutedEventArgs e)
	{
		base.OnLoaded(e);

		// Focus is set only once loaded, when containers exist for the tabs to be selected.
		if (IsOpen)
			EnsureFocusWithinBackstage();
	}

	/// <inheritdoc />
	protected override void OnPointerPressed(PointerPressedEventArgs e)
	{
		// Do not allow the simple tab control logic to process
	}

	/// <inheritdoc />
	protected override void OnPointerReleased(PointerReleasedEventArgs e)
	{
		// Do not allow the simple tab control logic to process
	}

	/// <inheritdoc />
	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
	{
		// Only allow a tab item to be the tab-once-active element
		if (change.Property == KeyboardNavigation.TabOnceActiveElementProperty &&
			change.NewValue is not RibbonBackstageTabItem)
			return;

		base.OnPropertyChanged(change);
	}

	/// <inheritdoc />
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index)
	{
		// Bind properties to the parent
		container.BindToCommonPropertiesFromParentElement(this);

		base.PrepareContainerForItemOverride(container, item, index);
	}

	/// <summary>
	/// Executes the <see cref="CloseCommand"/>.
	/// </summary>
	private void CloseExecuted(object? parameter)
	{
		IsOpen = false;
	}
}
