/*
 * Moves keyboard focus into docking UI (a docking window, a dock host or any other element) and
 * picks which descendant actually gets it. psk enters through FocusElement, which unwraps window
 * or presenter content and hands off to FocusDockingWindow, FocusDockHost or FocusOrDeferFocus;
 * these call back into FocusElement for nested content. When nothing can take focus yet,
 * FocusOrDeferFocus queues a retry on the UI dispatcher, and a static generation counter shared by
 * every call lets only the newest queued retry act. Other helpers read a top level's focused
 * element and sync a container's active state with keyboard focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.Internal
{
	internal static class Cso
	{
		/// <summary>
		/// Bumped on every FocusOrDeferFocus call; a queued retry captures it and does nothing if a
		/// newer request has bumped it since. Wraps to 0 once it passes 1000000.
		/// </summary>
		private static int focusRequestGeneration;
		/// <summary>
		/// Redirects focus away from an item container when another choice suits better. In a
		/// SelectingItemsControl an unselected container yields the list itself. Otherwise, if e's
		/// item is in the automation selection and the list's tab-once active container is a
		/// different, also selected container of the same list, that container wins.
		/// </summary>
		private static InputElement ResolveItemFocusTarget(InputElement e)
		{
			if (e == null)
			{
				return e;
			}
			// Applies only when e's parent panel is the direct child of an ItemsPresenter; any
			// other element is returned unchanged.
			Panel panel = e.GetVisualParent() as Panel;
			if (panel == null || !(panel.GetVisualParent() is ItemsPresenter itemsPresenter) || !(itemsPresenter.FindAncestorOfType<ItemsControl>(false) is ItemsControl itemsControl))
			{
				return e;
			}
			if (itemsControl is SelectingItemsControl)
			{
				if (e is Control control && !SelectingItemsControl.GetIsSelected(control))
				{
					e = itemsControl;
				}
				return e;
			}
			try
			{
				if (ControlAutomationPeer.CreatePeerForElement(itemsControl) is ISelectionProvider selectionProvider)
				{
					IReadOnlyList<AutomationPeer> selection = selectionProvider.GetSelection();
					if (selection != null)
					{
						ContentControl contentControl = e as ContentControl;
						// Selection peers are matched against the container's Content, or against
						// the element itself when it is not a ContentControl.
						object item = contentControl?.Content ?? e;
						if (selection.OfType<ControlAutomationPeer>().Any((ControlAutomationPeer peer) => (object)peer.Owner == item))
						{
							ContentControl activeContainer = GetTabOnceActiveElement(itemsControl) as ContentControl;
							if (activeContainer != null && activeContainer != contentControl && ItemsControl.ItemsControlFromItemContainer(activeContainer) == itemsControl && selection.OfType<ControlAutomationPeer>().Any((ControlAutomationPeer peer) => (object)peer.Owner == activeContainer.Content))
							{
								e = activeContainer;
							}
						}
					}
				}
			}
			catch
			{
			}
			return e;
		}
		/// <summary>
		/// Returns false when focus did not land right away, including when a retry was deferred.
		/// If the unwrapped content fails and differs from e, a focusable e is tried directly.
		/// </summary>
		private static bool FocusElement(InputElement e, InputElement fallbackElement)
		{
			if (e == null)
			{
				throw new ArgumentNullException("targetElement");
			}
			InputElement contentElement = GetContentElement(e);
			bool result;
			if (contentElement is DockingWindow window)
			{
				result = FocusDockingWindow(window);
			}
			else if (contentElement is DockHost dockHost)
			{
				result = FocusDockHost(dockHost);
			}
			else
			{
				result = FocusOrDeferFocus(contentElement, fallbackElement);
			}
			if (!result && contentElement != e && e.Focusable)
			{
				result = zs5(e);
			}
			return result;
		}
		private static bool FocusDockHost(DockHost e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("dockHost");
			}
			// Already holding focus counts as success, and nothing moves.
			if (!e.IsFocusWithin())
			{
				IList<VpV<DockingWindow>> windowInfos = m2H.r2y<DockingWindow>(e, null);
				if (windowInfos != null)
				{
					// Of the windows found, the one with the latest LastActiveDateTime is focused;
					// with none, the result is false.
					if (windowInfos.Select((VpV<DockingWindow> x) => x.Np1()).OrderByDescending((DockingWindow y) => y.LastActiveDateTime).FirstOrDefault() is DockingWindow window)
					{
						return FocusDockingWindow(window);
					}
				}
				return false;
			}
			return true;
		}
		/// <summary>
		/// Tries KOV first, but only when it is a strict visual descendant of the window and still
		/// visible after redirection; then the window's Content; then the window itself. The window
		/// serves as fallback for the first two.
		/// </summary>
		private static bool FocusDockingWindow(DockingWindow e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("window");
			}
			if (e.KOV is InputElement inputElement && e != inputElement && e.IsVisualAncestorOf(inputElement))
			{
				inputElement = ResolveItemFocusTarget(inputElement);
				if (inputElement?.IsVisible == true)
				{
					return FocusElement(inputElement, e);
				}
			}
			if (e.Content is InputElement inputElement2)
			{
				return FocusElement(inputElement2, e);
			}
			return FocusOrDeferFocus(e, null);
		}
		private static bool FocusOrDeferFocus(InputElement e, InputElement fallbackElement)
		{
			if (e == null)
			{
				throw new ArgumentNullException("targetElement");
			}
			focusRequestGeneration = ((focusRequestGeneration > 1000000) ? 0 : (focusRequestGeneration + 1));
			// True when focus is already inside e or one of its candidates accepts it right now.
			if (!e.IsFocusWithin() && !FocusFirstAvailable(e))
			{
				int targetGeneration = focusRequestGeneration;
				// Render priority lets layout run first, and UpdateLayout lets item containers
				// exist before ResolveItemFocusTarget and the fallback are tried.
				Dispatcher.UIThread.InvokeAsync(delegate
				{
					if (targetGeneration == focusRequestGeneration)
					{
						e.UpdateLayout();
						InputElement inputElement = ResolveItemFocusTarget(e);
						if (inputElement != null && !FocusFirstAvailable(inputElement) && fallbackElement != null)
						{
							FocusFirstAvailable(fallbackElement);
						}
					}
				}, DispatcherPriority.Render);
				// Reports false even though the queued retry may still succeed later.
				return false;
			}
			return true;
		}
		/// <summary>
		/// Candidates in order: e as a tab stop, an ItemsControl's tab-once active element, the
		/// first tab-stop descendant, the first focusable descendant, and last e even when it is
		/// not a tab stop.
		/// </summary>
		private static bool FocusFirstAvailable(InputElement e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("targetElement");
			}
			if (e.IsTabStop && zs5(e))
			{
				return true;
			}
			if (e is ItemsControl itemsControl)
			{
				InputElement inputElement = GetTabOnceActiveElement(itemsControl);
				if (inputElement != null && inputElement.IsTabStop && zs5(inputElement))
				{
					return true;
				}
			}
			InputElement firstTabStopDescendant = e.GetFirstTabStopVisualDescendant();
			if (firstTabStopDescendant != null && zs5(firstTabStopDescendant))
			{
				return true;
			}
			InputElement firstFocusableVisualDescendant = e.GetFirstFocusableVisualDescendant();
			if (firstFocusableVisualDescendant != null && zs5(firstFocusableVisualDescendant))
			{
				return true;
			}
			if (!e.IsTabStop && zs5(e))
			{
				return true;
			}
			return false;
		}
		private static Control GetTabOnceActiveElement(Control e)
		{
			if (e != null)
			{
				return KeyboardNavigation.GetTabOnceActiveElement(e) as Control;
			}
			return null;
		}
		private static InputElement GetContentElement(InputElement e)
		{
			if (e is WindowControl windowControl)
			{
				if (!(windowControl.Content is InputElement inputElement))
				{
					return e;
				}
				return inputElement;
			}
			if (e is ContentPresenter contentPresenter)
			{
				if (!(contentPresenter.Content is InputElement inputElement2))
				{
					return e;
				}
				return inputElement2;
			}
			return e;
		}
		public static bool psk(InputElement e)
		{
			return FocusElement(e, null);
		}
		public static IInputElement Cs3(Visual e)
		{
			TopLevel topLevel = TopLevel.GetTopLevel(e);
			if (topLevel == null)
			{
				return null;
			}
			return topLevel.GetFocusedElement();
		}
		/// <summary>
		/// Runs Cs3 on the UI thread so callers on other threads can await the result.
		/// </summary>
		public static Task<IInputElement> AsN(Visual e)
		{
			return Dispatcher.UIThread.InvokeAsync<IInputElement>(() => Cs3(e)).GetTask();
		}
		/// <summary>
		/// Counts a refused Focus call as success when keyboard focus already lies within e.
		/// </summary>
		public static bool zs5(InputElement e)
		{
			if (!e.Focus(NavigationMethod.Unspecified, KeyModifiers.None))
			{
				return e.IsKeyboardFocusWithin;
			}
			return true;
		}
		public static void UsY(CpF e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("container");
			}
			// Elements that are not an InputElement count as unfocused, so the result is false.
			bool flag = ((e as InputElement)?.IsKeyboardFocusWithin).GetValueOrDefault();
			DockSite dockSite = e.DockHost?.DockSite;
			// Docked containers report the state through their DockSite; others set IsActive
			// directly.
			if (dockSite != null)
			{
				dockSite.LbF(e, flag);
			}
			else
			{
				e.IsActive = flag;
			}
		}
	}
}
