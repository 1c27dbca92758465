/*
 * Builds two control trees in code. Build_123 makes a toolbar template: a ShadowChrome holds a
 * Border, the Border holds an inline overflowing panel, and that panel holds the items presenter
 * and an overflow button whose Flyout hosts the overflow panel. Build_124 makes the ControlTheme
 * for TaskTabControl, and its ItemsPanel and Template setters hand Build_125 and Build_126 to
 * deferred factories, so those trees are built only later. Each builder gets its context from
 * CreateContext(param) and uses it as parent stack, name scope and markup-extension service
 * provider. Each element gets BeginInit, is attached to its parent and set up, then gets EndInit
 * in reverse nesting order, so a child finishes before its parent.
 */
using System;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Data;
using global::Avalonia.Markup.Xaml.MarkupExtensions;
using global::Avalonia.Media.Immutable;
using global::Avalonia.Metadata;
using global::Avalonia.Platform;
using global::Avalonia.Styling;
using global::Avalonia.Markup.Xaml.Styling;
namespace CompiledAvaloniaXaml
{
    public partial class dw
    {
        private partial class XamlClosure_1
        {
            /// <summary>
            /// Returns the root ShadowChrome of a toolbar template; its template bindings read
            /// StandaloneToolBar properties such as Orientation, IsOverflowed and the overflow
            /// button key tip and tooltip, so the templated parent must expose them.
            /// </summary>
            public static object Build_123(IServiceProvider param)
            {
                // One context serves the whole build; every PushParent below is undone by a
                // matching PopParent before the method returns, five of each.
                var obj = CreateContext(param);
                // The root is stored as IntermediateRoot before any child exists, so the root is
                // already known to the context while nested elements and markup extensions are
                // built.
                obj.IntermediateRoot = new global::QuaneniaSoftware.UI.Avalonia.Controls.ShadowChrome();
                var __routedResDictionary = (global::System.ComponentModel.ISupportInitialize)obj.IntermediateRoot;
                // This BeginInit is the first one opened and its EndInit is the last call before
                // return, so the whole tree finishes initializing inside the root's init span.
                __routedResDictionary.BeginInit();
                var __QuaneniaSoftware_UI_Avalonia_Controls_ShadowChrome_1 = (global::QuaneniaSoftware.UI.Avalonia.Controls.ShadowChrome)obj.IntermediateRoot;
                obj.PushParent(__QuaneniaSoftware_UI_Avalonia_Controls_ShadowChrome_1);
                var __xr_root = __routedResDictionary;
                var __target_setter_0 = __QuaneniaSoftware_UI_Avalonia_Controls_ShadowChrome_1;
                // The name is set on the element and also registered in the context's name scope,
                // so code holding the template's name scope can find this chrome as "shadow".
                __QuaneniaSoftware_UI_Avalonia_Controls_ShadowChrome_1.Name = "shadow";
                var __name_scope_reply_0 = __QuaneniaSoftware_UI_Avalonia_Controls_ShadowChrome_1;
                obj.AvaloniaNameScope.Register("shadow", __name_scope_reply_0);
                // Template priority sits above style setters but below a local value, so themes
                // cannot override this elevation of 0 while a value set directly on the element
                // still can.
                __QuaneniaSoftware_UI_Avalonia_Controls_ShadowChrome_1.SetValue(global::QuaneniaSoftware.UI.Avalonia.Controls.ShadowChrome.ElevationProperty, (int)(0), BindingPriority.Template);
                global::QuaneniaSoftware.UI.Avalonia.Controls.ShadowChrome __QuaneniaSoftware_UI_Avalonia_Controls_ShadowChrome_1_Setter_Target_0 = (global::QuaneniaSoftware.UI.Avalonia.Controls.ShadowChrome)(__QuaneniaSoftware_UI_Avalonia_Controls_ShadowChrome_1);
                BindingPriority __QuaneniaSoftware_UI_Avalonia_Controls_ShadowChrome_1_Setter_ShadowOpacity_Property_0 = BindingPriority.Template;
                // The shadow opacity comes from a theme resource selected by kind, not from a
                // literal, so it follows whatever that resource resolves to.
                global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension __QuaneniaSoftware_UI_Avalonia_Controls_ShadowChrome_1_Setter_Value_0 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension((global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)434);
                var __xaml_binding_provider_2231_112 = obj;
                // The target property is recorded on the context only while ProvideValue runs and
                // is cleared right after, so the next extension call does not see a stale target.
                obj.ProvideTargetProperty = global::QuaneniaSoftware.UI.Avalonia.Controls.ShadowChrome.ShadowOpacityProperty;
                object __Setter_ShadowOpacity = __QuaneniaSoftware_UI_Avalonia_Controls_ShadowChrome_1_Setter_Value_0.ProvideValue((__xaml_binding_provider_2231_112));
                obj.ProvideTargetProperty = null;
                global::CompiledAvaloniaXaml.XamlDynamicSetters.kk(__QuaneniaSoftware_UI_Avalonia_Controls_ShadowChrome_1_Setter_Target_0, (__QuaneniaSoftware_UI_Avalonia_Controls_ShadowChrome_1_Setter_ShadowOpacity_Property_0), __Setter_ShadowOpacity);
                var __QuaneniaSoftware_UI_Avalonia_Controls_ShadowChrome_1_Child = __QuaneniaSoftware_UI_Avalonia_Controls_ShadowChrome_1;
                var __Border_3 = new global::Avalonia.Controls.Border();
                var __routedResDictionary_3 = (global::System.ComponentModel.ISupportInitialize)(__Border_3);
                __routedResDictionary_3.BeginInit();
                // The Border becomes the chrome's Child before its own properties are set; the
                // same attach-then-configure order repeats for every nested element below.
                __QuaneniaSoftware_UI_Avalonia_Controls_ShadowChrome_1_Child.Child = __Border_3;
                var __Border_1 = __Border_3;
                obj.PushParent(__Border_1);
                // These five template bindings make the Border draw the templated parent's
                // Background, BorderBrush, BorderThickness, CornerRadius and Padding, so the
                // toolbar's own properties style this frame.
                __Border_1.Bind(global::Avalonia.Controls.Border.BackgroundProperty, new TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                __Border_1.Bind(global::Avalonia.Controls.Border.BorderBrushProperty, new TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
                __Border_1.Bind(global::Avalonia.Controls.Border.BorderThicknessProperty, new TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
                __Border_1.Bind(global::Avalonia.Controls.Border.CornerRadiusProperty, new TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());
                __Border_1.Bind(global::Avalonia.Controls.Decorator.PaddingProperty, new TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());
                var __Border_1_Child = __Border_1;
                // The inline panel sits inside the Border and holds the items presenter and the
                // overflow button as its two children, in that order.
                var __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_OverflowingItemsControlInlinePanel_2 = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.OverflowingItemsControlInlinePanel();
                var __routedResDictionary_2 = (global::System.ComponentModel.ISupportInitialize)(__QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_OverflowingItemsControlInlinePanel_2);
                __routedResDictionary_2.BeginInit();
                __Border_1_Child.Child = __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_OverflowingItemsControlInlinePanel_2;
                var __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_OverflowingItemsControlInlinePanel_1 = __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_OverflowingItemsControlInlinePanel_2;
                obj.PushParent(__QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_OverflowingItemsControlInlinePanel_1);
                var __xr_root_4 = __routedResDictionary_2;
                var __target_setter_4 = __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_OverflowingItemsControlInlinePanel_1;
                // The panel's orientation follows the toolbar's Orientation, so switching the
                // toolbar between horizontal and vertical also reorients the inline row.
                __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_OverflowingItemsControlInlinePanel_1.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.OverflowingItemsControlInlinePanel.OrientationProperty, new TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.StandaloneToolBar.OrientationProperty).ProvideValue());
                var __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_OverflowingItemsControlInlinePanel_1_Children = __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_OverflowingItemsControlInlinePanel_1.Children;
                // The items presenter is added before the overflow button, so it is the first
                // child and the button comes after it.
                var __ItemsPresenter_7 = new global::Avalonia.Controls.Presenters.ItemsPresenter();
                var __routedResDictionary_7 = (global::System.ComponentModel.ISupportInitialize)(__ItemsPresenter_7);
                __routedResDictionary_7.BeginInit();
                __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_OverflowingItemsControlInlinePanel_1_Children.Add(__ItemsPresenter_7);
                var __ItemsPresenter_1 = __ItemsPresenter_7;
                var __ItemsPresenter_2 = __ItemsPresenter_7;
                // Turning off tab stop on the presenter keeps Tab from landing on this container
                // itself.
                __ItemsPresenter_2.SetValue(global::Avalonia.Input.InputElement.IsTabStopProperty, (bool)(false), BindingPriority.Template);
                // The presenter takes its panel from the templated parent's ItemsPanel, so the
                // items layout is chosen by whatever sets ItemsPanel on the toolbar.
                __ItemsPresenter_2.Bind(global::Avalonia.Controls.Presenters.ItemsPresenter.ItemsPanelProperty, new TemplateBinding(global::Avalonia.Controls.ItemsControl.ItemsPanelProperty).ProvideValue());
                // The presenter has no children of its own, so its init span closes at once,
                // before the button is created.
                __routedResDictionary_7.EndInit();
                var __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_OverflowingItemsControlInlinePanel_1_Children_4 = __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_OverflowingItemsControlInlinePanel_1.Children;
                // The overflow button is the inline panel's second child; it carries the flyout
                // that holds the overflow panel.
                var __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowButton_10 = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.StandaloneToolBarOverflowButton();
                var __routedResDictionary_10 = (global::System.ComponentModel.ISupportInitialize)(__QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowButton_10);
                __routedResDictionary_10.BeginInit();
                __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_OverflowingItemsControlInlinePanel_1_Children_4.Add(__QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowButton_10);
                var __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowButton_4 = __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowButton_10;
                var __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowButton_1 = __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowButton_10;
                obj.PushParent(__QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowButton_1);
                var __xr_root_10 = __routedResDictionary_10;
                var __target_setter_8 = __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowButton_1;
                __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowButton_1.Name = "PART_OverflowButton";
                var __name_scope_reply_4 = __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowButton_1;
                // Registered as "PART_OverflowButton" in the template's name scope, so it can be
                // looked up by that name once the template is applied.
                obj.AvaloniaNameScope.Register("PART_OverflowButton", __name_scope_reply_4);
                // The button is enabled only while the toolbar's IsOverflowed is true; when
                // nothing overflows it stays disabled.
                __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowButton_1.Bind(global::Avalonia.Input.InputElement.IsEnabledProperty, new TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.StandaloneToolBar.IsOverflowedProperty).ProvideValue());
                // The button's key tip text mirrors the toolbar's OverflowButtonKeyTipText.
                __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowButton_1.Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarButton.KeyTipTextProperty, new TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.StandaloneToolBar.OverflowButtonKeyTipTextProperty).ProvideValue());
                // This sets an attached property that belongs to the inline panel on one of that
                // panel's children.
                __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowButton_1.SetValue(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.OverflowingItemsControlInlinePanel.OverflowVisibilityModeProperty, (global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.OverflowVisibilityMode)(1), BindingPriority.Template);
                // The overflow tooltip binding is handed to kl together with Template priority,
                // instead of going through a plain Bind call.
                global::CompiledAvaloniaXaml.XamlDynamicSetters.kl(__QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowButton_1, BindingPriority.Template, new TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.StandaloneToolBar.OverflowButtonToolTipProperty).ProvideValue());
                var __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowButton_1_Flyout = __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowButton_1;
                // A Flyout is not ISupportInitialize here, so it gets no BeginInit or EndInit; it
                // is only pushed as the parent while its content is built.
                var __Flyout_13 = new global::Avalonia.Controls.Flyout();
                obj.PushParent(__Flyout_13);
                var __target_setter_13 = __Flyout_13;
                var __target_setter_13_OverlayDismissEventPassThrough = __Flyout_13;
                BindingPriority __Flyout_14_OverlayDismissEventPassThroughSetter_OverlayDismissEventPassThrough_Property_0 = BindingPriority.Template;
                var __xaml_type_extension_provider_3354_4 = new global::Avalonia.Markup.Xaml.MarkupExtensions.OnFormFactorExtension();
                var __xaml_binding_provider_3354_61 = obj;
                obj.ProvideTargetProperty = global::Avalonia.Controls.Primitives.PopupFlyoutBase.OverlayDismissEventPassThroughProperty;
                // OverlayDismissEventPassThrough becomes true only when ShouldProvideOption
                // reports the desktop form factor and false for any other form factor, so only on
                // desktop does a click that dismisses the flyout also reach the element under it.
                object __Flyout_OverlayDismissEventPassThroughSetter = global::Avalonia.Markup.Xaml.MarkupExtensions.OnFormFactorExtension.ShouldProvideOption(obj, FormFactorType.Desktop) ? true : false;
                obj.ProvideTargetProperty = null;
                __target_setter_13_OverlayDismissEventPassThrough.SetValue(global::Avalonia.Controls.Primitives.PopupFlyoutBase.OverlayDismissEventPassThroughProperty, (bool)(__Flyout_OverlayDismissEventPassThroughSetter), BindingPriority.Template);
                var __Flyout_1 = __Flyout_13;
                // This keyboard-navigation container is the Flyout's Content and the outermost
                // element of the overflow popup.
                var __QuaneniaSoftware_UI_Avalonia_Controls_Primitives_CustomKeyboardNavigationContainer_19 = new global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.CustomKeyboardNavigationContainer();
                var __routedResDictionary_19 = (global::System.ComponentModel.ISupportInitialize)(__QuaneniaSoftware_UI_Avalonia_Controls_Primitives_CustomKeyboardNavigationContainer_19);
                __routedResDictionary_19.BeginInit();
                __Flyout_1.Content = __QuaneniaSoftware_UI_Avalonia_Controls_Primitives_CustomKeyboardNavigationContainer_19;
                var __QuaneniaSoftware_UI_Avalonia_Controls_Primitives_CustomKeyboardNavigationContainer_10 = __QuaneniaSoftware_UI_Avalonia_Controls_Primitives_CustomKeyboardNavigationContainer_19;
                var __QuaneniaSoftware_UI_Avalonia_Controls_Primitives_CustomKeyboardNavigationContainer_2 = __QuaneniaSoftware_UI_Avalonia_Controls_Primitives_CustomKeyboardNavigationContainer_19;
                // The popup container binds the same Padding property that the inline Border binds
                // above.
                __QuaneniaSoftware_UI_Avalonia_Controls_Primitives_CustomKeyboardNavigationContainer_2.Bind(global::Avalonia.Controls.Decorator.PaddingProperty, new TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());
                var __QuaneniaSoftware_UI_Avalonia_Controls_Primitives_CustomKeyboardNavigationContainer_11 = __QuaneniaSoftware_UI_Avalonia_Controls_Primitives_CustomKeyboardNavigationContainer_2;
                // The scrollable presenter wraps the overflow panel, and its IsAnimationEnabled
                // attached value follows the templated parent's value of the same attached
                // property.
                var __QuaneniaSoftware_UI_Avalonia_Controls_ScrollableOverflowPresenter_20 = new global::QuaneniaSoftware.UI.Avalonia.Controls.ScrollableOverflowPresenter();
                var __routedResDictionary_20 = (global::System.ComponentModel.ISupportInitialize)(__QuaneniaSoftware_UI_Avalonia_Controls_ScrollableOverflowPresenter_20);
                __routedResDictionary_20.BeginInit();
                __QuaneniaSoftware_UI_Avalonia_Controls_Primitives_CustomKeyboardNavigationContainer_11.Child = __QuaneniaSoftware_UI_Avalonia_Controls_ScrollableOverflowPresenter_20;
                var __QuaneniaSoftware_UI_Avalonia_Controls_ScrollableOverflowPresenter_11 = __QuaneniaSoftware_UI_Avalonia_Controls_ScrollableOverflowPresenter_20;
                var __QuaneniaSoftware_UI_Avalonia_Controls_ScrollableOverflowPresenter_2 = __QuaneniaSoftware_UI_Avalonia_Controls_ScrollableOverflowPresenter_20;
                __QuaneniaSoftware_UI_Avalonia_Controls_ScrollableOverflowPresenter_2.Bind(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.IsAnimationEnabledProperty, new TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.IsAnimationEnabledProperty).ProvideValue());
                var __QuaneniaSoftware_UI_Avalonia_Controls_ScrollableOverflowPresenter_12 = __QuaneniaSoftware_UI_Avalonia_Controls_ScrollableOverflowPresenter_2;
                var __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowPanel_21 = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.StandaloneToolBarOverflowPanel();
                var __routedResDictionary_21 = (global::System.ComponentModel.ISupportInitialize)(__QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowPanel_21);
                __routedResDictionary_21.BeginInit();
                __QuaneniaSoftware_UI_Avalonia_Controls_ScrollableOverflowPresenter_12.Child = __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowPanel_21;
                var __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowPanel_1 = __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowPanel_21;
                var __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowPanel_2 = __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowPanel_21;
                // Registered as "PART_OverflowPanel" in the same name scope as the inline parts,
                // so it can be found by name even though it lives inside the flyout and not in the
                // chrome's child tree.
                __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowPanel_2.Name = "PART_OverflowPanel";
                var __name_scope_reply_12 = __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowPanel_2;
                obj.AvaloniaNameScope.Register("PART_OverflowPanel", __name_scope_reply_12);
                // Init spans close innermost first: overflow panel, scroll presenter, then
                // navigation container.
                __routedResDictionary_21.EndInit();
                __routedResDictionary_20.EndInit();
                __routedResDictionary_19.EndInit();
                // This pops the Flyout pushed when it was created.
                obj.PopParent();
                // The flyout is assigned to the button only after all of its content is built and
                // initialized, at Template priority.
                __QuaneniaSoftware_UI_Avalonia_Controls_Bars_Primitives_StandaloneToolBarOverflowButton_1_Flyout.SetValue(global::Avalonia.Controls.Button.FlyoutProperty, __Flyout_13, BindingPriority.Template);
                // Pops the overflow button; the next calls close its init span and then pop the
                // inline panel, the Border and finally the chrome.
                obj.PopParent();
                __routedResDictionary_10.EndInit();
                obj.PopParent();
                __routedResDictionary_2.EndInit();
                obj.PopParent();
                __routedResDictionary_3.EndInit();
                obj.PopParent();
                __routedResDictionary.EndInit();
                // The ShadowChrome is returned through its ISupportInitialize reference; it is the
                // same object as IntermediateRoot.
                return __routedResDictionary;
            }
            /// <summary>
            /// Marked unsafe because it takes the addresses of Build_125 and Build_126 as function
            /// pointers for the deferred template factories below.
            /// </summary>
            public static unsafe object Build_124(IServiceProvider param)
            {
                var obj = CreateContext(param);
                // The ControlTheme is pushed as the parent for the whole body and popped just
                // before it is returned.
                var __style_0 = new global::Avalonia.Styling.ControlTheme();
                var __style_1 = __style_0;
                obj.PushParent(__style_1);
                // The theme applies to TaskTabControl, and the control template set below names
                // the same target type.
                __style_1.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.TaskTabControl);
                var __style_2 = __style_1;
                // Background is a fixed immutable brush built from a packed color value, not a
                // theme resource.
                __style_1.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty, Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(16777215)) });
                var __style_3 = __style_2;
                var __style_4 = new global::Avalonia.Styling.Setter();
                var __style_5 = __style_4;
                // This setter is pushed as the parent only while its theme-resource value is
                // resolved, then popped before it joins the theme.
                obj.PushParent(__style_5);
                __style_5.Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty;
                var __style_6 = __style_5;
                // BorderBrush comes from a theme resource selected by kind; ProvideValue runs once
                // when the theme is built and its result is stored as the setter's Value.
                var __QuaneniaSoftware_UI_Avalonia_Markup_Xaml_ThemeResourceExtension_0 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension((global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)81);
                var __xaml_binding_provider_4480_46 = obj;
                obj.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.ic();
                __style_6.Value = __QuaneniaSoftware_UI_Avalonia_Markup_Xaml_ThemeResourceExtension_0.ProvideValue((__xaml_binding_provider_4480_46));
                obj.ProvideTargetProperty = null;
                obj.PopParent();
                __style_3.Add(__style_4);
                // Only the left edge gets a border of 1; top, right and bottom stay 0.
                __style_2.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty, Value = new global::Avalonia.Thickness((double)(1), (double)(0), (double)(0), (double)(0)) });
                // Focusable and IsTabStop are both false, so neither focus nor Tab order stops on
                // the TaskTabControl itself.
                __style_2.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Input.InputElement.FocusableProperty, Value = (bool)(false) });
                __style_2.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Input.InputElement.IsTabStopProperty, Value = (bool)(false) });
                var __style_7 = __style_2;
                var __style_8 = new global::Avalonia.Styling.Setter();
                var __style_9 = __style_8;
                obj.PushParent(__style_9);
                __style_9.Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty;
                var __style_10 = __style_9;
                // Padding is resolved from this thickness string by ScaledThicknessExtension, with
                // the setter pushed as the parent during the call in the same way as the
                // BorderBrush setter.
                var __QuaneniaSoftware_UI_Avalonia_Markup_Xaml_ScaledThicknessExtension_0 = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledThicknessExtension("6+16,0,0,0");
                var __xaml_binding_provider_4513_46 = obj;
                obj.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.ic();
                __style_10.Value = __QuaneniaSoftware_UI_Avalonia_Markup_Xaml_ScaledThicknessExtension_0.ProvideValue((__xaml_binding_provider_4513_46));
                obj.ProvideTargetProperty = null;
                obj.PopParent();
                __style_7.Add(__style_8);
                // ItemsPanel gets a template whose content is built by Build_125 each time the
                // factory runs, with this context passed along as the parent context.
                __style_2.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Controls.ItemsControl.ItemsPanelProperty, Value = new global::Avalonia.Markup.Xaml.Templates.ItemsPanelTemplate() { Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((IntPtr)(delegate*<IServiceProvider, object>)&Build_125, obj) } });
                // The control template defers to Build_126 the same way, so the grid, presenter
                // and border are built per templated control and not when the theme is built.
                __style_2.Add(new global::Avalonia.Styling.Setter() { Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty, Value = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate() { TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.TaskTabControl), Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((IntPtr)(delegate*<IServiceProvider, object>)&Build_126, obj) } });
                obj.PopParent();
                // Every setter has been added and the one parent pushed at the start has been
                // popped, so the theme is complete.
                return __style_0;
            }
            /// <summary>
            /// Builds an empty TaskTabControlPanel for the ItemsPanel template; it sets no
            /// properties, so the init span opens and closes at once.
            /// </summary>
            public static object Build_125(IServiceProvider param)
            {
                var obj = CreateContext(param);
                obj.IntermediateRoot = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.TaskTabControlPanel();
                var __routedResDictionary = (global::System.ComponentModel.ISupportInitialize)obj.IntermediateRoot;
                __routedResDictionary.BeginInit();
                __routedResDictionary.EndInit();
                return __routedResDictionary;
            }
            /// <summary>
            /// Builds the TaskTabControl template: a two-column Grid with the tab items on the left
            /// and the selected content inside a bordered area on the right.
            /// </summary>
            public static object Build_126(IServiceProvider param)
            {
                var obj = CreateContext(param);
                obj.IntermediateRoot = new global::Avalonia.Controls.Grid();
                var __routedResDictionary = (global::System.ComponentModel.ISupportInitialize)obj.IntermediateRoot;
                __routedResDictionary.BeginInit();
                var __Grid_1 = (global::Avalonia.Controls.Grid)obj.IntermediateRoot;
                var __Grid_2 = __Grid_1;
                var __xr_root_all = __routedResDictionary;
                var __xr_root_all_2 = __Grid_2;
                // Capacity 2 matches the two columns added: column 0 sized Auto to fit the tab
                // strip, and column 1 a star column that takes all the remaining width.
                var __ColumnDefinitions_3 = new global::Avalonia.Controls.ColumnDefinitions();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.ColumnDefinition>)__ColumnDefinitions_3).Capacity = 2;
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.ColumnDefinition>)__ColumnDefinitions_3).Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength((double)(0), global::Avalonia.Controls.GridUnitType.Auto)));
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.ColumnDefinition>)__ColumnDefinitions_3).Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength((double)(1), global::Avalonia.Controls.GridUnitType.Star)));
                __Grid_2.ColumnDefinitions = __ColumnDefinitions_3;
                var __Grid_1_Children = __Grid_2.Children;
                // No Grid.Column is set on the presenter, so it falls in column 0, the Auto
                // column.
                var __ItemsPresenter_4 = new global::Avalonia.Controls.Presenters.ItemsPresenter();
                var __routedResDictionary_4 = (global::System.ComponentModel.ISupportInitialize)(__ItemsPresenter_4);
                __routedResDictionary_4.BeginInit();
                __Grid_1_Children.Add(__ItemsPresenter_4);
                var __ItemsPresenter_1 = __ItemsPresenter_4;
                var __ItemsPresenter_2 = __ItemsPresenter_4;
                // A right margin of 1 keeps the tab strip one unit short of the column edge next
                // to the content border.
                __ItemsPresenter_2.SetValue(global::Avalonia.Layout.Layoutable.MarginProperty, new global::Avalonia.Thickness((double)(0), (double)(0), (double)(1), (double)(0)), BindingPriority.Template);
                __ItemsPresenter_2.Bind(global::Avalonia.Controls.Presenters.ItemsPresenter.ItemsPanelProperty, new TemplateBinding(global::Avalonia.Controls.ItemsControl.ItemsPanelProperty).ProvideValue());
                // ZIndex 1 draws the presenter above the Border, which keeps the default ZIndex of
                // 0, where the two overlap.
                __ItemsPresenter_2.SetValue(global::Avalonia.Visual.ZIndexProperty, (int)(1), BindingPriority.Template);
                __routedResDictionary_4.EndInit();
                var __Grid_1_Children_1 = __Grid_2.Children;
                var __Border_5 = new global::Avalonia.Controls.Border();
                var __routedResDictionary_5 = (global::System.ComponentModel.ISupportInitialize)(__Border_5);
                __routedResDictionary_5.BeginInit();
                __Grid_1_Children_1.Add(__Border_5);
                var __Border_1 = __Border_5;
                var __Border_2 = __Border_5;
                // The Border sits in column 1, so the star column sets its width.
                __Border_2.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, (int)(1), BindingPriority.Template);
                // The Border binds Background, BorderBrush, BorderThickness and CornerRadius but
                // not Padding; the padding is applied further in, as the content presenter's
                // margin.
                __Border_2.Bind(global::Avalonia.Controls.Border.BackgroundProperty, new TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                __Border_2.Bind(global::Avalonia.Controls.Border.BorderBrushProperty, new TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
                __Border_2.Bind(global::Avalonia.Controls.Border.BorderThicknessProperty, new TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
                __Border_2.Bind(global::Avalonia.Controls.Border.CornerRadiusProperty, new TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());
                var __Border_1_Child = __Border_2;
                var __ContentPresenter_6 = new global::Avalonia.Controls.Presenters.ContentPresenter();
                var __routedResDictionary_6 = (global::System.ComponentModel.ISupportInitialize)(__ContentPresenter_6);
                __routedResDictionary_6.BeginInit();
                __Border_1_Child.Child = __ContentPresenter_6;
                var __ContentPresenter_1 = __ContentPresenter_6;
                var __ContentPresenter_2 = __ContentPresenter_6;
                // "PART_SelectedContentHost" is registered in the template's name scope so the
                // presenter can be found by that name.
                __ContentPresenter_2.Name = "PART_SelectedContentHost";
                var __name_scope_reply_3 = __ContentPresenter_2;
                obj.AvaloniaNameScope.Register("PART_SelectedContentHost", __name_scope_reply_3);
                // Binding the presenter's Margin to the control's Padding insets the selected
                // content inside the border by the theme's padding.
                __ContentPresenter_2.Bind(global::Avalonia.Layout.Layoutable.MarginProperty, new TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());
                // The selected-content binding is passed to jm with Template priority instead of a
                // direct Bind call.
                global::CompiledAvaloniaXaml.XamlDynamicSetters.jm(__ContentPresenter_2, BindingPriority.Template, new TemplateBinding(global::Avalonia.Controls.TabControl.SelectedContentProperty).ProvideValue());
                // The template and both content alignments come from the TabControl properties, so
                // they follow the selected item's template and the control's alignment settings.
                __ContentPresenter_2.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.ContentTemplateProperty, new TemplateBinding(global::Avalonia.Controls.TabControl.SelectedContentTemplateProperty).ProvideValue());
                __ContentPresenter_2.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(global::Avalonia.Controls.TabControl.HorizontalContentAlignmentProperty).ProvideValue());
                __ContentPresenter_2.Bind(global::Avalonia.Controls.Presenters.ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(global::Avalonia.Controls.TabControl.VerticalContentAlignmentProperty).ProvideValue());
                // Init spans close innermost first: content presenter, Border, then the Grid,
                // which is returned through its ISupportInitialize reference.
                __routedResDictionary_6.EndInit();
                __routedResDictionary_5.EndInit();
                __routedResDictionary.EndInit();
                return __routedResDictionary;
            }
        }
    }
}
