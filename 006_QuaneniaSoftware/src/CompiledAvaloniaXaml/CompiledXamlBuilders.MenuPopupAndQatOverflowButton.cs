/*
 * Builds the control trees and the control theme behind a menu bar's drop-down popup and a quick
 * access toolbar overflow button. BuildPopupPanel returns a panel holding a toggle border and a
 * chromed popup that hosts the menu items. BuildOverflowButtonTheme2 returns a ControlTheme whose
 * template setter creates its visual tree on demand by calling BuildBorderTemplate2. Each builder
 * creates its own context from the incoming service provider and keeps that context's parent stack
 * balanced, popping every parent it pushes before returning. SetTemplateValue lets a markup
 * extension's result be either a binding or a plain value.
 */
#pragma warning disable CS1591, CS0114, CS0108, CS8618, CS0649, CS8603
namespace CompiledAvaloniaXaml
{
    using System;
    using System.ComponentModel;
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Controls.Shapes;
    using Avalonia.Data;
    using Avalonia.Input;
    using Avalonia.Input.GestureRecognizers;
    using Avalonia.Interactivity;
    using Avalonia.Layout;
    using Avalonia.Media;
    using Avalonia.Media.Imaging;
    using Avalonia.Platform;
    using Avalonia.Styling;
    using Avalonia.Controls.Presenters;
    using Avalonia.Controls.Primitives;
    using Avalonia.Markup.Xaml;
    using Avalonia.Controls.Utils;
    using Avalonia.Metadata;
    using Avalonia.Markup.Xaml.XamlIl.Runtime;
    using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
    using QuaneniaSoftware.UI.Avalonia.Themes;

    public partial class CompiledXamlBuilders {
        
        private partial class BarMenuBuilders {
            
            /// <summary>
            /// Nests the tree as Panel, then Border toggle with indicator ContentPresenter, then
            /// ChromedPopup, then ResizablePopupContentHost, then ItemsPresenter, and returns the
            /// panel.
            /// </summary>
            public static object BuildPopupPanel(global::System.IServiceProvider param) {
                XamlIlContext.Context<Styles> context = CreateContext(param);
                Panel panel = new Panel();
                // Records the panel as the root under construction, so later lookups through the
                // context can reach the tree being built.
                context.IntermediateRoot = panel;
                ((ISupportInitialize)panel).BeginInit();
                // Every PushParent in this method is matched by a PopParent in reverse order near
                // the end, which leaves the parent stack empty on return.
                context.PushParent(panel);

                Border toggle = new Border();
                ((ISupportInitialize)toggle).BeginInit();
                panel.Children.Add(toggle);
                toggle.Name = "PART_PopupToggle";
                // Registering the name in the scope is what lets the popup's placement binding
                // further down find this border by name.
                context.AvaloniaNameScope.Register("PART_PopupToggle", toggle);
                // These template bindings forward the templated parent's background, border and
                // padding values onto the toggle border.
                toggle.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                toggle.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                toggle.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                toggle.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
                toggle.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());

                ContentPresenter indicatorPresenter = new ContentPresenter();
                ((ISupportInitialize)indicatorPresenter).BeginInit();
                toggle.Child = indicatorPresenter;
                // The indicator's look comes from the templated control's PopupIndicatorTemplate,
                // so each button type can supply its own glyph.
                indicatorPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.PopupIndicatorTemplateProperty).ProvideValue());
                // Template priority lets styles and local values on the presenter override these
                // alignments.
                indicatorPresenter.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                indicatorPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                ((ISupportInitialize)indicatorPresenter).EndInit();
                ((ISupportInitialize)toggle).EndInit();

                QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup popup = new QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup();
                ((ISupportInitialize)popup).BeginInit();
                // The popup is a sibling of the toggle in the same panel, not its child.
                panel.Children.Add(popup);
                context.PushParent(popup);
                popup.Name = "PART_Popup";
                context.AvaloniaNameScope.Register("PART_Popup", popup);
                // Clicking outside the popup closes it, and the popup takes on the render
                // transform of its placement target.
                popup.SetValue(Popup.InheritsTransformProperty, true, BindingPriority.Template);
                popup.SetValue(Popup.IsLightDismissEnabledProperty, true, BindingPriority.Template);
                // Opening and closing follow the templated menu's IsOpen value.
                popup.Bind(Popup.IsOpenProperty, new TemplateBinding(MenuBase.IsOpenProperty).ProvideValue());
                ThemeResourceExtension passThroughResource = new ThemeResourceExtension(ThemeResourceKind.OverlayDismissEventPassThrough);
                // The context carries the target property only for the ProvideValue call that
                // follows, and it is reset to null right after, so the next extension starts
                // without it.
                context.ProvideTargetProperty = Popup.OverlayDismissEventPassThroughProperty;
                object passThrough = passThroughResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                // The theme resource may resolve to a binding or to a fixed value, and
                // SetTemplateValue handles both cases.
                SetTemplateValue(popup, Popup.OverlayDismissEventPassThroughProperty, passThrough);
                // A zero padding means the popup chrome adds no space of its own around the
                // content host.
                popup.SetValue(QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup.PaddingProperty, new Thickness(0, 0, 0, 0), BindingPriority.Template);
                // The binding path looks up the toggle by name in the same scope where it was
                // registered above.
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension placementTargetExtension = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new CompiledBindingPathBuilder().ElementName(context.AvaloniaNameScope, "PART_PopupToggle").Build());
                context.ProvideTargetProperty = Popup.PlacementTargetProperty;
                CompiledBinding placementTargetBinding = placementTargetExtension.ProvideValue(context);
                context.ProvideTargetProperty = null;
                popup.Bind(Popup.PlacementTargetProperty, placementTargetBinding);
                // With Bottom placement the popup opens directly below the toggle border.
                popup.SetValue(Popup.PlacementProperty, PlacementMode.Bottom, BindingPriority.Template);

                QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ResizablePopupContentHost contentHost = new QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ResizablePopupContentHost();
                ((ISupportInitialize)contentHost).BeginInit();
                // The host is set as ChromeChild rather than as a plain child, so it sits inside
                // the popup's chrome.
                popup.ChromeChild = contentHost;
                context.PushParent(contentHost);
                contentHost.Name = "PART_PopupContentHost";
                context.AvaloniaNameScope.Register("PART_PopupContentHost", contentHost);
                // The scrollbar settings come from the templated parent's ScrollViewer attached
                // properties.
                contentHost.Bind(ScrollViewer.HorizontalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.HorizontalScrollBarVisibilityProperty).ProvideValue());
                contentHost.Bind(ScrollViewer.VerticalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.VerticalScrollBarVisibilityProperty).ProvideValue());

                ItemsPresenter itemsPresenter = new ItemsPresenter();
                ((ISupportInitialize)itemsPresenter).BeginInit();
                contentHost.Child = itemsPresenter;
                context.PushParent(itemsPresenter);
                itemsPresenter.Name = "PART_ItemsPresenter";
                context.AvaloniaNameScope.Register("PART_ItemsPresenter", itemsPresenter);
                // The items presenter is inset by the theme's menu border thickness, applied as a
                // margin.
                ThemeResourceExtension marginResource = new ThemeResourceExtension(ThemeResourceKind.MenuBorderThickness);
                context.ProvideTargetProperty = Layoutable.MarginProperty;
                object margin = marginResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                SetTemplateValue(itemsPresenter, Layoutable.MarginProperty, margin);
                // Marking the presenter as a shared size scope lets Grids inside the items keep
                // their SharedSizeGroup columns aligned with each other.
                itemsPresenter.SetValue(Grid.IsSharedSizeScopeProperty, true, BindingPriority.Template);
                // The panel used to lay out the items is taken from the templated ItemsControl.
                itemsPresenter.Bind(ItemsPresenter.ItemsPanelProperty, new TemplateBinding(ItemsControl.ItemsPanelProperty).ProvideValue());
                // With Once, Tab moves focus into the item list a single time and then leaves it,
                // instead of stepping through every item.
                itemsPresenter.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Once, BindingPriority.Template);
                // EndInit runs child first and parent last, the reverse of BeginInit, so each
                // control finishes initializing before the one containing it.
                context.PopParent();
                ((ISupportInitialize)itemsPresenter).EndInit();
                context.PopParent();
                ((ISupportInitialize)contentHost).EndInit();
                context.PopParent();
                ((ISupportInitialize)popup).EndInit();
                context.PopParent();
                ((ISupportInitialize)panel).EndInit();
                // The caller receives the panel root, which already has the toggle and the popup
                // as its children.
                return panel;
            }
            
            /// <summary>
            /// Targets RibbonQuickAccessToolBarOverflowButton and inherits setters from the
            /// RibbonBarToolBarControl theme, then adds its own size, padding, content template and
            /// control template on top.
            /// </summary>
            public static unsafe object BuildOverflowButtonTheme2(global::System.IServiceProvider param) {
                XamlIlContext.Context<Styles> context = CreateContext(param);
                ControlTheme theme = new ControlTheme();
                context.PushParent(theme);
                theme.TargetType = typeof(QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonQuickAccessToolBarOverflowButton);
                ControlThemeExtension baseTheme = new ControlThemeExtension(ControlThemeKind.RibbonBarToolBarControl);
                // The base theme is resolved while this theme is the current parent, so the
                // extension sees it through the context.
                theme.BasedOn = (ControlTheme)baseTheme.ProvideValue(context);
                // The 28 by 28 minimum keeps the button a fixed square even when its content is
                // smaller.
                theme.Add(new Setter() {
                            Property = Layoutable.MinHeightProperty,
                            Value = 28d});
                theme.Add(new Setter() {
                            Property = Layoutable.MinWidthProperty,
                            Value = 28d});

                // Both this setter and the next are pushed as parent while their extensions run,
                // so each extension can see which setter it is filling.
                Setter paddingSetter = new Setter();
                context.PushParent(paddingSetter);
                paddingSetter.Property = TemplatedControl.PaddingProperty;
                // The string "0.75" is passed to the extension as-is, and its result becomes the
                // padding.
                paddingSetter.Value = new ScaledThicknessExtension("0.75").ProvideValue(context);
                context.PopParent();
                theme.Add(paddingSetter);

                Setter contentTemplateSetter = new Setter();
                context.PushParent(contentTemplateSetter);
                contentTemplateSetter.Property = ContentControl.ContentTemplateProperty;
                // The button's content is displayed with the menu overflow indicator glyph
                // template.
                contentTemplateSetter.Value = new GlyphTemplateExtension(GlyphTemplateKind.MenuOverflowIndicatorDisplay).ProvideValue(context);
                context.PopParent();
                theme.Add(contentTemplateSetter);

                theme.Add(new Setter() {
                            Property = TemplatedControl.TemplateProperty,
                            Value = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate() {
                                    // The function pointer to BuildBorderTemplate2 is stored
                                    // together with the current context, so the template's visual
                                    // tree is only built when the template is applied to a
                                    // control.
                                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((IntPtr)(delegate*<IServiceProvider, object>)&BuildBorderTemplate2, context),}});
                // This pops the theme pushed at the start, leaving the context's parent stack as
                // it was when the method began.
                context.PopParent();
                return theme;
            }
            
            /// <summary>
            /// Builds the overflow button's visual tree: a named Border that takes its appearance
            /// from the templated button, wrapping a ContentPresenter.
            /// </summary>
            public static object BuildBorderTemplate2(global::System.IServiceProvider param) {
                XamlIlContext.Context<Styles> context = CreateContext(param);
                Border border = new Border();
                // No PushParent is done here, because neither the border nor the presenter hosts
                // any markup extension that needs a parent.
                context.IntermediateRoot = border;
                ((ISupportInitialize)border).BeginInit();
                border.Name = "border";
                context.AvaloniaNameScope.Register("border", border);
                border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                border.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                border.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                border.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
                border.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());

                ContentPresenter presenter = new ContentPresenter();
                ((ISupportInitialize)presenter).BeginInit();
                border.Child = presenter;
                // SetTemplateValue is used for Content, so the TemplateBinding result, being a
                // BindingBase, is bound, while any other value would be set at Template priority.
                SetTemplateValue(presenter, ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());
                presenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty).ProvideValue());
                ((ISupportInitialize)presenter).EndInit();
                ((ISupportInitialize)border).EndInit();
                // The border is returned as the template's root control.
                return border;
            }

            /// <summary>
            /// Checks the type of the value that a markup extension returned and applies it in the
            /// matching way.
            /// </summary>
            private static void SetTemplateValue(AvaloniaObject target, AvaloniaProperty property, object value) {
                // A binding is attached with Bind so it keeps tracking its source, and any other
                // value, null included, is set once at Template priority so that styles and local
                // values can still override it.
                if (value is BindingBase binding)
                    target.Bind(property, binding);
                else
                    target.SetValue(property, value, BindingPriority.Template);
            }
        }
    }
}
