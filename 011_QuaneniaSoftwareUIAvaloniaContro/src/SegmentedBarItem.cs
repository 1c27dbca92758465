using QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents an item in a <see cref="SegmentedBar"/>.
/// </summary>
[PseudoClasses(":selected")]
public class SegmentedBarItem : ContentControl, ISelectable
{
    /// <summary>
    /// Set only for non-mouse left or right presses. A non-null value means the next release may
    /// count as a tap.
    /// </summary>
    private Point? pressedPoint;

    #region Dynamic Properties

    /// <summary>
    /// Identfies the <see cref="IsSelected"/> dynamic property.
    /// </summary>
    public static readonly StyledProperty<bool> IsSelectedProperty
        = SelectingItemsControl.IsSelectedProperty.AddOwner<SegmentedBarItem>();

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes the type.
    /// </summary>
    static SegmentedBarItem()
    {
        FocusableProperty.OverrideDefaultValue<SegmentedBarItem>(true);
        // Keeps the :selected pseudo-class in step with IsSelected.
        IsSelectedProperty.Changed.AddClassHandler<SegmentedBarItem, bool>((x, _) => x.OnIsSelectedChanged());
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SegmentedBarItem" /> class.
    /// </summary>
    public SegmentedBarItem()
    {
        this.UpdateIsSelected();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets a value that indicates whether the control is selected.
    /// The property is a styled avalonia property.
    /// </summary>
    public bool IsSelected
    {
        get => this.GetValue(IsSelectedProperty);
        set => this.SetValue(IsSelectedProperty, value);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Updates the <c>:selected</c> pseudo-class based on the <see cref="IsSelected"/> property.
    /// </summary>
    private void UpdateIsSelected()
    {
        this.PseudoClasses.Set(":selected", this.IsSelected);
    }

    #region Event Handlers

    /// <summary>
    /// Called when the <see cref="IsSelected"/> property changes.
    /// </summary>
    private void OnIsSelectedChanged()
    {
        this.UpdateIsSelected();
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Creates the automation peer for this <see cref="SegmentedBarItem"/>
    /// </summary>
    protected override AutomationPeer? OnCreateAutomationPeer()
        => new SegmentedBarItemAutomationPeer(this);

    /// <summary>
    /// Occurs when a pointer button is pressed while the pointer is over this control.
    /// </summary>
    /// <param name="e">Additional event state.</param>
    protected override void OnPointerPressed(PointerPressedEventArgs e)
    {
        base.OnPointerPressed(e);

        this.pressedPoint = null;
        // Handled presses and items not hosted in a SegmentedBar are ignored.
        if (!e.Handled && ItemsControl.ItemsControlFromItemContainer(this) is SegmentedBar segmentedBar)
        {
            var pointerPoint = e.GetCurrentPoint(this);
            if (pointerPoint.Properties.PointerUpdateKind is PointerUpdateKind.LeftButtonPressed or PointerUpdateKind.RightButtonPressed)
            {
                // Mouse selects on press. Touch and pen wait for the release, so a press that
                // moves away as a drag doesn't select.
                if (pointerPoint.Pointer.Type == PointerType.Mouse)
                    e.Handled = segmentedBar.UpdateSelectionFromEvent(this, e);
                else
                    this.pressedPoint = pointerPoint.Position;
            }
        }
    }
    
    /// <summary>
    /// Occurs when a pointer button is release while the pointer is over this control.
    /// </summary>
    /// <param name="e">Additional event state.</param>
    protected override void OnPointerReleased(PointerReleasedEventArgs e)
    {
        base.OnPointerReleased(e);
        if (!e.Handled &&
            this.pressedPoint.HasValue &&
            e.InitialPressMouseButton is MouseButton.Left or MouseButton.Right)
        {
            var pointerPoint = e.GetCurrentPoint(this);
            
            var topLevel = TopLevel.GetTopLevel(e.Source as Visual);
            // Uses a 4 by 4 tap size when the platform provides none.
            var tapSize = topLevel?.GetPlatformSettings()?.GetTapSize(pointerPoint.Pointer.Type) ?? new Size(4, 4);
            // A zero-size rect at the press point, inflated by the tap size on each side. A press
            // at (10, 10) with a 4 by 4 tap size gives (6, 6) to (14, 14), so a release at (15,
            // 10) is not a tap.
            var tapRect = new Rect(this.pressedPoint.Value, new Size())
                .Inflate(new Thickness(tapSize.Width, tapSize.Height));

            // The release must also fall inside this item's own bounds.
            var hitTestBounds = new Rect(this.Bounds.Size);
            if (hitTestBounds.ContainsExclusive(pointerPoint.Position) && tapRect.ContainsExclusive(pointerPoint.Position))
            {
                if (ItemsControl.ItemsControlFromItemContainer(this) is SegmentedBar segmentedBar &&
                    segmentedBar.UpdateSelectionFromEvent(this, e))
                {
                    if (e.Pointer.Type != PointerType.Mouse)
                        segmentedBar.RaiseEvent(e);
                    e.Handled = true;
                }
            }
        }
        // Cleared on every release, so a later release without a new press never counts as a tap.
        this.pressedPoint = null;
    }
    
    /// <inheritdoc/>
    protected override void OnSizeChanged(SizeChangedEventArgs e)
    {
        base.OnSizeChanged(e);
        // A resize of any item can shift or resize the selected one, so the bar repositions the
        // highlight.
        this.FindAncestorOfType<SegmentedBar>()?.NotifySegmentedBarItemSizeChanged();
    }

    /// <inheritdoc/>
    public override string ToString() => this.GetType().FullName ?? "";

    #endregion

    #endregion
}
