/*
 * Builds the control theme for BarSplitMenuItem on top of the BarMenuItem theme. It adds two
 * corner-radius converters as deferred resources, a default template, and nested styles for the
 * large variant, the selected and open states, and the states where the item cannot execute or
 * cannot open its popup. The local helpers share one context `c`, whose parent stack tracks the
 * object being filled, so markup extensions resolve against the right ancestors. Every BeginStyle
 * must be matched by an EndStyle in reverse order so that the stack is empty of this theme's
 * entries when it returns.
 */
namespace CompiledAvaloniaXaml {
    public partial class CompiledXamlBuilders {
        private partial class BarMenuBuilders {
            /// <summary>
            /// Returns the finished ControlTheme `s`. The service provider `b` only seeds the
            /// context used by every nested helper.
            /// </summary>
            public static unsafe object BuildTheme3(global::System.IServiceProvider b) {
                XamlIlContext.Context<Avalonia.Styling.Styles> c = CreateContext(b);
                var s = new global::Avalonia.Styling.ControlTheme();

                // Yields the nesting selector, so each nested style's selector is relative to
                // whatever its enclosing style already matched.
                global::Avalonia.Styling.Selector Nested() => global::Avalonia.Styling.Selectors.Nesting(null);

                // Matches a control of `type` named `name` inside `owner`'s template. For example,
                // (Nested(), TextBlock, "descriptionTextBlock") selects that TextBlock in the
                // styled item's template.
                global::Avalonia.Styling.Selector TemplatePart(global::Avalonia.Styling.Selector owner, global::System.Type type, string name) =>
                    global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(owner), type), name);

                // Pushes the style and leaves it on the stack so its own setters and child styles
                // see it as parent. The caller must close it with EndStyle; nested styles must be
                // ended before their outer style, as openStyle is ended before selectedStyle.
                global::Avalonia.Styling.Style BeginStyle(global::Avalonia.Styling.Selector selector) {
                    var style = new global::Avalonia.Styling.Style();
                    c.PushParent(style);
                    style.Selector = selector;
                    return style;
                }

                // Pops whatever is on top of the stack, so it is only correct when `style` is the
                // most recently begun style still open. It then attaches `style` to `parent`.
                void EndStyle(global::Avalonia.Styling.StyleBase parent, global::Avalonia.Styling.Style style) {
                    c.PopParent();
                    parent.Add(style);
                }

                // Keeps the setter on the parent stack while ThemeResourceExtension resolves its
                // value. ProvideTargetProperty is set only around ProvideValue and cleared
                // afterwards, so a later extension never sees a stale target.
                global::Avalonia.Styling.Setter CreateThemeResourceSetter(global::Avalonia.AvaloniaProperty property, global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind kind) {
                    var setter = new global::Avalonia.Styling.Setter();
                    c.PushParent(setter);
                    setter.Property = property;
                    var extension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(kind);
                    c.ProvideTargetProperty = XamlIlHelpers.ic();
                    object value = extension.ProvideValue(c);
                    c.ProvideTargetProperty = null;
                    setter.Value = value;
                    c.PopParent();
                    return setter;
                }

                // `builder` points to a static function taking an IServiceProvider and returning
                // an object. The template content is deferred, so its controls are created each
                // time the template is applied rather than now. The setter and template are pushed
                // in nesting order and popped in reverse.
                global::Avalonia.Styling.Setter CreateTemplateSetter(nint builder) {
                    var setter = new global::Avalonia.Styling.Setter();
                    c.PushParent(setter);
                    setter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
                    var template = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
                    c.PushParent(template);
                    template.Content = Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>(builder, c);
                    c.PopParent();
                    setter.Value = template;
                    c.PopParent();
                    return setter;
                }

