using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Avalonia.Automation.Peers;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a functional group of controls within a ribbon.
/// </summary>
[PseudoClasses(":variant-collapsed", ":variant-small", ":variant-medium", ":variant-large")]
[PseudoClasses(":layout-mode-classic", ":layout-mode-simplified")]
[TemplatePart("PART_PopupContentHost", typeof(Decorator), IsRequired = true)]
[TemplatePart("PART_CollapsedButton", typeof(RibbonGroupCollapsedButton), IsRequired = true)]
[TemplatePart("PART_ExpandedControl", typeof(Control), IsRequired = true)]
[ToolboxItem(false)]
[TemplatePart("PART_LauncherButtonPresenter", typeof(ContentPresenter), IsRequired = true)]
[TemplatePart("PART_InlineContentHost", typeof(Decorator), IsRequired = true)]
public class RibbonGroup : ItemsControl, ISubContainerVariantSizeItem, IVariantSizeItem, ISupportsCoerceLabel {
    #region Variables
    private RibbonGroupCollapsedButton? collapsedButton;
    private int currentVariantStepIndex;
    private bool isLauncherButtonContentApplied;
    #endregion
    #region Public Properties
    /// <summary>
    /// Identifies the <see cref="CanAutoCollapse"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<bool> CanAutoCollapseProperty = AvaloniaProperty.Register<RibbonGroup, bool>(
            nameof(CanAutoCollapse),
            true);

    /// <summary>
    /// Identifies the <see cref="CanCloneToRibbonQuickAccessToolBar"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<bool> CanCloneToRibbonQuickAccessToolBarProperty = BarControlService.CanCloneToRibbonQuickAccessToolBarProperty.AddOwner<RibbonGroup>(
        new StyledPropertyMetadata<bool>(true));

    /// <summary>
    /// Identifies the <see cref="ChildOverflowTarget"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<RibbonGroupChildOverflowTarget> ChildOverflowTargetProperty = AvaloniaProperty.Register<RibbonGroup, RibbonGroupChildOverflowTarget>(
            nameof(ChildOverflowTarget),
            RibbonGroupChildOverflowTarget.Tab);

    /// <summary>
    /// Identifies the <see cref="CollapsedButtonKeyTipText"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<string?> CollapsedButtonKeyTipTextProperty = AvaloniaProperty.Register<RibbonGroup, string?>(
        nameof(CollapsedButtonKeyTipText),
        null,
        coerce: static (d, v) => KeyTipService.TryCoerceKeyTipTextPropertyValue(d, v, false, out var coercedValue) ? coercedValue is { Length: > 0 } ? "Z" + coercedValue : coercedValue : v);

    /// <summary>
    /// Identifies the <see cref="CollapsedButtonToolTip"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<object?> CollapsedButtonToolTipProperty = AvaloniaProperty.Register<RibbonGroup, object?>(
        nameof(CollapsedButtonToolTip),
        null);

    /// <summary>
    /// Identifies the <see cref="GroupLabelMode"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<RibbonGroupLabelMode> GroupLabelModeProperty = Ribbon.GroupLabelModeProperty.AddOwner<RibbonGroup>();

    /// <summary>
    /// Identifies the <see cref="IsAnimationEnabled"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<bool> IsAnimationEnabledProperty = ThemeProperties.IsAnimationEnabledProperty.AddOwner<RibbonGroup>(
            new StyledPropertyMetadata<bool>(true, coerce: (b, c) => {
                // The shared theme coercion runs first, and the group then copies that result into
                // the popup presenter flag before applying its own rule.
                c = ThemeProperties.CoerceIsAnimationEnabled(b, c);
                if (b is RibbonGroup ribbonGroup) {
                    ribbonGroup.IsPopupPresenterAnimationEnabled = c;
                    // While collapsed the group reports animation as disabled, even though the
                    // popup presenter still receives the coerced theme value.
                    return ribbonGroup.VariantSize != VariantSize.Collapsed && c;
                }

                return c;
            }));

    /// <summary>
    /// Identifies the <see cref="IsOverflowButtonVisible"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<bool> IsOverflowButtonVisibleProperty = AvaloniaProperty.Register<RibbonGroup, bool>(
            nameof(IsOverflowButtonVisible),
            false);

    /// <summary>
    /// Identifies the <see cref="IsPopupOpen"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<bool> IsPopupOpenProperty = AvaloniaProperty.Register<RibbonGroup, bool>(nameof(IsPopupOpen), false);

    /// <summary>
    /// Identifies the <see cref="IsPopupPresenterAnimationEnabled"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<bool> IsPopupPresenterAnimationEnabledProperty = AvaloniaProperty.Register<RibbonGroup, bool>(
            nameof(IsPopupPresenterAnimationEnabled),
            true);

    /// <summary>
    /// Identifies the <see cref="Key"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<string?> KeyProperty = BarControlService.KeyProperty.AddOwner<RibbonGroup>();

    /// <summary>
    /// Identifies the <see cref="Label"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<string?> LabelProperty = BarControlService.LabelProperty.AddOwner<RibbonGroup>();

    /// <summary>
    /// Identifies the <see cref="LargeIcon"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<object?> LargeIconProperty = BarControlService.LargeIconProperty.AddOwner<RibbonGroup>();

    /// <summary>
    /// Identifies the LauncherButton internal avalonia property.
    /// </summary>
    internal static readonly StyledProperty<RibbonGroupLauncherButton?> LauncherButtonProperty = AvaloniaProperty.Register<RibbonGroup, RibbonGroupLauncherButton?>(
            nameof(LauncherButton),
            null);

    /// <summary>
    /// Identifies the <see cref="LauncherButtonContent"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<object?> LauncherButtonContentProperty = AvaloniaProperty.Register<RibbonGroup, object?>(
            nameof(LauncherButtonContent),
            null);

    /// <summary>
    /// Identifies the <see cref="LayoutMode"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<RibbonLayoutMode> LayoutModeProperty = Ribbon.LayoutModeProperty.AddOwner<RibbonGroup>();

    /// <summary>
    /// Identifies the <see cref="OverflowButtonToolTip"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<object?> OverflowButtonToolTipProperty = AvaloniaProperty.Register<RibbonGroup, object?>(
        nameof(OverflowButtonToolTip),
        SR.GetString(SRName.UIRibbonGroupOverflowButtonText)!);

    /// <summary>
    /// Identifies the <see cref="SeparatorBrush"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<IBrush?> SeparatorBrushProperty = AvaloniaProperty.Register<RibbonGroup, IBrush?>(
            nameof(SeparatorBrush),
            null);

    /// <summary>
    /// Identifies the <see cref="SmallIcon"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<object?> SmallIconProperty = BarControlService.SmallIconProperty.AddOwner<RibbonGroup>();

    /// <summary>
    /// Identifies the <see cref="Title"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<string?> TitleProperty = BarControlService.TitleProperty.AddOwner<RibbonGroup>();

    /// <summary>
    /// Identifies the <see cref="VariantSize"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<VariantSize> VariantSizeProperty = BarControlService.VariantSizeProperty.AddOwner<RibbonGroup>(
            new StyledPropertyMetadata<VariantSize>(VariantSize.Large));

    /// <summary>
    /// Initializes the <see cref="RibbonGroup"/> class.
    /// </summary>
    static RibbonGroup() {
        AffectsRender<RibbonGroup>(SeparatorBrushProperty);
        // Visibility is coerced so that collapsed simplified groups are always hidden.
        IsVisibleProperty.OverrideMetadata<RibbonGroup>(new StyledPropertyMetadata<bool>(coerce: CoerceIsVisible));

        ChildOverflowTargetProperty.Changed.AddClassHandler<RibbonGroup>(OnChildOverflowTargetChanged);
        LabelProperty.Changed.AddClassHandler<RibbonGroup>(OnLabelPropertyChanged);
        LauncherButtonProperty.Changed.AddClassHandler<RibbonGroup>((x, e) => x.OnLauncherButtonPropertyChanged(e));
        LauncherButtonContentProperty.Changed.AddClassHandler<RibbonGroup>(OnLauncherButtonContentPropertyChanged);
        LayoutModeProperty.Changed.AddClassHandler<RibbonGroup>(OnLayoutModeChanged);
        VariantSizeProperty.Changed.AddClassHandler<RibbonGroup>((x, e) => x.OnVariantSizeChanged(e));
        BarControlService.ItemContainerTemplateSelectorProperty.Changed.AddClassHandler<RibbonGroup>(OnItemContainerTemplateSelectorChanged);

        // Direct and Bubble routing are both handled, so key tips raised by the group itself and
        // by its descendants are both processed.
        KeyTipService.KeyTipInvokedEvent.AddClassHandler<RibbonGroup>((x, e) => x.OnKeyTipInvoked(e), RoutingStrategies.Direct | RoutingStrategies.Bubble);
        KeyTipService.KeyTipOpeningEvent.AddClassHandler<RibbonGroup>((x, e) => x.OnKeyTipOpening(e), RoutingStrategies.Direct | RoutingStrategies.Bubble);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RibbonGroup"/> class.
    /// </summary>
    public RibbonGroup() {
        AssemblyInfo.Instance.ValidateLicense(this);
        // Pseudo-classes are set at construction so that styles match the default Large size
        // before any property change happens.
        this.UpdateVariantSizePseudoClasses();
    }

    /// <summary>
    /// Gets whether the group's children overflow when their available space is limited.
    /// </summary>
    public bool CanAutoCollapse {
        get => GetValue(CanAutoCollapseProperty);
        set => SetValue(CanAutoCollapseProperty, value);
    }

    /// <summary>
    /// Gets or sets whether the control can be cloned to the <see cref="Ribbon"/>'s quick access toolbar.
    /// </summary>
    public bool CanCloneToRibbonQuickAccessToolBar {
        get => GetValue(CanCloneToRibbonQuickAccessToolBarProperty);
        set => SetValue(CanCloneToRibbonQuickAccessToolBarProperty, value);
    }

    /// <summary>
    /// Gets or sets the target where child controls may be overflowed.
    /// </summary>
    public RibbonGroupChildOverflowTarget ChildOverflowTarget {
        get => GetValue(ChildOverflowTargetProperty);
        set => SetValue(ChildOverflowTargetProperty, value);
    }

    /// <summary>
    /// Gets or sets a KeyTip string to override that of the <see cref="RibbonGroupCollapsedButton"/> when the group is collapsed, or <c>null</c> to use a default key string.
    /// </summary>
    public string? CollapsedButtonKeyTipText {
        get => GetValue(CollapsedButtonKeyTipTextProperty);
        set => SetValue(CollapsedButtonKeyTipTextProperty, value);
    }

    /// <summary>
    /// Gets or sets a tooltip for the <see cref="RibbonGroupCollapsedButton"/> when the group is collapsed, or <c>null</c> to use a default tooltip.
    /// </summary>
    public object? CollapsedButtonToolTip {
        get => GetValue(CollapsedButtonToolTipProperty);
        set => SetValue(CollapsedButtonToolTipProperty, value);
    }

    /// <summary>
    /// Gets the label mode based on the context of the <see cref="RibbonGroup"/> and its parent <see cref="RibbonTab"/>.
    /// </summary>
    public RibbonGroupLabelMode GroupLabelMode {
        get => GetValue(GroupLabelModeProperty);
        private set => SetValue(GroupLabelModeProperty, value);
    }

    /// <summary>
    /// Gets or sets whether animation is enabled for the animatable content.
    /// </summary>
    public bool IsAnimationEnabled {
        get => GetValue(IsAnimationEnabledProperty);
        set => SetValue(IsAnimationEnabledProperty, value);
    }

    /// <summary>
    /// Gets whether the overflow button is visible to allow children without valid overflow targets access to presented in an overflow popup.
    /// </summary>
    public bool IsOverflowButtonVisible {
        get => GetValue(IsOverflowButtonVisibleProperty);
        private set => SetValue(IsOverflowButtonVisibleProperty, value);
    }

    /// <summary>
    /// Gets or sets whether the <see cref="RibbonGroup"/> is expanded in its popup.
    /// </summary>
    public bool IsPopupOpen {
        get => GetValue(IsPopupOpenProperty);
        set => SetValue(IsPopupOpenProperty, value);
    }

    /// <summary>
    /// Gets whether the <see cref="RibbonGroup"/> supports animation in its <see cref="RibbonGroupPopupPresenter"/>.
    /// </summary>
    public bool IsPopupPresenterAnimationEnabled {
        get => GetValue(IsPopupPresenterAnimationEnabledProperty);
        private set => SetValue(IsPopupPresenterAnimationEnabledProperty, value);
    }

    /// <summary>
    /// Gets the containing <see cref="RibbonGroupPanel"/> that is in use.
    /// </summary>
    internal RibbonGroupPanel? ItemsHostPanel => this.ItemsPanelRoot as RibbonGroupPanel;

    /// <summary>
    /// Gets or sets a string that uniquely identifies an item.
    /// </summary>
    public string? Key {
        get => GetValue(KeyProperty);
        set => SetValue(KeyProperty, value);
    }

    /// <summary>
    /// Gets or sets a string label for the control.
    /// </summary>
    public string? Label {
        get => GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    /// <summary>
    /// Gets or sets an object that represents the large icon on the control.
    /// </summary>
    public object? LargeIcon {
        get => GetValue(LargeIconProperty);
        set => SetValue(LargeIconProperty, value);
    }

    /// <summary>
    /// Gets the standard <see cref="LauncherButton"/> used by the <see cref="RibbonGroup"/>.
    /// </summary>
    /// <remarks>A group's <see cref="LauncherButton"/> is only generated ahead of time if it's a direct child of a group in XAML.</remarks>
    internal RibbonGroupLauncherButton? LauncherButton {
        get => GetValue(LauncherButtonProperty);
        private set => SetValue(LauncherButtonProperty, value);
    }

    /// <summary>
    /// Gets or sets the content of the <see cref="LauncherButton"/> displayed in the footer of the <see cref="RibbonGroup"/>.
    /// </summary>
    public object? LauncherButtonContent {
        get => GetValue(LauncherButtonContentProperty);
        set => SetValue(LauncherButtonContentProperty, value);
    }

    /// <summary>
    /// Gets the layout mode used to display this group.
    /// </summary>
    public RibbonLayoutMode LayoutMode {
        get => GetValue(LayoutModeProperty);
        private set => SetValue(LayoutModeProperty, value);
    }

    /// <summary>
    /// Gets the orientation of the <see cref="RibbonGroup"/>.
    /// </summary>
    /// <value>
    /// The orientation of all controls within the group is the opposite of the value of this property.
    /// Because the default orientation for items is horizontal, the default value for this property is <see cref="Orientation.Vertical"/>.
    /// </value>
    /// <remarks>
    ///   <para>If the layout mode of the root <see cref="Ribbon"/> is <see cref="RibbonLayoutMode.Simplified"/>, then the value will always be <see cref="Orientation.Horizontal"/>.</para>
    /// </remarks>
    internal Orientation LayoutOrientation => BarControlService.GetRootBarControl(this) is Ribbon { LayoutMode: RibbonLayoutMode.Simplified } ? Orientation.Horizontal : Orientation.Vertical;

    /// <summary>
    /// Gets or sets a custom tooltip for the overflow button.
    /// </summary>
    public object? OverflowButtonToolTip {
        get => GetValue(OverflowButtonToolTipProperty);
        set => SetValue(OverflowButtonToolTipProperty, value);
    }

    /// <summary>
    /// Gets or sets the fill brush of the separator.
    /// </summary>
    public IBrush? SeparatorBrush {
        get => GetValue(SeparatorBrushProperty);
        set => SetValue(SeparatorBrushProperty, value);
    }

    /// <summary>
    /// Gets or sets an object that represents the small icon on the control.
    /// </summary>
    public object? SmallIcon {
        get => GetValue(SmallIconProperty);
        set => SetValue(SmallIconProperty, value);
    }

    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    public string? Title {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    /// <summary>
    /// Gets or sets the size used to display the control's content for its display category.
    /// </summary>
    public VariantSize VariantSize {
        get => GetValue(VariantSizeProperty);
        set => SetValue(VariantSizeProperty, value);
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Clears the prepared container.
    /// </summary>
    protected override void ClearContainerForItemOverride(Control container) {
        BarsHelper.ClearCommonParentElementPropertyBindings(container, Ribbon.LayoutModeProperty);
        base.ClearContainerForItemOverride(container);
    }

    /// <summary>
    /// Creates or identifies the closest element to display the specified item.
    /// </summary>
    protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
        // A null result from the template selector, or no selector at all, falls back to the
        // default container.
        return (BarControlService.GetItemContainerTemplateSelector(this) is { } templateSelector ? BarsHelper.CreateItemsControlContainer(templateSelector, this, item) : null) ?? base.CreateContainerForItemOverride(item, index, recycleKey);
    }

    /// <summary>
    /// Returns a value that indicates whether the specified item is (or is eligible to be) its own container.
    /// </summary>
    /// <param name="item">The item to check.</param>
    /// <param name="index">The index of the item to check.</param>
    /// <param name="recycleKey">When this method returns, contains the recycle key.</param>
    /// <returns><c>true</c> if the item is (or is eligible to be) its own container; otherwise, <c>false</c>.</returns>
    protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) {
        // Visuals are used as their own containers and receive no recycle key.
        if (item is Visual) {
            recycleKey = null;
            return false;
        }

        recycleKey = DefaultRecycleKey;
        return true;
    }

    /// <summary>
    /// Called when the template is applied.
    /// </summary>
    protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
        base.OnApplyTemplate(e);

        // Initialize parts
        this.CollapsedButton = e.NameScope.Get<RibbonGroupCollapsedButton>("PART_CollapsedButton");
        this.ExpandedControl = e.NameScope.Get<Control>("PART_ExpandedControl");
        this.InlineContentHost = e.NameScope.Get<Decorator>("PART_InlineContentHost");
        this.LauncherButtonPresenter = e.NameScope.Get<ContentPresenter>("PART_LauncherButtonPresenter");
        this.PopupContentHost = e.NameScope.Get<Decorator>("PART_PopupContentHost");

        // The launcher button is refreshed here because the presenter part only exists once the
        // template is applied; content set earlier found no presenter.
        this.UpdateLauncherButton();
        // Content is moved into the correct host for the current size, since VariantSize may have
        // changed before a template existed.
        this.UpdateVisualStateOnVariantSizeChanged();
    }

    /// <summary>
    /// Creates an automation peer for the <see cref="RibbonGroup"/>.
    /// </summary>
    protected override AutomationPeer? OnCreateAutomationPeer() {
        return new RibbonGroupAutomationPeer(this);
    }

    /// <summary>
    /// Raises the <see cref="KeyTipService.KeyTipInvokedEvent"/> routed event for the target element.
    /// </summary>
    /// <param name="e">A <see cref="KeyTipInvokedEventArgs"/> that contains the event data.</param>
    protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e) {
        // Select popup scope
        if (this.CollapsedButton is not null && e.Source == this.CollapsedButton && this.VariantSize == VariantSize.Collapsed) { 
            this.IsPopupOpen = true;
            e.Handled = true;
            e.TargetScope = this.CollapsedButton.GetNestedKeyTipScope();
            e.PopScopeAction = () => {
                this.IsPopupOpen = false;
                this.CollapsedButton.Focus(NavigationMethod.Tab);
            };
        }
    }

    /// <summary>
    /// Raises the <see cref="KeyTipService.KeyTipOpeningEvent"/> routed event for the target element.
    /// </summary>
    /// <param name="e">A <see cref="KeyTipOpeningEventArgs"/> that contains the event data.</param>
    protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e) {
        // Only descendants of this group are positioned here; key tips from anywhere else keep
        // their defaults.
        if (e.Source is Control sourceAsControl && this.IsVisualAncestorOf(sourceAsControl)) {
            // Combo boxes deliberately skip the type-based rules and use the vertical-thirds
            // placement below.
            if (sourceAsControl is BarComboBox) {
                // Use the position-based alignment below
            }
            else if (sourceAsControl is RibbonGroupLauncherButton) {
                e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipTopAtTargetBottom;
                return;
            }
            else if (sourceAsControl is IVariantSizeItem variantSizeItem) {
                var variantSize = variantSizeItem.VariantSize;
                switch (variantSize) {
                    // Small and medium buttons get a horizontal offset of their left padding plus
                    // 11 and then fall through to the vertical placement below. Other small or
                    // medium items get no horizontal change.
                    case VariantSize.Small when sourceAsControl is BarButton or Primitives.BarPopupButtonBase:
                    case VariantSize.Medium when sourceAsControl is BarButton or Primitives.BarPopupButtonBase: {
                        var padding = sourceAsControl.GetValue(Decorator.PaddingProperty);
                        e.HorizontalAlignment = KeyTipHorizontalAlignment.KeyTipLeftAtTargetLeft;
                        e.HorizontalOffset = padding.Left + 11;
                        break;
                    }
                    // Large items return early, so position-based alignment is never applied to
                    // them.
                    case VariantSize.Large: {
                        e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipCenterAtTargetBottom;
                        e.VerticalOffset = 2d;
                        return;
                    }
                }
            }
            else if (sourceAsControl is Primitives.RibbonGalleryMoreButton) {
                e.HorizontalAlignment = KeyTipHorizontalAlignment.KeyTipLeftAtTargetCenter;
                e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipTopAtTargetBottom;
                e.VerticalOffset = -2d;
                return;
            }

            // The target's vertical centre is measured in this group's coordinates. If no
            // transform is available, y stays at 0 and the key tip is placed at the top.
            var y = 0d;
            if (sourceAsControl.TransformToVisual(this) is Matrix m)
                y += m.Transform(new Point(0, sourceAsControl.Bounds.Height / 2d)).Y;

            // The group's height is split into thirds. For a height of 90, a centre below 29.7
            // aligns to the top, a centre above 59.4 aligns to the bottom, and anything in between
            // aligns to the centre.
            if (y < this.Bounds.Height * 0.33) {
                e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipCenterAtTargetTop;
                e.VerticalOffset = -2;
            }
            else if (y > this.Bounds.Height * 0.66) {
                e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipCenterAtTargetBottom;
                e.VerticalOffset = 2;
            }
            else {
                e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipCenterAtTargetCenter;
                e.VerticalOffset = -6;
            }
        }
    }

    private static void OnChildOverflowTargetChanged(RibbonGroup sender, AvaloniaPropertyChangedEventArgs e) {
        sender.InvalidateItemsHostPanelMeasureAndArrange();
    }

    private static void OnLabelPropertyChanged(RibbonGroup sender, AvaloniaPropertyChangedEventArgs e) {
        // The coerced collapsed-button key tip can depend on the label, so it is recomputed
        // whenever the label changes.
        sender.CoerceValue(CollapsedButtonKeyTipTextProperty);
    }

    private void OnLauncherButtonPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
        if (e.OldValue is RibbonGroupLauncherButton oldLauncherButton) {
            BarsHelper.ClearCommonParentElementPropertyBindings(oldLauncherButton);

            // DataContext is cleared only when this group assigned it itself, that is, when the
            // button was generated from the content.
            if (this.isLauncherButtonContentApplied)
                oldLauncherButton.DataContext = null;
        }

        if (e.NewValue is RibbonGroupLauncherButton newLauncherButton)
            BarsHelper.BindToCommonPropertiesFromParentElement(newLauncherButton, this);
    }

    private static void OnLauncherButtonContentPropertyChanged(RibbonGroup sender, AvaloniaPropertyChangedEventArgs e) {
        sender.UpdateLauncherButton();
    }

    private static void OnLayoutModeChanged(RibbonGroup sender, AvaloniaPropertyChangedEventArgs e) {
        sender.UpdateLayoutOrientation();
        sender.UpdateVariantSizePseudoClasses();
        sender.CoerceValue(IsVisibleProperty);
    }

    private void OnVariantSizeChanged(AvaloniaPropertyChangedEventArgs e) {
        var (oldValue, newValue) = e.GetOldAndNewValue<VariantSize>();

        // Child sizes are pushed before the panel is invalidated, so the following measure pass
        // sees the new sizes.
        this.UpdateControlVariantSizes();
        this.InvalidateItemsHostPanelMeasureAndArrange();
        this.UpdateIsPopupOpen();
        this.UpdateVariantSizePseudoClasses();
        this.UpdateVisualStateOnVariantSizeChanged();

        this.OnVariantSizeChanged(oldValue, newValue);
    }

    /// <summary>
    /// Called when the <see cref="VariantSize"/> property is changed.
    /// </summary>
    /// <param name="oldValue">The old value.</param>
    /// <param name="newValue">The new value.</param>
    protected virtual void OnVariantSizeChanged(VariantSize oldValue, VariantSize newValue) {
        // Coming out of the collapsed state, the coercion is deferred to Loaded priority; coercing
        // immediately would see the group before it is shown. Every other transition coerces
        // synchronously.
        if (newValue != VariantSize.Collapsed && oldValue == VariantSize.Collapsed) {
            // Ensure animation is applied just after the group is shown since animation will not be able to be started in advance of that
            Dispatcher.UIThread.InvokeAsync(
                () => this.CoerceValue(IsAnimationEnabledProperty),
                DispatcherPriority.Loaded);
        }
        else {
            this.CoerceValue(IsAnimationEnabledProperty);
        }
    }

    private static void OnItemContainerTemplateSelectorChanged(RibbonGroup sender, AvaloniaPropertyChangedEventArgs e) {
        sender.UpdateLauncherButton();
    }

    /// <summary>
    /// Prepares the specified element to display the specified item.
    /// </summary>
    protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
        BarsHelper.ValidateContainerForDefaultContext(container);
        BarsHelper.BindToCommonPropertiesFromParentElement(container, this, Ribbon.LayoutModeProperty);
        // Containers may arrange vertically only in vertical layout orientation, that is, only in
        // classic mode.
        BarsHelper.TransferPropertyValueToControlChild<RibbonControlGroup>(container, RibbonControlGroup.CanArrangeVerticallyProperty, this.LayoutOrientation == Orientation.Vertical);
        // The container's size is taken from the group's override so that it matches what
        // UpdateControlVariantSizes applies later.
        BarsHelper.TransferPropertyValueToControlChild<Control>(container, BarControlService.VariantSizeProperty, this.GetItemVariantSizeOverride(container));

        base.PrepareContainerForItemOverride(container, item, index);
    }

    /// <summary>
    /// Participates in rendering operations that are directed by the base class.
    /// </summary>
    public override void Render(DrawingContext context) {
        base.Render(context);

        // Render item host panel
        if (this.ItemsHostPanel is { } panel)
            if (panel is IRenderingControl renderingControl)
                if (panel.TransformToVisual(this) is { } m)
                    using (context.PushTransform(m))
                        renderingControl.Render(context);
    }

    /// <summary>
    /// Returns a string representation of the object.
    /// </summary>
    public override string? ToString() {
        return $"{this.GetType().FullName}[Label='{this.Label}']";
    }

    internal IEnumerable<IVariantSizeItem> GetContainedVariantSizeItems()
        => this.GetContainedVariantSizeItemsOverride(this);
    #endregion

    #region Private Properties

    private RibbonGroupCollapsedButton? CollapsedButton {
        get => this.collapsedButton;
        set {
            if (this.collapsedButton != value) {
                if (this.collapsedButton is not null)
                    BarsHelper.ClearParentElementPropertyBindings(this.collapsedButton, BarControlService.IsInRibbonQuickAccessToolBarProperty, BarControlService.IsInWindowTitleBarProperty, ThemeProperties.IsActiveProperty, ThemeProperties.IsOverflowedProperty);

                this.collapsedButton = value;

                if (this.collapsedButton is not null)
                    BarsHelper.BindToPropertiesFromParentElement(this.collapsedButton, this, BarControlService.IsInRibbonQuickAccessToolBarProperty, BarControlService.IsInWindowTitleBarProperty, ThemeProperties.IsActiveProperty, ThemeProperties.IsOverflowedProperty);
            }
        }
    }

    private Control? ExpandedControl {
        get;
        set;
    }

    private Decorator? InlineContentHost {
        get;
        set;
    }

    private bool IsOverflowingToSelf
        => this.ChildOverflowTarget == RibbonGroupChildOverflowTarget.Group;

    private ContentPresenter? LauncherButtonPresenter {
        get;
        set;
    }

    private Decorator? PopupContentHost {
        get;
        set;
    }

    #endregion

    #region ISubContainerVariantSizeItem Members
    bool ISubContainerVariantSizeItem.HasOverflowedItems {
        // Reporting overflowed items is exactly the same as the visibility of the overflow button.
        get => this.IsOverflowButtonVisible;
        set => this.IsOverflowButtonVisible = value;
    }

    /// <summary>
    /// Only simplified layout treats the group as a sub-container.
    /// </summary>
    bool ISubContainerVariantSizeItem.IsSubContainer => this.LayoutMode == RibbonLayoutMode.Simplified;

    bool ISubContainerVariantSizeItem.OverflowsToSelf => this.IsOverflowingToSelf;
    #endregion

    #region IVariantSizeItem Members

    int IVariantSizeItem.GetVariantStepCount(VariantSize variantSize) {
        var result = 1;

        // The group itself counts as one step, and each gallery adds its step count minus one, so
        // a gallery with a single step adds nothing. For example, galleries with 3 and 4 steps
        // give 1 + 2 + 3 = 6.
        BarsHelper.ExecuteOnItemsControlChildren<RibbonGallery>(this, g => result += Math.Max(0, g.GetVariantStepCount(variantSize) - 1));

        return result;
    }

    bool IVariantSizeItem.IsVariantSizeSupported(IVariantSizeItemContainer container, VariantSize variantSize) {
        switch (variantSize) {
            case VariantSize.Collapsed: {
                // In simplified mode, collapsing depends only on whether the group overflows its
                // children into itself, and CanAutoCollapse is not consulted.
                if (this.LayoutMode == RibbonLayoutMode.Simplified)
                    return !this.IsOverflowingToSelf;

                return this.CanAutoCollapse;
            }
            // Simplified layout never offers the large size to a group.
            case VariantSize.Large when this.LayoutMode == RibbonLayoutMode.Simplified: {
                return false;
            }
        }

        // A group with no items supports every size that reaches this point.
        if (this.Items.Count > 0) {

            // This iteration is reversed because it's more likely that the first child
            // of the first group can remain at the smallest size long enough to affect
            // the groups after it
            for (var i = this.Items.Count - 1; i >= 0; i--) {
                // The realized container is preferred, falling back to the raw item when no
                // container exists yet.
                var itemControl = (this.ContainerFromIndex(i) ?? this.Items[i]) as Control;
                if (itemControl is RibbonControlGroup controlGroup) {
                    if (controlGroup.IsVariantSizeSupported(container, variantSize))
                        return true;
                }
                else if (itemControl is RibbonMultiRowControlGroup multiRowControlGroup) {
                    if (multiRowControlGroup.IsVariantSizeSupported(container, variantSize))
                        return true;
                }
                else if (itemControl is IVariantSizeItem variantSizeItem) {
                    if (variantSizeItem.IsVariantSizeSupported(container, variantSize)) {

                        // Once an item is found that supports the size...we know that the group supports the size as well
                        return true;
                    }
                }
                else
                    return true;
            }
            // Reached only when every item declined the size.
            return false;
        }

        return true;
    }

    Size IVariantSizeItem.MeasureDesiredSize(IVariantSizeItemContainer container, Size availableSize) {
        ArgumentNullException.ThrowIfNull(container);

        // The group is measured with an unbounded extent so that its natural width is found, while
        // the ascent of the available size is kept.
        var size = container.CreateSize(double.PositiveInfinity, container.GetSizeAscent(availableSize));
        this.Measure(size);

        var desiredSizeExtent = container.GetSizeExtent(this.DesiredSize);
        if (this.LayoutMode == RibbonLayoutMode.Simplified) {
            var extraExtent = 0d;
            foreach (var item in this.GetContainedVariantSizeItems()) {
                var extent = container.GetSizeExtent(item.MeasureDesiredSize(container, size));
                extraExtent += extent;
            }
            // In simplified mode the measured extent of the contained variant size items is
            // subtracted from the group's own extent, leaving only the group's fixed overhead. The
            // result is clamped so that a negative total never leaks out: 120 minus 140 gives 0.
            desiredSizeExtent = (desiredSizeExtent - extraExtent).ClampToNonnegative();
        }

        // The extent comes from the calculation above, but the ascent always comes from the
        // group's measured desired size rather than from the available size.
        return container.CreateSize(desiredSizeExtent, container.GetSizeAscent(this.DesiredSize));
    }

    int IVariantSizeItem.VariantStepIndex {
        get => this.currentVariantStepIndex;
        set {
            // Negative indexes are clamped to zero before comparison, so setting -3 behaves the
            // same as setting 0.
            var newValue = value.ClampToNonnegative();
            if (this.currentVariantStepIndex != newValue) {
                this.currentVariantStepIndex = newValue;
                // Any steps left after the last gallery has taken its maximum are dropped, so the
                // stored index can exceed what the galleries actually apply.
                var remainingRequestedStepIndex = this.currentVariantStepIndex;
                BarsHelper.ExecuteOnItemsControlChildren<RibbonGallery>(this, g => {
                    var maximumGalleryStepIndex = (g.GetVariantStepCount(this.VariantSize) - 1).ClampToNonnegative();
                    // Galleries are filled in child order: each takes as many steps as it can up
                    // to its own maximum, and the remainder carries on to the next gallery. For
                    // example, a step index of 5 with galleries allowing 3 and 4 steps (maxima 2
                    // and 3) gives the first gallery 2 and the second 3, with nothing left over.
                    var appliedRequestedStepIndex = Math.Min(remainingRequestedStepIndex, maximumGalleryStepIndex);
                    g.CurrentStepIndex = appliedRequestedStepIndex;
                    remainingRequestedStepIndex -= appliedRequestedStepIndex;
                });
            }
        }
    }
    #endregion

    #region Private Methods
    
    /// <summary>
    /// Iteratively gets all contained <see cref="IVariantSizeItem"/> objects that are between this and the specified owner.
    /// </summary>
    /// <param name="itemsControl">Level in the iteration.</param>
    private IEnumerable<IVariantSizeItem> GetContainedVariantSizeItemsOverride(ItemsControl itemsControl) {
        for (var i = 0; i < itemsControl.Items.Count; i++) {
            //
            // Use containers to avoid enumerating items that are not loaded yet
            //
            // Enumerating unloaded items can cause a loss of container cache in the owning
            // panel which degrades performance during measure passes...when item containers
            // are not loaded, we don't need to be concerned about their sizes as varying
            // future sizes can't change the desired size of the populated parent container
            //
            switch (itemsControl.ContainerFromIndex(i)) {
                case RibbonControlGroup controlGroup: {
                    foreach (var item in this.GetContainedVariantSizeItemsOverride(controlGroup))
                        yield return item;
                    break;
                }
                // A multi-row control group is flattened only when it is nested inside another
                // control group; a direct child falls through to the cases below.
                case RibbonMultiRowControlGroup multiRowControlGroup when itemsControl != this: {
                    foreach (var item in this.GetContainedVariantSizeItemsOverride(multiRowControlGroup))
                        yield return item;
                    break;
                }
                // A variant size item here is yielded whole, and its descendants are not walked.
                case IVariantSizeItem variantSizeItem: {
                    yield return variantSizeItem;
                    break;
                }

                // Sizing supported on container for non-IVariantSizeItem controls in simplified layout mode
                case Control { } control when this.LayoutMode == RibbonLayoutMode.Simplified && ControlWrapperVariantSizeItem.IsSupported(control): {
                    yield return new ControlWrapperVariantSizeItem(control);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Iteratively sets the <see cref="BarControlService.VariantSizeProperty"/> for each item child of this group.
    /// </summary>
    private void UpdateControlVariantSizes() {
        BarsHelper.ExecuteOnItemsControlChildren<Control>(this, control => BarControlService.SetVariantSize(
                control,
                this.GetItemVariantSizeOverride(control)));
    }

    private VariantSize GetItemVariantSizeOverride(Control control) {
        // In horizontal (simplified) layout, each child keeps its own variant size unchanged.
        if (this.LayoutOrientation == Orientation.Horizontal)
            return BarControlService.GetVariantSize(control);

        // In vertical (classic) layout, only control groups, multi-row control groups and
        // galleries follow the group's size, and only while the group is not collapsed. Everything
        // else, and every child of a collapsed group, is forced to Large.
        return control is RibbonControlGroup or RibbonMultiRowControlGroup or RibbonGallery && this.VariantSize != VariantSize.Collapsed
            ? this.VariantSize
            : VariantSize.Large;
    }

    private static bool CoerceIsVisible(AvaloniaObject o, bool value) {
        // A collapsed group in simplified mode is always hidden, whatever value is requested,
        // because that mode has no collapsed button to show in its place.
        if (o is RibbonGroup { LayoutMode: RibbonLayoutMode.Simplified, VariantSize: VariantSize.Collapsed })
            return false;

        return value;
    }

    private void InvalidateItemsHostPanelMeasureAndArrange() {
        // The first call is made on the panel even when it is null and relies on that helper's own
        // handling; the second call is null-guarded.
        this.ItemsHostPanel.InvalidateMeasureForVisualAncestorPath<RibbonGroup>(true);
        this.ItemsHostPanel?.InvalidateVisual();
    }

    private void UpdateIsPopupOpen() {
        // Leaving the collapsed state always closes the popup.
        if (this.VariantSize != VariantSize.Collapsed)
            this.IsPopupOpen = false;
    }

    private void UpdateLauncherButton() {
        var launcherButtonContent = this.LauncherButtonContent;
        // The flag is reset before the new button is assigned, so the property-changed handler for
        // the old button does not clear a DataContext this group never set.
        this.isLauncherButtonContentApplied = false;
        // Content that is already a launcher button is used directly. Otherwise a container
        // generated by the template selector is used, with the content set as its DataContext, and
        // this is the only path that marks the content as applied.
        if (launcherButtonContent is RibbonGroupLauncherButton launcherButton)
            this.LauncherButton = launcherButton;
        else
            if (BarControlService.GetItemContainerTemplateSelector(this) is { } templateSelector
            && BarsHelper.CreateItemsControlContainer(templateSelector, this, launcherButtonContent) is RibbonGroupLauncherButton generatedLauncherButton) {
                generatedLauncherButton.DataContext = launcherButtonContent;
                this.isLauncherButtonContentApplied = true;
                this.LauncherButton = generatedLauncherButton;
            }
            else
                this.LauncherButton = null;

        if (this.LauncherButtonPresenter is { } presenter)
            presenter.Content = this.LauncherButton ?? launcherButtonContent;
    }

    private void UpdateVariantSizePseudoClasses() {
        var layoutMode = this.LayoutMode;
        this.PseudoClasses.Set(":layout-mode-classic", layoutMode == RibbonLayoutMode.Classic);
        this.PseudoClasses.Set(":layout-mode-simplified", layoutMode == RibbonLayoutMode.Simplified);

        var variantSize = this.VariantSize;
        this.PseudoClasses.Set(":variant-collapsed", variantSize == VariantSize.Collapsed);
        this.PseudoClasses.Set(":variant-small", variantSize == VariantSize.Small);
        this.PseudoClasses.Set(":variant-medium", variantSize == VariantSize.Medium);
        this.PseudoClasses.Set(":variant-large", variantSize == VariantSize.Large);
    }

    private void UpdateVisualStateOnVariantSizeChanged() {
        // When moving between collapsed and other states, update display
        var isCollapsed = this.VariantSize == VariantSize.Collapsed;
        if (this.CollapsedButton is not null)
            this.CollapsedButton.IsVisible = isCollapsed;

        // ExpandedControl is detached from one host before being attached to the other, so the
        // same control never sits in two hosts at once.
        if (isCollapsed) {
            if (this.InlineContentHost is not null) {
                // The inline host is hidden while collapsed, so it takes up no space.
                this.InlineContentHost.Child = null;
                this.InlineContentHost.IsVisible = false;
            }
            
            if (this.PopupContentHost is not null)
                this.PopupContentHost.Child = this.ExpandedControl;
        }
        else {
            if (this.PopupContentHost is not null)
                this.PopupContentHost.Child = null;

            if (this.InlineContentHost is not null) {
                this.InlineContentHost.Child = this.ExpandedControl;
                this.InlineContentHost.IsVisible = true;
            }
        }
    }

    private void UpdateLayoutOrientation() {
        BarsHelper.TransferPropertyValueToItemsControlChildren<RibbonControlGroup>(
                this,
                RibbonControlGroup.CanArrangeVerticallyProperty,
                group => this.LayoutOrientation == Orientation.Vertical);
        // Child sizes depend on the layout orientation, so they are recomputed after a layout mode
        // change.
        this.UpdateControlVariantSizes();
        this.InvalidateItemsHostPanelMeasureAndArrange();
    }
    #endregion
}
