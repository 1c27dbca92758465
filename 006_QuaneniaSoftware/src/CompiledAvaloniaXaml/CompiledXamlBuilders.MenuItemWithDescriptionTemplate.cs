namespace CompiledAvaloniaXaml {
    using System;
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Controls.Presenters;
    using Avalonia.Controls.Primitives;
    using Avalonia.Data;
    using Avalonia.Input;
    using Avalonia.Layout;
    using Avalonia.Media;
    using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
    using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
    using QuaneniaSoftware.UI.Avalonia.Themes;

    public partial class CompiledXamlBuilders {
        private partial class BarMenuBuilders {
            public static object BuildMenuItemTemplate(IServiceProvider serviceProvider) {
                var context = CreateContext(serviceProvider);

                object ProvideValue(AvaloniaProperty targetProperty, Func<IServiceProvider, object> provide) {
                    context.ProvideTargetProperty = targetProperty;
                    object value = provide(context);
                    context.ProvideTargetProperty = null;
                    return value;
                }

                object ThemeResource(AvaloniaProperty targetProperty, ThemeResourceKind kind) {
                    return ProvideValue(targetProperty, sp => new ThemeResourceExtension(kind).ProvideValue(sp));
                }

                object ThemeStaticResource(AvaloniaProperty targetProperty, ThemeResourceKind kind) {
                    object key = ProvideValue(targetProperty, sp => new ThemeResourceKeyExtension(kind).ProvideValue(sp));
                    return ProvideValue(targetProperty, sp => new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension(key).ProvideValue(sp));
                }

                void SetTemplateValue(AvaloniaObject target, AvaloniaProperty property, object value) {
                    if (value is IBinding binding)
                        target.Bind(property, binding);
                    else
                        target.SetValue(property, value, BindingPriority.Template);
                }

                void RegisterName(StyledElement element, string name) {
                    element.Name = name;
                    context.AvaloniaNameScope.Register(name, element);
                }

                var root = new QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster();
                context.IntermediateRoot = root;
                root.SetValue(QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster.VerticalRoundModeProperty, QuaneniaSoftware.RoundMode.CeilingToEven, BindingPriority.Template);

                var grid = new Grid();
                root.Child = grid;

                // Columns: icon, label, spacer, popup arrow
                var iconColumn = new ColumnDefinition();
                SetTemplateValue(iconColumn, ColumnDefinition.MinWidthProperty, ThemeStaticResource(ColumnDefinition.MinWidthProperty, ThemeResourceKind.MenuItemIconColumn1Width));
                iconColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(0d, GridUnitType.Auto), BindingPriority.Template);
                iconColumn.SetValue(DefinitionBase.SharedSizeGroupProperty, "LargeMenuItemIconColumnGroup", BindingPriority.Template);
                grid.ColumnDefinitions.Add(iconColumn);

                var labelColumn = new ColumnDefinition();
                labelColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(1d, GridUnitType.Star), BindingPriority.Template);
                grid.ColumnDefinitions.Add(labelColumn);

                var spacerColumn = new ColumnDefinition();
                spacerColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(0d, GridUnitType.Auto), BindingPriority.Template);
                spacerColumn.SetValue(DefinitionBase.SharedSizeGroupProperty, "LargeMenuItemSpacerColumnGroup", BindingPriority.Template);
                grid.ColumnDefinitions.Add(spacerColumn);

                var popupArrowColumn = new ColumnDefinition();
                SetTemplateValue(popupArrowColumn, ColumnDefinition.MinWidthProperty, ThemeStaticResource(ColumnDefinition.MinWidthProperty, ThemeResourceKind.MenuItemPopupArrowColumnWidth));
                popupArrowColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(0d, GridUnitType.Auto), BindingPriority.Template);
                popupArrowColumn.SetValue(DefinitionBase.SharedSizeGroupProperty, "LargeMenuItemPopupArrowColumnGroup", BindingPriority.Template);
                grid.ColumnDefinitions.Add(popupArrowColumn);

                // Background border
                var border = new Border();
                grid.Children.Add(border);
                RegisterName(border, "border");
                border.SetValue(Grid.ColumnSpanProperty, 4, BindingPriority.Template);
                border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
                border.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
                border.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
                border.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));

                // Icon
                var checkedBorder = new Border();
                grid.Children.Add(checkedBorder);
                RegisterName(checkedBorder, "checkedBorder");
                checkedBorder.SetValue(Layoutable.MarginProperty, new Thickness(2d, 2d, 2d, 2d), BindingPriority.Template);
                checkedBorder.SetValue(Border.BorderThicknessProperty, new Thickness(1d, 1d, 1d, 1d), BindingPriority.Template);
                checkedBorder.SetValue(Decorator.PaddingProperty, new Thickness(2d, 2d, 2d, 2d), BindingPriority.Template);
                checkedBorder.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                checkedBorder.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

                var iconPanel = new Panel();
                checkedBorder.Child = iconPanel;
                iconPanel.SetValue(Layoutable.WidthProperty, 32d, BindingPriority.Template);
                iconPanel.SetValue(Layoutable.HeightProperty, 32d, BindingPriority.Template);

                var iconHost = new Viewbox();
                iconPanel.Children.Add(iconHost);
                RegisterName(iconHost, "iconHost");
                iconHost.SetValue(Viewbox.StretchDirectionProperty, StretchDirection.DownOnly, BindingPriority.Template);
                iconHost.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

                var iconPresenter = new ContentControl();
                iconHost.Child = iconPresenter;
                RegisterName(iconPresenter, "iconPresenter");
                SetTemplateValue(iconPresenter, ContentControl.ContentProperty, new TemplateBinding(MenuItem.IconProperty));

                // Header and description
                var labelPanel = new StackPanel();
                grid.Children.Add(labelPanel);
                RegisterName(labelPanel, "labelPanel");
                labelPanel.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                labelPanel.Bind(Layoutable.MarginProperty, new TemplateBinding(TemplatedControl.PaddingProperty));

                var headerPresenter = new ContentPresenter();
                labelPanel.Children.Add(headerPresenter);
                RegisterName(headerPresenter, "headerPresenter");
                SetTemplateValue(headerPresenter, ContentPresenter.ContentProperty, new TemplateBinding(HeaderedSelectingItemsControl.HeaderProperty));
                headerPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(HeaderedSelectingItemsControl.HeaderTemplateProperty));
                headerPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

                var descriptionTextBlock = new TextBlock();
                labelPanel.Children.Add(descriptionTextBlock);
                RegisterName(descriptionTextBlock, "descriptionTextBlock");
                descriptionTextBlock.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
                descriptionTextBlock.Bind(TextBlock.TextProperty, new TemplateBinding(BarMenuItem.DescriptionProperty));

                // Popup arrow
                var popupGlyphPresenter = new ContentControl();
                grid.Children.Add(popupGlyphPresenter);
                RegisterName(popupGlyphPresenter, "popupGlyphPresenter");
                popupGlyphPresenter.SetValue(Grid.ColumnProperty, 3, BindingPriority.Template);
                SetTemplateValue(popupGlyphPresenter, ContentControl.ContentTemplateProperty,
                    ProvideValue(ContentControl.ContentTemplateProperty, sp => new GlyphTemplateExtension(GlyphTemplateKind.MenuPopupArrow).ProvideValue(sp)));
                popupGlyphPresenter.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                popupGlyphPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

                // Sub-menu popup
                var popup = new QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup();
                grid.Children.Add(popup);
                RegisterName(popup, "PART_Popup");
                popup.SetValue(Grid.ColumnSpanProperty, 4, BindingPriority.Template);
                SetTemplateValue(popup, QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup.BackgroundProperty,
                    ThemeResource(QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup.BackgroundProperty, ThemeResourceKind.MenuPopupBackground));
                SetTemplateValue(popup, QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup.BorderBrushProperty,
                    ThemeResource(QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup.BorderBrushProperty, ThemeResourceKind.MenuPopupBorderBrush));
                SetTemplateValue(popup, QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup.BorderThicknessProperty,
                    ThemeResource(QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup.BorderThicknessProperty, ThemeResourceKind.MenuPopupBorderThickness));
                SetTemplateValue(popup, QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup.CornerRadiusProperty,
                    ThemeResource(QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup.CornerRadiusProperty, ThemeResourceKind.MenuPopupCornerRadius));
                SetTemplateValue(popup, Popup.HorizontalOffsetProperty,
                    ThemeResource(Popup.HorizontalOffsetProperty, ThemeResourceKind.MenuPopupHorizontalMargin));
                popup.Bind(Popup.IsOpenProperty, new TemplateBinding(MenuItem.IsSubMenuOpenProperty) { Mode = BindingMode.TwoWay });
                SetTemplateValue(popup, Popup.OverlayDismissEventPassThroughProperty,
                    ThemeResource(Popup.OverlayDismissEventPassThroughProperty, ThemeResourceKind.SharedPopupOverlayBehavior));
                popup.SetValue(QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ChromedPopup.PaddingProperty, new Thickness(0d, 0d, 0d, 0d), BindingPriority.Template);
                popup.Bind(Popup.PlacementTargetProperty, new TemplateBinding());
                popup.SetValue(Popup.PlacementProperty, PlacementMode.RightEdgeAlignedTop, BindingPriority.Template);

                var popupContentHost = new QuaneniaSoftware.UI.Avalonia.Controls.Primitives.ResizablePopupContentHost();
                popup.ChromeChild = popupContentHost;
                RegisterName(popupContentHost, "PART_PopupContentHost");
                popupContentHost.Bind(ScrollViewer.HorizontalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.HorizontalScrollBarVisibilityProperty));
                popupContentHost.Bind(ScrollViewer.VerticalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.VerticalScrollBarVisibilityProperty));

                var itemsPresenter = new ItemsPresenter();
                popupContentHost.Child = itemsPresenter;
                RegisterName(itemsPresenter, "PART_ItemsPresenter");
                SetTemplateValue(itemsPresenter, Layoutable.MarginProperty,
                    ThemeResource(Layoutable.MarginProperty, ThemeResourceKind.MenuPopupContentPadding));
                itemsPresenter.SetValue(Grid.IsSharedSizeScopeProperty, true, BindingPriority.Template);
                itemsPresenter.Bind(ItemsPresenter.ItemsPanelProperty, new TemplateBinding(ItemsControl.ItemsPanelProperty));
                itemsPresenter.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Continue, BindingPriority.Template);

                return root;
            }
        }
    }
}
