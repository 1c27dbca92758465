using Avalonia;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Avalonia.VisualTree;
using System;
using System.Linq;
using System.Threading.Tasks;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal;

internal static class FocusExtensions
{
    /// <summary>
    /// This is a generation number for deferred focus attempts. Each FocusElementIfPossible call
    /// bumps it, and a queued attempt runs only if no newer call happened since. It wraps to 0
    /// after 1,000,000 so it cannot overflow.
    /// </summary>
    private static int invocationCount;

    /// <summary>
    /// Redirects an item container inside an ItemsPresenter panel to the selection. For a
    /// SelectingItemsControl, an unselected container is replaced by the items control itself. For
    /// other ItemsControls, the automation peer's selection is consulted. If it fails to create or
    /// throws, the target is returned unchanged.
    /// </summary>
    private static InputElement? PromoteSelectedItemPeerIfNeeded(InputElement targetElement)
    {
        if (targetElement.GetVisualParent<Panel>() is { } panel
            && panel.GetVisualParent<ItemsPresenter>() is { } itemsPresenter
            && itemsPresenter.FindAncestorOfType<ItemsControl>() is { } itemsControl)
        {
            if (itemsControl is SelectingItemsControl)
            {
                if (targetElement is Control targetControl
                    && !SelectingItemsControl.GetIsSelected(targetControl))
                {
                    targetElement = itemsControl;
                }
            }
            else
            {
                try
                {
                    if (ControlAutomationPeer.CreatePeerForElement(itemsControl) is ISelectionProvider selectionProvider
                        && selectionProvider.GetSelection() is { } selection)
                    {
                        var itemOwner = (targetElement as ContentControl)?.Content ?? targetElement;
                        if (selection.OfType<ControlAutomationPeer>().Any(x => x.Owner == itemOwner))
                        {
                            // A switch is made only to a different container of the same control
                            // whose content is also selected.
                            var generatedContainer = GetSelectedItemContainer(itemsControl);
                            if (generatedContainer is ContentControl p
                                && p != targetElement
                                && ItemsControl.ItemsControlFromItemContainer(p) == itemsControl
                                && selection.OfType<ControlAutomationPeer>().Any(x => x.Owner == p.Content))
                            {
                                targetElement = p;
                            }
                        }
                    }
                }
                catch
                {
                    // Ignore
                }
            }
        }

        return targetElement;
    }

    /// <summary>
    /// Focuses the target element along with its active content or this window if possible.
    /// </summary>
    private static bool FocusTargetAndContentIfPossible(InputElement targetElement, InputElement? fallbackElement)
    {
        // The element's content is focused first, dispatching on whether it is a docking window, a
        // dock host or a plain element. If that fails, the original element is focused when it
        // differs from the content and is focusable.
        ArgumentNullException.ThrowIfNull(targetElement);

        // Leverage the contents of the element
        var contentElement = GetTargetContent(targetElement);
        bool result;
        if (contentElement is DockingWindow contentWindow)
            result = FocusWindow(contentWindow);
        else if (contentElement is DockHost contentDockHost)
            result = FocusDockHost(contentDockHost);
        else
            result = FocusElementIfPossible(contentElement, fallbackElement);

        if (!result && contentElement != targetElement && targetElement.Focusable)
            result = TryToFocus(targetElement);

        return result;
    }

