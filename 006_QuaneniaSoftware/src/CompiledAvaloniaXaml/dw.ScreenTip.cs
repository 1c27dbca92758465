/*
 * Builds the control theme for the ScreenTip control and returns it as an object. Its base setters
 * take background, border, corner radius, foreground, font family, font size and padding from
 * theme resources. They fix font style, font weight and content alignment as constants, give
 * ComplexContentWidth a scaled value, and install a control template whose content comes later
 * from Build_120. Three nested styles then react to pairs of the HasHeader, HasContent and
 * HasFooter flags: each binds Width to ComplexContentWidth and adjusts named parts of the
 * template. One context is shared by every step; its parent stack is pushed before and popped
 * after each object whose value comes from a markup extension.
 */
namespace CompiledAvaloniaXaml {
    public partial class dw {
        private partial class XamlClosure_1 {
            /// <summary>
            /// Returns the populated ControlTheme. The method is unsafe because the template setter
            /// takes the address of Build_120 as a function pointer. CreateContext wraps the given
            /// service provider, and the resulting context is what every ProvideValue call below
            /// receives.
            /// </summary>
            public static unsafe object Build_119(global::System.IServiceProvider serviceProvider) {
                // The one context for the whole build. Its parent stack is back to its starting
                // depth on return, because the method makes eighteen PushParent calls and eighteen
                // matching PopParent calls.
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(serviceProvider);
                {
                    // XamlIlTypes00, XamlIlReturn, XamlIlTypes04 and XamlIlTypes05 all refer to
                    // this one theme instance. Every setter and nested style added through any of
                    // these names lands on the returned object.
                    global::Avalonia.Styling.ControlTheme XamlIlTypes00 = new global::Avalonia.Styling.ControlTheme();
                    global::Avalonia.Styling.ControlTheme XamlIlReturn = XamlIlTypes00;
                    // The theme sits at the bottom of the parent stack for the whole method and is
                    // popped only just before the return.
                    context.PushParent(XamlIlReturn);
                    // TargetType limits the theme to ScreenTip. The selectors built later from
                    // Nesting(null) refer back to this target control.
                    XamlIlTypes00.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.ScreenTip);
                    global::Avalonia.Styling.ControlTheme XamlIlTypes04 = XamlIlTypes00;
                    global::Avalonia.Styling.ControlTheme XamlIlTypes05 = XamlIlTypes00;
                    // Each resource-backed setter follows the same steps. Create the setter, push
                    // it, assign the property, and let the extension produce the value while the
                    // setter is the current parent. Then pop the setter and add it to the theme.
                    global::Avalonia.Styling.Setter XamlIlTypes06 = new global::Avalonia.Styling.Setter();
                    global::Avalonia.Styling.Setter XamlIlTypes07 = XamlIlTypes06;
                    // The setter is pushed so that it is the top parent while the extension below
                    // resolves its value.
                    context.PushParent(XamlIlTypes07);
                    XamlIlTypes07.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                    global::Avalonia.Styling.Setter XamlIlTypes09 = XamlIlTypes07;
                    // The extension's constructor receives a ThemeResourceKind written as a cast
                    // number, and its ProvideValue turns that kind into the setter's value. The
                    // following resource setters repeat this shape with other kind values.
                    global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension XamlIlTypes10 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(((global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)536));
                    XamlIlContext.Context<global::Avalonia.Styling.Styles> XamlIlTypes11 = context;
                    // ProvideTargetProperty holds the result of ic() only around the ProvideValue
                    // call and is reset to null straight after. A later setter's extension never
                    // sees a leftover target property from this one.
                    context.ProvideTargetProperty = XamlIlHelpers.ic();
                    object XamlIlTypes13 = XamlIlTypes10.ProvideValue(XamlIlTypes11);
                    context.ProvideTargetProperty = null;
                    // The extension's result is stored as returned, with no cast or conversion to
                    // a brush at this point.
                    XamlIlTypes09.Value = (object)(XamlIlTypes13);
                    // Popped before the setter is added to the theme, so the stack holds only the
                    // theme again when the next setter starts.
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)XamlIlTypes05).Add((global::Avalonia.Styling.SetterBase)XamlIlTypes06);
                    global::Avalonia.Styling.Setter XamlIlTypes14 = new global::Avalonia.Styling.Setter();
                    // XamlIlTypes07 is reused as the working variable for every new setter. Named
                    // aliases such as borderBrushSetter point at the same instance, so assigning
                    // through either affects the one setter.
                    XamlIlTypes07 = XamlIlTypes14;
                    context.PushParent(XamlIlTypes07);
                    // The border brush takes the same resource path as the background, only with a
                    // different kind.
                    XamlIlTypes07.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty;
                    global::Avalonia.Styling.Setter borderBrushSetter = XamlIlTypes07;
                    global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension XamlIlTypes16 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(((global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)537));
                    XamlIlContext.Context<global::Avalonia.Styling.Styles> borderBrushContext = context;
                    context.ProvideTargetProperty = XamlIlHelpers.ic();
                    object XamlIlTypes18 = XamlIlTypes16.ProvideValue(borderBrushContext);
                    context.ProvideTargetProperty = null;
                    borderBrushSetter.Value = (object)(XamlIlTypes18);
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)XamlIlTypes05).Add((global::Avalonia.Styling.SetterBase)XamlIlTypes14);
                    global::Avalonia.Styling.Setter XamlIlTypes19 = new global::Avalonia.Styling.Setter();
                    XamlIlTypes07 = XamlIlTypes19;
                    context.PushParent(XamlIlTypes07);
                    // The border thickness also comes from a theme resource rather than a literal
                    // Thickness, so it follows whatever that resource yields.
                    XamlIlTypes07.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty;
                    global::Avalonia.Styling.Setter XamlIlTypes21 = XamlIlTypes07;
                    global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension XamlIlTypes22 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(((global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)538));
                    XamlIlContext.Context<global::Avalonia.Styling.Styles> borderThicknessContext = context;
                    context.ProvideTargetProperty = XamlIlHelpers.ic();
                    object XamlIlTypes24 = XamlIlTypes22.ProvideValue(borderThicknessContext);
                    context.ProvideTargetProperty = null;
                    XamlIlTypes21.Value = (object)(XamlIlTypes24);
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)XamlIlTypes05).Add((global::Avalonia.Styling.SetterBase)XamlIlTypes19);
                    global::Avalonia.Styling.Setter XamlIlTypes25 = new global::Avalonia.Styling.Setter();
                    XamlIlTypes07 = XamlIlTypes25;
                    context.PushParent(XamlIlTypes07);
                    // The corner radius comes from a theme resource; the ScreenTip's template is
                    // not styled for rounding anywhere else here.
                    XamlIlTypes07.Property = global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty;
                    global::Avalonia.Styling.Setter XamlIlTypes27 = XamlIlTypes07;
                    global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension XamlIlTypes28 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(((global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)539));
                    XamlIlContext.Context<global::Avalonia.Styling.Styles> cornerRadiusContext = context;
                    context.ProvideTargetProperty = XamlIlHelpers.ic();
                    object XamlIlTypes30 = XamlIlTypes28.ProvideValue(cornerRadiusContext);
                    context.ProvideTargetProperty = null;
                    XamlIlTypes27.Value = (object)(XamlIlTypes30);
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)XamlIlTypes05).Add((global::Avalonia.Styling.SetterBase)XamlIlTypes25);
                    global::Avalonia.Styling.Setter XamlIlTypes31 = new global::Avalonia.Styling.Setter();
                    XamlIlTypes07 = XamlIlTypes31;
                    context.PushParent(XamlIlTypes07);
                    // The foreground brush comes from a resource like the background, so text
                    // color and fill can be themed together.
                    XamlIlTypes07.Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty;
                    global::Avalonia.Styling.Setter XamlIlTypes33 = XamlIlTypes07;
                    global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension XamlIlTypes34 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(((global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)540));
                    XamlIlContext.Context<global::Avalonia.Styling.Styles> foregroundContext = context;
                    context.ProvideTargetProperty = XamlIlHelpers.ic();
                    object XamlIlTypes36 = XamlIlTypes34.ProvideValue(foregroundContext);
                    context.ProvideTargetProperty = null;
                    XamlIlTypes33.Value = (object)(XamlIlTypes36);
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)XamlIlTypes05).Add((global::Avalonia.Styling.SetterBase)XamlIlTypes31);
                    global::Avalonia.Styling.Setter XamlIlTypes37 = new global::Avalonia.Styling.Setter();
                    XamlIlTypes07 = XamlIlTypes37;
                    context.PushParent(XamlIlTypes07);
                    XamlIlTypes07.Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontFamilyProperty;
                    global::Avalonia.Styling.Setter XamlIlTypes39 = XamlIlTypes07;
                    // Font family and font size use the same ThemeResourceExtension path. Only the
                    // kind values passed to the constructor differ from the other setters.
                    global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension XamlIlTypes40 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(((global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)6));
                    XamlIlContext.Context<global::Avalonia.Styling.Styles> fontFamilyContext = context;
                    context.ProvideTargetProperty = XamlIlHelpers.ic();
                    object XamlIlTypes42 = XamlIlTypes40.ProvideValue(fontFamilyContext);
                    context.ProvideTargetProperty = null;
                    XamlIlTypes39.Value = (object)(XamlIlTypes42);
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)XamlIlTypes05).Add((global::Avalonia.Styling.SetterBase)XamlIlTypes37);
                    global::Avalonia.Styling.Setter XamlIlTypes43 = new global::Avalonia.Styling.Setter();
                    XamlIlTypes07 = XamlIlTypes43;
                    context.PushParent(XamlIlTypes07);
                    XamlIlTypes07.Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontSizeProperty;
                    global::Avalonia.Styling.Setter XamlIlTypes45 = XamlIlTypes07;
                    global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension XamlIlTypes46 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(((global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)11));
                    XamlIlContext.Context<global::Avalonia.Styling.Styles> fontSizeContext = context;
                    context.ProvideTargetProperty = XamlIlHelpers.ic();
                    object XamlIlTypes48 = XamlIlTypes46.ProvideValue(fontSizeContext);
                    context.ProvideTargetProperty = null;
                    XamlIlTypes45.Value = (object)(XamlIlTypes48);
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)XamlIlTypes05).Add((global::Avalonia.Styling.SetterBase)XamlIlTypes43);
                    // This setter and the next three hold constant values and need no markup
                    // extension, so they skip the PushParent, target-property and PopParent steps
                    // entirely.
                    global::Avalonia.Styling.Setter XamlIlTypes49 = new global::Avalonia.Styling.Setter();
                    XamlIlTypes49.Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontStyleProperty;
                    // Font style and weight on the control are fixed to Normal here rather than
                    // read from a resource. Nested styles below override the weight only on the
                    // header presenter.
                    XamlIlTypes49.Value = (object)(global::Avalonia.Media.FontStyle.Normal);
                    ((global::Avalonia.Styling.StyleBase)XamlIlTypes05).Add((global::Avalonia.Styling.SetterBase)XamlIlTypes49);
                    global::Avalonia.Styling.Setter XamlIlTypes50 = new global::Avalonia.Styling.Setter();
                    XamlIlTypes50.Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontWeightProperty;
                    XamlIlTypes50.Value = (object)(global::Avalonia.Media.FontWeight.Normal);
                    ((global::Avalonia.Styling.StyleBase)XamlIlTypes05).Add((global::Avalonia.Styling.SetterBase)XamlIlTypes50);
                    global::Avalonia.Styling.Setter XamlIlTypes51 = new global::Avalonia.Styling.Setter();
                    XamlIlTypes07 = XamlIlTypes51;
                    context.PushParent(XamlIlTypes07);
                    // ComplexContentWidth is a ScreenTip property. The three conditional styles
                    // below bind the control's Width to it, so the value set here becomes the
                    // tip's width whenever two of its parts are present.
                    XamlIlTypes07.Property = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.ScreenTip.ComplexContentWidthProperty;
                    global::Avalonia.Styling.Setter XamlIlTypes53 = XamlIlTypes07;
                    // The expression string is passed to ScaledDoubleExtension unchanged. How it
                    // is parsed and scaled is decided inside that extension's ProvideValue, which
                    // runs with this setter as the current parent.
                    global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledDoubleExtension XamlIlTypes54 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledDoubleExtension("20+150");
                    XamlIlContext.Context<global::Avalonia.Styling.Styles> contentWidthContext = context;
                    context.ProvideTargetProperty = XamlIlHelpers.ic();
                    object XamlIlTypes56 = XamlIlTypes54.ProvideValue(contentWidthContext);
                    context.ProvideTargetProperty = null;
                    XamlIlTypes53.Value = (object)(XamlIlTypes56);
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)XamlIlTypes05).Add((global::Avalonia.Styling.SetterBase)XamlIlTypes51);
                    global::Avalonia.Styling.Setter XamlIlTypes57 = new global::Avalonia.Styling.Setter();
                    XamlIlTypes07 = XamlIlTypes57;
                    context.PushParent(XamlIlTypes07);
                    // The padding comes from a resource kind, in the same way as the border and
                    // corner settings above.
                    XamlIlTypes07.Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty;
                    global::Avalonia.Styling.Setter XamlIlTypes59 = XamlIlTypes07;
                    global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension XamlIlTypes60 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(((global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)542));
                    XamlIlContext.Context<global::Avalonia.Styling.Styles> paddingContext = context;
                    context.ProvideTargetProperty = XamlIlHelpers.ic();
                    object XamlIlTypes62 = XamlIlTypes60.ProvideValue(paddingContext);
                    context.ProvideTargetProperty = null;
                    XamlIlTypes59.Value = (object)(XamlIlTypes62);
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)XamlIlTypes05).Add((global::Avalonia.Styling.SetterBase)XamlIlTypes57);
                    global::Avalonia.Styling.Setter XamlIlTypes63 = new global::Avalonia.Styling.Setter();
                    // HorizontalContentAlignment and VerticalContentAlignment are ContentControl
                    // properties, set here as plain enum values: Left and Center.
                    XamlIlTypes63.Property = global::Avalonia.Controls.ContentControl.HorizontalContentAlignmentProperty;
                    XamlIlTypes63.Value = (object)(global::Avalonia.Layout.HorizontalAlignment.Left);
                    ((global::Avalonia.Styling.StyleBase)XamlIlTypes05).Add((global::Avalonia.Styling.SetterBase)XamlIlTypes63);
                    global::Avalonia.Styling.Setter XamlIlTypes64 = new global::Avalonia.Styling.Setter();
                    XamlIlTypes64.Property = global::Avalonia.Controls.ContentControl.VerticalContentAlignmentProperty;
                    XamlIlTypes64.Value = (object)(global::Avalonia.Layout.VerticalAlignment.Center);
                    ((global::Avalonia.Styling.StyleBase)XamlIlTypes05).Add((global::Avalonia.Styling.SetterBase)XamlIlTypes64);
                    global::Avalonia.Styling.Setter XamlIlTypes65 = new global::Avalonia.Styling.Setter();
                    XamlIlTypes07 = XamlIlTypes65;
                    context.PushParent(XamlIlTypes07);
                    // The Template setter holds a ControlTemplate. The template is pushed as a
                    // further parent, so while its content factory is created the stack reads
                    // theme, then setter, then template.
                    XamlIlTypes07.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
                    global::Avalonia.Styling.Setter templateSetter = XamlIlTypes07;
                    global::Avalonia.Markup.Xaml.Templates.ControlTemplate template = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
                    global::Avalonia.Markup.Xaml.Templates.ControlTemplate XamlIlTypes67 = template;
                    context.PushParent(XamlIlTypes67);
                    // The template content is not built here. DeferredTransformationFactoryV3
                    // receives the address of Build_120 together with the current context, and the
                    // control tree comes from Build_120 only when that factory is invoked. The
                    // cast needs Build_120 to take an IServiceProvider and return object.
                    XamlIlTypes67.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)(&Build_120), context);
                    // The template is popped first and its setter second, unwinding the two pushes
                    // in reverse order.
                    context.PopParent();
                    templateSetter.Value = (object)(template);
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)XamlIlTypes05).Add((global::Avalonia.Styling.SetterBase)XamlIlTypes65);
                    // First conditional style. It applies only while HasHeader and HasContent are
                    // both true.
                    global::Avalonia.Styling.ControlTheme headerContentParent = XamlIlTypes04;
                    global::Avalonia.Styling.Style XamlIlTypes69 = new global::Avalonia.Styling.Style();
                    global::Avalonia.Styling.Style currentStyle = XamlIlTypes69;
                    context.PushParent(currentStyle);
                    // PropertyEquals wraps PropertyEquals, which wraps Nesting(null), so all three
                    // conditions test the themed ScreenTip itself. HasHeader must equal true and
                    // HasContent must equal true. If either flag is false, none of this style's
                    // setters or child styles apply.
                    currentStyle.Selector = global::Avalonia.Styling.Selectors.PropertyEquals(global::Avalonia.Styling.Selectors.PropertyEquals(global::Avalonia.Styling.Selectors.Nesting(null), global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.ScreenTip.HasHeaderProperty, true), global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.ScreenTip.HasContentProperty, true);
                    // headerContentStyle and headerContentStyleBase are the same style instance;
                    // one name is used to add the child style, the other to add the setter.
                    global::Avalonia.Styling.Style headerContentStyle = currentStyle;
                    global::Avalonia.Styling.Style headerContentStyleBase = currentStyle;
                    global::Avalonia.Styling.Setter headerContentWidthSetter = new global::Avalonia.Styling.Setter();
                    XamlIlTypes07 = headerContentWidthSetter;
                    context.PushParent(XamlIlTypes07);
                    // Width is bound rather than given a fixed number, so it follows later changes
                    // to ComplexContentWidth while the condition holds.
                    XamlIlTypes07.Property = global::Avalonia.Layout.Layoutable.WidthProperty;
                    global::Avalonia.Styling.Setter XamlIlTypes72 = XamlIlTypes07;
                    // The compiled path starts at Self, so the binding source is the ScreenTip the
                    // setter is applied to. It reads that control's ComplexContentWidth through an
                    // Avalonia property accessor. For example, with HasHeader and HasContent true
                    // and ComplexContentWidth at 200, Width becomes 200; if ComplexContentWidth
                    // later changes, Width follows.
                    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension XamlIlTypes73 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Self().Property(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.ScreenTip.ComplexContentWidthProperty, (global::System.Func<global::System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).Build());
                    XamlIlContext.Context<global::Avalonia.Styling.Styles> headerContentWidthContext = context;
                    context.ProvideTargetProperty = XamlIlHelpers.ic();
                    // The binding extension's ProvideValue runs with the width setter as the
                    // current parent and the target property from ic() set.
                    object XamlIlTypes75 = XamlIlTypes73.ProvideValue(headerContentWidthContext);
                    context.ProvideTargetProperty = null;
                    XamlIlTypes72.Value = (object)(XamlIlTypes75);
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)headerContentStyleBase).Add((global::Avalonia.Styling.SetterBase)headerContentWidthSetter);
                    global::Avalonia.Styling.Style XamlIlTypes76 = new global::Avalonia.Styling.Style();
                    // Read the selector from the inside out: a ContentPresenter named
                    // headerPresenter that lives inside the template of the nesting control. An
                    // element with that name outside the template, or one of another type, does
                    // not match.
                    XamlIlTypes76.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(global::Avalonia.Controls.Presenters.ContentPresenter)), "headerPresenter");
                    global::Avalonia.Styling.Style headerPresenterStyle = XamlIlTypes76;
                    ((global::Avalonia.Styling.StyleBase)headerPresenterStyle).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter {
                        // Thickness takes left, top, right and bottom, so the header presenter
                        // gets a gap of 3 below it and none on its other sides. The gap appears
                        // only when header and content are both present.
                        Property = global::Avalonia.Layout.Layoutable.MarginProperty,
                        Value = (object)(new global::Avalonia.Thickness(0, (double)0, (double)0, (double)3))
                    });
                    ((global::Avalonia.Styling.StyleBase)headerPresenterStyle).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter {
                        // TextElement.FontWeight is set on the presenter, so text inside the
                        // header inherits SemiBold. This overrides, for the header only, the
                        // Normal weight that the base theme sets on the control.
                        Property = global::Avalonia.Controls.Documents.TextElement.FontWeightProperty,
                        Value = (object)(global::Avalonia.Media.FontWeight.SemiBold)
                    });
                    ((global::Avalonia.Styling.StyleBase)headerContentStyle).Add((global::Avalonia.Styling.IStyle)(XamlIlTypes76));
                    // Pops the header-and-content style. Its child presenter style was never
                    // pushed, because its setters hold constant values.
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)headerContentParent).Add((global::Avalonia.Styling.IStyle)(XamlIlTypes69));
                    // Second conditional style, for HasHeader and HasFooter both true. It repeats
                    // the Width binding, so with all three flags true, all three styles apply the
                    // same binding to Width.
                    global::Avalonia.Styling.ControlTheme headerFooterParent = XamlIlTypes04;
                    global::Avalonia.Styling.Style XamlIlTypes77 = new global::Avalonia.Styling.Style();
                    currentStyle = XamlIlTypes77;
                    context.PushParent(currentStyle);
                    // Worked case: with all three flags true, every conditional style matches. The
                    // header gets the bottom gap and SemiBold, the footer presenter and the
                    // separator are both made visible, and Width follows ComplexContentWidth.
                    currentStyle.Selector = global::Avalonia.Styling.Selectors.PropertyEquals(global::Avalonia.Styling.Selectors.PropertyEquals(global::Avalonia.Styling.Selectors.Nesting(null), global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.ScreenTip.HasHeaderProperty, true), global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.ScreenTip.HasFooterProperty, true);
                    global::Avalonia.Styling.Style headerFooterStyle = currentStyle;
                    global::Avalonia.Styling.Style headerFooterStyleBase = currentStyle;
                    global::Avalonia.Styling.Setter headerFooterWidthSetter = new global::Avalonia.Styling.Setter();
                    XamlIlTypes07 = headerFooterWidthSetter;
                    context.PushParent(XamlIlTypes07);
                    XamlIlTypes07.Property = global::Avalonia.Layout.Layoutable.WidthProperty;
                    global::Avalonia.Styling.Setter XamlIlTypes79 = XamlIlTypes07;
                    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension XamlIlTypes80 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Self().Property(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.ScreenTip.ComplexContentWidthProperty, (global::System.Func<global::System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).Build());
                    XamlIlContext.Context<global::Avalonia.Styling.Styles> headerFooterWidthContext = context;
                    context.ProvideTargetProperty = XamlIlHelpers.ic();
                    object XamlIlTypes82 = XamlIlTypes80.ProvideValue(headerFooterWidthContext);
                    context.ProvideTargetProperty = null;
                    XamlIlTypes79.Value = (object)(XamlIlTypes82);
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)headerFooterStyleBase).Add((global::Avalonia.Styling.SetterBase)headerFooterWidthSetter);
                    global::Avalonia.Styling.Style headerFooterHeaderParent = headerFooterStyle;
                    global::Avalonia.Styling.Style XamlIlTypes83 = new global::Avalonia.Styling.Style();
                    // The selector matches the same headerPresenter as the first style, but this
                    // style sets only SemiBold. The bottom gap of 3 comes from the first style
                    // alone, so a tip with a header and footer but no content gets bold header
                    // text without that gap.
                    XamlIlTypes83.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(global::Avalonia.Controls.Presenters.ContentPresenter)), "headerPresenter");
                    global::Avalonia.Styling.Style headerFooterPresenterStyle = XamlIlTypes83;
                    ((global::Avalonia.Styling.StyleBase)headerFooterPresenterStyle).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter {
                        Property = global::Avalonia.Controls.Documents.TextElement.FontWeightProperty,
                        Value = (object)(global::Avalonia.Media.FontWeight.SemiBold)
                    });
                    ((global::Avalonia.Styling.StyleBase)headerFooterHeaderParent).Add((global::Avalonia.Styling.IStyle)(XamlIlTypes83));
                    global::Avalonia.Styling.Style XamlIlTypes84 = new global::Avalonia.Styling.Style();
                    // The footerPresenter is made visible only under this header-and-footer
                    // condition. With a footer but no header, this setter does not apply.
                    XamlIlTypes84.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(global::Avalonia.Controls.Presenters.ContentPresenter)), "footerPresenter");
                    global::Avalonia.Styling.Style footerPresenterStyle = XamlIlTypes84;
                    ((global::Avalonia.Styling.StyleBase)footerPresenterStyle).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter {
                        Property = global::Avalonia.Visual.IsVisibleProperty,
                        Value = (object)(true)
                    });
                    ((global::Avalonia.Styling.StyleBase)headerFooterStyle).Add((global::Avalonia.Styling.IStyle)(XamlIlTypes84));
                    // Pops the header-and-footer style before it is added to the theme, leaving
                    // only the theme on the stack.
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)headerFooterParent).Add((global::Avalonia.Styling.IStyle)(XamlIlTypes77));
                    // Third conditional style, for HasFooter and HasContent both true. It binds
                    // Width like the other two and shows the footerSeparator rectangle.
                    global::Avalonia.Styling.Style XamlIlTypes85 = new global::Avalonia.Styling.Style();
                    currentStyle = XamlIlTypes85;
                    context.PushParent(currentStyle);
                    // Same nesting shape as the first two selectors: both the footer and content
                    // flags must be true on the themed control.
                    currentStyle.Selector = global::Avalonia.Styling.Selectors.PropertyEquals(global::Avalonia.Styling.Selectors.PropertyEquals(global::Avalonia.Styling.Selectors.Nesting(null), global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.ScreenTip.HasFooterProperty, true), global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.ScreenTip.HasContentProperty, true);
                    global::Avalonia.Styling.Style footerContentStyle = currentStyle;
                    global::Avalonia.Styling.Style footerContentStyleBase = currentStyle;
                    global::Avalonia.Styling.Setter footerContentWidthSetter = new global::Avalonia.Styling.Setter();
                    XamlIlTypes07 = footerContentWidthSetter;
                    context.PushParent(XamlIlTypes07);
                    XamlIlTypes07.Property = global::Avalonia.Layout.Layoutable.WidthProperty;
                    global::Avalonia.Styling.Setter XamlIlTypes87 = XamlIlTypes07;
                    // This binding is identical to the other two conditional Width bindings. Only
                    // the condition that enables it differs.
                    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension XamlIlTypes88 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Self().Property(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.ScreenTip.ComplexContentWidthProperty, (global::System.Func<global::System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>)global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).Build());
                    XamlIlContext.Context<global::Avalonia.Styling.Styles> footerContentWidthContext = context;
                    context.ProvideTargetProperty = XamlIlHelpers.ic();
                    object XamlIlTypes90 = XamlIlTypes88.ProvideValue(footerContentWidthContext);
                    context.ProvideTargetProperty = null;
                    XamlIlTypes87.Value = (object)(XamlIlTypes90);
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)footerContentStyleBase).Add((global::Avalonia.Styling.SetterBase)footerContentWidthSetter);
                    global::Avalonia.Styling.Style XamlIlTypes91 = new global::Avalonia.Styling.Style();
                    // Matches a Rectangle named footerSeparator in the template. Worked case: a
                    // tip with content and a footer but no header matches only this third style.
                    // The separator becomes visible, while the footerPresenter setter from the
                    // second style does not apply.
                    XamlIlTypes91.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Nesting(null)), typeof(global::Avalonia.Controls.Shapes.Rectangle)), "footerSeparator");
                    global::Avalonia.Styling.Style footerSeparatorStyle = XamlIlTypes91;
                    ((global::Avalonia.Styling.StyleBase)footerSeparatorStyle).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter {
                        // A constant true, so this child style needs no parent push and no target
                        // property.
                        Property = global::Avalonia.Visual.IsVisibleProperty,
                        Value = (object)(true)
                    });
                    ((global::Avalonia.Styling.StyleBase)footerContentStyle).Add((global::Avalonia.Styling.IStyle)(XamlIlTypes91));
                    // Pops the footer-and-content style; its separator child style was added
                    // without being pushed.
                    context.PopParent();
                    ((global::Avalonia.Styling.StyleBase)XamlIlTypes05).Add((global::Avalonia.Styling.IStyle)(XamlIlTypes85));
                    // The final pop removes the theme itself, balancing the push made right after
                    // it was created.
                    context.PopParent();
                    // XamlIlReturn is the same instance that every setter and conditional style
                    // was added to through its other names.
                    return XamlIlReturn;
                }
            }
        }
    }
}
