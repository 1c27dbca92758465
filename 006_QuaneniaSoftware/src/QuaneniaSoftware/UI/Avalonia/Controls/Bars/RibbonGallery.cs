using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Input;
using QuaneniaSoftware.UI.Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Themes;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup;
using Avalonia.Layout;
using Avalonia.Threading;
using Avalonia.VisualTree;
using System.Collections.Specialized;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a gallery control for items in a custom <see cref="RibbonGroup"/>.
/// </summary>
/// <remarks>A <see cref="RibbonGallery"/> may only be used in a custom <see cref="RibbonGroup"/>.</remarks>
[TemplatePart(Name = "PART_CollapsedButton", Type = typeof(BarPopupButton), IsRequired = true)]
[TemplatePart(Name = "PART_ExpandedElement", Type = typeof(Control), IsRequired = true)]
[TemplatePart(Name = "PART_MoreButton", Type = typeof(RibbonGalleryMoreButton), IsRequired = true)]
[PseudoClasses(":layout-mode-classic", ":layout-mode-simplified")]
public class RibbonGallery : BarMenuGalleryHostBase, IOrientedElement, IVariantSizeItem {

	private DispatcherTimer? autoScrollTimer;
	private RibbonGalleryCollapsedButton? collapsedButton;
	private int currentStepIndex;
	private bool isLayoutInvalidated = false;
	private RibbonGalleryMoreButton? moreButton;
	private DelegateCommand<object>? scrollDownCommand;
	private DelegateCommand<object>? scrollUpCommand;
	
	/// <summary>
	/// Identifies the <see cref="CanAutoScrollToSelectedItem"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> CanAutoScrollToSelectedItemProperty =
		AvaloniaProperty.Register<RibbonGallery, bool>(
			nameof(CanAutoScrollToSelectedItem));
	
	/// <summary>
	/// Identifies the <see cref="CollapsedButtonToolTip"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> CollapsedButtonToolTipProperty =
		AvaloniaProperty.Register<RibbonGallery, object?>(
			nameof(CollapsedButtonToolTip));
	
	/// <summary>
	/// Identifies the <see cref="IsScrolling"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsScrollingProperty =
		AvaloniaProperty.Register<RibbonGallery, bool>(
			nameof(IsScrolling));

	/// <summary>
	/// Identifies the <see cref="KeyTipText"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> KeyTipTextProperty =
		AvaloniaProperty.Register<RibbonGallery, string?>(
			nameof(KeyTipText),
			string.Empty,
			validate: KeyTipService.ValidateKeyTipTextPropertyValue,
			coerce: (obj, value) => KeyTipService.TryCoerceKeyTipTextPropertyValue(obj, value, false, out var numberString)
				? numberString
				: value);

	/// <summary>
	/// Identifies the <see cref="LayoutMode"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<RibbonLayoutMode> LayoutModeProperty =
		Ribbon.LayoutModeProperty.AddOwner<RibbonGallery>();

	/// <summary>
	/// Identifies the <see cref="MaxColumnCount"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<int> MaxColumnCountProperty =
		AvaloniaProperty.Register<RibbonGallery, int>(
			nameof(MaxColumnCount),
			defaultValue: 15,
			validate: Extensions.Int32Extensions.IsPositive);

	/// <summary>
	/// Identifies the <see cref="MaxItemsPresenterHeight"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<double> MaxItemsPresenterHeightProperty =
		AvaloniaProperty.Register<RibbonGallery, double>(
			nameof(MaxItemsPresenterHeight),
			double.PositiveInfinity);

	/// <summary>
	/// Identifies the <see cref="MinLargeColumnCount"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<int> MinLargeColumnCountProperty =
		AvaloniaProperty.Register<RibbonGallery, int>(
			nameof(MinLargeColumnCount),
			defaultValue: 5,
			validate: Extensions.Int32Extensions.IsPositive);

	/// <summary>
	/// Identifies the <see cref="MinMediumColumnCount"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<int> MinMediumColumnCountProperty =
		AvaloniaProperty.Register<RibbonGallery, int>(
			nameof(MinMediumColumnCount),
			defaultValue: 3,
			validate: Extensions.Int32Extensions.IsPositive);

	/// <summary>
	/// Identifies the <see cref="ToolBarItemCollapseBehavior"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<ItemCollapseBehavior> ToolBarItemCollapseBehaviorProperty =
		BarControlService.ToolBarItemCollapseBehaviorProperty.AddOwner<RibbonGallery>();

