/*
 * Builds, in code, the control themes for ExternalHeaderPresenter and RibbonBackstageCloseButton,
 * plus the visual tree that the header theme's template produces. Each theme holds property
 * setters, a ControlTemplate whose content delegate builds the control's parts, and nested styles
 * that react to pseudo-classes. The header template names its parts in a NameScope so the header
 * theme's nested styles can reach them through Template() selectors. The close-button theme's
 * template content comes from Build_12, and its nested styles adjust foreground and a selection
 * border.
 */
namespace CompiledAvaloniaXaml
{
    using System;
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Controls.Primitives;
    using Avalonia.Controls.Templates;
    using Avalonia.Data;
    using Avalonia.Input;
    using Avalonia.Layout;
    using Avalonia.Markup.Xaml.Templates;
    using Avalonia.Media;
    using Avalonia.Media.Immutable;
    using Avalonia.Styling;
    using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
    using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
    using QuaneniaSoftware.UI.Avalonia.Themes;

    public partial class CompiledXamlBuilders
    {
        private partial class BarMenuBuilders
        {
            /// <summary>
            /// Returns a ControlTheme for ExternalHeaderPresenter that takes the control out of
            /// keyboard focus and tab order and supplies the header template and two state styles.
            /// </summary>
            public static object BuildExternalHeaderPresenterTheme(IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme();
                theme.TargetType = typeof(ExternalHeaderPresenter);
                theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
                theme.Setters.Add(new Setter(InputElement.FocusableProperty, false));
                theme.Setters.Add(new Setter(InputElement.IsTabStopProperty, false));

                var template = new ControlTemplate();
                // The delegate ignores its own argument and passes the serviceProvider captured
                // when the theme was built, so every template application builds a fresh tree with
                // the same provider.
                template.Content = new Func<IServiceProvider, object>(_ => BuildHeaderTemplate(serviceProvider));
                theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, template));

                var indentedStyle = new Style();
                // Reaches the part named "panel" inside the template; renaming that part in
                // BuildHeaderTemplate would silently stop this margin from applying.
                indentedStyle.Selector = Selectors.Nesting(null).Class(":indented-content").Template().OfType<StackPanel>().Name("panel");
                indentedStyle.Setters.Add(new Setter(Layoutable.MarginProperty, new ScaledThicknessExtension("0.75+2,0,0.5+2,0").ProvideValue(serviceProvider)));
                theme.Children.Add(indentedStyle);

                var disabledStyle = new Style();
                // Applies only while the presenter has the :disabled pseudo-class, and only to the
                // TextBlock named "label", so the icon keeps its own disabled look from the
                // DynamicImage style.
                disabledStyle.Selector = Selectors.Nesting(null).Class(":disabled").Template().OfType<TextBlock>().Name("label");
                disabledStyle.Setters.Add(new Setter(TextBlock.ForegroundProperty, new ThemeResourceExtension(ThemeResourceKind.DisabledForegroundBrush).ProvideValue(serviceProvider)));
                theme.Children.Add(disabledStyle);

                return theme;
            }

            /// <summary>
            /// Builds one header instance: a border carrying the control's background, border and
            /// padding, around a horizontal panel holding an icon and a label.
            /// </summary>
            public static object BuildHeaderTemplate(IServiceProvider serviceProvider)
            {
                // Every part is registered here, and the scope is returned with the root so
                // Template() selectors and name lookups can resolve "outerBorder", "panel",
                // "image" and "label".
                var nameScope = new NameScope();

                var outerBorder = new Border();
                outerBorder.Name = "outerBorder";
                nameScope.Register("outerBorder", outerBorder);
                // Template bindings make the outer border follow the presenter's own Background,
                // BorderBrush, BorderThickness and Padding, so the theme's Background setter shows
                // up here.
                outerBorder.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                outerBorder.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                outerBorder.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                outerBorder.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());