                {
                    // The theme goes on the stack first so that every style and setter below has
                    // it as an ancestor. It is popped just before returning.
                    c.PushParent(s);
                    s.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarSplitMenuItem);
                    // The base theme is looked up as a static resource keyed by the BarMenuItem
                    // type. The cast two lines down throws if that resource is not a ControlTheme.
                    var basedOnExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((object)typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem));
                    c.ProvideTargetProperty = XamlIlHelpers.ig();
                    object basedOn = basedOnExtension.ProvideValue(c);
                    c.ProvideTargetProperty = null;
                    s.BasedOn = (global::Avalonia.Styling.ControlTheme)basedOn;
                    // Reserves room for the two converter entries added next, but only when
                    // Resources is a ResourceDictionary.
                    global::Avalonia.Controls.ResourceDictionary resourceDictionary = s.Resources as global::Avalonia.Controls.ResourceDictionary; if (resourceDictionary != null) { resourceDictionary.EnsureCapacity(resourceDictionary.Count + 2); }
                    var resources = (global::Avalonia.Controls.ResourceDictionary)s.Resources;
                    // AddDeferred stores the builder function, not the converter. The converter is
                    // built on first lookup by its key.
                    resources.AddDeferred((object)"LeftCornerRadiusConverter", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::System.Object>((nint)(delegate*<global::System.IServiceProvider, object>)&BuildLeftCornerRadiusConverter, c));
                    resources.AddDeferred((object)"RightCornerRadiusConverter", Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::System.Object>((nint)(delegate*<global::System.IServiceProvider, object>)&BuildRightCornerRadiusConverter, c));
                    // This is the default template. The :variant-large style below replaces it
                    // with the large template.
                    s.Add(CreateTemplateSetter((nint)(delegate*<global::System.IServiceProvider, object>)&BuildMenuItemTemplate2));

                    // Stays open on the stack through the end of the no-description block,
                    // collecting child styles, and is ended into the theme afterwards.
                    var largeStyle = BeginStyle(global::Avalonia.Styling.Selectors.Class(Nested(), ":variant-large"));
                    largeStyle.Add(CreateTemplateSetter((nint)(delegate*<global::System.IServiceProvider, object>)&BuildLargeMenuItemTemplate));

                    // Within the large variant, the description text uses the unselected brush.
                    // The :selected and :disabled siblings that follow give it different brushes
                    // in those states.
                    var descriptionStyle = BeginStyle(TemplatePart(Nested(), typeof(global::Avalonia.Controls.TextBlock), "descriptionTextBlock"));
                    descriptionStyle.Add(CreateThemeResourceSetter(global::Avalonia.Controls.TextBlock.ForegroundProperty, global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ForegroundStyleUnselectedNoDescriptionBrush));
                    EndStyle(largeStyle, descriptionStyle);

                    var selectedDescriptionStyle = BeginStyle(TemplatePart(global::Avalonia.Styling.Selectors.Class(Nested(), ":selected"), typeof(global::Avalonia.Controls.TextBlock), "descriptionTextBlock"));
                    selectedDescriptionStyle.Add(CreateThemeResourceSetter(global::Avalonia.Controls.TextBlock.ForegroundProperty, global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ForegroundStyleSelectedNoDescriptionBrush));
                    EndStyle(largeStyle, selectedDescriptionStyle);

                    var disabledDescriptionStyle = BeginStyle(TemplatePart(global::Avalonia.Styling.Selectors.Class(Nested(), ":disabled"), typeof(global::Avalonia.Controls.TextBlock), "descriptionTextBlock"));
                    disabledDescriptionStyle.Add(CreateThemeResourceSetter(global::Avalonia.Controls.TextBlock.ForegroundProperty, global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ForegroundStyleDisabledNoDescriptionBrush));
                    EndStyle(largeStyle, disabledDescriptionStyle);

                    // Makes the large header semi-bold. The no-description block below sets it
                    // back to Normal when there is no description.
                    var headerStyle = BeginStyle(TemplatePart(Nested(), typeof(global::Avalonia.Controls.Presenters.ContentPresenter), "headerPresenter"));
                    headerStyle.Add(CreateThemeResourceSetter(global::Avalonia.Controls.Presenters.ContentPresenter.FontWeightProperty, global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.FontWeightStyleSemiBoldBrush));
                    EndStyle(largeStyle, headerStyle);

