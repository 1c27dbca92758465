/*
 * Builds the control theme for RecentDocumentControl, covering its brushes, padding, scrollbar
 * modes, item theme, group header template and control template. Two nested styles override those
 * defaults on the same control. When UseLargeSize is false, one swaps in small item, header and
 * template variants. When AllowGrouping is true, the other makes each container a GroupItem. Item
 * and group themes are reached through bindings rather than fixed values, so the size style's
 * overrides flow down to plain items and grouped items alike. Templates are passed as function
 * pointers plus the service provider and run only when a template is applied.
 */
#pragma warning disable CS1591, CS0169, CS0414, CS0649, CS1573, CA1416
#nullable disable
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;
using GroupItem = QuaneniaSoftware.UI.Avalonia.Controls.Primitives.GroupItem;

namespace CompiledAvaloniaXaml
{
    public partial class CompiledXamlBuilders
    {
        private partial class BarMenuBuilders
        {
            public static unsafe object BuildRecentDocumentTheme(IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme { TargetType = typeof(RecentDocumentControl) };
                // The brush is resolved through serviceProvider when the theme is built, and the
                // Setter keeps whatever ProvideValue returns.
                theme.Add(new Setter { Property = TemplatedControl.BackgroundProperty, Value = new ThemeResourceExtension(ThemeResourceKind.ContainerBackgroundLow).ProvideValue(serviceProvider) });
                theme.Add(new Setter { Property = TemplatedControl.BorderBrushProperty, Value = new ThemeResourceExtension(ThemeResourceKind.ContainerBorderLow).ProvideValue(serviceProvider) });
                theme.Add(new Setter { Property = TemplatedControl.BorderThicknessProperty, Value = new Thickness(0, 0, 0, 0) });
                // Padding is 7 above and below and none at the sides.
                theme.Add(new Setter { Property = TemplatedControl.PaddingProperty, Value = new Thickness(0, 7, 0, 7) });
                // With horizontal scrolling disabled, item width is held to the viewport; the
                // vertical bar shows only when content overflows.
                theme.Add(new Setter { Property = ScrollViewer.HorizontalScrollBarVisibilityProperty, Value = ScrollBarVisibility.Disabled });
                theme.Add(new Setter { Property = ScrollViewer.VerticalScrollBarVisibilityProperty, Value = ScrollBarVisibility.Auto });
                // This is the large item theme; smallSizeStyle replaces it when UseLargeSize is
                // false.
                theme.Add(new Setter { Property = RecentDocumentControl.RecentDocumentThemeProperty, Value = new ControlThemeExtension(ControlThemeKind.RecentDocumentItem).ProvideValue(serviceProvider) });

                // The theme is based on the GroupItem theme found as a static resource keyed by
                // type, so only the two setters below change it.
                var groupContainerTheme = new ControlTheme
                {
                    TargetType = typeof(GroupItem),
                    BasedOn = (ControlTheme)new StaticResourceExtension(typeof(GroupItem)).ProvideValue(serviceProvider)
                };
                // The binding follows the nearest RecentDocumentControl ancestor, not a fixed
                // theme, so grouped items pick up the small item theme whenever the owner switches
                // to it.
                groupContainerTheme.Add(new Setter { Property = ItemsControl.ItemContainerThemeProperty, Value = BindToAncestor(RecentDocumentControl.RecentDocumentThemeProperty, serviceProvider) });
                groupContainerTheme.Add(new Setter { Property = HeaderedItemsControl.HeaderTemplateProperty, Value = BindToAncestor(RecentDocumentControl.GroupHeaderTemplateProperty, serviceProvider) });
                theme.Add(new Setter { Property = RecentDocumentControl.GroupContainerThemeProperty, Value = groupContainerTheme });

                // The header template is typed to string, so a group key that is a string is shown
                // by the TextBlock from BuildHeaderTextBlock.
                theme.Add(new Setter
                {
                    Property = RecentDocumentControl.GroupHeaderTemplateProperty,
                    Value = new DataTemplate
                    {
                        DataType = typeof(string),
                        Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&BuildHeaderTextBlock, serviceProvider)
                    }
                });
                // A Self binding lets the container theme follow RecentDocumentThemeProperty,
                // including the value set by smallSizeStyle, without restating it there.
                theme.Add(new Setter { Property = ItemsControl.ItemContainerThemeProperty, Value = BindToSelf(RecentDocumentControl.RecentDocumentThemeProperty, serviceProvider) });
                // Build_72 runs each time the template is applied, not when the theme is built.
                theme.Add(new Setter
                {
                    Property = TemplatedControl.TemplateProperty,
                    Value = new ControlTemplate
                    {
                        Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_72, serviceProvider)
                    }
                });

