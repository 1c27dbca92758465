/*
 * Builds the control theme for RibbonGallery: a ControlTheme targeting the gallery is filled with
 * deferred resources, property setters, an items panel and a control template. A context object
 * created from the incoming service provider tracks the object currently being built, so markup
 * extensions can see where their value will land. BuildRibbonGalleryTheme is the entry point and
 * routes every markup-driven value through CreateMarkupSetter, while the items panel and the
 * template hold deferred factories that call BuildRibbonGalleryPanel and
 * BuildRibbonGalleryTemplate only when they are instantiated. Every PushParent on the context is
 * matched by a PopParent in reverse order.
 */
#pragma warning disable 1591


namespace CompiledAvaloniaXaml
{
    public partial class CompiledXamlBuilders
    {
        partial class BarMenuBuilders
        {
            public static unsafe object BuildRibbonGalleryTheme(global::System.IServiceProvider P_0)
            {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> x = CreateContext(P_0);
                global::Avalonia.Styling.ControlTheme theme = new global::Avalonia.Styling.ControlTheme();
                x.PushParent(theme);
                global::Avalonia.Controls.ResourceDictionary resources = theme.Resources as global::Avalonia.Controls.ResourceDictionary;
                // Reserves room for the two deferred converter entries added below; the
                // null-conditional skips this when Resources is not a ResourceDictionary.
                resources?.EnsureCapacity(resources.Count + 2);
                // The converters that follow are registered as deferred entries, so their builder
                // methods run only when the key is first resolved, with a service provider derived
                // from x rather than at theme construction.
                theme.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGallery);
                ((global::Avalonia.Controls.ResourceDictionary)theme.Resources).AddDeferred("TopRightCornerRadiusConverter", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate*<global::System.IServiceProvider, object>)&BuildTopRightCornerRadiusConverter, x));
                ((global::Avalonia.Controls.ResourceDictionary)theme.Resources).AddDeferred("BottomRightCornerRadiusConverter", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate*<global::System.IServiceProvider, object>)&BuildBottomRightCornerRadiusConverter, x));

                // The theme resource is resolved through CreateMarkupSetter, so ProvideValue runs
                // while x reports a setter as its target property and the setter as its current
                // parent.
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension background = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.RibbonGalleryBackgroundBrush);
                theme.Add(CreateMarkupSetter(x, global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty, provider => background.ProvideValue(provider)));

                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension borderBrush = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.RibbonGalleryBorderBrush);
                theme.Add(CreateMarkupSetter(x, global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty, provider => borderBrush.ProvideValue(provider)));

                // A fixed one-unit border on each side needs no lookup, so a plain Setter is used
                // instead of CreateMarkupSetter.
                theme.Add(new global::Avalonia.Styling.Setter(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty, new global::Avalonia.Thickness(1d, 1d, 1d, 1d)));

                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension cornerRadius = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ButtonCornerRadius);
                theme.Add(CreateMarkupSetter(x, global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty, provider => cornerRadius.ProvideValue(provider)));

                // Together with IsTabStop false and TabNavigation None below, this keeps keyboard
                // focus and tab traversal off the gallery itself.
                theme.Add(new global::Avalonia.Styling.Setter(global::Avalonia.Input.InputElement.FocusableProperty, false));
                theme.Add(new global::Avalonia.Styling.Setter(global::Avalonia.Input.InputElement.IsTabStopProperty, false));
                theme.Add(new global::Avalonia.Styling.Setter(global::Avalonia.Controls.ItemsControl.ItemsPanelProperty, new global::Avalonia.Markup.Xaml.Templates.ItemsPanelTemplate
                {
                    // The factory calls BuildRibbonGalleryPanel each time the panel template is
                    // instantiated, so each gallery receives its own RibbonGalleryPanel rather
                    // than a shared instance.
                    Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)&BuildRibbonGalleryPanel, x)
                }));
                theme.Add(new global::Avalonia.Styling.Setter(global::Avalonia.Input.KeyboardNavigation.TabNavigationProperty, global::Avalonia.Input.KeyboardNavigationMode.None));

                // The string "0.5" is passed to the extension as it stands; the resulting
                // Thickness is produced by ProvideValue inside CreateMarkupSetter.
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledThicknessExtension padding = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledThicknessExtension("0.5");
                theme.Add(CreateMarkupSetter(x, global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty, provider => padding.ProvideValue(provider)));

                // The template setter is built by hand so that the setter and then the template
                // are both pushed as parents when the deferred template factory captures x; the
                // two pops below unwind them in reverse, and the pop before return closes the
                // theme itself.
                global::Avalonia.Styling.Setter templateSetter = new global::Avalonia.Styling.Setter();
                x.PushParent(templateSetter);
                templateSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
                global::Avalonia.Markup.Xaml.Templates.ControlTemplate template = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
                x.PushParent(template);
                template.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)&BuildRibbonGalleryTemplate, x);
                x.PopParent();
                templateSetter.Value = template;
                x.PopParent();
                theme.Add(templateSetter);
                x.PopParent();
                return theme;
            }
            /// <summary>
            /// Pushes the new setter, sets ProvideTargetProperty so the markup extension can tell
            /// it is filling a setter value, and passes x itself as the IServiceProvider;
            /// ProvideTargetProperty is cleared before the pop so it does not carry over into the
            /// next extension call.
            /// </summary>
            private static global::Avalonia.Styling.Setter CreateMarkupSetter(XamlIlContext.Context<global::Avalonia.Styling.Styles> x, global::Avalonia.AvaloniaProperty property, global::System.Func<global::System.IServiceProvider, object> provideValue)
            {
                global::Avalonia.Styling.Setter setter = new global::Avalonia.Styling.Setter();
                x.PushParent(setter);
                setter.Property = property;
                x.ProvideTargetProperty = XamlIlHelpers.GetSetterTargetProperty();
                object value = provideValue(x);
                x.ProvideTargetProperty = null;
                setter.Value = value;
                x.PopParent();
                return setter;
            }
            /// <summary>
            /// Returns a converter whose filter keeps only the top-right corner of a CornerRadius;
            /// it is created on first lookup of its resource key.
            /// </summary>
            public static object BuildTopRightCornerRadiusConverter(global::System.IServiceProvider P_0)
            {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> x = CreateContext(P_0);
                return new global::Avalonia.Controls.Converters.CornerRadiusFilterConverter
                {
                    Filter = global::Avalonia.Controls.Converters.Corners.TopRight
                };
            }
            /// <summary>
            /// Same as the top-right builder, but the filter keeps only the bottom-right corner.
            /// </summary>
            public static object BuildBottomRightCornerRadiusConverter(global::System.IServiceProvider P_0)
            {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> x = CreateContext(P_0);
                return new global::Avalonia.Controls.Converters.CornerRadiusFilterConverter
                {
                    Filter = global::Avalonia.Controls.Converters.Corners.BottomRight
                };
            }
            /// <summary>
            /// Creates the gallery's items panel and records it as the context's intermediate root;
            /// the BeginInit and EndInit pair runs with no properties set between them, and the
            /// panel is returned as the template's root.
            /// </summary>
            public static object BuildRibbonGalleryPanel(global::System.IServiceProvider P_0)
            {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> x = CreateContext(P_0);
                x.IntermediateRoot = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonGalleryPanel();
                object panel = x.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)panel).BeginInit();
                ((global::System.ComponentModel.ISupportInitialize)panel).EndInit();
                return panel;
            }
        }
    }
}
