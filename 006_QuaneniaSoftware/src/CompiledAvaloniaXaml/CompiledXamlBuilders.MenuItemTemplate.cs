/*
 * Builds the visual tree for a menu item template in code and returns its root, a MeasureAdjuster
 * holding a four-column Grid. Column 0 is for the icon, 1 for the header, 2 for the input gesture
 * text and 3 for the submenu arrow. A Border spanning columns 0 to 2 and a PART_PopupToggle Border
 * in column 3 draw the background, and a ChromedPopup holding a ScrollViewer and an ItemsPresenter
 * shows the submenu. Values come from template bindings to the templated MenuItem or from theme
 * and static resource extensions. All of these work through one shared context, whose parent stack
 * and target property must be set around each extension call. Every element runs BeginInit before
 * it is filled and EndInit after, with children finished before their parents.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Styling;
using QuaneniaSoftware;
using QuaneniaSoftware.UI.Avalonia.Controls;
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
            /// Takes the service provider of the code that applies the template, and returns the
            /// finished, initialized root object. It is marked unsafe because the deferred resource
            /// factories below take function pointers to Build_62 and Build_63.
            /// </summary>
            public static unsafe object BuildMenuItemTemplate2(IServiceProvider serviceProvider)
            {
                // The context carries the parent stack, name scope and target property that every
                // markup extension call below reads, so one context serves the whole build.
                XamlIlContext.Context<Styles> context = CreateContext(serviceProvider);

                // Sets the property being assigned on the context before a markup extension
                // resolves, then clears it afterwards. Without the clear, a later extension call
                // with no target would still see the previous property.
                object Provide(AvaloniaProperty targetProperty, Func<IServiceProvider, object> provideValue)
                {
                    context.ProvideTargetProperty = targetProperty;
                    object value = provideValue(context);
                    context.ProvideTargetProperty = null;
                    return value;
                }

                // Resolves in two steps. First the ThemeResourceKeyExtension turns the theme kind
                // into a resource key, then a StaticResourceExtension looks that key up once. The
                // result does not follow later resource changes, unlike ProvideThemeResource.
                object ProvideStaticThemeResource(ThemeResourceKind kind, AvaloniaProperty targetProperty)
                {
                    object key = Provide(targetProperty, sp => new ThemeResourceKeyExtension(kind).ProvideValue(sp));
                    return Provide(targetProperty, sp => new StaticResourceExtension(key).ProvideValue(sp));
                }

                // Returns whatever the ThemeResourceExtension provides for the kind, which may be
                // a binding rather than a plain value. For that reason its result goes through
                // SetTemplateValue.
                object ProvideThemeResource(ThemeResourceKind kind, AvaloniaProperty targetProperty)
                {
                    return Provide(targetProperty, sp => new ThemeResourceExtension(kind).ProvideValue(sp));
                }

                // Resolves a plain resource key with no target property. The lookup walks the
                // parents that are currently pushed on the context, so callers push the relevant
                // object first.
                object ProvideStaticResource(string key)
                {
                    return Provide(null, sp => new StaticResourceExtension(key).ProvideValue(sp));
                }

                // Extension results can be bindings or plain values. A binding is attached with
                // Bind, and any other value is stored at Template priority, so styles and local
                // values on the element can still override it.
                static void SetTemplateValue(AvaloniaObject target, AvaloniaProperty property, object value)
                {
                    if (value is BindingBase binding)
                        target.Bind(property, binding);
                    else
                        target.SetValue(property, value, BindingPriority.Template);
                }

                // The root is stored on the context as the intermediate root before any child
                // exists, so extensions resolved during the build can reach it.
                context.IntermediateRoot = new MeasureAdjuster();
                object root = context.IntermediateRoot;
                ((ISupportInitialize)root).BeginInit();
                var measureAdjuster = (MeasureAdjuster)root;
                // Every PushParent below is matched by a PopParent in reverse order; the final pop
                // just before EndInit on the root leaves the stack as it was found.
                context.PushParent(measureAdjuster);
                // The adjuster rounds the vertical size with the CeilingToEven mode, set at
                // Template priority so a style can change it.
                measureAdjuster.SetValue(MeasureAdjuster.VerticalRoundModeProperty, RoundMode.CeilingToEven, BindingPriority.Template);

                var grid = new Grid();
                ((ISupportInitialize)grid).BeginInit();
                // The grid becomes the adjuster's child before its own contents are built, so the
                // parent chain is complete when resource lookups run inside it.
                measureAdjuster.Child = grid;
                context.PushParent(grid);
                // Room is reserved for exactly the two deferred converter entries added below.
                if (grid.Resources is ResourceDictionary resources)
                    resources.EnsureCapacity(resources.Count + 2);

                // Columns
                var iconColumn = new ColumnDefinition();
                // The column is pushed so that the static resource lookup for its MinWidth has it
                // as the nearest parent.
                context.PushParent(iconColumn);
                // The icon column is Auto-sized, with a themed minimum width. It shares the
                // MenuItemIconColumnGroup size group, so all items in one shared size scope get
                // the same icon column width.
                SetTemplateValue(iconColumn, ColumnDefinition.MinWidthProperty, ProvideStaticThemeResource(ThemeResourceKind.MenuItemIconColumnMinWidth, ColumnDefinition.MinWidthProperty));
                iconColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(0, GridUnitType.Auto), BindingPriority.Template);
                iconColumn.SetValue(DefinitionBase.SharedSizeGroupProperty, "MenuItemIconColumnGroup", BindingPriority.Template);
                context.PopParent();
                grid.ColumnDefinitions.Add(iconColumn);

                // The header column takes all remaining width (1*). It is the only star column, so
                // the header absorbs extra space and the other columns stay at their content size.
                var headerColumn = new ColumnDefinition();
                headerColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(1, GridUnitType.Star), BindingPriority.Template);
                grid.ColumnDefinitions.Add(headerColumn);

                // The gesture column needs no parent push because all of its values are constants.
                // Its shared group lines up the shortcut text across sibling items.
                var inputGestureColumn = new ColumnDefinition();
                inputGestureColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(0, GridUnitType.Auto), BindingPriority.Template);
                inputGestureColumn.SetValue(DefinitionBase.SharedSizeGroupProperty, "MenuItemIGTColumnGroup", BindingPriority.Template);
                grid.ColumnDefinitions.Add(inputGestureColumn);

                // The arrow column mirrors the icon column: Auto width, a themed minimum width and
                // its own shared size group.
                var popupArrowColumn = new ColumnDefinition();
                context.PushParent(popupArrowColumn);
                SetTemplateValue(popupArrowColumn, ColumnDefinition.MinWidthProperty, ProvideStaticThemeResource(ThemeResourceKind.MenuItemPopupArrowColumnMinWidth, ColumnDefinition.MinWidthProperty));
                popupArrowColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(0, GridUnitType.Auto), BindingPriority.Template);
                popupArrowColumn.SetValue(DefinitionBase.SharedSizeGroupProperty, "MenuItemPopupArrowColumnGroup", BindingPriority.Template);
                context.PopParent();
                grid.ColumnDefinitions.Add(popupArrowColumn);

                // Resources
                ((ResourceDictionary)grid.Resources).AddDeferred("KeyGestureConverter", XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&Build_62, context));
                ((ResourceDictionary)grid.Resources).AddDeferred("MathConverter", XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((IntPtr)(delegate*<IServiceProvider, object>)&Build_63, context));

                // Main border
                var border = new Border();
                ((ISupportInitialize)border).BeginInit();
                // The two converters are registered on the grid before any child is added. The
                // StaticResource lookups for KeyGestureConverter and MathConverter further down
                // search upward from the child and find them here; the deferred factories build
                // each converter only on first lookup.
                grid.Children.Add(border);
                context.PushParent(border);
                border.Name = "border";
                context.AvaloniaNameScope.Register("border", border);
                // A span of 3 covers columns 0 to 2 (icon, header and gesture), leaving column 3
                // for the popup toggle. Together the two borders draw one item background that is
                // split in two.
                border.SetValue(Grid.ColumnSpanProperty, 3, BindingPriority.Template);
                border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                border.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                border.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                var borderCornerRadiusBinding = new TemplateBinding(TemplatedControl.CornerRadiusProperty);
                context.PushParent(borderCornerRadiusBinding);
                // LeftCornerRadiusConverter is not defined on this grid, so the lookup continues
                // past the pushed binding to ancestors higher in the parent stack. The same holds
                // for RightCornerRadiusConverter below.
                borderCornerRadiusBinding.Converter = (IValueConverter)ProvideStaticResource("LeftCornerRadiusConverter");
                context.PopParent();
                border.Bind(Border.CornerRadiusProperty, borderCornerRadiusBinding.ProvideValue());
                context.PopParent();
                ((ISupportInitialize)border).EndInit();

                // Popup toggle
                var popupToggle = new Border();
                ((ISupportInitialize)popupToggle).BeginInit();
                // PART_PopupToggle is a PART_ name, so the templated MenuItem can find it in the
                // name scope registered here.
                grid.Children.Add(popupToggle);
                context.PushParent(popupToggle);
                popupToggle.Name = "PART_PopupToggle";
                context.AvaloniaNameScope.Register("PART_PopupToggle", popupToggle);
                // The toggle sits alone in column 3, the arrow column. It has the same background
                // and border bindings as the main border, but takes the right-hand corner radius.
                popupToggle.SetValue(Grid.ColumnProperty, 3, BindingPriority.Template);
                popupToggle.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                popupToggle.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                popupToggle.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                var popupToggleCornerRadiusBinding = new TemplateBinding(TemplatedControl.CornerRadiusProperty);
                context.PushParent(popupToggleCornerRadiusBinding);
                // The right-side converter gives this border the corners that the left-side
                // converter gave the main border.
                popupToggleCornerRadiusBinding.Converter = (IValueConverter)ProvideStaticResource("RightCornerRadiusConverter");
                context.PopParent();
                popupToggle.Bind(Border.CornerRadiusProperty, popupToggleCornerRadiusBinding.ProvideValue());
                context.PopParent();
                ((ISupportInitialize)popupToggle).EndInit();

                // Separator
                var separator = new Rectangle();
                ((ISupportInitialize)separator).BeginInit();
                // The separator is a 1-pixel-wide rectangle that is right-aligned in the gesture
                // column, so it draws a vertical line between the gesture text and the arrow
                // column.
                grid.Children.Add(separator);
                context.PushParent(separator);
                separator.Name = "separator";
                context.AvaloniaNameScope.Register("separator", separator);
                separator.SetValue(Grid.ColumnProperty, 2, BindingPriority.Template);
                separator.SetValue(Layoutable.MarginProperty, new Thickness(10, 6, 0, 6), BindingPriority.Template);
                separator.SetValue(Layoutable.WidthProperty, 1d, BindingPriority.Template);
                separator.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right, BindingPriority.Template);
                SetTemplateValue(separator, Shape.FillProperty, ProvideThemeResource(ThemeResourceKind.MenuItemSeparatorBrush, Shape.FillProperty));
                context.PopParent();
                ((ISupportInitialize)separator).EndInit();

                // Checked border with icon
                var checkedBorder = new Border();
                ((ISupportInitialize)checkedBorder).BeginInit();
                // No Grid.Column is set, so this border takes the default column 0, the icon
                // column. It is not pushed as a parent because none of its values come from an
                // extension call.
                grid.Children.Add(checkedBorder);
                checkedBorder.Name = "checkedBorder";
                context.AvaloniaNameScope.Register("checkedBorder", checkedBorder);
                // A 1-pixel border around 2 pixels of padding and a 16x16 panel gives a 22x22 box,
                // centered in the icon column.
                checkedBorder.SetValue(Border.BorderThicknessProperty, new Thickness(1), BindingPriority.Template);
                checkedBorder.SetValue(Decorator.PaddingProperty, new Thickness(2), BindingPriority.Template);
                checkedBorder.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                checkedBorder.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

                var iconPanel = new Panel();
                ((ISupportInitialize)iconPanel).BeginInit();
                checkedBorder.Child = iconPanel;
                iconPanel.SetValue(Layoutable.WidthProperty, 16d, BindingPriority.Template);
                iconPanel.SetValue(Layoutable.HeightProperty, 16d, BindingPriority.Template);

                var iconHost = new Viewbox();
                ((ISupportInitialize)iconHost).BeginInit();
                iconPanel.Children.Add(iconHost);
                iconHost.Name = "iconHost";
                context.AvaloniaNameScope.Register("iconHost", iconHost);
                iconHost.SetValue(Viewbox.StretchDirectionProperty, StretchDirection.DownOnly, BindingPriority.Template);
                // The icon host starts hidden at Template priority. Any style or local value that
                // sets IsVisible will take precedence over it.
                iconHost.SetValue(Visual.IsVisibleProperty, false, BindingPriority.Template);

                var iconPresenter = new ContentControl();
                ((ISupportInitialize)iconPresenter).BeginInit();
                iconHost.Child = iconPresenter;
                iconPresenter.Name = "iconPresenter";
                context.AvaloniaNameScope.Register("iconPresenter", iconPresenter);
                // The icon is bound through a ContentControl inside a Viewbox. With
                // StretchDirection DownOnly, an icon larger than 16x16 is scaled down, and a
                // smaller one keeps its size.
                iconPresenter.Bind(ContentControl.ContentProperty, new TemplateBinding(MenuItem.IconProperty).ProvideValue());
                ((ISupportInitialize)iconPresenter).EndInit();
                ((ISupportInitialize)iconHost).EndInit();
                ((ISupportInitialize)iconPanel).EndInit();
                ((ISupportInitialize)checkedBorder).EndInit();

                // Header
                var headerPresenter = new ContentPresenter();
                ((ISupportInitialize)headerPresenter).BeginInit();
                // The header presenter sits in the star column and takes the header, the header
                // template and the padding from the templated control.
                grid.Children.Add(headerPresenter);
                headerPresenter.Name = "headerPresenter";
                context.AvaloniaNameScope.Register("headerPresenter", headerPresenter);
                headerPresenter.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                // These template bindings target the header properties of
                // HeaderedSelectingItemsControl, the class that declares them.
                headerPresenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(HeaderedSelectingItemsControl.HeaderProperty).ProvideValue());
                headerPresenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(HeaderedSelectingItemsControl.HeaderTemplateProperty).ProvideValue());
                headerPresenter.Bind(ContentPresenter.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());
                headerPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                ((ISupportInitialize)headerPresenter).EndInit();

                // Input gesture text
                var inputGestureTextBlock = new TextBlock();
                ((ISupportInitialize)inputGestureTextBlock).BeginInit();
                grid.Children.Add(inputGestureTextBlock);
                // The text block is pushed because three extension calls resolve against it: the
                // font size theme resource, the IsVisible binding and the converter lookup.
                context.PushParent(inputGestureTextBlock);
                inputGestureTextBlock.Name = "inputGestureTextBlock";
                context.AvaloniaNameScope.Register("inputGestureTextBlock", inputGestureTextBlock);
                inputGestureTextBlock.SetValue(Grid.ColumnProperty, 2, BindingPriority.Template);
                inputGestureTextBlock.SetValue(Layoutable.MarginProperty, new Thickness(35, 0, 0, 0), BindingPriority.Template);
                // The gesture text uses the small theme font size. The offset computed below
                // compares this size with the header size.
                SetTemplateValue(inputGestureTextBlock, TextBlock.FontSizeProperty, ProvideThemeResource(ThemeResourceKind.FontSizeSmall, TextBlock.FontSizeProperty));

                // The binding reads the text block's own Text, so the block hides whenever the
                // gesture converter produces null or an empty string, for example when the item
                // has no input gesture.
                var isVisibleBinding = new CompiledBindingExtension(new CompiledBindingPathBuilder().Self().Property(TextBlock.TextProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).Build());
                isVisibleBinding.Mode = BindingMode.OneWay;
                isVisibleBinding.Converter = StringConverters.IsNotNullOrEmpty;
                inputGestureTextBlock.Bind(Visual.IsVisibleProperty, (BindingBase)Provide(Visual.IsVisibleProperty, sp => isVisibleBinding.ProvideValue(sp)));

                // The raw InputGesture value is shown through KeyGestureConverter, which comes
                // from the deferred resource on the grid.
                var inputGestureBinding = new TemplateBinding(MenuItem.InputGestureProperty);
                context.PushParent(inputGestureBinding);
                inputGestureBinding.Converter = (IValueConverter)ProvideStaticResource("KeyGestureConverter");
                context.PopParent();
                inputGestureTextBlock.Bind(TextBlock.TextProperty, inputGestureBinding.ProvideValue());
                inputGestureTextBlock.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

                // This transform moves the gesture text vertically by an amount computed from two
                // font sizes. It is a render transform, so it does not change layout.
                var translateTransform = new TranslateTransform();
                context.PushParent(translateTransform);
                var offsetBinding = new MultiBinding();
                context.PushParent(offsetBinding);
                offsetBinding.Converter = (IMultiValueConverter)ProvideStaticResource("MathConverter");
                // The expression is passed as text to MathConverter together with the two bound
                // values in the order they are added. The header font size is added first and the
                // gesture font size second, so with 14 and 12 the formula reads (14 - 12) / 2 = 1.
                offsetBinding.ConverterParameter = "(x - y) / 2";

                var headerFontSizeBinding = new CompiledBindingExtension();
                // The ElementName paths use the name scope in which headerPresenter and
                // inputGestureTextBlock were registered above. Each binding is resolved through
                // Provide with no target property, before it is added to the MultiBinding.
                headerFontSizeBinding.Path = new CompiledBindingPathBuilder().ElementName(context.AvaloniaNameScope, "headerPresenter").Property(ContentPresenter.FontSizeProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).Build();
                offsetBinding.Bindings.Add((BindingBase)Provide(null, sp => headerFontSizeBinding.ProvideValue(sp)));

                var inputGestureFontSizeBinding = new CompiledBindingExtension();
                inputGestureFontSizeBinding.Path = new CompiledBindingPathBuilder().ElementName(context.AvaloniaNameScope, "inputGestureTextBlock").Property(TextBlock.FontSizeProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor).Build();
                offsetBinding.Bindings.Add((BindingBase)Provide(null, sp => inputGestureFontSizeBinding.ProvideValue(sp)));

                context.PopParent();
                // The MultiBinding is bound only after its converter, parameter and both child
                // bindings are set.
                translateTransform.Bind(TranslateTransform.YProperty, offsetBinding);
                context.PopParent();
                // The pops undo the pushes for the transform, the MultiBinding and the text block,
                // innermost first.
                inputGestureTextBlock.SetValue(Visual.RenderTransformProperty, (ITransform)translateTransform, BindingPriority.Template);
                context.PopParent();
                ((ISupportInitialize)inputGestureTextBlock).EndInit();

                // Popup glyph
                var popupGlyphPresenter = new ContentControl();
                ((ISupportInitialize)popupGlyphPresenter).BeginInit();
                grid.Children.Add(popupGlyphPresenter);
                context.PushParent(popupGlyphPresenter);
                popupGlyphPresenter.Name = "popupGlyphPresenter";
                context.AvaloniaNameScope.Register("popupGlyphPresenter", popupGlyphPresenter);
                // The arrow glyph sits in column 3, on top of the popup toggle border. Its
                // template comes from the RightArrow16 glyph extension.
                popupGlyphPresenter.SetValue(Grid.ColumnProperty, 3, BindingPriority.Template);
                SetTemplateValue(popupGlyphPresenter, ContentControl.ContentTemplateProperty, Provide(ContentControl.ContentTemplateProperty, sp => new GlyphTemplateExtension(GlyphTemplateKind.RightArrow16).ProvideValue(sp)));
                popupGlyphPresenter.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                popupGlyphPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                context.PopParent();
                ((ISupportInitialize)popupGlyphPresenter).EndInit();

                // Popup
                var popup = new ChromedPopup();
                ((ISupportInitialize)popup).BeginInit();
                // The popup is the last grid child and is placed like the others, but its content
                // appears in its own popup rather than in the grid's layout.
                grid.Children.Add(popup);
                context.PushParent(popup);
                popup.Name = "PART_Popup";
                context.AvaloniaNameScope.Register("PART_Popup", popup);
                // A span of 4 covers every column. Its brushes, border, corner radius, horizontal
                // offset and dismiss behavior all come from theme resources.
                popup.SetValue(Grid.ColumnSpanProperty, 4, BindingPriority.Template);
                SetTemplateValue(popup, ChromedPopup.BackgroundProperty, ProvideThemeResource(ThemeResourceKind.MenuPopupBackgroundBrush, ChromedPopup.BackgroundProperty));
                SetTemplateValue(popup, ChromedPopup.BorderBrushProperty, ProvideThemeResource(ThemeResourceKind.MenuPopupBorderBrush, ChromedPopup.BorderBrushProperty));
                SetTemplateValue(popup, ChromedPopup.BorderThicknessProperty, ProvideThemeResource(ThemeResourceKind.MenuPopupBorderThickness, ChromedPopup.BorderThicknessProperty));
                SetTemplateValue(popup, ChromedPopup.CornerRadiusProperty, ProvideThemeResource(ThemeResourceKind.MenuPopupCornerRadius, ChromedPopup.CornerRadiusProperty));
                SetTemplateValue(popup, Popup.HorizontalOffsetProperty, ProvideThemeResource(ThemeResourceKind.MenuPopupHorizontalOffset, Popup.HorizontalOffsetProperty));
                // TwoWay means that opening or closing the popup writes back to IsSubMenuOpen, and
                // setting IsSubMenuOpen opens or closes the popup.
                popup.Bind(Popup.IsOpenProperty, new TemplateBinding(MenuItem.IsSubMenuOpenProperty) { Mode = BindingMode.TwoWay }.ProvideValue());
                SetTemplateValue(popup, Popup.OverlayDismissEventPassThroughProperty, ProvideThemeResource(ThemeResourceKind.MenuPopupOverlayDismissEventPassThrough, Popup.OverlayDismissEventPassThroughProperty));
                popup.SetValue(ChromedPopup.PaddingProperty, new Thickness(0), BindingPriority.Template);
                // A TemplateBinding with no property binds to the templated control itself, so the
                // submenu is placed against the whole menu item, at its right edge and aligned
                // with its top.
                popup.Bind(Popup.PlacementTargetProperty, new TemplateBinding().ProvideValue());
                popup.SetValue(Popup.PlacementProperty, PlacementMode.RightEdgeAlignedTop, BindingPriority.Template);

                var scrollViewer = new ScrollViewer();
                ((ISupportInitialize)scrollViewer).BeginInit();
                // The scroll viewer is set as ChromeChild, so it sits inside the popup's chrome.
                // Padding 0 leaves the spacing to the items presenter's themed margin.
                popup.ChromeChild = scrollViewer;
                context.PushParent(scrollViewer);
                scrollViewer.Bind(ScrollViewer.HorizontalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.HorizontalScrollBarVisibilityProperty).ProvideValue());
                // The scroll bar visibilities come from the templated MenuItem, and the scroll
                // viewer's look comes from the MenuScrollViewer control theme.
                SetTemplateValue(scrollViewer, StyledElement.ThemeProperty, Provide(StyledElement.ThemeProperty, sp => new ControlThemeExtension(ControlThemeKind.MenuScrollViewer).ProvideValue(sp)));
                scrollViewer.Bind(ScrollViewer.VerticalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.VerticalScrollBarVisibilityProperty).ProvideValue());

                var popupContentHost = new ResizablePopupContentHost();
                ((ISupportInitialize)popupContentHost).BeginInit();
                // The content host receives the same two scroll bar visibilities as the scroll
                // viewer.
                scrollViewer.Content = popupContentHost;
                context.PushParent(popupContentHost);
                popupContentHost.Name = "PART_PopupContentHost";
                context.AvaloniaNameScope.Register("PART_PopupContentHost", popupContentHost);
                popupContentHost.Bind(ScrollViewer.HorizontalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.HorizontalScrollBarVisibilityProperty).ProvideValue());
                popupContentHost.Bind(ScrollViewer.VerticalScrollBarVisibilityProperty, new TemplateBinding(ScrollViewer.VerticalScrollBarVisibilityProperty).ProvideValue());

                var itemsPresenter = new ItemsPresenter();
                ((ISupportInitialize)itemsPresenter).BeginInit();
                // The items presenter is the PART_ItemsPresenter that the templated control uses
                // to show the submenu items. Its ItemsPanel comes from the MenuItem.
                popupContentHost.Child = itemsPresenter;
                context.PushParent(itemsPresenter);
                itemsPresenter.Name = "PART_ItemsPresenter";
                context.AvaloniaNameScope.Register("PART_ItemsPresenter", itemsPresenter);
                SetTemplateValue(itemsPresenter, Layoutable.MarginProperty, ProvideThemeResource(ThemeResourceKind.MenuPopupPadding, Layoutable.MarginProperty));
                // The presenter is a shared size scope, so the icon, gesture and arrow column
                // groups line up across all child items in this one submenu, without reaching the
                // parent menu's columns.
                itemsPresenter.SetValue(Grid.IsSharedSizeScopeProperty, true, BindingPriority.Template);
                itemsPresenter.Bind(ItemsPresenter.ItemsPanelProperty, new TemplateBinding(ItemsControl.ItemsPanelProperty).ProvideValue());
                // With Continue, Tab moves through the submenu items and then on past them.
                itemsPresenter.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Continue, BindingPriority.Template);
                context.PopParent();
                ((ISupportInitialize)itemsPresenter).EndInit();
                context.PopParent();
                ((ISupportInitialize)popupContentHost).EndInit();
                context.PopParent();
                ((ISupportInitialize)scrollViewer).EndInit();
                context.PopParent();
                ((ISupportInitialize)popup).EndInit();

                // The grid is popped and ends its initialization only after every child has ended
                // its own, and the root comes last.
                context.PopParent();
                ((ISupportInitialize)grid).EndInit();
                context.PopParent();
                ((ISupportInitialize)root).EndInit();
                // The root is returned as object. Callers get the whole tree, with its named parts
                // registered in the context's name scope.
                return root;
            }
        }
    }
}
