using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using QuaneniaSoftware.UI.Avalonia.Input;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.Styling;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;
/// <summary>Represents a container used to host tool windows.</summary>
[TemplatePart("PART_Icon", typeof(Control))]
[TemplatePart("PART_OptionsButton", typeof(Button))]
[TemplatePart("PART_TitleBar", typeof(Control))]
[ToolboxItem(false)]
[PseudoClasses(":titlebar")]
public class ToolWindowContainer : DockingWindowContainerBase, IDockHostControl, IDockTarget, IDockableContainer, IOrientedElement {
    #region Predefined Property Metadata

    /// <summary>Identifies the <see cref="CloseButtonContentTemplate"/> property.</summary>
    public static readonly StyledProperty<IDataTemplate?> CloseButtonContentTemplateProperty =
        AvaloniaProperty.Register<ToolWindowContainer, IDataTemplate?>(
            nameof(CloseButtonContentTemplate),
            null);

    /// <summary>Identifies the <see cref="CloseKeyGesture"/> property.</summary>
    public static readonly StyledProperty<KeyGesture> CloseKeyGestureProperty =
        AvaloniaProperty.Register<ToolWindowContainer, KeyGesture>(
            nameof(CloseKeyGesture),
            new KeyGesture(Key.Escape, KeyModifiers.Shift));

    /// <summary>Identifies the <see cref="EmbeddedButtonTheme"/> property.</summary>
    public static readonly StyledProperty<ControlTheme?> EmbeddedButtonThemeProperty =
        AvaloniaProperty.Register<ToolWindowContainer, ControlTheme?>(
            nameof(EmbeddedButtonTheme),
            null);

    /// <summary>Identifies the <see cref="HasCloseButton"/> property.</summary>
    public static readonly StyledProperty<bool> HasCloseButtonProperty =
        AvaloniaProperty.Register<ToolWindowContainer, bool>(
            nameof(HasCloseButton),
            true);

    /// <summary>Identifies the <see cref="HasTitleBarGripper"/> property.</summary>
    public static readonly StyledProperty<bool> HasTitleBarGripperProperty =
        AvaloniaProperty.Register<ToolWindowContainer, bool>(
            nameof(HasTitleBarGripper),
            false);

    /// <summary>Identifies the <see cref="HasTitleBarIcon"/> property.</summary>
    public static readonly StyledProperty<bool> HasTitleBarIconProperty =
        AvaloniaProperty.Register<ToolWindowContainer, bool>(
            nameof(HasTitleBarIcon),
            false);

    /// <summary>Identifies the <see cref="HasToggleAutoHideButton"/> property.</summary>
    public static readonly StyledProperty<bool> HasToggleAutoHideButtonProperty =
        AvaloniaProperty.Register<ToolWindowContainer, bool>(
            nameof(HasToggleAutoHideButton),
            true);

    /// <summary>Identifies the <see cref="IsCloseButtonVisible"/> property.</summary>
    public static readonly StyledProperty<bool> IsCloseButtonVisibleProperty =
        AvaloniaProperty.Register<ToolWindowContainer, bool>(
            nameof(IsCloseButtonVisible),
            true);

    /// <summary>Identifies the <see cref="IsMaximizeButtonVisible"/> property.</summary>
    public static readonly StyledProperty<bool> IsMaximizeButtonVisibleProperty =
        AvaloniaProperty.Register<ToolWindowContainer, bool>(
            nameof(IsMaximizeButtonVisible),
            false);

    /// <summary>Identifies the <see cref="IsMinimizeButtonVisible"/> property.</summary>
    public static readonly StyledProperty<bool> IsMinimizeButtonVisibleProperty =
        AvaloniaProperty.Register<ToolWindowContainer, bool>(
            nameof(IsMinimizeButtonVisible),
            false);

    /// <summary>Identifies the <see cref="IsOptionsButtonVisible"/> property.</summary>
    public static readonly StyledProperty<bool> IsOptionsButtonVisibleProperty =
        AvaloniaProperty.Register<ToolWindowContainer, bool>(
            nameof(IsOptionsButtonVisible),
            true);

    /// <summary>Identifies the <see cref="IsRestoreButtonVisible"/> property.</summary>
    public static readonly StyledProperty<bool> IsRestoreButtonVisibleProperty =
        AvaloniaProperty.Register<ToolWindowContainer, bool>(
            nameof(IsRestoreButtonVisible),
            false);

    /// <summary>Identifies the <see cref="IsToggleAutoHideButtonVisible"/> property.</summary>
    public static readonly StyledProperty<bool> IsToggleAutoHideButtonVisibleProperty =
        AvaloniaProperty.Register<ToolWindowContainer, bool>(
            nameof(IsToggleAutoHideButtonVisible),
            true);

    /// <summary>Identifies the <see cref="MaximizeButtonContentTemplate"/> property.</summary>
    public static readonly StyledProperty<IDataTemplate?> MaximizeButtonContentTemplateProperty =
        AvaloniaProperty.Register<ToolWindowContainer, IDataTemplate?>(
            nameof(MaximizeButtonContentTemplate),
            null);

    /// <summary>Identifies the <see cref="MenuButtonContentTemplate"/> property.</summary>
    public static readonly StyledProperty<IDataTemplate?> MenuButtonContentTemplateProperty =
        AvaloniaProperty.Register<ToolWindowContainer, IDataTemplate?>(
            nameof(MenuButtonContentTemplate),
            null);

    /// <summary>Identifies the <see cref="MinimizeButtonContentTemplate"/> property.</summary>
    public static readonly StyledProperty<IDataTemplate?> MinimizeButtonContentTemplateProperty =
        AvaloniaProperty.Register<ToolWindowContainer, IDataTemplate?>(
            nameof(MinimizeButtonContentTemplate),
            null);

    /// <summary>Identifies the <see cref="OpenOptionsMenuKeyGesture"/> property.</summary>
    public static readonly StyledProperty<KeyGesture> OpenOptionsMenuKeyGestureProperty =
        AvaloniaProperty.Register<ToolWindowContainer, KeyGesture>(
            nameof(OpenOptionsMenuKeyGesture),
            new KeyGesture(Key.OemMinus, KeyModifiers.Alt));

    /// <summary>Identifies the <see cref="PinButtonContentTemplate"/> property.</summary>
    public static readonly StyledProperty<IDataTemplate?> PinButtonContentTemplateProperty =
        AvaloniaProperty.Register<ToolWindowContainer, IDataTemplate?>(
            nameof(PinButtonContentTemplate),
            null);

    /// <summary>Identifies the <see cref="RestoreButtonContentTemplate"/> property.</summary>
    public static readonly StyledProperty<IDataTemplate?> RestoreButtonContentTemplateProperty =
        AvaloniaProperty.Register<ToolWindowContainer, IDataTemplate?>(
            nameof(RestoreButtonContentTemplate),
            null);

    /// <summary>Identifies the <see cref="SelectedToolWindow"/> property.</summary>
    public static readonly DirectProperty<ToolWindowContainer, ToolWindow?> SelectedToolWindowProperty =
        AvaloniaProperty.RegisterDirect<ToolWindowContainer, ToolWindow?>(
            nameof(SelectedToolWindow),
            x => x.SelectedToolWindow);

