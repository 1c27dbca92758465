/*
 * Builds Avalonia control themes in code for two ribbon gallery buttons, and the visual tree for
 * one of them. The "more" button theme inherits a bar button base theme and overrides its brushes,
 * border, label, padding and popup indicator glyph. The scroll-down button theme stands alone. It
 * sets every value the button needs, installs a template made by BuildScrollDownButtonTemplate,
 * and adds nested styles that restyle that template's Border named "border" when the button
 * changes state. Every resource is resolved through the service provider passed in when the theme
 * is built.
 */
using System;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml
{
    public partial class CompiledXamlBuilders
    {
        private partial class BarMenuBuilders
        {
            /// <summary>
            /// Returns the finished ControlTheme as object. Setters added here replace the base
            /// theme's values for the same properties, and everything else is inherited through
            /// BasedOn.
            /// </summary>
            public static object BuildMoreButtonTheme(IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme();
                theme.TargetType = typeof(RibbonGalleryMoreButton);
                // The base theme is resolved through the same service provider, so it has to be
                // resolvable when this builder runs.
                theme.BasedOn = (ControlTheme)new ControlThemeExtension(ControlThemeKind.BarButtonBase).ProvideValue(serviceProvider);
                theme.Add(new Setter
                {
                    Property = TemplatedControl.BackgroundProperty
                    , Value = new ThemeResourceExtension(ThemeResourceKind.WindowBrush).ProvideValue(serviceProvider)
                });
                theme.Add(new Setter
                {
                    Property = TemplatedControl.BorderBrushProperty
                    , Value = new ThemeResourceExtension(ThemeResourceKind.WindowLowBrush).ProvideValue(serviceProvider)
                });
                theme.Add(new Setter
                {
                    Property = TemplatedControl.BorderThicknessProperty
                    , Value = new Thickness(1, 1, 1, 1)
                });
                // The label text is looked up from the string resources once, when the theme is
                // built. Unlike the other extensions, this one takes no service provider.
                theme.Add(new Setter
                {
                    Property = BarPopupButtonBase.LabelProperty
                    , Value = new SRExtension(SRName.UIBarGalleryMoreButtonText).ProvideValue()
                });
                theme.Add(new Setter
                {
                    Property = TemplatedControl.PaddingProperty
                    , Value = new ScaledThicknessExtension("0.6").ProvideValue(serviceProvider)
                });
                // Supplies the glyph drawn as the popup indicator, through the template property
                // declared on BarPopupButtonBase.
                theme.Add(new Setter
                {
                    Property = BarPopupButtonBase.PopupIndicatorTemplateProperty
                    , Value = new GlyphTemplateExtension(GlyphTemplateKind.Ribbon_GalleryMoreButtonIndicator).ProvideValue(serviceProvider)
                });
                return theme;
            }

            /// <summary>
            /// There is no BasedOn here, so the template, brushes and all state styling for this
            /// button come only from this method.
            /// </summary>
            public static object BuildScrollDownButtonTheme(IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme();
                theme.TargetType = typeof(RibbonGalleryScrollDownButton);
                theme.Add(new Setter
                {
                    Property = TemplatedControl.BackgroundProperty
                    , Value = new ThemeResourceExtension(ThemeResourceKind.WindowBrush).ProvideValue(serviceProvider)
                });
                theme.Add(new Setter
                {
                    Property = TemplatedControl.BorderBrushProperty
                    , Value = new ThemeResourceExtension(ThemeResourceKind.WindowLowBrush).ProvideValue(serviceProvider)
                });
                theme.Add(new Setter
                {
                    Property = TemplatedControl.BorderThicknessProperty
                    , Value = new Thickness(1, 1, 1, 1)
                });
                // The arrow glyph goes in through ContentTemplate. The template's ContentPresenter
                // binds only ContentTemplate, so this glyph is what the button shows.
                theme.Add(new Setter
                {
                    Property = ContentControl.ContentTemplateProperty
                    , Value = new GlyphTemplateExtension(GlyphTemplateKind.GalleryScrollDownButtonArrow).ProvideValue(serviceProvider)
                });
                // Marked non-focusable, so clicking the button does not move keyboard focus onto
                // it.
                theme.Add(new Setter
                {
                    Property = InputElement.FocusableProperty
                    , Value = false
                });
                theme.Add(new Setter
                {
                    Property = TemplatedControl.ForegroundProperty
                    , Value = new ThemeResourceExtension(ThemeResourceKind.WindowTextBrush).ProvideValue(serviceProvider)
                });
                theme.Add(new Setter
                {
                    Property = TemplatedControl.PaddingProperty
                    , Value = new ScaledThicknessExtension("0.6").ProvideValue(serviceProvider)
                });
                // The text appears as a tooltip rather than a label, because the button shows only
                // a glyph.
                theme.Add(new Setter
                {
                    Property = ToolTip.TipProperty
                    , Value = new SRExtension(SRName.UIBarGalleryScrollDownButtonText).ProvideValue()
                });
                // The lambda ignores the control argument and calls the builder each time the
                // template is applied. Each button therefore gets its own Border and presenter.
                theme.Add(new Setter
                {
                    Property = TemplatedControl.TemplateProperty
                    , Value = new FuncControlTemplate((control, nameScope) => BuildScrollDownButtonTemplate(nameScope))
                });

                // ^:focus-within:not(:pointerover) /template/ Border#border
                var focusedStyle = new Style();
                // The Not clause limits this to times when focus is within the button and the
                // pointer is not over it, so the hover style alone decides the look while
                // hovering.
                focusedStyle.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Not(Selectors.Class(Selectors.Nesting(null), ":focus-within"), Selectors.Class(null, ":pointerover"))), typeof(Border)), "border");
                focusedStyle.Add(new Setter
                {
                    Property = Border.BackgroundProperty
                    , Value = new ThemeResourceExtension(ThemeResourceKind.ControlLowBrush).ProvideValue(serviceProvider)
                });
                theme.Add(focusedStyle);

                // ^:pointerover /template/ Border#border
                var pointerOverStyle = new Style();
                // This is added after the focus style, so it takes precedence where the two could
                // both match. Besides the background, it also changes the border brush.
                pointerOverStyle.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":pointerover")), typeof(Border)), "border");
                pointerOverStyle.Add(new Setter
                {
                    Property = Border.BackgroundProperty
                    , Value = new ThemeResourceExtension(ThemeResourceKind.ControlLowBrush).ProvideValue(serviceProvider)
                });
                pointerOverStyle.Add(new Setter
                {
                    Property = Border.BorderBrushProperty
                    , Value = new ThemeResourceExtension(ThemeResourceKind.ControlMediumBrush).ProvideValue(serviceProvider)
                });
                theme.Add(pointerOverStyle);

                // ^:pressed /template/ Border#border, ^:flyout-open /template/ Border#border
                var pressedStyle = new Style();
                // The Or gives the same look to both the :pressed and :flyout-open states. This
                // style is added after the hover style, so pressing while hovering shows
                // ControlLightBrush and ControlHighBrush, not the hover brushes.
                pressedStyle.Selector = Selectors.Or(
                    Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":pressed")), typeof(Border)), "border"),
                    Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":flyout-open")), typeof(Border)), "border"));
                pressedStyle.Add(new Setter
                {
                    Property = Border.BackgroundProperty
                    , Value = new ThemeResourceExtension(ThemeResourceKind.ControlLightBrush).ProvideValue(serviceProvider)
                });
                pressedStyle.Add(new Setter
                {
                    Property = Border.BorderBrushProperty
                    , Value = new ThemeResourceExtension(ThemeResourceKind.ControlHighBrush).ProvideValue(serviceProvider)
                });
                theme.Add(pressedStyle);

                // ^:disabled /template/ Border#border
                var disabledStyle = new Style();
                // This sets TextElement.Foreground on the Border. Because that property is
                // inherited, the dimmed brush reaches the glyph inside the presenter.
                disabledStyle.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":disabled")), typeof(Border)), "border");
                disabledStyle.Add(new Setter
                {
                    Property = TextElement.ForegroundProperty
                    , Value = new ThemeResourceExtension(ThemeResourceKind.WindowLowTextBrush).ProvideValue(serviceProvider)
                });
                theme.Add(disabledStyle);

                return theme;
            }

            /// <summary>
            /// The four state styles in BuildScrollDownButtonTheme find the Border built here by
            /// its type and by the name "border". Changing the name or the element type stops them
            /// applying.
            /// </summary>
            public static Control BuildScrollDownButtonTemplate(INameScope nameScope)
            {
                var border = new Border();
                border.Name = "border";
                // The name is set on the control for selector matching and also registered in the
                // template's name scope, so lookups by name inside the template can find it.
                nameScope.Register("border", border);
                // These template bindings carry the theme's setters (background, border brush,
                // thickness, padding) and CornerRadius onto the Border. The state styles set the
                // Border's own properties, which replace these bound values while a style matches.
                border[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
                border[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
                border[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
                border[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);
                // Padding is applied by the Border, which insets the presenter inside it.
                border[!Decorator.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);

                var presenter = new ContentPresenter();
                border.Child = presenter;
                // Content itself is not bound, so the presenter shows whatever the glyph template
                // builds from its own data.
                presenter[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty);
                // The values are set at Template priority, as template XAML would do, and center
                // the glyph inside the border's padded area.
                presenter.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                presenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

                return border;
            }
        }
    }
}