	/// <summary>
	/// Identifies the <see cref="ToolBarItemVariantBehavior"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<ItemVariantBehavior> ToolBarItemVariantBehaviorProperty =
		BarControlService.ToolBarItemVariantBehaviorProperty.AddOwner<RibbonGallery>();

	/// <summary>
	/// Identifies the <see cref="VariantSize"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<VariantSize> VariantSizeProperty =
		BarControlService.VariantSizeProperty.AddOwner<RibbonGallery>(new(VariantSize.Large));

	private Control? expandedElement;
	
	/// <summary>
	/// Initializes static members of the <see cref="RibbonGallery"/> class.
	/// </summary>
	static RibbonGallery() {
		LabelProperty.Changed.AddClassHandler<RibbonGallery>((x, e) => x.OnLabelPropertyValueChanged(e));
		LayoutModeProperty.Changed.AddClassHandler<RibbonGallery>((x, _) => x.UpdatePseudoclasses());
		MaxColumnCountProperty.Changed.AddClassHandler<RibbonGallery>((x, _) => x.InvalidateItemLayoutWithinRibbonTabContainer());
		MinLargeColumnCountProperty.Changed.AddClassHandler<RibbonGallery>((x, _) => x.InvalidateItemLayoutWithinRibbonTabContainer());
		MinMediumColumnCountProperty.Changed.AddClassHandler<RibbonGallery>((x, _) => x.InvalidateItemLayoutWithinRibbonTabContainer());
		VariantSizeProperty.Changed.AddClassHandler<RibbonGallery>((x, args) => x.OnVariantSizePropertyValueChanged(args));
		
		BarControlService.IsInRibbonQuickAccessToolBarProperty.Changed.AddClassHandler<RibbonGallery>((x, _) => x.UpdateCollapsedButtonLayout());

		// A gallery whose VariantSize is None is always coerced to invisible, whatever IsVisible
		// was set to.
		IsVisibleProperty.OverrideMetadata<RibbonGallery>(
			new StyledPropertyMetadata<bool>(coerce: (obj, visible) => {
				var instance = (RibbonGallery)obj;
				return (instance.VariantSize != VariantSize.None) && visible;
			}));
	}
	
	/// <summary>Initializes a new instance of the <see cref="RibbonGallery"/> class.</summary>
	public RibbonGallery() {
		base.Items.CollectionChanged += this.OnItemsCollectionChanged;
		
		this.Loaded += this.OnLoaded;
		
		this.SelectionChanged += this.OnSelectionChanged;
		this.AddHandler(
			RequestBringIntoViewEvent,
			this.OnRequestBringIntoView);

		this.UpdatePseudoclasses();
	}
	
	/// <summary>
	/// Gets the <see cref="Layout.Orientation"/> of the element.
	/// </summary>
	Orientation IOrientedElement.Orientation => Orientation.Vertical;
	
	/// <summary>
	/// Gets the total number of variant steps.
	/// </summary>
	/// <param name="variantSize">The <see cref="VariantSize"/> to handle.</param>
	/// <returns>
	/// The total number of variant steps.
	/// </returns>
	int IVariantSizeItem.GetVariantStepCount(VariantSize variantSize) => this.GetVariantStepCount(variantSize);

	/// <summary>
	/// Gets a value indicating whether the item supports a specific variant size.
	/// </summary>
	/// <param name="container">An <see cref="IVariantSizeItemContainer"/> that will contain the item.</param>
	/// <param name="variantSize">The <see cref="VariantSize"/> to check.</param>
	/// <returns>
	/// <see langword="true"/> if the <paramref name="variantSize"/> is support; otherwise, <see langword="false"/>.
	/// </returns>
	bool IVariantSizeItem.IsVariantSizeSupported(IVariantSizeItemContainer container, VariantSize variantSize) {
		// Simplified layout follows the toolbar collapse and variant behaviors. Classic layout
		// supports every size except None.
		if (this.LayoutMode == RibbonLayoutMode.Simplified)
			return BarControlService.IsToolBarVariantSizeSupportedByBehavior(this.ToolBarItemCollapseBehavior, this.ToolBarItemVariantBehavior, variantSize);

		return (variantSize != VariantSize.None);
	}