    /// <summary>Identifies the <see cref="TitleBarMinHeight"/> property.</summary>
    public static readonly StyledProperty<double> TitleBarMinHeightProperty =
        AvaloniaProperty.Register<ToolWindowContainer, double>(
            nameof(TitleBarMinHeight),
            22);

    /// <summary>Identifies the <see cref="TitleBarContextContentAlignment"/> property.</summary>
    public static readonly StyledProperty<ContextContentAlignment> TitleBarContextContentAlignmentProperty =
        AvaloniaProperty.Register<ToolWindowContainer, ContextContentAlignment>(
            nameof(TitleBarContextContentAlignment),
            ContextContentAlignment.Far);

    /// <summary>Identifies the <see cref="TitleFontFamily"/> property.</summary>
    public static readonly StyledProperty<FontFamily> TitleFontFamilyProperty =
        AvaloniaProperty.Register<ToolWindowContainer, FontFamily>(
            nameof(TitleFontFamily),
            TextBlock.FontFamilyProperty.GetDefaultValue(typeof(ToolWindowContainer)));

    /// <summary>Identifies the <see cref="TitleFontSize"/> property.</summary>
    public static readonly StyledProperty<double> TitleFontSizeProperty =
        AvaloniaProperty.Register<ToolWindowContainer, double>(
            nameof(TitleFontSize),
            TextBlock.FontSizeProperty.GetDefaultValue(typeof(ToolWindowContainer)));

    /// <summary>Identifies the <see cref="TitleFontWeight"/> property.</summary>
    public static readonly StyledProperty<FontWeight> TitleFontWeightProperty =
        AvaloniaProperty.Register<ToolWindowContainer, FontWeight>(
            nameof(TitleFontWeight),
            FontWeight.Normal);

    /// <summary>Identifies the <see cref="UnpinButtonContentTemplate"/> property.</summary>
    public static readonly StyledProperty<IDataTemplate?> UnpinButtonContentTemplateProperty =
        AvaloniaProperty.Register<ToolWindowContainer, IDataTemplate?>(
            nameof(UnpinButtonContentTemplate),
            null);
    #endregion // Predefined Property Metadata
    #region Fields

    private Control? icon;
    private Button? optionsButton;
    private Point? pressedPointerStartPositionRelativeToTitleBar;
    private DelegateCommand<object?>? autoHideCommand;
    private DelegateCommand<object?>? closeCommand;
    private DelegateCommand<object?>? dockCommand;
    private DelegateCommand<object?>? maximizeCommand;
    private DelegateCommand<object?>? minimizeCommand;
    private DelegateCommand<object?>? restoreCommand;
    private DelegateCommand<object?>? toggleAutoHideCommand;
    private Control? titleBar;
    private InputElement? trackedPointerMovedSourceElement;
    private bool suppressInitialMenuOpen;
    private MenuFlyout? menuFlyout;
    private ToolWindow? selectedToolWindow;
    private IPointer? trackedPointer;
    private PointerPressedEventArgs? trackedPointerPressedEventArgs;
    private readonly ToolWindowContainerTemplateSettings templateSettings;
    #endregion // Fields

    static ToolWindowContainer() {
        // Update the title bar buttons when the button options change
        HasCloseButtonProperty.Changed.AddClassHandler<ToolWindowContainer>((x, _) => x.UpdateTitleBarButtonVisibility());
        // Only these two options refresh visibility by themselves; the other inputs depend on the
        // base class calling the update.
        HasToggleAutoHideButtonProperty.Changed.AddClassHandler<ToolWindowContainer>((x, _) => x.UpdateTitleBarButtonVisibility());

        // Update the selected tool window when the selected window changes
        SelectedWindowProperty.Changed.AddClassHandler<ToolWindowContainer>((x, _) => x.OnSelectedWindowChanged());

        // Update pseudo classes when certain properties change
        ToolWindow.HasTitleBarResolvedProperty.Changed.AddClassHandler<ToolWindow>((x, _) => x.HostContainer?.UpdatePseudoClasses());

        // Contain corner radius and margin within the container when it is the content of a floating window
        CornerRadiusProperty.OverrideMetadata<ToolWindowContainer>(new StyledPropertyMetadata<CornerRadius>(coerce: (o, x) => o is ToolWindowContainer twc && twc.IsFloatingWindowContentBinding && !x.IsZero() ? new(0) : x));
        // With more than one window in a floating window a 2-pixel bottom margin is forced;
        // OnWindowsChanged re-coerces so the margin follows the window count.
        MarginProperty.OverrideMetadata<ToolWindowContainer>(new StyledPropertyMetadata<Thickness>(coerce: (o, x) => o is ToolWindowContainer twc && twc.IsFloatingWindowContentBinding && twc.Windows is not null && twc.Windows.Count > 1 ? new(0, 0, 0, 2) : x));
    }

    /// <summary>Initializes a new instance of the <see cref="ToolWindowContainer"/> class.</summary>
    public ToolWindowContainer() => templateSettings = new(this);

    /// <summary>Automatically hides the container.</summary>
    public void AutoHide() => AutoHideWindows(null, true);

    /// <summary>Automatically hides the container using the specified <paramref name="side"/>.</summary>
    /// <param name="side">The side to position the container.</param>
    public void AutoHide(Dock side) => AutoHideWindows(side, true);

    /// <summary>Gets the command to execute when the <see cref="AutoHide()"/> method should be invoked.</summary>
    public ICommand AutoHideCommand => autoHideCommand ??= new(this.OnAutoHideExecuted, this.OnAutoHideCanExecute);

    /// <summary>Closes the container and its child windows, returning a value indicating success.</summary>
    /// <returns><c>true</c> if the windows were closed; otherwise, <c>false</c>.</returns>
    public bool Close() {
        if (DockSite is DockSite ds) {
            var service = ds.LayoutService;

            // With close-per-container every tab closes; otherwise only the selected window.
            // Without a dock site nothing closes and false is returned.
            if (ds.ClosePerContainer)
                return service.Close(Windows, DockHostLayoutKind.SingleContainer, false, true);

            return service.Close(SelectedWindow, DockHostLayoutKind.SingleContainer, false, true);
        }

        return false;
    }

    /// <summary>Gets or sets a template that is used to create the content of the close button in the container's title bar.</summary>
    /// <value>
    /// An <see cref="IDataTemplate"/> reference, which defines the content of the close button in the container's title bar.
    /// By default, <see langword="null"/>.
    /// </value>
    public IDataTemplate? CloseButtonContentTemplate {
        get => GetValue(CloseButtonContentTemplateProperty);
        set => SetValue(CloseButtonContentTemplateProperty, value);
    }

    /// <summary>Gets the command to execute when the <see cref="Close()"/> method should be invoked.</summary>
    public ICommand CloseCommand => closeCommand ??= new(this.OnCloseExecuted, this.OnCloseCanExecute);

    /// <summary>Gets or sets a <see cref="KeyGesture"/> that closes the selected tool window.</summary>
    /// <remarks>By default, <see langword="Escape"/> combined with <see cref="KeyModifiers.Shift"/> will close the selected tool window.</remarks>
    public KeyGesture CloseKeyGesture {
        get => GetValue(CloseKeyGestureProperty);
        set => SetValue(CloseKeyGestureProperty, value);
    }

    /// <summary>Docks the container in its previous position.</summary>
    public void Dock() => DockWindows(true);

