/*
 * Builds a RibbonGallery and binds its gallery, menu, icon, layout and command properties to
 * same-named properties of whatever object is its DataContext, so a view model can drive the whole
 * control. Setup runs between BeginInit and EndInit, so the control finishes initializing only
 * after every binding is attached. Each binding is a ReflectionBinding with a string path and no
 * explicit source, so each name must match a view-model property exactly. Only SelectedItem is
 * forced to two-way; every other binding keeps its property's default mode.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using System;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

#pragma warning disable 219
#pragma warning disable 414
namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm
{

#nullable disable
public partial class BarsMvvmResources : global::Avalonia.Styling.Styles {
    private partial class XamlClosure_1 {
        /// <summary>
        /// Creates a new gallery on each call and returns it as object. The service provider
        /// argument is not read here.
        /// </summary>
        public static object Build_73(global::System.IServiceProvider param) {
            RibbonGallery gallery = new RibbonGallery();
            // BeginInit and EndInit are explicit interface members on Avalonia elements, so they
            // are called through this ISupportInitialize reference.
            global::System.ComponentModel.ISupportInitialize initialize = gallery;
            // Opens the initialization scope. From here until EndInit the element counts as not
            // yet initialized, so its Initialized event cannot fire between the bindings below.
            initialize.BeginInit();
            // ReflectionBinding looks up "AboveMenuItems" by reflection on the current DataContext
            // at runtime. A renamed view-model property breaks this only at runtime, not at build
            // time.
            gallery.Bind(BarMenuGalleryHostBase.AboveMenuItemsProperty, new ReflectionBinding("AboveMenuItems"));
            gallery.Bind(BarMenuGalleryHostBase.AreSurroundingSeparatorsAllowedOnMenuProperty, new ReflectionBinding("AreSurroundingSeparatorsAllowedOnMenu"));
            gallery.Bind(BarMenuGalleryHostBase.BelowMenuItemsProperty, new ReflectionBinding("BelowMenuItems"));
            gallery.Bind(RibbonGallery.CanAutoScrollToSelectedItemProperty, new ReflectionBinding("CanAutoScrollToSelectedItem"));
            gallery.Bind(BarMenuGalleryHostBase.CanCategorizeOnMenuProperty, new ReflectionBinding("CanCategorizeOnMenu"));
            gallery.Bind(BarGalleryBase.CanCloneToRibbonQuickAccessToolBarProperty, new ReflectionBinding("CanCloneToRibbonQuickAccessToolBar"));
            gallery.Bind(BarMenuGalleryHostBase.CanFilterOnMenuProperty, new ReflectionBinding("CanFilterOnMenu"));
            gallery.Bind(BarMenuGalleryHostBase.CategoryHeaderTemplateProperty, new ReflectionBinding("CategoryHeaderTemplate"));
            gallery.Bind(RibbonGallery.CollapsedButtonToolTipProperty, new ReflectionBinding("CollapsedButtonToolTip"));
            gallery.Bind(BarGalleryBase.CommandProperty, new ReflectionBinding("Command"));
            gallery.Bind(BarMenuGalleryHostBase.HasCategoryHeadersOnMenuProperty, new ReflectionBinding("HasCategoryHeadersOnMenu"));
            gallery.Bind(BarMenuGalleryHostBase.InvocationFocusBehaviorProperty, new ReflectionBinding("InvocationFocusBehavior"));
            gallery.Bind(BarGalleryBase.IsSelectionSupportedProperty, new ReflectionBinding("IsSelectionSupported"));
            // Visibility follows the view model, which lets it hide the gallery without removing
            // it from the tree.
            gallery.Bind(Visual.IsVisibleProperty, new ReflectionBinding("IsVisible"));
            gallery.Bind(ItemsControl.ItemContainerThemeProperty, new ReflectionBinding("ItemContainerTheme"));
            gallery.Bind(BarGalleryBase.ItemSpacingProperty, new ReflectionBinding("ItemSpacing"));
            // Items come from the view model's collection. ItemTemplate, ItemContainerTheme and
            // ItemTemplateSelector, bound nearby, control how each item is shown.
            gallery.Bind(ItemsControl.ItemsSourceProperty, new ReflectionBinding("ItemsSource"));
            gallery.Bind(ItemsControl.ItemTemplateProperty, new ReflectionBinding("ItemTemplate"));
            gallery.Bind(BarMenuGalleryHostBase.ItemTemplateSelectorProperty, new ReflectionBinding("ItemTemplateSelector"));
            // Key is bound like the display properties, so a view model can give each gallery its
            // own value.
            gallery.Bind(BarGalleryBase.KeyProperty, new ReflectionBinding("Key"));
            gallery.Bind(RibbonGallery.KeyTipTextProperty, new ReflectionBinding("KeyTipText"));
            gallery.Bind(BarGalleryBase.LabelProperty, new ReflectionBinding("Label"));
            gallery.Bind(BarGalleryBase.LargeIconProperty, new ReflectionBinding("LargeIcon"));
            gallery.Bind(RibbonGallery.MaxColumnCountProperty, new ReflectionBinding("MaxColumnCount"));
            gallery.Bind(BarMenuGalleryHostBase.MaxMenuColumnCountProperty, new ReflectionBinding("MaxMenuColumnCount"));
            gallery.Bind(BarMenuGalleryHostBase.MaxMenuGalleryHeightProperty, new ReflectionBinding("MaxMenuGalleryHeight"));
            gallery.Bind(BarGalleryBase.MediumIconProperty, new ReflectionBinding("MediumIcon"));
            gallery.Bind(BarMenuGalleryHostBase.MenuResizeModeProperty, new ReflectionBinding("MenuResizeMode"));
            gallery.Bind(BarGalleryBase.MinItemHeightProperty, new ReflectionBinding("MinItemHeight"));
            gallery.Bind(BarGalleryBase.MinItemWidthProperty, new ReflectionBinding("MinItemWidth"));
            gallery.Bind(RibbonGallery.MinLargeColumnCountProperty, new ReflectionBinding("MinLargeColumnCount"));
            gallery.Bind(RibbonGallery.MinMediumColumnCountProperty, new ReflectionBinding("MinMediumColumnCount"));
            gallery.Bind(BarMenuGalleryHostBase.MinMenuColumnCountProperty, new ReflectionBinding("MinMenuColumnCount"));
            gallery.Bind(BarMenuGalleryHostBase.PopupClosedCommandProperty, new ReflectionBinding("PopupClosedCommand"));
            gallery.Bind(BarMenuGalleryHostBase.PopupOpeningCommandProperty, new ReflectionBinding("PopupOpeningCommand"));
            // TwoWay makes a selection made in the gallery flow back into the view model's
            // SelectedItem, and a change there move the gallery's selection. No other binding here
            // writes back unless its property defaults to two-way.
            gallery.Bind(SelectingItemsControl.SelectedItemProperty, new ReflectionBinding("SelectedItem") { Mode = BindingMode.TwoWay });
            gallery.Bind(BarGalleryBase.SmallIconProperty, new ReflectionBinding("SmallIcon"));
            gallery.Bind(Control.TagProperty, new ReflectionBinding("Tag"));
            gallery.Bind(BarGalleryBase.TitleProperty, new ReflectionBinding("Title"));
            gallery.Bind(RibbonGallery.ToolBarItemCollapseBehaviorProperty, new ReflectionBinding("ToolBarItemCollapseBehavior"));
            gallery.Bind(RibbonGallery.ToolBarItemVariantBehaviorProperty, new ReflectionBinding("ToolBarItemVariantBehavior"));
            gallery.Bind(BarGalleryBase.UseAccentedItemBorderProperty, new ReflectionBinding("UseAccentedItemBorder"));
            gallery.Bind(BarMenuGalleryHostBase.UseMenuItemIndentProperty, new ReflectionBinding("UseMenuItemIndent"));
            // Closes the scope opened by BeginInit. Without this call the element would stay
            // uninitialized and never raise Initialized.
            initialize.EndInit();
            // Returned as object, so the caller must cast it to use it as a RibbonGallery.
            return gallery;
        }
    }
}
}
