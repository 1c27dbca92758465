using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Logging;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Animation;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents an <see cref="ItemsControl" /> which displays <see cref="RibbonTabHeader" /> instances.
/// </summary>
[TemplatePart("PART_MinimizedPopup", typeof(Popup), IsRequired = true)]
[ToolboxItem(false)]
[TemplatePart("PART_OverflowPresenter", typeof(ScrollableOverflowPresenter), IsRequired = true)]
[TemplatePart("PART_TabSelectionElement", typeof(Control), IsRequired = true)]
public class RibbonTabHeaderItemsControl : ItemsControl {
	// Fields
	private readonly AnimationRunner animationRunner = new();
	private ScrollableOverflowPresenter? scrollableOverflowPresenter;
	private static readonly Logger? logger = LoggerFactory.DefaultInstance.CreateLogger<RibbonTabHeaderItemsControl>();
	/// <summary>
	/// Identifies the <see cref="IsTabContentVisibleProperty" /> dependency property.
	/// </summary>
	public static readonly AttachedProperty<bool> IsTabContentVisibleProperty =
		AvaloniaProperty.RegisterAttached<Visual, bool>("IsTabContentVisible", typeof(RibbonTabHeaderItemsControl), defaultValue: true);

	// Fields
	private Control? tabSelectionElement;

	/// <summary>
	/// Identifies the <see cref="IsMinimizedPopupOpenProperty" /> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsMinimizedPopupOpenProperty =
		AvaloniaProperty.Register<RibbonTabHeaderItemsControl, bool>(nameof(IsMinimizedPopupOpen), defaultValue: false);

	/// <summary>
	/// Identifies the <see cref="MinimizedPopupBackgroundProperty" /> dependency property.
	/// </summary>
	public static readonly StyledProperty<IBrush?> MinimizedPopupBackgroundProperty =
		AvaloniaProperty.Register<RibbonTabHeaderItemsControl, IBrush?>(nameof(MinimizedPopupBackground));

	/// <summary>
	/// Identifies the <see cref="MinimizedPopupContentProperty" /> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> MinimizedPopupContentProperty =
		AvaloniaProperty.Register<RibbonTabHeaderItemsControl, object?>(nameof(MinimizedPopupContent));

	/// <summary>
	/// Identifies the <see cref="MinimizedPopupCornerRadiusProperty" /> dependency property.
	/// </summary>
	public static readonly StyledProperty<CornerRadius> MinimizedPopupCornerRadiusProperty =
		AvaloniaProperty.Register<RibbonTabHeaderItemsControl, CornerRadius>(nameof(MinimizedPopupCornerRadius));

	/// <summary>
	/// Identifies the <see cref="MinimizedPopupForegroundProperty" /> dependency property.
	/// </summary>
	public static readonly StyledProperty<IBrush?> MinimizedPopupForegroundProperty =
		AvaloniaProperty.Register<RibbonTabHeaderItemsControl, IBrush?>(nameof(MinimizedPopupForeground));

	// Fields
	private Popup? minimizedPopup;
	// Indicates whether the popup was opened via keyboard navigation
	private bool wasPopupOpenedWithKeyboard;

	/// <summary>
	/// Initializes static members of the <see cref="RibbonTabHeaderItemsControl" /> class.
	/// </summary>
	static RibbonTabHeaderItemsControl() {
		// Observe property changes
		IsMinimizedPopupOpenProperty.Changed.AddClassHandler<RibbonTabHeaderItemsControl>((x, e) => x.OnIsMinimizedPopupOpenChanged());
	}

	/// <summary>
	/// Gets the overflow panel.
	/// </summary>
	internal ScrollableOverflowPresenter? OverflowPresenter {
		get => scrollableOverflowPresenter;
		private set {
			// Handlers are moved only when the presenter actually changes, so reapplying the same
			// template part never subscribes twice.
			if (scrollableOverflowPresenter != value) {
				// Cleanup old event hookups
				if (scrollableOverflowPresenter is not null)
					scrollableOverflowPresenter.ScrollOffsetChanged -= ScrollableOverflowPresenter_ScrollOffsetChanged;

				// Update the value
				scrollableOverflowPresenter = value;

				// Setup new event hookups
				if (scrollableOverflowPresenter is not null)
					scrollableOverflowPresenter.ScrollOffsetChanged += ScrollableOverflowPresenter_ScrollOffsetChanged;
			}
		}
	}