    /// <summary>Gets the command to execute when the <see cref="Dock()"/> method should be invoked.</summary>
    public ICommand DockCommand => dockCommand ??= new(this.OnDockExecuted, this.OnDockCanExecute);

    /// <summary>Gets or sets a value indicating whether the container shows a close button.</summary>
    public bool HasCloseButton {
        get => GetValue(HasCloseButtonProperty);
        set => SetValue(HasCloseButtonProperty, value);
    }

    /// <summary>Gets or sets a value indicating whether the container's title bar has a gripper.</summary>
    /// <remarks>By default, this is <c>false</c>.</remarks>
    public bool HasTitleBarGripper {
        get => GetValue(HasTitleBarGripperProperty);
        set => SetValue(HasTitleBarGripperProperty, value);
    }

    /// <summary>Gets or sets a value indicating whether tool window icons should be displayed in the container's title bar.</summary>
    /// <value>
    /// <c>true</c> if the tool window icon is displayed in the container's title bar; otherwise, <c>false</c>. By default, the value is <c>false</c>.
    /// </value>
    public bool HasTitleBarIcon {
        get => GetValue(HasTitleBarIconProperty);
        set => SetValue(HasTitleBarIconProperty, value);
    }

    /// <summary>Gets or sets a value indicating whether a toggle auto-hide button is shown.</summary>
    public bool HasToggleAutoHideButton {
        get => GetValue(HasToggleAutoHideButtonProperty);
        set => SetValue(HasToggleAutoHideButtonProperty, value);
    }

    /// <summary>Gets a value indicating whether the container and its selected tool window has a close button visible.</summary>
    public bool IsCloseButtonVisible {
        get => GetValue(IsCloseButtonVisibleProperty);
        private set => SetValue(IsCloseButtonVisibleProperty, value);
    }

    /// <summary>Gets a value indicating whether the maximize button visible.</summary>
    public bool IsMaximizeButtonVisible {
        get => GetValue(IsMaximizeButtonVisibleProperty);
        private set => SetValue(IsMaximizeButtonVisibleProperty, value);
    }

    /// <summary>Gets a value indicating whether the minimize button visible.</summary>
    public bool IsMinimizeButtonVisible {
        get => GetValue(IsMinimizeButtonVisibleProperty);
        private set => SetValue(IsMinimizeButtonVisibleProperty, value);
    }

    /// <summary>Gets a value indicating whether the options button visible.</summary>
    public bool IsOptionsButtonVisible {
        get => GetValue(IsOptionsButtonVisibleProperty);
        private set => SetValue(IsOptionsButtonVisibleProperty, value);
    }

    /// <summary>Gets a value indicating whether the restore button visible.</summary>
    public bool IsRestoreButtonVisible {
        get => GetValue(IsRestoreButtonVisibleProperty);
        private set => SetValue(IsRestoreButtonVisibleProperty, value);
    }

    /// <summary>Gets a value indicating whether the toggle auto-hide button visible.</summary>
    public bool IsToggleAutoHideButtonVisible {
        get => GetValue(IsToggleAutoHideButtonVisibleProperty);
        private set => SetValue(IsToggleAutoHideButtonVisibleProperty, value);
    }

    /// <summary>Gets or sets a template that is used to create the content of the maximize button in the container's title bar.</summary>
    /// <value>
    /// An <see cref="IDataTemplate"/> reference, which defines the content of the maximize button in the container's title bar.
    /// By default, <see langword="null"/>.
    /// </value>
    public IDataTemplate? MaximizeButtonContentTemplate {
        get => GetValue(MaximizeButtonContentTemplateProperty);
        set => SetValue(MaximizeButtonContentTemplateProperty, value);
    }

    /// <summary>Gets the command to execute when the tool window container should be maximized.</summary>
    public ICommand MaximizeCommand => maximizeCommand ??= new(this.OnMaximizeExecuted, null);

    /// <summary>Gets or sets a template that is used to create the content of the options menu button in the container's title bar.</summary>
    /// <value>
    /// An <see cref="IDataTemplate"/> reference, which defines the content of the options menu button in the container's title bar.
    /// By default, <see langword="null"/>.
    /// </value>
    public IDataTemplate? MenuButtonContentTemplate {
        get => GetValue(MenuButtonContentTemplateProperty);
        set => SetValue(MenuButtonContentTemplateProperty, value);
    }

    /// <summary>Gets or sets a template that is used to create the content of the minimize button in the container's title bar.</summary>
    /// <value>
    /// An <see cref="IDataTemplate"/> reference, which defines the content of the minimize button in the container's title bar.
    /// By default, <see langword="null"/>.
    /// </value>
    public IDataTemplate? MinimizeButtonContentTemplate {
        get => GetValue(MinimizeButtonContentTemplateProperty);
        set => SetValue(MinimizeButtonContentTemplateProperty, value);
    }

    /// <summary>Gets the command to execute when the tool window container should be minimized.</summary>
    public ICommand MinimizeCommand => minimizeCommand ??= new(this.OnMinimizeExecuted, null);

    /// <inheritdoc />
    protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
        base.OnApplyTemplate(e);

        Icon = e.NameScope.Find<Control>("PART_Icon");
        OptionsButton = e.NameScope.Find<Button>("PART_OptionsButton");
        TitleBar = e.NameScope.Find<Control>("PART_TitleBar");

