/*
 * Builds the control theme for BarPopupButtonBase and the visual tree its template produces.
 * BuildBarPopupButtonTheme2 sets base values from theme resources and installs a template whose
 * content comes from BuildPopupToggleContent. It then adds nested styles that restyle the Border
 * named PART_PopupToggle for focus, pointer-over, pressed or flyout-open, and disabled states.
 * BuildPopupToggleContent returns a Panel holding that Border, which shows the popup indicator,
 * and a ChromedPopup whose content host wraps the items presenter. Names registered in the name
 * scope link the two methods: the styles and the popup's placement binding both locate the toggle
 * as PART_PopupToggle.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Themes;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;

namespace CompiledAvaloniaXaml {
    public partial class CompiledXamlBuilders
    {
           private partial class BarMenuBuilders
           {
               /// <summary>
               /// Each theme resource here is resolved by calling ProvideValue with this
               /// serviceProvider, so every setter holds whatever that call returned when the theme
               /// was built.
               /// </summary>
               public static object BuildBarPopupButtonTheme2(IServiceProvider serviceProvider)
               {
                   var theme = new ControlTheme(typeof(BarPopupButtonBase));
                   theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(16777215U)));
                   theme.Setters.Add(new Setter(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(16777215U)));
                   theme.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty,
                       new ThemeResourceExtension(ThemeResourceKind.ButtonBorderThickness).ProvideValue(serviceProvider)));
                   theme.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty,
                       new ThemeResourceExtension(ThemeResourceKind.ButtonCornerRadius).ProvideValue(serviceProvider)));
                   theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty,
                       new ThemeResourceExtension(ThemeResourceKind.ButtonForegroundBrush).ProvideValue(serviceProvider)));
                   theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty,
                       new ThemeResourceExtension(ThemeResourceKind.BarButtonPadding).ProvideValue(serviceProvider)));
                   // The template's content is not built here; DeferredTransformationFactoryV2
                   // wraps BuildPopupToggleContent so the Panel tree is created when the template
                   // is applied to a control.
                   theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
                   {
                       Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(BuildPopupToggleContent, serviceProvider)
                   }));

                   // Focus-within is excluded while the pointer is over the control, so this style
                   // and pointerOverStyle never match together; keyboard focus gets the
                   // pointer-over background but keeps the base border brush.
                   var focusWithinStyle = new Style(x => x.Nesting().Class(":focus-within").Not(y => y.Class(":pointerover"))
                       .Template().OfType<Border>().Name("PART_PopupToggle"));
                   focusWithinStyle.Setters.Add(new Setter(Border.BackgroundProperty,
                       new ThemeResourceExtension(ThemeResourceKind.ButtonBackgroundBrushPointerOver).ProvideValue(serviceProvider)));
                   theme.Children.Add(focusWithinStyle);

                   var pointerOverStyle = new Style(x => x.Nesting().Class(":pointerover")
                       .Template().OfType<Border>().Name("PART_PopupToggle"));
                   pointerOverStyle.Setters.Add(new Setter(Border.BackgroundProperty,
                       new ThemeResourceExtension(ThemeResourceKind.ButtonBackgroundBrushPointerOver).ProvideValue(serviceProvider)));
                   pointerOverStyle.Setters.Add(new Setter(Border.BorderBrushProperty,
                       new ThemeResourceExtension(ThemeResourceKind.ButtonBorderBrushPointerOver).ProvideValue(serviceProvider)));
                   theme.Children.Add(pointerOverStyle);

                   // The Or selector gives pressed and flyout-open one shared look, so the toggle
                   // stays in its pressed look for as long as the flyout is open, not only while
                   // the mouse button is down.
                   var pressedStyle = new Style(x => Selectors.Or(
                       x.Nesting().Class(":pressed").Template().OfType<Border>().Name("PART_PopupToggle"),
                       x.Nesting().Class(":flyout-open").Template().OfType<Border>().Name("PART_PopupToggle")));
                   pressedStyle.Setters.Add(new Setter(Border.BackgroundProperty,
                       new ThemeResourceExtension(ThemeResourceKind.ButtonBackgroundBrushPressed).ProvideValue(serviceProvider)));
                   pressedStyle.Setters.Add(new Setter(Border.BorderBrushProperty,
                       new ThemeResourceExtension(ThemeResourceKind.ButtonBorderBrushPressed).ProvideValue(serviceProvider)));
                   theme.Children.Add(pressedStyle);

                   // TextElement.Foreground is an inherited property, so setting it on the Border
                   // lets the indicator content inside it pick up the disabled brush.
                   var disabledStyle = new Style(x => x.Nesting().Class(":disabled")
                       .Template().OfType<Border>().Name("PART_PopupToggle"));
                   disabledStyle.Setters.Add(new Setter(TextElement.ForegroundProperty,
                       new ThemeResourceExtension(ThemeResourceKind.ButtonForegroundBrushDisabled).ProvideValue(serviceProvider)));
                   theme.Children.Add(disabledStyle);

                   return theme;
               }

               public static object BuildPopupToggleContent(IServiceProvider serviceProvider)
               {
                   // The scope may be null, in which case the null-conditional calls skip every
                   // name registration and the ElementName path for the placement target is built
                   // against a null scope.
                   var nameScope = serviceProvider?.GetService(typeof(INameScope)) as INameScope;

                   var panel = new Panel();
                   // Each element is bracketed by BeginInit and EndInit; inner elements are ended
                   // before their parents and the Panel is ended last, matching the nesting order.
                   panel.BeginInit();

                   var popupToggle = new Border();
                   popupToggle.BeginInit();
                   // The Border is added to the Panel before its own EndInit, and its name must
                   // match the string used by the theme's state selectors and the popup's
                   // placement binding.
                   panel.Children.Add(popupToggle);
                   popupToggle.Name = "PART_PopupToggle";
                   nameScope?.Register("PART_PopupToggle", popupToggle);
                   // These template bindings make the Border mirror the button's Background,
                   // BorderBrush, BorderThickness, CornerRadius and Padding, so the theme's base
                   // setters reach the Border through the button.
                   popupToggle.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                   popupToggle.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                   popupToggle.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                   popupToggle.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
                   popupToggle.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());

                   var indicatorPresenter = new ContentPresenter();
                   indicatorPresenter.BeginInit();
                   popupToggle.Child = indicatorPresenter;
                   // What the indicator shows comes from the button's PopupIndicatorTemplate; the
                   // presenter is centred inside the Border's padding.
                   indicatorPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(BarPopupButtonBase.PopupIndicatorTemplateProperty).ProvideValue());
                   indicatorPresenter.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                   indicatorPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                   indicatorPresenter.EndInit();
                   popupToggle.EndInit();

                   // The popup lives in the same Panel as the toggle; its IsOpen follows the
                   // button's IsOpen, and light dismiss lets a click outside close it.
                   var popup = new ChromedPopup();
                   popup.BeginInit();
                   panel.Children.Add(popup);
                   popup.Name = "PART_Popup";
                   nameScope?.Register("PART_Popup", popup);
                   popup.SetValue(Popup.InheritsTransformProperty, true, BindingPriority.Template);
                   popup.SetValue(Popup.IsLightDismissEnabledProperty, true, BindingPriority.Template);
                   popup.Bind(Popup.IsOpenProperty, new TemplateBinding(MenuBase.IsOpenProperty).ProvideValue());
                   // The resource may resolve either to a binding or to a plain value, so a
                   // binding is attached with Bind and anything else is set at template priority;
                   // the margin below uses the same pattern.
                   var passThrough = new ThemeResourceExtension(ThemeResourceKind.PopupOverlayDismissEventPassThrough).ProvideValue(serviceProvider);
                   if (passThrough is BindingBase passThroughBinding)
                       popup.Bind(Popup.OverlayDismissEventPassThroughProperty, passThroughBinding);
                   else
                       popup.SetValue(Popup.OverlayDismissEventPassThroughProperty, passThrough, BindingPriority.Template);
                   popup.SetValue(ChromedPopup.PaddingProperty, new Thickness(0, 0, 0, 0), BindingPriority.Template);
                   // The placement target is found by element name in the same scope as the Border
                   // registered above, so with PlacementMode.Bottom the popup opens directly
                   // beneath the toggle.
                   var placementTargetBinding = new CompiledBindingExtension(
                       new CompiledBindingPathBuilder().ElementName(nameScope, "PART_PopupToggle").Build()).ProvideValue(serviceProvider);
                   popup.Bind(Popup.PlacementTargetProperty, placementTargetBinding);
                   popup.SetValue(Popup.PlacementProperty, PlacementMode.Bottom, BindingPriority.Template);

                   // The resizable host is the popup's chrome child; its requested minimum width
                   // follows ParentGalleryMinWidth, and scroll bar visibility is taken from the
                   // attached ScrollViewer values set on the button.
                   var popupContentHost = new ResizablePopupContentHost();
                   popupContentHost.BeginInit();
                   popup.ChromeChild = popupContentHost;
                   popupContentHost.Name = "PART_PopupContentHost";
                   nameScope?.Register("PART_PopupContentHost", popupContentHost);
                   popupContentHost.Bind(ResizablePopupContentHost.RequestedMinWidthProperty, new TemplateBinding(BarPopupButtonBase.ParentGalleryMinWidthProperty).ProvideValue());
                   popupContentHost.Bind(ScrollViewer.HorizontalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.HorizontalScrollBarVisibilityProperty).ProvideValue());
                   popupContentHost.Bind(ScrollViewer.VerticalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.VerticalScrollBarVisibilityProperty).ProvideValue());

                   var itemsPresenter = new ItemsPresenter();
                   itemsPresenter.BeginInit();
                   popupContentHost.Child = itemsPresenter;
                   itemsPresenter.Name = "PART_ItemsPresenter";
                   nameScope?.Register("PART_ItemsPresenter", itemsPresenter);
                   var itemsMargin = new ThemeResourceExtension(ThemeResourceKind.MenuItemsPresenterMargin).ProvideValue(serviceProvider);
                   if (itemsMargin is BindingBase itemsMarginBinding)
                       itemsPresenter.Bind(Layoutable.MarginProperty, itemsMarginBinding);
                   else
                       itemsPresenter.SetValue(Layoutable.MarginProperty, itemsMargin, BindingPriority.Template);
                   // Making the presenter a shared size scope lets Grids in item containers that
                   // use SharedSizeGroup align their columns across all items.
                   itemsPresenter.SetValue(Grid.IsSharedSizeScopeProperty, true, BindingPriority.Template);
                   itemsPresenter.Bind(ItemsPresenter.ItemsPanelProperty, new TemplateBinding(ItemsControl.ItemsPanelProperty).ProvideValue());
                   // With TabNavigation set to Once, Tab enters the item list at one item and the
                   // next Tab leaves it, rather than visiting every item in turn.
                   itemsPresenter.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Once, BindingPriority.Template);
                   itemsPresenter.EndInit();
                   popupContentHost.EndInit();
                   popup.EndInit();

                   panel.EndInit();
                   // The Panel is the template's root; it is returned as object to fit the factory
                   // signature used by the template above.
                   return panel;
               }
           }
    }
}
