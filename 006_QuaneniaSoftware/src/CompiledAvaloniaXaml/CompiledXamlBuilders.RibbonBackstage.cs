/*
 * Builds in code the visual tree of a ribbon backstage template and returns its root grid. The
 * grid has an auto-sized header column on the left and a star-sized content column on the right.
 * The header holds a close button above a vertically scrolling tab list, and the tab list carries
 * a selection marker. The content column holds a shadowed border that shows the templated parent's
 * selected content. The shared context keeps a parent stack through PushParent and PopParent, and
 * the pushes and pops must balance. Named parts go into the context's name scope, and theme
 * resources go through SetOrBind because they may yield either a binding or a plain value.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml
{
    public partial class CompiledXamlBuilders
    {
        private partial class BarMenuBuilders
        {
            /// <summary>
            /// Every element is created, parented and configured in document order, and the root
            /// grid is returned. Values set here use template priority, so local values set later
            /// on these elements take precedence over them.
            /// </summary>
            public static object BuildRibbonBackstage(IServiceProvider serviceProvider)
            {
                XamlIlContext.Context<Styles> context = CreateContext(serviceProvider);
                context.IntermediateRoot = new Grid();
                var rootGrid = (Grid)context.IntermediateRoot;
                // The root is the first parent pushed and the last popped. Markup extensions
                // evaluated by ProvideValue can see the current parent chain through the context.
                context.PushParent(rootGrid);
                rootGrid.Name = "rootGrid";
                context.AvaloniaNameScope.Register("rootGrid", rootGrid);
                rootGrid.SetValue(Panel.BackgroundProperty, (IBrush)new ImmutableSolidColorBrush(16777215u), BindingPriority.Template);

                var headerColumn = new ColumnDefinition();
                // The Auto header column sizes to the header panel, and the star column takes all
                // remaining width. Children with no Grid.Column, such as the header panel, fall
                // into column 0.
                headerColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(0, GridUnitType.Auto), BindingPriority.Template);
                rootGrid.ColumnDefinitions.Add(headerColumn);
                var contentColumn = new ColumnDefinition();
                contentColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(1, GridUnitType.Star), BindingPriority.Template);
                rootGrid.ColumnDefinitions.Add(contentColumn);

                // Background behind the whole backstage outside the title bar
                var nonTitleBarBackground = new Rectangle();
                rootGrid.Children.Add(nonTitleBarBackground);
                nonTitleBarBackground.Name = "nonTitleBarBackground";
                context.AvaloniaNameScope.Register("nonTitleBarBackground", nonTitleBarBackground);
                // This rectangle spans both columns and is the first child, so later children draw
                // on top of it.
                nonTitleBarBackground.SetValue(Grid.ColumnSpanProperty, 2, BindingPriority.Template);
                nonTitleBarBackground.Bind(Shape.FillProperty, new TemplateBinding(QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage.HeaderBackgroundProperty).ProvideValue());

                // Header panel with the close button and the tabs
                var headerPanel = new Grid();
                rootGrid.Children.Add(headerPanel);
                context.PushParent(headerPanel);
                headerPanel.Name = "PART_HeaderPanel";
                context.AvaloniaNameScope.Register("PART_HeaderPanel", headerPanel);
                // The Auto column follows the header panel's width, so the bound MinWidth and
                // MaxWidth also limit the width of column 0.
                headerPanel.SetValue(Layoutable.MarginProperty, new Thickness(2, 0, 1, 0), BindingPriority.Template);
                headerPanel.Bind(Layoutable.MinWidthProperty, new TemplateBinding(QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage.MinHeaderWidthProperty).ProvideValue());
                headerPanel.Bind(Layoutable.MaxWidthProperty, new TemplateBinding(QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage.MaxHeaderWidthProperty).ProvideValue());

                var closeButtonRow = new RowDefinition();
                // The close button sets no row, so it lands in this Auto row 0, and the tab list
                // takes the remaining height in row 1.
                closeButtonRow.SetValue(RowDefinition.HeightProperty, new GridLength(0, GridUnitType.Auto), BindingPriority.Template);
                headerPanel.RowDefinitions.Add(closeButtonRow);
                var tabsRow = new RowDefinition();
                tabsRow.SetValue(RowDefinition.HeightProperty, new GridLength(1, GridUnitType.Star), BindingPriority.Template);
                headerPanel.RowDefinitions.Add(tabsRow);

                var closeButton = new QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RibbonBackstageCloseButton();
                headerPanel.Children.Add(closeButton);
                context.PushParent(closeButton);
                closeButton.Name = "PART_CloseButton";
                context.AvaloniaNameScope.Register("PART_CloseButton", closeButton);
                // The command is the CloseCommand of the templated parent of the close button,
                // which is the backstage control itself, so pressing the button closes the
                // backstage. The path uses a property-changed accessor, so the binding follows a
                // change of parent.
                var commandBinding = new CompiledBindingExtension
                {
                    Path = new CompiledBindingPathBuilder()
                        .TemplatedParent()
                        .Property(
                            new ClrPropertyInfo(nameof(QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage.CloseCommand), o => ((QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage)o).CloseCommand, null, typeof(System.Windows.Input.ICommand)),
                            PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                        .Build(),
                };
                // The target property is set only around this ProvideValue call, so the extension
                // sees Button.CommandProperty as its target. It is cleared right after so it does
                // not leak into later extension calls.
                context.ProvideTargetProperty = Button.CommandProperty;
                var providedCommandBinding = commandBinding.ProvideValue(context);
                context.ProvideTargetProperty = null;
                closeButton.Bind(Button.CommandProperty, providedCommandBinding);
                // The backstage's IsCloseButtonVisible controls whether the button is shown. Row 0
                // is Auto, so a hidden button leaves no space above the tabs.
                closeButton.Bind(Visual.IsVisibleProperty, new TemplateBinding(QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonBackstage.IsCloseButtonVisibleProperty).ProvideValue());
                // Pops the close button; the parent is the header panel again.
                context.PopParent();

                var overflowPresenter = new QuaneniaSoftware.UI.Avalonia.Controls.ScrollableOverflowPresenter();
                headerPanel.Children.Add(overflowPresenter);
                context.PushParent(overflowPresenter);
                overflowPresenter.Name = "PART_OverflowPresenter";
                context.AvaloniaNameScope.Register("PART_OverflowPresenter", overflowPresenter);
                // Row 1 places the tab list below the close button.
                overflowPresenter.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
                overflowPresenter.SetValue(QuaneniaSoftware.UI.Avalonia.Controls.ScrollableOverflowPresenter.OrientationProperty, Orientation.Vertical, BindingPriority.Template);
                // The templated parent's animation setting is forwarded so the presenter follows
                // the backstage's value.
                overflowPresenter.Bind(QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.IsAnimationEnabledProperty, new TemplateBinding(QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.IsAnimationEnabledProperty).ProvideValue());

                // A plain Panel lays all its children over the same area, so the selection marker
                // is drawn on top of the items presenter instead of beside it.
                var itemsHost = new Panel();
                overflowPresenter.Child = itemsHost;
                context.PushParent(itemsHost);

                var itemsPresenter = new ItemsPresenter();
                itemsHost.Children.Add(itemsPresenter);
                itemsPresenter.Name = "PART_ItemsPresenter";
                context.AvaloniaNameScope.Register("PART_ItemsPresenter", itemsPresenter);
                // The items presenter uses whatever panel the templated ItemsControl supplies in
                // ItemsPanel.
                itemsPresenter.Bind(ItemsPresenter.ItemsPanelProperty, new TemplateBinding(ItemsControl.ItemsPanelProperty).ProvideValue());

                // Marker shown beside the selected tab
                var tabSelectionElement = new Border();
                itemsHost.Children.Add(tabSelectionElement);
                context.PushParent(tabSelectionElement);
                tabSelectionElement.Name = "PART_TabSelectionElement";
                context.AvaloniaNameScope.Register("PART_TabSelectionElement", tabSelectionElement);
                // The marker is 2 units wide and aligned to the top-left corner of the items area.
                tabSelectionElement.SetValue(Layoutable.WidthProperty, 2d, BindingPriority.Template);
                tabSelectionElement.SetValue(Border.BackgroundProperty, (IBrush)new ImmutableSolidColorBrush(4294901760u), BindingPriority.Template);
                // The corner radius comes from a theme resource, so the marker follows the theme's
                // tab-item selection radius.
                var cornerRadiusResource = new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.TabItemSelectionElementCornerRadius);
                context.ProvideTargetProperty = Border.CornerRadiusProperty;
                var cornerRadius = cornerRadiusResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                SetOrBind(tabSelectionElement, Border.CornerRadiusProperty, cornerRadius);
                tabSelectionElement.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left, BindingPriority.Template);
                // Hit testing is disabled so that pointer input over the marker reaches the tabs
                // underneath.
                tabSelectionElement.SetValue(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
                tabSelectionElement.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
                // Pops the selection marker back to the items host panel.
                context.PopParent();

                // These three pops close the items host, the overflow presenter and the header
                // panel in that order, leaving the root grid as the current parent.
                context.PopParent();
                context.PopParent();
                context.PopParent();

                // Shadowed area showing the selected tab's content
                var shadowChrome = new QuaneniaSoftware.UI.Avalonia.Controls.ShadowChrome();
                rootGrid.Children.Add(shadowChrome);
                context.PushParent(shadowChrome);
                // Column 1 is the star column, so the content area fills all width not taken by
                // the header.
                shadowChrome.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                // Elevation 8 sets the depth of the shadow drawn around the content; its opacity
                // comes from the theme resource below.
                shadowChrome.SetValue(QuaneniaSoftware.UI.Avalonia.Controls.ShadowChrome.ElevationProperty, 8, BindingPriority.Template);
                var shadowOpacityResource = new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.TabControlTabItemShadowOpacity);
                context.ProvideTargetProperty = QuaneniaSoftware.UI.Avalonia.Controls.ShadowChrome.ShadowOpacityProperty;
                var shadowOpacity = shadowOpacityResource.ProvideValue(context);
                context.ProvideTargetProperty = null;
                // For example, a resource that resolves to a binding is attached with Bind and
                // then follows theme changes, while a plain number is stored once at template
                // priority.
                SetOrBind(shadowChrome, QuaneniaSoftware.UI.Avalonia.Controls.ShadowChrome.ShadowOpacityProperty, shadowOpacity);

                var contentBorder = new Border();
                shadowChrome.Child = contentBorder;
                // Background, border brush, border thickness and corner radius all come from the
                // templated parent, so styling the backstage itself restyles this content border.
                contentBorder.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                contentBorder.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                contentBorder.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                contentBorder.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
                // TabIndex 2 orders the content area for keyboard Tab navigation.
                contentBorder.SetValue(KeyboardNavigation.TabIndexProperty, 2, BindingPriority.Template);

                var selectedContentHost = new ContentPresenter();
                contentBorder.Child = selectedContentHost;
                selectedContentHost.Name = "PART_SelectedContentHost";
                context.AvaloniaNameScope.Register("PART_SelectedContentHost", selectedContentHost);
                // The border's padding is not bound, so the templated parent's Padding is applied
                // as the presenter's margin to inset the content.
                selectedContentHost.Bind(Layoutable.MarginProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());
                // Content and its template both follow TabControl.SelectedContent and
                // SelectedContentTemplate on the templated parent, so changing the selected tab
                // swaps what this presenter shows.
                selectedContentHost.Bind(ContentPresenter.ContentProperty, new TemplateBinding(TabControl.SelectedContentProperty).ProvideValue());
                selectedContentHost.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(TabControl.SelectedContentTemplateProperty).ProvideValue());
                selectedContentHost.Bind(ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(TabControl.HorizontalContentAlignmentProperty).ProvideValue());
                selectedContentHost.Bind(ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(TabControl.VerticalContentAlignmentProperty).ProvideValue());
                // Pops the shadow chrome, leaving only the root grid on the parent stack.
                context.PopParent();

                // This final pop balances the root push, leaving the parent stack empty.
                context.PopParent();
                return rootGrid;
            }

            /// <summary>
            /// A value that is already a BindingBase is attached with Bind so that it stays live;
            /// any other value, including null, is stored with SetValue at template priority.
            /// </summary>
            private static void SetOrBind(AvaloniaObject target, AvaloniaProperty property, object value)
            {
                if (value is BindingBase binding)
                    target.Bind(property, binding);
                else
                    target.SetValue(property, value, BindingPriority.Template);
            }
        }
    }
}
