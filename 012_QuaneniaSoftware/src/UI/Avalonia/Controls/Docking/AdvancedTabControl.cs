namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

using Automation.Peers;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Collections;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Controls.Presenters;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Controls.Templates;
using global::Avalonia.Data;
using global::Avalonia.Input;
using global::Avalonia.Interactivity;
using global::Avalonia.Layout;
using global::Avalonia.Media;
using global::Avalonia.Styling;
using global::Avalonia.Threading;
using global::Avalonia.VisualTree;
using Primitives;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using QuaneniaSoftware;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Logging;
using QuaneniaSoftware.UI.Avalonia.Animation;
using QuaneniaSoftware.UI.Avalonia.Input;
using QuaneniaSoftware.UI.Avalonia.Themes;
using AnimatedPanelBase = QuaneniaSoftware.UI.Avalonia.Controls.Primitives.AnimatedPanelBase;

/// <summary>
/// Represents a tabbed content area that provides borderless tabs and supports enhanced dragging and restructuring.
/// </summary>
[TemplatePart("PART_ButtonsPanel", typeof(Panel))]
[TemplatePart("PART_HeaderPresenter", typeof(ScrollableOverflowPresenter))]
[TemplatePart("PART_MenuButton", typeof(Button))]
[TemplatePart("PART_NewTabButton", typeof(Primitives.NewTabButton))]
[TemplatePart("PART_SelectedContentPresenter", typeof(ContentPresenter))]
[PseudoClasses(":active", ":overflowed", ":left", ":top", ":right", ":bottom")]
public class AdvancedTabControl : TabControl {

	/// <summary>
	/// Identifies the <c>ActivateNextTabKeyGesture</c> property.
	/// </summary>
	public static readonly StyledProperty<KeyGesture?> ActivateNextTabKeyGestureProperty =
		AvaloniaProperty.Register<AdvancedTabControl, KeyGesture?>(
			nameof(ActivateNextTabKeyGesture),
			getDefaultActivateNextTabKeyGesture()
		);

	/// <summary>
	/// Identifies the <c>ActivateNormalTabKeyModifiers</c> property.
	/// </summary>
	public static readonly StyledProperty<KeyModifiers> ActivateNormalTabKeyModifiersProperty =
		AvaloniaProperty.Register<AdvancedTabControl, KeyModifiers>(
			nameof(ActivateNormalTabKeyModifiers),
			KeyModifiers.Control
		);

	/// <summary>
	/// Identifies the <c>ActivatePinnedTabKeyModifiers</c> property.
	/// </summary>
	public static readonly StyledProperty<KeyModifiers> ActivatePinnedTabKeyModifiersProperty =
		AvaloniaProperty.Register<AdvancedTabControl, KeyModifiers>(
			nameof(ActivatePinnedTabKeyModifiers),
			KeyModifiers.Control | KeyModifiers.Alt
		);

	/// <summary>
	/// Identifies the <c>ActivatePreviewTabKeyModifiers</c> property.
	/// </summary>
	public static readonly StyledProperty<KeyModifiers> ActivatePreviewTabKeyModifiersProperty =
		AvaloniaProperty.Register<AdvancedTabControl, KeyModifiers>(
			nameof(ActivatePreviewTabKeyModifiers),
			KeyModifiers.Control | KeyModifiers.Shift
		);

	/// <summary>
	/// Identifies the <c>ActivatePreviousTabKeyGesture</c> property.
	/// </summary>
	public static readonly StyledProperty<KeyGesture?> ActivatePreviousTabKeyGestureProperty =
		AvaloniaProperty.Register<AdvancedTabControl, KeyGesture?>(
			nameof(ActivatePreviousTabKeyGesture),
			getDefaultActivatePreviousTabKeyGesture()
		);

	/// <summary>
	/// Identifies the <see cref="AreScrollButtonsVisible"/> property.
	/// </summary>
	public static readonly DirectProperty<AdvancedTabControl, bool> AreScrollButtonsVisibleProperty =
		AvaloniaProperty.RegisterDirect<AdvancedTabControl, bool>(nameof(AreScrollButtonsVisible),
			o => o.AreScrollButtonsVisible);

	/// <summary>
	/// Identifies the <c>AreTabEmbeddedButtonsAlwaysVisible</c> property.
	/// </summary>
	public static readonly StyledProperty<bool> AreTabEmbeddedButtonsAlwaysVisibleProperty =
		AvaloniaProperty.Register<AdvancedTabControl, bool>(
			nameof(AreTabEmbeddedButtonsAlwaysVisible));

	/// <summary>
	/// Identifies the <c>CanTabsCloseOnMiddleClick</c> property.
	/// </summary>
	public static readonly StyledProperty<bool> CanTabsCloseOnMiddleClickProperty =
		AvaloniaProperty.Register<AdvancedTabControl, bool>(
			nameof(CanTabsCloseOnMiddleClick));

	/// <summary>
	/// Identifies the <c>CanTabsDrag</c> property.
	/// </summary>
	public static readonly StyledProperty<bool> CanTabsDragProperty =
		AvaloniaProperty.Register<AdvancedTabControl, bool>(
			nameof(CanTabsDrag));

	/// <summary>
	/// Identifies the <c>CanTabsHighlightOnPointerOverWhenInactive</c> property.
	/// </summary>
	public static readonly StyledProperty<bool>
		CanTabsHighlightOnPointerOverWhenInactiveProperty =
			AvaloniaProperty.Register<AdvancedTabControl, bool>(
				nameof(CanTabsHighlightOnPointerOverWhenInactive));

	/// <summary>
	/// Identifies the <c>CanTabsPin</c> property.
	/// </summary>
	public static readonly StyledProperty<bool> CanTabsPinProperty =
		AvaloniaProperty.Register<AdvancedTabControl, bool>(
			nameof(CanTabsPin));

	/// <summary>
	/// Identifies the <c>CanTabsPromote</c> property.
	/// </summary>
	public static readonly StyledProperty<bool> CanTabsPromoteProperty =
		AvaloniaProperty.Register<AdvancedTabControl, bool>(
			nameof(CanTabsPromote),
			true);

	/// <summary>
	/// Identifies the <c>CanTabsSelectOnDragOver</c> property.
	/// </summary>
	public static readonly StyledProperty<bool> CanTabsSelectOnDragOverProperty =
		AvaloniaProperty.Register<AdvancedTabControl, bool>(
			nameof(CanTabsSelectOnDragOver),
			true);

	/// <summary>
	/// Identifies the <c>EmbeddedButtonTheme</c> property.
	/// </summary>
	public static readonly StyledProperty<ControlTheme> EmbeddedButtonThemeProperty =
		AvaloniaProperty.Register<AdvancedTabControl, ControlTheme>(
			nameof(EmbeddedButtonTheme));

	/// <summary>
	/// Identifies the <c>HasNewTabButton</c> property.
	/// </summary>
	public static readonly StyledProperty<bool> HasNewTabButtonProperty =
		AvaloniaProperty.Register<AdvancedTabControl, bool>(
			nameof(HasNewTabButton));

	/// <summary>
	/// Identifies the <c>HasTabCloseButtons</c> property.
	/// </summary>
	public static readonly StyledProperty<bool> HasTabCloseButtonsProperty =
		AvaloniaProperty.Register<AdvancedTabControl, bool>(
			nameof(HasTabCloseButtons));

	/// <summary>
	/// Identifies the <c>HasTabIcons</c> property.
	/// </summary>
	public static readonly StyledProperty<bool> HasTabIconsProperty =
		AvaloniaProperty.Register<AdvancedTabControl, bool>(
			nameof(HasTabIcons));

	/// <summary>
	/// Identifies the <c>HeaderBackground</c> property.
	/// </summary>
	public static readonly StyledProperty<IBrush?> HeaderBackgroundProperty =
		AvaloniaProperty.Register<AdvancedTabControl, IBrush?>(
			nameof(HeaderBackground));

	/// <summary>
	/// Identifies the <c>HighlightBrush</c> property.
	/// </summary>
	public static readonly StyledProperty<IBrush?> HighlightBrushProperty =
		AvaloniaProperty.Register<AdvancedTabControl, IBrush?>(
			nameof(HighlightBrush),
			coerce: (obj, brush) => {
				// A null brush falls back to the selected tab's border brush. A transparent border
				// brush becomes unset, so the template's own default applies instead.
				if (brush is null)
					if (obj is AdvancedTabControl tabControl)
						if (tabControl.SelectedItem is { } selectedItem) {
							// The selected item may itself be the tab, or it may be a data item
							// that has a generated container.
							var selectedTabItem = selectedItem as AdvancedTabItem ??
								tabControl.ContainerFromItem(selectedItem) as AdvancedTabItem;
							if (selectedTabItem is not null)
								return selectedTabItem.EffectiveBorderBrush.ToUnsetBrushIfTransparentBrush();
						}
				return brush;
			});

	/// <summary>
	/// Identifies the <c>HighlightThickness</c> property.
	/// </summary>
	public static readonly StyledProperty<Thickness> HighlightThicknessProperty =
		AvaloniaProperty.Register<AdvancedTabControl, Thickness>(
			nameof(HighlightThickness));

	/// <summary>
	/// Identifies the <c>IsActive</c> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsActiveProperty =
		AvaloniaProperty.Register<AdvancedTabControl, bool>(
			nameof(IsActive));

	/// <summary>
	/// Identifies the <c>IsAnimationEnabled</c> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsAnimationEnabledProperty =
		ThemeProperties.IsAnimationEnabledProperty.AddOwner<AdvancedTabControl>();

	/// <summary>
	/// Identifies the <c>IsMenuButtonVisible</c> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsMenuButtonVisibleProperty =
		AvaloniaProperty.Register<AdvancedTabControl, bool>(
			nameof(IsMenuButtonVisible));

	/// <summary>
	/// Identifies the <c>IsOverflowed</c> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsOverflowedProperty =
		AvaloniaProperty.Register<AdvancedTabControl, bool>(
			nameof(IsOverflowed));

	/// <summary>
	/// Identifies the <c>IsTabContentHorizontal</c> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsTabContentHorizontalProperty =
		AvaloniaProperty.Register<AdvancedTabControl, bool>(
			nameof(IsTabContentHorizontal),
			true);

	/// <summary>
	/// Identifies the <c>IsTabKeyboardAccessEnabled</c> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsTabKeyboardAccessEnabledProperty =
		AvaloniaProperty.Register<AdvancedTabControl, bool>(
			nameof(IsTabKeyboardAccessEnabled),
			true);

