/*
 * Creates a size-selection menu gallery whose properties all follow a view model, and supplies a
 * template for the gallery's items. Build_6 creates the gallery and binds each property by name to
 * its data context. Build_7 returns a template that builds one control per
 * IBarGalleryItemViewModel through Build_8.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Metadata;
using QuaneniaSoftware.UI.Avalonia.Themes;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;


namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm
{
    /// <summary>
    /// Represents a set of styles that can reference different resources.
    /// </summary>
    public partial class BarsMvvmResources : global::Avalonia.Styling.Styles
    {
        private partial class XamlClosure_1
        {
            /// <summary>
            /// Returns a new gallery on each call; the service provider argument is not used here.
            /// </summary>
            public static object Build_6(IServiceProvider param)
            {
                var gallery = new BarSizeSelectionMenuGallery();
                // Bindings are added between BeginInit and EndInit, so the gallery finishes
                // initializing only after every binding is in place.
                gallery.BeginInit();

                // Each Binding has a path but no source, so it resolves against the gallery's
                // DataContext by property name.
                gallery.Bind(BarMenuGallery.AreSurroundingSeparatorsAllowedProperty, new Binding("AreSurroundingSeparatorsAllowed"));
                gallery.Bind(BarGalleryBase.CanCloneToRibbonQuickAccessToolBarProperty, new Binding("CanCloneToRibbonQuickAccessToolBar"));
                gallery.Bind(BarGalleryBase.CommandProperty, new Binding("Command"));
                gallery.Bind(BarSizeSelectionMenuGallery.DefaultHeadingTextProperty, new Binding("DefaultHeadingText"));
                gallery.Bind(Visual.IsVisibleProperty, new Binding("IsVisible"));
                gallery.Bind(ItemsControl.ItemContainerThemeProperty, new Binding("ItemContainerTheme"));
                gallery.Bind(BarGalleryBase.ItemSpacingProperty, new Binding("ItemSpacing"));
                gallery.Bind(ItemsControl.ItemTemplateProperty, new Binding("ItemTemplate"));
                gallery.Bind(BarMenuGallery.ItemTemplateSelectorProperty, new Binding("ItemTemplateSelector"));
                gallery.Bind(BarGalleryBase.KeyProperty, new Binding("Key"));
                gallery.Bind(BarGalleryBase.LabelProperty, new Binding("Label"));
                gallery.Bind(BarSizeSelectionMenuGallery.ColumnCountProperty, new Binding("ColumnCount"));
                gallery.Bind(BarGalleryBase.MinItemHeightProperty, new Binding("MinItemHeight"));
                gallery.Bind(BarGalleryBase.MinItemWidthProperty, new Binding("MinItemWidth"));
                gallery.Bind(BarSizeSelectionMenuGallery.RowCountProperty, new Binding("RowCount"));
                gallery.Bind(BarSizeSelectionMenuGallery.SizeHeadingTextFormatProperty, new Binding("SizeHeadingTextFormat"));
                gallery.Bind(BarGalleryBase.SmallIconProperty, new Binding("SmallIcon"));
                gallery.Bind(Control.TagProperty, new Binding("Tag"));
                gallery.Bind(BarGalleryBase.TitleProperty, new Binding("Title"));

                // Pairs with BeginInit; without it the gallery would stay marked as still
                // initializing.
                gallery.EndInit();
                return gallery;
            }

            /// <summary>
            /// Unlike Build_6, this method passes its service provider on to Build_8 through the
            /// template lambda.
            /// </summary>
            public static object Build_7(IServiceProvider param)
            {
                // For each matching item the template calls Build_8 and casts the result to
                // Control, so a non-Control result throws InvalidCastException; the item and name
                // scope arguments go unused.
                return new FuncDataTemplate(typeof(IBarGalleryItemViewModel), (item, nameScope) => (Control)Build_8(param));
            }
        }
    }
}