	/// <summary>
	/// Measures and returns the desired size.
	/// </summary>
	/// <param name="container">An <see cref="IVariantSizeItemContainer"/> that will contain the item.</param>
	/// <param name="availableSize">The available <see cref="Size"/>.</param>
	/// <returns>
	/// The desired <see cref="Size"/> of the element.
	/// </returns>
	[SuppressMessage("ReSharper", "RedundantArgumentDefaultValue", Justification = "Explicit arguments improve readability.")]
	Size IVariantSizeItem.MeasureDesiredSize(IVariantSizeItemContainer container, Size availableSize) {
		// The container is required because it supplies the oriented size.
		_ = container ?? throw new ArgumentNullException(nameof(container));
		
		// The width is unbounded so the desired width reflects the current column count. Only the
		// container's ascent dimension is constrained.
		this.Measure(container.CreateSize(double.PositiveInfinity, container.GetSizeAscent(availableSize)));
		
		// Return the desired size
		return this.DesiredSize;
	}

	/// <summary>
	/// Gets or sets the step index for the <see cref="RibbonGallery"/> that denotes it's current <see cref="VariantSize"/>.
	/// </summary>
	/// <value>Starting at 0 and bounded by <see cref="IVariantSizeItem.MaxVariantStepIndex"/>.</value>
	int IVariantSizeItem.VariantStepIndex {
		get => this.CurrentStepIndex;
		set => this.CurrentStepIndex = value;
	}

	/// <summary>
	/// Automatically scrolls the <see cref="RibbonGallery"/> to the selected item if it's selected.
	/// </summary>
	/// <param name="asCommand">Pass <see langword="true"/> if the property change is caused due to a user command; otherwise, <see langword="false"/> if caused by an action large enough that will warrant a scrolling look/feel.</param>
	private void AutoScrollIfPropertyEnabled(bool asCommand = false) {
		// A pending timed scroll is always stopped first, so only the latest request takes effect.
		// Command-driven changes wait 500 ms before scrolling. Load scrolls at once.
		if (this.CanAutoScrollToSelectedItem && this.IsLoaded) {
			this.autoScrollTimer?.Stop();
			
			if (asCommand) {
				if (autoScrollTimer == null) {
					// The timer is created on first use with Loaded priority. It is reused
					// afterwards, and its handler is attached only once.
					autoScrollTimer = new DispatcherTimer(DispatcherPriority.Loaded) { Interval = TimeSpan.FromMilliseconds(500) };
					autoScrollTimer.Tick += AutoScrollTimer_Tick;
				}
				autoScrollTimer?.Start();
			}
			else this.ScrollToSelectedItem(false);
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether the down arrow can be enabled.
	/// </summary>
	/// <returns><see langword="true"/> if the arrow can be enabled; otherwise, <see langword="false"/>.</returns>
	bool CanScrollDown() {
		// Scrolling down is allowed only while the first visible row is before the panel's maximum
		// first row.
		return ((this.ItemsHostPanel != null) &&
			(this.ItemsHostPanel.FirstRowIndex < this.ItemsHostPanel.MaxFirstRowIndex));
	}
	
	/// <summary>
	/// Gets a value indicating whether the up arrow can be enabled.
	/// </summary>
	/// <returns><see langword="true"/> if the arrow can be enabled; otherwise, <see langword="false"/>.</returns>
	bool CanScrollUp() {
		// Scrolling up is allowed only when the first visible row is not row 0.
		return ((this.ItemsHostPanel != null) &&
			(this.ItemsHostPanel.FirstRowIndex > 0));
	}
	
	/// <summary>
	/// Raises the <see cref="Control.ApplyTemplate"/> event.
	/// </summary>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);
		
		// All three parts are required. Get throws if the template lacks one of them.
		this.CollapsedButton = e.NameScope.Get<RibbonGalleryCollapsedButton>("PART_CollapsedButton");
		this.ExpandedElement = e.NameScope.Get<Control>("PART_ExpandedElement");
		this.MoreButton = e.NameScope.Get<RibbonGalleryMoreButton>("PART_MoreButton");

		// Applied after the parts are assigned, so their initial visibility matches the current
		// VariantSize.
		this.UpdateCollapsedButtonLayout();
	}

	/// <summary>
	/// Returns a <see cref="AutomationPeer"/> for use by the automation infrastructure.
	/// </summary>
	/// <returns>
	/// A <see cref="AutomationPeer"/> for the <b>RibbonGallery</b> object.
	/// </returns>
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new RibbonGalleryAutomationPeer(this);
	}
	
	/// <summary>
	/// Called when the value of the <see cref="BarGalleryBase.ItemSpacing"/> property changes.
	/// </summary>
	/// <param name="e">The event arguments.</param>
	protected override void OnItemSpacingPropertyValueChanged(AvaloniaPropertyChangedEventArgs e) {
		this.InvalidateItemLayoutWithinRibbonTabContainer();
	}
	
