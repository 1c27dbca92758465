using Avalonia.Layout;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a control that contains multiple <see cref="RibbonContextualTabGroup"/> objects.
/// </summary>
public class RibbonContextualTabGroupItemsControl : ItemsControl
{
    /// <summary>
    /// Gets the owner <see cref="Ribbon"/>.
    /// </summary>
    private Ribbon? Ribbon => BarControlService.GetRootBarControl(this) as Ribbon;

    /// <summary>
    /// Undoes the effects of the <see cref="PrepareContainerForItemOverride"/> method.
    /// </summary>
    /// <param name="container">The element that is used to display the given item.</param>
    protected override void ClearContainerForItemOverride(Control container)
    {
        // The properties cleared here must match those bound in PrepareContainerForItemOverride,
        // or recycled containers keep stale bindings.
        BarsHelper.ClearCommonParentElementPropertyBindings(container,
            Ribbon.LayoutModeProperty);

        base.ClearContainerForItemOverride(container);
    }

    /// <inheritdoc />
    protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
    {
        // Try to create using the selector
        var selector = BarControlService.GetItemContainerTemplateSelector(this);
        // A selector that returns null falls through to a default RibbonContextualTabGroup, so a
        // container is never null.
        return (selector is null ? null : BarsHelper.CreateItemsControlContainer(selector, this, item)) ??
            // Fallback
            new RibbonContextualTabGroup();
    }

    /// <inheritdoc />
    protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey)
    {
        // Items that are already visuals are used as their own containers and never recycled.
        if (item is Visual)
        {
            recycleKey = null;
            return false;
        }

        // All generated containers share one recycle key, since only one default container type is
        // produced.
        recycleKey = DefaultRecycleKey;
        return true;
    }

    /// <summary>
    /// Raises the <see cref="Visual.AttachedToVisualTree"/> event.
    /// </summary>
    /// <param name="e">Event data for the event.</param>
    protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
    {
        // Perform default handling
        base.OnAttachedToVisualTree(e);

        // NOTE: It's unfortunate that since we are added to the Ribbon's panel using
        //       dynamic methods that we don't know the proper timing for requesting
        //       a contextual tab updated.  This could cause a double-render problem.
        Ribbon?.RequestUpdateContextualTabGroups();
    }

    /// <summary>
    /// Prepares the specified element to display the specified item.
    /// </summary>
    /// <param name="container">The element that is used to display the given item.</param>
    /// <param name="item">The item to display.</param>
    /// <param name="index">The index of the item.</param>
    protected override void PrepareContainerForItemOverride(Control container, object? item, int index)
    {
        // Prepare the visual container based on "this"
        BarsHelper.BindToCommonPropertiesFromParentElement(container,
            this,
            Ribbon.LayoutModeProperty);

        // Allow default behavior
        base.PrepareContainerForItemOverride(container, item, index);
    }
}
