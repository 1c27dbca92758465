/*
 * Builds two pieces of Avalonia UI in code. Build_39 assembles a control template tree: a
 * MeasureAdjuster root wraps a ScrollableOverflowPresenter, which wraps a Panel holding an items
 * presenter, a thin selection border and a popup, with template bindings that read properties of
 * RibbonTabHeaderItemsControl. Build_40 creates a ControlTheme for RibbonTabItemOverflowButton
 * that is based on another theme, and whose popup indicator template defers to Build_41. Both
 * methods share one pattern: a context built from the service provider carries the name scope, a
 * parent stack and the current target property. Each PushParent is matched by a PopParent in
 * reverse order, each BeginInit is matched by an EndInit, and each element is registered by name
 * before anything resolves that name.
 */
using System;

namespace CompiledAvaloniaXaml
{
    public partial class dw {
        private partial class XamlClosure_1
        {
            /// <summary>
            /// Returns the MeasureAdjuster root as an object. Every descendant is attached before
            /// the root's own EndInit runs, so the caller receives a tree whose initialization has
            /// already finished.
            /// </summary>
            public static object Build_39(IServiceProvider p)
            {
                // The context holds three things the steps below use: the name scope that receives
                // "root" and the PART_ names, the parent stack for markup extensions, and
                // ProvideTargetProperty.
                var context = CreateContext(p);
                context.IntermediateRoot = new global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster();
                object property_3 = context.IntermediateRoot;
                global::System.ComponentModel.ISupportInitialize property_3_2 = (global::System.ComponentModel.ISupportInitialize)property_3;
                // This BeginInit is closed by the EndInit on the root just before the return.
                // Every nested element below is opened and closed inside that span.
                property_3_2.BeginInit();
                global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster property_3_3 = (global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster)property_3;
                // The root is the first parent pushed and the last one popped. Four more pushes
                // follow (overflow presenter, panel, selection border, popup), and each is popped
                // in reverse order.
                context.PushParent(property_3_3);

                global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster property_4_2 = property_3_3;
            {
                global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster property_4_1 = property_4_2;
                ((global::Avalonia.StyledElement)property_4_1).Name = "root";
            }

                object NameScopeRegisterObject_2 = property_4_2;
                // "root" must be in the name scope before the popup's ElementName binding further
                // down is built, because that binding looks the element up through this same
                // scope.
                context.AvaloniaNameScope.Register("root", NameScopeRegisterObject_2);
            
                global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster property_5 = property_4_2;
                ((global::Avalonia.AvaloniaObject)property_5).SetValue(global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster.VerticalRoundModeProperty, (global::QuaneniaSoftware.RoundMode)8, global::Avalonia.Data.BindingPriority.Template);
            
                global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster property_6 = property_5;
                global::QuaneniaSoftware.UI.Avalonia.Controls.ScrollableOverflowPresenter property_9 = new global::QuaneniaSoftware.UI.Avalonia.Controls.ScrollableOverflowPresenter();
                global::QuaneniaSoftware.UI.Avalonia.Controls.ScrollableOverflowPresenter property_9_1 = property_9;
                global::System.ComponentModel.ISupportInitialize property_9_2 = (global::System.ComponentModel.ISupportInitialize)property_9;
                property_9_2.BeginInit();
                ((global::Avalonia.Controls.Decorator)property_6).Child = property_9;
                global::QuaneniaSoftware.UI.Avalonia.Controls.ScrollableOverflowPresenter property_10 = property_9_1;
                global::QuaneniaSoftware.UI.Avalonia.Controls.ScrollableOverflowPresenter property_10_1 = property_10;
                context.PushParent(property_10_1);

                global::QuaneniaSoftware.UI.Avalonia.Controls.ScrollableOverflowPresenter property_11 = property_10_1;
            {
                global::QuaneniaSoftware.UI.Avalonia.Controls.ScrollableOverflowPresenter property_11_1 = property_11;
                ((global::Avalonia.StyledElement)property_11_1).Name = "PART_OverflowPresenter";
            }