	/// <summary>
	/// Called when the value of the <see cref="BarGalleryBase.MinItemHeight"/> property changes.
	/// </summary>
	/// <param name="e">The event arguments.</param>
	protected override void OnMinItemHeightPropertyValueChanged(AvaloniaPropertyChangedEventArgs e) {
		this.InvalidateItemLayoutWithinRibbonTabContainer();
	}
	
	/// <summary>
	/// Called when the value of the <see cref="BarGalleryBase.MinItemWidth"/> property changes.
	/// </summary>
	/// <param name="e">The event arguments.</param>
	protected override void OnMinItemWidthPropertyValueChanged(AvaloniaPropertyChangedEventArgs e) {
		this.InvalidateItemLayoutWithinRibbonTabContainer();
	}
	
	/// <summary>
	/// Prepares the specified container to contain the specified item.
	/// </summary>
	/// <param name="container">The container to prepare.</param>
	/// <param name="item">The item to show in the container.</param>
	/// <param name="index">The position of the item within the items collection.</param>
	protected override void PrepareContainerForItemOverride(Control container, object item, int index) {
		base.PrepareContainerForItemOverride(container, item, index);
		
		// Gallery items are kept out of the tab order.
		if (container is BarGalleryItem bgi)
			bgi.IsTabStop = false;
	}

	/// <summary>
	/// Scrolls down one row.
	/// </summary>
	public void ScrollDown() {
		// UpdateLayout runs inside the scrolling window, so the rows are rearranged while
		// IsScrolling is true.
		try { this.IsScrolling = true; this.ItemsHostPanel?.Scroll(1); this.UpdateLayout(); } finally { this.IsScrolling = false; }
	}
	
	/// <summary>
	/// Gets the command to scroll down.
	/// </summary>
	/// <value>The command.</value>
	public ICommand ScrollDownCommand => this.scrollDownCommand ??= new DelegateCommand<object>(_ => this.ScrollDown(), _ => this.CanScrollDown());

	/// <summary>
	/// Scrolls up one row.
	/// </summary>
	public void ScrollUp() {
		try { this.IsScrolling = true; this.ItemsHostPanel?.Scroll(-1); this.UpdateLayout(); } finally { this.IsScrolling = false; }
	}
	
	/// <summary>
	/// Gets the command to scroll up.
	/// </summary>
	/// <value>The command.</value>
	public ICommand ScrollUpCommand => this.scrollUpCommand ??= new DelegateCommand<object>(_ => this.ScrollUp(), _ => this.CanScrollUp());
	
	/// <summary>
	/// Gets or sets a value indicating whether the <see cref="RibbonGallery"/> should automatically scroll to the selected item (if it's within view).
	/// </summary>
	/// <value><see langword="true"/> if the gallery automatically scrolls to the selected item; otherwise <see langword="false"/>.</value>
	public bool CanAutoScrollToSelectedItem {
		get => this.GetValue(CanAutoScrollToSelectedItemProperty);
		set => this.SetValue(CanAutoScrollToSelectedItemProperty, value);
	}
	
	/// <summary>
	/// Gets the current <see cref="CollapsedButton"/>.
	/// </summary>
	internal RibbonGalleryCollapsedButton? CollapsedButton {
		get => this.collapsedButton;
		private set {
			// Bindings and the Opening handler are moved from the old part to the new one, so a
			// re-applied template never leaves handlers on a stale button.
			if (!ReferenceEquals(this.collapsedButton, value)) {
				if (this.collapsedButton != null) {
					this.collapsedButton.ClearCommonParentElementPropertyBindings(BarControlService.IsInRibbonQuickAccessToolBarProperty, Ribbon.LayoutModeProperty, ThemeProperties.IsOverflowedProperty);
					this.collapsedButton.Opening -= this.OnCollapsedButtonOpening;
				}
				this.collapsedButton = value;
				if (this.collapsedButton != null) {
					this.collapsedButton.BindToCommonPropertiesFromParentElement(this, BarControlService.IsInRibbonQuickAccessToolBarProperty, Ribbon.LayoutModeProperty, ThemeProperties.IsOverflowedProperty);
					this.collapsedButton.Opening += this.OnCollapsedButtonOpening;
				}
			}
		}
	}

