/*
 * Builds a control theme for Ribbon that extends the theme found under the Ribbon type key and
 * adds 22 setters. Each setter binds one control property to the same-named path on the data
 * context, so a view model can drive the ribbon. Build_39 resolves the base theme first, then
 * registers every setter through AddBindingSetter, which pairs a property with a path and a
 * binding mode.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;

namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm {
    public partial class BarsMvvmResources : global::Avalonia.Styling.Styles {
        private partial class XamlClosure_1 {
            public static object Build_39(System.IServiceProvider service) {
                ControlTheme theme = new ControlTheme(typeof(Ribbon));
                // Resolves the resource keyed by the Ribbon type through the supplied service
                // provider. The cast on the next line throws if that resource is something other
                // than a ControlTheme.
                StaticResourceExtension basedOnResource = new StaticResourceExtension(typeof(Ribbon));
                theme.BasedOn = (ControlTheme)basedOnResource.ProvideValue(service);

                // Default defers to the mode each property declares, and is used here for content,
                // template and collection properties. TwoWay is used for flags, modes and
                // selection so that changes made on the control are written back to the source.
                AddBindingSetter(theme, Ribbon.ItemContainerTemplateSelectorProperty, "ItemContainerTemplateSelector", BindingMode.Default);
                AddBindingSetter(theme, Ribbon.AllowLabelsOnQuickAccessToolBarProperty, "AllowLabelsOnQuickAccessToolBar", BindingMode.TwoWay);
                AddBindingSetter(theme, Ribbon.ApplicationButtonContentProperty, "ApplicationButtonContent", BindingMode.Default);
                AddBindingSetter(theme, Ribbon.AreTabsVisibleProperty, "AreTabsVisible", BindingMode.TwoWay);
                AddBindingSetter(theme, Ribbon.BackstageContentProperty, "BackstageContent", BindingMode.Default);
                AddBindingSetter(theme, Ribbon.CanChangeLayoutModeProperty, "CanChangeLayoutMode", BindingMode.TwoWay);
                AddBindingSetter(theme, Ribbon.ClearFooterCommandProperty, "ClearFooterCommand", BindingMode.TwoWay);
                AddBindingSetter(theme, Ribbon.ContextualTabGroupsProperty, "ContextualTabGroups", BindingMode.Default);
                AddBindingSetter(theme, Ribbon.FooterContentProperty, "FooterContent", BindingMode.Default);
                AddBindingSetter(theme, Ribbon.GroupLabelModeProperty, "GroupLabelMode", BindingMode.TwoWay);
                AddBindingSetter(theme, Ribbon.IsApplicationButtonVisibleProperty, "IsApplicationButtonVisible", BindingMode.TwoWay);
                AddBindingSetter(theme, Ribbon.IsCollapsibleProperty, "IsCollapsible", BindingMode.TwoWay);
                AddBindingSetter(theme, Ribbon.IsMinimizableProperty, "IsMinimizable", BindingMode.TwoWay);
                AddBindingSetter(theme, Ribbon.IsOptionsButtonVisibleProperty, "IsOptionsButtonVisible", BindingMode.TwoWay);
                // ItemsSource, SelectedItem and Tag are registered on base control types rather
                // than on Ribbon.
                AddBindingSetter(theme, ItemsControl.ItemsSourceProperty, "ItemsSource", BindingMode.Default);
                AddBindingSetter(theme, Ribbon.LayoutModeProperty, "LayoutMode", BindingMode.TwoWay);
                AddBindingSetter(theme, Ribbon.TabRowToolBarContentProperty, "TabRowToolBarContent", BindingMode.Default);
                AddBindingSetter(theme, Ribbon.QuickAccessToolBarContentProperty, "QuickAccessToolBarContent", BindingMode.Default);
                AddBindingSetter(theme, Ribbon.QuickAccessToolBarLocationProperty, "QuickAccessToolBarLocation", BindingMode.TwoWay);
                AddBindingSetter(theme, Ribbon.QuickAccessToolBarModeProperty, "QuickAccessToolBarMode", BindingMode.TwoWay);
                AddBindingSetter(theme, SelectingItemsControl.SelectedItemProperty, "SelectedItem", BindingMode.TwoWay);
                AddBindingSetter(theme, Control.TagProperty, "Tag", BindingMode.TwoWay);

                return theme;
            }

            /// <summary>
            /// A Binding built with only a path and no source resolves against the target control's
            /// DataContext. Each call appends a separate setter, so passing the same property twice
            /// adds two setters for it.
            /// </summary>
            private static void AddBindingSetter(ControlTheme theme, AvaloniaProperty property, string path, BindingMode mode) {
                Binding binding = new Binding(path) { Mode = mode };
                theme.Add(new Setter(property, binding));
            }
        }
    }
}