    /// <summary>
    /// Focuses the <see cref="DockHost"/>.
    /// </summary>
    /// <param name="dockHost">The <see cref="DockHost"/>.</param>
    internal static bool FocusDockHost(DockHost dockHost)
    {
        ArgumentNullException.ThrowIfNull(dockHost, nameof(dockHost));

        // If focus is already inside the host, this returns true without moving it. Otherwise the
        // docking window with the latest LastActiveDateTime is focused, and with no windows the
        // result is false.
        if (!dockHost.IsFocusWithin())
        {
            // Gather the docking windows within the host
            var windows = dockHost.GetInnerWindowControlAwareVisualDescendants<DockingWindow>();

            // Find active tool window in this host, if any
            if (windows is not null)
            {
                // Use the most recently active window
                var window = windows.Select(x => x.Item).OrderByDescending(w => w.LastActiveDateTime).FirstOrDefault();
                if (window is not null)
                    return FocusWindow(window);
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Focuses the <see cref="DockingWindow"/>.
    /// </summary>
    /// <param name="window">The <see cref="DockingWindow"/>.</param>
    internal static bool FocusWindow(DockingWindow window)
    {
        // Focus is tried in order: the last focused element, if it is still a visible descendant;
        // then the window's content; then the window itself. The window != check keeps the window
        // from being treated as its own last focused element.
        ArgumentNullException.ThrowIfNull(window, nameof(window));

        // Leverage the contents of the last focused element
        if (window.LastFocusedElement is InputElement lastFocusedElement
            && window != lastFocusedElement
            && window.IsVisualAncestorOf(lastFocusedElement))
        {
            lastFocusedElement = PromoteSelectedItemPeerIfNeeded(lastFocusedElement);
            if (lastFocusedElement is not null && lastFocusedElement.IsVisible)
                return FocusTargetAndContentIfPossible(lastFocusedElement, window);
        }

        // Leverage the contents of the tool window
        if (window.Content is InputElement windowContent)
            return FocusTargetAndContentIfPossible(windowContent, window);

        return FocusElementIfPossible(window, null);
    }

    /// <summary>
    /// Attempts to focus an element.
    /// </summary>
    /// <param name="targetElement">The target element.</param>
    /// <param name="fallbackElement">The element that will be focused if all else fails.</param>
    /// <returns>
    /// If the focus attempt is deferred, the result is <see langword="false"/>.
    /// </returns>
    /// <remarks>
    /// Focus is deferred until a layout has been done.
    /// </remarks>
    private static bool FocusElementIfPossible(InputElement targetElement, InputElement? fallbackElement)
    {
        ArgumentNullException.ThrowIfNull(targetElement, nameof(targetElement));

        // If the immediate attempt fails, a deferred attempt is queued and false is returned, even
        // though focus may still arrive later.
        invocationCount = invocationCount > 1000000 ? 0 : invocationCount + 1;

        var result = false;
        if (!targetElement.IsFocusWithin())
        {
            if (!result
                && !FocusAnyFocusableChildIfPossible(targetElement))
            {
                var myContext = new MyFocusContext(targetElement, fallbackElement);
                myContext.InvocationCount = invocationCount;
                InvokeAtRenderPriority(myContext.HandleFocus);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Resolves the logical content of a visual tree element.
    /// </summary>
    /// <param name="element">The UI element to evaluate.</param>
    private static InputElement GetTargetContent(InputElement element)
    {
        // Only one level is unwrapped. Anything other than a window control or presenter holding
        // an InputElement is returned as is.
        return element switch
        {
            WindowControl { Content: InputElement windowContent } => windowContent,
            ContentPresenter { Content: InputElement presenterContent } => presenterContent,
            _ => element
        };
    }

    public static bool Focus(InputElement element)
    {
        return FocusTargetAndContentIfPossible(element, null);
    }

    /// <summary>
    /// Selects an available window.
    /// </summary>
    /// <param name="container">An object that implements <see cref="IWindowContainer"/> to contain the selected window.</param>
    public static void SelectWindow(IWindowContainer container)
    {
        ArgumentNullException.ThrowIfNull(container, nameof(container));

        var dockSite = container.DockHost?.DockSite;
        // Container activity follows whether keyboard focus is inside it. Containers that are not
        // InputElements are marked inactive.
        var isFocusWithinContainer = container is InputElement inputElement && inputElement.IsKeyboardFocusWithin;
        if (dockSite is not null)
            dockSite.SetWindowContainerActive(container, isFocusWithinContainer);
        else
            container.IsActive = isFocusWithinContainer;
    }

    /// <summary>
    /// Invokes the specified action asynchronously at render priority.
    /// </summary>
    /// <param name="action">The delegate that contains a method that takes no parameters and that is to be invoked.</param>
    private static void InvokeAtRenderPriority(Action action)
    {
        // This is queued, not run inline. The queued HandleFocus forces a layout itself before
        // trying.
        Dispatcher.UIThread.InvokeAsync(action, DispatcherPriority.Render);
    }

    /// <summary>
    /// Attempts to focus any focusable child, if any.
    /// </summary>
    private static bool FocusAnyFocusableChildIfPossible(InputElement targetElement)
    {
        // Focus is tried in order: the element if it is a tab stop; an ItemsControl's selected
        // container; the first tab-stop descendant; the first focusable descendant; and last the
        // element even if it is not a tab stop.
        ArgumentNullException.ThrowIfNull(targetElement, nameof(targetElement));

        // Try to focus it if it can be focused
        if (targetElement.IsTabStop && TryToFocus(targetElement))
            return true;

        // Items controls are tabstops, but they won't receive focus, so we redirect
        // to the selected item container, if any
        if (targetElement is ItemsControl targetItemsControl)
        {
            var selectedContainer = GetSelectedItemContainer(targetItemsControl);
            if (selectedContainer?.IsTabStop == true && TryToFocus(selectedContainer))
                return true;
        }

        // Try to focus any tab stop
        var firstTabStopElement = targetElement.GetFirstTabStopVisualDescendant();
        if (firstTabStopElement is not null && TryToFocus(firstTabStopElement))
            return true;

        // Try to focus any focusable element
        var firstFocusableElement = targetElement.GetFirstFocusableVisualDescendant();
        if (firstFocusableElement is not null && TryToFocus(firstFocusableElement))
            return true;

        // As a fallback, try to focus the target itself even if it is not a tab stop
        if (!targetElement.IsTabStop && TryToFocus(targetElement))
            return true;

        return false;
    }

    /// <summary>
    /// Returns the selected item container for the <see cref="ItemsControl"/>, if any.
    /// </summary>
    /// <param name="itemsControl">The <see cref="ItemsControl"/>.</param>
    private static Control? GetSelectedItemContainer(ItemsControl? itemsControl)
    {
        // The tab-once active element stands in for the selected container, so it can be null
        // before any item is visited.
        if (itemsControl is not null)
            return KeyboardNavigation.GetTabOnceActiveElement(itemsControl) as Control;

        return null;
    }
    /// <summary>
    /// Returns the current UI element that has focus for the specified target element
    /// </summary>
    /// <param name="this">The target element</param>
    public static IInputElement? GetFocusedElement(this Visual @this)
    {
        // This returns null when the visual is not attached to a top level.
        var topLevel = TopLevel.GetTopLevel(@this);
        if (topLevel is null)
            return null;
        return QuaneniaSoftware.UI.Avalonia.Controls.TopLevelExtensions.GetFocusedElement(topLevel);
    }
    /// <summary>
    /// Returns the current UI element that has focus for the specified target element awaiting the Dispatcher if needed 
    /// </summary>
    /// <param name="this">The target element</param>
    public static Task<IInputElement?> GetAsyncFocusedElement(this Visual @this)
    {
        // This is marshalled to the UI thread so it can be awaited from any thread.
        return Dispatcher.UIThread
            .InvokeAsync(() => @this.GetFocusedElement()).GetTask();
    }
    public static bool TryToFocus(InputElement targetElement)
    {
        // Focus that ends up anywhere inside the element counts as success even when Focus()
        // itself returns false.
        return targetElement.Focus() || targetElement.IsKeyboardFocusWithin;
    }
    /// <summary>
    /// Provides context information for a focus attempt that will be deferred.
    /// </summary>
    private class MyFocusContext
    {
        public readonly InputElement TargetElement;
        public readonly InputElement? FallbackElement;
        /// <summary>
        /// This is stamped with invocationCount when the attempt is queued. HandleFocus returns
        /// early if a newer attempt has bumped the counter since.
        /// </summary>
        public int InvocationCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="MyFocusContext"/> class.
        /// </summary>
        /// <param name="targetElement">The target element.</param>
        /// <param name="fallbackElement">The element that will be focused if all else fails.</param>
        public MyFocusContext(InputElement targetElement, InputElement? fallbackElement)
        {
            this.TargetElement = targetElement;
            this.FallbackElement = fallbackElement;
        }

        /// <summary>
        /// Deferred attempt to focus which guarantees to do a layout before trying.
        /// </summary>
        public void HandleFocus()
        {
            // Ignore if another HandleFocus was started
            if (InvocationCount != invocationCount)
                return;

            // Cause a layout to occur
            TargetElement.UpdateLayout();

            // We need to find the most specific selected element
            var itemOwner = PromoteSelectedItemPeerIfNeeded(TargetElement);
            // The fallback is tried only when the promoted target and its descendants cannot take
            // focus.
            if (itemOwner is not null)
            {
                // See if the item owner's active tab stop can be focused
                if (FocusAnyFocusableChildIfPossible(itemOwner))
                    return;
            }

            // Try to focus the fallback
            if (FallbackElement is not null)
                FocusAnyFocusableChildIfPossible(FallbackElement);
        }
    }
}