                object NameScopeRegisterObject_5 = property_11;
                // The presenter is registered under its PART_ name in the same scope as "root", so
                // anything holding that scope can find it by name.
                context.AvaloniaNameScope.Register("PART_OverflowPresenter", NameScopeRegisterObject_5);
            
                global::QuaneniaSoftware.UI.Avalonia.Controls.ScrollableOverflowPresenter property_12 = property_11;
                ((global::Avalonia.AvaloniaObject)property_12).SetValue(global::QuaneniaSoftware.UI.Avalonia.Controls.ScrollableOverflowPresenter.UseInfiniteConstraintProperty, false, global::Avalonia.Data.BindingPriority.Template);
            
                global::QuaneniaSoftware.UI.Avalonia.Controls.ScrollableOverflowPresenter property_13 = property_12;
                // An Avalonia Panel arranges every child over the same full area and draws later
                // children on top. The items presenter is added first, the selection border second
                // and the popup third, so the border paints over the items.
                global::Avalonia.Controls.Panel property_16 = new global::Avalonia.Controls.Panel();
                global::Avalonia.Controls.Panel property_16_1 = property_16;
                global::System.ComponentModel.ISupportInitialize property_16_2 = (global::System.ComponentModel.ISupportInitialize)property_16;
                property_16_2.BeginInit();
                property_13.Child = property_16;
                global::Avalonia.Controls.Panel property_17 = property_16_1;
                global::Avalonia.Controls.Panel property_17_1 = property_17;
                context.PushParent(property_17_1);

                global::Avalonia.Controls.Panel property_18 = property_17_1;
                ((global::Avalonia.AvaloniaObject)property_18).Bind(global::Avalonia.Controls.Panel.BackgroundProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());

                global::Avalonia.Controls.Controls property_22 = property_18.Children;
                global::Avalonia.Controls.Presenters.ItemsPresenter property_23 = new global::Avalonia.Controls.Presenters.ItemsPresenter();
                global::Avalonia.Controls.Presenters.ItemsPresenter property_25 = property_23;
                global::System.ComponentModel.ISupportInitialize property_25_2 = (global::System.ComponentModel.ISupportInitialize)property_23;
                property_25_2.BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)property_22).Add(property_23);
                global::Avalonia.Controls.Presenters.ItemsPresenter property_26 = property_25;
                global::Avalonia.Controls.Presenters.ItemsPresenter property_27 = property_25;
            {
                global::Avalonia.Controls.Presenters.ItemsPresenter property_28_2 = property_27;
                ((global::Avalonia.StyledElement)property_28_2).Name = "PART_ItemsPresenter";
            }

                object NameScopeRegisterObject_9 = property_26;
                context.AvaloniaNameScope.Register("PART_ItemsPresenter", NameScopeRegisterObject_9);
            
                global::Avalonia.Controls.Presenters.ItemsPresenter property_29 = property_27;
                ((global::Avalonia.AvaloniaObject)property_29).Bind(global::Avalonia.Controls.Presenters.ItemsPresenter.ItemsPanelProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ItemsControl.ItemsPanelProperty).ProvideValue());
                ((global::System.ComponentModel.ISupportInitialize)property_26).EndInit();
            