                    // These styles hold only plain values, so they are built with initializers and
                    // added directly without touching the context stack.
                    var noDescriptionStyle = new global::Avalonia.Styling.Style {
                        // Matches when the item lacks the :has-description pseudo-class. Then the
                        // label panel is centred, the header weight is Normal and the description
                        // is hidden.
                        Selector = global::Avalonia.Styling.Selectors.Not(Nested(), global::Avalonia.Styling.Selectors.Class(null, ":has-description")),
                    };
                    var labelPanelStyle = new global::Avalonia.Styling.Style {
                        Selector = TemplatePart(Nested(), typeof(global::Avalonia.Controls.StackPanel), "labelPanel"),
                    };
                    labelPanelStyle.Add(new global::Avalonia.Styling.Setter {
                        Property = global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty,
                        Value = global::Avalonia.Layout.VerticalAlignment.Center,
                    });
                    noDescriptionStyle.Add(labelPanelStyle);
                    var noDescriptionHeaderStyle = new global::Avalonia.Styling.Style {
                        Selector = TemplatePart(Nested(), typeof(global::Avalonia.Controls.Presenters.ContentPresenter), "headerPresenter"),
                    };
                    noDescriptionHeaderStyle.Add(new global::Avalonia.Styling.Setter {
                        Property = global::Avalonia.Controls.Presenters.ContentPresenter.FontWeightProperty,
                        Value = global::Avalonia.Media.FontWeight.Normal,
                    });
                    noDescriptionStyle.Add(noDescriptionHeaderStyle);
                    var hiddenDescriptionStyle = new global::Avalonia.Styling.Style {
                        Selector = TemplatePart(Nested(), typeof(global::Avalonia.Controls.TextBlock), "descriptionTextBlock"),
                    };
                    hiddenDescriptionStyle.Add(new global::Avalonia.Styling.Setter {
                        Property = global::Avalonia.Visual.IsVisibleProperty,
                        Value = false,
                    });
                    noDescriptionStyle.Add(hiddenDescriptionStyle);
                    // Added before largeStyle is ended, so the no-description rules apply only
                    // inside the large variant.
                    largeStyle.Add(noDescriptionStyle);
                    EndStyle(s, largeStyle);

