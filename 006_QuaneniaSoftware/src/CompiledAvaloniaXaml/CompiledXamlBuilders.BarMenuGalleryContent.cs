/*
 * Builds the visual pieces of a bar menu gallery in code: a wrapping text block, an empty gallery
 * panel, the full templated content tree and a control theme that inherits a base theme. Each
 * builder receives an IServiceProvider, uses it to resolve theme resources, static resources,
 * compiled bindings and the name scope, and returns its root element as object. Every element is
 * opened with BeginInit, attached to its parent, named and configured, then closed with EndInit
 * from the innermost element outward. Values that may arrive as bindings go through
 * ApplyThemeValue, while fixed layout values are set at Template priority.
 */
namespace CompiledAvaloniaXaml
{
    public partial class CompiledXamlBuilders
    {
        private partial class BarMenuBuilders
        {
            /// <summary>
            /// Enum values cast from integers; each is handed to a ThemeResourceExtension or
            /// ThemeResourceKeyExtension below, so changing one changes which theme resource the
            /// built element receives.
            /// </summary>
            private const global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind TextBlockFontWeightKind = (global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)312;
            private const global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind TextBlockForegroundKind = (global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)318;
            private const global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind IconColumnMinWidthKind = (global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)327;
            private const global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind PopupArrowColumnMinWidthKind = (global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)331;
            /// <summary>
            /// Base control theme kind that BuildBarMenuGalleryTheme2 resolves and uses as BasedOn.
            /// </summary>
            private const global::QuaneniaSoftware.UI.Avalonia.Themes.ControlThemeKind BaseBarMenuGalleryThemeKind = (global::QuaneniaSoftware.UI.Avalonia.Themes.ControlThemeKind)257;

            /// <summary>
            /// A markup extension may hand back either a binding or a plain value, so one helper
            /// covers both: a binding is attached with Bind so it keeps tracking its source, and a
            /// plain value is stored at Template priority, which a local value set later on the
            /// same element overrides.
            /// </summary>
            private static void ApplyThemeValue(global::Avalonia.AvaloniaObject target, global::Avalonia.AvaloniaProperty property, object value)
            {
                // Without this check a binding object would reach SetValue as if it were the
                // property's value.
                if (value is global::Avalonia.Data.BindingBase binding)
                    target.Bind(property, binding);
                else
                    target.SetValue(property, value, global::Avalonia.Data.BindingPriority.Template);
            }

            /// <summary>
            /// Sets Name on the element even when no name scope was found, so a null scope only
            /// skips registration; the registered name is how a lookup in the scope finds this
            /// element.
            /// </summary>
            private static void RegisterName(global::Avalonia.Controls.INameScope nameScope, global::Avalonia.StyledElement element, string name)
            {
                element.Name = name;
                nameScope?.Register(name, element);
            }

            /// <summary>
            /// Font weight and foreground come from theme resources and may be bindings; Text is
            /// bound through a CompiledBindingExtension resolved from the same service provider,
            /// and long text wraps rather than clipping.
            /// </summary>
            public static object BuildTextBlock(global::System.IServiceProvider serviceProvider)
            {
                var textBlock = new global::Avalonia.Controls.TextBlock();
                // Between BeginInit and EndInit the element counts as not yet initialized, so
                // every property is in place before initialization completes.
                textBlock.BeginInit();

                ApplyThemeValue(textBlock, global::Avalonia.Controls.TextBlock.FontWeightProperty,
                    new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(TextBlockFontWeightKind).ProvideValue(serviceProvider));
                ApplyThemeValue(textBlock, global::Avalonia.Controls.TextBlock.ForegroundProperty,
                    new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(TextBlockForegroundKind).ProvideValue(serviceProvider));

                textBlock.Bind(global::Avalonia.Controls.TextBlock.TextProperty,
                    new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension().ProvideValue(serviceProvider));

                textBlock.TextWrapping = global::Avalonia.Media.TextWrapping.Wrap;
                textBlock.EndInit();
                return textBlock;
            }