                global::Avalonia.Controls.Controls property_33 = property_18.Children;
                global::Avalonia.Controls.Border property_34 = new global::Avalonia.Controls.Border();
                global::Avalonia.Controls.Border property_36 = property_34;
                global::System.ComponentModel.ISupportInitialize property_36_2 = (global::System.ComponentModel.ISupportInitialize)property_34;
                property_36_2.BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)property_33).Add(property_34);
                global::Avalonia.Controls.Border property_37 = property_36;
                global::Avalonia.Controls.Border property_38 = property_36;
                // The border is pushed so the theme resource extensions below resolve with it as
                // the current parent.
                context.PushParent(property_38);

                global::Avalonia.Controls.Border property_39 = property_38;
            {
                global::Avalonia.Controls.Border property_40 = property_39;
                ((global::Avalonia.StyledElement)property_40).Name = "PART_TabSelectionElement";
            }

                object NameScopeRegisterObject_12 = property_37;
                context.AvaloniaNameScope.Register("PART_TabSelectionElement", NameScopeRegisterObject_12);
            
                global::Avalonia.Controls.Border property_41 = property_39;
                ((global::Avalonia.AvaloniaObject)property_41).SetValue(global::Avalonia.Layout.Layoutable.HeightProperty, 2d, global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)property_41).SetValue(global::Avalonia.Layout.Layoutable.WidthProperty, 0d, global::Avalonia.Data.BindingPriority.Template);
            
                global::Avalonia.Controls.Border property_42 = property_41;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension property_43_1 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension((global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)505);
                // ProvideTargetProperty is set only while ProvideValue runs and is cleared right
                // after. As a result, each markup extension sees only its own target property, and
                // no stale target is left behind for the next one.
                context.ProvideTargetProperty = global::Avalonia.Controls.Border.BackgroundProperty;
                object property_43_2 = property_43_1.ProvideValue((IServiceProvider)context);
                context.ProvideTargetProperty = null;
                // The value resolved for Border.Background is handed to this helper along with
                // Template priority, rather than being passed straight to SetValue.
                XamlDynamicSetters.jw(property_42, global::Avalonia.Data.BindingPriority.Template, property_43_2);
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension property_44_1 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension((global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)264);
                context.ProvideTargetProperty = global::Avalonia.Controls.Border.CornerRadiusProperty;
                object property_44_2 = property_44_1.ProvideValue((IServiceProvider)context);
                context.ProvideTargetProperty = null;
                // The same set-resolve-clear sequence is used here with CornerRadiusProperty as
                // the target. The result goes to another helper, again with Template priority.
                XamlDynamicSetters.jn(property_42, global::Avalonia.Data.BindingPriority.Template, property_44_2);
                ((global::Avalonia.AvaloniaObject)property_42).SetValue(global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, global::Avalonia.Layout.HorizontalAlignment.Left, global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)property_42).SetValue(global::Avalonia.Input.InputElement.IsHitTestVisibleProperty, false, global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)property_42).Bind(global::Avalonia.Visual.IsVisibleProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonTabHeaderItemsControl.IsTabContentVisibleProperty).ProvideValue());
                ((global::Avalonia.AvaloniaObject)property_42).SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Bottom, global::Avalonia.Data.BindingPriority.Template);
                // This pop closes the border's scope, so the popup that follows is built with the
                // panel as its parent again.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)property_36).EndInit();
            
                global::Avalonia.Controls.Controls property_48 = property_18.Children;
                global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup property_49 = new global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup();
                global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup property_51 = property_49;
                global::System.ComponentModel.ISupportInitialize property_51_2 = (global::System.ComponentModel.ISupportInitialize)property_49;
                property_51_2.BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)property_48).Add(property_49);
                global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup property_52 = property_51;
                global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup property_53 = property_51;
                context.PushParent(property_53);

                global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup property_54 = property_53;
            {
                global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup property_54_1 = property_54;
                ((global::Avalonia.StyledElement)property_54_1).Name = "PART_MinimizedPopup";
            }

                object NameScopeRegisterObject_15 = property_53;
                context.AvaloniaNameScope.Register("PART_MinimizedPopup", NameScopeRegisterObject_15);
            
                global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup property_55 = property_54;
                ((global::Avalonia.AvaloniaObject)property_55).SetValue(global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup.AdornmentMarginProperty, new global::Avalonia.Thickness(0d, 10d, 0d, 10d), global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)property_55).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup.BackgroundProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonTabHeaderItemsControl.MinimizedPopupBackgroundProperty).ProvideValue());
                ((global::Avalonia.AvaloniaObject)property_55).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup.CornerRadiusProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonTabHeaderItemsControl.MinimizedPopupCornerRadiusProperty).ProvideValue());
                ((global::Avalonia.AvaloniaObject)property_55).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup.ForegroundProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonTabHeaderItemsControl.MinimizedPopupForegroundProperty).ProvideValue());
                ((global::Avalonia.AvaloniaObject)property_55).SetValue(global::Avalonia.Controls.Primitives.Popup.InheritsTransformProperty, true, global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)property_55).SetValue(global::Avalonia.Controls.Primitives.Popup.IsLightDismissEnabledProperty, true, global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)property_55).Bind(global::Avalonia.Controls.Primitives.Popup.IsOpenProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonTabHeaderItemsControl.IsMinimizedPopupOpenProperty){Mode = global::Avalonia.Data.BindingMode.TwoWay}.ProvideValue());
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension property_65_1 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension((global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)366);
                context.ProvideTargetProperty = global::Avalonia.Controls.Primitives.Popup.OverlayDismissEventPassThroughProperty;
                object property_65_2 = property_65_1.ProvideValue((IServiceProvider)context);
                context.ProvideTargetProperty = null;
                // The theme resource resolved for OverlayDismissEventPassThroughProperty is passed
                // to a helper with Template priority, using the same set-resolve-clear order as
                // the border's resources.
                XamlDynamicSetters.ji(property_55, global::Avalonia.Data.BindingPriority.Template, property_65_2);
                ((global::Avalonia.AvaloniaObject)property_55).SetValue(global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup.PaddingProperty, new global::Avalonia.Thickness(0d, 0d, 0d, 0d), global::Avalonia.Data.BindingPriority.Template);
                // The path resolves "root" through the context's name scope, which works because
                // the root was registered under that name at the start of this method.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension property_67_1 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().ElementName(context.AvaloniaNameScope, "root").Build());
                context.ProvideTargetProperty = global::Avalonia.Controls.Primitives.Popup.PlacementTargetProperty;
                global::Avalonia.Data.CompiledBinding property_67_2 = property_67_1.ProvideValue((IServiceProvider)context);
                context.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)property_55).Bind(global::Avalonia.Controls.Primitives.Popup.PlacementTargetProperty, (global::Avalonia.Data.BindingBase)property_67_2);
                ((global::Avalonia.AvaloniaObject)property_55).SetValue(global::Avalonia.Controls.Primitives.Popup.PlacementProperty, global::Avalonia.Controls.PlacementMode.Bottom, global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)property_55).SetValue(global::Avalonia.Controls.Primitives.Popup.VerticalOffsetProperty, -2d, global::Avalonia.Data.BindingPriority.Template);
            
                global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup property_56 = property_55;
                global::Avalonia.Controls.Presenters.ContentPresenter property_57 = new global::Avalonia.Controls.Presenters.ContentPresenter();
                global::Avalonia.Controls.Presenters.ContentPresenter property_59 = property_57;
                global::System.ComponentModel.ISupportInitialize property_59_2 = (global::System.ComponentModel.ISupportInitialize)property_57;
                property_59_2.BeginInit();
                // The ContentPresenter becomes the popup's ChromeChild, not a panel child. It is
                // never pushed as a parent, which is why no PopParent matches it.
                property_56.ChromeChild = property_57;
                global::Avalonia.Controls.Presenters.ContentPresenter property_60 = property_59;
                global::Avalonia.Controls.Presenters.ContentPresenter property_61 = property_59;
                global::Avalonia.Controls.Presenters.ContentPresenter property_62 = property_61;
                // A template binding to MinimizedPopupContent is passed to a helper with Template
                // priority, so the popup shows whatever content the templated parent holds in that
                // property.
                XamlDynamicSetters.jm(property_62, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonTabHeaderItemsControl.MinimizedPopupContentProperty).ProvideValue());
                ((global::Avalonia.AvaloniaObject)property_62).SetValue(global::Avalonia.Input.InputElement.FocusableProperty, true, global::Avalonia.Data.BindingPriority.Template);
                ((global::System.ComponentModel.ISupportInitialize)property_60).EndInit();
                // This pop closes the popup's scope. The popup's EndInit then runs after its
                // ChromeChild has been fully initialized.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)property_52).EndInit();
                // This pop closes the panel's scope. By this point the panel's three children have
                // all finished initializing, so it can now complete its own initialization.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)property_16).EndInit();
                // This pop closes the overflow presenter's scope, and its EndInit follows once the
                // panel inside it is complete.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)property_10).EndInit();
                // This final pop empties the stack down to the state it had before the root was
                // pushed. The root's EndInit then ends the outermost init span.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)property_3).EndInit();
                return property_3;
            }

            /// <summary>
            /// The method is marked unsafe only because it takes a function pointer to Build_41 for
            /// the deferred template.
            /// </summary>
            public static unsafe object Build_40(IServiceProvider p)
            {
                var context = CreateContext(p);
                global::Avalonia.Styling.ControlTheme property_1 = new global::Avalonia.Styling.ControlTheme();
                global::Avalonia.Styling.ControlTheme property_1_1 = property_1;
                // The theme stays on the parent stack while every setter is built, and is popped
                // just before the return.
                context.PushParent(property_1_1);
                property_1_1.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonTabItemOverflowButton);
                global::Avalonia.Styling.ControlTheme property_3 = property_1_1;
                global::Avalonia.Styling.ControlTheme property_3_1 = property_1_1;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ControlThemeExtension property_4 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ControlThemeExtension((global::QuaneniaSoftware.UI.Avalonia.Themes.ControlThemeKind)259);
                context.ProvideTargetProperty = XamlIlHelpers.ig();
                object property_4_1 = property_4.ProvideValue((IServiceProvider)context);
                context.ProvideTargetProperty = null;
                // BasedOn is taken from the ControlThemeExtension result, with
                // ProvideTargetProperty set for that call only. The setters added below are then
                // applied in addition to the base theme's setters.
                property_3_1.BasedOn = (global::Avalonia.Styling.ControlTheme)property_4_1;
                ((global::Avalonia.Styling.StyleBase)property_3).Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Layout.Layoutable.MinWidthProperty, Value = 24d });

                global::Avalonia.Styling.Setter property_7 = new global::Avalonia.Styling.Setter();
                global::Avalonia.Styling.Setter property_7_1 = property_7;
                // The setter is pushed while its value is resolved, so the theme resource
                // extension sees this setter as its parent and is cleared of it afterwards.
                context.PushParent(property_7_1);
                property_7_1.Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty;
                global::Avalonia.Styling.Setter property_8 = property_7_1;
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension property_9 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension((global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)527);
                context.ProvideTargetProperty = XamlIlHelpers.ic();
                object rv_188 = property_9.ProvideValue((IServiceProvider)context);
                context.ProvideTargetProperty = null;
                // The resolved resource object is stored as the setter's Value, and the setter is
                // added to the theme only after its parent entry has been popped.
                property_8.Value = rv_188;
                context.PopParent();
                ((global::Avalonia.Styling.StyleBase)property_3).Add(property_7);

                global::Avalonia.Styling.Setter property_11 = new global::Avalonia.Styling.Setter();
                global::Avalonia.Styling.Setter property_11_1 = property_11;
                context.PushParent(property_11_1);
                property_11_1.Property = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.PopupIndicatorTemplateProperty;
                // The DataTemplate is pushed while its content factory is created, so that factory
                // captures a context in which this template is the current parent.
                global::Avalonia.Markup.Xaml.Templates.DataTemplate property_12 = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
                context.PushParent(property_12);
                // Build_41 does not run here. The template keeps a factory that calls Build_41
                // later, when the template is built, so each use of it can get its own controls.
                property_12.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<IServiceProvider, object>)&Build_41, (IServiceProvider)context);
                context.PopParent();
                // The indicator template becomes the setter's value only after its content factory
                // is in place.
                property_11_1.Value = property_12;
                context.PopParent();
                ((global::Avalonia.Styling.StyleBase)property_3).Add(property_11);
                context.PopParent();
                // The ControlTheme is returned as an object with three setters (MinWidth, Padding
                // and the popup indicator template) and its BasedOn already set.
                return property_1;
            }
        }
    }
}
