/*
 * Builds the control theme for RibbonGroupCollapsedButton in code and returns it as an object. The
 * theme holds base setters, a control template whose visual tree is produced later by
 * BuildBorderTemplate, and nested styles keyed on pseudo-classes and attached properties that
 * restyle the template's named parts "contentPanel", "image", "label", "fauxLabel" and "border". A
 * single binding context is shared by the whole build. Each object that hosts markup-extension
 * values is pushed as its parent before its children are created and popped afterwards, so pushes
 * and pops must stay balanced. CreateProvidedSetter wraps every setter whose value comes from a
 * markup extension.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Styling;
namespace CompiledAvaloniaXaml
{
    public partial class CompiledXamlBuilders
    {
        private partial class BarMenuBuilders
        {
            /// <summary>
            /// Marked unsafe only because it takes the address of BuildBorderTemplate as a function
            /// pointer for the deferred template content. Returns the finished ControlTheme, with
            /// its parent push already undone.
            /// </summary>
            public static unsafe object BuildRibbonGroupCollapsedButtonTheme(global::System.IServiceProvider serviceProvider)
            {
                // This one context object is passed to every CreateProvidedSetter call and to the
                // deferred template, so its parent stack reflects how deeply nested the object
                // under construction is.
                var bindingContext = CreateContext(serviceProvider);
                // The theme being filled in; every setter and style below is added to it or to one
                // of its child styles, and it is the return value.
                var resources = new global::Avalonia.Styling.ControlTheme();
                // Root push for the theme, matched by the final PopParent just before the return.
                bindingContext.PushParent(resources);
                resources.TargetType = typeof(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonGroupCollapsedButton);
                // Both brushes have alpha 0 per the hex note, so nothing is painted at rest; only
                // the pointer-over, focus-within and pressed styles further down give the
                // template's "border" part a visible fill.
                resources.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty, Value = new ImmutableSolidColorBrush(16777215u /* #00FFFFFF */), });
                resources.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty, Value = new ImmutableSolidColorBrush(16777215u /* #00FFFFFF */), });
                // Theme-resource values go through CreateProvidedSetter so that the setter is the
                // current parent while ThemeResourceExtension.ProvideValue runs.
                resources.Add(CreateProvidedSetter(bindingContext, global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty, context => new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.PrimaryBorderThickness).ProvideValue(context)));
                resources.Add(CreateProvidedSetter(bindingContext, global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty, context => new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.DropDownRadiusSecondary).ProvideValue(context)));
                resources.Add(CreateProvidedSetter(bindingContext, global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty, context => new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.PrimaryForeground).ProvideValue(context)));
                // A plain double literal, so it needs no extension or context push, unlike the
                // theme-resource setters around it.
                resources.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.MinWidthProperty, Value = 24d, });
                resources.Add(CreateProvidedSetter(bindingContext, global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty, context => new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.BarButtonContentPadding).ProvideValue(context)));
                // The screen tip header is bound to the control's own Title via a Self path, so it
                // follows later title changes without any code setting it.
                resources.Add(CreateProvidedSetter(bindingContext, global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.ScreenTipHeaderProperty, context => new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                    new global::Avalonia.Data.CompiledBindingPathBuilder()
                        .Self()
                        .Property(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.TitleProperty, global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                        .Build())
                {
                    // OneWay means a change to ScreenTipHeader is never written back into Title.
                    Mode = global::Avalonia.Data.BindingMode.OneWay,
                }.ProvideValue(context)));

                // The template setter is pushed before the template itself, so while the template
                // is built the stack holds theme, setter and template in that order; the two pops
                // below undo them in reverse.
                var templateSetter = new global::Avalonia.Styling.Setter();
                bindingContext.PushParent(templateSetter);
                templateSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
                var template = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
                bindingContext.PushParent(template);
                // The content is not built here: the factory receives a pointer to
                // BuildBorderTemplate together with the shared context and calls it each time the
                // template is applied to a control.
                template.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>(
                    (nint)(delegate*<global::System.IServiceProvider, object>)&BuildBorderTemplate, bindingContext);
                bindingContext.PopParent();
                // The value is assigned only after the template's own push has been undone, and
                // the setter is added to the theme only after its own pop.
                templateSetter.Value = template;
                bindingContext.PopParent();
                resources.Add(templateSetter);

                // Holds the overrides for large buttons outside the quick access toolbar; its
                // child styles are nested, so each one is relative to a control this selector
                // already matched.
                var largeVariantStyle = new global::Avalonia.Styling.Style();
                bindingContext.PushParent(largeVariantStyle);
                // The selector reads inside out: the nesting target, then the ":variant-large"
                // pseudo-class, then IsInRibbonQuickAccessToolBar equal to false. A large button
                // placed in the quick access toolbar fails the last test, so only the toolbar
                // style further down applies to it.
                largeVariantStyle.Selector = global::Avalonia.Styling.Selectors.PropertyEquals(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":variant-large"), global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarControlService.IsInRibbonQuickAccessToolBarProperty, false);
                largeVariantStyle.Add(new global::Avalonia.Styling.Style
                {
                    // Stretches the template's "contentPanel" Grid across the full width so the
                    // label below can use the whole button.
                    Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(Avalonia.Controls.Grid)), "contentPanel"),
                    Setters =
                    {
                        new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, Value = global::Avalonia.Layout.HorizontalAlignment.Stretch, },
                    },
                });

                // Pushed under the large-variant style, so the stack is theme, large-variant
                // style, this style while its extension setter runs; popped before it is added to
                // its parent.
                var largeImageStyle = new global::Avalonia.Styling.Style();
                bindingContext.PushParent(largeImageStyle);
                largeImageStyle.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IconPresenter)), "image");
                // Places the icon in row 0, column 1 of the Grid that contains it; the quick
                // access toolbar style later moves it to row 1 instead.
                largeImageStyle.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Grid.RowProperty, Value = 0, });
                largeImageStyle.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Grid.ColumnProperty, Value = 1, });
                // The margin string is passed to ScaledThicknessExtension and turned into a value
                // at provide time instead of being stored as a fixed Thickness.
                largeImageStyle.Add(CreateProvidedSetter(bindingContext, global::Avalonia.Layout.Layoutable.MarginProperty, context => new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledThicknessExtension("0,0.75,0,0.75").ProvideValue(context)));
                // Width and height are both fixed at 32, so the large icon is square whatever
                // image it shows.
                largeImageStyle.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.WidthProperty, Value = 32d, });
                largeImageStyle.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.HeightProperty, Value = 32d, });
                bindingContext.PopParent();
                largeVariantStyle.Add(largeImageStyle);

                var largeLabelStyle = new global::Avalonia.Styling.Style();
                bindingContext.PushParent(largeLabelStyle);
                // Same parent handling as the image style: pushed, filled, popped, then added to
                // the large-variant style.
                largeLabelStyle.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.TwoLineLabel)), "label");
                largeLabelStyle.Add(CreateProvidedSetter(bindingContext, global::Avalonia.Layout.Layoutable.MarginProperty, context => new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledThicknessExtension("0.5,0,0.5,0").ProvideValue(context)));
                // Setting UseSingleLine to false lets the TwoLineLabel use its two-line layout in
                // the large variant, and the label is stretched to the button's width.
                largeLabelStyle.Add(new global::Avalonia.Styling.Setter { Property = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.TwoLineLabel.UseSingleLineProperty, Value = false, });
                largeLabelStyle.Add(new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, Value = global::Avalonia.Layout.HorizontalAlignment.Stretch, });
                bindingContext.PopParent();
                largeVariantStyle.Add(largeLabelStyle);

                largeVariantStyle.Add(new global::Avalonia.Styling.Style
                {
                    // "fauxLabel" is made visible only here; the quick access toolbar style hides
                    // it again, and both selectors can never match the same control.
                    Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(Avalonia.Controls.TextBlock)), "fauxLabel"),
                    Setters =
                    {
                        new global::Avalonia.Styling.Setter { Property = global::Avalonia.Visual.IsVisibleProperty, Value = true, },
                    },
                });
                // Pops the large-variant style pushed before its selector was set; the theme is
                // back on top of the stack.
                bindingContext.PopParent();
                resources.Add(largeVariantStyle);

                // For ":image-only" the attached IsLabelVisible flag on the control itself is
                // cleared instead of hiding a template part directly.
                resources.Add(new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":image-only"), Setters =
                    {
                        new global::Avalonia.Styling.Setter { Property = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarControlService.IsLabelVisibleProperty, Value = false, },
                    }, });
                // For ":label-only" the icon part is hidden and the label's margin is reset to
                // zero, so the label alone fills the button.
                resources.Add(new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":label-only"), Children =
                    {
                        new global::Avalonia.Styling.Style
                        {
                            Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IconPresenter)), "image"),
                            Setters =
                            {
                                new global::Avalonia.Styling.Setter { Property = global::Avalonia.Visual.IsVisibleProperty, Value = false, },
                            },
                        },
                        new global::Avalonia.Styling.Style
                        {
                            Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.TwoLineLabel)), "label"),
                            Setters =
                            {
                                new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.MarginProperty, Value = new Thickness (0, 0, 0, 0), },
                            },
                        },
                    }, });
                // Matches when IsInRibbonQuickAccessToolBar is true, the exact opposite of the
                // large-variant condition, so the two never apply together. It clears
                // IsLabelVisible and the control margin, moves the icon to row 1 with no margin,
                // and hides both "label" and "fauxLabel", leaving an icon-only button.
                resources.Add(new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.PropertyEquals(global::Avalonia.Styling.Selectors.Nesting(null), global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarControlService.IsInRibbonQuickAccessToolBarProperty, true), Setters =
                    {
                        new global::Avalonia.Styling.Setter { Property = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarControlService.IsLabelVisibleProperty, Value = false, },
                        new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.MarginProperty, Value = new Thickness (0, 0, 0, 0), },
                    }, Children =
                    {
                        new global::Avalonia.Styling.Style
                        {
                            Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IconPresenter)), "image"),
                            Setters =
                            {
                                new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Grid.RowProperty, Value = 1, },
                                new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.MarginProperty, Value = new Thickness (0, 0, 0, 0), },
                            },
                        },
                        new global::Avalonia.Styling.Style
                        {
                            Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.TwoLineLabel)), "label"),
                            Setters =
                            {
                                new global::Avalonia.Styling.Setter { Property = global::Avalonia.Visual.IsVisibleProperty, Value = false, },
                            },
                        },
                        new global::Avalonia.Styling.Style
                        {
                            Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(Avalonia.Controls.TextBlock)), "fauxLabel"),
                            Setters =
                            {
                                new global::Avalonia.Styling.Setter { Property = global::Avalonia.Visual.IsVisibleProperty, Value = false, },
                            },
                        },
                    }, });

                // The selector is the nesting target with ":focus-within" but not ":pointerover",
                // then the template Border named "border". Focus inside the button with no pointer
                // over it gets the hover background, though, unlike the pointer-over style, the
                // border brush is left unchanged.
                var focusWithinStyle = new global::Avalonia.Styling.Style();
                bindingContext.PushParent(focusWithinStyle);
                focusWithinStyle.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Not(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":focus-within"), global::Avalonia.Styling.Selectors.Class(null, ":pointerover"))), typeof(Avalonia.Controls.Border)), "border");
                // The same MouseOverBackgroundPrimary resource as the pointer-over style, so focus
                // and hover fill the border identically.
                focusWithinStyle.Add(CreateProvidedSetter(bindingContext, global::Avalonia.Controls.Border.BackgroundProperty, context => new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.MouseOverBackgroundPrimary).ProvideValue(context)));
                bindingContext.PopParent();
                resources.Add(focusWithinStyle);

                var pointerOverStyle = new global::Avalonia.Styling.Style();
                bindingContext.PushParent(pointerOverStyle);
                // Pointer-over changes both the background and the border brush of the template's
                // "border" part, replacing the transparent base brushes.
                pointerOverStyle.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":pointerover")), typeof(Avalonia.Controls.Border)), "border");
                pointerOverStyle.Add(CreateProvidedSetter(bindingContext, global::Avalonia.Controls.Border.BackgroundProperty, context => new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.MouseOverBackgroundPrimary).ProvideValue(context)));
                pointerOverStyle.Add(CreateProvidedSetter(bindingContext, global::Avalonia.Controls.Border.BorderBrushProperty, context => new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.MouseOverBorderPrimary).ProvideValue(context)));
                bindingContext.PopParent();
                resources.Add(pointerOverStyle);

                var pressedStyle = new global::Avalonia.Styling.Style();
                bindingContext.PushParent(pressedStyle);
                // An Or of two selectors, so the pressed brushes are used both while the button is
                // ":pressed" and while it is ":flyout-open"; an open flyout keeps the button
                // looking pressed after the pointer is released. It is added after the
                // pointer-over style, so when both match the pressed brushes take effect.
                pressedStyle.Selector = global::Avalonia.Styling.Selectors.Or(global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":pressed")), typeof(Avalonia.Controls.Border)), "border"), global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":flyout-open")), typeof(Avalonia.Controls.Border)), "border"));
                pressedStyle.Add(CreateProvidedSetter(bindingContext, global::Avalonia.Controls.Border.BackgroundProperty, context => new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.PressedBackgroundPrimary).ProvideValue(context)));
                pressedStyle.Add(CreateProvidedSetter(bindingContext, global::Avalonia.Controls.Border.BorderBrushProperty, context => new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.PressedBorderPrimary).ProvideValue(context)));
                bindingContext.PopParent();
                resources.Add(pressedStyle);

                var disabledStyle = new global::Avalonia.Styling.Style();
                bindingContext.PushParent(disabledStyle);
                // Targets the same "border" part when the control carries ":disabled".
                disabledStyle.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":disabled")), typeof(Avalonia.Controls.Border)), "border");
                // TextElement.Foreground is an inherited attached property, so setting it on the
                // border gives the disabled foreground to text inside it rather than to the border
                // itself.
                disabledStyle.Add(CreateProvidedSetter(bindingContext, global::Avalonia.Controls.Documents.TextElement.ForegroundProperty, context => new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.DisabledForeground).ProvideValue(context)));
                bindingContext.PopParent();
                resources.Add(disabledStyle);

                // Undoes the root push of the theme, leaving the context's parent stack as it was
                // when the method started.
                bindingContext.PopParent();
                return resources;
            }

            /// <summary>
            /// Builds one setter whose value comes from a markup extension. The setter is pushed as
            /// parent, the target property is set only for the duration of the provideValue call,
            /// and both are undone before the setter is returned.
            /// </summary>
            private static global::Avalonia.Styling.Setter CreateProvidedSetter(XamlIlContext.Context<global::Avalonia.Styling.Styles> context, global::Avalonia.AvaloniaProperty property, global::System.Func<global::System.IServiceProvider, object> provideValue)
            {
                var setter = new global::Avalonia.Styling.Setter();
                // Pushing the setter first means that an extension inspecting its parent during
                // ProvideValue finds this setter on top of the stack.
                context.PushParent(setter);
                setter.Property = property;
                // Assigned immediately before the call and reset to null right after it, so a
                // later extension call never sees a value left over from this one.
                context.ProvideTargetProperty = XamlIlHelpers.ic();
                // The context itself is passed as the IServiceProvider, which is why the lambdas
                // at every call site forward their argument straight to ProvideValue.
                var value = provideValue(context);
                context.ProvideTargetProperty = null;
                // The value is stored only after the target property has been cleared. Popping
                // next restores the stack for the caller, so the caller's push and pop counts are
                // unaffected by this helper.
                setter.Value = value;
                context.PopParent();
                return setter;
            }
        }
    }
}