                var panel = new StackPanel();
                outerBorder.Child = panel;
                panel.Name = "panel";
                nameScope.Register("panel", panel);
                // The :indented-content style in the theme targets this same Margin by the name
                // "panel".
                panel.SetValue(Layoutable.MarginProperty, new ScaledThicknessExtension("0,0,0.5+2,0").ProvideValue(serviceProvider), BindingPriority.Template);
                panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);

                var imagePresenter = new QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IconPresenter();
                panel.Children.Add(imagePresenter);
                imagePresenter.Name = "image";
                nameScope.Register("image", imagePresenter);
                imagePresenter.SetValue(Layoutable.MarginProperty, new ScaledThicknessExtension("0.25").ProvideValue(serviceProvider), BindingPriority.Template);
                // The 16 by 16 cap works with the Image style below: Uniform with DownOnly shrinks
                // a larger icon to fit but never scales a smaller one up.
                imagePresenter.SetValue(Layoutable.MaxWidthProperty, 16d, BindingPriority.Template);
                imagePresenter.SetValue(Layoutable.MaxHeightProperty, 16d, BindingPriority.Template);
                imagePresenter.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                // The icon is shown only while HasImage is true, so an empty SmallIcon does not
                // leave a margin-padded gap before the label.
                imagePresenter.Bind(Visual.IsVisibleProperty, new TemplateBinding(ExternalHeaderPresenter.HasImageProperty).ProvideValue());
                imagePresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                imagePresenter.Bind(QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IconPresenter.IconProperty, new TemplateBinding(ExternalHeaderPresenter.SmallIconProperty).ProvideValue());

                var imageStyle = new Style();
                imageStyle.Selector = Selectors.Is<Image>(null);
                imageStyle.Setters.Add(new Setter(Image.StretchProperty, Stretch.Uniform));
                imageStyle.Setters.Add(new Setter(Image.StretchDirectionProperty, StretchDirection.DownOnly));
                // These styles sit in the presenter's own Styles collection, so they affect only
                // Image and DynamicImage controls within this icon presenter, not images
                // elsewhere.
                imagePresenter.Styles.Add(imageStyle);

                var dynamicImageStyle = new Style();
                dynamicImageStyle.Selector = Selectors.Is<QuaneniaSoftware.UI.Avalonia.Controls.DynamicImage>(null);
                dynamicImageStyle.Setters.Add(new Setter(QuaneniaSoftware.UI.Avalonia.Controls.DynamicImage.DisabledOpacityProperty, 0.4));
                imagePresenter.Styles.Add(dynamicImageStyle);

                var label = new TextBlock();
                panel.Children.Add(label);
                label.Name = "label";
                nameScope.Register("label", label);
                label.SetValue(Layoutable.MarginProperty, new ScaledThicknessExtension("0.5+2,0,0,0").ProvideValue(serviceProvider), BindingPriority.Template);
                // Visibility follows HasLabel rather than whether Label is empty, so the
                // presenter's own property decides when the label and its left margin take space.
                label.Bind(Visual.IsVisibleProperty, new TemplateBinding(ExternalHeaderPresenter.HasLabelProperty).ProvideValue());
                label.Bind(TextBlock.TextProperty, new TemplateBinding(ExternalHeaderPresenter.LabelProperty).ProvideValue());
                label.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

                return new TemplateResult<Control>(outerBorder, nameScope);
            }

            /// <summary>
            /// Returns a ControlTheme for RibbonBackstageCloseButton with theme-resource brushes, a
            /// scaled padding, a template built by Build_12, and pointer-over and disabled styles.
            /// </summary>
            public static object BuildBackstageCloseButtonTheme(IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme();
                theme.TargetType = typeof(RibbonBackstageCloseButton);
                theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
                // ProvideValue is called once while the theme is built, and each setter holds the
                // value returned at that moment.
                theme.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, new ThemeResourceExtension(ThemeResourceKind.InactiveBorderBrush).ProvideValue(serviceProvider)));
                theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new ThemeResourceExtension(ThemeResourceKind.DefaultForegroundBrush).ProvideValue(serviceProvider)));
                theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new ScaledThicknessExtension("1+12,1+6").ProvideValue(serviceProvider)));

                var template = new ControlTemplate();
                template.Content = new Func<IServiceProvider, object>(_ => Build_12(serviceProvider));
                theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, template));

                var pointerOverStyle = new Style();
                pointerOverStyle.Selector = Selectors.Nesting(null).Class(":pointerover");
                pointerOverStyle.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new ThemeResourceExtension(ThemeResourceKind.MenuItemForegroundMouseOverBrush).ProvideValue(serviceProvider)));

                var selectionStyle = new Style();
                // Nested inside the pointer-over style, so it matches a Border named
                // "PART_SelectionElement" in the template only while the pointer is over the
                // button.
                selectionStyle.Selector = Selectors.Nesting(null).Template().OfType<Border>().Name("PART_SelectionElement");
                selectionStyle.Setters.Add(new Setter(Visual.IsVisibleProperty, true));
                pointerOverStyle.Children.Add(selectionStyle);
                theme.Children.Add(pointerOverStyle);

                var disabledStyle = new Style();
                // Added after the pointer-over style, so when a disabled button is also under the
                // pointer, this later style's Foreground takes precedence over the pointer-over
                // Foreground.
                disabledStyle.Selector = Selectors.Nesting(null).Class(":disabled");
                disabledStyle.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new ThemeResourceExtension(ThemeResourceKind.MenuItemForegroundDisabledBrush).ProvideValue(serviceProvider)));
                theme.Children.Add(disabledStyle);

                return theme;
            }
        }
    }
}
