/*
 * Builds, in plain code, the visual tree and the control theme for a bar popup button. The tree is
 * a root panel holding two children: a bordered toggle area that shows an icon, a label and a
 * popup indicator, and a popup that presents the items. BuildPopupTemplate creates each element
 * and adds it to its parent. It then enters the element (pushes it as the context's current parent
 * and registers its name) and sets or binds its properties. Afterwards it leaves the element,
 * ending initialization, in reverse nesting order. BuildPopupButtonTheme makes a ControlTheme for
 * BarPopupButton whose BasedOn is resolved from a theme kind.
 */
using System;
using System.ComponentModel;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace CompiledAvaloniaXaml
{
    public partial class CompiledXamlBuilders
    {
        private partial class BarMenuBuilders
        {
            /// <summary>
            /// Returns the root Panel of the template. Most property values come either from
            /// constants at Template priority or from TemplateBindings to the templated parent.
            /// </summary>
            public static object BuildPopupTemplate(IServiceProvider serviceProvider)
            {
                // Shared by all local functions below: its parent stack, name scope and
                // ProvideTargetProperty are mutated in strict push/pop order, so the sequence of
                // Enter and Leave calls must mirror the tree's nesting.
                var context = CreateContext(serviceProvider);

                // BeginInit defers the element's initialization until the matching EndInit in
                // Leave, so every element made here must eventually reach Leave.
                T Create<T>() where T : Avalonia.StyledElement, new()
                {
                    var element = new T();
                    ((ISupportInitialize)element).BeginInit();
                    return element;
                }

                // Callers add the element to its parent first and then call Enter. The name is
                // registered in the context's name scope so that later lookups by name, such as
                // the placement-target binding, can find it; each name used here is distinct.
                void Enter(Avalonia.StyledElement element, string name)
                {
                    context.PushParent(element);
                    element.Name = name;
                    context.AvaloniaNameScope.Register(name, element);
                }

                // Pops the parent pushed by Enter (or pushed directly) and ends initialization;
                // inner elements are left before their containers.
                void Leave(Avalonia.StyledElement element)
                {
                    context.PopParent();
                    ((ISupportInitialize)element).EndInit();
                }

                // Sets the target property only for the duration of the markup extension call, so
                // the extension knows which property it serves, and clears it so later calls do
                // not see a stale target. If provide throws, the exception propagates before the
                // reset.
                object ProvideFor(Func<IServiceProvider, object> provide, object targetProperty)
                {
                    context.ProvideTargetProperty = targetProperty;
                    var value = provide(context);
                    context.ProvideTargetProperty = null;
                    return value;
                }

                // An extension may return either a binding or a plain value; bindings are attached
                // with Bind, and anything else is stored at Template priority, which a local value
                // on the element still overrides.
                void SetOrBind(Avalonia.AvaloniaObject target, Avalonia.AvaloniaProperty property, object value)
                {
                    if (value is Avalonia.Data.BindingBase binding)
                        target.Bind(property, binding);
                    else
                        target.SetValue(property, value, Avalonia.Data.BindingPriority.Template);
                }

                // Root panel
                var root = new Avalonia.Controls.Panel();
                ((ISupportInitialize)root).BeginInit();
                // The root has no name, so it is pushed directly rather than through Enter, and
                // popped by hand at the end.
                context.PushParent(root);

                // Popup toggle
                var popupToggle = Create<Avalonia.Controls.Border>();
                root.Children.Add(popupToggle);
                // This name is also the one the popup's PlacementTarget binding looks up by
                // element name further down, so renaming it here alone would break placement.
                Enter(popupToggle, "PART_PopupToggle");
                // These four bindings forward the button's own background, border brush, border
                // thickness and corner radius onto this Border.
                popupToggle.Bind(Avalonia.Controls.Border.BackgroundProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                popupToggle.Bind(Avalonia.Controls.Border.BorderBrushProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
                popupToggle.Bind(Avalonia.Controls.Border.BorderThicknessProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
                popupToggle.Bind(Avalonia.Controls.Border.CornerRadiusProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());

                var dockPanel = Create<Avalonia.Controls.DockPanel>();
                popupToggle.Child = dockPanel;
                // Pushed without a name; the later Leave(dockPanel) pops it and ends its
                // initialization.
                context.PushParent(dockPanel);

                // Popup indicator label
                var popupLabel = Create<TwoLineLabel>();
                dockPanel.Children.Add(popupLabel);
                Enter(popupLabel, "popupLabel");
                // Docked right. The content grid added after it has no dock set and, as the
                // DockPanel's last child, takes the remaining space.
                popupLabel.SetValue(Avalonia.Controls.DockPanel.DockProperty, Avalonia.Controls.Dock.Right, Avalonia.Data.BindingPriority.Template);
                // The thickness string is parsed by ScaledThicknessExtension; its result goes
                // through SetOrBind because it may be a binding or a value.
                SetOrBind(popupLabel, Avalonia.Layout.Layoutable.MarginProperty, ProvideFor(p => new ScaledThicknessExtension("0-3,0,0.6,0").ProvideValue(p), Avalonia.Layout.Layoutable.MarginProperty));
                popupLabel.SetValue(TwoLineLabel.UseSingleLineProperty, true, Avalonia.Data.BindingPriority.Template);
                // This label carries only the popup indicator; the text label below is a separate
                // TwoLineLabel.
                popupLabel.SetValue(TwoLineLabel.HasPopupProperty, true, Avalonia.Data.BindingPriority.Template);
                popupLabel.SetValue(Avalonia.Layout.Layoutable.VerticalAlignmentProperty, Avalonia.Layout.VerticalAlignment.Center, Avalonia.Data.BindingPriority.Template);
                Leave(popupLabel);

                // Content panel
                var contentPanel = Create<Avalonia.Controls.Grid>();
                dockPanel.Children.Add(contentPanel);
                Enter(contentPanel, "contentPanel");
                // The grid's margin mirrors the button's Padding, so padding is applied inside the
                // border around the icon and label.
                contentPanel.Bind(Avalonia.Layout.Layoutable.MarginProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());
                // A 2×2 grid with an Auto-sized first row and column and star-sized second ones;
                // the icon sits at row 1, column 0 (default), the label at row 1, column 1, and
                // nothing here occupies row 0.
                contentPanel.RowDefinitions = new Avalonia.Controls.RowDefinitions()
                {
                    new Avalonia.Controls.RowDefinition(new Avalonia.Controls.GridLength(0d, Avalonia.Controls.GridUnitType.Auto)),
                    new Avalonia.Controls.RowDefinition(new Avalonia.Controls.GridLength(1d, Avalonia.Controls.GridUnitType.Star)),
                };
                contentPanel.ColumnDefinitions = new Avalonia.Controls.ColumnDefinitions()
                {
                    new Avalonia.Controls.ColumnDefinition(new Avalonia.Controls.GridLength(0d, Avalonia.Controls.GridUnitType.Auto)),
                    new Avalonia.Controls.ColumnDefinition(new Avalonia.Controls.GridLength(1d, Avalonia.Controls.GridUnitType.Star)),
                };

                // Icon
                var image = Create<IconPresenter>();
                contentPanel.Children.Add(image);
                Enter(image, "image");
                image.SetValue(Avalonia.Controls.Grid.RowProperty, 1, Avalonia.Data.BindingPriority.Template);
                SetOrBind(image, Avalonia.Layout.Layoutable.MarginProperty, ProvideFor(p => new ScaledThicknessExtension("0.25").ProvideValue(p), Avalonia.Layout.Layoutable.MarginProperty));
                // Fixed 16×16 box for the icon, centered in its cell.
                image.SetValue(Avalonia.Layout.Layoutable.WidthProperty, 16d, Avalonia.Data.BindingPriority.Template);
                image.SetValue(Avalonia.Layout.Layoutable.HeightProperty, 16d, Avalonia.Data.BindingPriority.Template);
                image.SetValue(Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, Avalonia.Layout.HorizontalAlignment.Center, Avalonia.Data.BindingPriority.Template);
                image.SetValue(Avalonia.Layout.Layoutable.VerticalAlignmentProperty, Avalonia.Layout.VerticalAlignment.Center, Avalonia.Data.BindingPriority.Template);
                // Shows the button's resolved icon object rather than a raw icon property.
                SetOrBind(image, IconPresenter.ContentProperty, new Avalonia.Data.TemplateBinding(BarPopupButton.IconResolvedProperty).ProvideValue());
                // Styles attached to the presenter apply to matching descendants: any Image inside
                // scales uniformly, and DownOnly keeps it from being enlarged past its natural
                // size.
                image.Styles.Add(new Avalonia.Styling.Style(x => x.Is<Avalonia.Controls.Image>())
                {
                    Setters =
                    {
                        new Avalonia.Styling.Setter(Avalonia.Controls.Image.StretchProperty, Avalonia.Media.Stretch.Uniform),
                        new Avalonia.Styling.Setter(Avalonia.Controls.Image.StretchDirectionProperty, Avalonia.Media.StretchDirection.DownOnly),
                    },
                });
                // A DynamicImage inside is drawn at 0.4 opacity when disabled.
                image.Styles.Add(new Avalonia.Styling.Style(x => x.Is<DynamicImage>())
                {
                    Setters =
                    {
                        new Avalonia.Styling.Setter(DynamicImage.DisabledOpacityProperty, 0.4d),
                    },
                });
                Leave(image);

                // Label
                var layoutTransform = Create<Avalonia.Controls.LayoutTransformControl>();
                contentPanel.Children.Add(layoutTransform);
                Enter(layoutTransform, "layoutTransform");
                layoutTransform.SetValue(Avalonia.Controls.Grid.RowProperty, 1, Avalonia.Data.BindingPriority.Template);
                layoutTransform.SetValue(Avalonia.Controls.Grid.ColumnProperty, 1, Avalonia.Data.BindingPriority.Template);
                // Label visibility follows the attached BarControlService.IsLabelVisibleProperty
                // on the templated parent, hiding the whole transform wrapper.
                layoutTransform.Bind(Avalonia.Visual.IsVisibleProperty, new Avalonia.Data.TemplateBinding(BarControlService.IsLabelVisibleProperty).ProvideValue());

                var label = Create<TwoLineLabel>();
                layoutTransform.Child = label;
                Enter(label, "label");
                SetOrBind(label, Avalonia.Layout.Layoutable.MarginProperty, ProvideFor(p => new ScaledThicknessExtension("0.5+2,0,0,0").ProvideValue(p), Avalonia.Layout.Layoutable.MarginProperty));
                // Text and popup-indicator template both come from the templated parent, which
                // derives from BarPopupButtonBase.
                label.Bind(TwoLineLabel.PopupIndicatorTemplateProperty, new Avalonia.Data.TemplateBinding(BarPopupButtonBase.PopupIndicatorTemplateProperty).ProvideValue());
                label.Bind(TwoLineLabel.TextProperty, new Avalonia.Data.TemplateBinding(BarPopupButtonBase.LabelProperty).ProvideValue());
                label.SetValue(TwoLineLabel.UseSingleLineProperty, true, Avalonia.Data.BindingPriority.Template);
                label.SetValue(Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, Avalonia.Layout.HorizontalAlignment.Left, Avalonia.Data.BindingPriority.Template);
                label.SetValue(Avalonia.Layout.Layoutable.VerticalAlignmentProperty, Avalonia.Layout.VerticalAlignment.Center, Avalonia.Data.BindingPriority.Template);
                Leave(label);

                // Leaves unwind the nesting from the innermost element outward: transform, grid,
                // dock panel, then the toggle border.
                Leave(layoutTransform);
                Leave(contentPanel);
                Leave(dockPanel);
                Leave(popupToggle);

                // Popup
                var popup = Create<ChromedPopup>();
                // The popup is a sibling of the toggle border in the root panel, not a child of
                // it.
                root.Children.Add(popup);
                Enter(popup, "PART_Popup");
                popup.SetValue(Avalonia.Controls.Primitives.Popup.InheritsTransformProperty, true, Avalonia.Data.BindingPriority.Template);
                // Light dismiss lets a click outside close the popup; the pass-through setting on
                // the next lines comes from a theme resource.
                popup.SetValue(Avalonia.Controls.Primitives.Popup.IsLightDismissEnabledProperty, true, Avalonia.Data.BindingPriority.Template);
                // Open state is tied to the button's MenuBase.IsOpenProperty, so opening the menu
                // shows the popup.
                popup.Bind(Avalonia.Controls.Primitives.Popup.IsOpenProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.MenuBase.IsOpenProperty).ProvideValue());
                SetOrBind(popup, Avalonia.Controls.Primitives.Popup.OverlayDismissEventPassThroughProperty, ProvideFor(p => new ThemeResourceExtension(ThemeResourceKind.PopupOverlayDismissEventPassThrough).ProvideValue(p), Avalonia.Controls.Primitives.Popup.OverlayDismissEventPassThroughProperty));
                popup.SetValue(ChromedPopup.PaddingProperty, new Avalonia.Thickness(0d, 0d, 0d, 0d), Avalonia.Data.BindingPriority.Template);
                // Built inline instead of through ProvideFor, but with the same set-then-clear
                // handling of ProvideTargetProperty; it resolves because PART_PopupToggle was
                // already registered in this name scope.
                var placementTargetBinding = new Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new Avalonia.Data.CompiledBindingPathBuilder().ElementName(context.AvaloniaNameScope, "PART_PopupToggle").Build());
                context.ProvideTargetProperty = Avalonia.Controls.Primitives.Popup.PlacementTargetProperty;
                var placementTarget = placementTargetBinding.ProvideValue(context);
                context.ProvideTargetProperty = null;
                popup.Bind(Avalonia.Controls.Primitives.Popup.PlacementTargetProperty, placementTarget);
                // Opens below the toggle border.
                popup.SetValue(Avalonia.Controls.Primitives.Popup.PlacementProperty, Avalonia.Controls.PlacementMode.Bottom, Avalonia.Data.BindingPriority.Template);

                var popupContentHost = Create<ResizablePopupContentHost>();
                // Assigned as ChromeChild, the content slot of ChromedPopup, instead of a Child
                // property.
                popup.ChromeChild = popupContentHost;
                Enter(popupContentHost, "PART_PopupContentHost");
                // Scroll bar visibility is forwarded from the ScrollViewer attached properties set
                // on the templated parent.
                popupContentHost.Bind(Avalonia.Controls.ScrollViewer.HorizontalScrollBarVisibilityProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.ScrollViewer.HorizontalScrollBarVisibilityProperty).ProvideValue());
                popupContentHost.Bind(Avalonia.Controls.ScrollViewer.VerticalScrollBarVisibilityProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.ScrollViewer.VerticalScrollBarVisibilityProperty).ProvideValue());

                var itemsPresenter = Create<Avalonia.Controls.Presenters.ItemsPresenter>();
                popupContentHost.Child = itemsPresenter;
                Enter(itemsPresenter, "PART_ItemsPresenter");
                SetOrBind(itemsPresenter, Avalonia.Layout.Layoutable.MarginProperty, ProvideFor(p => new ThemeResourceExtension(ThemeResourceKind.MenuPopupPadding).ProvideValue(p), Avalonia.Layout.Layoutable.MarginProperty));
                // Makes this presenter a shared-size scope, so grids inside the items can align
                // columns that share a SharedSizeGroup.
                itemsPresenter.SetValue(Avalonia.Controls.Grid.IsSharedSizeScopeProperty, true, Avalonia.Data.BindingPriority.Template);
                itemsPresenter.Bind(Avalonia.Controls.Presenters.ItemsPresenter.ItemsPanelProperty, new Avalonia.Data.TemplateBinding(Avalonia.Controls.ItemsControl.ItemsPanelProperty).ProvideValue());
                // Cycle makes Tab wrap from the last item back to the first inside the popup.
                itemsPresenter.SetValue(Avalonia.Input.KeyboardNavigation.TabNavigationProperty, Avalonia.Input.KeyboardNavigationMode.Cycle, Avalonia.Data.BindingPriority.Template);
                Leave(itemsPresenter);

                Leave(popupContentHost);
                Leave(popup);

                // Matches the manual push of the root at the start of the method.
                context.PopParent();
                ((ISupportInitialize)root).EndInit();
                return root;
            }

            /// <summary>
            /// Returns a ControlTheme for BarPopupButton. In the code here it adds no setters or
            /// template of its own, only a base theme.
            /// </summary>
            public static object BuildPopupButtonTheme(IServiceProvider serviceProvider)
            {
                var context = CreateContext(serviceProvider);
                var theme = new Avalonia.Styling.ControlTheme();
                // The theme is pushed as parent so the markup extension below sees it as its
                // context owner.
                context.PushParent(theme);
                theme.TargetType = typeof(BarPopupButton);

                var basedOn = new ControlThemeExtension(ControlThemeKind.CommandButtonBaseControlTheme);
                // Here the target is a reflected CLR PropertyInfo, since BasedOn is a plain
                // property and not an AvaloniaProperty.
                context.ProvideTargetProperty = typeof(Avalonia.Styling.ControlTheme).GetProperty(nameof(Avalonia.Styling.ControlTheme.BasedOn));
                var baseTheme = basedOn.ProvideValue(context);
                context.ProvideTargetProperty = null;
                // A direct cast: a non-null result that is not a ControlTheme throws
                // InvalidCastException, while null is stored as is.
                theme.BasedOn = (Avalonia.Styling.ControlTheme)baseTheme;

                context.PopParent();
                return theme;
            }
        }
    }
}
