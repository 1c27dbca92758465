/*
 * Builds the data templates that turn gallery and popup-button view models into bar controls. The
 * gallery template produces a menu item whose properties bind by name to the view model. Its
 * children are the view model's header items, then the view model itself, then its footer items.
 */
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using System.ComponentModel;

namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm {
	/// <summary>
	/// Defines resources for Bars MVVM styles.
	/// </summary>
	public partial class BarsMvvmResources : global::Avalonia.Styling.Styles {
		/// <summary>
		/// Creates the data template for a <see cref="BarGalleryViewModel"/>.
		/// </summary>
		public object CreateBarGalleryViewModelTemplate() {
			// The lambda ignores its view-model and name-scope arguments, so the content's
			// bindings resolve through the data context instead.
			return new FuncDataTemplate<BarGalleryViewModel>((viewModel, nameScope) => CreateBarGalleryViewModelContent());
		}

		/// <summary>
		/// Creates the menu item shown for a <see cref="BarGalleryViewModel"/>.
		/// </summary>
		public Control CreateBarGalleryViewModelContent() {
			var menuItem = new BarMenuItem();
			((ISupportInitialize)menuItem).BeginInit();
			menuItem[!Visual.IsVisibleProperty] = new Binding("Visible");
			menuItem[!BarMenuItem.KeyProperty] = new Binding("KeyTipKeys");
			menuItem[!BarMenuItem.LabelProperty] = new Binding("Label");
			menuItem[!BarMenuItem.PopupClosedCommandProperty] = new Binding("PopupClosedCommand");
			menuItem[!BarMenuItem.PopupOpeningCommandProperty] = new Binding("PopupOpeningCommand");
			menuItem[!BarMenuItem.SmallIconProperty] = new Binding("Icon");
			// Tag carries the view model's command parameter.
			menuItem[!Control.TagProperty] = new Binding("CommandParameter");

			var overflowItems = new OverflowMenuItemCollection();
			overflowItems[!OverflowMenuItemCollection.AboveMenuItemsProperty] = new Binding("HeaderItems");
			// A path-less Binding targets the data context itself, so the gallery view model
			// becomes the primary entry between the header and footer items.
			overflowItems[!OverflowMenuItemCollection.PrimaryMenuItemProperty] = new Binding();
			overflowItems[!OverflowMenuItemCollection.BelowMenuItemsProperty] = new Binding("FooterItems");
			menuItem.ItemsSource = overflowItems;

			((ISupportInitialize)menuItem).EndInit();
			return menuItem;
		}

		/// <summary>
		/// Creates the data template for a <see cref="BarPopupButtonViewModel"/>.
		/// </summary>
		public object CreateBarPopupButtonViewModelTemplate() {
			// Uses the same pattern as the gallery template, delegating to the matching content
			// method.
			return new FuncDataTemplate<BarPopupButtonViewModel>((viewModel, nameScope) => CreateBarPopupButtonViewModelContent());
		}
	}
}