                // Nesting(null) stands for the control this theme styles, so this style matches
                // only while its UseLargeSize is false.
                var smallSizeStyle = new Style
                {
                    Selector = Selectors.PropertyEquals(Selectors.Nesting(null), RecentDocumentControl.UseLargeSizeProperty, false)
                };
                smallSizeStyle.Add(new Setter { Property = RecentDocumentControl.RecentDocumentThemeProperty, Value = new ControlThemeExtension(ControlThemeKind.RecentDocumentItemSmall).ProvideValue(serviceProvider) });
                smallSizeStyle.Add(new Setter
                {
                    Property = RecentDocumentControl.GroupHeaderTemplateProperty,
                    Value = new DataTemplate
                    {
                        DataType = typeof(string),
                        Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_73, serviceProvider)
                    }
                });
                smallSizeStyle.Add(new Setter
                {
                    Property = TemplatedControl.TemplateProperty,
                    Value = new ControlTemplate
                    {
                        Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_74, serviceProvider)
                    }
                });
                theme.Add(smallSizeStyle);

                // Under grouping, the container theme switches from the item theme to
                // GroupContainerTheme, overriding the setter at 56; each GroupItem then takes its
                // own item theme from the ancestor binding.
                var groupingStyle = new Style
                {
                    Selector = Selectors.PropertyEquals(Selectors.Nesting(null), RecentDocumentControl.AllowGroupingProperty, true)
                };
                groupingStyle.Add(new Setter { Property = ItemsControl.ItemContainerThemeProperty, Value = BindToSelf(RecentDocumentControl.GroupContainerThemeProperty, serviceProvider) });
                theme.Add(groupingStyle);

                return theme;
            }

            /// <summary>
            /// The TextBlock is created inside BeginInit and EndInit, so its properties are set
            /// before initialization completes.
            /// </summary>
            public static object BuildHeaderTextBlock(IServiceProvider serviceProvider)
            {
                var textBlock = new TextBlock();
                ((ISupportInitialize)textBlock).BeginInit();
                // The 10-unit top margin puts space above each group header.
                textBlock.Margin = new Thickness(0d, 10d, 0d, 0d);
                // The font size may come back as a binding or as a plain value, and SetFontSize
                // handles both.
                SetFontSize(textBlock, new ThemeResourceExtension(ThemeResourceKind.FontSizeLarge).ProvideValue(serviceProvider));
                // With no path, Text binds to the DataContext, which for this string-typed
                // template is the group key itself.
                textBlock.Bind(TextBlock.TextProperty, new CompiledBindingExtension().ProvideValue(serviceProvider));
                textBlock.TextWrapping = TextWrapping.Wrap;
                ((ISupportInitialize)textBlock).EndInit();
                return textBlock;
            }

            /// <summary>
            /// Level 0 picks the first RecentDocumentControl found walking up from the target, and
            /// the property accessor reads the given Avalonia property there.
            /// </summary>
            private static object BindToAncestor(AvaloniaProperty property, IServiceProvider serviceProvider)
            {
                return new CompiledBindingExtension(new CompiledBindingPathBuilder()
                    .Ancestor(typeof(RecentDocumentControl), 0)
                    .Property(property, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                    .Build()).ProvideValue(serviceProvider);
            }

            private static object BindToSelf(AvaloniaProperty property, IServiceProvider serviceProvider)
            {
                return new CompiledBindingExtension(new CompiledBindingPathBuilder()
                    .Self()
                    .Property(property, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                    .Build()).ProvideValue(serviceProvider);
            }

            /// <summary>
            /// A BindingBase is attached with Bind so it stays live; passing it to SetValue would
            /// store the binding object itself as the font size.
            /// </summary>
            private static void SetFontSize(TextBlock textBlock, object value)
            {
                if (value is BindingBase binding)
                    textBlock.Bind(TextBlock.FontSizeProperty, binding);
                else
                    textBlock.SetValue(TextBlock.FontSizeProperty, value);
            }
        }
    }
}
