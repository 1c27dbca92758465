/*
 * Builds Avalonia object trees in code: a menu item's layout grid and the control theme for a
 * gallery filter button. BuildMenuItemLayout creates a four-column grid with an icon on the left
 * and a header area beside it. It registers its named parts in a name scope taken from the service
 * provider, so bindings by element name can find them. BuildFilterButtonTheme builds a
 * ControlTheme on top of another theme and leaves building the template to BuildTemplate2.
 * ApplyThemeResource turns a theme resource kind into a value through a static resource lookup,
 * then either binds it or sets it.
 */
#nullable disable
using System;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml
{
    public partial class CompiledXamlBuilders
    {
        private partial class BarMenuBuilders
        {
            /// <summary>
            /// Returns the root Grid. Each element gets BeginInit before its properties are set and
            /// EndInit only after its own children are finished.
            /// </summary>
            public static object BuildMenuItemLayout(IServiceProvider serviceProvider)
            {
                // Falls back to a new, empty NameScope when the provider supplies none; names
                // registered below are then reachable only through the bindings built in this
                // method.
                INameScope nameScope = serviceProvider.GetService(typeof(INameScope)) as INameScope ?? new NameScope();

                Grid rootGrid = new Grid();
                rootGrid.BeginInit();
                rootGrid.Name = "rootGrid";
                // Registering the name lets element-name lookups through nameScope find this grid.
                nameScope.Register("rootGrid", rootGrid);

                // Icon column
                ColumnDefinition iconColumn = new ColumnDefinition();
                // The minimum width comes from a theme resource, which may arrive as a binding
                // rather than a plain value.
                ApplyThemeResource(iconColumn, ColumnDefinition.MinWidthProperty, ThemeResourceKind.MenuItemIconAreaMinWidthKey, serviceProvider);
                iconColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(0D, GridUnitType.Auto), BindingPriority.Template);
                // An Auto width combined with a SharedSizeGroup lets this column match the widest
                // icon column of other grids in the same group. This requires an ancestor with
                // Grid.IsSharedSizeScope set.
                iconColumn.SetValue(DefinitionBase.SharedSizeGroupProperty, "MenuItemIconColumnGroup", BindingPriority.Template);
                rootGrid.ColumnDefinitions.Add(iconColumn);

                // Header column
                ColumnDefinition headerColumn = new ColumnDefinition();
                // The star column takes whatever width the three Auto columns leave over.
                headerColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(1D, GridUnitType.Star), BindingPriority.Template);
                rootGrid.ColumnDefinitions.Add(headerColumn);

                // Input gesture text column
                ColumnDefinition gestureColumn = new ColumnDefinition();
                gestureColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(0D, GridUnitType.Auto), BindingPriority.Template);
                // Shares the gesture-text column width across grids in the
                // "MenuItemIGTColumnGroup" group, just as the icon column does.
                gestureColumn.SetValue(DefinitionBase.SharedSizeGroupProperty, "MenuItemIGTColumnGroup", BindingPriority.Template);
                rootGrid.ColumnDefinitions.Add(gestureColumn);

                // Popup arrow column
                ColumnDefinition popupArrowColumn = new ColumnDefinition();
                ApplyThemeResource(popupArrowColumn, ColumnDefinition.MinWidthProperty, ThemeResourceKind.MenuItemPopupArrowAreaMinWidthKey, serviceProvider);
                popupArrowColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(0D, GridUnitType.Auto), BindingPriority.Template);
                popupArrowColumn.SetValue(DefinitionBase.SharedSizeGroupProperty, "MenuItemPopupArrowColumnGroup", BindingPriority.Template);
                rootGrid.ColumnDefinitions.Add(popupArrowColumn);

                // Icon
                IconPresenter iconPresenter = new IconPresenter();
                iconPresenter.BeginInit();
                // No Grid.Column is set, so the icon sits in column 0, the default.
                rootGrid.Children.Add(iconPresenter);
                iconPresenter.Name = "icon";
                nameScope.Register("icon", iconPresenter);
                iconPresenter.SetValue(Layoutable.MarginProperty, new Thickness(2D, 2D, 2D, 2D), BindingPriority.Template);
                iconPresenter.SetValue(Layoutable.MaxWidthProperty, 16D, BindingPriority.Template);
                iconPresenter.SetValue(Layoutable.MaxHeightProperty, 16D, BindingPriority.Template);
                iconPresenter.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                iconPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                // The icon's content follows the SmallIcon property of the element named
                // "presenter". That element must be registered in this same nameScope under that
                // exact name, which happens further down.
                iconPresenter.Bind(ContentPresenter.ContentProperty, new CompiledBindingExtension(new CompiledBindingPathBuilder()
                    .ElementName(nameScope, "presenter")
                    .Property((IPropertyInfo)ExternalHeaderPresenter.SmallIconProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                    .Build()) { Priority = BindingPriority.Template });

                // These styles apply only inside the icon presenter. Images scale uniformly and
                // can only shrink, so together with the 16-pixel maximums a 32x32 image draws at
                // 16x16, while a 12x12 image stays 12x12.
                Style imageStyle = new Style(x => x.Is<Image>());
                imageStyle.Add(new Setter(Image.StretchProperty, Stretch.Uniform));
                imageStyle.Add(new Setter(Image.StretchDirectionProperty, StretchDirection.DownOnly));
                iconPresenter.Styles.Add(imageStyle);

                Style dynamicImageStyle = new Style(x => x.Is<DynamicImage>());
                // Sets DisabledOpacity to 0.4 for any DynamicImage shown as the icon.
                dynamicImageStyle.Add(new Setter(DynamicImage.DisabledOpacityProperty, 0.4D));
                iconPresenter.Styles.Add(dynamicImageStyle);
                iconPresenter.EndInit();

                // Header area
                MeasureAdjuster measureAdjuster = new MeasureAdjuster();
                measureAdjuster.BeginInit();
                rootGrid.Children.Add(measureAdjuster);
                // Starting at column 1 with a span of 2 covers the header and gesture-text
                // columns, indexes 1 and 2, and leaves column 3 for the popup arrow.
                measureAdjuster.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                measureAdjuster.SetValue(Grid.ColumnSpanProperty, 2, BindingPriority.Template);
                // The templated parent's Padding becomes this element's margin; the same Padding
                // is also bound to the header presenter's padding below.
                measureAdjuster.Bind(Layoutable.MarginProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());
                measureAdjuster.SetValue(MeasureAdjuster.VerticalRoundModeProperty, global::QuaneniaSoftware.RoundMode.Dpi, BindingPriority.Template);

                DockPanel dockPanel = new DockPanel();
                dockPanel.BeginInit();
                // The DockPanel is this adjuster's single child.
                measureAdjuster.Child = dockPanel;

                ExternalHeaderPresenter externalHeaderPresenter = new ExternalHeaderPresenter();
                externalHeaderPresenter.BeginInit();
                dockPanel.Children.Add(externalHeaderPresenter);
                externalHeaderPresenter.Name = "presenter";
                nameScope.Register("presenter", externalHeaderPresenter);
                // Docked left. The headerPresenter, as the DockPanel's last child, fills the
                // remaining width because LastChildFill defaults to true.
                externalHeaderPresenter.SetValue(DockPanel.DockProperty, Dock.Left, BindingPriority.Template);
                // The source element is the templated parent's Header, and image display on this
                // presenter is turned off.
                externalHeaderPresenter.Bind(ExternalHeaderPresenter.SourceElementProperty, new TemplateBinding(HeaderedSelectingItemsControl.HeaderProperty).ProvideValue());
                externalHeaderPresenter.SetValue(ExternalHeaderPresenter.CanShowImageProperty, false, BindingPriority.Template);
                externalHeaderPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                externalHeaderPresenter.EndInit();

                ContentPresenter headerPresenter = new ContentPresenter();
                headerPresenter.BeginInit();
                dockPanel.Children.Add(headerPresenter);
                headerPresenter.Name = "headerPresenter";
                nameScope.Register("headerPresenter", headerPresenter);
                headerPresenter.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                // The content and its template both come from the templated parent's Header and
                // HeaderTemplate.
                headerPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(HeaderedSelectingItemsControl.HeaderProperty).ProvideValue());
                headerPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(HeaderedSelectingItemsControl.HeaderTemplateProperty).ProvideValue());
                headerPresenter.Bind(ContentPresenter.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());
                headerPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                headerPresenter.EndInit();

                // Ends initialization from the innermost element outward, matching the order in
                // which the elements were nested.
                dockPanel.EndInit();
                measureAdjuster.EndInit();
                rootGrid.EndInit();
                return rootGrid;
            }

            /// <summary>
            /// Returns a ControlTheme for BarMenuGalleryFilterButton. Its setters are added on top
            /// of the based-on theme and take precedence over it.
            /// </summary>
            public static object BuildFilterButtonTheme(IServiceProvider serviceProvider)
            {
                ControlTheme filterButtonStyle = new ControlTheme();
                filterButtonStyle.TargetType = typeof(BarMenuGalleryFilterButton);
                // The base theme is resolved through the service provider while this method runs.
                filterButtonStyle.BasedOn = (ControlTheme)new ControlThemeExtension(ControlThemeKind.UIRibbonMenuItemButtonStyle).ProvideValue(serviceProvider);

                filterButtonStyle.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right));
                // The label text is a localized string resource rather than a literal.
                filterButtonStyle.Add(new Setter(BarPopupButtonBase.LabelProperty, new SRExtension(SRName.UIRibbonMenuItemAllFilterText).ProvideValue()));
                filterButtonStyle.Add(new Setter(BarPopupButtonBase.PopupIndicatorTemplateProperty,
                    new GlyphTemplateExtension(GlyphTemplateKind.UIRibbonMenuItemGalleryFilterPopupArrowGlyphTemplate).ProvideValue(serviceProvider)));

                ControlTemplate controlTemplate = new ControlTemplate();
                // The template's content is a deferred factory, so BuildTemplate2 runs when the
                // template is built for a control, not while this theme is being assembled.
                controlTemplate.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(BuildTemplate2, serviceProvider);
                filterButtonStyle.Add(new Setter(TemplatedControl.TemplateProperty, controlTemplate));

                return filterButtonStyle;
            }

            /// <summary>
            /// Resolves in two steps, from kind to resource key and from key to value, then applies
            /// the value to the given property of target.
            /// </summary>
            private static void ApplyThemeResource(AvaloniaObject target, AvaloniaProperty property, ThemeResourceKind kind, IServiceProvider serviceProvider)
            {
                object resourceKey = new ThemeResourceKeyExtension(kind).ProvideValue(serviceProvider);
                object value = new StaticResourceExtension(resourceKey).ProvideValue(serviceProvider);
                // A resource that resolves to a binding is bound so it can keep updating. Any
                // other value is set once at Template priority, the same priority as the
                // template's other settings.
                if (value is IBinding binding)
                    target.Bind(property, binding);
                else
                    target.SetValue(property, value, BindingPriority.Template);
            }
        }
    }
}
