using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using SystemCommand = System.Windows.Input.ICommand;

#nullable enable

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
	/// <summary>
	/// Provides helper methods for dealing with menus.
	/// </summary>
	internal static class MenuHelper
	{
		#region Public Methods

		/// <summary>
		/// Creates a <see cref="BarMenuFlyout"/> instance.
		/// </summary>
		/// <param name="rootBarControl">The root bar control to apply to the returned <see cref="BarMenuFlyout"/> instance.</param>
		/// <param name="placementMode">The placement mode to apply to the returned <see cref="BarMenuFlyout"/> instance.</param>
		/// <returns>The <see cref="BarMenuFlyout"/> created.</returns>
		public static BarMenuFlyout CreateBarMenuFlyout(IRootBarControl rootBarControl, PlacementMode? placementMode = null)
		{
			// Create the menu
			var menuFlyout = new BarMenuFlyout();
			
			// Configure the new control
			if (placementMode is not null)
				menuFlyout.Placement = placementMode.Value;
			// The flyout is tied to its root bar control before it is returned, so callers get it
			// already associated.
			BarControlService.SetRootBarControl(menuFlyout, rootBarControl);
			
			return menuFlyout;
		}

		/// <summary>
		/// Creates a <see cref="BarMenuHeading"/> instance.
		/// </summary>
		/// <param name="headingText">The text to display in the heading.</param>
		/// <returns>The <see cref="BarMenuHeading"/> created.</returns>
		public static BarMenuHeading CreateBarMenuHeading(string? headingText)
		{
			// Create the menu heading
			var menuHeading = new BarMenuHeading(headingText!);

			// Disable custom context menu for menubar item
			BarControlService.SetAllowContextMenu(menuHeading, false);
			
			return menuHeading;
		}
		
		/// <summary>
		/// Creates a <see cref="BarMenuItem"/> instance.
		/// </summary>
		/// <param name="key">The key to apply to the menu item.</param>
		/// <param name="label">The label to apply to the returned <see cref="BarMenuItem"/> instance.</param>
		/// <param name="command">The command to optionally apply to the <see cref="BarMenuItem"/> instance.</param>
		/// <param name="commandParameter">The command parameter to optionally apply to the <see cref="BarMenuItem"/> instance.</param>
		/// <param name="isChecked">The IsChecked value to optionally apply to the <see cref="BarMenuItem"/> instance.</param>
		/// <returns>The <see cref="BarMenuItem"/> created.</returns>
		public static BarMenuItem CreateBarMenuItem(string key, string label, SystemCommand? command = null, object? commandParameter = null, bool? isChecked = null)
		{
			// Create the menu item
			var menuItem = new BarMenuItem(label);

			// Configure the menu item
			if (!string.IsNullOrEmpty(key))
				menuItem.Key = key;
			if (commandParameter is not null)
				menuItem.CommandParameter = commandParameter;
			if (command is not null)
				menuItem.Command = command;
			if (isChecked is not null)
				menuItem.IsChecked = isChecked.Value;

			// Disable custom context menu for the item
			BarControlService.SetAllowContextMenu(menuItem, false);
			
			return menuItem;
		}

		/// <summary>
		/// Creates a <see cref="BarMenuSeparator"/> instance.
		/// </summary>
		/// <returns>The <see cref="BarMenuSeparator"/> created.</returns>
		public static BarMenuSeparator CreateBarMenuSeparator()
		{
			// Create the menu separator
			var menuSeparator = new BarMenuSeparator();

			// Disable custom context menu for the separator
			BarControlService.SetAllowContextMenu(menuSeparator, false);
			
			return menuSeparator;
		}

		/// <summary>
		/// Finds the element at the context menu target.
		/// </summary>
		/// <param name="obj">The <see cref="Visual"/> to start search from.</param>
		/// <returns>The element at the context menu target.</returns>
		public static Control? FindContextMenuTarget(Visual? obj)
		{
			while (obj is not null)
			{
				// Any element along the parent chain that disallows context menus blocks the whole
				// lookup, not just itself.
				if (!BarControlService.GetAllowContextMenu(obj))
					return null;

				if (obj is ExternalHeaderPresenter externalHeaderPresenter)
					return externalHeaderPresenter.SourceElement;
				
				if (obj is RibbonGroup ribbonGroup)
					return ribbonGroup;

				// Only elements outside a template can be targets. Template parts keep climbing
				// until their templated owner is reached.
				if (obj.TemplatedParent is null)
				{
					switch (obj.GetVisualParent())
					{
						case ContentPresenter contentPresenter:
						{
							// Content hosted by a ContentPresenter resolves through the
							// presenter's logical parent, not its visual one.
							obj = contentPresenter.Parent as Visual;
							continue;
						}
						default:
						{
							// An element inside a gallery item targets the gallery item itself.
							if (obj.FindAncestorOfType<BarGalleryItem>(false) is { } barGalleryItem)
								return barGalleryItem;
							return obj as Control;
						}
					}
				}
				
				// The ContentPresenter jump skips this step, so the presenter's parent itself
				// is tested on the next pass.
				obj = obj?.GetVisualParent();
			}
			return null;
		}

		#endregion
	}
}
