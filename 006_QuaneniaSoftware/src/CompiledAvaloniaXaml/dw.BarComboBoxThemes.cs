using global::QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using global::QuaneniaSoftware.UI.Avalonia.Themes;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Styling;

namespace CompiledAvaloniaXaml
{
    public partial class dw
    {
        partial class XamlClosure_1
        {
            /// <summary>
            /// Builds a theme for BarComboBox that inherits the QuaneniaBarComboBox theme and then
            /// overrides background, border brush and foreground with the active theme's control
            /// colours.
            /// </summary>
            public static object Build_138(global::System.IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme(typeof(BarComboBox));
                // BasedOn is assigned before the setters are added, so these setters take
                // precedence over any the base theme sets for the same properties.
                theme.BasedOn = (ControlTheme)new ControlThemeExtension(ControlThemeKind.QuaneniaBarComboBox).ProvideValue(serviceProvider);
                theme.Add(new Setter(TemplatedControl.BackgroundProperty,
                    new ThemeResourceExtension(ThemeResourceKind.ControlBackground).ProvideValue(serviceProvider)));
                theme.Add(new Setter(TemplatedControl.BorderBrushProperty,
                    new ThemeResourceExtension(ThemeResourceKind.ControlBorderBrush).ProvideValue(serviceProvider)));
                theme.Add(new Setter(TemplatedControl.ForegroundProperty,
                    new ThemeResourceExtension(ThemeResourceKind.ControlForeground).ProvideValue(serviceProvider)));
                return theme;
            }

            /// <summary>
            /// Adds no setters, so its look comes entirely from the QuaneniaBarComboBoxVist base
            /// theme.
            /// </summary>
            public static object Build_139(global::System.IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme(typeof(BarComboBox));
                theme.BasedOn = (ControlTheme)new ControlThemeExtension(ControlThemeKind.QuaneniaBarComboBoxVist).ProvideValue(serviceProvider);
                return theme;
            }
        }
    }
}
