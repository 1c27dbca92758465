using System;
using QuaneniaSoftware.Properties.Fundamentals;
using QuaneniaSoftware.UI.Avalonia.Animation;
using QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Threading;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents a selectable bar of items, where a selection highlight is moved behind the selected item.
/// </summary>
[TemplatePart("PART_ItemsPresenter", typeof(ItemsPresenter))]
[TemplatePart("PART_SelectionPresenter", typeof(ContentPresenter))]
[TemplatePart("PART_OverflowPresenter", typeof(ScrollableOverflowPresenter))]
[PseudoClasses(":horizontal", ":vertical")]
public class SegmentedBar : SelectingItemsControl, IOrientedElement
{
    #region Dynamic Properties

    /// <summary>
    /// Identifies the <see cref="IsAnimationEnabled"/> dynamic property.
    /// </summary>
    public static readonly StyledProperty<bool> IsAnimationEnabledProperty
        = ThemeProperties.IsAnimationEnabledProperty.AddOwner<SegmentedBar>();

    /// <summary>
    /// Identifies the <see cref="Orientation"/> dynamic property.
    /// </summary>
    public static readonly StyledProperty<Orientation> OrientationProperty
        = AvaloniaProperty.Register<SegmentedBar, Orientation>(nameof(Orientation));

    /// <summary>
    /// Identifies the <see cref="ScrollButtonTheme"/> dynamic property.
    /// </summary>
    public static readonly StyledProperty<ControlTheme> ScrollButtonThemeProperty
        = AvaloniaProperty.Register<SegmentedBar, ControlTheme>(nameof(ScrollButtonTheme));

    /// <summary>
    /// Identifies the <see cref="SelectionTemplate"/> dynamic property.
    /// </summary>
    public static readonly StyledProperty<IDataTemplate> SelectionTemplateProperty
        = AvaloniaProperty.Register<SegmentedBar, IDataTemplate>(nameof(SelectionTemplate));

    /// <summary>
    /// Identifies the <see cref="Spacing"/> dynamic property.
    /// </summary>
    public static readonly StyledProperty<double> SpacingProperty
        = AvaloniaProperty.Register<SegmentedBar, double>(nameof(Spacing));

    #endregion

    #region Fields

