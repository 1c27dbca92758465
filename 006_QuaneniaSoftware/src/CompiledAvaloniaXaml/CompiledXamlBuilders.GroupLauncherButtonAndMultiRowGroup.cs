/*
 * Builds Avalonia control themes and templates in code for the ribbon's group launcher button and
 * its multi-row control group. Each theme builder takes a service provider and uses it to resolve
 * theme resources, glyph templates and bindings when the theme is built. Each theme's Template
 * setter wraps a template method in a FuncControlTemplate, so the template runs again for every
 * templated control. The template names its root part in the supplied name scope and forwards the
 * control's properties through template bindings. The multi-row group theme also supplies a panel
 * factory that its items presenter picks up through the ItemsPanel binding.
 */
#pragma warning disable 1591

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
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
            public static object BuildGroupLauncherButtonTheme(global::System.IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme();
                theme.TargetType = typeof(RibbonGroupLauncherButton);
                theme.Add(new Setter{Property = TemplatedControl.BackgroundProperty, Value = new ImmutableSolidColorBrush(16777215u)});
                theme.Add(new Setter{Property = TemplatedControl.BorderBrushProperty, Value = new ImmutableSolidColorBrush(16777215u)});
                theme.Add(new Setter{Property = TemplatedControl.BorderThicknessProperty, Value = new Thickness(1, 1, 1, 1)});
                // The glyph from this template is what the template's content presenter draws, at
                // a fixed 8 by 8 size.
                theme.Add(new Setter{Property = ContentControl.ContentTemplateProperty, Value = new GlyphTemplateExtension(GlyphTemplateKind.DialogBoxLauncher).ProvideValue(serviceProvider)});
                theme.Add(new Setter{Property = TemplatedControl.CornerRadiusProperty, Value = new CornerRadius(2, 2, 2, 2)});
                theme.Add(new Setter{Property = TemplatedControl.ForegroundProperty, Value = new ThemeResourceExtension(ThemeResourceKind.RibbonForegroundBrush).ProvideValue(serviceProvider)});
                theme.Add(new Setter{Property = Layoutable.MinHeightProperty, Value = 16d});

                // The path starts at the button itself and reads its Title, so the screen tip
                // header always shows the button's current title. OneWay means changes to the
                // header never write back into Title.
                var screenTipHeaderBinding = new CompiledBindingExtension(new CompiledBindingPathBuilder().Self().Property(RibbonGroupLauncherButton.TitleProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).Build());
                screenTipHeaderBinding.Mode = BindingMode.OneWay;
                theme.Add(new Setter{Property = RibbonGroupLauncherButton.ScreenTipHeaderProperty, Value = screenTipHeaderBinding.ProvideValue(serviceProvider)});

                // Width and MinHeight are both 16, so the button is at least a 16 by 16 square.
                // With the 1-pixel border, 14 pixels remain inside, and the centered 8-pixel glyph
                // gets 3 pixels on each side when Padding is zero.
                theme.Add(new Setter{Property = Layoutable.WidthProperty, Value = 16d});
                theme.Add(new Setter{Property = TemplatedControl.TemplateProperty, Value = new FuncControlTemplate(BuildGroupLauncherButtonTemplate)});

                var focusWithinStyle = new Style();
                // This matches when focus is on or inside the button while the pointer is not over
                // it. It changes only the background, so the hover style below handles the pointer
                // case and adds a border brush too.
                focusWithinStyle.Selector = Selectors.Not(Selectors.Class(Selectors.Nesting(null), ":focus-within"), Selectors.Class(null, ":pointerover"));
                focusWithinStyle.Add(new Setter{Property = TemplatedControl.BackgroundProperty, Value = new ThemeResourceExtension(ThemeResourceKind.SurfaceBrush).ProvideValue(serviceProvider)});
                theme.Add(focusWithinStyle);

                var pointerOverStyle = new Style();
                pointerOverStyle.Selector = Selectors.Class(Selectors.Nesting(null), ":pointerover");
                pointerOverStyle.Add(new Setter{Property = TemplatedControl.BackgroundProperty, Value = new ThemeResourceExtension(ThemeResourceKind.SurfaceBrush).ProvideValue(serviceProvider)});
                pointerOverStyle.Add(new Setter{Property = TemplatedControl.BorderBrushProperty, Value = new ThemeResourceExtension(ThemeResourceKind.OutlineBrush).ProvideValue(serviceProvider)});
                theme.Add(pointerOverStyle);

                // This style is added after the pointer-over style. When the button is pressed
                // while hovered, both match, and the later style's background and border setters
                // take precedence.
                var pressedStyle = new Style();
                pressedStyle.Selector = Selectors.Class(Selectors.Nesting(null), ":pressed");
                pressedStyle.Add(new Setter{Property = TemplatedControl.BackgroundProperty, Value = new ThemeResourceExtension(ThemeResourceKind.SurfaceBrushActivePressed).ProvideValue(serviceProvider)});
                pressedStyle.Add(new Setter{Property = TemplatedControl.BorderBrushProperty, Value = new ThemeResourceExtension(ThemeResourceKind.OutlineBrushActiveHover).ProvideValue(serviceProvider)});
                theme.Add(pressedStyle);

                var disabledStyle = new Style();
                disabledStyle.Selector = Selectors.Class(Selectors.Nesting(null), ":disabled");
                // The disabled state changes only the foreground. The background and border fall
                // back to whichever other styles still match.
                disabledStyle.Add(new Setter{Property = TemplatedControl.ForegroundProperty, Value = new ThemeResourceExtension(ThemeResourceKind.DisabledForegroundBrush).ProvideValue(serviceProvider)});
                theme.Add(disabledStyle);

                return theme;
            }

            /// <summary>
            /// A Border wraps a ContentPresenter, and template bindings carry the button's brushes,
            /// thickness, corner radius and padding onto the Border. The name "border" is
            /// registered so code and styles can look this part up.
            /// </summary>
            public static Control BuildGroupLauncherButtonTemplate(TemplatedControl templatedParent, INameScope nameScope)
            {
                var border = new Border();
                border.Name = "border";
                nameScope.Register("border", border);
                border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                border.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                border.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                border.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
                border.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());

                var presenter = new ContentPresenter();
                border.Child = presenter;
                // These values are set at Template priority, so the glyph area stays 8 by 8 and
                // centered inside the border whatever the content is.
                presenter.SetValue(Layoutable.WidthProperty, 8d, BindingPriority.Template);
                presenter.SetValue(Layoutable.HeightProperty, 8d, BindingPriority.Template);
                presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());
                presenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty).ProvideValue());
                presenter.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                presenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

                return border;
            }

            public static object BuildMultiRowGroupTheme(global::System.IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme();
                theme.TargetType = typeof(RibbonMultiRowControlGroup);
                // FuncTemplate calls the factory once per control, so each group gets its own
                // panel instance instead of sharing one.
                theme.Add(new Setter{Property = ItemsControl.ItemsPanelProperty, Value = new FuncTemplate<Panel>(BuildMultiRowGroupPanel)});
                // This brush only reaches the group's SeparatorBrush property; how the separators
                // are drawn is decided by the control itself.
                theme.Add(new Setter{Property = RibbonMultiRowControlGroup.SeparatorBrushProperty, Value = new ThemeResourceExtension(ThemeResourceKind.RibbonGroupExtraBorderBrush).ProvideValue(serviceProvider)});
                theme.Add(new Setter{Property = TemplatedControl.TemplateProperty, Value = new FuncControlTemplate(BuildItemsPresenterTemplate)});
                return theme;
            }

            public static Panel BuildMultiRowGroupPanel()
            {
                // A new panel is returned on every call, because a single panel instance cannot
                // serve as the items host for more than one control.
                return new RibbonMultiRowControlGroupPanel();
            }

            public static Control BuildItemsPresenterTemplate(TemplatedControl templatedParent, INameScope nameScope)
            {
                var itemsPresenter = new ItemsPresenter();
                // Registering the presenter under this name lets the control find its items host
                // by name after the template is applied.
                itemsPresenter.Name = "PART_ItemsPresenter";
                nameScope.Register("PART_ItemsPresenter", itemsPresenter);
                // Binding ItemsPanel through the template is how the
                // RibbonMultiRowControlGroupPanel set by the theme reaches the presenter that
                // actually lays out the items.
                itemsPresenter.Bind(ItemsPresenter.ItemsPanelProperty, new TemplateBinding(ItemsControl.ItemsPanelProperty).ProvideValue());
                // The animation flag is forwarded so that the presenter follows the group's
                // IsAnimationEnabled value.
                itemsPresenter.Bind(ThemeProperties.IsAnimationEnabledProperty, new TemplateBinding(ThemeProperties.IsAnimationEnabledProperty).ProvideValue());
                return itemsPresenter;
            }
        }
    }
}

#pragma warning restore 1591
