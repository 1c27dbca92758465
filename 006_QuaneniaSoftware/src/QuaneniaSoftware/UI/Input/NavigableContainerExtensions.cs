using QuaneniaSoftware.UI.Avalonia.Controls;

using Avalonia.Controls;
using Avalonia.Input;
using System;
using System.Linq;
using Layout = Avalonia.Layout;

namespace QuaneniaSoftware.UI.Input {

	/// <summary>
	/// Contains extension methods for the <see cref="INavigableContainer"/> interface.
	/// </summary>
	internal static class NavigableContainerExtensions {

		/// <summary>
		/// Gets the control positioned in the specified direction.
		/// </summary>
		/// <param name="container">The container.</param>
		/// <param name="direction">The <see cref="NavigationDirection"/>.</param>
		/// <param name="from">The the anchor control (optional).</param>
		/// <param name="wrap">Whether wrapping is allowed.</param>
		/// <param name="childPredicate">A predicate that tests children.</param>
		/// <returns>The control positioned in the specified direction.</returns>
		public static IInputElement GetControlInDirectionForOrientedPanel(this INavigableContainer container, NavigationDirection direction, IInputElement from, bool wrap, Func<Control, bool>? childPredicate = null) {
			// A container that is not an IOrientedElement is treated as vertical, so Left and
			// Right never move within it.
			return container.GetControlInDirectionForPanel(direction, from, wrap, (container as IOrientedElement)?.Orientation ?? Layout.Orientation.Vertical, childPredicate);
		}

		/// <summary>
		/// Gets the control positioned in the specified direction.
		/// </summary>
		/// <param name="container">The container.</param>
		/// <param name="direction">The <see cref="NavigationDirection"/>.</param>
		/// <param name="from">The the anchor control (optional).</param>
		/// <param name="wrap">Whether wrapping is allowed.</param>
		/// <param name="orientation">The orientation of the panel.</param>
		/// <param name="childPredicate">A predicate that tests children.</param>
		/// <returns>The control positioned in the specified direction.</returns>
		public static IInputElement GetControlInDirectionForPanel(this INavigableContainer container, NavigationDirection direction, IInputElement from, bool wrap, Layout.Orientation orientation, Func<Control, bool>? childPredicate = null) {
			// An anchor that is not a Control is passed as null, which behaves like having no
			// anchor.
			var result = container.GetControlInDirection(direction, from as Control, orientation, childPredicate);
			// Wrapping runs only when the plain step finds nothing, such as at either end or when
			// no further child passes the predicate.
			if (result == null && wrap) {
				switch (direction) {
					// Arrows across the panel's axis stay null even with wrap; only arrows along
					// the axis jump to the other end.
					case NavigationDirection.Up:
						if (orientation == Layout.Orientation.Vertical)
							result = container.GetControlInDirection(NavigationDirection.Last, null, orientation, childPredicate);
						break;
					case NavigationDirection.Left:
						if (orientation == Layout.Orientation.Horizontal)
							result = container.GetControlInDirection(NavigationDirection.Last, null, orientation, childPredicate);
						break;
					// Previous, Next and the page keys wrap in any orientation.
					case NavigationDirection.Previous:
					case NavigationDirection.PageUp:
						result = container.GetControlInDirection(NavigationDirection.Last, null, orientation, childPredicate);
						break;
					case NavigationDirection.Down:
						if (orientation == Layout.Orientation.Vertical)
							result = container.GetControlInDirection(NavigationDirection.First, null, orientation, childPredicate);
						break;
					case NavigationDirection.Right:
						if (orientation == Layout.Orientation.Horizontal)
							result = container.GetControlInDirection(NavigationDirection.First, null, orientation, childPredicate);
						break;
					case NavigationDirection.Next:
					case NavigationDirection.PageDown:
						result = container.GetControlInDirection(NavigationDirection.First, null, orientation, childPredicate);
						break;
				}
			}
			return result;
		}

		/// <summary>
		/// Gets the control positioned in the specified direction.
		/// </summary>
		/// <param name="container">The <see cref="INavigableContainer"/>.</param>
		/// <param name="direction">The <see cref="NavigationDirection"/>.</param>
		/// <param name="from">The the anchor control (optional).</param>
		/// <param name="orientation">The orientation of the panel.</param>
		/// <param name="childPredicate">A predicate that tests children.</param>
		/// <returns>The control positioned in the specified direction.</returns>
		private static Control? GetControlInDirection(this INavigableContainer container, NavigationDirection direction, Control? from, Layout.Orientation orientation, Func<Control, bool>? childPredicate = null) {
			if (container is Panel panel) {
				var isHorizontal = orientation == Layout.Orientation.Horizontal;
				// IndexOf gives -1 for a missing or foreign anchor, so forward moves start at the
				// first child and backward moves find nothing. With three children and the anchor
				// at 1, Next scans only index 2 and Previous only index 0.
				var fromIndex = (from != null) ? panel.Children.IndexOf(from) : -1;
				// By default every child qualifies, whatever its visibility or enabled state.
				childPredicate = childPredicate ?? ((c) => true);
				switch (direction) {

					case NavigationDirection.First:
						return panel.Children.FirstOrDefault(childPredicate);
					case NavigationDirection.Last:
						return panel.Children.LastOrDefault(childPredicate);
					case NavigationDirection.Next:
						return panel.Children.Skip(fromIndex + 1).FirstOrDefault(childPredicate);
					case NavigationDirection.Previous:
						return panel.Children.Take(fromIndex).LastOrDefault(childPredicate);

					case NavigationDirection.Left:
						return isHorizontal ? panel.Children.Take(fromIndex).LastOrDefault(childPredicate) : null;
					case NavigationDirection.Right:
						return isHorizontal ? panel.Children.Skip(fromIndex + 1).FirstOrDefault(childPredicate) : null;
					case NavigationDirection.Up:
						return !isHorizontal ? panel.Children.Take(fromIndex).LastOrDefault(childPredicate) : null;
					case NavigationDirection.Down:
						return !isHorizontal ? panel.Children.Skip(fromIndex + 1).FirstOrDefault(childPredicate) : null;
				}
			}
			// PageUp and PageDown have no case above, so they yield null here and move only when
			// wrapping sends them to Last or First. Containers other than Panel always yield null.
			return null;
		}

	}

}