            /// <summary>
            /// No properties are set here; the BeginInit/EndInit pair still runs so the panel goes
            /// through normal initialization before it is returned.
            /// </summary>
            public static object BuildBarMenuGalleryPanel(global::System.IServiceProvider serviceProvider)
            {
                var panel = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarMenuGalleryPanel();
                panel.BeginInit();
                panel.EndInit();
                return panel;
            }

            /// <summary>
            /// Produces a Border around a two-row, four-column Grid: row 0 holds the optional
            /// filter area and row 1 holds a resizable panel whose scroll viewer wraps the items
            /// presenter.
            /// </summary>
            public static object BuildBarMenuGalleryContent(global::System.IServiceProvider serviceProvider)
            {
                // The cast with as yields null when no INameScope service exists, and RegisterName
                // tolerates that null.
                var nameScope = serviceProvider.GetService(typeof(global::Avalonia.Controls.INameScope)) as global::Avalonia.Controls.INameScope;

                var border = new global::Avalonia.Controls.Border();
                border.BeginInit();
                // These four template bindings track the templated parent, so setting Background,
                // BorderBrush, BorderThickness or CornerRadius on the gallery restyles this
                // border.
                border.Bind(global::Avalonia.Controls.Border.BackgroundProperty,
                    new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                border.Bind(global::Avalonia.Controls.Border.BorderBrushProperty,
                    new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
                border.Bind(global::Avalonia.Controls.Border.BorderThicknessProperty,
                    new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
                border.Bind(global::Avalonia.Controls.Border.CornerRadiusProperty,
                    new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());

                var grid = new global::Avalonia.Controls.Grid();
                grid.BeginInit();
                border.Child = grid;

                // The header row is Auto and the items row is Star, so the items row takes
                // whatever height remains: a 300-pixel-high control with a 25-pixel filter area
                // leaves 275 pixels for items.
                var headerRow = new global::Avalonia.Controls.RowDefinition();
                headerRow.SetValue(global::Avalonia.Controls.RowDefinition.HeightProperty,
                    new global::Avalonia.Controls.GridLength(0d, global::Avalonia.Controls.GridUnitType.Auto), global::Avalonia.Data.BindingPriority.Template);
                grid.RowDefinitions.Add(headerRow);

                var itemsRow = new global::Avalonia.Controls.RowDefinition();
                itemsRow.SetValue(global::Avalonia.Controls.RowDefinition.HeightProperty,
                    new global::Avalonia.Controls.GridLength(1d, global::Avalonia.Controls.GridUnitType.Star), global::Avalonia.Data.BindingPriority.Template);
                grid.RowDefinitions.Add(itemsRow);

                // The icon column sizes to its content but never below the theme's minimum width,
                // and its shared size group lets grids under a common shared size scope give this
                // column one equal width.
                var iconColumn = new global::Avalonia.Controls.ColumnDefinition();
                // Resolution takes two steps: the theme kind yields a resource key, then
                // StaticResourceExtension looks that key up once at build time.
                var iconColumnMinWidthKey = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceKeyExtension(IconColumnMinWidthKind).ProvideValue(serviceProvider);
                ApplyThemeValue(iconColumn, global::Avalonia.Controls.ColumnDefinition.MinWidthProperty,
                    new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension(iconColumnMinWidthKey).ProvideValue(serviceProvider));
                iconColumn.SetValue(global::Avalonia.Controls.ColumnDefinition.WidthProperty,
                    new global::Avalonia.Controls.GridLength(0d, global::Avalonia.Controls.GridUnitType.Auto), global::Avalonia.Data.BindingPriority.Template);
                iconColumn.SetValue(global::Avalonia.Controls.DefinitionBase.SharedSizeGroupProperty, "MenuItemIconColumnGroup", global::Avalonia.Data.BindingPriority.Template);
                grid.ColumnDefinitions.Add(iconColumn);

                // The content column is the only Star column, so it absorbs width left over after
                // the three Auto columns.
                var contentColumn = new global::Avalonia.Controls.ColumnDefinition();
                contentColumn.SetValue(global::Avalonia.Controls.ColumnDefinition.WidthProperty,
                    new global::Avalonia.Controls.GridLength(1d, global::Avalonia.Controls.GridUnitType.Star), global::Avalonia.Data.BindingPriority.Template);
                grid.ColumnDefinitions.Add(contentColumn);

                // Auto width with its own shared size group, sized to its content and kept in step
                // with other grids using the same group name.
                var inputGestureTextColumn = new global::Avalonia.Controls.ColumnDefinition();
                inputGestureTextColumn.SetValue(global::Avalonia.Controls.ColumnDefinition.WidthProperty,
                    new global::Avalonia.Controls.GridLength(0d, global::Avalonia.Controls.GridUnitType.Auto), global::Avalonia.Data.BindingPriority.Template);
                inputGestureTextColumn.SetValue(global::Avalonia.Controls.DefinitionBase.SharedSizeGroupProperty, "MenuItemIGTColumnGroup", global::Avalonia.Data.BindingPriority.Template);
                grid.ColumnDefinitions.Add(inputGestureTextColumn);

                // Same two-step key then static lookup as the icon column, giving the popup arrow
                // column a theme minimum width.
                var popupArrowColumn = new global::Avalonia.Controls.ColumnDefinition();
                var popupArrowColumnMinWidthKey = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceKeyExtension(PopupArrowColumnMinWidthKind).ProvideValue(serviceProvider);
                ApplyThemeValue(popupArrowColumn, global::Avalonia.Controls.ColumnDefinition.MinWidthProperty,
                    new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension(popupArrowColumnMinWidthKey).ProvideValue(serviceProvider));
                popupArrowColumn.SetValue(global::Avalonia.Controls.ColumnDefinition.WidthProperty,
                    new global::Avalonia.Controls.GridLength(0d, global::Avalonia.Controls.GridUnitType.Auto), global::Avalonia.Data.BindingPriority.Template);
                popupArrowColumn.SetValue(global::Avalonia.Controls.DefinitionBase.SharedSizeGroupProperty, "MenuItemPopupArrowColumnGroup", global::Avalonia.Data.BindingPriority.Template);
                grid.ColumnDefinitions.Add(popupArrowColumn);

                // Sits in row 0 by default, and its visibility follows IsFilterButtonVisible, so
                // hiding it lets the Auto header row shrink and the items row grows by that
                // height.
                var filterPanel = new global::Avalonia.Controls.StackPanel();
                filterPanel.BeginInit();
                grid.Children.Add(filterPanel);
                RegisterName(nameScope, filterPanel, "filterPanel");
                // A span of 4 matches the four column definitions above; adding or removing a
                // column means updating this span and the resizable panel's span.
                filterPanel.SetValue(global::Avalonia.Controls.Grid.ColumnSpanProperty, 4, global::Avalonia.Data.BindingPriority.Template);
                filterPanel.Bind(global::Avalonia.Visual.IsVisibleProperty,
                    new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuGallery.IsFilterButtonVisibleProperty).ProvideValue());

                var filterButton = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarMenuGalleryFilterButton();
                filterButton.BeginInit();
                filterPanel.Children.Add(filterButton);
                RegisterName(nameScope, filterButton, "PART_FilterButton");
                // The bottom margin of 1 plus the 1-pixel separator make the filter area 2 pixels
                // taller than the button: a 24-pixel button gives a 26-pixel header row.
                filterButton.SetValue(global::Avalonia.Layout.Layoutable.MarginProperty,
                    new global::Avalonia.Thickness(0d, 0d, 0d, 1d), global::Avalonia.Data.BindingPriority.Template);
                filterButton.EndInit();

                // A 1-pixel rectangle filled with the templated parent's BorderBrush, so the
                // divider matches the outer border color.
                var separator = new global::Avalonia.Controls.Shapes.Rectangle();
                separator.BeginInit();
                filterPanel.Children.Add(separator);
                separator.SetValue(global::Avalonia.Layout.Layoutable.HeightProperty, 1d, global::Avalonia.Data.BindingPriority.Template);
                separator.Bind(global::Avalonia.Controls.Shapes.Shape.FillProperty,
                    new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
                separator.EndInit();
                filterPanel.EndInit();

                var resizablePanel = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarMenuGalleryResizablePanel();
                resizablePanel.BeginInit();
                grid.Children.Add(resizablePanel);
                RegisterName(nameScope, resizablePanel, "PART_ResizablePanel");
                // Placed in the Star row and spanning all four columns, so the item area fills the
                // full width below the filter area.
                resizablePanel.SetValue(global::Avalonia.Controls.Grid.RowProperty, 1, global::Avalonia.Data.BindingPriority.Template);
                resizablePanel.SetValue(global::Avalonia.Controls.Grid.ColumnSpanProperty, 4, global::Avalonia.Data.BindingPriority.Template);

                var scrollViewer = new global::Avalonia.Controls.ScrollViewer();
                scrollViewer.BeginInit();
                resizablePanel.Children.Add(scrollViewer);
                // Both scrollbar visibilities are template-bound to the attached ScrollViewer
                // properties of the templated parent, so setting them on the gallery passes
                // through to this scroll viewer.
                scrollViewer.Bind(global::Avalonia.Controls.ScrollViewer.HorizontalScrollBarVisibilityProperty,
                    new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ScrollViewer.HorizontalScrollBarVisibilityProperty).ProvideValue());
                scrollViewer.Bind(global::Avalonia.Controls.ScrollViewer.VerticalScrollBarVisibilityProperty,
                    new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ScrollViewer.VerticalScrollBarVisibilityProperty).ProvideValue());

                var itemsHost = new global::Avalonia.Controls.Grid();
                itemsHost.BeginInit();
                scrollViewer.Content = itemsHost;
                // Tab navigation is switched off inside the items host.
                itemsHost.SetValue(global::Avalonia.Input.KeyboardNavigation.TabNavigationProperty,
                    global::Avalonia.Input.KeyboardNavigationMode.None, global::Avalonia.Data.BindingPriority.Template);

                var itemsPresenter = new global::Avalonia.Controls.Presenters.ItemsPresenter();
                itemsPresenter.BeginInit();
                itemsHost.Children.Add(itemsPresenter);
                RegisterName(nameScope, itemsPresenter, "PART_ItemsPresenter");
                // The presenter takes the gallery's ItemsPanel through a template binding, so the
                // item layout is whatever panel the gallery is given.
                itemsPresenter.Bind(global::Avalonia.Controls.Presenters.ItemsPresenter.ItemsPanelProperty,
                    new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.ItemsControl.ItemsPanelProperty).ProvideValue());
                itemsPresenter.EndInit();

                // Closing runs in reverse nesting order, so each child finishes initialization
                // before the container that holds it.
                itemsHost.EndInit();
                scrollViewer.EndInit();
                resizablePanel.EndInit();
                grid.EndInit();
                border.EndInit();
                return border;
            }

            /// <summary>
            /// Returns a theme with no setters of its own, targeting BarMenuGallery, so its whole
            /// appearance comes from the base theme.
            /// </summary>
            public static object BuildBarMenuGalleryTheme2(global::System.IServiceProvider serviceProvider)
            {
                var theme = new global::Avalonia.Styling.ControlTheme();
                theme.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarMenuGallery);
                // The explicit cast throws InvalidCastException if the resolved value is some
                // other non-null type.
                theme.BasedOn = (global::Avalonia.Styling.ControlTheme)new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ControlThemeExtension(BaseBarMenuGalleryThemeKind).ProvideValue(serviceProvider);
                return theme;
            }
        }
    }
}
