/*
 * Builds an Avalonia ControlTheme for BarPopupButton that inherits the BarPopupButtonBase theme
 * and overrides its corner radius, size variant, minimum width, padding, background and border
 * brush. Every value except the size variant comes from a markup extension resolved through the
 * service provider passed in, so the caller must supply one that can satisfy those lookups.
 */
#pragma warning disable 1591, 1573, 0104, 0105, 0108, 169, 219, 414

namespace CompiledAvaloniaXaml
{
    using System;
    using Avalonia.Controls.Primitives;
    using Avalonia.Layout;
    using Avalonia.Styling;
    using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
    using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
    using QuaneniaSoftware.UI.Avalonia.Themes;

    public partial class dw
    {
        #nullable disable annotations
        private partial class XamlClosure_1
        {
            /// <summary>
            /// Creates a new theme on each call and returns it typed as object, so callers must
            /// cast it to ControlTheme.
            /// </summary>
            public static object Build_156(IServiceProvider serviceProvider)
            {
                ControlTheme theme = new ControlTheme(typeof(BarPopupButton));
                // Properties not set below keep the values from the base theme, while the setters
                // added here take precedence for the same properties.
                theme.BasedOn = (ControlTheme)new ControlThemeExtension(ControlThemeKind.BarPopupButtonBase).ProvideValue(serviceProvider);

                theme.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty,
                    new ScaledCornerRadiusExtension("1").ProvideValue(serviceProvider)));
                // This setter uses a fixed enum value and does not go through the service
                // provider.
                theme.Setters.Add(new Setter(BarPopupButton.VariantSizeProperty, VariantSize.Large));
                theme.Setters.Add(new Setter(Layoutable.MinWidthProperty,
                    new ScaledDoubleExtension("4+80").ProvideValue(serviceProvider)));
                theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty,
                    new ScaledThicknessExtension("1+4").ProvideValue(serviceProvider)));
                // Both brushes are looked up by resource kind while the theme is being built,
                // using the same provider.
                theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty,
                    new ThemeResourceExtension(ThemeResourceKind.ContainerBackgroundLowBrush).ProvideValue(serviceProvider)));
                theme.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty,
                    new ThemeResourceExtension(ThemeResourceKind.ContainerBorderLowBrush).ProvideValue(serviceProvider)));

                return theme;
            }
        }
    }
}
