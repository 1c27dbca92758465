/*
 * Builds a menu gallery control whose settings follow same-named properties on whatever data
 * context it receives. The control is created and wrapped in BeginInit/EndInit, its properties are
 * bound, and it is returned to the Bars.Mvvm resources.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm;

/// <summary>
/// Contains the Bars.Mvvm resources.
/// </summary>
public partial class BarsMvvmResources : Styles
{
	/// <summary>
	/// Creates a <see cref="BarMenuGallery"/> whose properties are bound to its data context.
	/// </summary>
	/// <returns>The new <see cref="BarMenuGallery"/>.</returns>
	private static BarMenuGallery CreateBarMenuGallery()
	{
		var gallery = new BarMenuGallery();
		// Between BeginInit and EndInit the control counts as still initializing, so all the
		// bindings below are set up as one batch before initialization completes.
		gallery.BeginInit();

		// None of these bindings sets a Source, so each path resolves against the gallery's
		// DataContext by name. If the context lacks a property, the target keeps its default
		// value.
		gallery.Bind(BarMenuGallery.AreSurroundingSeparatorsAllowedProperty, new Binding("AreSurroundingSeparatorsAllowed"));
		gallery.Bind(BarMenuGallery.CanCategorizeProperty, new Binding("CanCategorize"));
		gallery.Bind(BarGalleryBase.CanCloneToRibbonQuickAccessToolBarProperty, new Binding("CanCloneToRibbonQuickAccessToolBar"));
		gallery.Bind(BarMenuGallery.CanFilterProperty, new Binding("CanFilter"));
		gallery.Bind(BarMenuGallery.CategoryHeaderTemplateProperty, new Binding("CategoryHeaderTemplate"));
		gallery.Bind(BarGalleryBase.CommandProperty, new Binding("Command"));
		gallery.Bind(BarMenuGallery.HasCategoryHeadersProperty, new Binding("HasCategoryHeaders"));
		gallery.Bind(BarGalleryBase.IsSelectionSupportedProperty, new Binding("IsSelectionSupported"));
		// Binding the inherited visibility property lets the data context hide or show the whole
		// gallery.
		gallery.Bind(Visual.IsVisibleProperty, new Binding("IsVisible"));
		gallery.Bind(ItemsControl.ItemContainerThemeProperty, new Binding("ItemContainerTheme"));
		gallery.Bind(BarGalleryBase.ItemSpacingProperty, new Binding("ItemSpacing"));
		gallery.Bind(ItemsControl.ItemsSourceProperty, new Binding("ItemsSource"));
		gallery.Bind(ItemsControl.ItemTemplateProperty, new Binding("ItemTemplate"));
		gallery.Bind(BarMenuGallery.ItemTemplateSelectorProperty, new Binding("ItemTemplateSelector"));
		gallery.Bind(BarGalleryBase.KeyProperty, new Binding("Key"));
		gallery.Bind(BarGalleryBase.LabelProperty, new Binding("Label"));
		gallery.Bind(BarGalleryBase.LargeIconProperty, new Binding("LargeIcon"));
		gallery.Bind(BarMenuGallery.MaxColumnCountProperty, new Binding("MaxColumnCount"));
		gallery.Bind(Layoutable.MaxHeightProperty, new Binding("MaxHeight"));
		gallery.Bind(BarGalleryBase.MediumIconProperty, new Binding("MediumIcon"));
		gallery.Bind(BarMenuGallery.MinColumnCountProperty, new Binding("MinColumnCount"));
		gallery.Bind(BarGalleryBase.MinItemHeightProperty, new Binding("MinItemHeight"));
		gallery.Bind(BarGalleryBase.MinItemWidthProperty, new Binding("MinItemWidth"));
		gallery.Bind(BarMenuGallery.ResizeModeProperty, new Binding("ResizeMode"));
		// This is the only binding that forces TwoWay. Items the user picks are written back to
		// the context's SelectedItem, not only read from it.
		gallery.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("SelectedItem") { Mode = BindingMode.TwoWay });
		gallery.Bind(BarGalleryBase.SmallIconProperty, new Binding("SmallIcon"));
		gallery.Bind(Control.TagProperty, new Binding("Tag"));
		gallery.Bind(BarGalleryBase.TitleProperty, new Binding("Title"));
		gallery.Bind(BarGalleryBase.UseAccentedItemBorderProperty, new Binding("UseAccentedItemBorder"));
		gallery.Bind(BarMenuGallery.UseMenuItemAppearanceProperty, new Binding("UseMenuItemAppearance"));
		gallery.Bind(BarMenuGallery.UseMenuItemIndentProperty, new Binding("UseMenuItemIndent"));

		// EndInit must pair with the earlier BeginInit, or the control would stay marked as
		// initializing.
		gallery.EndInit();
		return gallery;
	}
}