	/// <summary>
	/// Identifies the <c>IsTabKeyboardSwitchingEnabled</c> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsTabKeyboardSwitchingEnabledProperty =
		AvaloniaProperty.Register<AdvancedTabControl, bool>(
			nameof(IsTabKeyboardSwitchingEnabled),
			true);

	/// <summary>
	/// Identifies the <c>IsTabStripVisible</c> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsTabStripVisibleProperty =
		AvaloniaProperty.Register<AdvancedTabControl, bool>(
			nameof(IsTabStripVisible),
			true);

	/// <summary>
	/// Identifies the <c>MaxTabExtent</c> property.
	/// </summary>
	public static readonly StyledProperty<double> MaxTabExtentProperty =
		AvaloniaProperty.Register<AdvancedTabControl, double>(
			nameof(MaxTabExtent),
			260d);

	/// <summary>
	/// Identifies the <c>MenuButtonContentTemplate</c> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> MenuButtonContentTemplateProperty =
		AvaloniaProperty.Register<AdvancedTabControl, IDataTemplate?>(
			nameof(MenuButtonContentTemplate));

	/// <summary>
	/// Identifies the <c>MinTabExtent</c> property.
	/// </summary>
	public static readonly StyledProperty<double> MinTabExtentProperty =
		AvaloniaProperty.Register<AdvancedTabControl, double>(
			nameof(MinTabExtent),
			30d);

	/// <summary>
	/// Identifies the <c>OverflowMenuButtonContentTemplate</c> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> OverflowMenuButtonContentTemplateProperty =
		AvaloniaProperty.Register<AdvancedTabControl, IDataTemplate?>(
			nameof(OverflowMenuButtonContentTemplate));

	/// <summary>
	/// Identifies the <c>NewTabButtonTheme</c> property.
	/// </summary>
	public static readonly StyledProperty<ControlTheme> NewTabButtonThemeProperty =
		AvaloniaProperty.Register<AdvancedTabControl, ControlTheme>(
			nameof(NewTabButtonTheme));

	/// <summary>
	/// Identifies the <c>ScrollBackwardButtonContentTemplate</c> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?>
		ScrollBackwardButtonContentTemplateProperty =
			AvaloniaProperty.Register<AdvancedTabControl, IDataTemplate?>(
				nameof(ScrollBackwardButtonContentTemplate));

	/// <summary>
	/// Identifies the <c>ScrollForwardButtonContentTemplate</c> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> ScrollForwardButtonContentTemplateProperty =
		AvaloniaProperty.Register<AdvancedTabControl, IDataTemplate?>(
			nameof(ScrollForwardButtonContentTemplate));

	/// <summary>
	/// Identifies the <c>TabCornerRadius</c> property.
	/// </summary>
	public static readonly StyledProperty<CornerRadius> TabCornerRadiusProperty =
		AvaloniaProperty.Register<AdvancedTabControl, CornerRadius>(
			nameof(TabCornerRadius));

	/// <summary>
	/// Identifies the <c>TabFarSlantExtent</c> property.
	/// </summary>
	public static readonly StyledProperty<double> TabFarSlantExtentProperty =
		AvaloniaProperty.Register<AdvancedTabControl, double>(
			nameof(TabFarSlantExtent));

	/// <summary>
	/// Identifies the <c>TabNearSlantExtent</c> property.
	/// </summary>
	public static readonly StyledProperty<double> TabNearSlantExtentProperty =
		AvaloniaProperty.Register<AdvancedTabControl, double>(
			nameof(TabNearSlantExtent));

	/// <summary>
	/// Identifies the <c>TabOverflowBehavior</c> property.
	/// </summary>
	public static readonly StyledProperty<TabOverflowBehavior> TabOverflowBehaviorProperty =
		AvaloniaProperty.Register<AdvancedTabControl, TabOverflowBehavior>(
			nameof(TabOverflowBehavior),
			TabOverflowBehavior.Shrink);

	/// <summary>
	/// Identifies the <c>TabPadding</c> property.
	/// </summary>
	public static readonly StyledProperty<Thickness> TabPaddingProperty =
		AvaloniaProperty.Register<AdvancedTabControl, Thickness>(
			nameof(TabPadding),
			new Thickness(5, 2, 5, 2));

	/// <summary>
	/// Identifies the <c>TabSpacing</c> property.
	/// </summary>
	public static readonly StyledProperty<double> TabSpacingProperty =
		AvaloniaProperty.Register<AdvancedTabControl, double>(
			nameof(TabSpacing));

	/// <summary>
	/// Occurs when the menu is opening.
	/// </summary>
	public event EventHandler<AdvancedTabControlMenuEventArgs>? MenuOpening;

	/// <summary>
	/// Occurs when a new tab is requested.
	/// </summary>
	public event EventHandler? NewTabRequested;

	/// <summary>
	/// Occurs when a tab is about to be closed.
	/// </summary>
	/// <remarks>Implement this event to prevent user actions from automatically closing a tab.</remarks>
	public event EventHandler<AdvancedTabItemEventArgs>? TabClosing;

	/// <summary>
	/// Occurs when a tab drag is about to leave the tab strip.
	/// </summary>
	internal event EventHandler<TabDragStartingEventArgs>? TabDragStarting;

	/// <summary>
	/// Occurs when dragging has moved and the tabs have been repositioned.
	/// </summary>
	public event EventHandler<AdvancedTabItemEventArgs>? TabDragReordered;

	private static readonly Logger logger = LoggerFactory.DefaultInstance.CreateLogger<AdvancedTabControl>();

	private Button? menuButton;
	private DelegateCommand<object?>? requestNewTabCommand;
	private DelegateCommand<object?>? selectItemCommand;
	private AdvancedTabPanel? tabPanel;
	private TabDragOperation? dragOperation;

	// Template controls
	private Panel? buttonsPanel;
	private Primitives.NewTabButton? newTabButton;
	private ContentPresenter? selectedContentPresenter;
	private bool areScrollButtonsVisible;
	private ScrollableOverflowPresenter? headerPresenter;
	private AdvancedTabControlTemplateSettings? templateSettings;
	private readonly DockingAnimationHelper newTabButtonAnimator = new();

