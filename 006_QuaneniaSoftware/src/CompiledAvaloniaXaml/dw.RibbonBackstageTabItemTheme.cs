/*
 * Builds the control theme for RibbonBackstageTabItem and returns it as a ControlTheme. It first
 * sets the default brushes, padding, alignment and screen-tip binding, then the control template,
 * then nested styles for the variant-large, pointer-over, selected and disabled states. One
 * context object is shared across all the steps, and its parent stack is pushed and popped in
 * strict pairs. This lets each markup extension's ProvideValue see the object that encloses the
 * value being resolved. The template's visual tree is not built here; Build_90 is handed to a
 * factory together with the same context.
 */
#pragma warning disable 1591
namespace CompiledAvaloniaXaml
{
    using System;
    using global::QuaneniaSoftware.UI.Avalonia.Controls.Bars;
    using global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
    using global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
    using global::QuaneniaSoftware.UI.Avalonia.Themes;
    using global::Avalonia;
    using global::Avalonia.Controls;
    using global::Avalonia.Controls.Primitives;
    using global::Avalonia.Data;
    using global::Avalonia.Layout;
    using global::Avalonia.Markup.Xaml.Templates;
    using global::Avalonia.Markup.Xaml.XamlIl.Runtime;
    using global::Avalonia.Media;
    using global::Avalonia.Media.Immutable;
    using global::Avalonia.Styling;

    public partial class dw
    {
        private partial class XamlClosure_1
        {
            /// <summary>
            /// Takes the caller's service provider and wraps it in a context. Every object the
            /// method creates is reachable only through the returned theme.
            /// </summary>
            public static unsafe object Build_89(IServiceProvider serviceProvider)
            {
                // The local CreateSetter function captures this context, so its pushes and pops
                // share one parent stack with the method body.
                var context = CreateContext(serviceProvider);

                // Pushes the new setter as the current parent and sets a target property before
                // calling provideValue. The setter is therefore the innermost parent while the
                // extension resolves its value. The pop on return keeps the stack balanced for the
                // caller.
                Setter CreateSetter(AvaloniaProperty property, Func<IServiceProvider, object> provideValue)
                {
                    var setter = new Setter { Property = property };
                    context.PushParent(setter);
                    context.ProvideTargetProperty = XamlIlHelpers.ic();
                    var value = provideValue(context);
                    // The target property is cleared straight after use so that a later
                    // ProvideValue call does not see this setter's target.
                    context.ProvideTargetProperty = null;
                    setter.Value = value;
                    context.PopParent();
                    return setter;
                }

                var theme = new ControlTheme();
                // The theme stays on the parent stack until the final PopParent, so it is the
                // outermost parent for every nested resolve.
                context.PushParent(theme);
                theme.TargetType = typeof(RibbonBackstageTabItem);

                // Constant values are assigned directly, without CreateSetter, because nothing
                // needs to be resolved through the context.
                theme.Add(new Setter { Property = TemplatedControl.BackgroundProperty, Value = new ImmutableSolidColorBrush(0x00FFFFFFu) });
                theme.Add(CreateSetter(TemplatedControl.BorderBrushProperty, new ThemeResourceExtension(ThemeResourceKind.BackstageNavigationItemBorder).ProvideValue));
                theme.Add(new Setter { Property = BarControlService.IsLabelVisibleProperty, Value = true });
                theme.Add(CreateSetter(TemplatedControl.ForegroundProperty, new ThemeResourceExtension(ThemeResourceKind.BackstageNavigationItemForeground).ProvideValue));
                theme.Add(new Setter { Property = ContentControl.HorizontalContentAlignmentProperty, Value = HorizontalAlignment.Stretch });
                theme.Add(CreateSetter(TemplatedControl.PaddingProperty, new ScaledThicknessExtension("1+12,1+6").ProvideValue));
                // The screen-tip header follows the item's own Title property. Self as the
                // relative source points the binding at the templated item, and OneWay means
                // changes flow from Title to the header only.
                theme.Add(new Setter
                {
                    Property = RibbonBackstageTabItem.ScreenTipHeaderProperty,
                    Value = new Binding("Title")
                    {
                        RelativeSource = new RelativeSource(RelativeSourceMode.Self),
                        Mode = BindingMode.OneWay
                    }
                });
                theme.Add(new Setter { Property = ContentControl.VerticalContentAlignmentProperty, Value = VerticalAlignment.Stretch });

                // The template setter and then the template are pushed around the Content
                // assignment. The factory therefore receives a context whose parents are these two
                // objects, and they are popped in reverse order.
                var templateSetter = new Setter { Property = TemplatedControl.TemplateProperty };
                context.PushParent(templateSetter);
                var template = new ControlTemplate();
                context.PushParent(template);
                // Build_90 is passed as a function pointer along with the context, so the template
                // content is created by that method when the factory runs, not at this point.
                template.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_90, context);
                context.PopParent();
                templateSetter.Value = template;
                context.PopParent();
                theme.Add(templateSetter);

                // Large variant
                var largeStyle = new Style { Selector = Selectors.Class(Selectors.Nesting(null), ":variant-large") };
                context.PushParent(largeStyle);
                largeStyle.Add(CreateSetter(TemplatedControl.PaddingProperty, new ScaledThicknessExtension("1+16,1+28").ProvideValue));

