/*
 * Builds the visual themes for the ribbon's application button and its backstage view as Avalonia
 * ControlTheme objects, with setters, resources and templates set up in code. Each builder makes
 * its own context from the service provider. It pushes every object it fills onto the context's
 * parent stack and pops it in reverse order, so markup extensions that resolve during the build
 * can see where they are. The theme builders hand their templates and resources over as function
 * pointers to BuildButtonTemplate, BuildBackstagePanel and the converter builders, which run
 * later. Names registered in the button template are matched by a hover style in the button theme.
 */
using System;

namespace CompiledAvaloniaXaml {
    public partial class CompiledXamlBuilders {
        private partial class BarMenuBuilders {
            /// <summary>
            /// Returns a ControlTheme for RibbonApplicationButton. It holds two deferred converter
            /// resources, plain and resource-driven setters, a control template and one nested
            /// hover style. The caller gets the theme object as a plain object.
            /// </summary>
            public static unsafe object BuildRibbonApplicationButtonTheme(global::System.IServiceProvider provider) {
                // The context carries the service provider, the parent stack and the name scope.
                // The markup extensions below resolve their values through it.
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(provider);
                var __meta = new global::Avalonia.Styling.ControlTheme();
                global::Avalonia.Styling.ControlTheme __root = __meta;
                // The root stays on the parent stack for the whole method and is popped only just
                // before the return. Every push in between is matched by a pop inside its own
                // block, so the stack is back to just the root each time a setter is added.
                context.PushParent(__root);
                global::Avalonia.Styling.ControlTheme __parent = __root;
                global::Avalonia.Controls.ResourceDictionary __parentResourceDictionary = ((global::Avalonia.Styling.StyleBase)__parent).Resources as global::Avalonia.Controls.ResourceDictionary;
                if (__parentResourceDictionary != null) {
                    // Room is reserved for exactly the two deferred entries added next. For
                    // example, an empty dictionary (Count 0) gets capacity 2, which fits both
                    // converter keys without growing. The converters are built only when a lookup
                    // first asks for their key, by BuildHorizontalThicknessConverter2 and
                    // BuildVerticalThicknessConverter2.
                    __parentResourceDictionary.EnsureCapacity(__parentResourceDictionary.Count + 2);
                }
                // TargetType
                __parent.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonApplicationButton);
                // ResourceDictionary.Resources
                ((global::Avalonia.Controls.ResourceDictionary)((global::Avalonia.Styling.StyleBase)__parent).Resources).AddDeferred((object)"HorizontalThicknessConverter", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<global::System.IServiceProvider, object>)&BuildHorizontalThicknessConverter2, context));
                