	/// <summary>
	/// Gets the element that indicates the selected tab.
	/// </summary>
	private Control? TabSelectionElement {
		get => tabSelectionElement;
		set => tabSelectionElement = value;
	}

	/// <summary>
	/// Arranges and animates the selection element.
	/// </summary>
	/// <param name="animate">A <see cref="Boolean" /> indicating whether the element is animated.</param>
	internal void ArrangeSelectionElement(bool animate) {
		// Nothing is arranged until the template parts and presenter exist; before that the
		// underline keeps its current state.
		if (this.Presenter is not null && OverflowPresenter is not null && TabSelectionElement is not null) {
			// Explicitly no animation on browser.  Encountered a strange rendering issue where if Width is animated, there's no transition and just a jump to the end width.
			if (OperatingSystem.IsBrowser())
				animate = false;

			// The selected tab comes from the templated parent; when that is not a Ribbon, the
			// underline is hidden.
			var selectedTabItem = (this.TemplatedParent as Ribbon)?.SelectedTabItem;
			if (selectedTabItem is not null) {
				var tabHeader = this.ContainerFromItem(selectedTabItem) as RibbonTabHeader;
				// The logical-ancestor check keeps a container that is no longer logically
				// parented by this control from being measured.
				if (tabHeader is not null && this.IsLogicalAncestorOf(tabHeader)) {
					// Calculate tab header offset relative to presenter
					double left = 0;
					// TransformToVisual returns null when the header and presenter share no visual
					// tree; the offset then stays 0.
					var translationOffset = tabHeader.TransformToVisual(this.Presenter);
					if (translationOffset.HasValue)
						left += translationOffset.GetValueOrDefault().Transform(new()).X;

					// Lifts the underline by the header's selection element bottom margin, so the
					// bar sits where that element would be drawn; with no selection element the
					// offset is 0.
					double top = -(tabHeader.SelectionElement?.Margin.Bottom ?? 0);
					var width = tabHeader.Bounds.Width;
					// While the pointer is over the header the underline spans the full header
					// bounds; otherwise it is inset to the content area. Example: width 80,
					// borders 1 and 1, padding 8 and 8 gives width 62 starting at left + 9.
					if (!tabHeader.IsPointerOver) {
						// Update for left border-thickness and padding not included in the width
						left += tabHeader.BorderThickness.Left + tabHeader.Padding.Left;
						width = (width - tabHeader.BorderThickness.Left - tabHeader.Padding.Left - tabHeader.Padding.Right - tabHeader.BorderThickness.Right).ClampToNonnegative();
					}

					TabSelectionElement.Opacity = 1;

					// The animation starts from the current translation (M31, M32 of the render
					// transform) and current width, so a move that begins mid-animation continues
					// from where the bar is rather than jumping back.
					var currentTransform = TabSelectionElement.RenderTransform;

					// When not animating, the same runner is used with the instant duration and no
					// easing, so the end values are always applied through one path.
					animationRunner.RunAsync(
						TabSelectionElement,
						[
							new(TranslateTransform.XProperty, currentTransform?.Value.M31 ?? 0),
							new(TranslateTransform.YProperty, currentTransform?.Value.M32 ?? 0),
							new(Layoutable.WidthProperty, TabSelectionElement.Width)
						],
						[
							new(TranslateTransform.XProperty, left),
							new(TranslateTransform.YProperty, top),
							new(Layoutable.WidthProperty, width),
						],
						animate ? AnimationSettings.Instance.StandardMoveDuration : AnimationSettings.Instance.InstantDuration,
						animate ? AnimationSettings.Instance.StandardMoveEasing : null
					);
					// Returning here skips the fallback below; every other path that reaches the
					// end hides the underline.
					return;
				}
			}

			// Reached when the ribbon has no selected tab, the container is missing, or the header
			// is no longer a logical child, so a stale underline is never left visible.
			TabSelectionElement.Opacity = 0;
		}
	}

	/// <summary>
	/// Handles the <see cref="ScrollableOverflowPresenter.ScrollOffsetChanged" /> event.
	/// </summary>
	private void ScrollableOverflowPresenter_ScrollOffsetChanged(
		object? sender,
		RoutedEventArgs e)
		=> this.ArrangeSelectionElement(true);