                // Template(...) narrows the match to elements inside the item's template: an
                // IconPresenter named image. This style is not pushed as a parent because all of
                // its values are constants.
                var imageStyle = new Style { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(IconPresenter)), "image") };
                imageStyle.Add(new Setter { Property = Grid.RowProperty, Value = 0 });
                imageStyle.Add(new Setter { Property = Grid.ColumnProperty, Value = 1 });
                imageStyle.Add(new Setter { Property = Layoutable.MarginProperty, Value = new Thickness(0d, 0d, 0d, 8d) });
                imageStyle.Add(new Setter { Property = Layoutable.WidthProperty, Value = 32d });
                imageStyle.Add(new Setter { Property = Layoutable.HeightProperty, Value = 32d });
                imageStyle.Add(new Setter { Property = Layoutable.HorizontalAlignmentProperty, Value = HorizontalAlignment.Center });
                imageStyle.Add(new Setter { Property = Layoutable.VerticalAlignmentProperty, Value = VerticalAlignment.Top });
                largeStyle.Add(imageStyle);

                var labelStyle = new Style { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(TextBlock)), "label") };
                // The label style is pushed, unlike the image style, because its font size comes
                // from a theme resource that is resolved through the context.
                context.PushParent(labelStyle);
                labelStyle.Add(CreateSetter(TextBlock.FontSizeProperty, new ThemeResourceExtension(ThemeResourceKind.PrimaryFontSize).ProvideValue));
                labelStyle.Add(new Setter { Property = TextBlock.TextAlignmentProperty, Value = TextAlignment.Center });
                labelStyle.Add(new Setter { Property = Layoutable.VerticalAlignmentProperty, Value = VerticalAlignment.Top });
                context.PopParent();
                largeStyle.Add(labelStyle);

                // In the large variant, PART_SelectionElement is inset by 4 horizontally and 10
                // vertically, and the padding above grows from 1+12,1+6 to 1+16,1+28.
                var largeSelectionStyle = new Style { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(Border)), "PART_SelectionElement") };
                largeSelectionStyle.Add(new Setter { Property = Layoutable.MarginProperty, Value = new Thickness(4d, 10d, 4d, 10d) });
                largeStyle.Add(largeSelectionStyle);
                context.PopParent();
                theme.Add(largeStyle);

                // Pointer over
                var pointerOverStyle = new Style { Selector = Selectors.Class(Selectors.Nesting(null), ":pointerover") };
                context.PushParent(pointerOverStyle);
                pointerOverStyle.Add(CreateSetter(TemplatedControl.ForegroundProperty, new ThemeResourceExtension(ThemeResourceKind.BackstageNavigationItemPointerOverForeground).ProvideValue));
                var pointerOverSelectionStyle = new Style { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(Border)), "PART_SelectionElement") };
                pointerOverSelectionStyle.Add(new Setter { Property = Visual.IsVisibleProperty, Value = true });
                pointerOverStyle.Add(pointerOverSelectionStyle);
                context.PopParent();
                theme.Add(pointerOverStyle);

                // Selected
                var selectedStyle = new Style { Selector = Selectors.Class(Selectors.Nesting(null), ":selected") };
                context.PushParent(selectedStyle);
                selectedStyle.Add(CreateSetter(TemplatedControl.ForegroundProperty, new ThemeResourceExtension(ThemeResourceKind.BackstageNavigationItemSelectedForeground).ProvideValue));
                selectedStyle.Add(CreateSetter(TemplatedControl.BorderBrushProperty, new ThemeResourceExtension(ThemeResourceKind.BackstageNavigationItemSelectedForeground).ProvideValue));
                selectedStyle.Add(new Setter { Property = Visual.ZIndexProperty, Value = 100 });

                var selectedSelectionStyle = new Style { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(Border)), "PART_SelectionElement") };
                selectedSelectionStyle.Add(new Setter { Property = Visual.IsVisibleProperty, Value = true });
                selectedStyle.Add(selectedSelectionStyle);

                // This nested pointer-over style applies to an item that is both selected and
                // hovered, and it keeps the selected foreground in that case.
                var selectedPointerOverStyle = new Style { Selector = Selectors.Class(Selectors.Nesting(null), ":pointerover") };
                context.PushParent(selectedPointerOverStyle);
                selectedPointerOverStyle.Add(CreateSetter(TemplatedControl.ForegroundProperty, new ThemeResourceExtension(ThemeResourceKind.BackstageNavigationItemSelectedForeground).ProvideValue));
                context.PopParent();
                selectedStyle.Add(selectedPointerOverStyle);

                // This nested disabled style applies to an item that is both selected and
                // disabled, and it swaps only the border brush to the selected-disabled resource.
                var selectedDisabledStyle = new Style { Selector = Selectors.Class(Selectors.Nesting(null), ":disabled") };
                context.PushParent(selectedDisabledStyle);
                selectedDisabledStyle.Add(CreateSetter(TemplatedControl.BorderBrushProperty, new ThemeResourceExtension(ThemeResourceKind.BackstageNavigationItemSelectedDisabledBorder).ProvideValue));
                context.PopParent();
                selectedStyle.Add(selectedDisabledStyle);
                context.PopParent();
                theme.Add(selectedStyle);

                // Disabled
                var disabledStyle = new Style { Selector = Selectors.Class(Selectors.Nesting(null), ":disabled") };
                context.PushParent(disabledStyle);
                disabledStyle.Add(CreateSetter(TemplatedControl.ForegroundProperty, new ThemeResourceExtension(ThemeResourceKind.BackstageNavigationItemDisabledForeground).ProvideValue));
                context.PopParent();
                theme.Add(disabledStyle);

                // This final pop matches the push of the theme and leaves the parent stack as it
                // was on entry.
                context.PopParent();
                return theme;
            }
        }
    }
}
#pragma warning restore 1591
