/*
 * Builds the BarComboBox control theme. A single ControlTheme targeting BarComboBox receives a
 * deferred converter resource, setters whose values come from theme-resource and glyph-template
 * markup extensions, a lazily built items panel and control template, and nested styles for
 * focus-within, non-editable, pointer-over, popup-open and disabled states. The shared context c
 * keeps a parent stack, and every PushParent in the theme builder is matched by a PopParent, so
 * each markup extension's ProvideValue runs while the object it fills is the innermost parent.
 * BuildCornerRadiusFilterConverter and BuildMenuGalleryPanel are not called directly here; their
 * addresses are handed to deferred factories that run them later with their own service provider.
 */
namespace CompiledAvaloniaXaml {
    
    
    public partial class CompiledXamlBuilders {
        
        private partial class BarMenuBuilders {
            
            /// <summary>
            /// Assembles the whole theme in one pass and returns it as object. The incoming service
            /// provider b is wrapped into the context c, and c is then passed to each markup
            /// extension and deferred factory. The variables __parent, __parent_1, __parent_2,
            /// __parent_5, __parent_7 and the other ControlTheme locals all point to the same
            /// ControlTheme p. Adding to any of them adds to that one theme.
            /// </summary>
            public static unsafe object BuildBarComboBoxTheme(global::System.IServiceProvider b) {
                // The context built from b is shared by every step below. Its parent stack is the
                // state that the PushParent and PopParent pairs keep balanced, with 19 pushes and
                // 19 pops, so it is back to its starting depth on return.
                XamlIlContext.Context<global::Avalonia.Styling.Styles> c = CreateContext(b);
                global::Avalonia.Styling.ControlTheme p = new global::Avalonia.Styling.ControlTheme();
                global::Avalonia.Styling.ControlTheme __parent = p;
                // The theme stays on the parent stack for the whole method and is popped only at
                // the final PopParent. Every extension evaluated below therefore sees the theme
                // beneath whatever setter or style is currently being filled.
                c.PushParent(__parent);
                // The theme applies only to BarComboBox. That is also the type that declares
                // PopupIndicatorTemplateProperty and IsPopupOpenProperty, which are used further
                // down.
                __parent.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarComboBox);
                // Registers the converter under the key "RightCornerRadiusConverter" as a deferred
                // resource, so only a factory is stored now. BuildCornerRadiusFilterConverter runs
                // when the key is first resolved, not while this theme is built. The function
                // pointer together with c is what DeferredTransformationFactoryV3 needs to call it
                // later.
                global::Avalonia.Styling.ControlTheme __parent_1 = __parent;
                ((global::Avalonia.Controls.ResourceDictionary)((global::Avalonia.Styling.StyleBase)__parent_1).Resources).AddDeferred(
                    ((object)("RightCornerRadiusConverter")), 
                    global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>(
                        (global::System.IntPtr)(delegate*<global::System.IServiceProvider, object>)(&BuildCornerRadiusFilterConverter), c));
                // Each extension-backed setter below follows the same order: create the Setter,
                // push it, set Property, call ProvideValue with c, store the result as Value, pop
                // it, and add it to the theme. Adding happens only after the pop, so the stack
                // never holds a setter that is already attached.
                global::Avalonia.Styling.ControlTheme __parent_2 = __parent_1;
                global::Avalonia.Styling.Setter __obj = new global::Avalonia.Styling.Setter();
                global::Avalonia.Styling.Setter __parent_3 = __obj;
                c.PushParent(__parent_3);
                __parent_3.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty;
                global::Avalonia.Styling.Setter __parent_4 = __parent_3;
                // The setter value for BorderThickness is whatever this extension returns for the
                // BarComboBoxBorderThickness kind. The result is stored without any conversion or
                // check.
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension __obj_1 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.BarComboBoxBorderThickness);
                XamlIlContext.Context<global::Avalonia.Styling.Styles> __ctx = c;
                // __ctx is just c seen as an IServiceProvider. The extension can reach the parent
                // stack through it, with the current setter on top.
                object __swapValue = __obj_1.ProvideValue(((global::System.IServiceProvider)(__ctx)));
                __parent_4.Value = __swapValue;
                c.PopParent();
                ((global::Avalonia.Styling.StyleBase)__parent_2).Add(((global::Avalonia.Styling.SetterBase)(__obj)));
                global::Avalonia.Styling.ControlTheme __parent_5 = __parent_2;
                global::Avalonia.Styling.Setter __obj_2 = new global::Avalonia.Styling.Setter();
                __parent_3 = __obj_2;
                c.PushParent(__parent_3);
                // CornerRadius comes from the BarComboBoxCornerRadius kind. The nested
                // PART_DropDownButton style later template-binds to this same property.
                __parent_3.Property = global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty;
                global::Avalonia.Styling.Setter __parent_6 = __parent_3;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension __obj_3 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.BarComboBoxCornerRadius);
                __ctx = c;
                __swapValue = __obj_3.ProvideValue(((global::System.IServiceProvider)(__ctx)));
                __parent_6.Value = __swapValue;
                c.PopParent();
                ((global::Avalonia.Styling.StyleBase)__parent_5).Add(((global::Avalonia.Styling.SetterBase)(__obj_2)));
                ((global::Avalonia.Styling.StyleBase)__parent_1).Add(((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter() {
                        // The items panel template is created right away, but its Content is a
                        // deferred factory. Each time the template's content is built,
                        // BuildMenuGalleryPanel is called, so every use gets its own
                        // BarMenuGalleryPanel instead of a shared one.
                        Property = global::Avalonia.Controls.ItemsControl.ItemsPanelProperty, 
                        Value = new global::Avalonia.Markup.Xaml.Templates.ItemsPanelTemplate() {
                            Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>(
                                (global::System.IntPtr)(delegate*<global::System.IServiceProvider, object>)(&BuildMenuGalleryPanel), c)
                        }
                    })));
                global::Avalonia.Styling.ControlTheme __parent_7 = __parent_1;
                global::Avalonia.Styling.Setter __obj_4 = new global::Avalonia.Styling.Setter();
                __parent_3 = __obj_4;
                c.PushParent(__parent_3);
                __parent_3.Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty;
                global::Avalonia.Styling.Setter __parent_8 = __parent_3;
                // Padding takes the value the extension returns for the BarComboBoxInnerPadding
                // kind.
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension __obj_5 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.BarComboBoxInnerPadding);
                __ctx = c;
                __swapValue = __obj_5.ProvideValue(((global::System.IServiceProvider)(__ctx)));
                __parent_8.Value = __swapValue;
                c.PopParent();
                ((global::Avalonia.Styling.StyleBase)__parent_7).Add(((global::Avalonia.Styling.SetterBase)(__obj_4)));
                global::Avalonia.Styling.ControlTheme __parent_9 = __parent_7;
                global::Avalonia.Styling.Setter __obj_6 = new global::Avalonia.Styling.Setter();
                __parent_3 = __obj_6;
                c.PushParent(__parent_3);
                // The popup indicator is a glyph template provided by GlyphTemplateExtension, not
                // a resource value. It is built the same way, with the setter on top of the stack
                // while ProvideValue runs.
                __parent_3.Property = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarComboBox.PopupIndicatorTemplateProperty;
                global::Avalonia.Styling.Setter __parent_10 = __parent_3;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.GlyphTemplateExtension __obj_7 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.GlyphTemplateExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.GlyphTemplateKind.GalleryMenuGroupShowItemPopupIndicator);
                __ctx = c;
                __swapValue = __obj_7.ProvideValue(((global::System.IServiceProvider)(__ctx)));
                __parent_10.Value = __swapValue;
                c.PopParent();
                ((global::Avalonia.Styling.StyleBase)__parent_9).Add(((global::Avalonia.Styling.SetterBase)(__obj_6)));
                ((global::Avalonia.Styling.StyleBase)__parent_1).Add(((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter() {
                        // Sets the attached ScrollViewer property on the combo box itself with a
                        // constant Disabled value. Any ScrollViewer inside the template that
                        // inherits or binds this setting has no horizontal scrolling.
                        Property = global::Avalonia.Controls.ScrollViewer.HorizontalScrollBarVisibilityProperty, 
                        Value = global::Avalonia.Controls.Primitives.ScrollBarVisibility.Disabled
                    })));
                global::Avalonia.Styling.ControlTheme __parent_11 = __parent_1;
                global::Avalonia.Styling.Setter __obj_8 = new global::Avalonia.Styling.Setter();
                __parent_3 = __obj_8;
                c.PushParent(__parent_3);
                // ScrollBarHasLineButtons is an attached property declared in ThemeProperties. Its
                // value is taken from the BarComboBoxScrollBarHasLineButtons resource kind through
                // the same extension pattern as the setters above.
                __parent_3.Property = global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.ScrollBarHasLineButtonsProperty;
                global::Avalonia.Styling.Setter __parent_12 = __parent_3;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension __obj_9 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.BarComboBoxScrollBarHasLineButtons);
                __ctx = c;
                __swapValue = __obj_9.ProvideValue(((global::System.IServiceProvider)(__ctx)));
                __parent_12.Value = __swapValue;
                c.PopParent();
                ((global::Avalonia.Styling.StyleBase)__parent_11).Add(((global::Avalonia.Styling.SetterBase)(__obj_8)));
                global::Avalonia.Styling.ControlTheme __parent_13 = __parent_11;
                global::Avalonia.Styling.Setter __obj_10 = new global::Avalonia.Styling.Setter();
                __parent_3 = __obj_10;
                c.PushParent(__parent_3);
                // The Template setter needs two levels on the stack: the setter, and inside it the
                // ControlTemplate. They are popped in reverse order before the setter is added.
                __parent_3.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
                global::Avalonia.Styling.Setter __parent_14 = __parent_3;
                global::Avalonia.Markup.Xaml.Templates.ControlTemplate __obj_11 = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
                global::Avalonia.Markup.Xaml.Templates.ControlTemplate __parent_15 = __obj_11;
                c.PushParent(__parent_15);
                // The template's visual tree is produced by Build_137 through a deferred factory,
                // so that tree is created when the template is applied and not while this theme is
                // built.
                __parent_15.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>(
                    (global::System.IntPtr)(delegate*<global::System.IServiceProvider, object>)(&Build_137), c);
                c.PopParent();
                __parent_14.Value = __obj_11;
                c.PopParent();
                ((global::Avalonia.Styling.StyleBase)__parent_13).Add(((global::Avalonia.Styling.SetterBase)(__obj_10)));
                global::Avalonia.Styling.ControlTheme __parent_16 = __parent_13;
                // This style matches the TextBlock named "placeholder" inside the template while
                // the combo box has the :focus-within pseudo-class. Here Nesting(null) stands for
                // the control that the theme is applied to.
                global::Avalonia.Styling.Style __obj_12 = new global::Avalonia.Styling.Style();
                global::Avalonia.Styling.Style __parent_17 = __obj_12;
                c.PushParent(__parent_17);
                __parent_17.Selector = global::Avalonia.Styling.Selectors.Name(
                    global::Avalonia.Styling.Selectors.OfType(
                        global::Avalonia.Styling.Selectors.Template(
                            global::Avalonia.Styling.Selectors.Class(
                                global::Avalonia.Styling.Selectors.Nesting(null), ":focus-within")), typeof(global::Avalonia.Controls.TextBlock)), "placeholder");
                global::Avalonia.Styling.Style __parent_33 = __parent_17;
                global::Avalonia.Styling.Setter __obj_32 = new global::Avalonia.Styling.Setter();
                __parent_3 = __obj_32;
                c.PushParent(__parent_3);
                __parent_3.Property = global::Avalonia.Visual.OpacityProperty;
                global::Avalonia.Styling.Setter __parent_34 = __parent_3;
                // This uses a key extension instead of a value extension. The resource key it
                // returns is wrapped in a DynamicResourceExtension, so the placeholder's focused
                // opacity is a dynamic resource reference that follows later changes to that
                // resource.
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceKeyExtension __obj_33 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceKeyExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.BarComboBoxPlaceholderFocusedOpacity);
                __ctx = c;
                object __resourceKey = __obj_33.ProvideValue(((global::System.IServiceProvider)(__ctx)));
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension __obj_34 = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(__resourceKey);
                __ctx = c;
                // The value stored in the setter is the dynamic resource binding object, not a
                // resolved opacity number.
                object __binding = __obj_34.ProvideValue(((global::System.IServiceProvider)(__ctx)));
                __parent_34.Value = __binding;
                c.PopParent();
                ((global::Avalonia.Styling.StyleBase)__parent_33).Add(((global::Avalonia.Styling.SetterBase)(__obj_32)));
                // Pops the placeholder style only after its setter has been popped and added, so
                // the stack order stays setter-inside-style.
                c.PopParent();
                ((global::Avalonia.Styling.StyleBase)__parent_16).Add(((global::Avalonia.Styling.IStyle)(__obj_12)));
                global::Avalonia.Styling.ControlTheme __parent_18 = __parent_16;
                // This style matches the combo box when it does not have the :editable
                // pseudo-class. Its three child styles are added to it first, and the style is
                // then added to the theme, so they apply only in that non-editable state.
                global::Avalonia.Styling.Style __obj_13 = new global::Avalonia.Styling.Style() {
                        Selector = global::Avalonia.Styling.Selectors.Not(
                            global::Avalonia.Styling.Selectors.Nesting(null), 
                            global::Avalonia.Styling.Selectors.Class(null, ":editable"))
                    };
                ((global::Avalonia.Styling.StyleBase)(__obj_13)).Add(((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter() {
                        // In non-editable mode the combo box itself is made focusable with a
                        // constant true.
                        Property = global::Avalonia.Input.InputElement.FocusableProperty, 
                        Value = true
                    })));
                // The placeholder TextBlock is hidden with opacity 0 whenever the box is not
                // editable. This happens even when it has focus, because the focus-within opacity
                // style belongs to the theme, not to this non-editable style.
                global::Avalonia.Styling.Style __obj_14 = new global::Avalonia.Styling.Style() {
                        Selector = global::Avalonia.Styling.Selectors.Name(
                            global::Avalonia.Styling.Selectors.OfType(
                                global::Avalonia.Styling.Selectors.Template(
                                    global::Avalonia.Styling.Selectors.Nesting(null)), typeof(global::Avalonia.Controls.TextBlock)), "placeholder")
                    };
                ((global::Avalonia.Styling.StyleBase)(__obj_14)).Add(((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter() {
                        Property = global::Avalonia.Visual.OpacityProperty, 
                        Value = 0d
                    })));
                ((global::Avalonia.Styling.StyleBase)(__obj_13)).Add(((global::Avalonia.Styling.IStyle)(__obj_14)));
                // The template's PART_TextBox is turned into a passive display in non-editable
                // mode: it is not hit-test visible, is read-only and is not focusable. Clicks and
                // keyboard focus therefore go to the combo box or the drop-down button instead of
                // the text box.
                global::Avalonia.Styling.Style __obj_15 = new global::Avalonia.Styling.Style() {
                        Selector = global::Avalonia.Styling.Selectors.Name(
                            global::Avalonia.Styling.Selectors.OfType(
                                global::Avalonia.Styling.Selectors.Template(
                                    global::Avalonia.Styling.Selectors.Nesting(null)), typeof(global::Avalonia.Controls.TextBox)), "PART_TextBox")
                    };
                ((global::Avalonia.Styling.StyleBase)(__obj_15)).Add(((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter() {
                        Property = global::Avalonia.Input.InputElement.IsHitTestVisibleProperty, 
                        Value = false
                    })));
                ((global::Avalonia.Styling.StyleBase)(__obj_15)).Add(((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter() {
                        Property = global::Avalonia.Controls.TextBox.IsReadOnlyProperty, 
                        Value = true
                    })));
                ((global::Avalonia.Styling.StyleBase)(__obj_15)).Add(((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter() {
                        Property = global::Avalonia.Input.InputElement.FocusableProperty, 
                        Value = false
                    })));
                ((global::Avalonia.Styling.StyleBase)(__obj_13)).Add(((global::Avalonia.Styling.IStyle)(__obj_15)));
                // PART_DropDownButton gets Grid.Column 1 with a ColumnSpan of 2, so in
                // non-editable mode it covers columns 1 and 2 of its grid.
                global::Avalonia.Styling.Style __obj_16 = new global::Avalonia.Styling.Style() {
                        Selector = global::Avalonia.Styling.Selectors.Name(
                            global::Avalonia.Styling.Selectors.OfType(
                                global::Avalonia.Styling.Selectors.Template(
                                    global::Avalonia.Styling.Selectors.Nesting(null)), typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarComboBoxDropDownButton)), "PART_DropDownButton")
                    };
                ((global::Avalonia.Styling.StyleBase)(__obj_16)).Add(((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter() {
                        Property = global::Avalonia.Controls.Grid.ColumnProperty, 
                        Value = 1
                    })));
                ((global::Avalonia.Styling.StyleBase)(__obj_16)).Add(((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter() {
                        Property = global::Avalonia.Controls.Grid.ColumnSpanProperty, 
                        Value = 2
                    })));
                ((global::Avalonia.Styling.StyleBase)(__obj_16)).Add(((global::Avalonia.Styling.SetterBase)(new global::Avalonia.Styling.Setter() {
                        // The button's CornerRadius is template-bound to the combo box's own
                        // CornerRadius. The TemplateBinding is converted once here with
                        // ProvideValue, and the resulting binding is resolved against each
                        // templated parent.
                        Property = global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty, 
                        Value = new global::Avalonia.Data.TemplateBinding(((global::Avalonia.AvaloniaProperty)(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty))).ProvideValue()
                    })));
                ((global::Avalonia.Styling.StyleBase)(__obj_13)).Add(((global::Avalonia.Styling.IStyle)(__obj_16)));
                ((global::Avalonia.Styling.StyleBase)(__parent_18)).Add(((global::Avalonia.Styling.IStyle)(__obj_13)));
                // This style and the next one set the same BarComboBoxPopupPointerOverBackground
                // on PART_DropDownButton. One matches :pointerover on the combo box and the other
                // matches :focus-within, so hovering and focus look identical.
                global::Avalonia.Styling.ControlTheme __parent_19 = __parent_18;
                global::Avalonia.Styling.Style __obj_17 = new global::Avalonia.Styling.Style();
                __parent_17 = __obj_17;
                c.PushParent(__parent_17);
                __parent_17.Selector = global::Avalonia.Styling.Selectors.Name(
                    global::Avalonia.Styling.Selectors.OfType(
                        global::Avalonia.Styling.Selectors.Template(
                            global::Avalonia.Styling.Selectors.Class(
                                global::Avalonia.Styling.Selectors.Nesting(null), ":pointerover")), typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarComboBoxDropDownButton)), "PART_DropDownButton");
                global::Avalonia.Styling.Style __parent_20 = __parent_17;
                global::Avalonia.Styling.Setter __obj_18 = new global::Avalonia.Styling.Setter();
                __parent_3 = __obj_18;
                c.PushParent(__parent_3);
                __parent_3.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                global::Avalonia.Styling.Setter __parent_21 = __parent_3;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension __obj_19 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.BarComboBoxPopupPointerOverBackground);
                __ctx = c;
                __swapValue = __obj_19.ProvideValue(((global::System.IServiceProvider)(__ctx)));
                __parent_21.Value = __swapValue;
                c.PopParent();
                ((global::Avalonia.Styling.StyleBase)__parent_20).Add(((global::Avalonia.Styling.SetterBase)(__obj_18)));
                c.PopParent();
                ((global::Avalonia.Styling.StyleBase)__parent_19).Add(((global::Avalonia.Styling.IStyle)(__obj_17)));
                global::Avalonia.Styling.ControlTheme __parent_22 = __parent_19;
                global::Avalonia.Styling.Style __obj_20 = new global::Avalonia.Styling.Style();
                __parent_17 = __obj_20;
                c.PushParent(__parent_17);
                // This has the same target and resource kind as the pointer-over style above, but
                // its selector uses :focus-within.
                __parent_17.Selector = global::Avalonia.Styling.Selectors.Name(
                    global::Avalonia.Styling.Selectors.OfType(
                        global::Avalonia.Styling.Selectors.Template(
                            global::Avalonia.Styling.Selectors.Class(
                                global::Avalonia.Styling.Selectors.Nesting(null), ":focus-within")), typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarComboBoxDropDownButton)), "PART_DropDownButton");
                global::Avalonia.Styling.Style __parent_23 = __parent_17;
                global::Avalonia.Styling.Setter __obj_21 = new global::Avalonia.Styling.Setter();
                __parent_3 = __obj_21;
                c.PushParent(__parent_3);
                __parent_3.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                global::Avalonia.Styling.Setter __parent_24 = __parent_3;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension __obj_22 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.BarComboBoxPopupPointerOverBackground);
                __ctx = c;
                __swapValue = __obj_22.ProvideValue(((global::System.IServiceProvider)(__ctx)));
                __parent_24.Value = __swapValue;
                c.PopParent();
                ((global::Avalonia.Styling.StyleBase)__parent_23).Add(((global::Avalonia.Styling.SetterBase)(__obj_21)));
                c.PopParent();
                ((global::Avalonia.Styling.StyleBase)__parent_22).Add(((global::Avalonia.Styling.IStyle)(__obj_20)));
                global::Avalonia.Styling.ControlTheme __parent_25 = __parent_22;
                global::Avalonia.Styling.Style __obj_23 = new global::Avalonia.Styling.Style();
                __parent_17 = __obj_23;
                c.PushParent(__parent_17);
                // This style matches when BarComboBox.IsPopupOpen equals true and uses the pressed
                // background. Because it is added after the hover and focus styles, it takes over
                // when the popup is open and the pointer is also over the control.
                __parent_17.Selector = global::Avalonia.Styling.Selectors.Name(
                    global::Avalonia.Styling.Selectors.OfType(
                        global::Avalonia.Styling.Selectors.Template(
                            global::Avalonia.Styling.Selectors.PropertyEquals(
                                global::Avalonia.Styling.Selectors.Nesting(null), global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarComboBox.IsPopupOpenProperty, true)), typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarComboBoxDropDownButton)), "PART_DropDownButton");
                global::Avalonia.Styling.Style __parent_26 = __parent_17;
                global::Avalonia.Styling.Setter __obj_24 = new global::Avalonia.Styling.Setter();
                __parent_3 = __obj_24;
                c.PushParent(__parent_3);
                __parent_3.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                global::Avalonia.Styling.Setter __parent_27 = __parent_3;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension __obj_25 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.BarComboBoxPopupPressedBackground);
                __ctx = c;
                __swapValue = __obj_25.ProvideValue(((global::System.IServiceProvider)(__ctx)));
                __parent_27.Value = __swapValue;
                c.PopParent();
                ((global::Avalonia.Styling.StyleBase)__parent_26).Add(((global::Avalonia.Styling.SetterBase)(__obj_24)));
                c.PopParent();
                ((global::Avalonia.Styling.StyleBase)__parent_25).Add(((global::Avalonia.Styling.IStyle)(__obj_23)));
                // The disabled style is added last. For a disabled combo box that also matches the
                // hover, focus or popup-open styles, its Background setter is the one applied,
                // because later styles in a theme take precedence in Avalonia. The button then
                // falls back to BarComboBoxBackground.
                global::Avalonia.Styling.Style __obj_26 = new global::Avalonia.Styling.Style();
                __parent_17 = __obj_26;
                c.PushParent(__parent_17);
                __parent_17.Selector = global::Avalonia.Styling.Selectors.Name(
                    global::Avalonia.Styling.Selectors.OfType(
                        global::Avalonia.Styling.Selectors.Template(
                            global::Avalonia.Styling.Selectors.Class(
                                global::Avalonia.Styling.Selectors.Nesting(null), ":disabled")), typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarComboBoxDropDownButton)), "PART_DropDownButton");
                global::Avalonia.Styling.Style __parent_30 = __parent_17;
                global::Avalonia.Styling.Setter __obj_28 = new global::Avalonia.Styling.Setter();
                __parent_3 = __obj_28;
                c.PushParent(__parent_3);
                __parent_3.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
                global::Avalonia.Styling.Setter __parent_31 = __parent_3;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension __obj_29 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.BarComboBoxBackground);
                __ctx = c;
                __swapValue = __obj_29.ProvideValue(((global::System.IServiceProvider)(__ctx)));
                __parent_31.Value = __swapValue;
                c.PopParent();
                ((global::Avalonia.Styling.StyleBase)__parent_30).Add(((global::Avalonia.Styling.SetterBase)(__obj_28)));
                global::Avalonia.Styling.Setter __obj_30 = new global::Avalonia.Styling.Setter();
                __parent_3 = __obj_30;
                c.PushParent(__parent_3);
                // TextElement.Foreground is an inherited property, so setting it on the drop-down
                // button with BarTextDisabled also reaches text inside that button that does not
                // set its own foreground.
                __parent_3.Property = global::Avalonia.Controls.Documents.TextElement.ForegroundProperty;
                global::Avalonia.Styling.Setter __parent_32 = __parent_3;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension __obj_31 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.BarTextDisabled);
                __ctx = c;
                __swapValue = __obj_31.ProvideValue(((global::System.IServiceProvider)(__ctx)));
                __parent_32.Value = __swapValue;
                c.PopParent();
                ((global::Avalonia.Styling.StyleBase)__parent_30).Add(((global::Avalonia.Styling.SetterBase)(__obj_30)));
                c.PopParent();
                ((global::Avalonia.Styling.StyleBase)__parent_1).Add(((global::Avalonia.Styling.IStyle)(__obj_26)));
                // This pops the theme pushed at the start, returning the context's parent stack to
                // the depth it had when the method began.
                c.PopParent();
                return __parent_2;
            }
            
            /// <summary>
            /// The deferred resource factory calls this builder when "RightCornerRadiusConverter"
            /// is resolved. A new converter is returned on each call.
            /// </summary>
            public static object BuildCornerRadiusFilterConverter(global::System.IServiceProvider b) {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> c = CreateContext(b);
                return new global::Avalonia.Controls.Converters.CornerRadiusFilterConverter() {
                        // The filter keeps only the right-hand corners. For example, an input
                        // CornerRadius of 4 on all corners becomes TopLeft 0, TopRight 4,
                        // BottomRight 4 and BottomLeft 0, which suits an element sitting on the
                        // right edge of a rounded box.
                        Filter = global::Avalonia.Controls.Converters.Corners.TopRight | global::Avalonia.Controls.Converters.Corners.BottomRight
                    };
            }
            
            /// <summary>
            /// The items panel factory calls this builder and returns a new BarMenuGalleryPanel
            /// each time. No properties are set between BeginInit and EndInit, so the panel keeps
            /// its default values.
            /// </summary>
            public static object BuildMenuGalleryPanel(global::System.IServiceProvider b) {
                XamlIlContext.Context<global::Avalonia.Styling.Styles> c = CreateContext(b);
                // The panel is recorded as the context's IntermediateRoot before initialization,
                // so anything that reads the context during BeginInit and EndInit sees it as the
                // root being built.
                c.IntermediateRoot = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarMenuGalleryPanel();
                object __item = c.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)(__item)).BeginInit();
                ((global::System.ComponentModel.ISupportInitialize)(__item)).EndInit();
                // The same instance that was initialized is returned as object, and the
                // ItemsPanelTemplate treats it as the panel for the items.
                return __item;
            }
        }
    }
}