	/// <summary>
	/// Clears the container that was previously generated for the specified (and possibly different) item.
	/// </summary>
	/// <param name="container">The element that is being cleared.</param>
	protected override void ClearContainerForItemOverride(Control container) {
		// Every binding and value set in PrepareContainerForItemOverride is cleared here, so a
		// recycled header carries nothing over from its previous tab item.
		if (container is RibbonTabHeader tabHeader) {
			// Called more than once because initial property assignments in PrepareContainerForItemOverride aren't first assignments.
			BarsHelper.ClearCommonParentElementPropertyBindings(
				tabHeader,
				BarControlService.LabelProperty,
				BarControlService.TitleProperty,
				SelectingItemsControl.IsSelectedProperty,
				InputElement.IsEnabledProperty,
				Visual.IsVisibleProperty
			);

			// This property was bound to this control rather than to the tab item, so it is
			// cleared in its own call.
			BarsHelper.ClearCommonParentElementPropertyBindings(
				tabHeader,
				IsTabContentVisibleProperty
			);

			tabHeader.ClearValue(RibbonTabHeader.DataContextProperty);
			tabHeader.ClearValue(global::Avalonia.Automation.AutomationProperties.AutomationIdProperty);
			tabHeader.ClearValue(RibbonTabHeader.ContextualTabGroupProperty);
			tabHeader.ClearValue(RibbonTabHeader.IsFirstTabInContextualTabGroupProperty);
			tabHeader.ClearValue(RibbonTabHeader.IsLastTabInContextualTabGroupProperty);
			tabHeader.ClearValue(RibbonTabHeader.KeyProperty);
			tabHeader.ClearValue(RibbonTabHeader.KeyTipTextProperty);
			tabHeader.ClearValue(ToolTip.TipProperty);
		}

		// The base clear runs after the header-specific cleanup, mirroring the preparation order
		// in reverse.
		base.ClearContainerForItemOverride(container);
	}

	/// <summary>
	/// Creates the element that is used to display the given item.
	/// </summary>
	/// <param name="item">The item to display.</param>
	/// <param name="index">The index of the item.</param>
	/// <param name="recycleKey">The recycle key.</param>
	/// <returns>The element that is used to display the given item.</returns>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
		=> new RibbonTabHeader();

	/// <summary>
	/// When implemented in a derived class, creates or identifies the element that is used to display the given item.
	/// </summary>
	/// <param name="item">The item to check.</param>
	/// <param name="index">The index of the item.</param>
	/// <param name="recycleKey">When required, returns the recycle key.</param>
	/// <returns>Returns <c>true</c> if the item should be wrapped in a container; otherwise, <c>false</c>.</returns>
	protected override bool NeedsContainerOverride(object item, int index, out object? recycleKey) {
		// A RibbonTabHeader supplied directly as an item is used as its own container and is never
		// recycled.
		if (item is RibbonTabHeader) {
			recycleKey = null; // Indicates predefined container
			return false;
		}
		else {
			// All other items share the default recycle key, so any recycled RibbonTabHeader can
			// serve any tab item.
			recycleKey = DefaultRecycleKey;
			return true;
		}
	}

	/// <summary>
	/// Handles when the template is applied.
	/// </summary>
	/// <param name="e">The arguments for the event.</param>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);

