using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.Logging;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
	/// <summary>
	/// Provides methods for managing bar control focus.
	/// </summary>
	internal static class BarsFocusManager
	{
		// Private constants and static fields
		static readonly Dictionary<TopLevel, IList<Control>> topLevelToControlsMap = new Dictionary<TopLevel, IList<Control>>();
		/// <summary>
		/// Shared by every top-level, so the last main-area element to get focus in any window is
		/// the one remembered.
		/// </summary>
		private static readonly Logger logger = QuaneniaSoftware.Logging.LoggerFactory.DefaultInstance.CreateLogger(typeof(BarsFocusManager));
		/// <summary>
		/// Held weakly so a remembered element that leaves the tree can still be collected; the
		/// getter drops the reference once the target is gone.
		/// </summary>
		private static WeakReference<IInputElement>? weakPreviouslyFocusedElement;

		/// <summary>
		/// Adds a reference to the specified <see cref="TopLevel"/> to control mapping.
		/// </summary>
		/// <param name="topLevel">The <see cref="TopLevel"/> referenced by the control.</param>
		/// <param name="control">The <see cref="Control"/> to reference.</param>
		private static void AddTopLevelToControlMapping(TopLevel topLevel, Control control)
		{
			// One list per top-level. The GotFocus handler is attached only when a top-level is
			// first seen, so it fires once per focus change however many root bar controls share
			// that window.
			if (!topLevelToControlsMap.TryGetValue(topLevel, out var controlsList))
			{
				controlsList = new List<Control>();
				topLevelToControlsMap[topLevel] = controlsList;

				// Wire event handler only once per top-level
				topLevel.AddHandler(InputElement.GotFocusEvent, topLevel_GotFocus, RoutingStrategies.Bubble, true);
			}

			// Only add the control if not already tracked
			if (!controlsList.Contains(control))
				controlsList.Add(control);
		}

		/// <summary>
		/// Determines whether the specified <see cref="IInputElement"/> instance is focusable and visible in the UI.
		/// </summary>
		/// <param name="element">An <see cref="IInputElement"/> instance.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="element"/> is focusable and visible in the UI; otherwise, <c>false</c>.
		/// </returns>
		private static bool CanEstablishFocus(IInputElement element)
		{
			// All five conditions must hold, because Focus on a hidden, disabled, unfocusable or
			// unloaded control would not move focus back to the main area.
			return
				element is Control c &&
				c.IsEffectivelyVisible &&
				c.IsEffectivelyEnabled &&
				c.Focusable &&
				c.IsLoaded;
		}

		/// <summary>
		/// Collapses any open popups located in the visual ancestors of the specified element.
		/// </summary>
		/// <param name="parentElement">An element from which to begin closing opening popups.</param>
		private static void CloseParentPopups(StyledElement? parentElement)
		{
			// The scope is disposed when the method returns, including the early returns below.
			using var _ = logger?.BeginScope();

			while (parentElement != null)
			{
				// Walks up logical parents from the given element, closing each open menu, submenu
				// or popup it passes, until a stopping point is reached.
				if (parentElement is MenuBase menuBase)
				{
					if (menuBase.IsOpen)
						menuBase.Close();

					// If this is a ContextMenu, don't close parents; instead jump to the PlacementTarget
					if (menuBase is ContextMenu contextMenu)
					{
						// A context menu's logical parent is not the control it was opened on, so
						// the walk continues from the placement target instead. With no placement
						// target the walk ends here.
						parentElement = contextMenu.PlacementTarget;

						if (parentElement != null)
							continue;

						break;
					}
				}
				else if (parentElement is MenuItem menuItem)
				{
					if (menuItem.IsSubMenuOpen)
						menuItem.Close();
				}
				else if (parentElement is RibbonGroup ribbonGroup)
				{
					if (ribbonGroup.IsPopupOpen)
						ribbonGroup.IsPopupOpen = false;
				}
				else if (parentElement is RibbonQuickAccessToolBar qat)
				{
					// The overflow flyout belongs to the quick access toolbar, so it is closed and
					// the walk continues at the owning ribbon rather than at the toolbar's parent.
					if (qat.InlineOverflowButton?.Flyout is Flyout flyout && qat.InlineOverflowButton.Flyout.IsOpen)
						flyout.Hide();

					parentElement = qat.Ribbon;
					continue;
				}
				else if (parentElement is Ribbon ribbon)
				{
					// Closing the minimized popup ends the walk. If it is not open, nothing above
					// the ribbon is closed.
					if (ribbon.IsMinimizedPopupOpen)
					{
						ribbon.CloseMinimizedPopup(false);
						return;
					}
					else
						break;
				}
				else if (parentElement is StandaloneToolBar toolBar)
				{
					// As with the ribbon, a standalone toolbar is a stopping point whether or not
					// its overflow popup was open.
					if (toolBar.IsOverflowPopupOpen)
					{
						toolBar.IsOverflowPopupOpen = false;
						return;
					}
					else
						break;
				}

				parentElement = parentElement.Parent;
			}
		}

		/// <summary>
		/// Called when a top-level receives a GotFocus event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">A <see cref="FocusChangedEventArgs"/> that contains event data.</param>
		private static void topLevel_GotFocus(object? sender, FocusChangedEventArgs e)
		{
			// Only main-area elements are remembered, so focus moving into a toolbar or menu never
			// replaces the element that focus should return to.
			if (e.Source is IInputElement sourceElement
				&& IsInMainFocusScope(sourceElement)
				&& sourceElement != PreviouslyFocusedElement)
			{
				PreviouslyFocusedElement = sourceElement;
			}
		}

		/// <summary>
		/// Removes a reference to the specified <see cref="TopLevel"/> to control mapping.
		/// </summary>
		/// <param name="control">The <see cref="Control"/> to reference.</param>
		private static void RemoveTopLevelToControlMapping(Control control)
		{
			// Each control is expected in at most one list, because the method returns at the
			// first match.
			foreach (var entry in topLevelToControlsMap)
			{
				var controlsList = entry.Value;

				foreach (var item in controlsList)
				{
					if (item == control)
					{
						// The return below is required: the list, and possibly the dictionary, has
						// just changed while both enumerators are active, and continuing would
						// throw.
						controlsList.Remove(control);

						// If no controls remain, remove the top-level and unregister the handler
						if (!controlsList.Any())
						{
							var topLevel = entry.Key;
							// The handler is detached when a top-level's last control is removed,
							// so the static map no longer holds that top-level or its handler.
							if (topLevelToControlsMap.Remove(topLevel))
							{
								topLevel.RemoveHandler(InputElement.GotFocusEvent, topLevel_GotFocus);
							}
						}
						
						return;
					}
				}
			}
		}	

		/// <summary>
		/// Returns a value indicating whether focus can be blocked because of the active pointer.
		/// </summary>
		/// <param name="control">The <see cref="Control"/> that is receiving the focus event.</param>
		/// <param name="e">A <see cref="FocusChangingEventArgs"/> instance containing the event data.</param>
		/// <returns>
		/// <c>true</c> if focus can be blocked based on the active pointer; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanBlockFocusWithPointer(Control? control, FocusChangingEventArgs e)
		{
			// Only pointer-driven focus changes are considered. This returns true when a pointer
			// tries to move focus into a bar control while focus is still in the main area, so the
			// caller can keep focus where it is.
			if (control != null && e.NavigationMethod == NavigationMethod.Pointer)
			{
				if (!IsInMainFocusScope(control))
				{
					var focusedElementInInputRoot = control.GetFocusedElementInInputRoot();

					if (focusedElementInInputRoot != null)
						return IsInMainFocusScope(focusedElementInInputRoot);
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the currently focused element in the input root.
		/// </summary>
		/// <param name="control">An element from which to start.</param>
		/// <returns>The currently focused element in the input root if available; otherwise, <c>null</c>.</returns>
		public static IInputElement? GetFocusedElementInInputRoot(this Control control)
		{
			// Get the TopLevel that hosts this control
			var topLevel = TopLevel.GetTopLevel(control);

			// Get the FocusManager from that TopLevel
			var focusManager = topLevel?.FocusManager;

			// Return the currently focused element
			return focusManager?.GetFocusedElement();
		}

		/// <summary>
		/// Returns a value indicating whether focus is currently on an actionable button or menu item within the specified top-level.
		/// </summary>
		/// <param name="topLevel">The <see cref="TopLevel"/> instance to which to apply the logic.</param>
		/// <returns>
		/// <c>true</c> if focus is currently on an actionable button or menu item within <paramref name="topLevel"/> ; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsFocusedOnActionableButtonOrMenuItem(TopLevel? topLevel)
		{
			// Determine if the focused element is a BarPopupButton or MenuItem
			var focusedElement = topLevel?.FocusManager?.GetFocusedElement();

			// A disabled button or menu item is treated as not actionable even when it has focus.
			return focusedElement is BarPopupButtonBase button ? button.IsEffectivelyEnabled :
				focusedElement is MenuItem menuItem && menuItem.IsEffectivelyEnabled;
		}

		/// <summary>
		/// Determines whether the specified <see cref="IInputElement"/> instance is in the main focus scope.
		/// </summary>
		/// <param name="element">An <see cref="IInputElement"/> instance.</param>
		/// <returns>
		/// <c>true</c> if the <paramref name="element"/> is in the main focus scope; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsInMainFocusScope(IInputElement? element)
		{
			// Here "result" means the element belongs to bar UI. The method returns its inverse,
			// so null, and any element outside toolbars, menus and their popups, counts as the
			// main focus scope.
			var result = false;

			if (element is IRootBarControl || element is MenuItem || element is BarMenuPanel)
				result = true;
			else if (element is BarGalleryItem item)
			{
				// A gallery item with no parent Visual is left as not bar UI, so it counts as main
				// scope.
				if (item.Parent is Visual itemParent)
				{
					if (itemParent is BarMenuGallery)
						result = true;
					else
						result = itemParent.GetRootBarControlVisualAncestor() != null;
				}
			}
			else if (element is Visual visualElement)
			{
				if (visualElement.GetRootBarControlVisualAncestor() != null)
					result = true;
				else
				{
					// Quick access toolbar hosts and menu control wrappers also count as bar UI,
					// even when no root bar control is found above them.
					foreach (var parentVisual in visualElement.GetVisualAncestors())
					{
						if (parentVisual is RibbonQuickAccessToolBarHost || parentVisual is BarMenuControlWrapper)
						{
							result = true;
							break;
						}
					}
				}
			}
			else
				result = false;

			return !result;
		}

		/// <summary>
		/// Notifies that the <see cref="Visual.VisualParent"/> for an <see cref="IRootBarControl"/>-based control has changed.
		/// </summary>
		/// <param name="rootBarControl">
		/// An <see cref="IRootBarControl"/> instance represented by a <see cref="Control"/>.
		/// </param>
		public static void NotifyRootBarControlVisualParentChanged(Control rootBarControl)
		{
			// Remove first, then add again, so a control moved to another window is no longer
			// tracked under its old top-level. A control with no top-level is left out of the map
			// entirely.
			RemoveTopLevelToControlMapping(rootBarControl);

			if (TopLevel.GetTopLevel(rootBarControl) is TopLevel topLevel)
				AddTopLevelToControlMapping(topLevel, rootBarControl);
		}

		/// <summary>
		/// Gets the input element that previously had focus.
		/// </summary>
		/// <value>The <see cref="IInputElement"/> that previously had focus.</value>
		public static IInputElement? PreviouslyFocusedElement
		{
			get
			{
				if (weakPreviouslyFocusedElement != null)
				{
					if (weakPreviouslyFocusedElement.TryGetTarget(out var element))
						return element;
					else
						weakPreviouslyFocusedElement = null;
				}

				return null;
			}
			private set
			{
				// Setting null clears the stored reference rather than keeping an empty weak
				// reference.
				weakPreviouslyFocusedElement = value != null
					? new WeakReference<IInputElement>(value)
					: null;
			}
		}

		/// <summary>
		/// Tries to restore focus to an element in the main focus scope.
		/// </summary>
		/// <returns><c>true</c> if focus was restored; otherwise, <c>false</c>.</returns>
		public static bool RestoreFocusToMainFocusScope()
		{
			using var _ = logger?.BeginScope();

			var previouslyFocusedElement = PreviouslyFocusedElement;

			// If the previously focused element is valid, set focus to it
			if (previouslyFocusedElement != null)
			{
				// When the remembered element can no longer take focus, the nearest focusable
				// logical ancestor is tried instead. This returns false when there is none, or
				// when no element was remembered.
				if (CanEstablishFocus(previouslyFocusedElement))
					return previouslyFocusedElement.Focus(NavigationMethod.Unspecified, KeyModifiers.None);

				// The previously focused element isn't valid, so try to find the first valid focusable logical ancestor
				if (previouslyFocusedElement is StyledElement styledElement)
				{
					var currentParent = styledElement.Parent;

					while (currentParent != null)
					{
						if (currentParent is IInputElement inputElement)
						{
							if (CanEstablishFocus(inputElement))
								return inputElement.Focus(NavigationMethod.Unspecified, KeyModifiers.None);
						}

						currentParent = currentParent.Parent;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Tries to restore focus to an element in the main focus scope.
		/// </summary>
		/// <param name="element">An <see cref="IInputElement"/> that currently has focus.</param>
		/// <returns><c>true</c> if focus was restored; otherwise, <c>false</c>.</returns>
		public static bool RestoreFocusToMainFocusScope(IInputElement? element)
		{
			using var _ = logger?.BeginScope();

			// Only acts when the given element is in bar UI. Focus is restored first and popups
			// are closed after; the result reports only the focus restore.
			if (!IsInMainFocusScope(element))
			{
				var result = RestoreFocusToMainFocusScope();

				CloseParentPopups(element as StyledElement);

				return result;
			}

			return false;
		}
	}
}
