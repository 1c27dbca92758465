#pragma warning disable 1591

public partial class CompiledXamlBuilders
{
    private partial class BarMenuBuilders
    {
        public static object BuildBarCheckBoxTheme(global::System.IServiceProvider serviceProvider)
        {
            global::Avalonia.Styling.Setter CreateThemeResourceSetter(global::Avalonia.AvaloniaProperty property, global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind kind)
            {
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension extension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(kind);
                return new global::Avalonia.Styling.Setter(property, extension.ProvideValue(serviceProvider));
            }

            global::Avalonia.Styling.Setter CreateGlyphTemplateSetter(global::QuaneniaSoftware.UI.Avalonia.Themes.GlyphTemplateKind kind)
            {
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.GlyphTemplateExtension extension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.GlyphTemplateExtension(kind);
                return new global::Avalonia.Styling.Setter(global::Avalonia.Controls.Presenters.ContentPresenter.ContentTemplateProperty, extension.ProvideValue(serviceProvider));
            }

            global::Avalonia.Styling.Setter CreateScaleTransformSetter()
            {
                object transform = new global::Avalonia.Media.TransformConverter().ConvertFrom(null, global::System.Globalization.CultureInfo.InvariantCulture, "scale(1)");
                return new global::Avalonia.Styling.Setter(global::Avalonia.Visual.RenderTransformProperty, transform);
            }

            global::Avalonia.Styling.Selector TemplatePart(global::Avalonia.Styling.Selector owner, global::System.Type partType, string partName)
            {
                return global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(owner), partType), partName);
            }

