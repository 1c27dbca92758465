using QuaneniaSoftware.Logging;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia.Animation;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Converters;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia.Input;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Threading;
using Avalonia.VisualTree;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars {

	/// <summary>
	/// Represents a customizable Ribbon control.
	/// </summary>
	/// <remarks>
	/// The ribbon hosts <see cref="RibbonTabItem"/> instances, contextual tab groups, an application button with a backstage,
	/// a quick access toolbar, a tab row toolbar, and an optional footer.
	/// </remarks>
	[TemplatePart(Name = "PART_ApplicationButtonPresenter", Type = typeof(ContentPresenter), IsRequired = true)]
	[TemplatePart(Name = "PART_FooterPresenter", Type = typeof(ContentPresenter), IsRequired = true)]
	[TemplatePart(Name = "PART_QatAbovePresenter", Type = typeof(ContentPresenter), IsRequired = true)]
	[TemplatePart(Name = "PART_QatBelowPresenter", Type = typeof(ContentPresenter), IsRequired = true)]
	[TemplatePart(Name = "PART_PrimaryContentHost", Type = typeof(Decorator), IsRequired = true)]
	[TemplatePart(Name = "PART_PrimaryContent", Type = typeof(Control), IsRequired = true)]
	[TemplatePart(Name = "PART_TabHeaderItemsControl", Type = typeof(RibbonTabHeaderItemsControl), IsRequired = true)]
	[TemplatePart(Name = "PART_TabRowToolBarPresenter", Type = typeof(ContentPresenter), IsRequired = true)]
	[PseudoClasses(":minimized")]
	[TemplatePart(Name = "PART_ContextualTabGroupItemsControl", Type = typeof(RibbonContextualTabGroupItemsControl), IsRequired = true)]
	public class Ribbon : SelectingItemsControl, ICustomKeyboardNavigation, IRootBarControl {

		private readonly AnimationRunner animationRunner = new AnimationRunner();
		private ICloneService cloneService;
		private RibbonContextualTabGroupItemsControl contextualTabGroupItemsControl;
		private bool isUpdateContextualTabGroupsPending;
		private bool isContainerPrepared;
		private RibbonTabHeaderItemsControl tabHeaderItemsControl;
		private bool isFooterAppliedContentFromCommonItems;
		private readonly ObservableCollection<object> tabItems = new ObservableCollection<object>();
		private static readonly Logger Logger;
		private DelegateCommand<RibbonLayoutMode> setLayoutModeCommand;
		private readonly ICommand clearFooterCommand;
		private ContentPresenter footerPresenter;
		private Control primaryContent;
		private Decorator primaryContentHost;

		/// <summary>
		/// Identifies the <see cref="AreTabsVisible"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> AreTabsVisibleProperty =
			AvaloniaProperty.Register<Ribbon, bool>(
				nameof(AreTabsVisible),
				true,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="CanChangeLayoutMode"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> CanChangeLayoutModeProperty =
			AvaloniaProperty.Register<Ribbon, bool>(
				nameof(CanChangeLayoutMode),
				true,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="ClearFooterCommand"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<ICommand> ClearFooterCommandProperty =
			AvaloniaProperty.Register<Ribbon, ICommand>(
				nameof(ClearFooterCommand),
				null,
				false,
				BindingMode.OneWay,
				null,
				CoerceClearFooterCommand
			);

		/// <summary>
		/// Identifies the <see cref="ContextualTabGroups"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<IList> ContextualTabGroupsProperty =
			AvaloniaProperty.Register<Ribbon, IList>(
				nameof(ContextualTabGroups),
				null,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="FooterContent"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<object> FooterContentProperty =
			AvaloniaProperty.Register<Ribbon, object>(
				nameof(FooterContent),
				null,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="FooterControl"/> dependency property.
		/// </summary>
		internal static readonly StyledProperty<RibbonFooterControl> FooterControlProperty =
			AvaloniaProperty.Register<Ribbon, RibbonFooterControl>(
				nameof(FooterControl),
				null,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="GroupLabelMode"/> dependency property.
		/// </summary>
		public static readonly AttachedProperty<RibbonGroupLabelMode> GroupLabelModeProperty =
			AvaloniaProperty.RegisterAttached<Visual, RibbonGroupLabelMode>(
				nameof(GroupLabelMode),
				typeof(Ribbon),
				RibbonGroupLabelMode.Default,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="IsAnimationEnabled"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> IsAnimationEnabledProperty =
			ThemeProperties.IsAnimationEnabledProperty.AddOwner<Ribbon>();

		/// <summary>
		/// Identifies the <see cref="IsCollapsed"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> IsCollapsedProperty =
			AvaloniaProperty.Register<Ribbon, bool>(
				nameof(IsCollapsed),
				false,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="IsCollapsible"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> IsCollapsibleProperty =
			AvaloniaProperty.Register<Ribbon, bool>(
				nameof(IsCollapsible),
				true,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="IsContentContainerVisible"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> IsContentContainerVisibleProperty =
			AvaloniaProperty.Register<Ribbon, bool>(
				nameof(IsContentContainerVisible),
				true,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="IsOptionsButtonVisible"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> IsOptionsButtonVisibleProperty =
			AvaloniaProperty.Register<Ribbon, bool>(
				nameof(IsOptionsButtonVisible),
				true,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="ItemContainerTemplateSelector"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<IItemContainerTemplateSelector> ItemContainerTemplateSelectorProperty =
			BarControlService.ItemContainerTemplateSelectorProperty.AddOwner<Ribbon>();

		/// <summary>
		/// Identifies the <see cref="IsFooterSeparatorVisible"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> IsFooterSeparatorVisibleProperty =
			AvaloniaProperty.Register<Ribbon, bool>(
				nameof(IsFooterSeparatorVisible),
				false,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="IsFooterVisible"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> IsFooterVisibleProperty =
			AvaloniaProperty.Register<Ribbon, bool>(
				nameof(IsFooterVisible),
				false,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="LayoutMode"/> dependency property.
		/// </summary>
		public static readonly AttachedProperty<RibbonLayoutMode> LayoutModeProperty =
			AvaloniaProperty.RegisterAttached<Visual, RibbonLayoutMode>(
				nameof(LayoutMode),
				typeof(Ribbon),
				RibbonLayoutMode.Classic,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="OptionsButtonKeyTipText"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<string> OptionsButtonKeyTipTextProperty =
			AvaloniaProperty.Register<Ribbon, string>(
				nameof(OptionsButtonKeyTipText),
				"ZR",
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="OptionsButtonLabel"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<string> OptionsButtonLabelProperty =
			AvaloniaProperty.Register<Ribbon, string>(
				nameof(OptionsButtonLabel),
				null,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="OptionsButtonToolTip"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<object> OptionsButtonToolTipProperty =
			AvaloniaProperty.Register<Ribbon, object>(
				nameof(OptionsButtonToolTip),
				null,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="ApplicationButton"/> dependency property.
		/// </summary>
		internal static readonly StyledProperty<RibbonApplicationButton> ApplicationButtonProperty =
			AvaloniaProperty.Register<Ribbon, RibbonApplicationButton>(
				nameof(ApplicationButton),
				null,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="ApplicationButtonContent"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<object> ApplicationButtonContentProperty =
			AvaloniaProperty.Register<Ribbon, object>(
				nameof(ApplicationButtonContent),
				null,
				false,
				BindingMode.OneWay,
				null,
				CoerceApplicationButtonContent
			);

		/// <summary>
		/// Identifies the <see cref="ApplicationButtonTheme"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<ControlTheme> ApplicationButtonThemeProperty =
			AvaloniaProperty.Register<Ribbon, ControlTheme>(
				nameof(ApplicationButtonTheme),
				null,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="Backstage"/> dependency property.
		/// </summary>
		internal static readonly StyledProperty<RibbonBackstage> BackstageProperty =
			AvaloniaProperty.Register<Ribbon, RibbonBackstage>(
				nameof(Backstage),
				null,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="BackstageContent"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<object> BackstageContentProperty =
			AvaloniaProperty.Register<Ribbon, object>(
				nameof(BackstageContent),
				null,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="BackstageTheme"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<ControlTheme> BackstageThemeProperty =
			AvaloniaProperty.Register<Ribbon, ControlTheme>(
				nameof(BackstageTheme),
				null,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="IsApplicationButtonVisible"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> IsApplicationButtonVisibleProperty =
			AvaloniaProperty.Register<Ribbon, bool>(
				nameof(IsApplicationButtonVisible),
				true,
				false,
				BindingMode.OneWay
			);

		private bool isApplicationButtonAppliedContentFromCommonItems;
		private bool isBackstageAppliedContentFromCommonItems;
		private bool isBackstageDataContextBound;
		private ContentPresenter applicationButtonPresenter;

		/// <summary>
		/// Identifies the <see cref="Ribbon.IsCollapsedChanged"/> routed event.
		/// </summary>
		public static readonly RoutedEvent<RoutedEventArgs> IsCollapsedChangedEvent =
			RoutedEvent.Register<Ribbon, RoutedEventArgs>(
				nameof(IsCollapsedChanged),
				RoutingStrategies.Bubble
			);

		/// <summary>
		/// Identifies the <see cref="Ribbon.IsMinimizedChanged"/> routed event.
		/// </summary>
		public static readonly RoutedEvent<RoutedEventArgs> IsMinimizedChangedEvent =
			RoutedEvent.Register<Ribbon, RoutedEventArgs>(
				nameof(IsMinimizedChanged),
				RoutingStrategies.Bubble
			);

		/// <summary>
		/// Identifies the <see cref="Ribbon.MenuOpening"/> routed event.
		/// </summary>
		public static readonly RoutedEvent<BarMenuEventArgs> MenuOpeningEvent =
			RoutedEvent.Register<Ribbon, BarMenuEventArgs>(
				nameof(MenuOpening),
				RoutingStrategies.Bubble
			);

		/// <summary>
		/// Identifies the <see cref="Ribbon.QuickAccessToolBarItemAdding"/> routed event.
		/// </summary>
		public static readonly RoutedEvent QuickAccessToolBarItemAddingEvent =
			RoutedEvent.Register<Ribbon, RibbonQuickAccessToolBarItemAddingEventArgs>(
				nameof(QuickAccessToolBarItemAdding),
				RoutingStrategies.Bubble
			);

		/// <summary>
		/// Identifies the <see cref="Ribbon.QuickAccessToolBarItemAdded"/> routed event.
		/// </summary>
		public static readonly RoutedEvent QuickAccessToolBarItemAddedEvent =
			RoutedEvent.Register<Ribbon, RibbonQuickAccessToolBarItemAddedEventArgs>(
				nameof(QuickAccessToolBarItemAdded),
				RoutingStrategies.Bubble
			);

		/// <summary>
		/// Identifies the <see cref="Ribbon.QuickAccessToolBarLocationChanged"/> routed event.
		/// </summary>
		public static readonly RoutedEvent QuickAccessToolBarLocationChangedEvent =
			RoutedEvent.Register<Ribbon, RoutedEventArgs>(
				nameof(QuickAccessToolBarLocationChanged),
				RoutingStrategies.Bubble
			);

		/// <summary>
		/// Identifies the <see cref="Ribbon.QuickAccessToolBarModeChanged"/> routed event.
		/// </summary>
		public static readonly RoutedEvent QuickAccessToolBarModeChangedEvent =
			RoutedEvent.Register<Ribbon, RoutedEventArgs>(
				nameof(QuickAccessToolBarModeChanged),
				RoutingStrategies.Bubble
			);

		private DelegateCommand<bool> setIsMinimizedCommand;

		/// <summary>
		/// Identifies the <see cref="IsMinimizable"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> IsMinimizableProperty =
			AvaloniaProperty.Register<Ribbon, bool>(
				nameof(IsMinimizable),
				true,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="IsMinimized"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> IsMinimizedProperty =
			AvaloniaProperty.Register<Ribbon, bool>(
				nameof(IsMinimized),
				false,
				false,
				BindingMode.OneWay,
				null,
				CoerceIsMinimized
			);

		/// <summary>
		/// Identifies the <see cref="IsMinimizedPopupOpen"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> IsMinimizedPopupOpenProperty =
			AvaloniaProperty.Register<Ribbon, bool>(
				nameof(IsMinimizedPopupOpen),
				false,
				false,
				BindingMode.OneWay
			);

		private DelegateCommand<object> addToQuickAccessToolBarCommand;
		private DelegateCommand<object> removeFromQuickAccessToolBarCommand;
		private DelegateCommand<RibbonQuickAccessToolBarLocation> setQuickAccessToolBarLocationCommand;
		private DelegateCommand<RibbonQuickAccessToolBarMode> setQuickAccessToolBarModeCommand;
		private DelegateCommand<object> toggleAllowLabelsOnQuickAccessToolBarCommand;
		private bool isQatAppliedContentFromCommonItems;

		/// <summary>
		/// Identifies the <see cref="AllowExternalQuickAccessToolBarHost"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> AllowExternalQuickAccessToolBarHostProperty =
			AvaloniaProperty.Register<Ribbon, bool>(
				nameof(AllowExternalQuickAccessToolBarHost),
				false,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="AllowLabelsOnQuickAccessToolBar"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> AllowLabelsOnQuickAccessToolBarProperty =
			AvaloniaProperty.Register<Ribbon, bool>(
				nameof(AllowLabelsOnQuickAccessToolBar),
				false,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="IsQuickAccessToolBarSeparatorVisible"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> IsQuickAccessToolBarSeparatorVisibleProperty =
			AvaloniaProperty.Register<Ribbon, bool>(
				nameof(IsQuickAccessToolBarSeparatorVisible),
				false,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="QuickAccessToolBarContent"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<object> QuickAccessToolBarContentProperty =
			AvaloniaProperty.Register<Ribbon, object>(
				nameof(QuickAccessToolBarContent),
				null,
				false,
				BindingMode.OneWay,
				null,
				CoerceQuickAccessToolBarContent
			);

		/// <summary>
		/// Identifies the <see cref="QuickAccessToolBar"/> dependency property.
		/// </summary>
		internal static readonly StyledProperty<RibbonQuickAccessToolBar> QuickAccessToolBarProperty =
			AvaloniaProperty.Register<Ribbon, RibbonQuickAccessToolBar>(
				nameof(QuickAccessToolBar),
				null,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="QuickAccessToolBarLocation"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<RibbonQuickAccessToolBarLocation> QuickAccessToolBarLocationProperty =
			AvaloniaProperty.Register<Ribbon, RibbonQuickAccessToolBarLocation>(
				nameof(QuickAccessToolBarLocation),
				RibbonQuickAccessToolBarLocation.Above,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="QuickAccessToolBarMode"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<RibbonQuickAccessToolBarMode> QuickAccessToolBarModeProperty =
			AvaloniaProperty.Register<Ribbon, RibbonQuickAccessToolBarMode>(
				nameof(QuickAccessToolBarMode),
				RibbonQuickAccessToolBarMode.Visible,
				false,
				BindingMode.OneWay,
				null,
				CoerceQuickAccessToolBarMode
			);

		/// <summary>
		/// Identifies the <see cref="QuickAccessToolBarTheme"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<ControlTheme> QuickAccessToolBarThemeProperty =
			AvaloniaProperty.Register<Ribbon, ControlTheme>(
				nameof(QuickAccessToolBarTheme),
				null,
				false,
				BindingMode.OneWay
			);

		private ContentPresenter qatAbovePresenter;
		private ContentPresenter qatBelowPresenter;
		private bool isTabRowToolBarAppliedContentFromCommonItems;

		/// <summary>
		/// Identifies the <see cref="TabRowToolBarContent"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<object> TabRowToolBarContentProperty =
			AvaloniaProperty.Register<Ribbon, object>(
				nameof(TabRowToolBarContent),
				null,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="TabRowToolBar"/> dependency property.
		/// </summary>
		internal static readonly StyledProperty<RibbonTabRowToolBar> TabRowToolBarProperty =
			AvaloniaProperty.Register<Ribbon, RibbonTabRowToolBar>(
				nameof(TabRowToolBar),
				null,
				false,
				BindingMode.OneWay
			);

		/// <summary>
		/// Identifies the <see cref="TabRowToolBarTheme"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<ControlTheme> TabRowToolBarThemeProperty =
			AvaloniaProperty.Register<Ribbon, ControlTheme>(
				nameof(TabRowToolBarTheme),
				null,
				false,
				BindingMode.OneWay
			);

		private ContentPresenter tabRowToolBarPresenter;
		private TopLevel ancestorTopLevel;
		private RibbonQuickAccessToolBarHost externalQuickAccessToolBarHost;

		/// <summary>
		/// Initializes static members of the <see cref="Ribbon"/> class.
		/// </summary>
		static Ribbon() {
			Logger = LoggerFactory.DefaultInstance.CreateLogger<Ribbon>();

			InitializeRibbonProperties();
			InitializeMinimizationProperties();

			// Ribbon is a root key tip scope
			KeyTipService.IsRootKeyTipScopeProperty.OverrideDefaultValue<Ribbon>(true);

			// Register property change handlers
			AllowExternalQuickAccessToolBarHostProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.UpdateExternalQuickAccessToolBarHost());
			ContextualTabGroupsProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.OnContextualTabGroupsChanged(e));
			FooterContentProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.UpdateFooterPresenterContent());
			FooterControlProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.OnFooterControlChanged(e));
			IsCollapsedProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.RaiseIsCollapsedChangedEvent());
			IsFooterVisibleProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.UpdateIsContentContainerVisible());
			IsMinimizedProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.UpdateIsContentContainerVisible());
			ItemContainerTemplateSelectorProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.OnItemContainerTemplateSelectorChanged());
			LayoutModeProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.InvalidateMeasureForAllVisualsInSameTemplate());
			QuickAccessToolBarContentProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.UpdateQuickAccessToolBarApplicableContent());
			QuickAccessToolBarLocationProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.OnQuickAccessToolBarLocationChanged());
			QuickAccessToolBarModeProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.OnQuickAccessToolBarModeChanged());
			QuickAccessToolBarProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.OnQuickAccessToolBarChanged(e));
			TabRowToolBarProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.OnTabRowToolBarChanged(e));
			TabRowToolBarContentProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.UpdateTabRowToolBarPresenterContent());
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Ribbon"/> class.
		/// </summary>
		public Ribbon() {
			// The license check runs first, before any command, collection or handler is set up on
			// this instance.
			AssemblyInfo.Instance.ValidateLicense(this);

			clearFooterCommand = new DelegateCommand<object>(OnClearFooterCommandExecute);
			SetCurrentValue(ContextualTabGroupsProperty, new ObservableCollection<object>());

			BarControlService.SetRootBarControl(this, this);

			ContainerPrepared += OnContainerPrepared;
			ContextRequested += OnContextRequested;
			Items.CollectionChanged += OnItemsCollectionChanged;
			SelectionChanged += OnSelectionChanged;
			this.AddHandler(RequestBringIntoViewEvent, OnRequestBringIntoView, RoutingStrategies.Direct | RoutingStrategies.Bubble, false);
		}

		/// <summary>
		/// Gets the next element for keyboard navigation, keeping focus on the selected tab header when entering the tab header row.
		/// </summary>
		/// <param name="element">The current element.</param>
		/// <param name="direction">The navigation direction.</param>
		/// <returns>Whether navigation was handled and the next element.</returns>
		(bool handled, IInputElement next) ICustomKeyboardNavigation.GetNext(IInputElement element, NavigationDirection direction) {
			IInputElement next = null;
			if (element is Visual visual) {
				// Inside a popup, such as the minimized popup, navigation is limited to that
				// popup's root instead of the whole ribbon.
				var scope = (Visual)visual.FindAncestorOfType<PopupRoot>() ?? this;
				next = KeyboardNavigationHelper.GetNext(element, direction, scope);

				// When navigation enters the tab header row from outside it, focus goes to the
				// selected tab's header rather than the first header in the row. Movement within
				// the row is left as computed.
				if ((next is Visual nextVisual) && TabHeaderItemsControl.IsVisualAncestorOf(nextVisual) && !TabHeaderItemsControl.IsVisualAncestorOf(visual) && (SelectedTabItem != null))
					next = TabHeaderItemsControl?.ContainerFromItem(SelectedTabItem);
			}
			// A null next element reports navigation as not handled, so default navigation
			// continues.
			return (next != null, next);
		}

		/// <summary>
		/// Animates the content of the selected tab into view.
		/// </summary>
		private void AnimateSelectedTabContent() {
			var itemsPresenter = ItemsPanelRoot?.GetVisualParent<ItemsPresenter>();
			if (itemsPresenter != null) {
				bool isAnimationEnabled = IsAnimationEnabled && IsLoaded;
				animationRunner.RunAsync(itemsPresenter,
					[new Setter(TranslateTransform.XProperty, -10d), new Setter(Visual.OpacityProperty, 0d)],
					[new Setter(TranslateTransform.XProperty, 0d), new Setter(Visual.OpacityProperty, 1d)],
					isAnimationEnabled ? AnimationSettings.Instance.StandardExitDuration : AnimationSettings.Instance.InstantDuration,
					isAnimationEnabled ? AnimationSettings.Instance.StandardExitEasing : null);
			}
		}

		/// <summary>
		/// Animates the tab selection indicator if it is enabled.
		/// </summary>
		internal void AnimateTabSelectionIndicator() => TabHeaderItemsControl?.ArrangeSelectionElement(true);

		/// <summary>
		/// Brings the tab header of the selected tab into view.
		/// </summary>
		/// <param name="setFocus">
		///   <see langword="true" /> to also focus the tab header.
		/// </param>
		private void BringSelectedTabIntoView(bool setFocus = false) {
			if ((tabHeaderItemsControl != null) && (SelectedIndex != -1)) {
				if (ContainerFromIndex(SelectedIndex) is RibbonTabItem tabItem) {
					var tabHeader = GetTabHeaderForTabItem(tabItem);
					if (tabHeader != null) {
						tabHeader.BringIntoView();
						if (setFocus)
							tabHeader.Focus();
					}
				}
			}
		}

		/// <summary>
		/// Coerces the value for the <see cref="ClearFooterCommand"/> property.
		/// </summary>
		/// <param name="obj">The object to coerce for.</param>
		/// <param name="b">The base value.</param>
		/// <returns>The coerced value.</returns>
		private static ICommand CoerceClearFooterCommand(AvaloniaObject obj, ICommand b) {
			if ((b == null) && obj is Ribbon ribbon)
				return ribbon.DefaultClearFooterCommand;
			return b;
		}

		/// <summary>
		/// Gets the size below which the ribbon is collapsed.
		/// </summary>
		private Size GetLargeToSmallOrMediumSizeThreshold() {
			var scaleUnit = LayoutSettings.Instance.ScaleUnit;
			// Thresholds are width by height per scale unit: compact 270 by 170, spacious 290 by
			// 200, otherwise 310 by 230.
			if (scaleUnit == LayoutSettings.CompactScaleUnit)
				return new Size(270, 170);
			else if (scaleUnit == LayoutSettings.SpaciousScaleUnit)
				return new Size(290, 200);
			else
				return new Size(310, 230);
		}

		/// <summary>
		/// Gets or sets the <see cref="RibbonContextualTabGroupItemsControl"/> managing contextual tabs.
		/// </summary>
		private RibbonContextualTabGroupItemsControl ContextualTabGroupItemsControl {
			get => contextualTabGroupItemsControl;
			set {
				if (contextualTabGroupItemsControl != value) {
					if (contextualTabGroupItemsControl != null)
						BarsHelper.ClearCommonParentElementPropertyBindings(contextualTabGroupItemsControl);
					contextualTabGroupItemsControl = value;
					if (contextualTabGroupItemsControl != null)
						BarsHelper.BindToCommonPropertiesFromParentElement(contextualTabGroupItemsControl, this);
				}
			}
		}

		/// <summary>
		/// Gets the default <see cref="ICommand"/> that clears the footer content.
		/// </summary>
		private ICommand DefaultClearFooterCommand => clearFooterCommand;

		/// <summary>
		/// Gets the current value for the <see cref="FooterControl"/> property.
		/// </summary>
		private RibbonFooterControl FooterControl {
			get => GetValue(FooterControlProperty);
			set => SetValue(FooterControlProperty, value);
		}

		/// <summary>
		/// Gets the current value for the footer content presenter.
		/// </summary>
		private ContentPresenter FooterPresenter {
			get => footerPresenter;
			set => footerPresenter = value;
		}

		/// <summary>
		/// Returns a <see cref="RibbonContextualTabGroup"/> having a specified key; otherwise, <see langword="null"/>.
		/// </summary>
		/// <param name="key">The unique name of the <see cref="RibbonContextualTabGroup"/> to retrieve.</param>
		/// <returns>
		/// A <see cref="RibbonContextualTabGroup"/> having a specified key.
		/// </returns>
		internal RibbonContextualTabGroup GetContextualTabGroup(string key) {
			if (ContextualTabGroupItemsControl != null)
				for (int i = 0; i < ContextualTabGroupItemsControl.Items.Count; i++)
					if (ContextualTabGroupItemsControl.ContainerFromIndex(i) is RibbonContextualTabGroup contextualTabGroup)
						if (contextualTabGroup.Key == key)
							return contextualTabGroup;
			return null;
		}

		/// <summary>
		/// Returns the tab header for a tab item.
		/// </summary>
		/// <param name="tabItem">The tab item from which to retrieve a header.</param>
		/// <returns>The tab header.</returns>
		internal RibbonTabHeader GetTabHeaderForTabItem(RibbonTabItem tabItem) => tabHeaderItemsControl?.ContainerFromItem(tabItem) as RibbonTabHeader;

		/// <summary>
		/// Gets the value for the <see cref="GroupLabelMode"/> property of a specified <see cref="AvaloniaObject"/>.
		/// </summary>
		/// <param name="obj">The dependency object from which the property value is read.</param>
		/// <returns>
		/// The <see cref="RibbonGroupLabelMode"/> of the specified <see cref="Visual"/>.
		/// </returns>
		internal static RibbonGroupLabelMode GetGroupLabelMode(AvaloniaObject obj) => obj.GetValue(GroupLabelModeProperty);

		/// <summary>
		/// Sets the value for the <see cref="GroupLabelMode"/> property of a specified <see cref="AvaloniaObject"/>.
		/// </summary>
		/// <param name="obj">The dependency object from which the property value is read.</param>
		/// <param name="value">The value to set.</param>
		internal static void SetGroupLabelMode(AvaloniaObject obj, RibbonGroupLabelMode value) => obj.SetValue(GroupLabelModeProperty, value);

		/// <summary>
		/// Selects the first visible tab when no tab is selected.
		/// </summary>
		private void EnsureTabSelected() {
			if (SelectedIndex == -1)
				SelectTab(true);
		}

		/// <summary>
		/// Gets minimum height of the <see cref="T:RibbonTabHeaderItemsControl"/>ItemsPresenter.
		/// </summary>
		internal double ItemsPresenterMinHeight {
			get {
				// Normal density is assumed when no modern theme or no theme definition is
				// available.
				var density = UserInterfaceDensity.Normal;
				if (ModernTheme.TryGetCurrent(out var theme) && 
					(theme.Definition != null)) {
					density = theme.Definition.UserInterfaceDensity;
				}

				// Simplified layout uses a single-row height of 44, 48 or 52 for compact, normal
				// and spacious density. Classic uses 106, 128 or 140.
				if (LayoutMode == RibbonLayoutMode.Simplified)
					return density switch {
						UserInterfaceDensity.Compact => 44,
						UserInterfaceDensity.Spacious => 52,
						_ => 48
					};
				return density switch {
					UserInterfaceDensity.Compact => 106,
					UserInterfaceDensity.Spacious => 140,
					_ => 128,
				};
			}
		}

		/// <summary>
		/// Gets the value for the <see cref="LayoutMode"/> property of a specified <see cref="AvaloniaObject"/>.
		/// </summary>
		/// <param name="obj">The dependency object from which the property value is read.</param>
		/// <returns>
		/// The <see cref="RibbonLayoutMode"/> of the specified <see cref="Visual"/>.
		/// </returns>
		internal static RibbonLayoutMode GetLayoutMode(AvaloniaObject obj) => obj.GetValue(LayoutModeProperty);

		/// <summary>
		/// Sets the value for the <see cref="LayoutMode"/> property of a specified <see cref="AvaloniaObject"/>.
		/// </summary>
		/// <param name="obj">The dependency object from which the property value is read.</param>
		/// <param name="value">The value to set.</param>
		internal static void SetLayoutMode(AvaloniaObject obj, RibbonLayoutMode value) => obj.SetValue(LayoutModeProperty, value);

		/// <summary>
		/// Notifies the ribbon that a tab header was focused.
		/// </summary>
		/// <param name="tabHeader">The tab header that was focused.</param>
		internal void NotifyTabHeaderFocused(RibbonTabHeader tabHeader) {
			int index = tabHeaderItemsControl?.IndexFromContainer(tabHeader) ?? -1;
			if ((index != -1) && (SelectedIndex != index))
				SelectedIndex = index;
		}

		/// <summary>
		/// Notifies the ribbon that a tab header was selected than can be used to raise selection and minimization toggle commands.
		/// </summary>
		/// <param name="tabHeader">The tab header that was selected.</param>
		/// <param name="clickCount">Number of clicks executed.</param>
		internal void NotifyTabHeaderSelected(RibbonTabHeader tabHeader, int clickCount = 1) {
			IsBackstageOpen = false;
			// This runs after the backstage is closed. A header that is not one of this ribbon's
			// containers gives -1 and is ignored.
			int index = (tabHeader != null) ? (tabHeaderItemsControl?.IndexFromContainer(tabHeader) ?? -1) : -1;
			if (index != -1) {
				// A clickCount of 0 means the header was activated from the keyboard, and 1 means
				// a single click. Both select the tab or toggle the minimized popup.
				if ((clickCount == 0) || (clickCount == 1)) {
					// Selection or minimized popup toggle
					bool viaKeyboard = (clickCount == 0);
					if (SelectedIndex != index) {
						SelectedIndex = index;
						// The popup is opened after the selection change has been processed, at
						// Input priority. It only opens if the ribbon is minimized at that time.
						Dispatcher.UIThread.InvokeAsync(() => OpenMinimizedPopup(viaKeyboard), DispatcherPriority.Input);
					}
					else {
						ToggleMinimizedPopup(viaKeyboard);
					}
				}
				else if (clickCount >= 2 && clickCount % 2 == 0) {
					// Minimization/Restoration
					ToggleMinimized();
				}
			}
		}

		/// <summary>
		/// Handles when an item container is prepared.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void OnContainerPrepared(object sender, ContainerPreparedEventArgs e) {
			isContainerPrepared = true;
			// This re-runs the IsMinimized coercion now that isContainerPrepared is true, applying
			// any minimized value requested before containers existed.
			CoerceValue(IsMinimizedProperty);
			// A tab is selected only if none is yet. Once any container exists there is something
			// to select.
			EnsureTabSelected();
			// The header list is rebuilt on every prepared container, so headers follow containers
			// as they are realized.
			UpdateTabItems();
		}

		/// <summary>
		/// Handles when the contextual tab groups collection changes.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void OnContextualTabGroupsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => RequestUpdateContextualTabGroups();

		/// <summary>
		/// Occurs after the value of the <see cref="ContextualTabGroups"/> property has changed.
		/// </summary>
		private void OnContextualTabGroupsChanged(AvaloniaPropertyChangedEventArgs e) {
			if (e.OldValue is INotifyCollectionChanged oldCollection)
				oldCollection.CollectionChanged -= OnContextualTabGroupsCollectionChanged;
			if (e.NewValue is INotifyCollectionChanged newCollection)
				newCollection.CollectionChanged += OnContextualTabGroupsCollectionChanged;

			// An update is only queued when the old or new list has entries. Swapping one empty
			// list for another does nothing.
			if (((e.OldValue is IList oldList) && (oldList.Count > 0)) || ((e.NewValue is IList newList) && (newList.Count > 0)))
				RequestUpdateContextualTabGroups();
		}

		/// <summary>
		/// Occurs after the value of the <see cref="FooterControl"/> property has changed.
		/// </summary>
		private void OnFooterControlChanged(AvaloniaPropertyChangedEventArgs e) {
			// DataContext is cleared only when this ribbon assigned it, that is, when the footer
			// was generated from content.
			if ((e.OldValue is RibbonFooterControl oldValue) && isFooterAppliedContentFromCommonItems)
				oldValue.DataContext = null;
		}

		/// <summary>
		/// Handles when the <see cref="ItemContainerTemplateSelector"/> property has changed.
		/// </summary>
		private void OnItemContainerTemplateSelectorChanged() {
			UpdateApplicationButton();
			UpdateBackstage();
			RefreshContainersForTemplateSelector();
			UpdateQuickAccessToolBarApplicableContent();
			UpdateTabRowToolBarPresenterContent();
		}

		/// <summary>
		/// Handles when the items collection changes.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			switch (e.Action) {
				case NotifyCollectionChangedAction.Move:
					// A move only matters if the moved item had a realized container.
					if ((e.OldStartingIndex != -1) && (ContainerFromIndex(e.OldStartingIndex) != null))
						UpdateTabItems();
					break;
				case NotifyCollectionChangedAction.Remove:
					// Removing the selected tab leaves SelectedIndex at -1, so another tab is
					// selected before headers are rebuilt.
					EnsureTabSelected();
					UpdateTabItems();
					break;
				case NotifyCollectionChangedAction.Replace:
				case NotifyCollectionChangedAction.Reset:
					EnsureTabSelected();
					UpdateTabItems();
					break;
			}
		}

		/// <summary>
		/// Handles requests to bring an element into view, ignoring those for tab items.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e) {
			// Bring-into-view requests for whole tab items are swallowed, so selecting a tab does
			// not scroll an outer scroll viewer to it.
			if (e.TargetObject is RibbonTabItem)
				e.Handled = true;
		}

		/// <summary>
		/// Handles when the selected tab changes.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void OnSelectionChanged(object sender, SelectionChangedEventArgs e) {
			// SelectionChanged bubbles, so changes from nested selectors such as galleries are
			// ignored here.
			if (e.Source != this)
				return;

			BringSelectedTabIntoView(false);
			AnimateTabSelectionIndicator();
			AnimateSelectedTabContent();

			if (tabHeaderItemsControl != null) {
				if (ControlAutomationPeer.FromElement(tabHeaderItemsControl) is RibbonTabHeaderItemsControlAutomationPeer peer)
					peer.NotifySelectionChanged();
			}
		}

		/// <summary>
		/// Gets or sets the primary content of the ribbon.
		/// </summary>
		private Control PrimaryContent {
			get => primaryContent;
			set => primaryContent = value;
		}

		/// <summary>
		/// Gets or sets the host of the primary content of the ribbon.
		/// </summary>
		private Decorator PrimaryContentHost {
			get => primaryContentHost;
			set => primaryContentHost = value;
		}

		/// <summary>
		/// Requests a deferred update of the contextual tab group state of the tabs.
		/// </summary>
		internal void RequestUpdateContextualTabGroups() {
			// Requests are coalesced. Any number of calls before the dispatcher runs produce one
			// update at Render priority. The flag is cleared only after the update finishes, so
			// requests made during the update itself are ignored.
			if (!isUpdateContextualTabGroupsPending) {
				isUpdateContextualTabGroupsPending = true;
				// Render priority lets several collection changes settle before one update.
				Dispatcher.UIThread.InvokeAsync(OnUpdateContextualTabGroupsRequested, DispatcherPriority.Render);
			}
		}

		/// <summary>
		/// Selects the first visible tab.
		/// </summary>
		internal void SelectFirstTab() {
			int count = Items.Count;
			for (int i = 0; i < count; i++) {
				var container = ContainerFromIndex(i);
				if ((container is RibbonTabItem) && container.IsVisible) {
					SelectedIndex = i;
					return;
				}
			}
			// No visible tab container leaves nothing selected.
			SelectedIndex = -1;
		}

		/// <summary>
		/// Selects the next or previous visible tab.
		/// </summary>
		/// <param name="next"><see langword="true"/> to select the next tab; otherwise the previous tab.</param>
		private void SelectTab(bool next) {
			if (next) {
				int count = Items.Count;
				// Selection never wraps and stops at the last or first visible tab. From -1, the
				// next search starts at index 0.
				for (int i = SelectedIndex + 1; i < count; i++) {
					var container = ContainerFromIndex(i);
					if ((container is RibbonTabItem) && container.IsVisible) {
						SelectedIndex = i;
						return;
					}
				}
				return;
			}

			for (int i = SelectedIndex - 1; i >= 0; i--) {
				var container = ContainerFromIndex(i);
				if ((container is RibbonTabItem) && container.IsVisible) {
					SelectedIndex = i;
					return;
				}
			}
		}

		/// <summary>
		/// Gets the selected <see cref="RibbonTabItem"/>.
		/// </summary>
		internal RibbonTabItem SelectedTabItem {
			get {
				int index = SelectedIndex;
				// An out-of-range index, including -1, yields null before any container lookup.
				if ((index < 0) || (index >= Items.Count))
					return null;
				return ContainerFromIndex(index) as RibbonTabItem;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="RibbonTabHeaderItemsControl"/> that displays the tab headers.
		/// </summary>
		private RibbonTabHeaderItemsControl TabHeaderItemsControl {
			get => tabHeaderItemsControl;
			set {
				if (tabHeaderItemsControl != value) {
					if (tabHeaderItemsControl != null) {
						BarsHelper.ClearCommonParentElementPropertyBindings(tabHeaderItemsControl);
						// ItemsSource is detached only when it is this ribbon's own tabItems
						// collection. A source assigned by the template or by a user is left
						// alone.
						if (tabHeaderItemsControl.ItemsSource == tabItems)
							tabHeaderItemsControl.ItemsSource = null;
					}

					tabHeaderItemsControl = value;

					if (tabHeaderItemsControl != null) {
						BarsHelper.BindToCommonPropertiesFromParentElement(tabHeaderItemsControl, this);
						// tabItems is supplied only if the header control has no source yet, so an
						// existing source is not overwritten.
						if (tabHeaderItemsControl.ItemsSource == null)
							tabHeaderItemsControl.ItemsSource = tabItems;
					}
				}
			}
		}

		/// <summary>
		/// Updates the visibility of the content container and separators.
		/// </summary>
		private void UpdateIsContentContainerVisible() {
			bool isQatVisibleBelow = IsQuickAccessToolBarVisibleBelow();
			// The container stays visible while minimized when the quick access toolbar is below
			// or a footer is shown. For example, minimized with a footer and no toolbar below
			// gives container shown, toolbar separator hidden, and footer separator hidden.
			IsContentContainerVisible = !IsMinimized || isQatVisibleBelow || IsFooterVisible;
			// The toolbar separator is only shown when tab content is also shown above the
			// toolbar.
			IsQuickAccessToolBarSeparatorVisible = !IsMinimized && isQatVisibleBelow;
			// The footer separator needs something above it, either tab content or the toolbar
			// shown below.
			IsFooterSeparatorVisible = IsFooterVisible && (!IsMinimized || isQatVisibleBelow);
		}

		/// <summary>
		/// Refreshes the item containers when an item container template selector is set.
		/// </summary>
		private void RefreshContainersForTemplateSelector() {
			if (ItemContainerTemplateSelector != null)
				RefreshContainers();
		}

		/// <summary>
		/// Updates the contextual tab group state of each tab.
		/// </summary>
		private void UpdateContextualTabGroups() {
			RibbonTabItem previousTabItem = null;
			// This walks tab containers in order to set the first and last flags for each
			// contextual group run. For example, with keys A, A, empty, B: tab 1 is first only,
			// tab 2 is last only, tab 3 is neither, and tab 4 is both first and last.
			BarsHelper.ExecuteOnItemsControlChildren<RibbonTabItem>(this, tabItem => {
				tabItem.UpdateContextualTabGroupFromKey();

				// A tab is marked last only after the next tab is seen, since that needs the
				// following key. A tab with an empty key is never last.
				if (previousTabItem != null)
					previousTabItem.IsLastTabInContextualTabGroup = !string.IsNullOrEmpty(previousTabItem.ContextualTabGroupKey) && (previousTabItem.ContextualTabGroupKey != tabItem.ContextualTabGroupKey);

				if (!string.IsNullOrEmpty(tabItem.ContextualTabGroupKey))
					tabItem.IsFirstTabInContextualTabGroup = (previousTabItem == null) || (previousTabItem.ContextualTabGroupKey != tabItem.ContextualTabGroupKey);
				else
					tabItem.IsFirstTabInContextualTabGroup = false;

				previousTabItem = tabItem;
			});

			// The final tab has no successor, so it is last in its group whenever it has a key.
			if (previousTabItem != null)
				previousTabItem.IsLastTabInContextualTabGroup = !string.IsNullOrEmpty(previousTabItem.ContextualTabGroupKey);
		}

		/// <summary>
		/// Updates the footer control and the content of the footer presenter.
		/// </summary>
		private void UpdateFooterPresenterContent() {
			var content = FooterContent;

			isFooterAppliedContentFromCommonItems = false;
			if (content is RibbonFooterControl footerControl)
				FooterControl = footerControl;
			else {
				var selector = ItemContainerTemplateSelector;
				// Content that no selector turns into a footer control is wrapped in a new
				// RibbonFooterControl. Null content removes the footer.
				object container = ((selector != null) ? BarsHelper.CreateItemsControlContainer(selector, this, content) : null) ?? content;
				if (container is RibbonFooterControl containerFooterControl) {
					containerFooterControl.DataContext = content;
					isFooterAppliedContentFromCommonItems = true;
					FooterControl = containerFooterControl;
				}
				else if (container != null)
					FooterControl = new RibbonFooterControl() { Content = container };
				else
					FooterControl = null;
			}

			var presenter = FooterPresenter;
			if (presenter != null) {
				presenter.Content = FooterControl;
				// The footer counts as visible only when a presenter from the template shows it.
				IsFooterVisible = (presenter.Content != null);
			}
			else
				IsFooterVisible = false;
		}

		/// <summary>
		/// Updates the <see cref="tabItems"/> collection that is displayed by the tab headers.
		/// </summary>
		private void UpdateTabItems() {
			// tabItems is updated slot by slot instead of being cleared. Existing entries are
			// overwritten, new ones appended and the tail removed, so bound header controls see
			// item changes rather than a reset.
			int currentIndex = 0;
			int tabCount = Items.Count;

			for (int i = 0; i < tabCount; i++) {
				// Items whose containers are not RibbonTabItem, or are not yet realized, get no
				// header.
				if (ContainerFromIndex(i) is RibbonTabItem tabItem) {
					if (currentIndex >= tabItems.Count)
						tabItems.Add(tabItem);
					else
						tabItems[currentIndex] = tabItem;
					currentIndex++;
				}
			}

			// Remove extra items
			for (int i = tabItems.Count - 1; i >= currentIndex; i--)
				tabItems.RemoveAt(i);
		}

		/// <summary>
		/// Gets or sets whether the ribbon tab item row of tabs is visible.
		/// </summary>
		public bool AreTabsVisible {
			get => GetValue(AreTabsVisibleProperty);
			set => SetValue(AreTabsVisibleProperty, value);
		}

		/// <summary>
		/// Gets or sets whether the end user can change the layout mode of the ribbon.
		/// </summary>
		public bool CanChangeLayoutMode {
			get => GetValue(CanChangeLayoutModeProperty);
			set => SetValue(CanChangeLayoutModeProperty, value);
		}

		/// <summary>
		/// Occurs when a <see cref="RibbonTabItem"/> item container is cleared.
		/// </summary>
		/// <param name="container">The container to be cleared.</param>
		protected override void ClearContainerForItemOverride(Control container) {
			// The group label mode and layout mode bindings, plus the key tip boundary, are
			// removed so a recycled container carries nothing from this ribbon.
			BarsHelper.ClearCommonParentElementPropertyBindings(container, GroupLabelModeProperty, LayoutModeProperty);

			(container as RibbonTabItem)?.ClearValue(KeyTipService.IsKeyTipBoundaryProperty);

			base.ClearContainerForItemOverride(container);
		}

		/// <summary>
		/// Gets or sets the <see cref="ICommand"/> that clears the footer control.
		/// </summary>
		public ICommand ClearFooterCommand {
			get => GetValue(ClearFooterCommandProperty);
			set => SetValue(ClearFooterCommandProperty, value);
		}

		/// <summary>
		/// Gets or sets the service that clones items.
		/// </summary>
		public ICloneService CloneService { 
			// The clone service is created lazily, and assigning null restores the default on the
			// next read.
			get => cloneService ??= new BarsCloneService();
			[param: AllowNull]
			set => cloneService = value; 
		}

		/// <summary>
		/// Gets or sets the contextual tab groups to display.
		/// </summary>
		public IList ContextualTabGroups {
			get => GetValue(ContextualTabGroupsProperty);
			set => SetValue(ContextualTabGroupsProperty, value);
		}

		/// <summary>
		/// Creates or identifies the element that is used to display the given item.
		/// </summary>
		/// <param name="item">The item to display.</param>
		/// <param name="index">The item index to display.</param>
		/// <param name="recycleKey">The recycle key.</param>
		/// <returns>
		/// The element that is used to display the given item.
		/// </returns>
		protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey) {
			var selector = BarControlService.GetItemContainerTemplateSelector(this);
			// When the selector returns null, or there is no selector, a RibbonTabItem is the
			// fallback container.
			return ((selector != null) ? BarsHelper.CreateItemsControlContainer(selector, this, item) : null)
				?? new RibbonTabItem();
		}

		/// <summary>
		/// Gets or sets the footer control within a ribbon when the footer content is not already a footer control.
		/// </summary>
		public object FooterContent {
			get => GetValue(FooterContentProperty);
			set => SetValue(FooterContentProperty, value);
		}

		/// <summary>
		/// Gets or sets the label mode of the ribbon groups.
		/// </summary>
		public RibbonGroupLabelMode GroupLabelMode {
			get => GetValue(GroupLabelModeProperty);
			set => SetValue(GroupLabelModeProperty, value);
		}

		/// <summary>
		/// Gets or sets whether animation is enabled.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if animation is enabled; otherwise, <see langword="false"/>.
		/// The default is <see langword="true"/>.
		/// </value>
		public bool IsAnimationEnabled {
			get => GetValue(IsAnimationEnabledProperty);
			set => SetValue(IsAnimationEnabledProperty, value);
		}

		/// <summary>
		/// Gets or sets whether the ribbon is collapsed.
		/// </summary>
		public bool IsCollapsed {
			get => GetValue(IsCollapsedProperty);
			private set => SetValue(IsCollapsedProperty, value);
		}

		/// <summary>
		/// Gets or sets whether the ribbon will automatically collapse when the available size cannot fit it.
		/// </summary>
		public bool IsCollapsible {
			get => GetValue(IsCollapsibleProperty);
			set => SetValue(IsCollapsibleProperty, value);
		}

		/// <summary>
		/// Gets or sets whether the elements hosting the main ribbon content are visible.
		/// </summary>
		public bool IsContentContainerVisible {
			get => GetValue(IsContentContainerVisibleProperty);
			private set => SetValue(IsContentContainerVisibleProperty, value);
		}

		/// <summary>
		/// Gets or sets whether the separator above the footer is visible.
		/// </summary>
		public bool IsFooterSeparatorVisible {
			get => GetValue(IsFooterSeparatorVisibleProperty);
			private set => SetValue(IsFooterSeparatorVisibleProperty, value);
		}

		/// <summary>
		/// Gets or sets whether any custom footer content is visible in the ribbon.
		/// </summary>
		public bool IsFooterVisible {
			get => GetValue(IsFooterVisibleProperty);
			private set => SetValue(IsFooterVisibleProperty, value);
		}

		/// <summary>
		/// Gets or sets whether the options button is visible.
		/// </summary>
		public bool IsOptionsButtonVisible {
			get => GetValue(IsOptionsButtonVisibleProperty);
			set => SetValue(IsOptionsButtonVisibleProperty, value);
		}

		/// <summary>
		/// Gets or sets the <see cref="IItemContainerTemplateSelector"/>
		/// used to choose a template for the item container that displays the content of an item in the selector.
		/// </summary>
		public IItemContainerTemplateSelector ItemContainerTemplateSelector {
			get => GetValue(ItemContainerTemplateSelectorProperty);
			set => SetValue(ItemContainerTemplateSelectorProperty, value);
		}

		/// <summary>
		/// Gets or sets the layout mode of the ribbon.
		/// </summary>
		public RibbonLayoutMode LayoutMode {
			get => GetValue(LayoutModeProperty);
			set => SetValue(LayoutModeProperty, value);
		}

		/// <summary>
		/// Measures the control.
		/// </summary>
		/// <param name="availableSize">The available size to measure for.</param>
		/// <returns>The desired size.</returns>
		protected override Size MeasureOverride(Size availableSize) {
			// Collapse is only re-evaluated while the backstage is closed, so opening it does not
			// change IsCollapsed. For example, at the compact scale unit an available width of 260
			// is below 270, so the ribbon collapses whatever the height.
			if (IsCollapsible && !IsBackstageOpen) {
				var thresholdSize = GetLargeToSmallOrMediumSizeThreshold();
				// Either dimension below the threshold collapses the ribbon.
				IsCollapsed = (availableSize.Width < thresholdSize.Width) || (availableSize.Height < thresholdSize.Height);
			}

			return base.MeasureOverride(availableSize);
		}

		/// <summary>
		/// Returns whether a specified item needs a container created for it.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="index">The item index.</param>
		/// <param name="recycleKey">The recycle key.</param>
		/// <returns>
		/// <see langword="true" /> if a container is needed; otherwise, <see langword="false" />.
		/// </returns>
		protected override bool NeedsContainerOverride(object item, int index, out object recycleKey) {
			// Visual items act as their own containers. Anything else gets a container from the
			// selector or a new RibbonTabItem.
			if (item is Visual) {
				recycleKey = null;
				return false;
			}
			recycleKey = ItemsControl.DefaultRecycleKey;
			return true;
		}

		/// <summary>
		/// Occurs when the control template has been applied.
		/// </summary>
		/// <param name="e">Event arguments for the event.</param>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
			base.OnApplyTemplate(e);

			// A null ClearFooterCommand is coerced to the ribbon's own command. It is re-coerced
			// here so the default is in place once the template is applied.
			CoerceValue(ClearFooterCommandProperty);

			// Bind template parts
			ApplicationButtonPresenter = e.NameScope.Get<ContentPresenter>("PART_ApplicationButtonPresenter");
			ContextualTabGroupItemsControl = e.NameScope.Get<RibbonContextualTabGroupItemsControl>("PART_ContextualTabGroupItemsControl");
			FooterPresenter = e.NameScope.Get<ContentPresenter>("PART_FooterPresenter");
			QatAbovePresenter = e.NameScope.Get<ContentPresenter>("PART_QatAbovePresenter");
			QatBelowPresenter = e.NameScope.Get<ContentPresenter>("PART_QatBelowPresenter");
			PrimaryContent = e.NameScope.Get<Control>("PART_PrimaryContent");
			PrimaryContentHost = e.NameScope.Get<Decorator>("PART_PrimaryContentHost");
			TabHeaderItemsControl = e.NameScope.Get<RibbonTabHeaderItemsControl>("PART_TabHeaderItemsControl");
			TabRowToolBarPresenter = e.NameScope.Get<ContentPresenter>("PART_TabRowToolBarPresenter");

			// Update content
			UpdateApplicationButton();
			UpdateBackstage();
			UpdateIsContentContainerVisible();
			UpdateFooterPresenterContent();
			UpdateQuickAccessToolBarApplicableContent();
			UpdateTabRowToolBarPresenterContent();
		}

		/// <summary>
		/// Handles when the <see cref="Ribbon"/> enters a visual tree.
		/// </summary>
		protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
			base.OnAttachedToVisualTree(e);

			// Check for root
			BarsFocusManager.NotifyRootBarControlVisualParentChanged(this);

			// Update IsActiveRootKeyTipScope based on Visual tree changes
			KeyTipService.UpdateIsActiveRootKeyTipScope(this);

			// The top-level lookup is deferred until after attachment completes, and the clear on
			// detach is deferred the same way.
			Dispatcher.UIThread.InvokeAsync(UpdateAncestorTopLevel);
		}

		/// <summary>
		/// Creates the <see cref="AutomationPeer"/> for this control.
		/// </summary>
		/// <returns>An automation peer for <see cref="Ribbon" />.</returns>
		protected override AutomationPeer OnCreateAutomationPeer() => new RibbonAutomationPeer(this);

		/// <summary>
		/// Handles when the <see cref="Ribbon"/> exits a visual tree.
		/// </summary>
		protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
			base.OnDetachedFromVisualTree(e);

			// Check for root
			BarsFocusManager.NotifyRootBarControlVisualParentChanged(this);

			// Update IsActiveRootKeyTipScope based on Visual tree changes
			KeyTipService.UpdateIsActiveRootKeyTipScope(this);

			Dispatcher.UIThread.InvokeAsync(ClearAncestorTopLevel);
		}

		/// <summary>
		/// Invoked when an unhandled <see cref="E:Avalonia.Input.InputElement.KeyDown" /> routed event reaches an element in its route that is derived from this class. Implement this method to add class handling for this event. 
		/// </summary>
		/// <param name="e">The <see cref="T:Avalonia.Input.KeyEventArgs" /> that contains the event data.</param>
		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);

			// Check for dismissal
			HandlePopupDropDownKeyDown(e);
		}

		/// <summary>
		/// Occurs when this object is initialized and ready.
		/// </summary>
		protected override void OnLoaded(RoutedEventArgs e) {
			base.OnLoaded(e);

			// Coercing here replaces null content with a new application button and a new quick
			// access toolbar. The mode is then re-evaluated against the resulting toolbar.
			CoerceValue(ApplicationButtonContentProperty);
			CoerceValue(QuickAccessToolBarContentProperty);
			CoerceValue(QuickAccessToolBarModeProperty);

			// An open state set before loading is processed now.
			UpdateBackstageOpenState();
		}

		/// <summary>
		/// Called before the <see cref="E:Avalonia.Controls.Control.PointerWheelChanged" /> event occurs.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnPointerWheelChanged(PointerWheelEventArgs e) {
			base.OnPointerWheelChanged(e);

			if (!e.Handled) {
				// The wheel switches tabs only when focus is outside the ribbon, the backstage is
				// closed, and tabs are shown. A negative delta, which is scrolling down, moves to
				// the next tab.
				if ((e.Delta.Y != 0) && (!IsKeyboardFocusWithin) && (!IsBackstageOpen) && AreTabsVisible) {
					if ((e.Source is Visual visualSource) && this.IsVisualAncestorOf(visualSource))
						SelectTab(e.Delta.Y < 0);
				}
			}
		}

		/// <summary>
		/// Gets or sets the key tip text to use for the options button.
		/// </summary>
		public string OptionsButtonKeyTipText {
			get => GetValue(OptionsButtonKeyTipTextProperty);
			set => SetValue(OptionsButtonKeyTipTextProperty, value);
		}

		/// <summary>
		/// Gets or sets the label to use for the options button.
		/// </summary>
		public string OptionsButtonLabel {
			get => GetValue(OptionsButtonLabelProperty);
			set => SetValue(OptionsButtonLabelProperty, value);
		}

		/// <summary>
		/// Gets or sets the ToolTip to use for the options button.
		/// </summary>
		public object OptionsButtonToolTip {
			get => GetValue(OptionsButtonToolTipProperty);
			set => SetValue(OptionsButtonToolTipProperty, value);
		}

		/// <summary>
		/// Prepares the specified element to display the specified item.
		/// </summary>
		/// <param name="container">The <see cref="RibbonTabItem"/> container that is to be used to display the specified item.</param>
		/// <param name="item">The item to display.</param>
		/// <param name="index">The item index to display.</param>
		protected override void PrepareContainerForItemOverride(Control container, object item, int index) {
			BarsHelper.BindToCommonPropertiesFromParentElement(container, this, GroupLabelModeProperty, LayoutModeProperty);

			// Bind to IsKeyTipBoundaryProperty
			if (container is RibbonTabItem tabItem)
				tabItem.BindToProperty(KeyTipService.IsKeyTipBoundaryProperty, this, AreTabsVisibleProperty, BindingMode.OneWay);

			base.PrepareContainerForItemOverride(container, item, index);
		}

		/// <summary>
		/// Handles key presses that close the minimized popup.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		private void HandlePopupDropDownKeyDown(KeyEventArgs e) {
			if (!e.Handled) {
				switch (e.Key) {
					case Key.LeftAlt:
					case Key.RightAlt:
						// Alt closes the popup but does not mark the key as handled.
						CloseMinimizedPopup(true);
						break;
					case Key.Escape:
						// Escape closes the minimized popup if it is open. Otherwise focus is sent
						// back to the main focus scope.
						if (!CloseMinimizedPopup(true))
							BarsFocusManager.RestoreFocusToMainFocusScope();
						break;
				}
			}
		}

		/// <summary>
		/// Returns an <see cref="ICommand"/> used to set the layout mode of the ribbon.
		/// </summary>
		/// <remarks>
		/// Use this command to set the ribbon's layout mode from a menu or button.  This command is
		/// used internally by the Ribbon Options button.
		/// </remarks>
		public ICommand SetLayoutModeCommand {
			get => setLayoutModeCommand ??= new DelegateCommand<RibbonLayoutMode>(OnSetLayoutModeCommandExecute);
		}

		/// <summary>
		/// Returns a string that represents the current instance.
		/// </summary>
		public override string ToString() => $"{this.GetType().FullName}[SelectedTab='{SelectedTabItem?.Label ?? "<null>"}']";

		/// <summary>
		/// Initializes the application button and backstage properties for the <see cref="Ribbon"/> class.
		/// </summary>
		private static void InitializeRibbonProperties() {
			ApplicationButtonProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.OnApplicationButtonChanged(e));
			ApplicationButtonContentProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.UpdateApplicationButton());
			BackstageProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.OnBackstageChanged(e));
			BackstageContentProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.UpdateBackstage());
		}

		/// <summary>
		/// Gets the <see cref="ApplicationButton"/>.
		/// </summary>
		internal RibbonApplicationButton ApplicationButton {
			get => GetValue(ApplicationButtonProperty);
			private set => SetValue(ApplicationButtonProperty, value);
		}

		/// <summary>
		/// Gets the presenter for the application button.
		/// </summary>
		internal ContentPresenter ApplicationButtonPresenter {
			get => applicationButtonPresenter;
			private set => applicationButtonPresenter = value;
		}

		/// <summary>
		/// Gets the <see cref="RibbonBackstage"/>.
		/// </summary>
		internal RibbonBackstage Backstage {
			get => GetValue(BackstageProperty);
			private set => SetValue(BackstageProperty, value);
		}

		/// <summary>
		/// Coerces the value for the <see cref="ApplicationButtonContent"/> property.
		/// </summary>
		/// <param name="obj">The object to coerce for.</param>
		/// <param name="value">The base value.</param>
		/// <returns>The coerced value.</returns>
		private static object CoerceApplicationButtonContent(AvaloniaObject obj, object value)
			=> value ?? new RibbonApplicationButton();

		/// <summary>
		/// Gets or sets whether the <see cref="Backstage"/> is open.
		/// </summary>
		internal bool IsBackstageOpen {
			get => Backstage?.IsOpen ?? false;
			set {
				var backstage = Backstage;
				if (backstage != null)
					backstage.IsOpen = value;
			}
		}

		/// <summary>
		/// Occurs after the value of the <see cref="ApplicationButton"/> property has changed.
		/// </summary>
		private void OnApplicationButtonChanged(AvaloniaPropertyChangedEventArgs e) {
			var oldValue = e.OldValue as RibbonApplicationButton;
			if (oldValue != null) {
				BarsHelper.ClearCommonParentElementPropertyBindings(oldValue);
				if (isApplicationButtonAppliedContentFromCommonItems)
					oldValue.DataContext = null;
				oldValue.ClearValue(StyledElement.ThemeProperty);
			}

			var newValue = e.NewValue as RibbonApplicationButton;
			if (newValue != null) {
				BarsHelper.BindToCommonPropertiesFromParentElement(newValue, this);
				newValue.BindToProperty(StyledElement.ThemeProperty, this, ApplicationButtonThemeProperty, BindingMode.OneWay);
			}
		}

		/// <summary>
		/// Occurs after the value of the <see cref="Backstage"/> property has changed.
		/// </summary>
		private void OnBackstageChanged(AvaloniaPropertyChangedEventArgs e) {
			var oldValue = e.OldValue as RibbonBackstage;
			if (oldValue != null) {
				// A backstage being replaced is closed first so it is not left open and detached.
				oldValue.CloseInternal(false);
				BarsHelper.ClearCommonParentElementPropertyBindings(oldValue);
				// Only a DataContext this ribbon set or bound is removed; one the caller set is
				// kept.
				if (isBackstageAppliedContentFromCommonItems)
					oldValue.DataContext = null;
				else if (isBackstageDataContextBound)
					BarsHelper.ClearParentElementPropertyBindings(oldValue, DataContextProperty);
				oldValue.ClearValue(StyledElement.ThemeProperty);
			}

			var newValue = e.NewValue as RibbonBackstage;
			if (newValue != null) {
				BarsHelper.BindToCommonPropertiesFromParentElement(newValue, this);
				isBackstageDataContextBound = false;
				// The ribbon's DataContext is bound only when the backstage has none of its own.
				// The flag records this so the binding alone is cleared later.
				if (newValue.DataContext == null) {
					isBackstageDataContextBound = true;
					BarsHelper.BindToPropertiesFromParentElement(newValue, this, DataContextProperty);
				}
				newValue.BindToProperty(StyledElement.ThemeProperty, this, BackstageThemeProperty, BindingMode.OneWay);
			}
		}

		/// <summary>
		/// Updates the state of <see cref="P:IsBackstageOpen"/> for pending or inconsistent states.
		/// </summary>
		private void UpdateBackstageOpenState() {
			if (IsBackstageOpen)
				Backstage?.ProcessIsOpenChange();
		}

		/// <summary>
		/// Updates the application button content.
		/// </summary>
		private void UpdateApplicationButton() {
			var content = ApplicationButtonContent;

			isApplicationButtonAppliedContentFromCommonItems = false;
			if (content is RibbonApplicationButton applicationButton) {
				ApplicationButton = applicationButton;
			}
			else {
				var selector = ItemContainerTemplateSelector;
				applicationButton = ((selector != null) ? BarsHelper.CreateItemsControlContainer(selector, this, content) : null) as RibbonApplicationButton;
				if (applicationButton != null) {
					applicationButton.DataContext = content;
					isApplicationButtonAppliedContentFromCommonItems = true;
					ApplicationButton = applicationButton;
				}
				else {
					ApplicationButton = null;
				}
			}

			if (ApplicationButtonPresenter != null)
				ApplicationButtonPresenter.Content = ApplicationButton ?? content;
		}

		/// <summary>
		/// Updates the backstage.
		/// </summary>
		private void UpdateBackstage() {
			var content = BackstageContent;

			isBackstageAppliedContentFromCommonItems = false;
			if (content is RibbonBackstage backstage)
				Backstage = backstage;
			else {
				var selector = ItemContainerTemplateSelector;
				backstage = ((selector != null) ? BarsHelper.CreateItemsControlContainer(selector, this, content) : null) as RibbonBackstage;
				if (backstage != null) {
					backstage.DataContext = content;
					isBackstageAppliedContentFromCommonItems = true;
					Backstage = backstage;
				}
				else{
					Backstage = null;
				}
			} 
		}

		/// <summary>
		/// Gets or sets the content for the application button.
		/// </summary>
		/// <remarks>
		/// If the value is <see langword="null"/>, a new <see cref="RibbonApplicationButton"/> is automatically created.
		/// </remarks>
		public object ApplicationButtonContent {
			get => GetValue(ApplicationButtonContentProperty);
			set => SetValue(ApplicationButtonContentProperty, value);
		}

		/// <summary>
		/// Gets or sets the <see cref="ControlTheme"/> to use for the application button.
		/// </summary>
		public ControlTheme ApplicationButtonTheme {
			get => GetValue(ApplicationButtonThemeProperty);
			set => SetValue(ApplicationButtonThemeProperty, value);
		}

		/// <summary>
		/// Gets or sets the content to display as the ribbon's backstage.
		/// </summary>
		public object BackstageContent {
			get => GetValue(BackstageContentProperty);
			set => SetValue(BackstageContentProperty, value);
		}

		/// <summary>
		/// Gets or sets the <see cref="ControlTheme"/> to use for the backstage.
		/// </summary>
		public ControlTheme BackstageTheme {
			get => GetValue(BackstageThemeProperty);
			set => SetValue(BackstageThemeProperty, value);
		}

		/// <summary>
		/// Gets or sets whether the application button is visible.
		/// </summary>
		public bool IsApplicationButtonVisible {
			get => GetValue(IsApplicationButtonVisibleProperty);
			set => SetValue(IsApplicationButtonVisibleProperty, value);
		}

		/// <summary>
		/// Occurs when <see cref="IsCollapsed"/> changes.
		/// </summary>
		public event EventHandler<RoutedEventArgs> IsCollapsedChanged {
			add => AddHandler(IsCollapsedChangedEvent, value);
			remove => RemoveHandler(IsCollapsedChangedEvent, value);
		}

		/// <summary>
		/// Occurs when <see cref="IsMinimized"/> changes.
		/// </summary>
		public event EventHandler<RoutedEventArgs> IsMinimizedChanged {
			add => AddHandler(IsMinimizedChangedEvent, value);
			remove => RemoveHandler(IsMinimizedChangedEvent, value);
		}

		/// <summary>
		/// Occurs when a menu is about to be opened.
		/// </summary>
		public event EventHandler<BarMenuEventArgs> MenuOpening {
			add => AddHandler(MenuOpeningEvent, value);
			remove => RemoveHandler(MenuOpeningEvent, value);
		}

		/// <summary>
		/// Occurs when an existing item has been added to the quick access toolbar.
		/// </summary>
		public event EventHandler<RibbonQuickAccessToolBarItemAddedEventArgs> QuickAccessToolBarItemAdded {
			add => AddHandler(QuickAccessToolBarItemAddedEvent, value);
			remove => RemoveHandler(QuickAccessToolBarItemAddedEvent, value);
		}

		/// <summary>
		/// Occurs when an existing item is about to be added to the quick access toolbar.
		/// </summary>
		public event EventHandler<RibbonQuickAccessToolBarItemAddingEventArgs> QuickAccessToolBarItemAdding {
			add => AddHandler(QuickAccessToolBarItemAddingEvent, value);
			remove => RemoveHandler(QuickAccessToolBarItemAddingEvent, value);
		}

		/// <summary>
		/// Occurs when the location of the quick access toolbar has changed.
		/// </summary>
		public event EventHandler<RoutedEventArgs> QuickAccessToolBarLocationChanged {
			add => AddHandler(QuickAccessToolBarLocationChangedEvent, value);
			remove => RemoveHandler(QuickAccessToolBarLocationChangedEvent, value);
		}

		/// <summary>
		/// Occurs when the mode of the quick access toolbar has changed.
		/// </summary>
		public event EventHandler<RoutedEventArgs> QuickAccessToolBarModeChanged {
			add => AddHandler(QuickAccessToolBarModeChangedEvent, value);
			remove => RemoveHandler(QuickAccessToolBarModeChangedEvent, value);
		}

		/// <summary>
		/// Raises the <see cref="IsCollapsedChanged"/> event.
		/// </summary>
		private void RaiseIsCollapsedChangedEvent() {
			var e = new RoutedEventArgs() {
				RoutedEvent = IsCollapsedChangedEvent,
				Source = this
			};
			OnIsCollapsedChanged(e);
		}

		/// <summary>
		/// Raises the <see cref="IsMinimizedChanged"/> event.
		/// </summary>
		private void RaiseIsMinimizedChangedEvent() {
			var e = new RoutedEventArgs() {
				RoutedEvent = IsMinimizedChangedEvent,
				Source = this
			};
			OnIsMinimizedChanged(e);
		}

		/// <summary>
		/// Raises the <see cref="MenuOpening"/> event.
		/// </summary>
		/// <param name="kind">The kind of menu.</param>
		/// <param name="menu">The menu.</param>
		/// <param name="owner">The owner of the menu.</param>
		/// <param name="resolvedMenu">The menu resolved by event handlers.</param>
		/// <returns>Whether the menu should be opened.</returns>
		internal bool RaiseMenuOpeningEvent(BarMenuKind kind, MenuFlyout menu, object owner, out MenuFlyout resolvedMenu) {
			var e = new BarMenuEventArgs(kind) {
				Menu = menu,
				Owner = owner
			};

			// Ensure event
			e.RoutedEvent ??= MenuOpeningEvent;

			// Ensure source
			e.Source ??= this;

			OnMenuOpening(e);
			
			resolvedMenu = e.Menu as MenuFlyout;
			// When a menu was passed in, opening is allowed unless a handler cancels it. When null
			// was passed, a handler must supply a MenuFlyout with at least one item.
			return !e.Cancel && (menu != null || resolvedMenu?.Items?.Count > 0);
		}

		/// <summary>
		/// Raises the <see cref="MenuOpening"/> event.
		/// </summary>
		/// <param name="kind">The kind of menu.</param>
		/// <param name="c">The control owning the menu.</param>
		/// <returns>Whether the menu should be opened.</returns>
		private bool RaiseMenuOpeningEvent(BarMenuKind kind, ItemsControl c) {
			var e = new BarMenuEventArgs(kind) {
				Menu = c,
			};

			// Ensure event
			e.RoutedEvent ??= MenuOpeningEvent;

			// Ensure source
			e.Source ??= this;

			OnMenuOpening(e);

			var resolvedMenu = e.Menu as MenuFlyout;
			// Menus other than context menus open unless cancelled. A context menu needs a
			// MenuFlyout with items after the handlers run. The type is qualified because the
			// ContextMenu property of this control hides it.
			return !e.Cancel && (c is not global::Avalonia.Controls.ContextMenu || (resolvedMenu?.Items?.Count > 0));
		}

		/// <summary>
		/// Notifies the visual parent of the root bar control that a menu is about to open.
		/// </summary>
		/// <param name="menuItem">The owner <see cref="BarMenuItem"/> of the submenu.</param>
		/// <returns>
		/// <see langword="true" /> if the menu should be opened; otherwise, <see langword="false" />.
		/// </returns>
		bool IRootBarControl.NotifyMenuOpening(BarMenuItem menuItem)
			=> RaiseMenuOpeningEvent(BarMenuKind.MenuItemSubmenu, menuItem);

		/// <summary>
		/// Notifies the visual parent of the root bar control that a menu is about to open.
		/// </summary>
		/// <param name="popupButton">
		///   The <see cref="BarPopupButtonBase"/> owning the menu being opened.
		/// </param>
		/// <returns>
		///   <see langword="true"/> if the menu should be opened; otherwise, <see langword="false"/>.
		/// </returns>
		bool IRootBarControl.NotifyMenuOpening(BarPopupButtonBase popupButton) {
			// This maps the button type to the menu kind reported to handlers. Unknown button
			// types report the generic popup-button kind.
			BarMenuKind kind =
				(popupButton is RibbonGroupOverflowButton) ? BarMenuKind.RibbonGroupOverflowButtonMenu :
				(popupButton is RibbonOptionsButton) ? BarMenuKind.RibbonOptionsButtonMenu :
				(popupButton is RibbonQuickAccessToolBarCustomizeButton) ? BarMenuKind.RibbonQuickAccessToolBarCustomizeButtonMenu :
				(popupButton is RibbonTabItemOverflowButton) ? BarMenuKind.RibbonTabItemOverflowButtonMenu :
				BarMenuKind.PopupButtonMenu;

			return RaiseMenuOpeningEvent(kind, popupButton);
		}

		/// <summary>
		/// Raises the <see cref="QuickAccessToolBarItemAdded"/> event.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		internal void RaiseQuickAccessToolBarItemAddedEvent(RibbonQuickAccessToolBarItemAddedEventArgs e) {
			// Ensure event
			e.RoutedEvent ??= QuickAccessToolBarItemAddedEvent;

			// Ensure source
			e.Source ??= this;

			OnQuickAccessToolBarItemAdded(e);
		}

		/// <summary>
		/// Raises the <see cref="QuickAccessToolBarItemAdding"/> event.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		internal void RaiseQuickAccessToolBarItemAddingEvent(RibbonQuickAccessToolBarItemAddingEventArgs e) {
			// Ensure event
			e.RoutedEvent ??= QuickAccessToolBarItemAddingEvent;

			// Ensure source
			e.Source ??= this;

			OnQuickAccessToolBarItemAdding(e);
		}

		/// <summary>
		/// Raises the <see cref="QuickAccessToolBarLocationChanged"/> event.
		/// </summary>
		private void RaiseQuickAccessToolBarLocationChangedEvent() {
			var e = new RoutedEventArgs() {
				RoutedEvent = QuickAccessToolBarLocationChangedEvent,
				Source = this
			};
			OnQuickAccessToolBarLocationChanged(e);
		}

		/// <summary>
		/// Raises the <see cref="QuickAccessToolBarModeChanged"/> event.
		/// </summary>
		private void RaiseQuickAccessToolBarModeChangedEvent() {
			var e = new RoutedEventArgs() {
				RoutedEvent = QuickAccessToolBarModeChangedEvent,
				Source = this
			};
			OnQuickAccessToolBarModeChanged(e);
		}

		/// <summary>
		/// Raises the <see cref="IsCollapsedChanged"/> event.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected virtual void OnIsCollapsedChanged(RoutedEventArgs e) => RaiseEvent(e);
		/// <summary>
		/// Raises the <see cref="IsMinimizedChanged"/> event.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected virtual void OnIsMinimizedChanged(RoutedEventArgs e) => RaiseEvent(e);
		/// <summary>
		/// Raises the <see cref="MenuOpening"/> event.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected virtual void OnMenuOpening(BarMenuEventArgs e) => RaiseEvent(e);
		/// <summary>
		/// Raises the <see cref="QuickAccessToolBarItemAdded"/> event.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected virtual void OnQuickAccessToolBarItemAdded(RibbonQuickAccessToolBarItemAddedEventArgs e) => RaiseEvent(e);
		/// <summary>
		/// Raises the <see cref="QuickAccessToolBarItemAdding"/> event.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected virtual void OnQuickAccessToolBarItemAdding(RibbonQuickAccessToolBarItemAddingEventArgs e) => RaiseEvent(e);
		/// <summary>
		/// Raises the <see cref="QuickAccessToolBarLocationChanged"/> event.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected virtual void OnQuickAccessToolBarLocationChanged(RoutedEventArgs e) => RaiseEvent(e);
		/// <summary>
		/// Raises the <see cref="QuickAccessToolBarModeChanged"/> event.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected virtual void OnQuickAccessToolBarModeChanged(RoutedEventArgs e) => RaiseEvent(e);

		/// <summary>
		/// Creates a menu representation of an item, binding the clone to the original where state must be kept in sync.
		/// </summary>
		/// <param name="cloneService">The service used to clone the item.</param>
		/// <param name="original">The item to clone.</param>
		/// <param name="temporaryBindings">The bindings created between the clone and the original, if any.</param>
		/// <returns>The view model of the item, or a clone of the item.</returns>
		[UnconditionalSuppressMessage("Trimming", "IL2026:Members annotated with 'RequiresUnreferencedCodeAttribute' require dynamic access otherwise can break functionality when trimming application code", Justification = "Unreferenced code primarily applies to XAML configurations only and documentation warns against the use of trimming.")]
		internal static object CloneItemForMenuContext(ICloneService cloneService, object original, out List<IDisposable> temporaryBindings) {
			temporaryBindings = null;

			// Items that carry a view model are placed in the menu as the view model itself, with
			// no clone and no bindings.
			var viewModel = BarsHelper.GetViewModel(original);
			if (viewModel != null)
				return viewModel;

			// A null clone type leaves the choice of clone type to the clone service for items not
			// listed.
			Type cloneType =
				(original is BarButton) ? typeof(BarMenuItem) :
				(original is BarSplitButton) ? typeof(BarSplitMenuItem) :
				(original is BarPopupButton) ? typeof(BarMenuItem) :
				(original is BarSeparator) ? typeof(BarMenuSeparator) :
				(original is BarMenuGalleryHostBase) ? typeof(BarMenuItem) :
				(original is RibbonGroupLauncherButton) ? typeof(BarMenuItem) :
				null;

			var clone = cloneService.CreateClone(original, new CloneOptions() { CloneType = cloneType }) as Control;

			// BarToggleButton is tested before ToggleButton, so its own IsChecked property is the
			// one bound. The bindings are two-way so checking in the menu updates the ribbon
			// control.
			if (original is BarToggleButton) {
				if (clone is MenuItem) {
					// The list is created lazily, so callers receive null when no binding was
					// made. The caller must dispose these bindings when the menu closes.
					temporaryBindings ??= new List<IDisposable>();
					temporaryBindings.Add(clone.BindToProperty(MenuItem.IsCheckedProperty, original, BarToggleButton.IsCheckedProperty, BindingMode.TwoWay));
				}
			}
			else if (original is ToggleButton) {
				if (clone is MenuItem) {
					temporaryBindings ??= new List<IDisposable>();
					temporaryBindings.Add(clone.BindToProperty(MenuItem.IsCheckedProperty, original, ToggleButton.IsCheckedProperty, BindingMode.TwoWay));
				}
			}
			else if (original is TextBox) {
				if (clone is TextBox) {
					temporaryBindings ??= new List<IDisposable>();
					temporaryBindings.Add(clone.BindToProperty(TextBox.TextProperty, original, TextBox.TextProperty, BindingMode.TwoWay));
				}
			}
			else if (original is BarComboBox) {
				// Selection is synced only when the combo box clone is a menu item holding exactly
				// one gallery.
				if ((clone is BarMenuItem menuItem) && (menuItem.Items != null) && (menuItem.Items.Count == 1) && (menuItem.Items[0] is BarMenuGallery gallery)) {
					temporaryBindings ??= new List<IDisposable>();
					temporaryBindings.Add(gallery.BindToProperty(SelectingItemsControl.SelectedItemProperty, original, SelectingItemsControl.SelectedItemProperty, BindingMode.TwoWay));
				}
			}

			return clone;
		}

		/// <summary>
		/// Creates menu items that toggle the presence of each common item on the quick access toolbar.
		/// </summary>
		/// <returns>The menu items, or <see langword="null"/> if there are none.</returns>
		private List<BarMenuItem> CreateQuickAccessToolBarCommonItemMenuItems() {
			List<BarMenuItem> menuItems = null;

			var quickAccessToolBar = QuickAccessToolBar;
			if ((quickAccessToolBar != null) && (quickAccessToolBar.CommonItems != null)) {
				foreach (var commonItem in quickAccessToolBar.CommonItems) {
					var control = commonItem as Control;
					if (control == null) {
						var selector = ItemContainerTemplateSelector;
						control = (selector != null) ? BarsHelper.CreateItemsControlContainer(selector, this, commonItem) : null;
						if (control != null) {
							control.DataContext = commonItem;
							// A generated container is laid out off-screen so that its styles and
							// template apply before its key and label are read.
							control.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
							control.Arrange(new Rect(default(Point), control.DesiredSize));
							control.UpdateLayout();
						}
					}

					BarMenuItem menuItem = null;
					if (control != null) {
						var key = BarControlService.GetKey(control);
						var label = BarControlService.GetLabel(control);
						// Items lacking either a key or a label get no menu entry.
						if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(label)) {
							var existingContainer = quickAccessToolBar.FindItemContainerWithKey(key);
							bool isOnQuickAccessToolBar = (existingContainer != null);
							// An item already on the toolbar gets a checked entry that removes its
							// existing container. Otherwise the entry adds the common item itself.
							menuItem = MenuHelper.CreateBarMenuItem("Toggle" + key, label,
								isOnQuickAccessToolBar ? RemoveFromQuickAccessToolBarCommand : AddToQuickAccessToolBarCommand,
								isOnQuickAccessToolBar ? existingContainer : commonItem,
								isOnQuickAccessToolBar);

							var automationId = AutomationProperties.GetAutomationId(control);
							if (!string.IsNullOrEmpty(automationId))
								AutomationProperties.SetAutomationId(menuItem, automationId);
						}
					}

					if (menuItem != null) {
						menuItems ??= new List<BarMenuItem>();
						menuItems.Add(menuItem);
					}
				}
			}

			// This returns null rather than an empty list when nothing qualifies.
			return menuItems;
		}

		/// <summary>
		/// Creates the context menu for a target control.
		/// </summary>
		/// <param name="target">The target control.</param>
		/// <returns>The context menu to show, or <see langword="null"/> if none should be shown.</returns>
		private MenuFlyout CreateContextMenu(Control target) {
			var menu = MenuHelper.CreateBarMenuFlyout(this, null);

			var qatMode = QuickAccessToolBarMode;
			if (qatMode != RibbonQuickAccessToolBarMode.None) {
				// An element that can be added takes priority over offering removal for the same
				// target.
				if (RibbonQuickAccessToolBar.TryFindElementToClone(target, out var elementToClone, out var isGalleryItem) && CanAddToQuickAccessToolBar(elementToClone)) {
					bool isGroup = elementToClone is RibbonGroup;
					var labelName = isGroup ? SRName.UIRibbonMenuItemAddGroupToQatText : (isGalleryItem ? SRName.UIRibbonMenuItemAddGalleryToQatText : SRName.UIRibbonMenuItemAddToQatText);
					menu.Items.Add(MenuHelper.CreateBarMenuItem("AddToQuickAccessToolBar", SR.GetString(labelName), AddToQuickAccessToolBarCommand, elementToClone, null));
					menu.Items.Add(MenuHelper.CreateBarMenuSeparator());
				}
				else if (CanRemoveFromQuickAccessToolBar(target)) {
					menu.Items.Add(MenuHelper.CreateBarMenuItem("RemoveFromQuickAccessToolBar", SR.GetString(SRName.UIRibbonMenuItemRemoveFromQatText), RemoveFromQuickAccessToolBarCommand, target, null));
					menu.Items.Add(MenuHelper.CreateBarMenuSeparator());
				}

				bool isQatHidden = (qatMode == RibbonQuickAccessToolBarMode.Hidden);
				menu.Items.Add(MenuHelper.CreateBarMenuItem(
					isQatHidden ? "ShowQuickAccessToolBar" : "HideQuickAccessToolBar",
					SR.GetString(isQatHidden ? SRName.UIRibbonMenuItemShowQatText : SRName.UIRibbonMenuItemHideQatText),
					SetQuickAccessToolBarModeCommand,
					isQatHidden ? RibbonQuickAccessToolBarMode.Visible : RibbonQuickAccessToolBarMode.Hidden,
					null));
			}

			if (IsMinimizable && AreTabsVisible) {
				if (menu.Items.Count > 0)
					menu.Items.Add(MenuHelper.CreateBarMenuSeparator());
				// The command parameter is the opposite of the current state, so choosing the
				// entry toggles minimization. The check mark shows the current state.
				menu.Items.Add(MenuHelper.CreateBarMenuItem("ToggleRibbonMinimization", SR.GetString(SRName.UIRibbonMenuItemCollapseRibbonText), SetIsMinimizedCommand, !IsMinimized, IsMinimized));
			}

			// Handlers may cancel or replace the menu; null means nothing is shown.
			if (!RaiseMenuOpeningEvent(BarMenuKind.ControlContextMenu, menu, target, out var resolvedMenu))
				return null;
			return resolvedMenu;
		}

		/// <summary>
		/// Initializes the menu of the ribbon options button.
		/// </summary>
		/// <param name="menu">The options button whose menu is initialized.</param>
		internal void InitializeOptionsButtonMenu(BarPopupButtonBase menu) {
			// Menus are rebuilt from scratch on each opening, so the entries reflect the current
			// state.
			menu.Items.Clear();

			if (CanChangeLayoutMode) {
				menu.Items.Add(MenuHelper.CreateBarMenuHeading(SR.GetString(SRName.UIRibbonMenuHeaderRibbonLayoutText)));
				menu.Items.Add(MenuHelper.CreateBarMenuItem("SetClassicLayoutMode", SR.GetString(SRName.UIRibbonMenuItemClassicRibbonText), SetLayoutModeCommand, RibbonLayoutMode.Classic, LayoutMode == RibbonLayoutMode.Classic));
				menu.Items.Add(MenuHelper.CreateBarMenuItem("SetSimplifiedLayoutMode", SR.GetString(SRName.UIRibbonMenuItemSimplifiedRibbonText), SetLayoutModeCommand, RibbonLayoutMode.Simplified, LayoutMode == RibbonLayoutMode.Simplified));
			}

			if (IsMinimizable && AreTabsVisible) {
				if (menu.Items.Count > 0)
					menu.Items.Add(MenuHelper.CreateBarMenuSeparator());
				menu.Items.Add(MenuHelper.CreateBarMenuHeading(SR.GetString(SRName.UIRibbonMenuHeaderShowRibbonText)));
				menu.Items.Add(MenuHelper.CreateBarMenuItem("MinimizeRibbon", SR.GetString(SRName.UIRibbonMenuItemMinimizeText), SetIsMinimizedCommand, true, IsMinimized));
				menu.Items.Add(MenuHelper.CreateBarMenuItem("AlwaysShowRibbon", SR.GetString(SRName.UIRibbonMenuItemAlwaysShowRibbonText), SetIsMinimizedCommand, false, !IsMinimized));
			}

			var qatMode = QuickAccessToolBarMode;
			if (qatMode != RibbonQuickAccessToolBarMode.None) {
				if (menu.Items.Count > 0)
					menu.Items.Add(MenuHelper.CreateBarMenuSeparator());

				bool isQatHidden = (qatMode == RibbonQuickAccessToolBarMode.Hidden);
				menu.Items.Add(MenuHelper.CreateBarMenuItem(
					isQatHidden ? "ShowQuickAccessToolBar" : "HideQuickAccessToolBar",
					SR.GetString(isQatHidden ? SRName.UIRibbonMenuItemShowQatText : SRName.UIRibbonMenuItemHideQatText),
					SetQuickAccessToolBarModeCommand,
					isQatHidden ? RibbonQuickAccessToolBarMode.Visible : RibbonQuickAccessToolBarMode.Hidden,
					null));
			}
		}

		/// <summary>
		/// Initializes the menu of the quick access toolbar customize button.
		/// </summary>
		/// <param name="menu">The customize button whose menu is initialized.</param>
		internal void InitializeQuickAccessToolBarCustomizeButtonMenu(RibbonQuickAccessToolBarCustomizeButton menu) {
			menu.Items.Clear();
			menu.Items.Add(MenuHelper.CreateBarMenuHeading(SR.GetString(SRName.UIRibbonMenuHeaderCustomizeQatText)));

			var commonItemMenuItems = CreateQuickAccessToolBarCommonItemMenuItems();
			if ((commonItemMenuItems != null) && (commonItemMenuItems.Count > 0)) {
				foreach (var menuItem in commonItemMenuItems)
					menu.Items.Add(menuItem);
				menu.Items.Add(MenuHelper.CreateBarMenuSeparator());
			}

			var location = QuickAccessToolBarLocation;
			bool isAbove = (location == RibbonQuickAccessToolBarLocation.Above);
			menu.Items.Add(MenuHelper.CreateBarMenuItem(
				isAbove ? "ShowQuickAccessToolBarBelow" : "ShowQuickAccessToolBarAbove",
				SR.GetString(isAbove ? SRName.UIRibbonMenuItemShowBelowRibbonText : SRName.UIRibbonMenuItemShowAboveRibbonText),
				SetQuickAccessToolBarLocationCommand,
				isAbove ? RibbonQuickAccessToolBarLocation.Below : RibbonQuickAccessToolBarLocation.Above,
				null));

			bool isQatHidden = (QuickAccessToolBarMode == RibbonQuickAccessToolBarMode.Hidden);
			menu.Items.Add(MenuHelper.CreateBarMenuItem(
				isQatHidden ? "ShowQuickAccessToolBar" : "HideQuickAccessToolBar",
				SR.GetString(isQatHidden ? SRName.UIRibbonMenuItemShowQatText : SRName.UIRibbonMenuItemHideQatText),
				SetQuickAccessToolBarModeCommand,
				isQatHidden ? RibbonQuickAccessToolBarMode.Visible : RibbonQuickAccessToolBarMode.Hidden,
				null));

			// The labels toggle is offered only when the toolbar is below the ribbon.
			if (location == RibbonQuickAccessToolBarLocation.Below) {
				bool allowLabels = AllowLabelsOnQuickAccessToolBar;
				menu.Items.Add(MenuHelper.CreateBarMenuItem(
					!allowLabels ? "ShowQuickAccessToolBarLabels" : "HideQuickAccessToolBarLabels",
					SR.GetString(!allowLabels ? SRName.UIRibbonMenuItemShowQatItemLabelsText : SRName.UIRibbonMenuItemHideQatItemLabelsText),
					ToggleAllowLabelsOnQuickAccessToolBarCommand,
					null,
					null));
			}
		}

		/// <summary>
		/// Initializes the menu of a ribbon group overflow button with clones of the collapsed items of the group.
		/// </summary>
		/// <param name="menu">The overflow button whose menu is initialized.</param>
		/// <returns>The bindings created for the cloned items, if any.</returns>
		internal List<IDisposable> InitializeRibbonGroupOverflowButtonMenu(RibbonGroupOverflowButton menu) {
			List<IDisposable> temporaryBindings = null;

			// The menu receives the ribbon's selector so that cloned data items get the same
			// containers as in the ribbon.
			BarControlService.SetItemContainerTemplateSelector(menu, ItemContainerTemplateSelector);
			menu.Items.Clear();

			var group = menu.Owner;
			if (group != null) {
				foreach (IVariantSizeItem item in group.GetContainedVariantSizeItems()) {
					// Only items currently collapsed out of the group are cloned into its overflow
					// menu.
					if (item.VariantSize == VariantSize.Collapsed) {
						var clone = CloneItemForMenuContext(CloneService, item, out var itemBindings);
						if (clone != null)
							menu.Items.Add(clone);
						if (itemBindings != null) {
							temporaryBindings ??= new List<IDisposable>();
							temporaryBindings.AddRange(itemBindings);
						}
					}
				}
			}

			return temporaryBindings;
		}

		/// <summary>
		/// Initializes the menu of a ribbon tab item overflow button with clones of the collapsed items of each group.
		/// </summary>
		/// <param name="menu">The overflow button whose menu is initialized.</param>
		/// <returns>The bindings created for the cloned items, if any.</returns>
		internal List<IDisposable> InitializeRibbonTabItemOverflowButtonMenu(RibbonTabItemOverflowButton menu) {
			List<IDisposable> temporaryBindings = null;

			BarControlService.SetItemContainerTemplateSelector(menu, ItemContainerTemplateSelector);
			menu.Items.Clear();

			var owner = menu.Owner;
			if (owner != null) {
				ISubContainerVariantSizeItem subContainer = null;
				bool hasNonCollapsedItems = false;
				bool hasAddedHeading = false;

				void AddLauncherButton() {
					// A group's launcher is appended only when every item of that group overflowed
					// and a heading was written for it. A partially visible group keeps its
					// launcher in the ribbon.
					if ((subContainer is RibbonGroup group) && (group.LauncherButton != null) && !hasNonCollapsedItems && hasAddedHeading) {
						var launcherClone = CloneItemForMenuContext(CloneService, group.LauncherButton, out var launcherBindings);
						if (launcherClone != null)
							menu.Items.Add(launcherClone);
						if (launcherBindings != null) {
							temporaryBindings ??= new List<IDisposable>();
							temporaryBindings.AddRange(launcherBindings);
						}
					}
				}

				foreach (IVariantSizeItem item in owner.Items) {
					if ((item is ISubContainerVariantSizeItem subContainerItem) && subContainerItem.IsSubContainer) {
						// Reaching a new sub-container finishes the previous one, which may add
						// its launcher, and then resets the per-group state.
						AddLauncherButton();
						subContainer = subContainerItem;
						hasNonCollapsedItems = false;
						hasAddedHeading = false;
					}
					else if (subContainer != null) {
						if (item.VariantSize != VariantSize.Collapsed) {
							hasNonCollapsedItems = true;
						}
						else if (!subContainer.OverflowsToSelf) {
							if (!hasAddedHeading) {
								hasAddedHeading = true;
								// A separator is placed between groups, never before the first
								// one.
								if (menu.Items.Count > 0)
									menu.Items.Add(MenuHelper.CreateBarMenuSeparator());
								if (subContainer is AvaloniaObject subContainerObject)
									menu.Items.Add(MenuHelper.CreateBarMenuHeading(BarControlService.GetLabel(subContainerObject)));
							}

							var clone = CloneItemForMenuContext(CloneService, item, out var itemBindings);
							if (clone != null)
								menu.Items.Add(clone);
							if (itemBindings != null) {
								temporaryBindings ??= new List<IDisposable>();
								temporaryBindings.AddRange(itemBindings);
							}
						}
					}
				}

				// The last group has no following sub-container to trigger its launcher check, so
				// the check is run here.
				AddLauncherButton();
			}

			return temporaryBindings;
		}

		/// <summary>
		/// Handles a context menu request within the ribbon.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		internal void NotifyContextRequested(ContextRequestedEventArgs e) {
			if (!e.Handled && (e.Source is Control sourceControl)) {
				if (e.TryGetPosition(sourceControl, out var position)) {
					var hitElement = sourceControl.InputHitTest(position, false) as InputElement;
					// A right click on a disabled element within the source is redirected to that
					// element as a fresh request, and no ribbon menu is shown.
					if ((hitElement?.IsEffectivelyEnabled == false) && sourceControl.IsVisualAncestorOf(hitElement)) {
						e.Handled = true;
						hitElement.RaiseEvent(new ContextRequestedEventArgs());
						return;
					}
				}

				// Handled reflects whether a menu actually opened, so unhandled requests continue
				// to bubble.
				e.Handled = OpenContextMenuForElement(sourceControl);
			}
		}

		/// <summary>
		/// Handles when a context menu is requested.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void OnContextRequested(object sender, ContextRequestedEventArgs e) => NotifyContextRequested(e);

		/// <summary>
		/// Opens the context menu for an element.
		/// </summary>
		/// <param name="sourceObj">The element for which to open a context menu.</param>
		/// <returns><see langword="true"/> if a context menu was opened; otherwise, <see langword="false"/>.</returns>
		public bool OpenContextMenuForElement(Control sourceObj) {
			var target = MenuHelper.FindContextMenuTarget(sourceObj);
			if (target != null) {
				var menu = CreateContextMenu(target);
				if (menu != null) {
					menu.ShowAt(target, true);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Initializes the minimization properties for the <see cref="Ribbon"/> class.
		/// </summary>
		private static void InitializeMinimizationProperties() {
			IsMinimizedProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.OnIsMinimizedPropertyChanged());
			IsMinimizedPopupOpenProperty.Changed.AddClassHandler<Ribbon>((b, e) => b.UpdateIsTabContentVisible());
		}

		/// <summary>
		/// Closes the popup that shows the tab content while the ribbon is minimized.
		/// </summary>
		/// <param name="viaKeyboard">Whether the popup is closed via the keyboard.</param>
		/// <returns><see langword="true"/> if the popup was closed; otherwise, <see langword="false"/>.</returns>
		internal bool CloseMinimizedPopup(bool viaKeyboard) {
			if (!IsMinimizedPopupOpen)
				return false;

			using (Logger?.BeginScope()) {
				// Focus returns to the selected header only when the popup was both opened and
				// closed with the keyboard.
				if ((tabHeaderItemsControl?.WasPopupOpenedWithKeyboard ?? false) && viaKeyboard)
					BringSelectedTabIntoView(true);

				IsMinimizedPopupOpen = false;
			}
			return true;
		}

		/// <summary>
		/// Coerces the value for the <see cref="IsMinimized"/> property.
		/// </summary>
		/// <param name="b">The object to coerce for.</param>
		/// <param name="c">The base value.</param>
		/// <returns>The coerced value.</returns>
		private static bool CoerceIsMinimized(AvaloniaObject b, bool c)
			=> ((b as Ribbon)?.isContainerPrepared ?? false) && c;

		/// <summary>
		/// Handles when the <see cref="IsMinimized"/> property has changed.
		/// </summary>
		private void OnIsMinimizedPropertyChanged() {
			UpdateMinimizedPseudoClass();
			UpdateIsTabContentVisible();
			UpdatePrimaryContentHost();

			// Any change to minimization closes the backstage and the minimized popup before
			// listeners are notified.
			IsBackstageOpen = false;

			using (Logger?.BeginScope()) {
				CloseMinimizedPopup(false);
			}

			(ControlAutomationPeer.FromElement(this) as RibbonAutomationPeer)?.RaiseExpandCollapseStatePropertyChangedAutomationEvent(IsMinimized);

			RaiseIsMinimizedChangedEvent();
		}

		/// <summary>
		/// Opens the popup that shows the tab content while the ribbon is minimized.
		/// </summary>
		/// <param name="viaKeyboard">Whether the popup is opened via the keyboard.</param>
		private void OpenMinimizedPopup(bool viaKeyboard) {
			if (IsMinimized) {
				using (Logger?.BeginScope()) {
					if (TabHeaderItemsControl != null)
						TabHeaderItemsControl.WasPopupOpenedWithKeyboard = viaKeyboard;

					IsMinimizedPopupOpen = true;
				}
			}
		}

		/// <summary>
		/// Toggles whether the ribbon is minimized.
		/// </summary>
		internal void ToggleMinimized() {
			// Direct sets of IsMinimized bypass this check; only the toggle honours IsMinimizable.
			if (IsMinimizable)
				IsMinimized = !IsMinimized;
		}

		/// <summary>
		/// Toggles whether the minimized popup is open.
		/// </summary>
		/// <param name="viaKeyboard">Whether the toggle is done via the keyboard.</param>
		private void ToggleMinimizedPopup(bool viaKeyboard) {
			if (IsMinimizedPopupOpen)
				CloseMinimizedPopup(viaKeyboard);
			else
				OpenMinimizedPopup(viaKeyboard);
		}

		/// <summary>
		/// Moves the primary content between its host and the minimized popup.
		/// </summary>
		private void UpdatePrimaryContentHost() {
			if (IsMinimized) {
				// The primary content can have only one parent. It is removed from the host before
				// being given to the popup, and taken from the popup before being restored. Both
				// directions require the header control from the template.
				if ((PrimaryContentHost?.Child != null) && (TabHeaderItemsControl != null)) {
					PrimaryContentHost.Child = null;
					TabHeaderItemsControl.MinimizedPopupContent = PrimaryContent;
				}
			}
			else {
				if ((PrimaryContentHost != null) && (PrimaryContentHost.Child == null) && (TabHeaderItemsControl != null)) {
					TabHeaderItemsControl.MinimizedPopupContent = null;
					PrimaryContentHost.Child = PrimaryContent;
				}
			}
		}

		/// <summary>
		/// Updates the minimized pseudo-class.
		/// </summary>
		private void UpdateMinimizedPseudoClass() => PseudoClasses.Set(":minimized", IsMinimized);

		/// <summary>
		/// Updates whether the tab content is visible.
		/// </summary>
		private void UpdateIsTabContentVisible() {
			if (TabHeaderItemsControl != null)
				TabHeaderItemsControl.IsTabContentVisible = !IsMinimized || IsMinimizedPopupOpen;
		}

		/// <summary>
		/// Gets or sets whether the ribbon can be minimized.
		/// </summary>
		/// <remarks>
		/// If <see langword="true"/>, the end user can minimize by double-clicking the active tab.
		/// </remarks>
		public bool IsMinimizable {
			get => GetValue(IsMinimizableProperty);
			set => SetValue(IsMinimizableProperty, value);
		}

		/// <summary>
		/// Gets or sets whether the ribbon is minimized.
		/// </summary>
		public bool IsMinimized {
			get => GetValue(IsMinimizedProperty);
			set => SetValue(IsMinimizedProperty, value);
		}

		/// <summary>
		/// Gets whether the popup showing the tab content of a minimized ribbon is open.
		/// </summary>
		/// <seealso cref="IsMinimized"/>
		public bool IsMinimizedPopupOpen {
			get => GetValue(IsMinimizedPopupOpenProperty);
			private set => SetValue(IsMinimizedPopupOpenProperty, value);
		}

		/// <summary>
		/// Returns an <see cref="ICommand"/> used to set whether the ribbon is minimized.
		/// </summary>
		/// <remarks>
		/// Use this command to set the ribbon's minimized flag from a menu or button.  This command is
		/// used internally by the Ribbon Options button.
		/// </remarks>
		public ICommand SetIsMinimizedCommand {
			get => setIsMinimizedCommand ??= new DelegateCommand<bool>(OnSetIsMinimizedCommandExecute);
		}

		/// <summary>
		/// Coerces the value for the <see cref="QuickAccessToolBarContent"/> property.
		/// </summary>
		/// <param name="obj">The object to coerce for.</param>
		/// <param name="b">The base value.</param>
		/// <returns>The coerced value.</returns>
		private static object CoerceQuickAccessToolBarContent(AvaloniaObject obj, object b)
			=> b ?? new RibbonQuickAccessToolBar();

		/// <summary>
		/// Coerces the value for the <see cref="QuickAccessToolBarMode"/> property.
		/// </summary>
		/// <param name="b">The object to coerce for.</param>
		/// <param name="c">The base value.</param>
		/// <returns>The coerced value.</returns>
		private static RibbonQuickAccessToolBarMode CoerceQuickAccessToolBarMode(AvaloniaObject b, RibbonQuickAccessToolBarMode c)
			=> ((Ribbon)b).QuickAccessToolBar == null ? RibbonQuickAccessToolBarMode.None : c;

		/// <summary>
		/// Returns whether a specific item exists in the <see cref="RibbonQuickAccessToolBar"/>.
		/// </summary>
		/// <param name="item">The item to check.</param>
		/// <returns><see langword="true"/> if the item exists in the quick access toolbar; otherwise, <see langword="false"/>.</returns>
		private bool QuickAccessToolBarContainsItem(object item) {
			if (item != null) {
				if (item is AvaloniaObject obj) {
					var key = BarControlService.GetKey(obj);
					// Avalonia objects are matched by key; other items are matched by membership
					// in Items.
					return QuickAccessToolBar?.FindItemContainerWithKey(key) != null;
				}
				return QuickAccessToolBar?.Items?.Contains(item) ?? false;
			}

			return false;
		}

		/// <summary>
		/// Gets whether the QAT is visible above and hosted in the window title bar.
		/// </summary>
		internal bool IsQuickAccessToolBarVisibleAboveInTitleBar
			=> (QuickAccessToolBar != null) && (QuickAccessToolBarMode == RibbonQuickAccessToolBarMode.Visible) && (QuickAccessToolBarLocation == RibbonQuickAccessToolBarLocation.Above) && (ExternalQuickAccessToolBarHost?.Child == QuickAccessToolBar);

		/// <summary>
		/// Gets whether the QAT is visible below content in the ribbon.
		/// </summary>
		/// <returns><see langword="true"/> if the QAT is visible below; otherwise, <see langword="false"/>.</returns>
		private bool IsQuickAccessToolBarVisibleBelow()
			=> (QuickAccessToolBar != null) && (QuickAccessToolBarMode == RibbonQuickAccessToolBarMode.Visible) && (QuickAccessToolBarLocation == RibbonQuickAccessToolBarLocation.Below);

		/// <summary>
		/// Occurs after the value of the <see cref="QuickAccessToolBar"/> property has changed.
		/// </summary>
		private void OnQuickAccessToolBarChanged(AvaloniaPropertyChangedEventArgs e) {
			var oldValue = e.OldValue as RibbonQuickAccessToolBar;
			if (oldValue != null) {
				BarsHelper.ClearCommonParentElementPropertyBindings(oldValue);
				if (isQatAppliedContentFromCommonItems)
					oldValue.DataContext = null;
				oldValue.ClearValue(RibbonQuickAccessToolBar.AllowLabelsProperty);
				oldValue.ClearValue(RibbonQuickAccessToolBar.LocationProperty);
				oldValue.ClearValue(StyledElement.ThemeProperty);
			}

			var newValue = e.NewValue as RibbonQuickAccessToolBar;
			if (newValue != null) {
				BarsHelper.BindToCommonPropertiesFromParentElement(newValue, this);
				newValue.BindToProperty(RibbonQuickAccessToolBar.AllowLabelsProperty, this, AllowLabelsOnQuickAccessToolBarProperty, BindingMode.OneWay);
				newValue.BindToProperty(RibbonQuickAccessToolBar.LocationProperty, this, QuickAccessToolBarLocationProperty, BindingMode.OneWay);
				newValue.BindToProperty(StyledElement.ThemeProperty, this, QuickAccessToolBarThemeProperty, BindingMode.OneWay);
			}

			// The toolbar may have just become null or non-null, so the mode coercion must be
			// re-evaluated.
			CoerceValue(QuickAccessToolBarModeProperty);
		}

		/// <summary>
		/// Handles when the location of the <see cref="RibbonQuickAccessToolBar"/> changes.
		/// </summary>
		private void OnQuickAccessToolBarLocationChanged() {
			UpdateQuickAccessToolBarPresenterContent();
			UpdateIsContentContainerVisible();
			RaiseQuickAccessToolBarLocationChangedEvent();
		}

		/// <summary>
		/// Handles when the mode of the quick access toolbar changes.
		/// </summary>
		private void OnQuickAccessToolBarModeChanged() {
			UpdateQuickAccessToolBarPresenterContent();
			UpdateIsContentContainerVisible();
			RaiseQuickAccessToolBarModeChangedEvent();
		}

		/// <summary>
		/// Gets or sets the presenter for the quick access toolbar above the ribbon.
		/// </summary>
		private ContentPresenter QatAbovePresenter {
			get => qatAbovePresenter;
			set => qatAbovePresenter = value;
		}

		/// <summary>
		/// Gets or sets the presenter for the quick access toolbar below the ribbon.
		/// </summary>
		private ContentPresenter QatBelowPresenter {
			get => qatBelowPresenter;
			set => qatBelowPresenter = value;
		}

		/// <summary>
		/// Gets the <see cref="RibbonQuickAccessToolBar"/>.
		/// </summary>
		internal RibbonQuickAccessToolBar QuickAccessToolBar {
			get => GetValue(QuickAccessToolBarProperty);
			private set => SetValue(QuickAccessToolBarProperty, value);
		}

		/// <summary>
		/// Updates the external host of the quick access toolbar.
		/// </summary>
		private void UpdateExternalQuickAccessToolBarHost() {
			// The first RibbonQuickAccessToolBarHost found among the top level's descendants is
			// used, and only when external hosting is allowed.
			var hostExtended = AllowExternalQuickAccessToolBarHost ? AncestorTopLevel?.GetVisualDescendants().OfType<RibbonQuickAccessToolBarHost>().FirstOrDefault() : null;
			if (hostExtended != ExternalQuickAccessToolBarHost) {
				ExternalQuickAccessToolBarHost = hostExtended;
				// A host change only affects placement when the toolbar belongs above.
				if (QuickAccessToolBarLocation == RibbonQuickAccessToolBarLocation.Above)
					UpdateQuickAccessToolBarPresenterContent();
			}
		}

		/// <summary>
		/// Updates the quick access toolbar from its content.
		/// </summary>
		private void UpdateQuickAccessToolBarApplicableContent() {
			var content = QuickAccessToolBarContent;

			isQatAppliedContentFromCommonItems = false;
			if (content is RibbonQuickAccessToolBar qat)
				QuickAccessToolBar = qat;
			else {
				var selector = ItemContainerTemplateSelector;
				qat = ((selector != null) ? BarsHelper.CreateItemsControlContainer(selector, this, content) : null) as RibbonQuickAccessToolBar;
				if (qat != null) {
					qat.DataContext = content;
					isQatAppliedContentFromCommonItems = true;
					QuickAccessToolBar = qat;
				}
				else {
					QuickAccessToolBar = null;
				}
			}

			UpdateQuickAccessToolBarPresenterContent();
		}

		/// <summary>
		/// Updates the content of the quick access toolbar presenter.
		/// </summary>
		private void UpdateQuickAccessToolBarPresenterContent(bool applyAppliedContent = true) {
			var content = QuickAccessToolBar;

			// Determine the target that should show the content
			Control newTarget = null;
			// When applyAppliedContent is false, or there is no toolbar, or the mode is not
			// Visible, newTarget stays null. Every target below is then emptied, which is how the
			// toolbar is hidden or detached.
			if (applyAppliedContent && (content != null) && (QuickAccessToolBarMode == RibbonQuickAccessToolBarMode.Visible)) {
				if (QuickAccessToolBarLocation == RibbonQuickAccessToolBarLocation.Above)
					newTarget = (Control)ExternalQuickAccessToolBarHost ?? QatAbovePresenter;
				else
					newTarget = QatBelowPresenter;
			}

			// Clear old target presenters or decorators
			if (ExternalQuickAccessToolBarHost is RibbonQuickAccessToolBarHost oldExternalQuickAccessToolBarHost && (oldExternalQuickAccessToolBarHost != newTarget)) {
				// Setting IsVisible to false first replaces the IsCollapsed binding that may have
				// been applied below. ClearValue then drops that local value, so a target that is
				// reused later starts from its style or default visibility.
				oldExternalQuickAccessToolBarHost.IsVisible = false;
				oldExternalQuickAccessToolBarHost.Child = null;
				oldExternalQuickAccessToolBarHost.ClearValue(Visual.IsVisibleProperty);
			}
			if ((QatAbovePresenter != null) && (QatAbovePresenter != newTarget)) {
				QatAbovePresenter.IsVisible = false;
				QatAbovePresenter.Content = null;
				QatAbovePresenter.ClearValue(Visual.IsVisibleProperty);
			}
			if ((QatBelowPresenter != null) && (QatBelowPresenter != newTarget)) {
				QatBelowPresenter.IsVisible = false;
				QatBelowPresenter.Content = null;
				QatBelowPresenter.ClearValue(Visual.IsVisibleProperty);
			}

			// Set content or child accordingly
			if (newTarget != null) {
				// The content is reassigned only when it differs. This avoids detaching and
				// reattaching the same toolbar on every refresh.
				bool isContentChangeNeeded = false;
				if (newTarget is Decorator decorator) {
					isContentChangeNeeded = (decorator.Child != content);
				} else if (newTarget is ContentPresenter contentPresenter) {
					isContentChangeNeeded = (contentPresenter.Content != content);
				}
				if (isContentChangeNeeded) {
					if (content != null) {
						// IsInWindowTitleBar must be set before the active state is refreshed,
						// because that update only acts on a toolbar in the title bar.
						content.IsInWindowTitleBar = (newTarget == ExternalQuickAccessToolBarHost);
						UpdateQuickAccessToolBarIsActiveState();
					}
					if (newTarget is Decorator targetDecorator) {
						targetDecorator.Child = content;
					} else if (newTarget is ContentPresenter targetContentPresenter) {
						targetContentPresenter.Content = content;
					}
					// Whichever target shows the toolbar is hidden while the ribbon is collapsed;
					// it is visible whenever IsCollapsed is not true.
					newTarget.BindToProperty(Visual.IsVisibleProperty, this, IsCollapsedProperty, BindingMode.OneWay, new ComparisonConverter() { Operator = ComparisonConverterOperator.NotEquals, CompareTo = true });
				}
			}
		}

		/// <summary>
		/// Adds an <see cref="object"/> to the <see cref="RibbonQuickAccessToolBar"/>.
		/// </summary>
		/// <param name="item">The item to add.</param>
		/// <remarks>
		/// If the item is added while the quick access toolbar is hidden, the quick access toolbar is made visible.
		/// </remarks>
		public void AddToQuickAccessToolBar(object item) {
			// Adding an item successfully while the toolbar is hidden makes it visible again.
			// SetCurrentValue keeps any binding on the mode.
			if (QuickAccessToolBar?.TryAddItem(item, true) ?? false) {
				if (QuickAccessToolBarMode == RibbonQuickAccessToolBarMode.Hidden)
					SetCurrentValue(QuickAccessToolBarModeProperty, RibbonQuickAccessToolBarMode.Visible);
			}
		}

		/// <summary>
		/// Returns an <see cref="ICommand"/> used to add an item to the quick access toolbar.
		/// </summary>
		/// <remarks>
		/// The command parameter must be the item to add.
		/// </remarks>
		public ICommand AddToQuickAccessToolBarCommand {
			get => addToQuickAccessToolBarCommand ??= new DelegateCommand<object>(
				OnAddToQuickAccessToolBarCommandExecute,
				OnAddToQuickAccessToolBarCommandCanExecute
			);
		}

		/// <summary>
		/// Gets or sets whether to enable the use of an external quick access toolbar host in a window.
		/// </summary>
		public bool AllowExternalQuickAccessToolBarHost {
			get => GetValue(AllowExternalQuickAccessToolBarHostProperty);
			set => SetValue(AllowExternalQuickAccessToolBarHostProperty, value);
		}

		/// <summary>
		/// Gets or sets whether labels on quick access toolbar items are enabled.
		/// </summary>
		public bool AllowLabelsOnQuickAccessToolBar {
			get => GetValue(AllowLabelsOnQuickAccessToolBarProperty);
			set => SetValue(AllowLabelsOnQuickAccessToolBarProperty, value);
		}

		/// <summary>
		/// Returns whether a specific item can be added to the <see cref="RibbonQuickAccessToolBar"/>.
		/// </summary>
		/// <param name="item">The item to check.</param>
		public virtual bool CanAddToQuickAccessToolBar(object item)
			=> QuickAccessToolBar?.TryAddItem(item, false) ?? false;

		/// <summary>
		/// Returns whether a specific item can be removed from the <see cref="RibbonQuickAccessToolBar"/>.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		public virtual bool CanRemoveFromQuickAccessToolBar(object item)
			=> QuickAccessToolBar?.TryRemoveItem(item, false) ?? false;

		/// <summary>
		/// Gets whether the separator for the quick access toolbar is visible above the main command area.
		/// </summary>
		public bool IsQuickAccessToolBarSeparatorVisible {
			get => GetValue(IsQuickAccessToolBarSeparatorVisibleProperty);
			private set => SetValue(IsQuickAccessToolBarSeparatorVisibleProperty, value);
		}

		/// <summary>
		/// Gets or sets the content of the quick access toolbar.
		/// </summary>
		/// <remarks>
		///   <para>
		///   If the value is <see langword="null"/>, a new <see cref="RibbonQuickAccessToolBar"/> is automatically created.
		///   </para>
		/// </remarks>
		public object QuickAccessToolBarContent {
			get => GetValue(QuickAccessToolBarContentProperty);
			set => SetValue(QuickAccessToolBarContentProperty, value);
		}

		/// <summary>
		/// Gets or sets the location of the <see cref="RibbonQuickAccessToolBar"/>.
		/// </summary>
		public RibbonQuickAccessToolBarLocation QuickAccessToolBarLocation {
			get => GetValue(QuickAccessToolBarLocationProperty);
			set => SetValue(QuickAccessToolBarLocationProperty, value);
		}

		/// <summary>
		/// Gets or sets the mode of the <see cref="RibbonQuickAccessToolBar"/>.
		/// </summary>
		public RibbonQuickAccessToolBarMode QuickAccessToolBarMode {
			get => GetValue(QuickAccessToolBarModeProperty);
			set => SetValue(QuickAccessToolBarModeProperty, value);
		}

		/// <summary>
		/// Gets or sets the <see cref="ControlTheme"/> to use for the quick access toolbar.
		/// </summary>
		public ControlTheme QuickAccessToolBarTheme {
			get => GetValue(QuickAccessToolBarThemeProperty);
			set => SetValue(QuickAccessToolBarThemeProperty, value);
		}

		/// <summary>
		/// Removes an object from the <see cref="RibbonQuickAccessToolBar"/>.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		public void RemoveFromQuickAccessToolBar(object item)
			=> QuickAccessToolBar?.TryRemoveItem(item, true);

		/// <summary>
		/// Returns an <see cref="ICommand"/> used to remove an item from the quick access toolbar.
		/// </summary>
		/// <remarks>
		/// The command parameter must be the item to remove.
		/// </remarks>
		public ICommand RemoveFromQuickAccessToolBarCommand {
			get => removeFromQuickAccessToolBarCommand ??= new DelegateCommand<object>(
				OnRemoveFromQuickAccessToolBarCommandExecute,
				OnRemoveFromQuickAccessToolBarCommandCanExecute
			);
		}

		/// <summary>
		/// Returns an <see cref="ICommand"/> that sets the quick access toolbar location.
		/// </summary>
		public ICommand SetQuickAccessToolBarLocationCommand {
			get => setQuickAccessToolBarLocationCommand ??= new DelegateCommand<RibbonQuickAccessToolBarLocation>(OnSetQuickAccessToolBarLocationCommandExecute);
		}

		/// <summary>
		/// Returns an <see cref="ICommand"/> that sets the quick access toolbar mode.
		/// </summary>
		public ICommand SetQuickAccessToolBarModeCommand {
			get => setQuickAccessToolBarModeCommand ??= new DelegateCommand<RibbonQuickAccessToolBarMode>(OnSetQuickAccessToolBarModeCommandExecute);
		}

		/// <summary>
		/// Returns an <see cref="ICommand"/> used to toggle the value of the <see cref="AllowLabelsOnQuickAccessToolBar"/> property.
		/// </summary>
		public ICommand ToggleAllowLabelsOnQuickAccessToolBarCommand {
			get => toggleAllowLabelsOnQuickAccessToolBarCommand ??= new DelegateCommand<object>(OnToggleAllowLabelsOnQuickAccessToolBarCommandExecute);
		}

		/// <summary>
		/// Handles when the <see cref="TabRowToolBar"/> property has changed.
		/// </summary>
		private void OnTabRowToolBarChanged(AvaloniaPropertyChangedEventArgs e) {
			var oldValue = e.OldValue as RibbonTabRowToolBar;
			if (oldValue != null) {
				BarsHelper.ClearCommonParentElementPropertyBindings(oldValue);
				if (isTabRowToolBarAppliedContentFromCommonItems)
					oldValue.DataContext = null;
				oldValue.ClearValue(StyledElement.ThemeProperty);
			}

			var newValue = e.NewValue as RibbonTabRowToolBar;
			if (newValue != null) {
				BarsHelper.BindToCommonPropertiesFromParentElement(newValue, this);
				newValue.BindToProperty(StyledElement.ThemeProperty, this, TabRowToolBarThemeProperty, BindingMode.OneWay);
			}
		}

		/// <summary>
		/// Gets the <see cref="TabRowToolBar"/>.
		/// </summary>
		internal RibbonTabRowToolBar TabRowToolBar {
			get => GetValue(TabRowToolBarProperty);
			private set => SetValue(TabRowToolBarProperty, value);
		}

		/// <summary>
		/// Gets the presenter for the tab row tool bar.
		/// </summary>
		internal ContentPresenter TabRowToolBarPresenter {
			get => tabRowToolBarPresenter;
			private set => tabRowToolBarPresenter = value;
		}

		/// <summary>
		/// Updates the content of the tab row tool bar presenter.
		/// </summary>
		private void UpdateTabRowToolBarPresenterContent() {
			var content = TabRowToolBarContent;

			isTabRowToolBarAppliedContentFromCommonItems = false;
			if (content is RibbonTabRowToolBar tabRowToolBar) {
				TabRowToolBar = tabRowToolBar;
			} else {
				var selector = ItemContainerTemplateSelector;
				tabRowToolBar = ((selector != null) ? BarsHelper.CreateItemsControlContainer(selector, this, content) : null) as RibbonTabRowToolBar;
				if (tabRowToolBar != null) {
					tabRowToolBar.DataContext = content;
					isTabRowToolBarAppliedContentFromCommonItems = true;
					TabRowToolBar = tabRowToolBar;
				}
				else
					TabRowToolBar = null;
			}

			if (TabRowToolBarPresenter != null)
				TabRowToolBarPresenter.Content = TabRowToolBar ?? content;
		}

		/// <summary>
		/// Gets or sets the content of the toolbar in the tab row.
		/// </summary>
		/// <remarks>
		///   <para>
		///   If the value is not already a <see cref="RibbonTabRowToolBar" />, an item container template selector may create one for it.
		///   </para>
		/// </remarks>
		public object TabRowToolBarContent {
			get => GetValue(TabRowToolBarContentProperty);
			set => SetValue(TabRowToolBarContentProperty, value);
		}

		/// <summary>
		/// Gets or sets the <see cref="ControlTheme"/> to use for the tab row tool bar.
		/// </summary>
		public ControlTheme TabRowToolBarTheme {
			get => GetValue(TabRowToolBarThemeProperty);
			set => SetValue(TabRowToolBarThemeProperty, value);
		}

		/// <summary>
		/// Gets the ancestor <see cref="TopLevel"/> control, if one is available.
		/// </summary>
		internal TopLevel AncestorTopLevel {
			get => ancestorTopLevel;
			private set {
				if (ancestorTopLevel == value)
					return;

				// Disconnect from events
				if (ancestorTopLevel is WindowBase oldWindow) {
					oldWindow.Activated -= OnWindowActivatedOrDeactivated;
					oldWindow.Deactivated -= OnWindowActivatedOrDeactivated;
				}

				ancestorTopLevel = value;

				// Hook up events
				if (ancestorTopLevel is WindowBase newWindow) {
					newWindow.Activated += OnWindowActivatedOrDeactivated;
					newWindow.Deactivated += OnWindowActivatedOrDeactivated;
					// A RibbonWindow turns on external hosting at Style priority, so a value set
					// directly on the ribbon still wins.
					if (newWindow is RibbonWindow)
						SetValue(AllowExternalQuickAccessToolBarHostProperty, true, BindingPriority.Style);
				}

				// Update settings after change
				UpdateExternalQuickAccessToolBarHost();
			}
		}

		/// <summary>
		/// Gets the <see cref="RibbonQuickAccessToolBarHost"/> that can host the QAT outside of the ribbon.
		/// </summary>
		internal RibbonQuickAccessToolBarHost ExternalQuickAccessToolBarHost {
			get => externalQuickAccessToolBarHost;
			set {
				if (externalQuickAccessToolBarHost != value) {
					if (externalQuickAccessToolBarHost != null) {
						externalQuickAccessToolBarHost.ClearValue(StyledElement.DataContextProperty);
						externalQuickAccessToolBarHost.ContextRequested -= OnExternalQuickAccessToolBarHostContextRequested;
						externalQuickAccessToolBarHost.KeyDown -= OnExternalQuickAccessToolBarHostKeyDown;
					}

					// The presenters are cleared while the old host is still referenced. With
					// applyAppliedContent false there is no target, so the old host, the above
					// presenter and the below presenter all drop the toolbar. Only then does the
					// field change and the toolbar get placed again. Reversing the order would
					// leave the toolbar parented to the old host while the new one tries to take
					// it.
					UpdateQuickAccessToolBarPresenterContent(false);
					externalQuickAccessToolBarHost = value;
					// This places the toolbar in the new host, or back in the above presenter when
					// the new value is null.
					UpdateQuickAccessToolBarPresenterContent();

					if (externalQuickAccessToolBarHost != null) {
						externalQuickAccessToolBarHost.BindToProperty(StyledElement.DataContextProperty, this, StyledElement.DataContextProperty, BindingMode.OneWay);
						externalQuickAccessToolBarHost.ContextRequested += OnExternalQuickAccessToolBarHostContextRequested;
						externalQuickAccessToolBarHost.KeyDown += OnExternalQuickAccessToolBarHostKeyDown;
					}
				}
			}
		}

		/// <summary>
		/// Handles when the window hosting the ribbon is activated or deactivated to update toolbar visuals.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void OnWindowActivatedOrDeactivated(object sender, EventArgs e) => UpdateQuickAccessToolBarIsActiveState();

		/// <summary>
		/// Handles when a context request occurs on the <see cref="ExternalQuickAccessToolBarHost"/>.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void OnExternalQuickAccessToolBarHostContextRequested(object sender, ContextRequestedEventArgs e) {
			if (!e.Handled && (e.Source is Control sourceControl))
				e.Handled = OpenContextMenuForElement(sourceControl);
		}

		/// <summary>
		/// Handles when a keydown occurs on the <see cref="ExternalQuickAccessToolBarHost"/>.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void OnExternalQuickAccessToolBarHostKeyDown(object sender, KeyEventArgs e) => HandlePopupDropDownKeyDown(e);

		/// <summary>
		/// Updates whether the quick access toolbar is active.
		/// </summary>
		private void UpdateQuickAccessToolBarIsActiveState() {
			var quickAccessToolBar = QuickAccessToolBar;
			if ((quickAccessToolBar != null) && quickAccessToolBar.IsInWindowTitleBar) {
				// The title-bar toolbar is inactive whenever the top level is not an active
				// window.
				bool isActive = (AncestorTopLevel is WindowBase window) && window.IsActive;
				ThemeProperties.SetIsActive(quickAccessToolBar, isActive);
			}
		}

		/// <summary>
		/// Executes the command that clears the footer content.
		/// </summary>
		/// <param name="parameter">The command parameter.</param>
		private void OnClearFooterCommandExecute(object parameter) => FooterContent = null;

		/// <summary>
		/// Performs a requested update of the contextual tab groups.
		/// </summary>
		private void OnUpdateContextualTabGroupsRequested() {
			UpdateContextualTabGroups();
			// The flag is reset after the work, not before. Changes triggered by the update
			// therefore do not queue another pass.
			isUpdateContextualTabGroupsPending = false;
		}

		/// <summary>
		/// Updates the ancestor <see cref="TopLevel"/>.
		/// </summary>
		private void UpdateAncestorTopLevel() => AncestorTopLevel = TopLevel.GetTopLevel(this);

		/// <summary>
		/// Clears the ancestor <see cref="TopLevel"/>.
		/// </summary>
		private void ClearAncestorTopLevel() => AncestorTopLevel = null;

		/// <summary>
		/// Executes the command that sets the layout mode.
		/// </summary>
		/// <param name="layoutMode">The layout mode.</param>
		private void OnSetLayoutModeCommandExecute(RibbonLayoutMode layoutMode) => LayoutMode = layoutMode;

		/// <summary>
		/// Executes the command that sets whether the ribbon is minimized.
		/// </summary>
		/// <param name="isMinimized">Whether the ribbon is minimized.</param>
		private void OnSetIsMinimizedCommandExecute(bool isMinimized) => IsMinimized = isMinimized;

		/// <summary>
		/// Executes the command that adds an item to the quick access toolbar.
		/// </summary>
		/// <param name="item">The item to add.</param>
		private void OnAddToQuickAccessToolBarCommandExecute(object item) => AddToQuickAccessToolBar(item);

		/// <summary>
		/// Returns whether the command that adds an item to the quick access toolbar can execute.
		/// </summary>
		/// <param name="item">The item to add.</param>
		/// <returns><see langword="true"/> if the command can execute; otherwise, <see langword="false"/>.</returns>
		private bool OnAddToQuickAccessToolBarCommandCanExecute(object item) => CanAddToQuickAccessToolBar(item) && !QuickAccessToolBarContainsItem(item);

		/// <summary>
		/// Executes the command that removes an item from the quick access toolbar.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		private void OnRemoveFromQuickAccessToolBarCommandExecute(object item) => RemoveFromQuickAccessToolBar(item);

		/// <summary>
		/// Returns whether the command that removes an item from the quick access toolbar can execute.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		/// <returns><see langword="true"/> if the command can execute; otherwise, <see langword="false"/>.</returns>
		private bool OnRemoveFromQuickAccessToolBarCommandCanExecute(object item) => CanRemoveFromQuickAccessToolBar(item);

		/// <summary>
		/// Executes the command that sets the quick access toolbar location.
		/// </summary>
		/// <param name="location">The location.</param>
		private void OnSetQuickAccessToolBarLocationCommandExecute(RibbonQuickAccessToolBarLocation location) => SetCurrentValue(QuickAccessToolBarLocationProperty, location);

		/// <summary>
		/// Executes the command that sets the quick access toolbar mode.
		/// </summary>
		/// <param name="mode">The mode.</param>
		private void OnSetQuickAccessToolBarModeCommandExecute(RibbonQuickAccessToolBarMode mode) => SetCurrentValue(QuickAccessToolBarModeProperty, mode);

		/// <summary>
		/// Executes the command that toggles labels on the quick access toolbar.
		/// </summary>
		/// <param name="parameter">The command parameter.</param>
		private void OnToggleAllowLabelsOnQuickAccessToolBarCommandExecute(object parameter) => SetCurrentValue(AllowLabelsOnQuickAccessToolBarProperty, !AllowLabelsOnQuickAccessToolBar);
	}
}