        // Update visibility to ensure buttons are shown/hidden properly
        UpdateTitleBarButtonVisibility();
    }

    /// <inheritdoc />
    protected override AutomationPeer OnCreateAutomationPeer() => new ToolWindowContainerAutomationPeer(this);

    /// <inheritdoc />
    protected override void OnDockSiteChanged(DockSite? oldDockSite, DockSite? newDockSite) {
        base.OnDockSiteChanged(oldDockSite, newDockSite);

        // Settings are bound from the dock site while attached and cleared on detach, so a
        // detached container returns to its own defaults.
        if (newDockSite is not null) {
            // Bind to associated DockSite properties
            this.BindToProperty(CanTabsCloseOnMiddleClickProperty, newDockSite, DockSite.CanToolWindowsCloseOnMiddleClickProperty);
            this.BindToProperty(HasCloseButtonProperty, newDockSite, DockSite.ToolWindowsHaveCloseButtonsProperty);
            this.BindToProperty(HasTabIconsProperty, newDockSite, DockSite.ToolWindowsHaveTabIconsProperty);
            this.BindToProperty(HasTitleBarIconProperty, newDockSite, DockSite.ToolWindowsHaveTitleBarIconsProperty);
            this.BindToProperty(HasToggleAutoHideButtonProperty, newDockSite, DockSite.ToolWindowsHaveToggleAutoHideButtonsProperty);
            this.BindToProperty(SingleTabLayoutBehaviorProperty, newDockSite, DockSite.ToolWindowsSingleTabLayoutBehaviorProperty);
            this.BindToProperty(TabItemContainerThemeProperty, newDockSite, DockSite.ToolWindowTabItemContainerThemeProperty);
            this.BindToProperty(TabOverflowBehaviorProperty, newDockSite, DockSite.ToolWindowsTabOverflowBehaviorProperty);
            this.BindToProperty(TabStripPlacementProperty, newDockSite, DockSite.ToolWindowsTabStripPlacementProperty);
            this.BindToProperty(TitleBarContextContentAlignmentProperty, newDockSite, DockSite.ToolWindowsTitleBarContextContentAlignmentProperty);

            // Set associated DockSite on existing windows
            foreach (var window in WindowsCore.ToArray()) {
                if (window is not null)
                    window.DockSite = newDockSite;
            }
        }
        else {
            // Clear all DockSite property values
            this.ClearValue(CanTabsCloseOnMiddleClickProperty);
            this.ClearValue(HasCloseButtonProperty);
            this.ClearValue(HasTabIconsProperty);
            this.ClearValue(HasTitleBarIconProperty);
            this.ClearValue(HasToggleAutoHideButtonProperty);
            this.ClearValue(SingleTabLayoutBehaviorProperty);
            this.ClearValue(TabItemContainerThemeProperty);
            this.ClearValue(TabOverflowBehaviorProperty);
            this.ClearValue(TabStripPlacementProperty);
            this.ClearValue(TitleBarContextContentAlignmentProperty);
        }
    }

    /// <inheritdoc />
    protected override void OnKeyDown(KeyEventArgs e) {
        base.OnKeyDown(e);

        if (!e.Handled) {
            // The options gesture is consumed only while the options button is visible; otherwise
            // the key goes on unhandled.
            if (OpenOptionsMenuKeyGesture?.Matches(e) == true) {
                if (IsOptionsButtonVisible) {
                    e.Handled = true;
                    OpenOptionsMenu();
                }
            }
            else if (CloseKeyGesture?.Matches(e) == true && CloseCommand.CanExecute(null)) {
                e.Handled = true;
                CloseCommand.Execute(null);
            }
        }
    }

    /// <inheritdoc />
    protected override void OnPointerPressed(PointerPressedEventArgs e) {
        // Clear any stale drag state
        TearDownInitialDragState(false);

        if (!e.Handled) {
            // Determine if the pointer is over the title bar
            var overTitleBar = TitleBar is not null && e.IsPointerOver(TitleBar);
            var initialPointerBindingPressed = e.GetCurrentPoint(this).Properties.IsLeftButtonPressed;

            // Every even click count over the title bar with the left button counts as a
            // double-click, so fast repeated clicks toggle again.
            if (e.ClickCount.IsEven() && overTitleBar && initialPointerBindingPressed)
                OnTitleBarDoubleClick(e);
            else {
                if (e.ClickCount == 1) {
                    // The selected window is activated when the container is inactive, or on any
                    // title bar press, unless focus already lies inside it, so focus is not taken
                    // from a child control.
                    if ((!IsActive || overTitleBar) && !IsSelectedWindowFocusWithin())
                        SelectedWindow?.Activate(true);

                    // Only a single left press over the title bar can start a drag; double-clicks
                    // are handled above and never begin tracking.
                    if (overTitleBar && initialPointerBindingPressed)
                        TrackInitialPointerPressedOverTitleBar(e);
                }
            }
        }

        // The base handler runs after the title bar logic so that logic sees the event before base
        // handling can mark it handled.
        base.OnPointerPressed(e);
    }

    /// <inheritdoc />
    protected override void OnPointerReleased(PointerReleasedEventArgs e) {
        base.OnPointerReleased(e);

        // Right-clicks are handled on release, and only when the right button started the press
        // over the title bar.
        OnTitleBarRightClick(e);
    }

    /// <inheritdoc />
    protected override void OnWindowsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
        base.OnWindowsChanged(e);

        // The margin coercion depends on the window count, so it must be re-run whenever the
        // collection changes.
        this.CoerceValue(MarginProperty);
    }

    /// <summary>Gets or sets a template that is used to create the content of the pin button in the container's title bar.</summary>
    /// <value>
    /// An <see cref="IDataTemplate"/> reference, which defines the content of the pin button in the container's title bar.
    /// By default, <see langword="null"/>.
    /// </value>
    public IDataTemplate? PinButtonContentTemplate {
        get => GetValue(PinButtonContentTemplateProperty);
        set => SetValue(PinButtonContentTemplateProperty, value);
    }

    /// <summary>Gets or sets a template that is used to create the content of the restore button in the container's title bar.</summary>
    /// <value>
    /// An <see cref="IDataTemplate"/> reference, which defines the content of the restore button in the container's title bar.
    /// By default, <see langword="null"/>.
    /// </value>
    public IDataTemplate? RestoreButtonContentTemplate {
        get => GetValue(RestoreButtonContentTemplateProperty);
        set => SetValue(RestoreButtonContentTemplateProperty, value);
    }

    /// <summary>Gets the command to execute when the tool window container should be restored.</summary>
    public ICommand RestoreCommand => restoreCommand ??= new(this.OnRestoreExecuted, null);

    /// <summary>Gets the currently-selected <see cref="ToolWindow"/> instance.</summary>
    public ToolWindow? SelectedToolWindow {
        get => selectedToolWindow;
        private set => SetAndRaise(SelectedToolWindowProperty, ref this.selectedToolWindow, value);
    }

    /// <summary>Gets the template settings for the container.</summary>
    public ToolWindowContainerTemplateSettings TemplateSettings => templateSettings;

    /// <summary>Gets or sets the minimum height of the title bar.</summary>
    /// <value>
    /// A <see cref="double"/> that contains the minimum height of the title bar.
    /// By default, the value is 22.
    /// </value>
    public double TitleBarMinHeight {
        get => GetValue(TitleBarMinHeightProperty);
        set => SetValue(TitleBarMinHeightProperty, value);
    }

    /// <summary>Gets or sets the alignment of the title bar's context content.</summary>
    public ContextContentAlignment TitleBarContextContentAlignment {
        get => GetValue(TitleBarContextContentAlignmentProperty);
        set => SetValue(TitleBarContextContentAlignmentProperty, value);
    }

    /// <summary>Gets or sets the font family of the title text in the container's title bar.</summary>
    public FontFamily TitleFontFamily {
        get => GetValue(TitleFontFamilyProperty);
        set => SetValue(TitleFontFamilyProperty, value);
    }

    /// <summary>Gets or sets the font size of the title text in the container's title bar.</summary>
    public double TitleFontSize {
        get => GetValue(TitleFontSizeProperty);
        set => SetValue(TitleFontSizeProperty, value);
    }

    /// <summary>Gets or sets the font weight of the title text in the container's title bar.</summary>
    public FontWeight TitleFontWeight {
        get => GetValue(TitleFontWeightProperty);
        set => SetValue(TitleFontWeightProperty, value);
    }

    /// <summary>Gets the command that toggles the container between auto-hide and docked.</summary>
    /// <remarks>If called when the container is auto-hidden, the container is docked; otherwise it is auto-hidden.</remarks>
    public ICommand ToggleAutoHideCommand => toggleAutoHideCommand ??= new(this.OnToggleAutoHideExecuted, this.OnToggleAutoHideCanExecute);

    /// <summary>Gets or sets a template that is used to create the content of the unpin button in the container's title bar.</summary>
    /// <value>
    /// An <see cref="IDataTemplate"/> reference, which defines the content of the unpin button in the container's title bar.
    /// By default, <see langword="null"/>.
    /// </value>
    public IDataTemplate? UnpinButtonContentTemplate {
        get => GetValue(UnpinButtonContentTemplateProperty);
        set => SetValue(UnpinButtonContentTemplateProperty, value);
    }

    private Control? Icon {
        get => icon;
        set {
            // Reassigning the same part is skipped so the handler is never added twice.
            if (icon == value)
                return;

            if (icon is not null)
                icon.PointerPressed -= this.OnIconPointerPressed;

            icon = value;

            if (icon is not null)
                icon.PointerPressed += this.OnIconPointerPressed;
        }
    }

    private Button? OptionsButton {
        get => optionsButton;
        set {
            optionsButton = value;

            if (optionsButton is not null) {
                // The single placeholder item gives the button a flyout that raises Opening; its
                // content is never shown because MenuFlyoutOpening cancels it and builds the real
                // menu.
                optionsButton.Flyout = MenuFactory.Current.CreateMenu(new() {
                    Owner = this,
                    MenuItems = new[] { MenuFactory.Current.CreateMenuItem(new() { Key = "TEMPORARY" }) },
                });
            }

            // Get the associated MenuFlyout
            MenuFlyout = optionsButton?.Flyout as MenuFlyout;
        }
    }

    private Control? TitleBar {
        get => titleBar;
        set => titleBar = value;
    }

    private bool AutoHidePerContainer => DockSite?.AutoHidePerContainer ?? true;

    private bool CanDragAllWindows => Windows.All(static w => w is null || w.CanDragTabResolved);

    private bool IsFloatingWindowContentBinding {
        get {
            // True only for a floating host whose layout is a single container, meaning this
            // container fills the whole floating window.
            if (DockSite is not null)
                return DockHost is DockHost dockHost && dockHost.IsFloating && dockHost.LayoutKind == DockHostLayoutKind.SingleContainer;

            return false;
        }
    }

    internal Dock? Side => DockHost?.GetSide(this);

    internal Size ContainerAutoHideSize {
        get => SelectedToolWindow?.ContainerAutoHideSize ?? default;
        // The size is stored on the selected tool window; with none selected, reads give an empty
        // size and writes are dropped.
        set => SelectedToolWindow?.SetCurrentValue(ToolWindow.ContainerAutoHideSizeProperty, value);
    }

    internal override void UpdatePseudoClasses() {
        base.UpdatePseudoClasses();

        // Set :titlebar if necessary
        PseudoClasses.Set(":titlebar", SelectedToolWindow?.HasTitleBarResolved == true);
    }

    /// <summary>Gets or sets the theme to use for embedded button controls in the container's title bar.</summary>
    /// <value>
    /// A <see cref="ControlTheme"/> containing the theme resources for embedded button controls in the container's title bar.
    /// By default, the value is <c>null</c>.
    /// </value>
    public ControlTheme? EmbeddedButtonTheme {
        get => GetValue(EmbeddedButtonThemeProperty);
        set => SetValue(EmbeddedButtonThemeProperty, value);
    }

    DockingWindowState IDockTarget.GetState(Dock? side) => State;

    private void AutoHideWindows(Dock? side, bool includeAll) {
        if (DockSite is DockSite ds) {
            IEnumerable<ToolWindow> windows = Windows.OfType<ToolWindow>();
            if (!includeAll)
                windows = windows.Where(static w => w.CanAutoHideResolved);

            ds.LayoutService.AutoHide(windows, side);
        }
    }

    private void DockWindows(bool includeAll) {
        if (DockSite is DockSite ds) {
            IEnumerable<DockingWindow> windows = Windows;
            if (!includeAll)
                windows = windows.Where(static w => w.CanDockResolved);

            ds.LayoutService.SetState(windows, DockingWindowState.Docked, null);
        }
    }

    private bool IsSelectedWindowFocusWithin() => SelectedWindow is DockingWindow window && DockingWindowHelper.IsFocusWithin(window);

    void OnIconPointerPressed(object? sender, PointerPressedEventArgs e) {
        // Exactly two clicks are required here, unlike the title bar, which accepts any even
        // count.
        if (e.ClickCount == 2 && (e.GetCurrentPoint(sender as Visual).Properties.IsLeftButtonPressed))
            OnIconDoubleClick(e);
    }

    void MenuFlyoutOpening(object? sender, EventArgs e) {
        // ShowAt below raises Opening again on the same flyout; this flag lets that nested call
        // through instead of cancelling it and starting another build.
        if (suppressInitialMenuOpen)
            return;

        // The placeholder menu assigned to the options button is always cancelled here, because
        // the real menu is built from the dock site for the selected tool window each time the
        // flyout opens.
        if (e is CancelEventArgs cancelEventArgs)
            cancelEventArgs.Cancel = true;

        if (DockSite is DockSite ds && SelectedToolWindow is ToolWindow toolWindow) {
            var menu = ds.GetContextMenu(toolWindow);
            var dmea = new DockingMenuEventArgs(DockingMenuKind.ToolWindowContainerTabContextMenu) { Menu = menu, Window = toolWindow };
            ds.ProcessMenuRequested(dmea);

            // The built menu is shown only when the request is not cancelled and the menu has at
            // least one item; otherwise nothing opens.
            if (dmea is not null && !dmea.Cancel && dmea.Menu is { } m && m.Items is not null && m.Items.Count > 0) {
                if (OptionsButton is Button optionsButton) {
                    // Switch on the menu flyout
                    MenuFlyout = m;

                    // The finally block clears the flag even if ShowAt throws, so later openings
                    // are not ignored for good.
                    try {
                        suppressInitialMenuOpen = true;

                        // Show the menu
                        m.ShowAt(optionsButton);
                    }
                    finally {
                        suppressInitialMenuOpen = false;
                    }
                }
            }
        }
    }

    private void OnSelectedWindowChanged() {
        // Non-tool windows select as null, which clears the title bar pseudo class and the
        // per-window buttons.
        SelectedToolWindow = SelectedWindow as ToolWindow;
        UpdatePseudoClasses();
    }

    private void OnTitleBarDoubleClick(PointerPressedEventArgs e) => ProcessNonClientDoubleClick(e);

    private void OnTitleBarRightClick(PointerReleasedEventArgs e) {
        if (e.Handled || TitleBar is not { } titleBar || e.InitialPressMouseButton != MouseButton.Right || !e.IsPointerOver(titleBar))
            return;

        e.Handled = TryShowTabContextMenu();
    }

    private void HandleUndockMouseMove(object? sender, PointerEventArgs e) {
        // Both values are set together by TrackInitialPointerPressedOverTitleBar and cleared by
        // TearDownInitialDragState, so a move after teardown does nothing.
        if (pressedPointerStartPositionRelativeToTitleBar.HasValue && trackedPointerPressedEventArgs is not null) {
            var delta = Vector.Zero;

            // In a floating single-container host the offset stays zero, because the drag moves
            // the floating window itself instead of undocking.
            if (!IsFloatingWindowContentBinding) {
                if (TitleBar != null) {
                    // Example: pressed at (40, 5) and now at (48, 12) gives a delta of (8, 7),
                    // inside the 10-pixel dead zone on both axes, so no drag starts.
                    delta = e.GetPosition(TitleBar) - pressedPointerStartPositionRelativeToTitleBar.Value;

                    // Ignore small movements near the start position
                    if (Math.Abs(delta.X) <= 10 && Math.Abs(delta.Y) <= 10)
                        return;

                    // Mirror the horizontal offset in right-to-left layout
                    if (FlowDirection == FlowDirection.RightToLeft)
                        delta = delta.WithX(-delta.X);
                }
            }

            // The press args are kept in a local because the teardown below clears the field
            // before the drag call needs it.
            var triggerPointerPressedEventArgs = trackedPointerPressedEventArgs;
            // Teardown runs before the drag starts so later moves during the drag do not start a
            // second one; pointer capture is left in place for the drag.
            TearDownInitialDragState(false);
            OnNonClientLeftButtonDownDrag(delta, triggerPointerPressedEventArgs, null);
        }
    }

    private void TearDownInitialDragState(bool releasePointerCapture) {
        // Handlers are removed from the element they were added to, which is the top level or this
        // container, whichever was chosen when tracking began.
        if (trackedPointerMovedSourceElement != null) {
            trackedPointerMovedSourceElement.PointerCaptureLost -= this.OnPointerCaptureLostInitialDrag;
            trackedPointerMovedSourceElement.PointerMoved -= this.OnPointerMovedInitialDrag;
            trackedPointerMovedSourceElement.PointerReleased -= this.OnPointerReleasedInitialDrag;
        }

        trackedPointerMovedSourceElement = null;
        trackedPointerPressedEventArgs = null;

        if (pressedPointerStartPositionRelativeToTitleBar.HasValue) {
            pressedPointerStartPositionRelativeToTitleBar = null;

            // Capture is released only on pointer release; a lost capture or the start of a drag
            // keeps whatever capture is current.
            if (releasePointerCapture) {
                trackedPointer?.Capture(null);
                trackedPointer = null;
            }
        }
    }

    private void OnIconDoubleClick(RoutedEventArgs e) {
        // Double-clicking the icon closes only the content of a floating window, and only when the
        // selected window may close.
        if (!e.Handled && IsFloatingWindowContentBinding) {
            if (SelectedWindow?.CanCloseResolved ?? false)
                e.Handled = Close();
        }
    }

    internal bool TryShowTabContextMenu() {
        if (DockSite is DockSite ds && SelectedToolWindow is ToolWindow toolWindow) {
            var menu = ds.GetContextMenu(toolWindow);
            var dmea = new DockingMenuEventArgs(DockingMenuKind.ToolWindowContainerTabContextMenu) { Menu = menu, Window = toolWindow, };
            ds.ProcessMenuRequested(dmea);

            if (dmea is not null && !dmea.Cancel && dmea.Menu is { } m && m.Items is not null && m.Items.Count > 0) {
                m.Placement = PlacementMode.Pointer;
                m.ShowAt(this);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Any state other than auto-hide maps to auto-hide and auto-hide maps back to dock, so the
    /// toggle command follows the container state.
    /// </summary>
    private ICommand GetPrimaryDockingCommand() => State != DockingWindowState.AutoHide ? AutoHideCommand : DockCommand;

    #region Command Methods

    void OnAutoHideExecuted(object? parameter) {
        // In a docked or floating container where auto-hide works per window, the selected tab's
        // own command hides only that window; otherwise the windows that allow auto-hide are
        // hidden together.
        if (State != DockingWindowState.AutoHide && !AutoHidePerContainer && SelectedToolWindow?.AutoHideCommand is ICommand tabCommand && tabCommand.CanExecute(parameter))
            tabCommand.Execute(parameter);
        else
            AutoHideWindows(null, false);
    }

    bool OnAutoHideCanExecute(object? parameter) {
        if (State == DockingWindowState.Docked) {
            // Floating hosts whose layout kind is at or below MultipleContainers in the enum
            // cannot be auto-hidden.
            if (DockHost is DockHost dh && dh.IsFloating && dh.LayoutKind <= DockHostLayoutKind.MultipleContainers)
                return false;

            return SelectedToolWindow?.CanAutoHideResolved ?? false;
        }

        return false;
    }

    void OnCloseExecuted(object? parameter) => Close();

    bool OnCloseCanExecute(object? parameter) => (SelectedWindow?.CanCloseResolved ?? false);

    void OnDockExecuted(object? parameter) {
        // In auto-hide where auto-hide works per window, only the selected tab is docked;
        // otherwise every window allowing dock is docked together.
        if (State == DockingWindowState.AutoHide && !AutoHidePerContainer && SelectedToolWindow?.DockCommand is ICommand tabCommand && tabCommand.CanExecute(parameter))
            tabCommand.Execute(parameter);
        else
            DockWindows(false);
    }

    /// <summary>
    /// Docking is allowed from any non-docked state, or when docked inside a floating single- or
    /// multiple-container host; the selected tool window must also allow docking.
    /// </summary>
    bool OnDockCanExecute(object? parameter) => (SelectedToolWindow?.CanDockResolved ?? false) && ((State == DockingWindowState.Docked && DockHost is DockHost dh && dh.IsFloating && ((dh.LayoutKind == DockHostLayoutKind.SingleContainer) || (dh.LayoutKind == DockHostLayoutKind.MultipleContainers))) || (State != DockingWindowState.Docked));

    void OnMaximizeExecuted(object? parameter) {
        if (DockHost is DockHost dockHost)
            dockHost.WindowState = WindowState.Maximized;
    }

    void OnMinimizeExecuted(object? parameter) {
        if (DockHost is DockHost dockHost)
            dockHost.WindowState = WindowState.Minimized;
    }

    void OnRestoreExecuted(object? parameter) {
        if (DockHost is DockHost dockHost)
            dockHost.WindowState = WindowState.Normal;
    }

    void OnToggleAutoHideExecuted(object? parameter) => this.GetPrimaryDockingCommand().Execute(parameter);

    bool OnToggleAutoHideCanExecute(object? parameter) => this.GetPrimaryDockingCommand().CanExecute(parameter);

    #endregion // Command Methods

    private void OnNonClientLeftButtonDownDrag(Vector offset, PointerPressedEventArgs triggerPointerPressedEventArgs, PixelPoint? screenPosition) {
        // A floating host that was not the last window dragged moves as a whole; otherwise the
        // container is dragged out only if every window allows tab dragging.
        if (DockHost is DockHost dockHost && dockHost.IsFloating && !dockHost.IsTopLevelWindowLastDragged) {
            dockHost.HandleTitleBarDrag(Vector.Zero, triggerPointerPressedEventArgs, screenPosition);
        }
        else if (DockSite is DockSite site && CanDragAllWindows) {
            site.LayoutService.DragTo(this, offset, triggerPointerPressedEventArgs, screenPosition);
        }
    }

    private void ProcessNonClientDoubleClick(PointerPressedEventArgs e) {
        if (e.Handled)
            return;

        // Multiple-container and mixed layouts toggle between docked and floating; a single
        // container only reacts while floating, following the dock site's double-click mode.
        if (DockHost is DockHost dockHost) {
            switch (dockHost.LayoutKind) {
                case DockHostLayoutKind.MultipleContainers:
                case DockHostLayoutKind.Mixed:
                    ToggleDockedFloatingState();
                    break;
                case DockHostLayoutKind.SingleContainer: {
                    if (dockHost.IsFloating) {
                        switch (dockHost.DockSite?.FloatingToolWindowContainerTitleBarDoubleClickMode) {
                            case FloatingWindowTitleBarDoubleClickMode.Dock:
                                if (DockCommand.CanExecute(null))
                                    DockCommand.Execute(null);
                                break;
                            case FloatingWindowTitleBarDoubleClickMode.ToggleMaximized: // was 'Toggle', a name the enum never had
                                // Restore comes before maximize, so a maximized window returns to
                                // normal and a normal one maximizes.
                                if (IsRestoreButtonVisible)
                                    dockHost.WindowState = WindowState.Normal;
                                else if (IsMaximizeButtonVisible)
                                    dockHost.WindowState = WindowState.Maximized;
                                break;
                        }
                    }

                    break;
                }
            }
        }

        // The event is marked handled even when no action applied, so a double-click never reaches
        // the base handler.
        e.Handled = true;
    }

    private void TrackInitialPointerPressedOverTitleBar(PointerPressedEventArgs e) {
        if (TitleBar is not { } titleBar)
            return;

        pressedPointerStartPositionRelativeToTitleBar = e.GetPosition(titleBar);
        trackedPointerPressedEventArgs = e;
        trackedPointer = e.Pointer;
        // Move, release and capture-lost events are watched on the top level so the drag keeps
        // tracking after the pointer leaves the title bar.
        trackedPointerMovedSourceElement = (InputElement?)TopLevel.GetTopLevel(this) ?? this;
        trackedPointerMovedSourceElement.PointerCaptureLost += this.OnPointerCaptureLostInitialDrag;
        trackedPointerMovedSourceElement.PointerMoved += this.OnPointerMovedInitialDrag;
        trackedPointerMovedSourceElement.PointerReleased += this.OnPointerReleasedInitialDrag;

        // Capturing to the same element that carries the handlers keeps moves arriving while the
        // pointer is outside this container.
        trackedPointer.Capture(trackedPointerMovedSourceElement);
    }

    private void OnPointerCaptureLostInitialDrag(object? sender, PointerCaptureLostEventArgs e) => TearDownInitialDragState(false);

    private void OnPointerMovedInitialDrag(object? sender, PointerEventArgs e) => HandleUndockMouseMove(sender, e);

    private void OnPointerReleasedInitialDrag(object? sender, PointerReleasedEventArgs e) => TearDownInitialDragState(true);

    private MenuFlyout? MenuFlyout {
        get => menuFlyout;
        set {
            if (menuFlyout is not null)
                menuFlyout.Opening -= this.MenuFlyoutOpening;

            menuFlyout = value;

            if (menuFlyout is not null)
                menuFlyout.Opening += this.MenuFlyoutOpening;

            // Ensure flyout gets assigned to Button
            if (OptionsButton is Button o && o.Flyout != menuFlyout)
                o.Flyout = menuFlyout;
        }
    }

    #region IDockHostControl, IDockableContainer Implementation

    bool IDockHostControl.HasDockGuides => true;

    bool IDockHostControl.RequiresReverseOrderInsertion => false;

    /// <summary>
    /// Attaching as tabs needs every window here to allow attach, and only single- or
    /// multiple-container hosts qualify.
    /// </summary>
    bool IDockHostControl.SupportsAttach(DockHost? draggedDockHost) =>
        draggedDockHost switch {
            DockHost { LayoutKind: DockHostLayoutKind.SingleContainer or DockHostLayoutKind.MultipleContainers }
            => Windows.All(static w => w.CanAttachResolved),
            _ => false,
        };

    /// <summary>
    /// Inner-side docking is only offered for a dragged single- or multiple-container host holding
    /// one window.
    /// </summary>
    bool IDockHostControl.SupportsInnerSideDock(DockHost? draggedDockHost) =>
        draggedDockHost switch {
            DockHost { LayoutKind: DockHostLayoutKind.SingleContainer or DockHostLayoutKind.MultipleContainers } d
            when !d.HasMultipleWindows
            => true,

            _ => false,
        };

    bool IDockHostControl.SupportsOuterSideDock(DockHost? draggedDockHost) => false;

    bool IDockableContainer.IsOverTabStrip(Point location) => IsOverTabStripCore(location);

    bool IDockableContainer.IsOverTitleBar(Point location) {
        // Bounds are mapped into this container's coordinates; if the transform fails the title
        // bar is taken as starting at the origin.
        if (titleBar is not null) {
            var topLeftCorner = titleBar.TransformToVisual(this)?.Transform(new()) ?? new();
            var titleBarBounds = new Rect(topLeftCorner, titleBar.Bounds.Size);
            return titleBarBounds.Contains(location);
        }

        return false;
    }

    Size IDockableContainer.TabPanelSize => GetTabPanelSizeCore();

    #endregion // IDockHostControl, IDockableContainer Implementation
    #region ToolWindowContainerTemplateSettings

    /// <summary>Represents template settings for a <see cref="ToolWindowContainer"/> instance.</summary>
    public class ToolWindowContainerTemplateSettings : AvaloniaObject {
        /// <summary>
        /// A weak reference keeps the settings object from holding its owner control alive.
        /// </summary>
        private readonly WeakReference<ToolWindowContainer> templatedControl;

        /// <summary>Initializes a new instance of the <see cref="ToolWindowContainerTemplateSettings"/> class.</summary>
        /// <param name="templatedControl">Owner templated <see cref="ToolWindowContainer"/> of this template.</param>
        public ToolWindowContainerTemplateSettings(ToolWindowContainer templatedControl) => this.templatedControl = new(templatedControl);

        #region UIToolWindowContainerCloseButtonTextWithKeyGestureProperty

        /// <summary>Identifies the <see cref="UIToolWindowContainerCloseButtonTextWithKeyGesture"/> property.</summary>
        public static readonly DirectProperty<ToolWindowContainerTemplateSettings, string?> UIToolWindowContainerCloseButtonTextWithKeyGestureProperty =
            AvaloniaProperty.RegisterDirect<ToolWindowContainerTemplateSettings, string?>(
                nameof(UIToolWindowContainerCloseButtonTextWithKeyGesture),
                static x => x.UIToolWindowContainerCloseButtonTextWithKeyGesture);

        /// <summary>Gets the text for the close button, including its key gesture.</summary>
        public string? UIToolWindowContainerCloseButtonTextWithKeyGesture =>
            QuaneniaSoftware.Properties.Docking.SR.GetString(
                QuaneniaSoftware.Properties.Docking.SRName.UIToolWindowContainerCloseButtonText,
                    new object?[] { templatedControl.TryGetTarget(out var t) && t.CloseKeyGesture is { } closeKeyGesture ? closeKeyGesture.ToPlatformString() : null });

        #endregion // UIToolWindowContainerCloseButtonTextWithKeyGestureProperty

        #region UIToolWindowContainerOptionsButtonTextWithKeyGestureProperty

        /// <summary>Identifies the <see cref="UIToolWindowContainerOptionsButtonTextWithKeyGesture"/> property.</summary>
        public static readonly DirectProperty<ToolWindowContainerTemplateSettings, string?> UIToolWindowContainerOptionsButtonTextWithKeyGestureProperty =
            AvaloniaProperty.RegisterDirect<ToolWindowContainerTemplateSettings, string?>(
                nameof(UIToolWindowContainerOptionsButtonTextWithKeyGesture),
                static x => x.UIToolWindowContainerOptionsButtonTextWithKeyGesture);

        /// <summary>Gets the text for the options button, including its key gesture.</summary>
        public string? UIToolWindowContainerOptionsButtonTextWithKeyGesture =>
            QuaneniaSoftware.Properties.Docking.SR.GetString(
                QuaneniaSoftware.Properties.Docking.SRName.UIToolWindowContainerOptionsButtonText,
                    new object?[] { templatedControl.TryGetTarget(out var t) && t.OpenOptionsMenuKeyGesture is { } openOptionsMenuKeyGesture ? openOptionsMenuKeyGesture.ToPlatformString() : null });

        #endregion // UIToolWindowContainerOptionsButtonTextWithKeyGestureProperty
    }

    #endregion ToolWindowContainerTemplateSettings
    #region TabControl/DockingWindowContainerBase Overrides

    /// <inheritdoc />
    protected override void OnTabControlMenuOpening(AdvancedTabControlMenuEventArgs e) {
        // The tab's tool window is preferred; the overflow menu supplies no tab item, so it falls
        // back to the selected tool window, and nothing is changed when neither exists.
        if (DockSite is DockSite ds) {
            // Use the tab's tool window if available; otherwise, the selected tool window
            if (e.TabItem?.Content is not ToolWindow toolWindow)
                toolWindow = SelectedToolWindow!;

            if (toolWindow is not null) {
                DockingMenuEventArgs dockingMenuEventArgs;

                // The overflow menu is not passed a tab item
                if (e.TabItem is null) {
                    dockingMenuEventArgs = new DockingMenuEventArgs(DockingMenuKind.ToolWindowContainerOverflowMenu) { Menu = e.Menu, Window = toolWindow };
                }
                else {
                    dockingMenuEventArgs = new DockingMenuEventArgs(DockingMenuKind.ToolWindowContainerTabContextMenu) { Menu = ds.GetContextMenu(toolWindow), Window = toolWindow };
                }

                ds.ProcessMenuRequested(dockingMenuEventArgs);
                // A cancelled request sets the menu to null, so the tab control shows no menu
                // instead of the unprocessed one.
                e.Menu = dockingMenuEventArgs.Cancel ? null : dockingMenuEventArgs.Menu;
            }
        }
    }

    /// <summary>Opens the options menu if available.</summary>
    public void OpenOptionsMenu() => this.OpenOptionsMenu(null);

    /// <summary>Opens the options menu if available.</summary>
    /// <param name="placementTarget">The control to use as the placement target for the opening flyout menu.</param>
    public void OpenOptionsMenu(Control? placementTarget) {
        if (DockSite is DockSite ds) {
            if (SelectedToolWindow is ToolWindow toolWindow) {
                var dockingMenuEventArgs = new DockingMenuEventArgs(DockingMenuKind.ToolWindowContainerTabContextMenu) { Menu = ds.GetContextMenu(toolWindow), Window = toolWindow, };
                ds.ProcessMenuRequested(dockingMenuEventArgs);

                if (dockingMenuEventArgs is not null && !dockingMenuEventArgs.Cancel && dockingMenuEventArgs.Menu is { } m && m.Items is not null && m.Items.Count > 0) {
                    // Fall back to the options button or title bar as the placement target if not provided
                    placementTarget ??= OptionsButton ?? TitleBar;

                    // Place at the pointer when there is no placement target
                    m.Placement = placementTarget is null ? PlacementMode.Pointer : PlacementMode.Bottom;

                    // Show the menu
                    m.ShowAt(placementTarget ?? this);
                }
            }
        }
    }

    /// <summary>Gets or sets a <see cref="KeyGesture"/> that opens the options menu for the selected tool window.</summary>
    /// <remarks>By default, <see langword="OemMinus"/> combined with <see cref="KeyModifiers.Alt"/> will open the options menu for the selected tool window.</remarks>
    public KeyGesture OpenOptionsMenuKeyGesture {
        get => GetValue(OpenOptionsMenuKeyGestureProperty);
        set => SetValue(OpenOptionsMenuKeyGestureProperty, value);
    }

    /// <inheritdoc />
    protected override void UpdateCommands() {
        autoHideCommand?.RaiseCanExecuteChanged();
        closeCommand?.RaiseCanExecuteChanged();
        dockCommand?.RaiseCanExecuteChanged();
        toggleAutoHideCommand?.RaiseCanExecuteChanged();
    }

    /// <inheritdoc />
    protected override void UpdateDockingWindowStates() {
        // Set all tool windows to have the same state as the container
        var dockingState = this.State;

        // Every window is forced to the container state, so tabs in one container never differ in
        // state.
        foreach (var window in Windows) {
            if (window is not null && window.StateCore != dockingState)
                window.StateCore = dockingState;
        }
    }

    /// <inheritdoc />
    protected override void UpdateIsTabStripVisible() => IsTabStripVisible = State == DockingWindowState.Docked && (SingleTabLayoutBehavior == SingleTabLayoutBehavior.Show || Windows.Count > 1);

    /// <inheritdoc />
    protected override void UpdateTitleBarButtonVisibility() {
        if (SelectedToolWindow is ToolWindow toolWindow) {
            IsCloseButtonVisible = HasCloseButton && toolWindow.CanCloseResolved;
            IsOptionsButtonVisible = toolWindow.HasOptionsButtonResolved;
            // Visibility follows the command's can-execute state, so the button hides wherever
            // toggling is not allowed.
            IsToggleAutoHideButtonVisible = HasToggleAutoHideButton && ToggleAutoHideCommand.CanExecute(null);
        }
        else {
            IsCloseButtonVisible = false;
            IsOptionsButtonVisible = false;
            IsToggleAutoHideButtonVisible = false;
        }

        // Minimize, maximize and restore show only for floating-window content and only when
        // dragging through floating windows is not restricted.
        if (DockSite is DockSite ds && !ds.RestrictDragThroughFloatingWindows) {
            // Get the owner dock host
            var dockHost = DockHost;

            if (dockHost is not null && IsFloatingWindowContentBinding) {
                // Update min/max/restore buttons
                var windowState = dockHost.WindowState;
                IsMinimizeButtonVisible = windowState != WindowState.Minimized && ds.FloatingToolWindowContainersHaveMinimizeButtons;
                // Restore has no dock site switch: it shows whenever the window is minimized or
                // maximized.
                IsRestoreButtonVisible = windowState != WindowState.Normal;
                IsMaximizeButtonVisible = windowState != WindowState.Maximized && ds.FloatingToolWindowContainersHaveMaximizeButtons;
            }
            else {
                IsMinimizeButtonVisible = false;
                IsRestoreButtonVisible = false;
                IsMaximizeButtonVisible = false;
            }
        }
        else {
            IsMinimizeButtonVisible = false;
            IsRestoreButtonVisible = false;
            IsMaximizeButtonVisible = false;
        }

        // Contain corner radius and margin within the container when it is the content of a floating window
        this.CoerceValue(CornerRadiusProperty);
        this.CoerceValue(MarginProperty);
    }

    /// <inheritdoc />
    protected override void ValidateChildType(DockingWindow window) {
        // Only tool windows are accepted; any other window type throws.
        if (window is not ToolWindow)
            throw new ArgumentException($"The '{window}' instance type must be or inherit {nameof(ToolWindow)}.");
    }

    /// <summary>Gets the list of <see cref="DockingWindow"/> instances hosted in the <see cref="ToolWindowContainer"/>, which will be presented as tabs.</summary>
    /// <remarks>Only <see cref="ToolWindow"/> instances can be added to this collection.</remarks>
    [Content]
    public new ObservableCollection<DockingWindow> Windows => WindowsCore;

    #endregion // TabControl/DockingWindowContainerBase Overrides
}
