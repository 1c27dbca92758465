#pragma warning disable 1591

using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace CompiledAvaloniaXaml
{
    public partial class CompiledXamlBuilders
    {
        private partial class BarMenuBuilders
        {
            public static object BuildTabItemContent(IServiceProvider param)
            {
                INameScope nameScope = param.GetService(typeof(INameScope)) as INameScope;

                Grid root = new Grid();

                Border outerBorder = new Border();
                root.Children.Add(outerBorder);
                outerBorder.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
                outerBorder.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
                outerBorder.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));

                Border innerBorder = new Border();
                outerBorder.Child = innerBorder;
                innerBorder.Name = "innerBorder";
                nameScope?.Register("innerBorder", innerBorder);
                innerBorder.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
                innerBorder.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));

                Grid contentGrid = new Grid();
                innerBorder.Child = contentGrid;
                contentGrid.RowDefinitions = new RowDefinitions("Auto,*");
                contentGrid.ColumnDefinitions = new ColumnDefinitions("Auto,*");

                global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IconPresenter image = new global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IconPresenter();
                contentGrid.Children.Add(image);
                image.Name = "image";
                nameScope?.Register("image", image);
                image.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
                image.SetValue(Layoutable.MarginProperty, new Thickness(2, 0, 7, 0), BindingPriority.Template);
                image.SetValue(Layoutable.WidthProperty, 16d, BindingPriority.Template);
                image.SetValue(Layoutable.HeightProperty, 16d, BindingPriority.Template);
                image.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                image.Bind(ContentPresenter.ContentProperty, new TemplateBinding(RibbonBackstageTabItem.IconResolvedProperty));
                image.Styles.Add(new Style
                {
                    Selector = Selectors.Is(null, typeof(Image)),
                    Setters =
                    {
                        new Setter(Image.StretchProperty, Stretch.Uniform),
                        new Setter(Image.StretchDirectionProperty, StretchDirection.DownOnly),
                    }
                });
                image.Styles.Add(new Style
                {
                    Selector = Selectors.Is(null, typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.DynamicImage)),
                    Setters =
                    {
                        new Setter(global::QuaneniaSoftware.UI.Avalonia.Controls.DynamicImage.DisabledOpacityProperty, 0.4),
                    }
                });

                TextBlock label = new TextBlock();
                contentGrid.Children.Add(label);
                label.Name = "label";
                nameScope?.Register("label", label);
                label.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
                label.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                label.Bind(TextBlock.TextProperty, new TemplateBinding(RibbonBackstageTabItem.LabelProperty));
                label.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
                label.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

                Border selectionElement = new Border();
                root.Children.Add(selectionElement);
                selectionElement.Name = "PART_SelectionElement";
                nameScope?.Register("PART_SelectionElement", selectionElement);
                selectionElement.SetValue(Layoutable.MarginProperty, new Thickness(4, 4, 4, 4), BindingPriority.Template);
                selectionElement.SetValue(Layoutable.WidthProperty, 2d, BindingPriority.Template);
                selectionElement.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
                ApplyValue(selectionElement, Border.CornerRadiusProperty, new ThemeResourceExtension(ThemeResourceKind.ButtonBorderRadiusNormal).ProvideValue(param));
                selectionElement.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left, BindingPriority.Template);
                selectionElement.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

                return root;
            }

            public static object BuildContextualTabGroupTheme(IServiceProvider param)
            {
                ControlTheme theme = new ControlTheme()
                {
                    TargetType = typeof(RibbonContextualTabGroup)
                };
                theme.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
                theme.Add(new Setter(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
                theme.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0, 0, 0, 0)));
                theme.Add(new Setter(InputElement.IsHitTestVisibleProperty, false));
                theme.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate()));
                return theme;
            }

            public static object BuildControlGroupTheme(IServiceProvider param)
            {
                ControlTheme theme = new ControlTheme()
                {
                    TargetType = typeof(RibbonControlGroup)
                };
                theme.Add(new Setter(ItemsControl.ItemsPanelProperty, new ItemsPanelTemplate()
                {
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(BuildControlGroupPanel, param)
                }));
                theme.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate()
                {
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(BuildControlGroupTemplateContent, param)
                }));
                return theme;
            }

            public static object BuildControlGroupPanel(IServiceProvider param)
            {
                return new RibbonControlGroupPanel();
            }

            public static object BuildControlGroupTemplateContent(IServiceProvider param)
            {
                INameScope nameScope = param.GetService(typeof(INameScope)) as INameScope;

                Grid root = new Grid();

                Canvas externalHeaderHostPanel = new Canvas();
                root.Children.Add(externalHeaderHostPanel);
                externalHeaderHostPanel.Name = "PART_ExternalHeaderHostPanel";
                nameScope?.Register("PART_ExternalHeaderHostPanel", externalHeaderHostPanel);

                ItemsPresenter itemsPresenter = new ItemsPresenter();
                root.Children.Add(itemsPresenter);
                itemsPresenter.Name = "PART_ItemsPresenter";
                nameScope?.Register("PART_ItemsPresenter", itemsPresenter);
                itemsPresenter.Bind(ItemsPresenter.ItemsPanelProperty, new TemplateBinding(ItemsControl.ItemsPanelProperty));
                itemsPresenter.Bind(ThemeProperties.IsAnimationEnabledProperty, new TemplateBinding(ThemeProperties.IsAnimationEnabledProperty));

                return root;
            }

            public static object BuildFooterControlTheme(IServiceProvider param)
            {
                ControlTheme theme = new ControlTheme();
                theme.TargetType = typeof(RibbonFooterControl);
                theme.Add(new Setter(TemplatedControl.PaddingProperty, new ScaledThicknessExtension("1+6,0.5+3").ProvideValue(param)));
                theme.Add(new Setter(TemplatedControl.BackgroundProperty, new ThemeResourceExtension(ThemeResourceKind.RibbonFooterBackgroundBrush).ProvideValue(param)));
                theme.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate()
                {
                    TargetType = typeof(RibbonFooterControl),
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(BuildFooterContentTemplate, param)
                }));

                Style warningStyle = new Style();
                warningStyle.Selector = Selectors.Class(Selectors.Nesting(null), ":warning");
                warningStyle.Add(new Setter(TemplatedControl.BackgroundProperty, new ThemeResourceExtension(ThemeResourceKind.RibbonFooterBackgroundBrushWarning).ProvideValue(param)));
                theme.Add(warningStyle);

                return theme;
            }

            public static object BuildFooterContentTemplate(IServiceProvider param)
            {
                Border border = new Border();
                border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
                border.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
                border.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
                border.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));
                border.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));

                ContentPresenter presenter = new ContentPresenter();
                border.Child = presenter;
                presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
                presenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty));
                presenter.SetValue(ContentPresenter.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);

                return border;
            }

            private static void ApplyValue(AvaloniaObject target, AvaloniaProperty property, object value)
            {
                if (value is IBinding binding)
                    target.Bind(property, binding);
                else
                    target.SetValue(property, value, BindingPriority.Template);
            }
        }
    }
}
