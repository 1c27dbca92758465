using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Represents a tabbed region that can contain one or more <see cref="DockingWindow"/> elements.
/// </summary>
[ToolboxItem(false)]
public class ToolWindowContainerTabControl : AdvancedTabControl {

  /// <summary>
  /// Initializes a new instance of the <see cref="ToolWindowContainerTabControl"/> class.
  /// </summary>
  public ToolWindowContainerTabControl() {
  }

  /// <summary>
  /// Clears the container for a specified item.
  /// </summary>
  /// <param name="container">The <see cref="Control"/> to clear.</param>
  protected override void ClearContainerForItemOverride(Control container) {
    // Undo what was done in PrepareContainerForItemOverride
    AdvancedTabItem container2 = (container as AdvancedTabItem);
    if (container2 != null) {
      // Clears the same eight properties that PrepareContainerForItemOverride binds, so a reused
      // container drops the previous window's values. Keep both lists in step.
      container2.ClearValue(AdvancedTabItem.CanCloseProperty);
      container2.ClearValue(AdvancedTabItem.ContextContentTemplateProperty);
      container2.ClearValue(AdvancedTabItem.FlashColorProperty);
      container2.ClearValue(AdvancedTabItem.FlashModeProperty);
      container2.ClearValue(TabItem.IconProperty);
      container2.ClearValue(TabItem.IconTemplateProperty);
      container2.ClearValue(AdvancedTabItem.TintColorProperty);
      container2.ClearValue(ToolTip.TipProperty);
    }

    // The base clear runs after the local values are removed.
    base.ClearContainerForItemOverride(container);
  }

  /// <summary>
  /// Creates or identifies the element that is used to display the given item.
  /// </summary>
  /// <param name="item">The item to display.</param>
  /// <param name="index">The index of the item.</param>
  /// <param name="recycleKey">The key associated with the recycled container. Disposable or null if the container wasn't recycled.</param>
  /// <returns>An <see cref="IDisposable"/> or <see cref="Control"/>.</returns>
  protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
    // Always returns a new DockingWindowContainerTabItem. The item, the index and recycleKey are
    // not used.
    return new DockingWindowContainerTabItem();
  }

  /// <summary>
  /// Prepares the specified element to display the specified item.
  /// </summary>
  /// <param name="container">Element that's used to display the specified item.</param>
  /// <param name="item">The item to display.</param>
  /// <param name="index">The index of the item to display.</param>
  protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
    // The base preparation runs first, and the bindings below are set on top of it.
    base.PrepareContainerForItemOverride(container, item, index);

    AdvancedTabItem? tabItem = (container as AdvancedTabItem);
    // A container that is not an AdvancedTabItem, or an item that is not a DockingWindow, gets
    // only the base preparation.
    if (tabItem != null) {
      DockingWindow? dockingWindow = (item as DockingWindow);
      if (dockingWindow != null) {
        // Early exit?
        if (tabItem == (dockingWindow as object) && tabItem.ShouldSkipContainerPreparation()) {
          // This applies when the window is its own container and asks to skip preparation. It
          // keeps only the base preparation and binds nothing.
          return;
        }

        // Bind AdvancedTabItem properties to DockingWindow
        tabItem.BindToProperty(AdvancedTabItem.CanCloseProperty, dockingWindow, DockingWindow.CanCloseResolvedProperty);
        // Each tab property follows the matching DockingWindow property, so later changes to the
        // window show on its tab.
        tabItem.BindToProperty(AdvancedTabItem.ContextContentTemplateProperty, dockingWindow, ToolWindow.ToolWindowContainerTabContextContentTemplateProperty);
        tabItem.BindToProperty(AdvancedTabItem.FlashColorProperty, dockingWindow, DockingWindow.TabFlashColorProperty);
        tabItem.BindToProperty(AdvancedTabItem.FlashModeProperty, dockingWindow, DockingWindow.TabFlashModeProperty);
        tabItem.BindToProperty(TabItem.IconProperty, dockingWindow, DockingWindow.IconProperty);
        tabItem.BindToProperty(TabItem.IconTemplateProperty, dockingWindow, DockingWindow.IconTemplateProperty);
        tabItem.BindToProperty(AdvancedTabItem.TintColorProperty, dockingWindow, DockingWindow.TabTintColorProperty);
        tabItem.BindToProperty(ToolTip.TipProperty, dockingWindow, DockingWindow.TabToolTipProperty);
      }
    }
  }
}