	static AdvancedTabControl() {
		HasNewTabButtonProperty.Changed.AddClassHandler<AdvancedTabControl>((x, _) => x.OnTabStripSizePropertiesChanged());
		MaxTabExtentProperty.Changed.AddClassHandler<AdvancedTabControl>((x, _) => x.OnTabStripSizePropertiesChanged());
		MinTabExtentProperty.Changed.AddClassHandler<AdvancedTabControl>((x, _) => x.OnTabStripSizePropertiesChanged());
		TabPaddingProperty.Changed.AddClassHandler<AdvancedTabControl>((x, _) => x.OnTabStripSizePropertiesChanged());
		TabSpacingProperty.Changed.AddClassHandler<AdvancedTabControl>((x, _) => x.OnTabStripSizePropertiesChanged());
		HasTabCloseButtonsProperty.Changed.AddClassHandler<AdvancedTabControl>((x, _) => x.OnHasTabCloseButtonsChanged());
		HasTabIconsProperty.Changed.AddClassHandler<AdvancedTabControl>((x, _) => x.OnHasTabIconsChanged());
		IsActiveProperty.Changed.AddClassHandler<AdvancedTabControl>((x, _) => x.OnIsActiveChanged());
		IsOverflowedProperty.Changed.AddClassHandler<AdvancedTabControl>((x, _) => x.UpdatePseudoClasses());
		IsTabStripVisibleProperty.Changed.AddClassHandler<AdvancedTabControl>((x, _) => x.UpdateCorners());
		TabOverflowBehaviorProperty.Changed.AddClassHandler<AdvancedTabControl>((x, _) => x.TabOverflowBehavior_OnChanged());
		TabStripPlacementProperty.Changed.AddClassHandler<AdvancedTabControl>((x, _) => x.OnTabStripPlacementChanged());
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="AdvancedTabControl"/> class.
	/// </summary>
	public AdvancedTabControl() {
		QuaneniaSoftware.Properties.Docking.AssemblyInfo.Instance.ValidateLicense(this);
		this.SelectionChanged += this.OnBaseSelectionChanged;
		this.UpdatePseudoClasses();
	}

	/// <summary>
	/// Moves to and activates the tab item located immediately after the currently selected tab item, or cycling to the first tab item when there are no following tab items.
	/// </summary>
	public bool ActivateNextTab() => this.ActivateAdjacentTab(true);

	/// <summary>
	/// Moves to and activates the tab item located immediately before the currently selected tab item, or cycling to the last tab item when there are no preceding tab items.
	/// </summary>
	public bool ActivatePreviousTab() => this.ActivateAdjacentTab(false);

	/// <summary>
	/// Gets a value indicating whether scroll buttons are visible.
	/// </summary>
	public bool AreScrollButtonsVisible {
		get => this.areScrollButtonsVisible;
		private set => this.SetAndRaise(AreScrollButtonsVisibleProperty, ref this.areScrollButtonsVisible, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether a tabs embedded buttons should be always visible, which is useful for touch devices.
	/// </summary>
	public bool AreTabEmbeddedButtonsAlwaysVisible {
		get => this.GetValue(AreTabEmbeddedButtonsAlwaysVisibleProperty);
		set => this.SetValue(AreTabEmbeddedButtonsAlwaysVisibleProperty, value);
	}

	/// <summary>
	/// Arranges the content of the <see cref="SelectingItemsControl"/>.
	/// </summary>
	/// <param name="finalSize">The size that the items control computed during the measure pass of the layout process.</param>
	/// <returns>The actual size that is used after the <see cref="SelectingItemsControl"/> element is arranged in layout.</returns>
	protected override Size ArrangeOverride(Size finalSize) {
		var returnValue = base.ArrangeOverride(finalSize);
		this.UpdateCorners();
		return returnValue;
	}

	/// <summary>
	/// Gets or sets a value indicating whether tabs can close on a middle mouse click.
	/// </summary>
	public bool CanTabsCloseOnMiddleClick {
		get => this.GetValue(CanTabsCloseOnMiddleClickProperty);
		set => this.SetValue(CanTabsCloseOnMiddleClickProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether tabs can be dragged around the control.
	/// </summary>
	public bool CanTabsDrag {
		get => this.GetValue(CanTabsDragProperty);
		set => this.SetValue(CanTabsDragProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether tabs can highlight when the pointer is over them when the tab control is inactive.
	/// </summary>
	public bool CanTabsHighlightOnPointerOverWhenInactive {
		get => this.GetValue(CanTabsHighlightOnPointerOverWhenInactiveProperty);
		set => this.SetValue(CanTabsHighlightOnPointerOverWhenInactiveProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether tabs can be pinned.
	/// </summary>
	public bool CanTabsPin {
		get => this.GetValue(CanTabsPinProperty);
		set => this.SetValue(CanTabsPinProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether tabs can have their layout kind changed based on the surrounding state.
	/// </summary>
	public bool CanTabsPromote {
		get => this.GetValue(CanTabsPromoteProperty);
		set => this.SetValue(CanTabsPromoteProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether tabs cause selection when dragged over them.
	/// </summary>
	public bool CanTabsSelectOnDragOver {
		get => this.GetValue(CanTabsSelectOnDragOverProperty);
		set => this.SetValue(CanTabsSelectOnDragOverProperty, value);
	}

	/// <summary>
	/// Clears the specified element that is the container for the specified item.
	/// </summary>
	/// <param name="container">The element to clear.</param>
	protected override void ClearContainerForItemOverride(Control container) {
		if (container is AdvancedTabItem tabItem) {
			// A tab that is being moved by a drag keeps its bindings and values, because it is put
			// back into Items straight away.
			if (tabItem.IsDraggingChild)
				return;

			tabItem.ClearValue(AdvancedTabItem.AreEmbeddedButtonsAlwaysVisibleProperty);
			tabItem.ClearValue(AdvancedTabItem.CanHighlightOnPointerOverWhenInactiveProperty);
			tabItem.ClearValue(AdvancedTabItem.CanPinProperty);
			tabItem.ClearValue(AdvancedTabItem.CanPromoteProperty);
			tabItem.ClearValue(AdvancedTabItem.ContextContentProperty);
			tabItem.ClearValue(TemplatedControl.CornerRadiusProperty);
			tabItem.ClearValue(AdvancedTabItem.EmbeddedButtonThemeProperty);
			tabItem.ClearValue(AdvancedTabItem.FarSlantExtentProperty);
			tabItem.ClearValue(AdvancedTabItem.IsContentHorizontalProperty);
			tabItem.ClearValue(AdvancedTabItem.NearSlantExtentProperty);
			tabItem.ClearValue(TemplatedControl.PaddingProperty);
		}
		// This undoes the DataContext that PrepareContainerForItemOverride set, so a recycled
		// container does not keep a stale item.
		container.DataContext = null;
		base.ClearContainerForItemOverride(container);
	}

	/// <summary>
	/// Gets or sets the theme of tab embedded buttons.
	/// </summary>
	public ControlTheme? EmbeddedButtonTheme {
		get => this.GetValue(EmbeddedButtonThemeProperty);
		set => this.SetValue(EmbeddedButtonThemeProperty, value);
	}

	/// <summary>
	/// Creates or identifies the element that is used to display the given item.
	/// </summary>
	/// <returns>The element that is used to display the given item.</returns>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
		=> new AdvancedTabItem();

	/// <summary>
	/// Gets or sets a value indicating whether a new tab button is shown in the tab strip.
	/// </summary>
	public bool HasNewTabButton {
		get => this.GetValue(HasNewTabButtonProperty);
		set => this.SetValue(HasNewTabButtonProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether tabs have close buttons.
	/// </summary>
	public bool HasTabCloseButtons {
		get => this.GetValue(HasTabCloseButtonsProperty);
		set => this.SetValue(HasTabCloseButtonsProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether tabs display their icon.
	/// </summary>
	public bool HasTabIcons {
		get => this.GetValue(HasTabIconsProperty);
		set => this.SetValue(HasTabIconsProperty, value);
	}

	/// <summary>
	/// Gets or sets the background <see cref="IBrush"/> of the header.
	/// </summary>
	public IBrush? HeaderBackground {
		get => this.GetValue(HeaderBackgroundProperty);
		set => this.SetValue(HeaderBackgroundProperty, value);
	}

	/// <summary>
	/// Gets or sets the thickness applied to the highlight for a selected item by its location.
	/// </summary>
	public Thickness HighlightThickness {
		get => this.GetValue(HighlightThicknessProperty);
		set => this.SetValue(HighlightThicknessProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the tab control is active.
	/// </summary>
	public bool IsActive {
		get => this.GetValue(IsActiveProperty);
		set => this.SetValue(IsActiveProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether the menu button is visible.
	/// </summary>
	public bool IsMenuButtonVisible {
		get => this.GetValue(IsMenuButtonVisibleProperty);
		private set => this.SetValue(IsMenuButtonVisibleProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether the control is overflowed by its content.
	/// </summary>
	public bool IsOverflowed {
		get => this.GetValue(IsOverflowedProperty);
		private set => this.SetValue(IsOverflowedProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the tab content is horizontal.
	/// </summary>
	public bool IsTabContentHorizontal {
		get => this.GetValue(IsTabContentHorizontalProperty);
		set => this.SetValue(IsTabContentHorizontalProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether tab keyboard access is enabled.
	/// </summary>
	public bool IsTabKeyboardAccessEnabled {
		get => this.GetValue(IsTabKeyboardAccessEnabledProperty);
		set => this.SetValue(IsTabKeyboardAccessEnabledProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether tab keyboard switching is enabled.
	/// </summary>
	public bool IsTabKeyboardSwitchingEnabled {
		get => this.GetValue(IsTabKeyboardSwitchingEnabledProperty);
		set => this.SetValue(IsTabKeyboardSwitchingEnabledProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the tab strip is visible.
	/// </summary>
	public bool IsTabStripVisible {
		get => this.GetValue(IsTabStripVisibleProperty);
		set => this.SetValue(IsTabStripVisibleProperty, value);
	}

	/// <summary>
	/// Gets or sets the maximum tab extent.
	/// </summary>
	public double MaxTabExtent {
		get => this.GetValue(MaxTabExtentProperty);
		set => this.SetValue(MaxTabExtentProperty, value);
	}

	/// <summary>
	/// Gets or sets the content template of the menu button.
	/// </summary>
	/// <remarks>This field is typically used to allow the developer to assign a custom <see cref="IDataTemplate"/> (such as an icon) for the menu button.</remarks>
	public IDataTemplate? MenuButtonContentTemplate {
		get => this.GetValue(MenuButtonContentTemplateProperty);
		set => this.SetValue(MenuButtonContentTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets the minimum tab extent.
	/// </summary>
	/// <remarks>Setting a larger value than a calculated extent will make the tab use the larger value instead.</remarks>
	public double MinTabExtent {
		get => this.GetValue(MinTabExtentProperty);
		set => this.SetValue(MinTabExtentProperty, value);
	}

	/// <summary>
	/// Gets or sets the theme of the new tab button.
	/// </summary>
	public ControlTheme? NewTabButtonTheme {
		get => this.GetValue(NewTabButtonThemeProperty);
		set => this.SetValue(NewTabButtonThemeProperty, value);
	}

	/// <summary>
	/// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="TemplatedControl.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
	/// </summary>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);
		// The panel is set to null here because it is not a template part. It is assigned again
		// from outside when it becomes available.
		this.TabPanel = null;
		this.ButtonsPanel = e.NameScope.Find<Panel>("PART_ButtonsPanel");
		this.HeaderPresenter = e.NameScope.Find<ScrollableOverflowPresenter>("PART_HeaderPresenter");
		this.MenuButton = e.NameScope.Find<Button>("PART_MenuButton");
		this.NewTabButton = e.NameScope.Find<Primitives.NewTabButton>("PART_NewTabButton");
		this.SelectedContentPresenter = e.NameScope.Find<ContentPresenter>("PART_SelectedContentPresenter");
		this.BindTemplateSettings();
		// The highlight coerces against the selected tab, which may only exist now that the
		// template is applied.
		this.CoerceValue(HighlightBrushProperty);
	}

	/// <summary>
	/// Returns class-specific <see cref="AutomationPeer"/> implementations for the Avalonia automation infrastructure.
	/// </summary>
	/// <returns>A class-specific <see cref="AutomationPeer"/> subclass.</returns>
	protected override AutomationPeer OnCreateAutomationPeer() => new AdvancedTabControlAutomationPeer(this);

	/// <summary>
	/// Invoked before an <see cref="InputElement.KeyDownEvent"/> event occurs.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected override void OnKeyDown(KeyEventArgs e) {
		ArgumentNullException.ThrowIfNull(e);
		if (!e.Handled) {
			var keyModifiers = e.KeyModifiers;
			if (this.IsTabKeyboardSwitchingEnabled &&
				this.ActivateNextTabKeyGesture?.Matches(e) == true) {
				e.Handled = this.ActivateNextTab();
			}
			else if (this.IsTabKeyboardSwitchingEnabled &&
				this.ActivatePreviousTabKeyGesture?.Matches(e) == true) {
				e.Handled = this.ActivatePreviousTab();
			}
			else if (this.IsTabKeyboardAccessEnabled) {
				// A digit with no modifiers is passed on, so typing in content is never taken
				// over.
				if (keyModifiers != KeyModifiers.None) {
					var index = e.Key switch {
						Key.D1 => 0,
						Key.D2 => 1,
						Key.D3 => 2,
						Key.D4 => 3,
						Key.D5 => 4,
						Key.D6 => 5,
						Key.D7 => 6,
						Key.D8 => 7,
						Key.D9 => int.MaxValue,
						_ => -1,
					};
					if (index != -1) {
						TabLayoutKind? tabLayoutKind = null;
						// The modifiers must match exactly. If one set of modifiers is configured
						// for two kinds, Normal is chosen first, then Pinned, then Preview.
						if (keyModifiers == this.ActivateNormalTabKeyModifiers)
							tabLayoutKind = TabLayoutKind.Normal;
						else if (keyModifiers == this.ActivatePinnedTabKeyModifiers)
							tabLayoutKind = TabLayoutKind.Pinned;
						else if (keyModifiers == this.ActivatePreviewTabKeyModifiers)
							tabLayoutKind = TabLayoutKind.Preview;
						if (tabLayoutKind is not null)
							e.Handled = this.ActivateTab(index, tabLayoutKind.Value);
					}
				}
			}
		}
		// The base handler only runs when no tab switch handled the key, so the base TabControl's
		// own key handling cannot act on the same key a second time.
		if (!e.Handled)
			base.OnKeyDown(e);
	}

	/// <summary>
	/// Called when the <see cref="SelectingItemsControl.SelectedItem"/> has changed.
	/// </summary>
	protected virtual void OnSelectionChanged(SelectionChangedEventArgs e) {
		this.UpdateHighlightBrush();
		var selectedItem = this.SelectedItem;
		if (selectedItem is not null)
			// Bring the selected tab into view once input has been processed
			Dispatcher.UIThread.InvokeAsync(() => {
				if (selectedItem == this.SelectedItem)
					this.BringItemIntoView(selectedItem);
			}, DispatcherPriority.Input);
	}

	/// <summary>
	/// Gets or sets the content template of the overflow menu button.
	/// </summary>
	/// <remarks>This is used so the developer can assign a custom <see cref="IDataTemplate"/> (such as an icon) for the overflow menu button.</remarks>
	public IDataTemplate? OverflowMenuButtonContentTemplate {
		get => this.GetValue(OverflowMenuButtonContentTemplateProperty);
		set => this.SetValue(OverflowMenuButtonContentTemplateProperty, value);
	}

	/// <summary>
	/// Prepares the specified element to display the specified item.
	/// </summary>
	/// <param name="container">The element that's used to display the specified item.</param>
	/// <param name="item">The item to display.</param>
	/// <param name="index">The index of the item to display.</param>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
		base.PrepareContainerForItemOverride(container, item, index);
		if (container != item)
			container.DataContext = item;
		if (container is AdvancedTabItem tabItem) {
			// The drag flag is checked only when the tab is its own item, because in that case it
			// comes back as the same container during a move.
			if (tabItem == item && tabItem.IsDraggingChild)
				return;
			tabItem.UpdateHasCloseButton();
			tabItem.UpdateHasIcon();
			if (this.IsAnimationEnabled)
				tabItem.IsLoadAnimationEnabled = true;
			tabItem.BindToProperty(
				AdvancedTabItem.AreEmbeddedButtonsAlwaysVisibleProperty,
				this,
				AreTabEmbeddedButtonsAlwaysVisibleProperty,
				BindingMode.OneWay
			);
			tabItem.BindToProperty(
				AdvancedTabItem.CanHighlightOnPointerOverWhenInactiveProperty,
				this,
				CanTabsHighlightOnPointerOverWhenInactiveProperty,
				BindingMode.OneWay
			);
			tabItem.BindToProperty(
				AdvancedTabItem.CanPinProperty,
				this,
				CanTabsPinProperty,
				BindingMode.OneWay
			);
			tabItem.BindToProperty(
				AdvancedTabItem.CanPromoteProperty,
				this,
				CanTabsPromoteProperty,
				BindingMode.OneWay
			);
			tabItem.BindToProperty(
				TemplatedControl.CornerRadiusProperty,
				this,
				TabCornerRadiusProperty,
				BindingMode.OneWay
			);
			tabItem.BindToProperty(
				AdvancedTabItem.IsContentHorizontalProperty,
				this,
				IsTabContentHorizontalProperty,
				BindingMode.OneWay
			);
			tabItem.BindToProperty(
				TemplatedControl.PaddingProperty,
				this,
				TabPaddingProperty,
				BindingMode.OneWay
			);
			tabItem.BindToProperty(
				AdvancedTabItem.FarSlantExtentProperty,
				this,
				TabFarSlantExtentProperty,
				BindingMode.OneWay
			);
			tabItem.BindToProperty(
				AdvancedTabItem.NearSlantExtentProperty,
				this,
				TabNearSlantExtentProperty,
				BindingMode.OneWay
			);
			// ContextContent follows the item's DataContext, or its Content when it is a
			// ContentControl. The converter is applied to the value before it reaches
			// ContextContent.
			if (item is StyledElement styledElement)
				tabItem.BindToProperty(
					AdvancedTabItem.ContextContentProperty,
					styledElement,
					StyledElement.DataContextProperty,
					BindingMode.OneWay,
					new NonVisualConverter()
				);
			else if (item is ContentControl contentControl)
				tabItem.BindToProperty(
					AdvancedTabItem.ContextContentProperty,
					contentControl,
					ContentControl.ContentProperty,
					BindingMode.OneWay,
					new NonVisualConverter()
				);
			// A container made after selection has already changed must be marked as selected
			// here.
			if (this.SelectedItem == item)
				tabItem.IsSelected = true;
		}
	}

	/// <summary>
	/// Gets the command that is invoked to request a new tab.
	/// </summary>
	public ICommand RequestNewTabCommand => this.requestNewTabCommand ??=
		new DelegateCommand<object?>(this.RequestNewTabCommand_Execute, null);

	/// <summary>
	/// Gets or sets the content template of the scroll backward button.
	/// </summary>
	public IDataTemplate? ScrollBackwardButtonContentTemplate {
		get => this.GetValue(ScrollBackwardButtonContentTemplateProperty);
		set => this.SetValue(ScrollBackwardButtonContentTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets the content template of the scroll forward button.
	/// </summary>
	public IDataTemplate? ScrollForwardButtonContentTemplate {
		get => this.GetValue(ScrollForwardButtonContentTemplateProperty);
		set => this.SetValue(ScrollForwardButtonContentTemplateProperty, value);
	}

	/// <summary>
	/// Gets the command that is invoked to select a tab item.
	/// </summary>
	public ICommand SelectItemCommand => this.selectItemCommand ??=
		new DelegateCommand<object?>(this.SelectItemCommand_Execute, null);

	/// <summary>
	/// Gets or sets the corner radius of tabs.
	/// </summary>
	public CornerRadius TabCornerRadius {
		get => this.GetValue(TabCornerRadiusProperty);
		set => this.SetValue(TabCornerRadiusProperty, value);
	}

	/// <summary>
	/// Gets or sets the extent (either width if the placement is top or bottom, or height if the placement is left or right) of the slanted edge on the far end (bottom or right) of the tab.
	/// </summary>
	/// <remarks>This is typically used for creating a Chrome or Safari style tab.</remarks>
	public double TabFarSlantExtent {
		get => this.GetValue(TabFarSlantExtentProperty);
		set => this.SetValue(TabFarSlantExtentProperty, value);
	}

	/// <summary>
	/// Gets or sets the extent (either width if the placement is top or bottom, or height if the placement is left or right) of the slanted edge on the near end (top or left) of the tab.
	/// </summary>
	/// <remarks>This is typically used for creating a Safari style tab.</remarks>
	public double TabNearSlantExtent {
		get => this.GetValue(TabNearSlantExtentProperty);
		set => this.SetValue(TabNearSlantExtentProperty, value);
	}

	/// <summary>
	/// Gets or sets the behavior to use when tabs overflow the tab strip.
	/// </summary>
	public TabOverflowBehavior TabOverflowBehavior {
		get => this.GetValue(TabOverflowBehaviorProperty);
		set => this.SetValue(TabOverflowBehaviorProperty, value);
	}

	/// <summary>
	/// Gets or sets the padding <see cref="Thickness"/> inside tabs.
	/// </summary>
	public Thickness TabPadding {
		get => this.GetValue(TabPaddingProperty);
		set => this.SetValue(TabPaddingProperty, value);
	}

	/// <summary>
	/// Gets or sets the spacing between tabs.
	/// </summary>
	public double TabSpacing {
		get => this.GetValue(TabSpacingProperty);
		set => this.SetValue(TabSpacingProperty, value);
	}

	private bool ActivateAdjacentTab(bool direction) {
		var selectedTabItem = this.SelectedTabItem;
		var selectedIndex = selectedTabItem is not null ? this.IndexFromContainer(selectedTabItem) : -1;
		if (selectedIndex != -1) {
			var index = selectedIndex + (direction ? 1 : -1);
			// Going past either end wraps around, so the next tab after the last is the first, and
			// the previous tab before the first is the last.
			if (index >= this.Items.Count)
				index = 0;
			else if (index < 0)
				index = this.Items.Count - 1;

			// The index here is into Items, but ActivateTab looks it up in the panel's visual
			// order across all layout kinds. These two orders can differ.
			return this.ActivateTab(index);
		}
		return false;
	}

	private bool ActivateTab(int index, TabLayoutKind? tabLayoutKind = null) {
		var tabItems = this.tabPanel?.GetTabItemElements(tabLayoutKind)?.ToArray();
		if (tabItems?.Length > 0) {
			AdvancedTabItem targetTabItem;
			if (0 <= index && index < tabItems.Length)
				targetTabItem = tabItems[index];
			else if (index < 0 || index == int.MaxValue)
				targetTabItem = tabItems[tabItems.Length - 1];
			else
				targetTabItem = tabItems[0];

			// A tab that is hidden is not activated, and the key press is then left unhandled.
			if (targetTabItem.IsVisible) {
				targetTabItem.Activate();
				return true;
			}
		}

		return false;
	}

	internal Panel? ButtonsPanel {
		get => this.buttonsPanel;
		private set => this.buttonsPanel = value;
	}

	internal TabDragOperation? DragOperation {
		get => this.dragOperation;
		private set => this.dragOperation = value;
	}

	internal void BringItemIntoView(object? item) {
		if (item is not null) {
			var i = this.Items.IndexOf(item);
			if (i != -1)
				if (this.GetTabItem(i) is { } tabItem)
					this.BringTabItemIntoView(tabItem);
		}
	}

	internal void FocusSelectedContent() {
		var presenter = this.SelectedContentPresenter;
		if (presenter is not null) {
			// The selected tab's own focus target is tried first, but only if it lies inside the
			// content presenter. Otherwise the presenter itself gets focus.
			if (this.SelectedTabItem?.GetFocusTarget() is InputElement inputElement &&
				presenter.IsVisualAncestorOf(inputElement) &&
				inputElement.Focus())
				return;

			FocusExtensions.Focus(presenter);
		}
	}

	internal AdvancedTabItem? GetTabItem(int index) {
		if (0 <= index && index < this.Items.Count)
			return this.Items[index] as AdvancedTabItem ?? this.ContainerFromIndex(index) as AdvancedTabItem;
		return null;
	}

	private void InvalidateTabPanel(bool updateLayout = false) {
		if (this.TabPanel is { } tabPanel) {
			tabPanel.InvalidateArrange();
			if (updateLayout)
				tabPanel.UpdateLayout();
		}
	}

	private void InvalidateTabPanelMeasure()
		=> this.TabPanel?.InvalidateMeasure();

	private Button? MenuButton {
		get => this.menuButton;
		set {
			if (this.menuButton is { } oldMenuButton)
				if (oldMenuButton.Flyout is MenuFlyout oldMenu)
					oldMenu.Opening -= this.MenuFlyout_OnOpening;
			this.menuButton = value;
			if (this.menuButton is not null) {
				// The menu is created with one item only as a placeholder. Its items are rebuilt
				// every time it opens.
				var menu = MenuFactory.Current.CreateMenu(
					new MenuFactoryMenuOptions {
						Owner = this,
						MenuItems = new SingleItemList<Control>(
							MenuFactory.Current.CreateMenuItem(
								new MenuFactoryMenuItemOptions {
									Key = "TEMPORARY",
								}
							)
						),
					}
				);
				this.menuButton.Flyout = menu;
				menu.Opening += this.MenuFlyout_OnOpening;
			}
		}
	}

	internal Primitives.NewTabButton? NewTabButton {
		get => this.newTabButton;
		private set => this.newTabButton = value;
	}

	internal void ShowTabMenu(AdvancedTabItem tabItem, Point? location) {
		var existingFlyout = tabItem.ContextFlyout;
		var existingMenuFlyout = existingFlyout as MenuFlyout;
		// A custom context flyout that is not a menu flyout is left to its own handling, so no
		// menu is shown here.
		if (existingFlyout is not null && existingMenuFlyout is null)
			return;

		var e = new AdvancedTabControlMenuEventArgs {
			Menu = existingMenuFlyout,
			TabItem = tabItem,
		};
		this.OnMenuOpening(e);
		if (e.Menu is { } menu) {
			var itemCollection = menu.Items;
			// An empty menu is never shown.
			if (itemCollection is not null &&
				itemCollection.Count > 0) {
				menu.Placement = location is null ? PlacementMode.Bottom : PlacementMode.Pointer;
				menu.ShowAt(tabItem);
			}
		}
	}

	internal static void OnDeferPointerPressed(AdvancedTabItem tabItem, PointerPressedEventArgs e)
		=> TabDragOperation.TryStart(tabItem, e);

	private void OnHasTabCloseButtonsChanged() {
		// A tab index without a container gives null and is skipped.
		for (var i = this.Items.Count - 1; i >= 0; i--)
			this.GetTabItem(i)?.UpdateHasCloseButton();
	}

	private void OnHasTabIconsChanged() {
		for (var i = this.Items.Count - 1; i >= 0; i--)
			this.GetTabItem(i)?.UpdateHasIcon();
	}

	private void OnIsActiveChanged() {
		var selectedItem = this.SelectedItem;
		if (selectedItem is not null)
			(this.ContainerFromItem(selectedItem) as AdvancedTabItem)?.UpdateIsActive();
		this.UpdatePseudoClasses();
	}

	private void OnTabStripSizePropertiesChanged()
		=> this.InvalidateTabPanelMeasure();

	private void MenuFlyout_OnOpening(object? sender, EventArgs e) {
		if (sender is not MenuFlyout menu)
			return;

		menu.Items.Clear();
		for (var i = 0; i < this.Items.Count; i++) {
			var tabItem = this.GetTabItem(i);
			if (tabItem is not null) {
				var item = this.Items[i];
				var text = tabItem.Header?.ToString();
				var menuItem = MenuFactory.Current.CreateMenuItem(
					new MenuFactoryMenuItemOptions {
						Owner = tabItem,
						Tag = item,
						Key = "Docking.SelectItem." + (i + 1).ToString(),
						Text = text,
						AllowAccessKey = false,
						Command = this.SelectItemCommand,
						CommandParameter = item,
						IsChecked = tabItem.IsSelected,
						Icon = tabItem.Icon,
						IconTemplate = tabItem.IconTemplate,
					}
				);
				menu.Items.Add(menuItem);
			}
		}

		var menuEventArgs = new AdvancedTabControlMenuEventArgs {
			Menu = menu,
		};
		this.OnMenuOpening(menuEventArgs);
		// If a handler swaps in a different menu, the opening of the old one is cancelled and the
		// new one is shown in its place. This happens only when the opening event supports
		// cancelling.
		if (menuEventArgs.Menu != menu) {
			// A replacement menu was supplied, so show it instead
			if (this.MenuButton is { } menuButton) {
				if (e is System.ComponentModel.CancelEventArgs cancelEventArgs) {
					cancelEventArgs.Cancel = true;
					menuEventArgs.Menu?.ShowAt(menuButton);
				}
			}
		}
	}

	private void TabOverflowBehavior_OnChanged() {
		this.UpdateOverflowButtonVisibility();
		this.UpdateCorners();
		this.InvalidateTabPanelMeasure();
	}

	private void OnTabStripPlacementChanged() {
		this.BindTemplateSettings();
		this.UpdatePseudoClasses();
		this.UpdateOverflowButtonVisibility();
		this.InvalidateTabPanelMeasure();
	}

	/// <summary>
	/// Only shrinking matters here, because a smaller strip can push the selected tab out of view.
	/// </summary>
	private void OnSizeChanged(Size previousSize, Size newSize) {
		if (this.IsOverflowed) {
			var selectedTabItem = this.SelectedTabItem;
			if (selectedTabItem is not null) {
				// Keep the selected tab visible when the tab strip shrinks
				if ((this.TabStripOrientation == Orientation.Horizontal && newSize.Width < previousSize.Width) ||
					(this.TabStripOrientation == Orientation.Vertical && newSize.Height < previousSize.Height))
					this.BringTabItemIntoView(selectedTabItem);
			}
		}
	}

	private void OnMenuOpening(AdvancedTabControlMenuEventArgs e)
		=> this.MenuOpening?.Invoke(this, e);

	private void OnNewTabRequested()
		=> this.NewTabRequested?.Invoke(this, EventArgs.Empty);

	internal bool OnTabClosing(AdvancedTabItem tabItem) {
		var handler = this.TabClosing;
		if (handler is not null) {
			var e = new AdvancedTabItemEventArgs {
				TabItem = tabItem,
			};
			handler(this, e);
			return e.Cancel;
		}
		return false;
	}

	private TabDragStartingEventArgs? OnTabDragStarting(PointerPressedEventArgs pointerPressedEventArgs, AdvancedTabItem tabItem, Vector dragDelta, PixelPoint? screenPoint) {
		var handler = this.TabDragStarting;
		if (handler is not null) {
			var e = new TabDragStartingEventArgs {
				PointerPressedEventArgs = pointerPressedEventArgs,
				TabItem = tabItem,
				DragDelta = dragDelta,
				ScreenPoint = screenPoint,
			};
			handler(this, e);
			return e;
		}
		return null;
	}

	private void OnTabDragReordered(AdvancedTabItem tabItem)
		=> this.TabDragReordered?.Invoke(this, new AdvancedTabItemEventArgs { TabItem = tabItem });

	private void RequestNewTab() {
		// Focus is moved into content first, so that focus is inside the control while handlers of
		// NewTabRequested run.
		if (!this.IsKeyboardFocusWithin)
			this.FocusSelectedContent();
		this.OnNewTabRequested();
	}

	private ContentPresenter? SelectedContentPresenter {
		get => this.selectedContentPresenter;
		set => this.selectedContentPresenter = value;
	}

	internal AdvancedTabItem? SelectedTabItem {
		get {
			var selectedItem = this.SelectedItem;
			if (selectedItem is null)
				return null;
			return this.ContainerFromItem(selectedItem) as AdvancedTabItem;
		}
	}

	internal AdvancedTabPanel? TabPanel {
		get => this.tabPanel;
		set {
			if (this.tabPanel == value)
				return;
			// The old panel's binding is cleared, so it stops following this control's placement.
			this.tabPanel?.ClearValue(AdvancedTabPanel.OrientationProperty);
			this.tabPanel = value;
			if (this.tabPanel is not null)
				this.tabPanel.BindToProperty(
					AdvancedTabPanel.OrientationProperty,
					this,
					TabStripPlacementProperty,
					BindingMode.OneWay,
					new DockToOrientationConverter { IsRightToLeft = true } // 'IsTabStrip' never existed: the swapped mapping (Top/Bottom -> Horizontal) is IsRightToLeft
				);
		}
	}

	internal Orientation TabStripOrientation
		=> this.TabStripPlacement is Dock.Bottom or Dock.Top ? Orientation.Horizontal : Orientation.Vertical;

	private void UpdateOverflowButtonVisibility() {
		// Menu and scroll buttons follow the overflow mode alone. Shrink and Grow show neither of
		// them.
		this.AreScrollButtonsVisible = this.TabOverflowBehavior is TabOverflowBehavior.Scroll or TabOverflowBehavior.ScrollWithMenu;
		this.IsMenuButtonVisible = this.TabOverflowBehavior is TabOverflowBehavior.Menu
			or TabOverflowBehavior.ShrinkWithMenu
			or TabOverflowBehavior.ScrollWithMenu;
	}

	/// <summary>
	/// The converter holds the placement at the time it was created, so this is bound again
	/// whenever the placement changes. The corner radius binding uses no converter, because its
	/// coerce callback handles placement.
	/// </summary>
	private void BindTemplateSettings() {
		var converter = new TabbedContainerThicknessConverter {
			TabStripPlacement = this.TabStripPlacement,
		};
		this.TemplateSettings.BindToProperty(AdvancedTabControlTemplateSettings.RotatedBorderThicknessProperty, this, BorderThicknessProperty, BindingMode.OneWay, converter);
		this.TemplateSettings.BindToProperty(AdvancedTabControlTemplateSettings.RotatedCornerRadiusProperty, this, CornerRadiusProperty, BindingMode.OneWay);
		this.TemplateSettings.BindToProperty(AdvancedTabControlTemplateSettings.RotatedHighlightThicknessProperty, this, HighlightThicknessProperty, BindingMode.OneWay, converter);
		this.TemplateSettings.BindToProperty(AdvancedTabControlTemplateSettings.RotatedPaddingProperty, this, PaddingProperty, BindingMode.OneWay, converter);
	}

	private void AnimateNewTabButtonOpacity(double opacity) {
		if (this.NewTabButton is { } newTabButton)
			this.newTabButtonAnimator.AnimateAsync(
				newTabButton,
				new SingleItemList<Setter>(new Setter(OpacityProperty, newTabButton.Opacity)),
				new SingleItemList<Setter>(new Setter(OpacityProperty, opacity.ClampToRange(0d, 1d))),
				AnimationSettings.Instance.StandardEnterDuration,
				AnimationSettings.Instance.StandardEnterEasing,
				null
			);
	}

	/// <summary>
	/// Returns the default <see cref="KeyGesture"/> to use to move focus to the next tab item.
	/// </summary>
	/// <returns>The default <see cref="KeyGesture"/>.</returns>
	internal static KeyGesture getDefaultActivateNextTabKeyGesture() =>
		!OperatingSystem.IsBrowser()
			? new KeyGesture(Key.Tab, KeyModifiers.Control)
			: new KeyGesture(Key.PageDown, KeyModifiers.Control | KeyModifiers.Alt);

	/// <summary>
	/// Returns the default <see cref="KeyGesture"/> to use to move focus to the previous tab item.
	/// </summary>
	/// <returns>The default <see cref="KeyGesture"/>.</returns>
	internal static KeyGesture getDefaultActivatePreviousTabKeyGesture() =>
		!OperatingSystem.IsBrowser()
			? new KeyGesture(Key.Tab, KeyModifiers.Control | KeyModifiers.Shift)
			: new KeyGesture(Key.PageUp, KeyModifiers.Control | KeyModifiers.Alt);

	internal void BringTabItemIntoView(AdvancedTabItem? value) {
		if (value is not null)
			value.BringIntoView();
	}

	private ScrollableOverflowPresenter? HeaderPresenter {
		get => this.headerPresenter;
		set {
			if (this.headerPresenter == value)
				return;
			// IsOverflowed is reset before binding to the new presenter, so no stale value is left
			// while there is no presenter.
			this.ClearValue(IsOverflowedProperty);
			if (this.headerPresenter is not null)
				this.headerPresenter.ScrollOffsetChanged -= this.headerPresenter_ScrollOffsetChanged;
			this.headerPresenter = value;
			if (this.headerPresenter is not null) {
				// Update IsOverflowed
				this.BindToProperty(IsOverflowedProperty, this.headerPresenter, ScrollableOverflowPresenter.IsOverflowedProperty, BindingMode.OneWay);

				// Listen for offset changes
				this.headerPresenter.ScrollOffsetChanged += this.headerPresenter_ScrollOffsetChanged;
			}
		}
	}

	internal void ResetHighlightBrush() {
		this.CoerceValue(HighlightBrushProperty);
	}

	private void headerPresenter_ScrollOffsetChanged(object? sender, RoutedEventArgs e)
		=> this.UpdateCorners();

	private void OnBaseSelectionChanged(object? sender, SelectionChangedEventArgs e) => this.OnSelectionChanged(e);

	internal void OpenMenu() {
		var menuButtonFlyout = this.MenuButton?.Flyout;
		if (menuButtonFlyout is MenuFlyout menu &&
			!menuButtonFlyout.IsOpen)
			menu.ShowAt(this.MenuButton!);
	}

	internal void UpdatePseudoClasses() {
		this.PseudoClasses.Set(":active", this.IsActive);
		this.PseudoClasses.Set(":overflowed", this.IsOverflowed);

		var tabStripPlacement = this.TabStripPlacement;
		this.PseudoClasses.Set(":left", tabStripPlacement == Dock.Left);
		this.PseudoClasses.Set(":top", tabStripPlacement == Dock.Top);
		this.PseudoClasses.Set(":right", tabStripPlacement == Dock.Right);
		this.PseudoClasses.Set(":bottom", tabStripPlacement == Dock.Bottom);
	}

	internal void UpdateHighlightBrush() {
		this.CoerceValue(HighlightBrushProperty);
	}

	internal void UpdateCorners() {
		bool areStartCornersSquare = false, areOppositeCornersSquare = false;
		if (this.IsTabStripVisible &&
			this.headerPresenter is { } headerPresenter) {
			// Corners are squared only when a tab sits against the strip's edge. A rounded control
			// corner would otherwise clip or show through beside a flush tab.
			if (this.tabPanel?.TransformToVisual(headerPresenter) is { } matrix) {
				var firstItem = this.tabPanel.GetTabItemElements(null).FirstOrDefault();
				if (firstItem is not null) {
					// Is the tab panel scrolled forward?
					var firstItemBounds = AnimatedPanelBase.GetArrangeBounds(firstItem);
					var offset = matrix.Transform(firstItemBounds.TopLeft);
					switch (this.TabStripPlacement) {
						case Dock.Left:
							// A tab counts as flush with the start edge when its near offset falls
							// within the control's corner radius. For example, an offset of 3 with
							// a radius of 4 gives -1, which is 0 or less, so the corner is
							// squared.
							areStartCornersSquare = offset.Y - this.CornerRadius.TopLeft <= 0;
							break;
						case Dock.Top:
							areStartCornersSquare = offset.X - this.CornerRadius.TopLeft <= 0;
							break;
						case Dock.Right:
							areStartCornersSquare = offset.Y - this.CornerRadius.TopRight <= 0;
							break;
						default:
							areStartCornersSquare = offset.X - this.CornerRadius.BottomLeft <= 0;
							break;
					}
					// A tab that is being dragged has moved away from its arranged slot, so it
					// must not square a corner.
					areStartCornersSquare = areStartCornersSquare && firstItem.IsNonDragging();
				}

				// A new tab button, or a scrolling or menu overflow mode, puts other parts after
				// the last tab, so the far corner can only be flush in None or Shrink mode ('Grow' was never a
				// member; None is the mode that lets the tabs grow with nothing after them).
				if (!this.HasNewTabButton &&
					this.TabOverflowBehavior is TabOverflowBehavior.None or TabOverflowBehavior.Shrink) {
					var lastItem = this.tabPanel.GetTabItemElements(null).LastOrDefault();
					if (lastItem is not null) {
						// Is the tab panel scrolled backward?
						var tabPanelSize = this.tabPanel.Bounds.Size;
						var tabPanelCorner = matrix.Transform(
							new Point(tabPanelSize.Width, tabPanelSize.Height)
						);
						var lastItemBounds = AnimatedPanelBase.GetArrangeBounds(lastItem);
						var offset = matrix.Transform(lastItemBounds.BottomRight);
						switch (this.TabStripPlacement) {
							case Dock.Left:
								// The far corner is squared when the last tab's far edge plus the
								// corner radius reaches the end of the panel.
								areOppositeCornersSquare =
									offset.Y + this.CornerRadius.BottomLeft >= tabPanelCorner.Y;
								break;
							case Dock.Top:
								areOppositeCornersSquare =
									offset.X + this.CornerRadius.TopRight >= tabPanelCorner.X;
								break;
							case Dock.Right:
								areOppositeCornersSquare =
									offset.Y + this.CornerRadius.BottomRight >= tabPanelCorner.Y;
								break;
							default:
								areOppositeCornersSquare =
									offset.X + this.CornerRadius.BottomRight >= tabPanelCorner.X;
								break;
						}
						areOppositeCornersSquare =
							areOppositeCornersSquare && lastItem.IsNonDragging();
					}
				}
			}
		}

		// Setting these values makes RotatedCornerRadius coerce again through the class handlers
		// on the settings.
		this.TemplateSettings.RequiresNearTabSquareCorner = areStartCornersSquare;
		this.TemplateSettings.RequiresFarTabSquareCorner = areOppositeCornersSquare;
	}

	/// <summary>
	/// Gets a key modifiers entry that activates the first normal tab.
	/// </summary>
	public KeyModifiers ActivateNormalTabKeyModifiers {
		get => this.GetValue(ActivateNormalTabKeyModifiersProperty);
		set => this.SetValue(ActivateNormalTabKeyModifiersProperty, value);
	}

	/// <summary>
	/// Gets a key modifiers entry that activates the first pinned tab.
	/// </summary>
	public KeyModifiers ActivatePinnedTabKeyModifiers {
		get => this.GetValue(ActivatePinnedTabKeyModifiersProperty);
		set => this.SetValue(ActivatePinnedTabKeyModifiersProperty, value);
	}

	/// <summary>
	/// Gets a key modifiers entry that activates the first preview tab.
	/// </summary>
	public KeyModifiers ActivatePreviewTabKeyModifiers {
		get => this.GetValue(ActivatePreviewTabKeyModifiersProperty);
		set => this.SetValue(ActivatePreviewTabKeyModifiersProperty, value);
	}

	/// <summary>
	/// Gets or sets the key gesture used to move focus to the next <see cref="AdvancedTabControl"/> item.
	/// </summary>
	public KeyGesture? ActivateNextTabKeyGesture {
		get => this.GetValue(ActivateNextTabKeyGestureProperty);
		set => this.SetValue(ActivateNextTabKeyGestureProperty, value);
	}

	/// <summary>
	/// Gets or sets the key gesture used to move focus to the previous <see cref="AdvancedTabControl"/> item.
	/// </summary>
	public KeyGesture? ActivatePreviousTabKeyGesture {
		get => this.GetValue(ActivatePreviousTabKeyGestureProperty);
		set => this.SetValue(ActivatePreviousTabKeyGestureProperty, value);
	}

	/// <summary>
	/// Gets or sets the <see cref="IBrush"/> to tint the positional highlights with.
	/// </summary>
	public IBrush? HighlightBrush {
		get => this.GetValue(HighlightBrushProperty);
		set => this.SetValue(HighlightBrushProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether animation is enabled.
	/// </summary>
	public bool IsAnimationEnabled {
		get => this.GetValue(IsAnimationEnabledProperty);
		set => this.SetValue(IsAnimationEnabledProperty, value);
	}

	/// <summary>
	/// Returns a value indicating whether the specified item is (or is eligible to be) its own container.
	/// </summary>
	/// <param name="item">The item to check.</param>
	/// <param name="index">The index of the item to check.</param>
	/// <param name="recycleKey">Returns the key used to recycle the container.</param>
	/// <returns>true if the item is (or is eligible to be) its own container; otherwise, false.</returns>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey)
		=> this.NeedsContainer<AdvancedTabItem>(item, out recycleKey);

	/// <summary>
	/// Called when the size of the control has changed.
	/// </summary>
	/// <param name="e">Event data for the event.</param>
	protected override void OnSizeChanged(SizeChangedEventArgs e) {
		base.OnSizeChanged(e);

		this.OnSizeChanged(e.PreviousSize, e.NewSize);
	}

	/// <summary>
	/// Registers a <see cref="ContentPresenter"/>.
	/// </summary>
	protected override bool RegisterContentPresenter(ContentPresenter presenter) {
		// The selected content presenter is claimed here, so the base TabControl does not register
		// it as a presenter of its own.
		if (presenter.Name == "PART_SelectedContentPresenter")
			return true;
		return base.RegisterContentPresenter(presenter);
	}

	/// <summary>
	/// Gets the template settings.
	/// </summary>
	public AdvancedTabControlTemplateSettings TemplateSettings
		=> this.templateSettings ??= new AdvancedTabControlTemplateSettings(this);

	private void RequestNewTabCommand_Execute(object? obj) => this.RequestNewTab();

	private void SelectItemCommand_Execute(object? obj) {
		if (this.Items.IndexOf(obj) != -1) {
			if (this.SelectedItem != obj)
				this.SelectedItem = obj;
			else if (obj is not null)
				this.BringItemIntoView(obj);
			this.FocusSelectedContent();
		}
	}

	internal class TabDragOperation {

		private AdvancedTabItem? draggedTabItem;
		private Point dragOrigin;
		private Point pointerPositionInTabItem;
		private bool hasLeftTabPanel;
		private Visual? dragRoot;
		private readonly AdvancedTabControl tabControl;
		private readonly AdvancedTabPanel tabPanel;
		private IPointer? pointer;
		private InputElement? captureElement;
		private PointerPressedEventArgs? pointerPressedEventArgs;
		private PixelPoint? pointerPressScreenPoint;

		private TabDragOperation(AdvancedTabControl tabControl, AdvancedTabPanel tabPanel, AdvancedTabItem draggedTabItem) {
			this.tabControl = tabControl ?? throw new ArgumentNullException(nameof(tabControl));
			this.tabPanel = tabPanel ?? throw new ArgumentNullException(nameof(tabPanel));
			this.draggedTabItem = draggedTabItem ?? throw new ArgumentNullException(nameof(draggedTabItem));
		}

		private bool CanDrag {
			get {
				if (this.tabControl.CanTabsDrag) {
					var itemsSource = this.tabControl.ItemsSource;
					// Reordering with a bound source needs to remove and insert items, so only an
					// IList source (or none at all) can be dragged.
					return itemsSource is null || itemsSource is IList;
				}
				return false;
			}
		}

		private void CapturePointer(PointerPressedEventArgs e) {
			this.pointerPressedEventArgs = e;
			// Capture goes to the top level where there is one, so pointer moves keep arriving
			// while the pointer is outside the tab strip.
			InputElement captureElement = (InputElement?)TopLevel.GetTopLevel(this.tabControl) ?? this.tabControl;
			if (e.Source is Visual source) {
				var topLevel = TopLevel.GetTopLevel(source);
				if (topLevel is not null) {
					var position = e.GetPosition(topLevel);
					this.pointerPressScreenPoint = topLevel.PointToScreen(position);
				}
			}
			this.pointer = e.Pointer;
			this.pointer.Capture(captureElement);
			this.captureElement = captureElement;
			// These handlers are removed again in ReleasePointer through the stored capture
			// element, whether or not it still holds the capture.
			captureElement.PointerCaptureLost += this.OnPointerCaptureLost;
			captureElement.PointerMoved += this.OnPointerMoved;
			captureElement.PointerReleased += this.OnPointerReleased;
		}

		private void CommitReorder(IList<AdvancedTabItem> tabItems, AdvancedTabItem tabItem) {
			var index = tabItems.IndexOf(tabItem);
			if (index != -1) {
				var itemsSource = this.tabControl.ItemsSource;
				if (itemsSource is not null) {
					if (itemsSource is IList list) {
						var previousItem = index > 0 ? this.tabControl.ItemFromContainer(tabItems[index - 1]) : null;
						var item = this.tabControl.ItemFromContainer(tabItem);
						if (item is not null) {
							var oldIndex = list.IndexOf(item);
							// The target index comes from the item shown just before the dragged
							// tab in visual order, so the move is right even when the source list
							// holds items in a different order. If no tab comes before it, the
							// target is index 0.
							var newIndex = previousItem is not null ? list.IndexOf(previousItem) + 1 : 0;
							if (oldIndex != -1 && newIndex != -1 && oldIndex != newIndex) {
								// Removing the item first shifts every later index down by one, so
								// a forward target is reduced by one. For example, moving from 1
								// to a target of 4 ends up inserted at 3.
								newIndex += newIndex > oldIndex ? -1 : 0;
								tabItem.IsLoadAnimationEnabled = false;
								list.RemoveAt(oldIndex);
								list.Insert(newIndex, item);
								this.tabControl.SelectedItem = item;
								this.tabControl.FocusSelectedContent();
								return;
							}
						}
					}
				}
				else if (this.tabControl.Items.Count > 0) {
					var previousItem = index > 0 ? this.tabControl.ItemFromContainer(tabItems[index - 1]) : null;
					var item = this.tabControl.ItemFromContainer(tabItem);
					if (item is not null) {
						var oldIndex = this.tabControl.Items.IndexOf(item);
						var newIndex = previousItem is not null ? this.tabControl.Items.IndexOf(previousItem) + 1 : 0;
						if (oldIndex != -1 && newIndex != -1 && oldIndex != newIndex) {
							// Keep the container from being cleared while it is moved
							tabItem.IsDraggingChild = true;
							tabItem.IsLoadAnimationEnabled = false;
							newIndex += newIndex > oldIndex ? -1 : 0;
							this.tabControl.Items.RemoveAt(oldIndex);
							this.tabControl.Items.Insert(newIndex, item);
							if (this.tabControl.ContainerFromIndex(newIndex) is AdvancedTabItem movedTabItem)
								movedTabItem.DragSortOrder = tabItem.DragSortOrder;
							this.tabControl.SelectedItem = item;
							this.tabControl.FocusSelectedContent();
							tabItem.IsDraggingChild = false;
						}
					}
				}
			}
		}

		private void Finish() {
			this.ReleasePointer(true);
			this.tabControl.AnimateNewTabButtonOpacity(1d);
			this.tabControl.DragOperation = null;
		}

		private void OnPointerCaptureLost(object? sender, PointerCaptureLostEventArgs e)
			=> this.EndDrag(false, true);

		private void OnPointerMoved(object? sender, PointerEventArgs e)
			=> this.ProcessPointerMove(e);

		private void OnPointerReleased(object? sender, PointerReleasedEventArgs e)
			=> this.EndDrag(false, true);

		private void ProcessPointerMove(PointerEventArgs e) {
			if (this.draggedTabItem is not { } draggedTabItem)
				return;

			var position = e.GetPosition(this.dragRoot ?? this.tabPanel);
			var delta = new Point(position.X - this.dragOrigin.X, position.Y - this.dragOrigin.Y);
			if (!this.IsDragging && this.CanDrag) {
				// The drag starts only once the pointer has moved more than 10 on either axis from
				// the press point, so plain clicks never start a reorder.
				if (Math.Abs(delta.X) > 10d || Math.Abs(delta.Y) > 10d) {
					this.IsDragging = true;
					this.tabControl.AnimateNewTabButtonOpacity(0d);
				}
			}

			if (this.IsDragging) {
				// The start threshold is measured in drag-root coordinates, but all reorder maths
				// below works in tab-panel coordinates.
				if (this.dragRoot != this.tabPanel)
					position = e.GetPosition(this.tabPanel);

				if (!this.hasLeftTabPanel) {
					// With only one tab there is nothing to reorder, so any drag counts as leaving
					// the strip at once. Otherwise the strip bounds are widened by 10 on every
					// side, for example a 400x30 strip becomes the rectangle (-10,-10, 420x50).
					var isOutside = this.tabControl.Items.Count == 1;
					if (!isOutside) {
						var tabPanelSize = this.tabPanel.Bounds.Size;
						var tabPanelBounds = new Rect(-10d, -10d, tabPanelSize.Width + 20d, tabPanelSize.Height + 20d);
						isOutside = !tabPanelBounds.Contains(position);
					}
					if (isOutside) {
						// This is set before the event is raised, so TabDragStarting fires at most
						// once per drag even when no handler cancels it.
						this.hasLeftTabPanel = true;
						if (this.pointerPressedEventArgs is not null) {
							var args = this.tabControl.OnTabDragStarting(this.pointerPressedEventArgs, draggedTabItem, delta, this.pointerPressScreenPoint);
							// The drag ends here only when a handler both cancels and supplies an
							// action. The action runs after the pointer state has been released,
							// so it can start its own capture.
							if (args?.Cancel == true) {
								var dragAction = args.DragAction;
								if (dragAction is not null) {
									this.EndDrag(true, args.ReleasePointerCapture);
									dragAction();
									return;
								}
							}
						}
					}
				}

				var orientation = this.tabControl.TabStripOrientation;
				this.DragOffset = orientation == Orientation.Horizontal
					? position.X - this.pointerPositionInTabItem.X
					: position.Y - this.pointerPositionInTabItem.Y;
				var range = this.tabPanel.GetLayoutKindRange(draggedTabItem.LayoutKind);
				var draggedSize = draggedTabItem.Bounds.Size;
				// Keep the dragged tab inside the span of its own layout kind, so a pinned tab can
				// never be dragged among normal tabs. The upper bound takes off the tab's own
				// extent, so its far edge stops at the end of the span.
				this.DragOffset = MathHelper.Clamp(this.DragOffset, range.Item1,
					range.Item2 - (orientation == Orientation.Horizontal ? draggedSize.Width : draggedSize.Height));

				var tabItems = this.tabPanel.GetTabItemElements(draggedTabItem.LayoutKind).ToArray();
				foreach (var tabItem in tabItems) {
					if (tabItem != draggedTabItem) {
						bool isOver, isBeforeThreshold;
						var bounds = AnimatedPanelBase.GetArrangeBounds(tabItem);
						if (orientation == Orientation.Horizontal) {
							// When moving forward, the dragged tab's trailing edge is tested
							// against the 60% mark. When moving backward, its leading edge is
							// tested against the 40% mark. This gap between the two marks keeps a
							// tab near a boundary from swapping back and forth on each small move.
							if (draggedTabItem.DragSortOrder < tabItem.DragSortOrder) {
								position = position.WithX(this.DragOffset + draggedSize.Width);
								isOver = bounds.Contains(position);
								isBeforeThreshold = position.X < bounds.X + bounds.Width * 0.6;
							}
							else {
								position = position.WithX(this.DragOffset);
								isOver = bounds.Contains(position);
								isBeforeThreshold = position.X < bounds.X + bounds.Width * 0.4;
							}
						}
						else if (draggedTabItem.DragSortOrder < tabItem.DragSortOrder) {
							position = position.WithY(this.DragOffset + draggedSize.Height);
							isOver = bounds.Contains(position);
							isBeforeThreshold = position.Y < bounds.Y + bounds.Height * 0.6;
						}
						else {
							position = position.WithY(this.DragOffset);
							isOver = bounds.Contains(position);
							isBeforeThreshold = position.Y < bounds.Y + bounds.Height * 0.4;
						}

						if (isOver) {
							var oldSortOrder = draggedTabItem.DragSortOrder;
							// The dragged tab's new slot is the target's slot, shifted by one when
							// the leading edge has not yet crossed the threshold. For example,
							// dragging slot 1 forward onto slot 3 before its 60% mark gives slot
							// 2, and past it gives slot 3.
							var isMovingForward = oldSortOrder < tabItem.DragSortOrder;
							var newSortOrder = tabItem.DragSortOrder +
								(isMovingForward ? (isBeforeThreshold ? -1 : 0) : (!isBeforeThreshold ? 1 : 0));
							if (oldSortOrder != newSortOrder) {
								// Shift every tab between the old and new slots one step toward
								// the vacated slot, so the sort orders stay a gapless run from
								// zero. This loop uses the array index as the sort order, so the
								// sort orders must match array positions when the move starts.
								for (var i = 0; i < tabItems.Length; i++) {
									if (i == oldSortOrder)
										tabItems[i].DragSortOrder = newSortOrder;
									else if (isMovingForward) {
										if (i > oldSortOrder && i <= newSortOrder)
											tabItems[i].DragSortOrder--;
									}
									else if (i >= newSortOrder && i < oldSortOrder)
										tabItems[i].DragSortOrder++;
								}
								// Only one swap is applied per pointer move, so a fast drag
								// crosses several tabs over several moves rather than all at once.
								break;
							}
						}
					}
				}

				this.tabControl.InvalidateTabPanel(false);
			}
		}

		private void ReleasePointer(bool releaseCapture = true) {
			this.pointerPressedEventArgs = null;
			this.pointerPressScreenPoint = null;
			if (this.pointer is not null) {
				var captured = this.captureElement;
				if (captured is not null) {
					captured.PointerCaptureLost -= this.OnPointerCaptureLost;
					captured.PointerMoved -= this.OnPointerMoved;
					captured.PointerReleased -= this.OnPointerReleased;
					this.captureElement = null;
				}
				if (releaseCapture)
					this.pointer.Capture(null);
				this.pointer = null;
			}
		}

		private void EndDrag(bool isCancelled, bool releaseCapture = true) {
			AdvancedTabItem? reorderedTabItem = null;
			if (this.draggedTabItem is not null) {
				var draggedTabItem = this.DraggedTabItem;
				// The visual order is taken before the drag state is cleared, because
				// CommitReorder needs the order that the sort orders produced.
				var tabItems = this.tabPanel.GetTabItemElements(null).ToArray();
				this.draggedTabItem = null;
				this.dragOrigin = default;
				this.IsDragging = false;
				this.dragRoot = null;
				if (draggedTabItem is not null) {
					if (!isCancelled) {
						this.CommitReorder(tabItems, draggedTabItem);
						reorderedTabItem = draggedTabItem;
					}
					this.tabControl.InvalidateTabPanel(true);
					this.tabControl.BringTabItemIntoView(draggedTabItem);
				}
				this.ReleasePointer(releaseCapture);
			}
			// Finish runs even when no tab was being dragged, so the new tab button is always made
			// visible again and the operation is always detached from the control.
			this.Finish();
			// The reordered event is raised after Finish, so handlers see DragOperation already
			// cleared. It is also raised when the drop left the order unchanged.
			if (reorderedTabItem is not null)
				this.tabControl.OnTabDragReordered(reorderedTabItem);
		}

		public AdvancedTabItem? DraggedTabItem
			=> this.IsDragging ? this.draggedTabItem : null;

		public double DragOffset { get; private set; }

		public bool IsDragging { get; private set; }

		/// <summary>
		/// This always returns null. Callers reach the new operation through the control's
		/// DragOperation.
		/// </summary>
		public static TabDragOperation? TryStart(AdvancedTabItem tabItem, PointerPressedEventArgs e) {
			var tabControl = tabItem.FindTabControl();
			if (tabControl is not null) {
				// Any drag that is still running is finished first, so only one operation is ever
				// active for each control.
				tabControl.DragOperation?.Finish();
				var tabPanel = tabControl.TabPanel;
				if (tabPanel is not null) {
					// The press point is stored in root-visual coordinates, so the start threshold
					// stays correct even if the panel scrolls during the drag.
					Visual dragRoot = tabPanel.GetPresentationSource()?.RootVisual ?? tabPanel;
					var dragOperation = new TabDragOperation(tabControl, tabPanel, tabItem) {
						dragRoot = dragRoot,
						dragOrigin = e.GetPosition(dragRoot),
						pointerPositionInTabItem = e.GetPosition(tabItem),
					};
					dragOperation.CapturePointer(e);
					tabControl.DragOperation = dragOperation;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Provides calculated values for use in the template of an <see cref="AdvancedTabControl"/>.
	/// </summary>
	public class AdvancedTabControlTemplateSettings : AvaloniaObject {

		internal static readonly StyledProperty<bool> RequiresFarTabSquareCornerProperty =
			AvaloniaProperty.Register<AdvancedTabControlTemplateSettings, bool>(
				nameof(RequiresFarTabSquareCorner));

		internal static readonly StyledProperty<bool> RequiresNearTabSquareCornerProperty =
			AvaloniaProperty.Register<AdvancedTabControlTemplateSettings, bool>(
				nameof(RequiresNearTabSquareCorner));

		/// <summary>
		/// Identifies the <c>RotatedBorderThickness</c> property.
		/// </summary>
		public static readonly StyledProperty<Thickness> RotatedBorderThicknessProperty =
			AvaloniaProperty.Register<AdvancedTabControlTemplateSettings, Thickness>(
				nameof(RotatedBorderThickness));

		/// <summary>
		/// Identifies the <c>RotatedCornerRadius</c> property.
		/// </summary>
		public static readonly StyledProperty<CornerRadius> RotatedCornerRadiusProperty =
			AvaloniaProperty.Register<AdvancedTabControlTemplateSettings, CornerRadius>(
				nameof(RotatedCornerRadius),
				coerce: (b, c) => {
					if (b is AdvancedTabControlTemplateSettings settings) {
						// The near and far corners are worked out for each placement, using the
						// same corners as UpdateCorners. For Bottom, the near corner is BottomLeft
						// and the far corner is BottomRight.
						switch (settings.TabControl.TabStripPlacement) {
							case Dock.Left:
								if (settings.RequiresNearTabSquareCorner)
									c = new CornerRadius(0, c.TopRight, c.BottomRight, c.BottomLeft);
								if (settings.RequiresFarTabSquareCorner)
									c = new CornerRadius(c.TopLeft, c.TopRight, c.BottomRight, 0);
								break;
							case Dock.Top:
								if (settings.RequiresNearTabSquareCorner)
									c = new CornerRadius(0, c.TopRight, c.BottomRight, c.BottomLeft);
								if (settings.RequiresFarTabSquareCorner)
									c = new CornerRadius(c.TopLeft, 0, c.BottomRight, c.BottomLeft);
								break;
							case Dock.Right:
								if (settings.RequiresNearTabSquareCorner)
									c = new CornerRadius(c.TopLeft, 0, c.BottomRight, c.BottomLeft);
								if (settings.RequiresFarTabSquareCorner)
									c = new CornerRadius(c.TopLeft, c.TopRight, 0, c.BottomLeft);
								break;
							default:
								if (settings.RequiresNearTabSquareCorner)
									c = new CornerRadius(c.TopLeft, c.TopRight, c.BottomRight, 0);
								if (settings.RequiresFarTabSquareCorner)
									c = new CornerRadius(c.TopLeft, c.TopRight, 0, c.BottomLeft);
								break;
						}

						// A highlight on any side always squares both corners on that side,
						// whatever was decided above. For example, a Top highlight of 2 gives
						// (0,0,BR,BL).
						var rotatedTabHighlightThickness = settings.RotatedHighlightThickness;
						if (rotatedTabHighlightThickness.Left > 0)
							c = new CornerRadius(0, c.TopRight, c.BottomRight, 0);
						if (rotatedTabHighlightThickness.Top > 0)
							c = new CornerRadius(0, 0, c.BottomRight, c.BottomLeft);
						if (rotatedTabHighlightThickness.Right > 0)
							c = new CornerRadius(c.TopLeft, 0, 0, c.BottomLeft);
						if (rotatedTabHighlightThickness.Bottom > 0)
							c = new CornerRadius(c.TopLeft, c.TopRight, 0, 0);
					}
					return c;
				}
			);

		/// <summary>
		/// Identifies the <c>RotatedHighlightThickness</c> property.
		/// </summary>
		public static readonly StyledProperty<Thickness> RotatedHighlightThicknessProperty =
			AvaloniaProperty.Register<AdvancedTabControlTemplateSettings, Thickness>(
				nameof(RotatedHighlightThickness));

		/// <summary>
		/// Identifies the <c>RotatedPadding</c> property.
		/// </summary>
		public static readonly StyledProperty<Thickness> RotatedPaddingProperty =
			AvaloniaProperty.Register<AdvancedTabControlTemplateSettings, Thickness>(
				nameof(RotatedPadding));

		/// <summary>
		/// The corner radius depends on three other values, so a change to any of them must coerce
		/// it again.
		/// </summary>
		static AdvancedTabControlTemplateSettings() {
			RequiresFarTabSquareCornerProperty.Changed.AddClassHandler<AdvancedTabControlTemplateSettings>((x,
				_) => x.CoerceValue(RotatedCornerRadiusProperty));
			RequiresNearTabSquareCornerProperty.Changed.AddClassHandler<AdvancedTabControlTemplateSettings>((x,
				_) => x.CoerceValue(RotatedCornerRadiusProperty));
			RotatedHighlightThicknessProperty.Changed.AddClassHandler<AdvancedTabControlTemplateSettings>((x,
				_) => x.CoerceValue(RotatedCornerRadiusProperty));
		}

		internal AdvancedTabControlTemplateSettings(AdvancedTabControl tabControl)
			=> this.TabControl = tabControl;

		internal bool RequiresFarTabSquareCorner {
			get => this.GetValue(RequiresFarTabSquareCornerProperty);
			set => this.SetValue(RequiresFarTabSquareCornerProperty, value);
		}

		internal bool RequiresNearTabSquareCorner {
			get => this.GetValue(RequiresNearTabSquareCornerProperty);
			set => this.SetValue(RequiresNearTabSquareCornerProperty, value);
		}

		/// <summary>
		/// Gets or sets the border thickness rotated for the tab strip placement.
		/// </summary>
		public Thickness RotatedBorderThickness {
			get => this.GetValue(RotatedBorderThicknessProperty);
			set => this.SetValue(RotatedBorderThicknessProperty, value);
		}

		/// <summary>
		/// Gets or sets the corner radius adjusted for the tab strip placement.
		/// </summary>
		public CornerRadius RotatedCornerRadius {
			get => this.GetValue(RotatedCornerRadiusProperty);
			set => this.SetValue(RotatedCornerRadiusProperty, value);
		}

		/// <summary>
		/// Gets or sets the highlight thickness rotated for the tab strip placement.
		/// </summary>
		public Thickness RotatedHighlightThickness {
			get => this.GetValue(RotatedHighlightThicknessProperty);
			set => this.SetValue(RotatedHighlightThicknessProperty, value);
		}

		/// <summary>
		/// Gets or sets the padding rotated for the tab strip placement.
		/// </summary>
		public Thickness RotatedPadding {
			get => this.GetValue(RotatedPaddingProperty);
			set => this.SetValue(RotatedPaddingProperty, value);
		}

		private AdvancedTabControl TabControl { get; init; }
	}
}
