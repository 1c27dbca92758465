/*
 * Builds the Avalonia control theme for BarMenuItem in code, on top of the base menu item theme.
 * The item's own Label feeds the header and its SmallIcon feeds the icon through one shared icon
 * converter. A nested ":variant-large" style swaps in LargeIcon, caps the width, installs a
 * deferred template and styles named template parts by selection, disabled, checked and
 * description state. A parent stack on the context is pushed and popped around the theme and that
 * style, so markup extensions resolve against the right parent; TemplatePart and CreateSelfBinding
 * factor out repeated selector and binding construction.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Converters;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;
using System;

public partial class CompiledXamlBuilders {
    private partial class BarMenuBuilders {
        public static unsafe object BuildBarMenuItemTheme(IServiceProvider serviceProvider) {
            var context = CreateContext(serviceProvider);
            var theme = new ControlTheme { TargetType = typeof(BarMenuItem) };
            // The theme stays on the context's parent stack until the final PopParent, so every
            // markup extension below resolves with it as an ancestor.
            context.PushParent(theme);
            theme.BasedOn = (ControlTheme)new ControlThemeExtension(ControlThemeKind.MenuItemBase).ProvideValue(context);

            // This single converter instance is stored as a resource and passed to both the small
            // and the large icon bindings.
            var iconConverter = (IValueConverter)CreateIconConverter(serviceProvider);
            theme.Resources.Add("IconControlConverter", iconConverter);

            // A null converter passes Label through unchanged into the header.
            theme.Add(new Setter(HeaderedSelectingItemsControl.HeaderProperty, CreateSelfBinding(BarMenuItem.LabelProperty, null, context)));
            theme.Add(new Setter(MenuItem.IconProperty, CreateSelfBinding(BarMenuItem.SmallIconProperty, iconConverter, context)));

            // Matches "^:variant-large": the themed control itself when it carries that
            // pseudo-class.
            var largeStyle = new Style { Selector = Selectors.Class(Selectors.Nesting(null), ":variant-large") };
            // Pushed so the bindings and resources below see the large style as their parent; it
            // must be popped before the theme.
            context.PushParent(largeStyle);
            largeStyle.Add(new Setter(MenuItem.IconProperty, CreateSelfBinding(BarMenuItem.LargeIconProperty, iconConverter, context)));
            largeStyle.Add(new Setter(Layoutable.MaxWidthProperty, 380d));
            largeStyle.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate {
                Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)(&BuildMenuItemTemplate), context)
            }));

            var headerAccessKeyStyle = new Style { Selector = TemplatePart(null, typeof(ContentPresenter), "headerPresenter") };
            headerAccessKeyStyle.Add(new Setter(ContentPresenter.RecognizesAccessKeyProperty, true));
            largeStyle.Add(headerAccessKeyStyle);

            var descriptionStyle = new Style { Selector = TemplatePart(null, typeof(TextBlock), "descriptionTextBlock") };
            descriptionStyle.Add(new Setter(TextBlock.ForegroundProperty, new ThemeResourceExtension(ThemeResourceKind.MenuItemDescriptionForegroundBrush).ProvideValue(context)));
            largeStyle.Add(descriptionStyle);

            // Yields "^:selected /template/ TextBlock#descriptionTextBlock", so this brush applies
            // only while the item is selected.
            var selectedDescriptionStyle = new Style { Selector = TemplatePart(":selected", typeof(TextBlock), "descriptionTextBlock") };
            selectedDescriptionStyle.Add(new Setter(TextBlock.ForegroundProperty, new ThemeResourceExtension(ThemeResourceKind.MenuItemDescriptionForegroundBrushSelected).ProvideValue(context)));
            largeStyle.Add(selectedDescriptionStyle);

            var disabledDescriptionStyle = new Style { Selector = TemplatePart(":disabled", typeof(TextBlock), "descriptionTextBlock") };
            disabledDescriptionStyle.Add(new Setter(TextBlock.ForegroundProperty, new ThemeResourceExtension(ThemeResourceKind.MenuItemDescriptionForegroundBrushDisabled).ProvideValue(context)));
            largeStyle.Add(disabledDescriptionStyle);

            var headerFontStyle = new Style { Selector = TemplatePart(null, typeof(ContentPresenter), "headerPresenter") };
            headerFontStyle.Add(new Setter(ContentPresenter.FontWeightProperty, new ThemeResourceExtension(ThemeResourceKind.MenuItemLargeHeaderFontWeight).ProvideValue(context)));
            largeStyle.Add(headerFontStyle);

            // Reads as "^:checked:not(:icon):not(:radio)": a checked item that has neither an icon
            // nor radio behaviour.
            var checkedOwner = Selectors.Not(
                Selectors.Not(Selectors.Class(Selectors.Nesting(null), ":checked"), Selectors.Class(null, ":icon")),
                Selectors.Class(null, ":radio"));
            // For such items, the icon presenter in the template shows the check-mark glyph.
            var checkGlyphStyle = new Style { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(checkedOwner), typeof(ContentControl)), "iconPresenter") };
            checkGlyphStyle.Add(new Setter(ContentControl.ContentTemplateProperty, new GlyphTemplateExtension(GlyphTemplateKind.MenuCheckMark).ProvideValue(context)));
            largeStyle.Add(checkGlyphStyle);

            // Matches the item when it lacks ":has-description"; the three part styles below then
            // center the label panel, hide the description and reset the header weight.
            var noDescriptionStyle = new Style { Selector = Selectors.Not(Selectors.Nesting(null), Selectors.Class(null, ":has-description")) };
            var labelPanelStyle = new Style { Selector = TemplatePart(null, typeof(StackPanel), "labelPanel") };
            labelPanelStyle.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            noDescriptionStyle.Add(labelPanelStyle);
            var regularHeaderStyle = new Style { Selector = TemplatePart(null, typeof(ContentPresenter), "headerPresenter") };
            // Added after the large-header weight style, so as the later style this Regular weight
            // wins when both match.
            regularHeaderStyle.Add(new Setter(ContentPresenter.FontWeightProperty, FontWeight.Regular));
            noDescriptionStyle.Add(regularHeaderStyle);
            var hiddenDescriptionStyle = new Style { Selector = TemplatePart(null, typeof(TextBlock), "descriptionTextBlock") };
            hiddenDescriptionStyle.Add(new Setter(Visual.IsVisibleProperty, false));
            noDescriptionStyle.Add(hiddenDescriptionStyle);
            largeStyle.Add(noDescriptionStyle);

            // Pops the large style and then the theme, balancing both PushParent calls.
            context.PopParent();
            theme.Add(largeStyle);
            context.PopParent();
            return theme;
        }

        /// <summary>
        /// Ignores the service provider and creates a new converter on each call.
        /// </summary>
        public static object CreateIconConverter(IServiceProvider serviceProvider) {
            return new IconControlConverter();
        }

        /// <summary>
        /// Builds a one-way compiled binding whose path starts at the control itself and reads the
        /// given Avalonia property, optionally through a converter.
        /// </summary>
        private static CompiledBinding CreateSelfBinding(AvaloniaProperty property, IValueConverter converter, IServiceProvider context) {
            var binding = new CompiledBindingExtension {
                Path = new CompiledBindingPathBuilder().Self().Property(property, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).Build(),
                Converter = converter,
                Mode = BindingMode.OneWay
            };
            return binding.ProvideValue(context);
        }

        /// <summary>
        /// Builds "^ /template/ Type#name", or "^class /template/ Type#name" when ownerClass is
        /// given; for example (null, ContentPresenter, "headerPresenter") gives "^ /template/
        /// ContentPresenter#headerPresenter".
        /// </summary>
        private static Selector TemplatePart(string ownerClass, Type type, string name) {
            var owner = Selectors.Nesting(null);
            if (ownerClass != null)
                owner = Selectors.Class(owner, ownerClass);
            return Selectors.Name(Selectors.OfType(Selectors.Template(owner), type), name);
        }
    }
}