            global::Avalonia.Styling.Selector OwnerWithClass(string pseudoClass)
            {
                return global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), pseudoClass);
            }

            global::Avalonia.Styling.Style CreateStateStyle(string pseudoClass,
                global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind background,
                global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind borderBrush,
                global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind glyphForeground)
            {
                global::Avalonia.Styling.Style stateStyle = new global::Avalonia.Styling.Style();
                stateStyle.Selector = OwnerWithClass(pseudoClass);

                global::Avalonia.Styling.Style borderStyle = new global::Avalonia.Styling.Style();
                borderStyle.Selector = TemplatePart(global::Avalonia.Styling.Selectors.Nesting(null), typeof(global::Avalonia.Controls.Border), "border");
                borderStyle.Add(CreateThemeResourceSetter(global::Avalonia.Controls.Border.BackgroundProperty, background));
                borderStyle.Add(CreateThemeResourceSetter(global::Avalonia.Controls.Border.BorderBrushProperty, borderBrush));
                stateStyle.Add(borderStyle);

                global::Avalonia.Styling.Style glyphStyle = new global::Avalonia.Styling.Style();
                glyphStyle.Selector = TemplatePart(global::Avalonia.Styling.Selectors.Nesting(null), typeof(global::Avalonia.Controls.Presenters.ContentPresenter), "glyph");
                glyphStyle.Add(CreateThemeResourceSetter(global::Avalonia.Controls.Documents.TextElement.ForegroundProperty, glyphForeground));
                stateStyle.Add(glyphStyle);

                return stateStyle;
            }

            global::Avalonia.Styling.ControlTheme controlTheme = new global::Avalonia.Styling.ControlTheme();
            controlTheme.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarCheckBox);

            controlTheme.Add(CreateThemeResourceSetter(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty, global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ControlOverlayBackground));
            controlTheme.Add(CreateThemeResourceSetter(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty, global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ControlOverlayBorderBrush));
            controlTheme.Add(CreateThemeResourceSetter(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty, global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ControlOverlayBorderThickness));
            controlTheme.Add(CreateThemeResourceSetter(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty, global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ControlCornerRadius));
            controlTheme.Add(new global::Avalonia.Styling.Setter(global::Avalonia.Controls.ContentControl.HorizontalContentAlignmentProperty, global::Avalonia.Layout.HorizontalAlignment.Left));

            global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledThicknessExtension scaledThicknessExtension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledThicknessExtension("1,0,2.5,0");
            controlTheme.Add(new global::Avalonia.Styling.Setter(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty, scaledThicknessExtension.ProvideValue(serviceProvider)));

            controlTheme.Add(CreateThemeResourceSetter(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.ScaleProperty, global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ControlScale));
            controlTheme.Add(new global::Avalonia.Styling.Setter(global::Avalonia.Controls.ContentControl.VerticalContentAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center));

            global::Avalonia.Markup.Xaml.Templates.ControlTemplate controlTemplate = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
            controlTemplate.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<global::Avalonia.Controls.Control>(BuildRootGrid, serviceProvider);
            controlTheme.Add(new global::Avalonia.Styling.Setter(global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty, controlTemplate));

            global::Avalonia.Styling.Style contentPresenterStyle = new global::Avalonia.Styling.Style();
            contentPresenterStyle.Selector = TemplatePart(global::Avalonia.Styling.Selectors.Nesting(null), typeof(global::Avalonia.Controls.Presenters.ContentPresenter), "PART_ContentPresenter");
            contentPresenterStyle.Add(new global::Avalonia.Styling.Setter(global::Avalonia.Controls.Presenters.ContentPresenter.RecognizesAccessKeyProperty, true));
            controlTheme.Add(contentPresenterStyle);

            global::Avalonia.Styling.Style glyphStyle = new global::Avalonia.Styling.Style();
            glyphStyle.Selector = TemplatePart(global::Avalonia.Styling.Selectors.Nesting(null), typeof(global::Avalonia.Controls.Presenters.ContentPresenter), "glyph");
            glyphStyle.Add(CreateThemeResourceSetter(global::Avalonia.Controls.Documents.TextElement.ForegroundProperty, global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ControlOverlayForeground));
            controlTheme.Add(glyphStyle);

            global::Avalonia.Styling.Style checkedGlyphStyle = new global::Avalonia.Styling.Style();
            checkedGlyphStyle.Selector = TemplatePart(OwnerWithClass(":checked"), typeof(global::Avalonia.Controls.Presenters.ContentPresenter), "glyph");
            checkedGlyphStyle.Add(CreateGlyphTemplateSetter(global::QuaneniaSoftware.UI.Avalonia.Themes.GlyphTemplateKind.CheckBoxGlyphChecked));
            checkedGlyphStyle.Add(CreateScaleTransformSetter());
            controlTheme.Add(checkedGlyphStyle);

            global::Avalonia.Styling.Style indeterminateGlyphStyle = new global::Avalonia.Styling.Style();
            indeterminateGlyphStyle.Selector = TemplatePart(OwnerWithClass(":indeterminate"), typeof(global::Avalonia.Controls.Presenters.ContentPresenter), "glyph");
            indeterminateGlyphStyle.Add(CreateGlyphTemplateSetter(global::QuaneniaSoftware.UI.Avalonia.Themes.GlyphTemplateKind.CheckBoxGlyphIndeterminate));
            indeterminateGlyphStyle.Add(CreateScaleTransformSetter());
            controlTheme.Add(indeterminateGlyphStyle);

            global::Avalonia.Styling.Style disabledContentPresenterStyle = new global::Avalonia.Styling.Style();
            disabledContentPresenterStyle.Selector = TemplatePart(OwnerWithClass(":disabled"), typeof(global::Avalonia.Controls.Presenters.ContentPresenter), "PART_ContentPresenter");
            disabledContentPresenterStyle.Add(CreateThemeResourceSetter(global::Avalonia.Controls.Presenters.ContentPresenter.ForegroundProperty, global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ControlForegroundDisabled));
            controlTheme.Add(disabledContentPresenterStyle);

            controlTheme.Add(CreateStateStyle(":pointerover",
                global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ControlOverlayBackgroundPointerOver,
                global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ControlOverlayBorderBrushPointerOver,
                global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ControlOverlayForegroundPointerOver));

            controlTheme.Add(CreateStateStyle(":pressed",
                global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ControlOverlayBackgroundPressed,
                global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ControlOverlayBorderBrushPressed,
                global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ControlOverlayForegroundPressed));

            controlTheme.Add(CreateStateStyle(":disabled",
                global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ControlOverlayBackgroundDisabled,
                global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ControlOverlayBorderBrushDisabled,
                global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ControlOverlayForegroundDisabled));

            return controlTheme;
        }
    }
}