                    // In the selected state, the popup glyph's Foreground is bound to the
                    // templated parent's Foreground, so the glyph follows the item's own text
                    // colour.
                    var selectedStyle = BeginStyle(global::Avalonia.Styling.Selectors.Class(Nested(), ":selected"));
                    var selectedGlyphStyle = BeginStyle(TemplatePart(Nested(), typeof(global::Avalonia.Controls.ContentControl), "popupGlyphPresenter"));
                    var glyphForegroundSetter = new global::Avalonia.Styling.Setter();
                    c.PushParent(glyphForegroundSetter);
                    glyphForegroundSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty;
                    var foregroundBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension {
                        // The path starts at the templated parent and reads its Foreground
                        // property through the Avalonia property accessor.
                        Path = new global::Avalonia.Data.CompiledBindingPathBuilder()
                            .TemplatedParent()
                            .Property(global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty, global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                            .Build(),
                    };
                    c.ProvideTargetProperty = XamlIlHelpers.ic();
                    global::Avalonia.Data.CompiledBinding glyphForeground = foregroundBinding.ProvideValue(c);
                    c.ProvideTargetProperty = null;
                    glyphForegroundSetter.Value = glyphForeground;
                    c.PopParent();
                    selectedGlyphStyle.Add(glyphForegroundSetter);
                    EndStyle(selectedStyle, selectedGlyphStyle);

                    // Nested inside selectedStyle, so it matches only when the item is both
                    // :selected and :open. The toggle border gets the transient surface brushes,
                    // and the glyph gets the pointer-over foreground.
                    var openStyle = BeginStyle(global::Avalonia.Styling.Selectors.Class(Nested(), ":open"));
                    var popupToggleStyle = BeginStyle(TemplatePart(Nested(), typeof(global::Avalonia.Controls.Border), "PART_PopupToggle"));
                    popupToggleStyle.Add(CreateThemeResourceSetter(global::Avalonia.Controls.Border.BackgroundProperty, global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.TransientSurfaceBackgroundHighBrush));
                    popupToggleStyle.Add(CreateThemeResourceSetter(global::Avalonia.Controls.Border.BorderBrushProperty, global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.TransientSurfaceBorderHighBrush));
                    EndStyle(openStyle, popupToggleStyle);
                    var openGlyphStyle = BeginStyle(TemplatePart(Nested(), typeof(global::Avalonia.Controls.ContentControl), "popupGlyphPresenter"));
                    openGlyphStyle.Add(CreateThemeResourceSetter(global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty, global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ForegroundStylePointerOverBrush));
                    EndStyle(openStyle, openGlyphStyle);
                    // Closes openStyle into selectedStyle before selectedStyle is closed into the
                    // theme, which reverses the order in which they were begun.
                    EndStyle(selectedStyle, openStyle);
                    EndStyle(s, selectedStyle);

                    // Matches when CanEffectivelyExecuteProperty is false. The icon is dimmed to
                    // 0.4 opacity, and the header and input-gesture text use the disabled brush.
                    var cannotExecuteStyle = BeginStyle(global::Avalonia.Styling.Selectors.PropertyEquals(Nested(), global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.CanEffectivelyExecuteProperty, false));
                    // Built without pushing because its setter is a plain number and no extension
                    // needs the parent stack.
                    var iconHostStyle = new global::Avalonia.Styling.Style {
                        Selector = TemplatePart(Nested(), typeof(global::Avalonia.Controls.Viewbox), "iconHost"),
                    };
                    iconHostStyle.Add(new global::Avalonia.Styling.Setter {
                        Property = global::Avalonia.Visual.OpacityProperty,
                        Value = 0.4,
                    });
                    cannotExecuteStyle.Add(iconHostStyle);
                    var disabledHeaderStyle = BeginStyle(TemplatePart(Nested(), typeof(global::Avalonia.Controls.Presenters.ContentPresenter), "headerPresenter"));
                    disabledHeaderStyle.Add(CreateThemeResourceSetter(global::Avalonia.Controls.Presenters.ContentPresenter.ForegroundProperty, global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ForegroundStyleDisabledNoDescriptionBrush));
                    EndStyle(cannotExecuteStyle, disabledHeaderStyle);
                    var inputGestureStyle = BeginStyle(TemplatePart(Nested(), typeof(global::Avalonia.Controls.TextBlock), "inputGestureTextBlock"));
                    inputGestureStyle.Add(CreateThemeResourceSetter(global::Avalonia.Controls.TextBlock.ForegroundProperty, global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ForegroundStyleDisabledNoDescriptionBrush));
                    EndStyle(cannotExecuteStyle, inputGestureStyle);
                    EndStyle(s, cannotExecuteStyle);

                    // Matches when CanEffectivelyOpenPopupProperty is false. Only the popup glyph
                    // is greyed; the header and icon keep their normal look.
                    var cannotOpenPopupStyle = BeginStyle(global::Avalonia.Styling.Selectors.PropertyEquals(Nested(), global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuItem.CanEffectivelyOpenPopupProperty, false));
                    var disabledGlyphStyle = BeginStyle(TemplatePart(Nested(), typeof(global::Avalonia.Controls.ContentControl), "popupGlyphPresenter"));
                    disabledGlyphStyle.Add(CreateThemeResourceSetter(global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty, global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ForegroundStyleDisabledNoDescriptionBrush));
                    EndStyle(cannotOpenPopupStyle, disabledGlyphStyle);
                    EndStyle(s, cannotOpenPopupStyle);

                    // Pops the theme itself, leaving the parent stack as it was on entry.
                    c.PopParent();
                    return s;
                }
            }
            /// <summary>
            /// Keeps only the top-left and bottom-left corners. For example, a uniform CornerRadius
            /// of 4 becomes (4,0,0,4) in top-left, top-right, bottom-right, bottom-left order.
            /// </summary>
            public static object BuildLeftCornerRadiusConverter(global::System.IServiceProvider b) {
                XamlIlContext.Context<Avalonia.Styling.Styles> c = CreateContext(b);
                return new global::Avalonia.Controls.Converters.CornerRadiusFilterConverter{
                    Filter = global::Avalonia.Controls.Converters.Corners.TopLeft | global::Avalonia.Controls.Converters.Corners.BottomLeft,
                }
                ;
            }
            /// <summary>
            /// Mirror of the left converter, keeping only the right corners. A uniform CornerRadius
            /// of 4 becomes (0,4,4,0).
            /// </summary>
            public static object BuildRightCornerRadiusConverter(global::System.IServiceProvider b) {
                XamlIlContext.Context<Avalonia.Styling.Styles> c = CreateContext(b);
                return new global::Avalonia.Controls.Converters.CornerRadiusFilterConverter{
                    Filter = global::Avalonia.Controls.Converters.Corners.TopRight | global::Avalonia.Controls.Converters.Corners.BottomRight,
                }
                ;
            }
        }
    }
}