                ((global::Avalonia.Controls.ResourceDictionary)((global::Avalonia.Styling.StyleBase)__parent).Resources).AddDeferred((object)"VerticalThicknessConverter", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<global::System.IServiceProvider, object>)&BuildVerticalThicknessConverter2, context));
                
                /* Setter */
                ((global::Avalonia.Styling.StyleBase)__parent).Add(new global::Avalonia.Styling.Setter {
                    // Background and border brush both get the same fixed immutable brush. Neither
                    // setter depends on the theme resources, unlike the corner radius and
                    // foreground below.
                    Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty,
                    Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215u),
                });
                /* Setter */
                ((global::Avalonia.Styling.StyleBase)__parent).Add(new global::Avalonia.Styling.Setter {
                    Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty,
                    Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215u),
                });
                /* Setter */
                ((global::Avalonia.Styling.StyleBase)__parent).Add(new global::Avalonia.Styling.Setter {
                    // With ClickMode.Press the button raises Click as soon as the pointer goes
                    // down, rather than on release.
                    Property = global::Avalonia.Controls.Button.ClickModeProperty,
                    Value = global::Avalonia.Controls.ClickMode.Press,
                });
                /* Setter */
                {
                    // Setters whose value comes from a markup extension are built in a block. The
                    // setter is pushed as the current parent so the extension can find the object
                    // it is filling, and it is added to the theme only after its value is set.
                    var __setter = new global::Avalonia.Styling.Setter();
                    context.PushParent(__setter);
                    __setter.Property = global::Avalonia.Controls.ContentControl.ContentProperty;
                    // The binding's path starts at the styled control itself and reads
                    // BarButton.LabelProperty. The button's Content then follows its Label one
                    // way, and changes to Content never flow back into Label.
                    var __binding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder()
                        .Self()
                        .Property(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.LabelProperty, global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                        .Build()) {
                        Mode = global::Avalonia.Data.BindingMode.OneWay,
                    };
                    // The target property tells ProvideValue that the result goes into a setter's
                    // Value, not straight into a control property. It is cleared again right
                    // after, so the next extension does not see a target that belongs to this one.
                    context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                    var __value = __binding.ProvideValue(context);
                    context.ProvideTargetProperty = null;
                    __setter.Value = __value;
                    // This pop matches the push of this setter. Leaving it out would leave the
                    // setter as parent for every later extension in this method.
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)__parent).Add(__setter);
                }
                /* Setter */
                {
                    var __setter = new global::Avalonia.Styling.Setter();
                    context.PushParent(__setter);
                    __setter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty;
                    // The corner radius comes from the theme resource kind HyperlinkCornerRadius
                    // and is resolved against the current context, not written in as a fixed
                    // value.
                    var __extension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.HyperlinkCornerRadius);
                    context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                    var __value = __extension.ProvideValue(context);
                    context.ProvideTargetProperty = null;
                    __setter.Value = __value;
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)__parent).Add(__setter);
                }
                /* Setter */
                {
                    var __setter = new global::Avalonia.Styling.Setter();
                    context.PushParent(__setter);
                    __setter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty;
                    // The foreground uses the HyperlinkForeground theme resource, resolved the
                    // same way as the corner radius above.
                    var __extension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.HyperlinkForeground);
                    context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                    var __value = __extension.ProvideValue(context);
                    context.ProvideTargetProperty = null;
                    __setter.Value = __value;
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)__parent).Add(__setter);
                }
                /* Setter */
                ((global::Avalonia.Styling.StyleBase)__parent).Add(new global::Avalonia.Styling.Setter {
                    // Content is centred horizontally here and vertically further down. The
                    // template passes both alignments to its ContentPresenter through template
                    // bindings.
                    Property = global::Avalonia.Controls.ContentControl.HorizontalContentAlignmentProperty,
                    Value = global::Avalonia.Layout.HorizontalAlignment.Center,
                });
                /* Setter */
                {
                    var __setter = new global::Avalonia.Styling.Setter();
                    context.PushParent(__setter);
                    __setter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty;
                    // The padding string goes to ScaledThicknessExtension as written. In the
                    // template this one Padding value feeds two elements: the outer Border through
                    // HorizontalThicknessConverter and the ContentPresenter through
                    // VerticalThicknessConverter.
                    var __extension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledThicknessExtension("3,1+2,3,1+2");
                    context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                    var __value = __extension.ProvideValue(context);
                    context.ProvideTargetProperty = null;
                    __setter.Value = __value;
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)__parent).Add(__setter);
                }
                /* Setter */
                ((global::Avalonia.Styling.StyleBase)__parent).Add(new global::Avalonia.Styling.Setter {
                    Property = global::Avalonia.Controls.ContentControl.VerticalContentAlignmentProperty,
                    Value = global::Avalonia.Layout.VerticalAlignment.Center,
                });
                /* Setter */
                {
                    var __setter = new global::Avalonia.Styling.Setter();
                    context.PushParent(__setter);
                    // The template setter pushes both the setter and the ControlTemplate. This way
                    // the deferred content factory captures a context whose parent stack includes
                    // them.
                    __setter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
                    var __template = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
                    context.PushParent(__template);
                    // The template holds only a factory that points at BuildButtonTemplate. Its
                    // visual tree is built each time the template is applied, not here.
                    __template.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((IntPtr)(delegate*<global::System.IServiceProvider, object>)&BuildButtonTemplate, context);
                    context.PopParent();
                    __setter.Value = __template;
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)__parent).Add(__setter);
                }
                /* Style */
                {
                    // The nested style is kept in its own local and added to the theme only after
                    // its single setter is in place.
                    var __x0012 = new global::Avalonia.Styling.Style {
                        // Reading the selector from the innermost call outward: the nesting parent
                        // with the :pointerover class, then into its template, then a Border named
                        // PART_SelectionElement. The name has to match the one BuildButtonTemplate
                        // registers, or the style finds nothing.
                        Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":pointerover")), typeof(global::Avalonia.Controls.Border)), "PART_SelectionElement"),
                    };
                    /* Setter */
                    ((global::Avalonia.Styling.StyleBase)__x0012).Add(new global::Avalonia.Styling.Setter {
                        // The selection bar starts hidden in the template. This setter shows it
                        // only while the pointer is over the button.
                        Property = global::Avalonia.Visual.IsVisibleProperty,
                        Value = true,
                    });
                    ((global::Avalonia.Styling.StyleBase)__parent).Add(__x0012);
                }
                // This pops the root pushed at the start, leaving the context's parent stack empty
                // before the theme is returned.
                context.PopParent();
                return __meta;
            }
            /// <summary>
            /// This runs when the "HorizontalThicknessConverter" key is first looked up. It builds
            /// a ThicknessConverter whose Filter combines Sides.Left and Sides.Right. The context
            /// it creates is not passed on.
            /// </summary>
            public static object BuildHorizontalThicknessConverter2(global::System.IServiceProvider provider) {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(provider);
                return new global::QuaneniaSoftware.UI.Avalonia.Controls.Converters.ThicknessConverter {
                    Filter = global::QuaneniaSoftware.UI.Avalonia.Sides.Left | global::QuaneniaSoftware.UI.Avalonia.Sides.Right,
                };
            }
            /// <summary>
            /// This is the counterpart for the "VerticalThicknessConverter" key, with a Filter of
            /// Sides.Top combined with Sides.Bottom.
            /// </summary>
            public static object BuildVerticalThicknessConverter2(global::System.IServiceProvider provider) {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(provider);
                return new global::QuaneniaSoftware.UI.Avalonia.Controls.Converters.ThicknessConverter {
                    Filter = global::QuaneniaSoftware.UI.Avalonia.Sides.Top | global::QuaneniaSoftware.UI.Avalonia.Sides.Bottom,
                };
            }
            /// <summary>
            /// Builds the button's visual tree once for each templated control. An outer Border
            /// holds a MeasureAdjuster, which holds a Panel that stacks a ContentPresenter under a
            /// thin selection Border. Most values are template bindings to the button, and literal
            /// values use Template priority. BeginInit calls open from the outside in, and EndInit
            /// calls close from the inside out.
            /// </summary>
            public static object BuildButtonTemplate(global::System.IServiceProvider provider) {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(provider);
                // The outer Border is the intermediate root, so the context knows which element
                // the template is building while nested extensions resolve.
                context.IntermediateRoot = new global::Avalonia.Controls.Border();
                global::System.ComponentModel.ISupportInitialize __local = (global::System.ComponentModel.ISupportInitialize)context.IntermediateRoot;
                // BeginInit on the root is closed only by the last EndInit before the return. That
                // holds the root in its init state while the whole subtree is attached.
                __local.BeginInit();
                var __parent = (global::Avalonia.Controls.Border)context.IntermediateRoot;
                context.PushParent(__parent);
                var __parent0 = __parent;

                ((global::Avalonia.StyledElement)__parent).Name = "border";
                var __nameScopeRegistrationValue0 = (__parent);
                // Registering "border" in the template's name scope lets code or styles find this
                // element by name inside the template.
                context.AvaloniaNameScope.Register("border", __nameScopeRegistrationValue0);

                // Background
                ((global::Avalonia.AvaloniaObject)__parent0).Bind(global::Avalonia.Controls.Border.BackgroundProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                
                // BorderBrush
                ((global::Avalonia.AvaloniaObject)__parent0).Bind(global::Avalonia.Controls.Border.BorderBrushProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
                
                // BorderThickness
                ((global::Avalonia.AvaloniaObject)__parent0).Bind(global::Avalonia.Controls.Border.BorderThicknessProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
                
                // CornerRadius
                ((global::Avalonia.AvaloniaObject)__parent0).Bind(global::Avalonia.Controls.Border.CornerRadiusProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());
                
                // Padding
                {
                    // Padding uses a TemplateBinding with a converter, not a plain binding. The
                    // binding is pushed as parent so the static resource lookup below resolves in
                    // its place.
                    var __x1 = new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty);
                    context.PushParent(__x1);
                    context.ProvideTargetProperty = XamlIlHelpers.TemplateBindingConverterProperty();
                    // The key must match the one added with AddDeferred in the button theme.
                    // Renaming either one breaks the lookup when the template is applied.
                    var __converter = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((object)"HorizontalThicknessConverter").ProvideValue(context);
                    context.ProvideTargetProperty = null;
                    // This is an explicit cast, so a resource under that key that is not an
                    // IValueConverter throws InvalidCastException here.
                    __x1.Converter = (global::Avalonia.Data.Converters.IValueConverter)__converter;
                    context.PopParent();
                    ((global::Avalonia.AvaloniaObject)__parent0).Bind(global::Avalonia.Controls.Decorator.PaddingProperty, __x1.ProvideValue());
                }
                // Child
                {
                    // The MeasureAdjuster is attached as the Border's child before its own
                    // properties and children are set, while it is still inside BeginInit.
                    var __x2 = new global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster();
                    var __local0 = (global::System.ComponentModel.ISupportInitialize)__x2;
                    __local0.BeginInit();
                    var __value1 = __local0;
                    ((global::Avalonia.Controls.Decorator)__parent0).Child = (global::Avalonia.Controls.Control)__value1;
                    var __parent1 = (global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster)__x2;
                    context.PushParent(__parent1);
                    // VerticalRoundMode is set to RoundMode.Anticipate at Template priority. Like
                    // the other literal values in this template, it does not go in as a local
                    // value.
                    var __parent2 = __parent1;

                    ((global::Avalonia.AvaloniaObject)__parent2).SetValue(global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster.VerticalRoundModeProperty, global::QuaneniaSoftware.RoundMode.Anticipate, global::Avalonia.Data.BindingPriority.Template);
                    // Child
                    {
                        // A Panel does not arrange its children one after another but lets them
                        // overlap. This lets the selection bar sit over the bottom edge of the
                        // content.
                        var __x7 = new global::Avalonia.Controls.Panel();
                        var __local6 = (global::System.ComponentModel.ISupportInitialize)__x7;
                        __local6.BeginInit();
                        var __value7 = __local6;
                        ((global::Avalonia.Controls.Decorator)__parent2).Child = (global::Avalonia.Controls.Control)__value7;
                        var __parent7 = (global::Avalonia.Controls.Panel)__x7;
                        context.PushParent(__parent7);
                        var __parent8 = __parent7;

                        // Children
                        {
                            // Child order matters: the ContentPresenter is added first and the
                            // selection Border second. The bar is therefore drawn on top of the
                            // content.
                            var __x12 = ((global::Avalonia.Controls.Panel)__parent8).Children;
                            // The presenter takes the button's Content, ContentTemplate,
                            // Foreground, alignments and padding, all through template bindings.
                            var __x8 = new global::Avalonia.Controls.Presenters.ContentPresenter();
                            var __local11 = (global::System.ComponentModel.ISupportInitialize)__x8;
                            __local11.BeginInit();
                            var __value12 = __local11;
                            __x12.Add((global::Avalonia.Controls.Control)__value12);
                            var __parent12 = (global::Avalonia.Controls.Presenters.ContentPresenter)__x8;
                            context.PushParent(__parent12);
                            var __parent13 = __parent12;

                            ((global::Avalonia.StyledElement)__parent12).Name = "PART_ContentPresenter";
                            var __nameScopeRegistrationValue6 = (__parent12);
                            // The name "PART_ContentPresenter" is registered in the same name
                            // scope as "border" and "PART_SelectionElement". All three names must
                            // stay distinct within this template.
                            context.AvaloniaNameScope.Register("PART_ContentPresenter", __nameScopeRegistrationValue6);

                            // Content
                            XamlDynamicSetters.SetContentPresenterContent(__parent13, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ContentControl.ContentProperty).ProvideValue());
                            
                            // ContentTemplate
                            ((global::Avalonia.AvaloniaObject)__parent13).Bind(global::Avalonia.Controls.Presenters.ContentPresenter.ContentTemplateProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ContentControl.ContentTemplateProperty).ProvideValue());
                            
                            // Foreground
                            ((global::Avalonia.AvaloniaObject)__parent13).Bind(global::Avalonia.Controls.Presenters.ContentPresenter.ForegroundProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty).ProvideValue());
                            
                            // HorizontalContentAlignment
                            ((global::Avalonia.AvaloniaObject)__parent13).Bind(global::Avalonia.Controls.Presenters.ContentPresenter.HorizontalContentAlignmentProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ContentControl.HorizontalContentAlignmentProperty).ProvideValue());
                            
                            // Padding
                            {
                                // The presenter's padding comes from the same templated Padding as
                                // the outer Border's, but through the VerticalThicknessConverter,
                                // built with the Top and Bottom filter. The Border's uses the Left
                                // and Right filter.
                                var __x16 = new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty);
                                context.PushParent(__x16);
                                context.ProvideTargetProperty = XamlIlHelpers.TemplateBindingConverterProperty();
                                var __converter = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((object)"VerticalThicknessConverter").ProvideValue(context);
                                context.ProvideTargetProperty = null;
                                __x16.Converter = (global::Avalonia.Data.Converters.IValueConverter)__converter;
                                context.PopParent();
                                ((global::Avalonia.AvaloniaObject)__parent13).Bind(global::Avalonia.Controls.Presenters.ContentPresenter.PaddingProperty, __x16.ProvideValue());
                                
                            }
                            // VerticalContentAlignment
                            ((global::Avalonia.AvaloniaObject)__parent13).Bind(global::Avalonia.Controls.Presenters.ContentPresenter.VerticalContentAlignmentProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ContentControl.VerticalContentAlignmentProperty).ProvideValue());
                            
                            context.PopParent();
                            // The presenter's init closes before the selection Border is built,
                            // once every binding on it is in place.
                            __local11.EndInit();
                            // The selection Border is the hover indicator. The button theme's
                            // :pointerover style finds it by name and switches its IsVisible.
                            var __x17 = new global::Avalonia.Controls.Border();
                            var __local15 = (global::System.ComponentModel.ISupportInitialize)__x17;
                            __local15.BeginInit();
                            var __value17 = __local15;
                            __x12.Add((global::Avalonia.Controls.Control)__value17);
                            var __parent17 = (global::Avalonia.Controls.Border)__x17;
                            context.PushParent(__parent17);
                            var __parent18 = __parent17;

                            ((global::Avalonia.StyledElement)__parent18).Name = "PART_SelectionElement";
                            var __nameScopeRegistrationValue12 = (__parent18);
                            context.AvaloniaNameScope.Register("PART_SelectionElement", __nameScopeRegistrationValue12);

                            // Margin
                            {
                                // The margin string goes to ScaledThicknessExtension with
                                // Layoutable.MarginProperty as the target. The result is applied
                                // at Template priority through the dynamic setter.
                                var __extension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledThicknessExtension("0,0,0,1-2");
                                context.ProvideTargetProperty = global::Avalonia.Layout.Layoutable.MarginProperty;
                                var __value = __extension.ProvideValue(context);
                                context.ProvideTargetProperty = null;
                                XamlDynamicSetters.SetLayoutableMargin(__parent18, global::Avalonia.Data.BindingPriority.Template, __value);
                            }
                            // Height
                            ((global::Avalonia.AvaloniaObject)__parent18).SetValue(global::Avalonia.Layout.Layoutable.HeightProperty, 2.0, global::Avalonia.Data.BindingPriority.Template);
                            
                            // Background
                            {
                                // The bar's fill comes from the AccentColor6 theme resource and is
                                // resolved with Border.BackgroundProperty as the target.
                                var __extension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.AccentColor6);
                                context.ProvideTargetProperty = global::Avalonia.Controls.Border.BackgroundProperty;
                                var __value = __extension.ProvideValue(context);
                                context.ProvideTargetProperty = null;
                                XamlDynamicSetters.SetBorderBackground(__parent18, global::Avalonia.Data.BindingPriority.Template, __value);
                            }
                            // CornerRadius
                            {
                                // The bar rounds its corners with DefaultCornerRadius, not with
                                // the button's corner radius.
                                var __extension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.DefaultCornerRadius);
                                context.ProvideTargetProperty = global::Avalonia.Controls.Border.CornerRadiusProperty;
                                var __value = __extension.ProvideValue(context);
                                context.ProvideTargetProperty = null;
                                XamlDynamicSetters.SetBorderCornerRadius(__parent18, global::Avalonia.Data.BindingPriority.Template, __value);
                            }
                            // VerticalAlignment
                            ((global::Avalonia.AvaloniaObject)__parent18).SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Bottom, global::Avalonia.Data.BindingPriority.Template);
                            
                            // IsVisible
                            ((global::Avalonia.AvaloniaObject)__parent18).SetValue(global::Avalonia.Visual.IsVisibleProperty, false, global::Avalonia.Data.BindingPriority.Template);
                            
                            context.PopParent();
                            // The selection Border's init closes once its name, margin, size,
                            // brush, radius, alignment and visibility are all set.
                            __local15.EndInit();
                        }
                        context.PopParent();
                        // The parent stack unwinds in the reverse of how it was built: the Panel
                        // closes here, then the MeasureAdjuster, then the outer Border.
                        __local6.EndInit();
                    }
                    context.PopParent();
                    __local0.EndInit();
                }
                context.PopParent();
                // Closing the root last finishes the template tree. What is returned is the outer
                // Border, through its ISupportInitialize reference.
                __local.EndInit();
                return __local;
            }
            /// <summary>
            /// Returns a ControlTheme for RibbonBackstage. It sets two backgrounds from theme
            /// resources, an items panel, a left tab strip placement and a template. Unlike the
            /// button theme it adds no resources, so it reserves no capacity.
            /// </summary>
            public static unsafe object BuildRibbonBackstageTheme(global::System.IServiceProvider provider) {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(provider);
                var __meta = new global::Avalonia.Styling.ControlTheme();
                global::Avalonia.Styling.ControlTheme __root = __meta;
                context.PushParent(__root);
                global::Avalonia.Styling.ControlTheme __parent = __root;
                
                // TargetType
                __parent.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage);

                /* Setter */
                {
                    var __setter = new global::Avalonia.Styling.Setter();
                    context.PushParent(__setter);
                    __setter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                    // The main background uses the Background theme resource, and the header
                    // background below uses BackgroundMiddle. The two areas can therefore take
                    // different theme colours.
                    var __extension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.Background);
                    context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                    var __value = __extension.ProvideValue(context);
                    context.ProvideTargetProperty = null;
                    __setter.Value = __value;
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)__parent).Add(__setter);
                }
                /* Setter */
                {
                    var __setter = new global::Avalonia.Styling.Setter();
                    context.PushParent(__setter);
                    __setter.Property = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage.HeaderBackgroundProperty;
                    var __extension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.BackgroundMiddle);
                    context.ProvideTargetProperty = XamlIlHelpers.SetterValueProperty();
                    var __value = __extension.ProvideValue(context);
                    context.ProvideTargetProperty = null;
                    __setter.Value = __value;
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)__parent).Add(__setter);
                }
                /* Setter */
                ((global::Avalonia.Styling.StyleBase)__parent).Add(new global::Avalonia.Styling.Setter {
                    Property = global::Avalonia.Controls.ItemsControl.ItemsPanelProperty,
                    Value = new global::Avalonia.Markup.Xaml.Templates.ItemsPanelTemplate {
                        // The items panel template holds only a factory that points at
                        // BuildBackstagePanel. A new RibbonBackstagePanel is made each time the
                        // panel template is used.
                        Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((IntPtr)(delegate*<global::System.IServiceProvider, object>)&BuildBackstagePanel, context),
                    },
                });
                /* Setter */
                ((global::Avalonia.Styling.StyleBase)__parent).Add(new global::Avalonia.Styling.Setter {
                    // TabControl.TabStripPlacementProperty is set to Dock.Left, which places the
                    // tab strip along the left edge.
                    Property = global::Avalonia.Controls.TabControl.TabStripPlacementProperty,
                    Value = global::Avalonia.Controls.Dock.Left,
                });
                /* Setter */
                {
                    var __setter = new global::Avalonia.Styling.Setter();
                    context.PushParent(__setter);
                    __setter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
                    var __template = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
                    context.PushParent(__template);
                    // The template content is deferred to BuildRibbonBackstage. The setter and
                    // template are both pushed first, so that factory captures them on the parent
                    // stack.
                    __template.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((IntPtr)(delegate*<global::System.IServiceProvider, object>)&BuildRibbonBackstage, context);
                    context.PopParent();
                    __setter.Value = __template;
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)__parent).Add(__setter);
                }
                // This pops the backstage theme root, the last item left on this method's stack.
                context.PopParent();
                return __meta;
            }
            /// <summary>
            /// Creates one RibbonBackstagePanel to serve as the backstage items host. It sets no
            /// properties, so the panel keeps its own defaults.
            /// </summary>
            public static object BuildBackstagePanel(global::System.IServiceProvider provider) {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(provider);
                context.IntermediateRoot = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonBackstagePanel();
                global::System.ComponentModel.ISupportInitialize __local = (global::System.ComponentModel.ISupportInitialize)context.IntermediateRoot;
                __local.BeginInit();
                var __value0 = __local;
                // Nothing is set between BeginInit and EndInit here. The pair still runs, so the
                // panel goes through its init cycle the same way as elements built with content.
                __local.EndInit();
                return __value0;
            }
        }
    }
}
