/*
 * Builds the control theme for RibbonTabHeader as a ControlTheme filled with resources, setters
 * and nested styles, and supplies the factories for its two thickness-converter resources.
 * BuildTheme2 creates one XamlIlContext and passes it through every step. Each setter or style
 * whose value must be resolved is pushed as the context's parent before its value is produced and
 * popped afterwards, so the parent stack always matches the nesting being built. Scaled numbers,
 * theme resources and a self binding are resolved on the spot through ProvideValue. The two
 * converters and the template's control tree are stored as deferred factories and built only when
 * requested.
 */
namespace CompiledAvaloniaXaml
{
    public partial class CompiledXamlBuilders
    {
        private partial class BarMenuBuilders
        {
            /// <summary>
            /// Returns a new, fully populated ControlTheme on every call; nothing is cached here.
            /// Setters and nested styles are added to the theme in the order they appear below.
            /// </summary>
            public static unsafe object BuildTheme2(global::System.IServiceProvider P_0)
            {
                // This single context is shared by every nested step below. The deferred factories
                // for the converters and the template also capture it, cast to IServiceProvider,
                // so they run later with this context as their service provider.
                XamlIlContext.Context<global::Avalonia.Styling.Styles> xamlIlContext = CreateContext(P_0);
                global::Avalonia.Styling.ControlTheme rootObject = new global::Avalonia.Styling.ControlTheme();
                global::Avalonia.Styling.ControlTheme contextParent = rootObject;
                // The root is pushed first and popped only just before returning, so every nested
                // push and pop pair sits inside it.
                xamlIlContext.PushParent(contextParent);
                global::Avalonia.Styling.ControlTheme parentForCollectionCapacity = contextParent;
                // The `as` cast gives null when Resources is not a ResourceDictionary, and in that
                // case pre-sizing is simply skipped.
                global::Avalonia.Controls.ResourceDictionary resourceDictionary = (object)((global::Avalonia.Styling.StyleBase)parentForCollectionCapacity).Resources as global::Avalonia.Controls.ResourceDictionary;
                if (resourceDictionary != null)
                {
                    // Reserves room for exactly the two deferred converter entries added next; for
                    // example, a Count of 0 becomes a capacity of 2.
                    resourceDictionary.EnsureCapacity(resourceDictionary.Count + 2);
                }
                // The two resources added next store factories (BuildHorizontalThicknessConverter
                // and BuildVerticalThicknessConverter) under string keys rather than converter
                // instances. The three setters after them hold constant values that need no
                // context, so they are added without pushing a parent.
                parentForCollectionCapacity.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonTabHeader);
                ((global::Avalonia.Controls.ResourceDictionary)((global::Avalonia.Styling.StyleBase)parentForCollectionCapacity).Resources).AddDeferred((global::System.Object)"HorizontalThicknessConverter", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::System.Object>((nint)(delegate*<global::System.IServiceProvider, object>)(&BuildHorizontalThicknessConverter), (System.IServiceProvider)xamlIlContext));
                ((global::Avalonia.Controls.ResourceDictionary)((global::Avalonia.Styling.StyleBase)parentForCollectionCapacity).Resources).AddDeferred((global::System.Object)"VerticalThicknessConverter", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::System.Object>((nint)(delegate*<global::System.IServiceProvider, object>)(&BuildVerticalThicknessConverter), (System.IServiceProvider)xamlIlContext));
                ((global::Avalonia.Styling.StyleBase)parentForCollectionCapacity).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty, Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(0xFFFFFFu) });
                ((global::Avalonia.Styling.StyleBase)parentForCollectionCapacity).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty, Value = new global::Avalonia.CornerRadius(0.0, 0.0, 0.0, 0.0) });
                ((global::Avalonia.Styling.StyleBase)parentForCollectionCapacity).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Layout.Layoutable.MinWidthProperty, Value = 40.0 });
                // MaxPaddingExtent gets its value from ScaledDoubleExtension, so the value is
                // resolved now against the context instead of being stored as a literal.
                global::Avalonia.Styling.ControlTheme styles = parentForCollectionCapacity;
                global::Avalonia.Styling.Setter setter;
                global::Avalonia.Styling.Setter objectSetter;
                {
                    setter = new global::Avalonia.Styling.Setter();
                    objectSetter = setter;
                    // The setter must be on the parent stack while its value is resolved, and its
                    // Property must already be assigned before that happens.
                    xamlIlContext.PushParent(objectSetter);
                    objectSetter.Property = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonTabHeader.MaxPaddingExtentProperty;
                    global::Avalonia.Styling.Setter setter0 = objectSetter;
                    // The extension receives the text "2.5" and converts it itself; nothing is
                    // parsed here.
                    global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledDoubleExtension scaledDoubleExtension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledDoubleExtension("2.5");
                    XamlIlContext.Context<global::Avalonia.Styling.Styles> xamlIlContext0 = xamlIlContext;
                    // ProvideTargetProperty is set from XamlIlHelpers.ic() only for the length of
                    // the ProvideValue call and reset to null right after, so a later extension
                    // never sees a stale target.
                    xamlIlContext.ProvideTargetProperty = XamlIlHelpers.ic();
                    global::System.Object expressionVariable_0val = scaledDoubleExtension.ProvideValue((System.IServiceProvider)xamlIlContext0);
                    xamlIlContext.ProvideTargetProperty = null;
                    global::System.Object enablePushDown = expressionVariable_0val;
                    setter0.Value = enablePushDown;
                    // Pops the setter that was pushed above. The setter is added to the theme only
                    // after its Value has been filled in.
                    xamlIlContext.PopParent();
                }
                ((global::Avalonia.Styling.StyleBase)styles).Add((global::Avalonia.Styling.SetterBase)setter);
                global::Avalonia.Styling.ControlTheme styles0 = parentForCollectionCapacity;
                global::Avalonia.Styling.Setter setter1;
                global::Avalonia.Styling.Setter objectSetter0;
                {
                    setter1 = new global::Avalonia.Styling.Setter();
                    objectSetter0 = setter1;
                    xamlIlContext.PushParent(objectSetter0);
                    objectSetter0.Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty;
                    global::Avalonia.Styling.Setter setter2 = objectSetter0;
                    // Padding comes from the theme's SpacingLarge resource and is resolved with
                    // the same sequence: set the target property, resolve the value, clear the
                    // target property.
                    global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension themeResourceExtension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.SpacingLarge);
                    XamlIlContext.Context<global::Avalonia.Styling.Styles> xamlIlContext1 = xamlIlContext;
                    xamlIlContext.ProvideTargetProperty = XamlIlHelpers.ic();
                    global::System.Object expressionVariable_1avalue = themeResourceExtension.ProvideValue((System.IServiceProvider)xamlIlContext1);
                    xamlIlContext.ProvideTargetProperty = null;
                    global::System.Object obj = expressionVariable_1avalue;
                    setter2.Value = obj;
                    xamlIlContext.PopParent();
                }
                ((global::Avalonia.Styling.StyleBase)styles0).Add((global::Avalonia.Styling.SetterBase)setter1);
                global::Avalonia.Styling.ControlTheme styles1 = parentForCollectionCapacity;
                global::Avalonia.Styling.Setter setter3;
                global::Avalonia.Styling.Setter objectSetter1;
                {
                    setter3 = new global::Avalonia.Styling.Setter();
                    objectSetter1 = setter3;
                    xamlIlContext.PushParent(objectSetter1);
                    objectSetter1.Property = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonTabHeader.ScreenTipHeaderProperty;
                    global::Avalonia.Styling.Setter setter4 = objectSetter1;
                    // ScreenTipHeader binds to the header's own Title. Self() starts the path at
                    // the styled control and Property reads TitleProperty, so a header titled
                    // "Home" shows "Home" as its screen-tip header. The OneWay mode set next makes
                    // changes to Title flow into ScreenTipHeader and never back.
                    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension compiledBindingExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Self().Property((global::Avalonia.Data.Core.IPropertyInfo)global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonTabHeader.TitleProperty, global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).Build());
                    ((global::Avalonia.Data.CompiledBinding)compiledBindingExtension).Mode = global::Avalonia.Data.BindingMode.OneWay;
                    XamlIlContext.Context<global::Avalonia.Styling.Styles> xamlIlContext2 = xamlIlContext;
                    xamlIlContext.ProvideTargetProperty = XamlIlHelpers.ic();
                    global::System.Object expressionVariable_2val = compiledBindingExtension.ProvideValue((System.IServiceProvider)xamlIlContext2);
                    xamlIlContext.ProvideTargetProperty = null;
                    global::System.Object object0 = expressionVariable_2val;
                    setter4.Value = object0;
                    // The setter is popped only after Value is set, so the binding is produced
                    // while the setter is still the innermost parent.
                    xamlIlContext.PopParent();
                }
                ((global::Avalonia.Styling.StyleBase)styles1).Add((global::Avalonia.Styling.SetterBase)setter3);
                global::Avalonia.Styling.ControlTheme styles2 = parentForCollectionCapacity;
                global::Avalonia.Styling.Setter setter5;
                global::Avalonia.Styling.Setter objectSetter2;
                {
                    setter5 = new global::Avalonia.Styling.Setter();
                    objectSetter2 = setter5;
                    xamlIlContext.PushParent(objectSetter2);
                    objectSetter2.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
                    global::Avalonia.Styling.Setter setter6 = objectSetter2;
                    // The ControlTemplate is pushed as a second parent on top of the setter while
                    // its Content is assigned. It is then popped before the setter, keeping the
                    // pops in reverse order of the pushes.
                    global::Avalonia.Markup.Xaml.Templates.ControlTemplate controlTemplate = (global::Avalonia.Markup.Xaml.Templates.ControlTemplate)new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
                    global::Avalonia.Markup.Xaml.Templates.ControlTemplate objectWithProperties = controlTemplate;
                    xamlIlContext.PushParent(objectWithProperties);
                    // Content holds a deferred factory that wraps Build_36 and this context. The
                    // template's control tree is therefore not built here; it is built later, when
                    // the factory is invoked.
                    objectWithProperties.Content = (global::System.Object)global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)(&Build_36), (System.IServiceProvider)xamlIlContext);
                    xamlIlContext.PopParent();
                    global::Avalonia.Markup.Xaml.Templates.ControlTemplate controlTemplate0 = objectWithProperties;
                    setter6.Value = (global::System.Object)controlTemplate0;
                    // The template object itself becomes the setter's Value; Value holds the
                    // template, not controls created from it.
                    xamlIlContext.PopParent();
                }
                ((global::Avalonia.Styling.StyleBase)styles2).Add((global::Avalonia.Styling.SetterBase)setter5);
                global::Avalonia.Styling.ControlTheme styles3 = parentForCollectionCapacity;
                // The selector is ^:not(:truncated). IsLabelVisible is set to true only while the
                // header lacks the :truncated pseudo-class; once the header is truncated, this
                // setter stops applying.
                global::Avalonia.Styling.Style style = new global::Avalonia.Styling.Style { Selector = (global::Avalonia.Styling.Selectors.Not(global::Avalonia.Styling.Selectors.Nesting((global::Avalonia.Styling.Selector)null), global::Avalonia.Styling.Selectors.Class((global::Avalonia.Styling.Selector)null, ":truncated"))) };
                ((global::Avalonia.Styling.StyleBase)style).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarControlService.IsLabelVisibleProperty, Value = (object)true });
                ((global::Avalonia.Styling.StyleBase)styles3).Add((global::Avalonia.Styling.IStyle)style);
                global::Avalonia.Styling.ControlTheme styles4 = parentForCollectionCapacity;
                // The selector is ^:pointerover /template/ Border#PART_SelectionElement. While the
                // pointer is over the header, the templated Border named PART_SelectionElement is
                // made visible.
                global::Avalonia.Styling.Style style0 = new global::Avalonia.Styling.Style { Selector = (global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting((global::Avalonia.Styling.Selector)null), ":pointerover")), typeof(global::Avalonia.Controls.Border)), "PART_SelectionElement")) };
                ((global::Avalonia.Styling.StyleBase)style0).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Visual.IsVisibleProperty, Value = (object)true });
                ((global::Avalonia.Styling.StyleBase)styles4).Add((global::Avalonia.Styling.IStyle)style0);
                global::Avalonia.Styling.ControlTheme styles5 = parentForCollectionCapacity;
                // This is the parent style for ^:selected. Its two child styles are attached to it
                // first, and only then is it added to the theme.
                global::Avalonia.Styling.Style style1 = new global::Avalonia.Styling.Style { Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting((global::Avalonia.Styling.Selector)null), ":selected") };
                // style2 and style3 both refer to the :selected style, while style1 is reused for
                // each child in turn.
                global::Avalonia.Styling.Style style2 = style1;
                global::Avalonia.Styling.Style style3 = style2;
                // The child selector is ^ /template/ TextBlock#normalLabelTextBlock. Because it is
                // nested under :selected, the normal label is hidden only while the header is
                // selected.
                style1 = new global::Avalonia.Styling.Style { Selector = (global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting((global::Avalonia.Styling.Selector)null)), typeof(global::Avalonia.Controls.TextBlock)), "normalLabelTextBlock")) };
                ((global::Avalonia.Styling.StyleBase)style1).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Visual.IsVisibleProperty, Value = (object)false });
                ((global::Avalonia.Styling.StyleBase)style3).Add((global::Avalonia.Styling.IStyle)style1);
                // Second child: when the header is selected, the TextBlock named
                // boldLabelTextBlock gets an opacity of 1.0. A header that is both selected and
                // under the pointer gets these rules together with the PART_SelectionElement rule.
                style1 = new global::Avalonia.Styling.Style { Selector = (global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting((global::Avalonia.Styling.Selector)null)), typeof(global::Avalonia.Controls.TextBlock)), "boldLabelTextBlock")) };
                ((global::Avalonia.Styling.StyleBase)style1).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter { Property = global::Avalonia.Visual.OpacityProperty, Value = (object)1.0 });
                ((global::Avalonia.Styling.StyleBase)style2).Add((global::Avalonia.Styling.IStyle)style1);
                ((global::Avalonia.Styling.StyleBase)styles5).Add((global::Avalonia.Styling.IStyle)style2);
                // The next two styles divide Foreground between enabled non-contextual headers and
                // disabled headers. Only these two styles in the theme set Foreground.
                global::Avalonia.Styling.ControlTheme styles6 = parentForCollectionCapacity;
                global::Avalonia.Styling.Style style4;
                global::Avalonia.Styling.Style objectStyle;
                {
                    style4 = new global::Avalonia.Styling.Style();
                    objectStyle = style4;
                    // The style is pushed as a parent because its setter resolves a theme
                    // resource. It is popped only after that setter has been added to it.
                    xamlIlContext.PushParent(objectStyle);
                    // The selector is ^:not(:contextual):not(:disabled), so the primary foreground
                    // applies only to enabled, non-contextual headers. An enabled contextual
                    // header matches neither this rule nor the :disabled rule below, so this theme
                    // leaves its Foreground unset.
                    objectStyle.Selector = (global::Avalonia.Styling.Selectors.Not(global::Avalonia.Styling.Selectors.Not(global::Avalonia.Styling.Selectors.Nesting((global::Avalonia.Styling.Selector)null), global::Avalonia.Styling.Selectors.Class((global::Avalonia.Styling.Selector)null, ":contextual")), global::Avalonia.Styling.Selectors.Class((global::Avalonia.Styling.Selector)null, ":disabled"))) as global::Avalonia.Styling.Selector;
                    global::Avalonia.Styling.Style style5 = objectStyle;
                    global::Avalonia.Styling.Setter setter7;
                    global::Avalonia.Styling.Setter objectSetter3;
                    {
                        setter7 = new global::Avalonia.Styling.Setter();
                        objectSetter3 = setter7;
                        xamlIlContext.PushParent(objectSetter3);
                        objectSetter3.Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty;
                        global::Avalonia.Styling.Setter setter8 = objectSetter3;
                        // ForegroundPrimaryBrush is resolved while both the style and the setter
                        // are on the parent stack, two levels above the root.
                        global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension themeResourceExtension0 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ForegroundPrimaryBrush);
                        XamlIlContext.Context<global::Avalonia.Styling.Styles> xamlIlContext3 = xamlIlContext;
                        xamlIlContext.ProvideTargetProperty = XamlIlHelpers.ic();
                        global::System.Object expressionVariable_3val = themeResourceExtension0.ProvideValue((System.IServiceProvider)xamlIlContext3);
                        xamlIlContext.ProvideTargetProperty = null;
                        global::System.Object object1 = expressionVariable_3val;
                        setter8.Value = object1;
                        xamlIlContext.PopParent();
                    }
                    ((global::Avalonia.Styling.StyleBase)style5).Add((global::Avalonia.Styling.SetterBase)setter7);
                    xamlIlContext.PopParent();
                }
                ((global::Avalonia.Styling.StyleBase)styles6).Add((global::Avalonia.Styling.IStyle)style4);
                global::Avalonia.Styling.ControlTheme contextObject = parentForCollectionCapacity;
                global::Avalonia.Styling.Style style6;
                global::Avalonia.Styling.Style objectStyle0;
                {
                    style6 = new global::Avalonia.Styling.Style();
                    objectStyle0 = style6;
                    xamlIlContext.PushParent(objectStyle0);
                    // The selector is ^:disabled. A disabled header fails the :not(:disabled) test
                    // above and matches here instead, getting ForegroundDisabledBrush whether or
                    // not it is contextual.
                    objectStyle0.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting((global::Avalonia.Styling.Selector)null), ":disabled") as global::Avalonia.Styling.Selector;
                    global::Avalonia.Styling.Style style7 = objectStyle0;
                    global::Avalonia.Styling.Setter setter9;
                    global::Avalonia.Styling.Setter objectSetter4;
                    {
                        setter9 = new global::Avalonia.Styling.Setter();
                        objectSetter4 = setter9;
                        xamlIlContext.PushParent(objectSetter4);
                        objectSetter4.Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty;
                        global::Avalonia.Styling.Setter setter10 = objectSetter4;
                        // This uses the same resolve sequence as the primary brush, but reads
                        // ForegroundDisabledBrush.
                        global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension themeResourceExtension1 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ForegroundDisabledBrush);
                        XamlIlContext.Context<global::Avalonia.Styling.Styles> xamlIlContext4 = xamlIlContext;
                        xamlIlContext.ProvideTargetProperty = XamlIlHelpers.ic();
                        global::System.Object expressionVariable_4val = themeResourceExtension1.ProvideValue((System.IServiceProvider)xamlIlContext4);
                        xamlIlContext.ProvideTargetProperty = null;
                        global::System.Object object2 = expressionVariable_4val;
                        setter10.Value = object2;
                        xamlIlContext.PopParent();
                    }
                    ((global::Avalonia.Styling.StyleBase)style7).Add((global::Avalonia.Styling.SetterBase)setter9);
                    xamlIlContext.PopParent();
                }
                ((global::Avalonia.Styling.StyleBase)contextObject).Add((global::Avalonia.Styling.IStyle)style6);
                // This final pop matches the root push, leaving the context's parent stack as it
                // was after CreateContext.
                xamlIlContext.PopParent();
                return rootObject;
            }
            /// <summary>
            /// This is the factory behind the "HorizontalThicknessConverter" resource. Each call
            /// returns a new ThicknessConverter whose Filter combines Left and Right by bitwise OR.
            /// </summary>
            public static object BuildHorizontalThicknessConverter(global::System.IServiceProvider _)
            {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> xamlIlContext = CreateContext(_);
                return new global::QuaneniaSoftware.UI.Avalonia.Controls.Converters.ThicknessConverter { Filter = global::QuaneniaSoftware.UI.Avalonia.Sides.Left | global::QuaneniaSoftware.UI.Avalonia.Sides.Right };
            }
            /// <summary>
            /// This is the factory behind the "VerticalThicknessConverter" resource. Each call
            /// returns a new ThicknessConverter whose Filter combines Top and Bottom by bitwise OR.
            /// </summary>
            public static object BuildVerticalThicknessConverter(global::System.IServiceProvider _)
            {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> xamlIlContext = CreateContext(_);
                return new global::QuaneniaSoftware.UI.Avalonia.Controls.Converters.ThicknessConverter { Filter = global::QuaneniaSoftware.UI.Avalonia.Sides.Top | global::QuaneniaSoftware.UI.Avalonia.Sides.Bottom };
            }
        }
    }
}