	/// <summary>
	/// Gets the current <see cref="CurrentStepIndex"/>.
	/// </summary>
	internal int CurrentStepIndex {
		get => this.currentStepIndex;
		set {
			// Layout is invalidated only when the step index actually changes, which avoids
			// repeated remeasure.
			if (this.currentStepIndex != value) {
				this.currentStepIndex = value;

				this.InvalidateItemLayoutWithinRibbonTabContainer();
			}
		}
	}

	/// <summary>
	/// Scrolls the rows of the gallery so that the specified item is visible.
	/// </summary>
	/// <param name="item">The item to bring into view.</param>
	/// <returns><see langword="true"/> if a scroll occurred; otherwise, <see langword="false"/>.</returns>
	private bool ScrollItemIntoView(BarGalleryItem? item) {
		// Only a loaded gallery with a non-zero extent is scrolled. Before arrange, the row and
		// column counts cannot yet place the item.
		if ((item != null) && this.IsLoaded && (this.GetSizeExtent(this.Bounds) > 0)) {
			var panel = this.ItemsHostPanel;
			if (panel != null) {
				var firstRowIndex = panel.FirstRowIndex;
				// Rows are counted from the panel's first visible row. An item's row is its child
				// index divided by the arranged column count. With 4 columns, item 9 is in row 2.
				var lastRowIndex = firstRowIndex + panel.ArrangedRowCount - 1;
				var itemIndex = panel.Children.IndexOf(item);
				var rowIndex = itemIndex / panel.ArrangedColumnCount;
				// Scroll only by the distance needed to bring the row to the nearest edge: up to
				// the first row, or down so that it becomes the last row. An item that is already
				// visible causes no scroll and returns false.
				if ((itemIndex != -1) && ((rowIndex < firstRowIndex) || (rowIndex > lastRowIndex))) {
					// IsScrolling is true only while the scroll and the forced layout run. The
					// finally block resets it even when the return exits from inside the try.
					try {
						this.IsScrolling = true;
						var rowDelta = (rowIndex < firstRowIndex) ? rowIndex - firstRowIndex : rowIndex - lastRowIndex;
						this.ItemsHostPanel?.Scroll(rowDelta);
						this.UpdateLayout();
						return true;
					}
					finally {
						this.IsScrolling = false;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Gets or sets the <see cref="Control"/> that represents the expanded content of the <see cref="RibbonGallery"/> when the <see cref="VariantSize"/> is <see cref="VariantSize.Large"/> or <see cref="VariantSize.Medium"/>.
	/// </summary>
	internal Control? ExpandedElement {
		get => this.expandedElement;
		private set => this.expandedElement = value;
	}

	/// <summary>
	/// Gets the current number of columns based on the current settings.
	/// </summary>
	/// <returns>The current number of columns.</returns>
	internal int GetCurrentColumnCount() {
		// Columns are the variant's minimum plus the resolved step index, never below 1. Large
		// uses the greater of the two minimums, so a MinLargeColumnCount below
		// MinMediumColumnCount cannot make Large narrower than Medium. Medium at step 1 with
		// MinMedium 3 gives 4 columns.
		var columnCount = this.VariantSize switch {
			VariantSize.Medium => Math.Max(1, this.MinMediumColumnCount + this.GetCurrentStepIndexResolved()),
			VariantSize.Large => Math.Max(1, Math.Max(this.MinLargeColumnCount, this.MinMediumColumnCount) + this.GetCurrentStepIndexResolved()),
			_ => 1,
		};

		return columnCount;
	}

	/// <summary>
	/// Gets the current step index, resolved with bounds checking.
	/// </summary>
	/// <returns>The current step index.</returns>
	internal int GetCurrentStepIndexResolved() {
		// The stored step index can exceed the step count for the current size after items or
		// column limits change. It is limited to count - 1 and then kept at zero or above, so with
		// 3 steps a stored index of 7 resolves to 2.
		var maxStepIndex = this.GetVariantStepCount(this.VariantSize);
		var stepIndex = Math.Min(this.CurrentStepIndex, maxStepIndex - 1).ClampToNonnegative();
		
		return stepIndex;
	}

	/// <summary>
	/// Gets the total number of variant steps.
	/// </summary>
	/// <param name="variantSize">The <see cref="VariantSize"/> to handle.</param>
	/// <returns>
	/// The total number of variant steps.
	/// </returns>
	internal int GetVariantStepCount(VariantSize variantSize) {
		// Step count is 1 plus the columns that can be added beyond the variant's minimum. Large
		// with 20 items, MaxColumnCount 15 and MinLargeColumnCount 5 gives 1 + (15 - 5) = 11
		// steps. Medium with 4 items, MinMedium 3 and MinLarge 5 gives 1 + (4 - 3) = 2 steps. Any
		// other size has exactly 1 step.
		return 1 + variantSize switch {
			VariantSize.Medium => (Math.Min(Math.Min(this.Items.Count, this.MaxColumnCount), this.MinLargeColumnCount) - this.MinMediumColumnCount).ClampToNonnegative(),
			VariantSize.Large => (Math.Min(this.Items.Count, this.MaxColumnCount) - this.MinLargeColumnCount).ClampToNonnegative(),
			_ => 0,
		};
	}

	/// <summary>
	/// Updates the <see cref="Popup"/> contents.
	/// </summary>
	private void OnCollapsedButtonOpening(Object? sender, CancelRoutedEventArgs e) {
		// The menu items source is given to only one popup at a time. The other popup's source is
		// cleared first, so the same items are never shared by both popups.
		if (this.MoreButton != null)
			this.MoreButton.ItemsSource = null;

		if (this.CollapsedButton != null)
			this.CollapsedButton.ItemsSource = this.MenuItemsSource;
	}

	/// <summary>
	/// Flags the layout as invalidated and invalidates measure up to the containing <see cref="RibbonGroup"/>.
	/// </summary>
	private void InvalidateItemLayoutWithinRibbonTabContainer() {
		// The flag is read in ArrangeOverride. Measure is invalidated up the visual path to the
		// containing RibbonGroup, so the group can redistribute its variant sizes.
		this.isLayoutInvalidated = true;
		this.ItemsHostPanel?.InvalidateMeasureForVisualAncestorPath<RibbonGroup>(invalidateSelf: true);
	}
	
	/// <summary>
	/// Called after the value of the <see cref="BarGalleryBase.Label"/> property has changed.
	/// </summary>
	/// <param name="e">The event arguments.</param>
	private void OnLabelPropertyValueChanged(AvaloniaPropertyChangedEventArgs e) {
		BarControlService.OnLabelPropertyValueChanged(this, e);
		
		// Update KeyTipText
		this.CoerceValue(KeyTipTextProperty);
	}
	
	/// <summary>
	/// Arranges the control and auto-scrolls after the layout has been invalidated.
	/// </summary>
	/// <param name="arrangeBounds">The final area for the control.</param>
	/// <returns>The actual size used.</returns>
	protected override Size ArrangeOverride(Size arrangeBounds) {
		var result = base.ArrangeOverride(arrangeBounds);

		// Invalidating the column count or layout sets this flag. After the new arrangement, the
		// gallery scrolls back to the selected item, and then the flag is cleared.
		if (this.isLayoutInvalidated) {
			this.AutoScrollIfPropertyEnabled(true);
			this.isLayoutInvalidated = false;
		}

		return result;
	}

	/// <summary>
	/// Called when the control is loaded.
	/// </summary>
	/// <param name="s">The event sender.</param>
	/// <param name="e">The event arguments.</param>
	private void OnLoaded(Object? s, RoutedEventArgs e) {
		this.AutoScrollIfPropertyEnabled();
	}

	/// <summary>
	/// Called when autoscroll interval has passed to perform autoscroll.
	/// </summary>
	private void AutoScrollTimer_Tick(Object? sender, EventArgs e) {
		// Stopping the timer makes it fire once for each Start.
		this.autoScrollTimer?.Stop();
		this.ScrollToSelectedItem(false);
	}

	/// <summary>
	/// Called when the collection has changed.
	/// </summary>
	private void OnItemsCollectionChanged(Object? sender, NotifyCollectionChangedEventArgs e) {
		// Item count changes the step count, so the owning tab must recompute its variants and
		// panel layout. There is nothing to do when the gallery is not inside a tab.
		RibbonTabItem ribbonTabItem = this.FindAncestorOfType<RibbonTabItem>();
		if (ribbonTabItem != null)
			ribbonTabItem.InvalidateVariantsAndPanelLayout();
	}

	/// <summary>
	/// Called when a <see cref="RequestBringIntoViewEvent"/> is handled.
	/// </summary>
	private void OnRequestBringIntoView(Object? sender, RequestBringIntoViewEventArgs e) {
		var bgi = e.Source as BarGalleryItem;
		// Only items inside this gallery are handled. The event is marked handled only when a
		// scroll actually occurred.
		if ((bgi != null) && this.IsVisualAncestorOf(bgi))
			e.Handled = this.ScrollItemIntoView(bgi);
	}

	/// <summary>
	/// Called after the selection has changed for this selector.
	/// </summary>
	/// <param name="e">A <see cref="SelectionChangedEventArgs"/> that contains event data.</param>
	private void OnSelectionChanged(Object? sender, SelectionChangedEventArgs e) {
		// SelectionChanged bubbles, so selection changes in nested selectors must not trigger a
		// scroll here.
		if (!ReferenceEquals(e.Source, this))
			return;

		// Auto-scroll if property is set
		this.AutoScrollIfPropertyEnabled(asCommand: true);
	}

	/// <summary>
	/// Called when the variant size has changed.
	/// </summary>
	/// <param name="args">A <see cref="AvaloniaPropertyChangedEventArgs"/> that contains the event data.</param>
	private void OnVariantSizePropertyValueChanged(AvaloniaPropertyChangedEventArgs args) {
		// Growing to a larger size starts at the fewest columns (step 0). Shrinking starts at the
		// most columns the new size allows, which is its last step. This keeps the column count
		// from jumping sharply as the size changes.
		var (oldSize, newSize) = args.GetOldAndNewValue<VariantSize>();
		
		// Preserve behavior of showing larger variant sizes on change if variantStepCount allows
		if (newSize > oldSize)
			this.CurrentStepIndex = 0;
		else
			this.CurrentStepIndex = (this.GetVariantStepCount(newSize) - 1).ClampToNonnegative();

		this.UpdateCollapsedButtonLayout();
	}

	/// <summary>
	/// Updates the pseudo classes.
	/// </summary>
	private void UpdatePseudoclasses() {
		var layoutMode = this.LayoutMode;
		this.PseudoClasses.Set(":layout-mode-classic", layoutMode == RibbonLayoutMode.Classic);
		this.PseudoClasses.Set(":layout-mode-simplified", layoutMode == RibbonLayoutMode.Simplified);
	}
	
	/// <summary>
	/// Updates the state of the scroll commands.
	/// </summary>
	internal void UpdateScrollCommands() {
		// Commands not yet created are skipped. Their state is evaluated when they are first
		// requested.
		this.scrollDownCommand?.RaiseCanExecuteChanged();
		this.scrollUpCommand?.RaiseCanExecuteChanged();
	}

	/// <summary>
	/// Updates <see cref="CollapsedButton"/> and <see cref="ExpandedElement"/> visibility.
	/// </summary>
	private void UpdateCollapsedButtonLayout() {
		// Small is the only size that shows the collapsed button. Every other size shows the
		// expanded element.
		var isCollapsed = this.VariantSize == VariantSize.Small;

		if (this.CollapsedButton != null) {
			this.CollapsedButton.IsVisible = isCollapsed;
			// Inside the quick access toolbar the collapsed button is small. Otherwise it is
			// medium in simplified layout and large in classic layout.
			this.CollapsedButton.VariantSize = (BarControlService.GetIsInRibbonQuickAccessToolBar(this)
				? VariantSize.Small
				: this.LayoutMode == RibbonLayoutMode.Simplified
					? VariantSize.Medium
					: VariantSize.Large);
		}
		
		if (this.ExpandedElement != null)
			this.ExpandedElement.IsVisible = !isCollapsed;
	}

	/// <summary>
	/// Gets or sets the tool tip of the collapsed button.
	/// </summary>
	public Object? CollapsedButtonToolTip {
		get => this.GetValue(CollapsedButtonToolTipProperty);
		set => this.SetValue(CollapsedButtonToolTipProperty, value);
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether the panel is currently in the process of scrolling.
	/// </summary>
	public Boolean IsScrolling {
		get => this.GetValue(IsScrollingProperty);
		private set => this.SetValue(IsScrollingProperty, value);
	}
	
	/// <summary>
	/// Gets a value indicating whether the popup is open.
	/// </summary>
	internal Boolean IsPopupOpen {
		get => (this.CollapsedButton?.IsOpen ?? false) || (this.MoreButton?.IsOpen ?? false);
		set {
			// The popup opened or closed is the one whose button is visible. The collapsed button is
			// checked first. When neither button is visible, the setter does nothing.
			if (this.CollapsedButton?.IsVisible == true) {
				if (this.CollapsedButton.IsOpen && !value)
					this.CollapsedButton.Close();
				else if (!this.CollapsedButton.IsOpen && value)
					this.CollapsedButton.Open();
			}
			else if (this.MoreButton?.IsVisible == true) {
				if (this.MoreButton.IsOpen && !value)
					this.MoreButton.Close();
				else if (!this.MoreButton.IsOpen && value)
					this.MoreButton.Open();
			}
		}
	}

	public String KeyTipText {
		get => this.GetValue(KeyTipTextProperty);
		set => this.SetValue(KeyTipTextProperty, value);
	}
	
	/// <summary>
	/// Gets the <see cref="RibbonGalleryPanel"/> of the <see cref="RibbonGallery"/>.
	/// </summary>
	internal RibbonGalleryPanel? ItemsHostPanel => this.ItemsPanelRoot as RibbonGalleryPanel;

	/// <summary>
	/// Gets or sets a value that indicates the layout mode.
	/// </summary>
	/// <value>The layout mode.</value>
	public RibbonLayoutMode LayoutMode {
		get => this.GetValue(LayoutModeProperty);
		set => this.SetValue(LayoutModeProperty, value);
	}
	
	/// <summary>
	/// Gets or sets the maximum number of columns to create in the gallery.
	/// </summary>
	public Int32 MaxColumnCount {
		get => this.GetValue(MaxColumnCountProperty);
		set => this.SetValue(MaxColumnCountProperty, value);
	}
	
	/// <summary>
	/// Gets or sets the maximum height that the <b>ItemsPresenter</b> can extend.
	/// </summary>
	public Double MaxItemsPresenterHeight {
		get => this.GetValue(MaxItemsPresenterHeightProperty);
		set => this.SetValue(MaxItemsPresenterHeightProperty, value);
	}
	
	/// <summary>
	/// Gets the current <see cref="MoreButton"/>.
	/// </summary>
	internal RibbonGalleryMoreButton? MoreButton {
		get => this.moreButton;
		private set {
			// Same rebinding rule as for CollapsedButton, applied to the more-button.
			if (!ReferenceEquals(this.moreButton, value)) {
				if (this.moreButton != null) {
					this.moreButton.ClearCommonParentElementPropertyBindings();
					this.moreButton.Opening -= this.OnMoreButtonOpening;
				}
				this.moreButton = value;
				if (this.moreButton != null) {
					this.moreButton.BindToCommonPropertiesFromParentElement(this);
					this.moreButton.Opening += this.OnMoreButtonOpening;
				}
			}
		}
	}

	/// <summary>
	/// Updates the <see cref="Popup"/> contents.
	/// </summary>
	private void OnMoreButtonOpening(Object? sender, CancelRoutedEventArgs e) {
		// Ensure the layout is current before the popup contents are assigned
		this.UpdateLayout();
		
		// Clears the collapsed button's source before the more-button takes the items, for the
		// same reason as in OnCollapsedButtonOpening.
		if (this.CollapsedButton != null)
			this.CollapsedButton.ItemsSource = null;

		if (this.MoreButton != null)
			this.MoreButton.ItemsSource = this.MenuItemsSource;
	}
	
	/// <summary>
	/// Gets or sets the minimum number of columns that must be displayed in the large variant number of columns.
	/// </summary>
	public Int32 MinLargeColumnCount {
		get => this.GetValue(MinLargeColumnCountProperty);
		set => this.SetValue(MinLargeColumnCountProperty, value);
	}

	/// <summary>
	/// Gets or sets the minimum number of columns that must be displayed in the medium variant number of columns.
	/// </summary>
	public Int32 MinMediumColumnCount {
		get => this.GetValue(MinMediumColumnCountProperty);
		set => this.SetValue(MinMediumColumnCountProperty, value);
	}
	
	/// <summary>
	/// Gets or sets a value that indicates how the item collapses.
	/// </summary>
	public ItemCollapseBehavior ToolBarItemCollapseBehavior {
		get => this.GetValue(ToolBarItemCollapseBehaviorProperty);
		set => this.SetValue(ToolBarItemCollapseBehaviorProperty, value);
	}
	
	/// <summary>
	/// Gets or sets a value that indicates how the item changes its variant size.
	/// </summary>
	public ItemVariantBehavior ToolBarItemVariantBehavior {
		get => this.GetValue(ToolBarItemVariantBehaviorProperty);
		set => this.SetValue(ToolBarItemVariantBehaviorProperty, value);
	}

	/// <summary>
	/// Gets or sets a value that indicates the dynamic variant size.
	/// </summary>
	public VariantSize VariantSize {
		get => this.GetValue(VariantSizeProperty);
		set => this.SetValue(VariantSizeProperty, value);
	}
}