    /// <summary>
    /// One runner is reused for every highlight move. Each move starts from the highlight's current
    /// transform and size, so an interrupted move continues from where the highlight is.
    /// </summary>
    private readonly AnimationRunner sharedAnimationRunner = new AnimationRunner();
    /// <summary>
    /// True only while SelectIndex assigns SelectedIndex, so OnSelectionChanged moves the highlight
    /// without animation for that change.
    /// </summary>
    private bool changingSelection;
    /// <summary>
    /// While true, an adjustment is already queued, so a burst of item size changes queues only one
    /// pass.
    /// </summary>
    private bool containerSizeChangedUpdating;
    private Control? selectionPresenter;
    private ScrollableOverflowPresenter? overflowPresenter;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes the type.
    /// </summary>
    static SegmentedBar()
    {
        // Single plus AlwaysSelected keeps one segment selected whenever items exist, so the
        // highlight normally has a target.
        SelectionModeProperty.OverrideDefaultValue<SegmentedBar>(SelectionMode.Single | SelectionMode.AlwaysSelected);
        KeyboardNavigation.TabNavigationProperty.OverrideDefaultValue<SegmentedBar>(KeyboardNavigationMode.Contained);
        // A new container theme can change item sizes, so the adjustment is queued to run after
        // the current work rather than against stale bounds.
        ItemContainerThemeProperty.Changed.AddClassHandler<SegmentedBar, ControlTheme?>((x, _) => x.OnItemThemeChanged());
        OrientationProperty.Changed.AddClassHandler<SegmentedBar, Orientation>((x, _) => x.OnOrientationChanged());
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SegmentedBar" /> class.
    /// </summary>
    public SegmentedBar()
    {
        // Validate license
        AssemblyInfo.Instance.ValidateLicense(this);

        // Hook events
        SelectionChanged += this.OnSelectionChanged;

        // Update state
        this.UpdateOrientation();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets whether to animate the movement of the selection highlight.
    /// The property is a styled avalonia property.
    /// </summary>
    /// <value><c>true</c> to animate the movement of the selection highlight; otherwise, <c>false</c>.</value>
    public bool IsAnimationEnabled
    {
        get => this.GetValue(IsAnimationEnabledProperty);
        set => this.SetValue(IsAnimationEnabledProperty, value);
    }

    /// <summary>
    /// Represents the chosen orientation of the control.
    /// The property is a styled avalonia property.
    /// </summary>
    public Orientation Orientation
    {
        get => this.GetValue(OrientationProperty);
        set => this.SetValue(OrientationProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="ControlTheme"/> used by the scroll buttons.
    /// The property is a styled avalonia property.
    /// </summary>
    public ControlTheme ScrollButtonTheme
    {
        get => this.GetValue(ScrollButtonThemeProperty);
        set => this.SetValue(ScrollButtonThemeProperty, value);
    }

    /// <summary>
    /// Gets or sets a template that shows the highlight behind the selected item.
    /// The property is a styled avalonia property.
    /// </summary>
    /// <value>The selection template.</value>
    public IDataTemplate? SelectionTemplate
    {
        get => this.GetValue(SelectionTemplateProperty);
        set => this.SetValue(SelectionTemplateProperty, value);
    }

    /// <summary>
    /// Gets or sets the spacing.
    /// The property is a styled avalonia property.
    /// </summary>
    public double Spacing
    {
        get => this.GetValue(SpacingProperty);
        set => this.SetValue(SpacingProperty, value);
    }

    /// <summary>
    /// Gets or sets the overflow presenter.
    /// </summary>
    /// <value>The overflow presenter.</value>
    private ScrollableOverflowPresenter? OverflowPresenter
    {
        get => this.overflowPresenter;
        set
        {
            // Moving the handler along with the presenter means only the current template's
            // presenter drives the highlight; a replaced one stops calling back.
            if (this.overflowPresenter != value)
            {
                if (this.overflowPresenter != null)
                    this.overflowPresenter.ScrollOffsetChanged -= this.OnOverflowPresenterScrollOffsetChanged;

                this.overflowPresenter = value;

                if (this.overflowPresenter != null)
                    this.overflowPresenter.ScrollOffsetChanged += this.OnOverflowPresenterScrollOffsetChanged;
            }
        }
    }

    /// <summary>
    /// Gets or sets the <see cref="Control"/> that serves as a selection indicator for this control.
    /// </summary>
    private Control? SelectionPresenter
    {
        get => this.selectionPresenter;
        set => this.selectionPresenter = value;
    }

    #endregion

    #region Methods

    
    /// <summary>
    /// Adjusts the selected item, optionally animating the movement of the selection indicator.
    /// </summary>
    /// <param name="animate"><see langword="true" /> to animate the movement of the selected item; otherwise, <see langword="false" />.</param>
    private void AdjustSelectedItem(bool animate)
    {
        // Nothing can be positioned before the template is applied. OnLoaded and the other
        // triggers call this again later.
        if (this.Presenter == null || this.SelectionPresenter == null) return;

        animate &= !OperatingSystem.IsBrowser();    // Transform animation doesn't work in a browser

        // The highlight is hidden when there is no selection, the container isn't realized, or it
        // isn't a logical descendant of this bar, rather than being left at a stale spot.
        if (this.SelectedItem is { } selectedItem && this.ContainerFromItem(selectedItem) is SegmentedBarItem selectedSegmentedBarItem && this.IsLogicalAncestorOf(selectedSegmentedBarItem))
        {
            // Calculate the offset to account for scrolling
            var offsetX = 0.0;
            var offsetY = 0.0;

            // The item's origin relative to the presenter becomes the highlight translation. For
            // example, an item at (120, 0) puts the highlight at X = 120, Y = 0. If no transform
            // is found, both stay 0.
            if (selectedSegmentedBarItem.TransformToVisual(this.Presenter) is Matrix matrix)
            {
                var point = matrix.Transform(new Point(0, 0));
                offsetX += point.X;
                offsetY += point.Y;
            }

            // Display
            this.SelectionPresenter.Opacity = 1d;
            // M31 and M32 are the translation parts of the current transform. With no transform,
            // the move starts from 0.
            var transform = this.SelectionPresenter.RenderTransform;
            // The task is not awaited. Without animation, InstantDuration and a null easing make
            // the highlight jump straight to the item's position and bounds.
            _ = this.sharedAnimationRunner.RunAsync(this.SelectionPresenter,
                [
                    new Setter(TranslateTransform.XProperty, transform?.Value.M31 ?? 0d),
                    new Setter(TranslateTransform.YProperty, transform?.Value.M32 ?? 0d),
                    new Setter(Layoutable.HeightProperty, this.SelectionPresenter.Height),
                    new Setter(Layoutable.WidthProperty, this.SelectionPresenter.Width)
                ],
                [
                    new Setter(TranslateTransform.XProperty, offsetX),
                    new Setter(TranslateTransform.YProperty, offsetY),
                    new Setter(Layoutable.HeightProperty, selectedSegmentedBarItem.Bounds.Height),
                    new Setter(Layoutable.WidthProperty, selectedSegmentedBarItem.Bounds.Width)
                ],
                animate
                    ? AnimationSettings.Instance.StandardMoveDuration
                    : AnimationSettings.Instance.InstantDuration,
                animate ? AnimationSettings.Instance.StandardMoveEasing : null);
        }
        else
        {
            // Hide
            this.SelectionPresenter.Opacity = 0d;
        }
    }

    /// <summary>
    /// Called when the size of a bar item changes.
    /// </summary>
    internal void NotifySegmentedBarItemSizeChanged()
    {
        // Returns while a pass is already queued.
        if (this.containerSizeChangedUpdating) return;

        this.containerSizeChangedUpdating = true;

        // Schedule updating to happen after layout cycle occurs as the SelectionPresenter requires ActualWidth and ActualHeight changes
        Dispatcher.UIThread.InvokeAsync(() =>
        {
            // Cleared before adjusting, so any size change after this point queues a fresh pass.
            this.containerSizeChangedUpdating = false;
            this.AdjustSelectedItem(this.IsAnimationEnabled);
        });
    }

    /// <summary>
    /// Called when the effective theme of an item container control changes.
    /// </summary>
    private void OnItemThemeChanged()
    {
        Dispatcher.UIThread.InvokeAsync(() => this.AdjustSelectedItem(false));
    }

    /// <summary>
    /// Called when the orientation for the control changes.
    /// </summary>
    private void OnOrientationChanged()
    {
        this.UpdateOrientation();
        // Queued so the layout for the new orientation is in place before the selected item is
        // brought into view and the highlight is placed.
        Dispatcher.UIThread.InvokeAsync(this.UpdateSelectedItem);
    }

    /// <summary>
    /// Called when the scroll offset of the overflow presenter changes.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">Additional event state.</param>
    private void OnOverflowPresenterScrollOffsetChanged(object? sender, RoutedEventArgs e)
    {
        // Scrolling moves the items under a static highlight, so it snaps without animation to
        // stay on the selected item.
        this.AdjustSelectedItem(false);
    }

    /// <summary>
    /// Called when the selected item changes.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">Additional event state.</param>
    private void OnSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        // Selections made through SelectIndex jump. All others animate only when
        // IsAnimationEnabled is set.
        this.AdjustSelectedItem(!this.changingSelection && this.IsAnimationEnabled);
    }

    /// <summary>
    /// Selects the specified item without animation.
    /// </summary>
    /// <param name="index">The selected index.</param>
    private void SelectIndex(int index)
    {
        // An unchanged or out-of-range index skips the flagged assignment.
        if (this.SelectedIndex != index && 0 <= index && index < this.ItemCount)
        {
            try
            {
                this.changingSelection = true;
                this.SelectedIndex = index;
            }
            finally
            {
                this.changingSelection = false;
            }
        }
        
        this.SelectedIndex = index;
    }

    /// <summary>
    /// Brings the selected item into view and adjusts the selection indicator.
    /// </summary>
    private void UpdateSelectedItem()
    {
        var selectedItem = this.SelectedItem;
        // An item that is itself a Control is its own container. Otherwise the container is looked
        // up, and an unrealized one yields null and is skipped.
        if (selectedItem is Control control)
            control.BringIntoView();
        else if (selectedItem != null)
            this.ContainerFromItem(selectedItem)?.BringIntoView();

        this.AdjustSelectedItem(false);
    }

    /// <summary>
    /// Updates the control specific to the current orientation.
    /// </summary>
    private void UpdateOrientation()
    {
        var orientation = this.Orientation;
        this.PseudoClasses.Set(":horizontal", orientation == Orientation.Horizontal);
        this.PseudoClasses.Set(":vertical", orientation == Orientation.Vertical);
    }

    #region Overrides

    /// <inheritdoc/>
    protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
    {
        // Create container for item
        return new SegmentedBarItem();
    }

    /// <inheritdoc/>
    protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey)
        => NeedsContainer<SegmentedBarItem>(item, out recycleKey);

    /// <inheritdoc/>
    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        this.OverflowPresenter = e.NameScope.Find<ScrollableOverflowPresenter>("PART_OverflowPresenter");
        this.SelectionPresenter = e.NameScope.Find<Control>("PART_SelectionPresenter");
    }

    /// <inheritdoc/>
    protected override AutomationPeer OnCreateAutomationPeer()
        => new SegmentedBarAutomationPeer(this);

    /// <summary>
    /// Called when a key is pressed.
    /// </summary>
    /// <param name="e">Additional event state.</param>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        var hotkeys = Application.Current?.PlatformSettings?.HotkeyConfiguration;
        // While the platform's command modifier is held, arrow keys don't move the selection and
        // are left to the base handler.
        var hasCommandModifiers = hotkeys is not null && e.KeyModifiers.HasFlag(hotkeys.CommandModifiers);

        // Marked handled only when MoveSelection reports a move, so an arrow at the end without
        // wrapping stays unhandled.
        if (!hasCommandModifiers && e.Key.ToNavigationDirection() is { } direction && direction.IsDirectional())
            e.Handled |= this.MoveSelection(direction, this.WrapSelection, false);
        else if (e.Key == Key.Space || e.Key == Key.Enter)
            this.UpdateSelectionFromEvent(this, e);

        base.OnKeyDown(e);
    }

    /// <inheritdoc/>
    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);
        // The template and first layout exist by now, so the highlight is placed at once without
        // animation.
        this.AdjustSelectedItem(false);
    }

    /// <inheritdoc/>
    protected override void OnTemplateChanged(AvaloniaPropertyChangedEventArgs e)
    {
        // The index is captured before base runs, so the selection from the old template can be
        // restored after the new one is applied. The restore is queued and goes through
        // SelectIndex, so the highlight jumps.
        var selectedIndex = this.SelectedIndex;

        base.OnTemplateChanged(e);

        // Reselect item
        Dispatcher.UIThread.InvokeAsync(() => this.SelectIndex(selectedIndex));
    }

    /// <inheritdoc/>
    public override string ToString() => this.GetType().FullName ?? "";

    #endregion

    #endregion
}