		// Get throws when a part is missing, matching the IsRequired template part declarations.
		MinimizedPopup = e.NameScope.Get<Popup>("PART_MinimizedPopup");
		// Going through the property setter moves the scroll-offset handler from any previous
		// presenter to the new one.
		OverflowPresenter = e.NameScope.Get<ScrollableOverflowPresenter>("PART_OverflowPresenter");
		TabSelectionElement = e.NameScope.Get<Control>("PART_TabSelectionElement");
	}

	/// <summary>
	/// Returns an automation peer for this instance.
	/// </summary>
	/// <returns>The automation peer.</returns>
	protected override AutomationPeer OnCreateAutomationPeer()
		=> new RibbonTabHeaderItemsControlAutomationPeer(this);

	/// <summary>
	/// Handles when the element is loaded and size should be calculated.
	/// </summary>
	/// <param name="e">The arguments for the routed event.</param>
	protected override void OnLoaded(RoutedEventArgs e) {
		base.OnLoaded(e);
		// The first placement is not animated so the underline does not slide in from the origin
		// on load.
		this.ArrangeSelectionElement(false);
	}

	/// <summary>
	/// Prepares the container for its item.
	/// </summary>
	/// <param name="container">The container.</param>
	/// <param name="item">The data item of this container.</param>
	/// <param name="index">The index of the item.</param>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
		// Only generated RibbonTabHeader containers for RibbonTabItem items are bound; other
		// combinations are left to the base implementation.
		if (container is RibbonTabHeader tabHeader) {
			// If we've got a tab item...
			if (item is RibbonTabItem tabItem) {
				// Synchronize common properties from the parent element 
				BarsHelper.BindToCommonPropertiesFromParentElement(
					tabHeader,
					tabItem,
					BarControlService.LabelProperty,
					BarControlService.TitleProperty,
					SelectingItemsControl.IsSelectedProperty,
					InputElement.IsEnabledProperty,
					Visual.IsVisibleProperty
				);

				// Tab content visibility flows from this control to each header, not from the tab
				// item.
				BarsHelper.BindToPropertiesFromParentElement(
					tabHeader,
					this,
					IsTabContentVisibleProperty
				);

				// Bind remainder properties that we know should point back to the tab item
				tabHeader.SetCurrentValue(RibbonTabHeader.DataContextProperty, item);
				// These one-way bindings point each header at its tab item's key, key tip, group
				// placement and header tooltip; each must have a matching ClearValue in
				// ClearContainerForItemOverride.
				tabHeader.BindToProperty(global::Avalonia.Automation.AutomationProperties.AutomationIdProperty, tabItem, global::Avalonia.Automation.AutomationProperties.AutomationIdProperty);
				tabHeader.BindToProperty(RibbonTabHeader.ContextualTabGroupProperty, tabItem, RibbonTabItem.ContextualTabGroupProperty);
				tabHeader.BindToProperty(RibbonTabHeader.IsFirstTabInContextualTabGroupProperty, tabItem, RibbonTabItem.IsFirstTabInContextualTabGroupProperty);
				tabHeader.BindToProperty(RibbonTabHeader.IsLastTabInContextualTabGroupProperty, tabItem, RibbonTabItem.IsLastTabInContextualTabGroupProperty);
				tabHeader.BindToProperty(RibbonTabHeader.KeyProperty, tabItem, RibbonTabItem.KeyProperty);
				tabHeader.BindToProperty(RibbonTabHeader.KeyTipTextProperty, tabItem, RibbonTabItem.KeyTipTextProperty);
				tabHeader.BindToProperty(ToolTip.TipProperty, tabItem, RibbonTabItem.HeaderToolTipProperty);
			}
		}

		base.PrepareContainerForItemOverride(container, item, index);
	}

	#region Override Methods
	/// <summary>
	/// Returns a <see cref="System.String" /> that represents the current <see cref="System.Object" />.
	/// </summary>
	/// <returns>A <see cref="System.String" /> that represents the current <see cref="System.Object" />.</returns>
	public override string ToString()
		=> $"{this.GetType().FullName}[{this.Items.Count} tabs]";

	/// <summary>
	/// Gets or sets whether tab content is visible.
	/// </summary>
	/// <value>
	/// <see langword="true" /> if tab content is visible; otherwise, <see langword="false" />.
	/// </value>
	public bool IsTabContentVisible {
		get => GetValue(IsTabContentVisibleProperty);
		set => SetValue(IsTabContentVisibleProperty, value);
	}

	/// <summary>
	/// Gets the <see cref="IsTabContentVisibleProperty" /> value for the specified <see cref="AvaloniaObject" />.
	/// </summary>
	/// <param name="obj">The <see cref="AvaloniaObject" /> to which the attached property is written.</param>
	/// <returns>The value of the <see cref="IsTabContentVisibleProperty" /> attached property for the target element.</returns>
	public static bool GetIsTabContentVisible(AvaloniaObject obj)
		=> obj.GetValue(IsTabContentVisibleProperty);

	/// <summary>
	/// Sets the <see cref="IsTabContentVisibleProperty" /> value for the specified <see cref="AvaloniaObject" />.
	/// </summary>
	/// <param name="obj">The <see cref="AvaloniaObject" /> to which the attached property is written.</param>
	/// <param name="value">The property value to set.</param>
	public static void SetIsTabContentVisible(
		AvaloniaObject obj,
		bool value)
		=> obj.SetValue(IsTabContentVisibleProperty, value);

	#endregion

	#region Popup Methods/Properties
	/// <summary>
	/// Gets the minimized popup.
	/// </summary>
	private Popup? MinimizedPopup {
		get => minimizedPopup;
		set => minimizedPopup = value;
	}

	/// <summary>
	/// Gets or sets whether the popup was opened via keyboard navigation.
	/// </summary>
	internal bool WasPopupOpenedWithKeyboard {
		get => wasPopupOpenedWithKeyboard;
		set => wasPopupOpenedWithKeyboard = value;
	}

	/// <summary>
	/// Gets or sets whether the minimized popup is open.
	/// </summary>
	public bool IsMinimizedPopupOpen {
		get => GetValue(IsMinimizedPopupOpenProperty);
		set => SetValue(IsMinimizedPopupOpenProperty, value);
	}

	/// <summary>
	/// Gets or sets the background of the minimized popup.
	/// </summary>
	public IBrush? MinimizedPopupBackground {
		get => GetValue(MinimizedPopupBackgroundProperty);
		set => SetValue(MinimizedPopupBackgroundProperty, value);
	}

	/// <summary>
	/// Gets or sets the content of the minimized popup.
	/// </summary>
	public object? MinimizedPopupContent {
		get => GetValue(MinimizedPopupContentProperty);
		set => SetValue(MinimizedPopupContentProperty, value);
	}

	/// <summary>
	/// Gets or sets the corner radius of the minimized popup.
	/// </summary>
	public CornerRadius MinimizedPopupCornerRadius {
		get => GetValue(MinimizedPopupCornerRadiusProperty);
		set => SetValue(MinimizedPopupCornerRadiusProperty, value);
	}

	/// <summary>
	/// Gets or sets the foreground of the minimized popup.
	/// </summary>
	public IBrush? MinimizedPopupForeground {
		get => GetValue(MinimizedPopupForegroundProperty);
		set => SetValue(MinimizedPopupForegroundProperty, value);
	}

	/// <summary>
	/// Focuses the content of the control in the minimized popup.
	/// </summary>
	/// <returns>An <see cref="InputElement" />.</returns>
	private InputElement? FocusMinimizedPopupContent() {
		// Returns null when there is no popup, no child, no focusable descendant, or focus is
		// refused.
		var content = MinimizedPopup?.Child?.GetFirstFocusableVisualDescendant();

		// Try to focus the sub-element
		if (content?.Focus() == true)
			return content;

		return null;
	}

	/// <summary>
	/// Occurs when the <see cref="IsMinimizedPopupOpenProperty" /> value changes.
	/// </summary>
	private void OnIsMinimizedPopupOpenChanged() {
		using var _ = logger?.BeginScope();

		// The popup is sized before it opens so it appears at the ribbon's width instead of
		// resizing after display.
		if (IsMinimizedPopupOpen) {
			this.ResizeMinimizedPopup();
			MinimizedPopup?.Open();
			// Focusing is deferred to Loaded priority because the popup content is not yet in a
			// focusable state right after Open.
			Dispatcher.UIThread.InvokeAsync(FocusMinimizedPopupContent, DispatcherPriority.Loaded);
		}
		else
			MinimizedPopup?.Close();
	}

	/// <summary>
	/// Resizes the minimized popup.
	/// </summary>
	private void ResizeMinimizedPopup() {
		using var _ = logger?.BeginScope();
		var popup = MinimizedPopup;
		if (popup is not null) {
			// Sizing needs the parent panel; if this control is not hosted in a Panel, the popup
			// keeps its previous width and placement target.
			var tabHeaderPanel = this.Parent as Panel;

			// Account for ribbon margin values
			if (tabHeaderPanel is not null) {
				var margin = new Thickness();

				var ribbon = tabHeaderPanel.TemplatedParent as Ribbon;
				if (ribbon is not null) {
					// Only the ribbon's horizontal margins are used, since they widen the popup
					// and the vertical ones do not.
					margin = new(ribbon.Margin.Left, 0, ribbon.Margin.Right, 0);
					// Anchoring to the ribbon rather than the header row lines the popup up with
					// the ribbon's edges.
					popup.PlacementTarget = ribbon;
				}

				var popupChild = popup.Child;
				if (popupChild is not null)
					popupChild.Width = margin.Left + tabHeaderPanel.Bounds.Width + margin.Right;
			}
		}
	}
	#endregion
}
