/*
 * Builds the resources for standalone toolbars and colour gallery items: a control theme for
 * StandaloneToolBar, a border-thickness converter, and data templates for
 * ColorBarGalleryItemViewModel and IBarGalleryItemViewModel items. Each builder creates a context
 * from the service provider and pushes every object it configures onto that context while markup
 * extensions resolve values. It then pops them in reverse order before returning, so extensions
 * see the right parent chain. The template builders do not create controls directly; they pass a
 * function pointer to a content builder into a deferred factory, so the content is built later
 * rather than when the template object is made. The content builders bind colour, visibility,
 * thickness and text to the data item through compiled bindings that use change-notifying property
 * accessors.
 */
namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm {
    public partial class BarsMvvmResources : global::Avalonia.Styling.Styles {
        
        private partial class XamlClosure_1 {
            /// <summary>
            /// Returns a ControlTheme for StandaloneToolBar that extends the theme already
            /// registered under that type and adds three bound setters. The theme is pushed as
            /// parent first, so the BasedOn lookup and every setter's binding resolve with the
            /// theme in the parent chain.
            /// </summary>
            public static object Build_40(global::System.IServiceProvider p) {
                var context = CreateContext(p);
                var temp = new global::Avalonia.Styling.ControlTheme();
                context.PushParent(temp);
                temp.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.StandaloneToolBar);
                // The target property is set only for the duration of the ProvideValue call below
                // and cleared straight after, so no later extension sees a stale target.
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.acg();
                // BasedOn is looked up as a static resource keyed by the StandaloneToolBar type
                // itself, so this theme layers its setters over the existing theme for that type
                // instead of replacing it. The lookup goes through the context, so that resource
                // must be reachable from it when this builder runs.
                temp.BasedOn = (global::Avalonia.Styling.ControlTheme)new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((global::System.Object)typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.StandaloneToolBar)).ProvideValue(context);
                context.ProvideTargetProperty = null;
                
                var setter = new global::Avalonia.Styling.Setter();
                // Each setter is pushed as parent while its binding is provided, then popped and
                // added to the theme, so the binding resolves against the setter rather than the
                // theme.
                context.PushParent(setter);
                setter.Property = global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.StandaloneToolBar.ItemContainerTemplateSelectorProperty;
                var binding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.afh(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.acj();
                setter.Value = binding.ProvideValue(context);
                context.ProvideTargetProperty = null;
                context.PopParent();
                // Setters are added only after their value is set. The same pattern repeats for
                // each of the three setters.
                temp.Setters.Add(setter);
                
                setter = new global::Avalonia.Styling.Setter();
                context.PushParent(setter);
                setter.Property = global::Avalonia.Controls.ItemsControl.ItemsSourceProperty;
                // ItemsSource is bound to the data context, so the toolbar's items follow the
                // bound source collection.
                binding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.afj(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.acj();
                setter.Value = binding.ProvideValue(context);
                context.ProvideTargetProperty = null;
                context.PopParent();
                temp.Setters.Add(setter);
                
                setter = new global::Avalonia.Styling.Setter();
                context.PushParent(setter);
                setter.Property = (global::Avalonia.StyledProperty<object>)global::Avalonia.Controls.Control.TagProperty;
                // Tag is bound TwoWay, so a value written to Tag on a styled toolbar flows back to
                // the bound source as well as the other way round.
                binding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.afm(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build()) {
                    Mode = global::Avalonia.Data.BindingMode.TwoWay,
                };
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.acj();
                setter.Value = binding.ProvideValue(context);
                context.ProvideTargetProperty = null;
                context.PopParent();
                temp.Setters.Add(setter);
                
                // Pops the theme pushed at the start, leaving the context's parent stack balanced
                // before the theme is returned.
                context.PopParent();
                return temp;
            }
            
            /// <summary>
            /// Creates a new converter on every call and does not use the service provider.
            /// </summary>
            public static object Build_41(global::System.IServiceProvider p) {
                return new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarGalleryItemBorderThicknessConverter();
            }
            
            /// <summary>
            /// Makes a data template for ColorBarGalleryItemViewModel items whose content comes
            /// from Build_43 through the deferred factory. The template object is built here, but
            /// its Border content is built later through the factory.
            /// </summary>
            public static unsafe object Build_42(global::System.IServiceProvider p) {
                var context = CreateContext(p);
                var temp = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
                context.PushParent(temp);
                temp.DataType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.ColorBarGalleryItemViewModel);
                // The function pointer together with the current context lets the factory run
                // Build_43 later with a service provider derived from this context.
                temp.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)(&Build_43), context);
                context.PopParent();
                return temp;
            }
            
            /// <summary>
            /// Builds a Border for one colour gallery item. Its background shows the item's colour,
            /// its border brush comes from the theme, and its thickness and visibility are bound to
            /// the item.
            /// </summary>
            public static object Build_43(global::System.IServiceProvider p) {
                var context = CreateContext(p);
                var resource0 = new global::Avalonia.Controls.Border();
                // The Border is recorded as the intermediate root so that bindings and resource
                // lookups made while building have a root to resolve against.
                context.IntermediateRoot = resource0;
                // BeginInit here and EndInit at the end bracket all property and binding setup, so
                // the Border completes initialization only once its brush and bindings are in
                // place.
                resource0.BeginInit();
                context.PushParent(resource0);
                
                context.ProvideTargetProperty = global::Avalonia.Controls.Border.BorderBrushProperty;
                // The border brush comes from a theme resource extension, and the result is
                // assigned through a dynamic setter rather than a typed property set.
                var borderBrush = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension((global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)81).ProvideValue(context);
                context.ProvideTargetProperty = null;
                global::CompiledAvaloniaXaml.XamlDynamicSetters.aqp(resource0, borderBrush);
                
                var thicknessBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.afp(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                // The binding extension is pushed as parent while its converter is looked up, so
                // the static resource lookup below runs with the binding in the parent chain. It
                // is popped before the binding is applied to the Border.
                context.PushParent(thicknessBinding);
                context.ProvideTargetProperty = global::CompiledAvaloniaXaml.XamlIlHelpers.afs();
                // The converter is fetched by the string key
                // BarGalleryItemBorderThicknessConverter and cast to IValueConverter, so whatever
                // is stored under that key must implement that interface.
                thicknessBinding.Converter = (global::Avalonia.Data.Converters.IValueConverter)new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension((global::System.Object)"BarGalleryItemBorderThicknessConverter").ProvideValue(context);
                context.ProvideTargetProperty = null;
                context.PopParent();
                context.ProvideTargetProperty = global::Avalonia.Controls.Border.BorderThicknessProperty;
                // Binding BorderThickness through the converter lets the item's bound value decide
                // how thick the border is, rather than using a fixed thickness.
                resource0.Bind(global::Avalonia.Controls.Border.BorderThicknessProperty, thicknessBinding.ProvideValue(context));
                context.ProvideTargetProperty = null;
                
                var visibleBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.afv(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                context.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
                resource0.Bind(global::Avalonia.Visual.IsVisibleProperty, visibleBinding.ProvideValue(context));
                context.ProvideTargetProperty = null;
                
                // A new SolidColorBrush is created for each Border, so binding its Color affects
                // only this item's background and no shared brush.
                var resource1 = new global::Avalonia.Media.SolidColorBrush();
                context.PushParent(resource1);
                var colorBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.afz(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                context.ProvideTargetProperty = global::Avalonia.Media.SolidColorBrush.ColorProperty;
                resource1.Bind(global::Avalonia.Media.SolidColorBrush.ColorProperty, colorBinding.ProvideValue(context));
                context.ProvideTargetProperty = null;
                context.PopParent();
                // The brush is assigned to Background only after its Color binding is set up and
                // the brush is popped from the context.
                resource0.Background = resource1;
                
                context.PopParent();
                resource0.EndInit();
                return resource0;
            }
            
            /// <summary>
            /// Makes a second data template for ColorBarGalleryItemViewModel. Its content comes
            /// from Build_45, a menu-style row with a swatch and text instead of the bare Border
            /// from Build_43.
            /// </summary>
            public static unsafe object Build_44(global::System.IServiceProvider p) {
                var context = CreateContext(p);
                var temp = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
                context.PushParent(temp);
                temp.DataType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.ColorBarGalleryItemViewModel);
                temp.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)(&Build_45), context);
                context.PopParent();
                return temp;
            }
            
            /// <summary>
            /// Builds a menu-item-like row for one colour item: a MeasureAdjuster wrapping a
            /// four-column Grid, with a colour swatch in the first column and the item's text in
            /// the second. Inner elements call EndInit before outer ones, so the TextBlock and
            /// swatch finish before the Grid, and the Grid before the MeasureAdjuster.
            /// </summary>
            public static object Build_45(global::System.IServiceProvider p) {
                var context = CreateContext(p);
                var resource0 = new global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster();
                context.IntermediateRoot = resource0;
                resource0.BeginInit();
                context.PushParent(resource0);
                resource0.VerticalRoundMode = (global::QuaneniaSoftware.RoundMode)8;
                
                var resource1 = new global::Avalonia.Controls.Grid();
                resource1.BeginInit();
                // The Grid is attached as the MeasureAdjuster's child before it is pushed and
                // configured, so it is already in the tree while its bindings are set.
                resource0.Child = resource1;
                context.PushParent(resource1);
                
                // Visibility is bound on the Grid, not on the MeasureAdjuster, so hiding an item
                // hides the row's content while the outer adjuster stays the root.
                var visibleBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.afv(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                context.ProvideTargetProperty = global::Avalonia.Visual.IsVisibleProperty;
                resource1.Bind(global::Avalonia.Visual.IsVisibleProperty, visibleBinding.ProvideValue(context));
                context.ProvideTargetProperty = null;
                
                var resource2 = new global::Avalonia.Controls.ColumnDefinition();
                context.PushParent(resource2);
                context.ProvideTargetProperty = global::Avalonia.Controls.ColumnDefinition.MinWidthProperty;
                // The minimum width is resolved in two steps: the theme resource key extension
                // first yields a key, and a static resource lookup then fetches the value stored
                // under that key.
                var iconMinWidthKey = ((global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ResourceKeyExtensionBase<global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind>)new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceKeyExtension((global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)327)).ProvideValue(context);
                context.ProvideTargetProperty = null;
                context.ProvideTargetProperty = global::Avalonia.Controls.ColumnDefinition.MinWidthProperty;
                var iconMinWidth = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension(iconMinWidthKey).ProvideValue(context);
                context.ProvideTargetProperty = null;
                global::CompiledAvaloniaXaml.XamlDynamicSetters.aqq(resource2, iconMinWidth);
                // Auto width with a shared size group makes icon columns with the same group name
                // take a common width across rows, provided an ancestor declares a shared size
                // scope. The theme-derived MinWidth sets the floor for that width.
                resource2.Width = new global::Avalonia.Controls.GridLength(0d, global::Avalonia.Controls.GridUnitType.Auto);
                resource2.SharedSizeGroup = "MenuItemIconColumnGroup";
                context.PopParent();
                resource1.ColumnDefinitions.Add(resource2);
                
                // The star column takes whatever width the three Auto columns leave, and it holds
                // the item's text.
                resource1.ColumnDefinitions.Add(new global::Avalonia.Controls.ColumnDefinition()
                {
                    Width = new global::Avalonia.Controls.GridLength(1d, global::Avalonia.Controls.GridUnitType.Star),
                });
                // A third Auto column in its own shared size group stays empty in this row, so
                // that this row lines up with other rows that fill it.
                resource1.ColumnDefinitions.Add(new global::Avalonia.Controls.ColumnDefinition()
                {
                    Width = new global::Avalonia.Controls.GridLength(0d, global::Avalonia.Controls.GridUnitType.Auto),
                    SharedSizeGroup = "MenuItemIGTColumnGroup",
                });
                
                // The arrow column follows the same two-step minimum-width lookup as the icon
                // column, using a different theme key and its own shared size group.
                var resource3 = new global::Avalonia.Controls.ColumnDefinition();
                context.PushParent(resource3);
                context.ProvideTargetProperty = global::Avalonia.Controls.ColumnDefinition.MinWidthProperty;
                var arrowMinWidthKey = ((global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ResourceKeyExtensionBase<global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind>)new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceKeyExtension((global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)331)).ProvideValue(context);
                context.ProvideTargetProperty = null;
                context.ProvideTargetProperty = global::Avalonia.Controls.ColumnDefinition.MinWidthProperty;
                var arrowMinWidth = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension(arrowMinWidthKey).ProvideValue(context);
                context.ProvideTargetProperty = null;
                global::CompiledAvaloniaXaml.XamlDynamicSetters.aqq(resource3, arrowMinWidth);
                resource3.Width = new global::Avalonia.Controls.GridLength(0d, global::Avalonia.Controls.GridUnitType.Auto);
                resource3.SharedSizeGroup = "MenuItemPopupArrowColumnGroup";
                context.PopParent();
                resource1.ColumnDefinitions.Add(resource3);
                
                // No column is set on the swatch Border, so it sits in column 0, the icon column.
                var resource4 = new global::Avalonia.Controls.Border();
                resource4.BeginInit();
                resource1.Children.Add(resource4);
                context.PushParent(resource4);
                // A 16 by 16 swatch with a margin of 3 on every side needs 22 units in each
                // direction. If the icon column's theme minimum is smaller, the Auto width grows
                // to 22.
                resource4.Margin = new global::Avalonia.Thickness(3d, 3d, 3d, 3d);
                resource4.Width = 16d;
                resource4.Height = 16d;
                context.ProvideTargetProperty = global::Avalonia.Controls.Border.BorderBrushProperty;
                var borderBrush = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension((global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)81).ProvideValue(context);
                context.ProvideTargetProperty = null;
                global::CompiledAvaloniaXaml.XamlDynamicSetters.aqp(resource4, borderBrush);
                // The swatch has a fixed 1-unit border in the theme brush, unlike Build_43, where
                // thickness is bound through the converter.
                resource4.BorderThickness = new global::Avalonia.Thickness(1d, 1d, 1d, 1d);
                resource4.HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Center;
                resource4.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center;
                
                // A new brush is created per swatch and its Color is bound to the item through the
                // same path as in Build_43, so the swatch and the Build_43 background show the
                // same colour.
                var resource5 = new global::Avalonia.Media.SolidColorBrush();
                context.PushParent(resource5);
                var colorBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.afz(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                context.ProvideTargetProperty = global::Avalonia.Media.SolidColorBrush.ColorProperty;
                resource5.Bind(global::Avalonia.Media.SolidColorBrush.ColorProperty, colorBinding.ProvideValue(context));
                context.ProvideTargetProperty = null;
                context.PopParent();
                resource4.Background = resource5;
                context.PopParent();
                resource4.EndInit();
                
                var resource6 = new global::Avalonia.Controls.TextBlock();
                resource6.BeginInit();
                resource1.Children.Add(resource6);
                context.PushParent(resource6);
                // Placing the text in column 1 puts it in the star column between the icon and the
                // two trailing Auto columns.
                global::Avalonia.Controls.Grid.SetColumn(resource6, 1);
                context.ProvideTargetProperty = global::Avalonia.Layout.Layoutable.MarginProperty;
                // The text margin comes from a theme resource and is applied through a dynamic
                // setter, so spacing follows the theme rather than a fixed value.
                var textMargin = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension((global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind)329).ProvideValue(context);
                context.ProvideTargetProperty = null;
                global::CompiledAvaloniaXaml.XamlDynamicSetters.aqr(resource6, textMargin);
                var textBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(global::CompiledAvaloniaXaml.XamlIlHelpers.agc(), global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
                context.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.TextProperty;
                resource6.Bind(global::Avalonia.Controls.TextBlock.TextProperty, textBinding.ProvideValue(context));
                context.ProvideTargetProperty = null;
                resource6.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center;
                context.PopParent();
                resource6.EndInit();
                
                // Pops the Grid, then the MeasureAdjuster, each right before its own EndInit. This
                // mirrors the push order so the context's parent stack ends balanced.
                context.PopParent();
                resource1.EndInit();
                context.PopParent();
                resource0.EndInit();
                return resource0;
            }
            
            /// <summary>
            /// Makes a data template for any item implementing IBarGalleryItemViewModel, with
            /// content built later by Build_47 through the deferred factory.
            /// </summary>
            public static unsafe object Build_46(global::System.IServiceProvider p) {
                var context = CreateContext(p);
                var temp = new global::Avalonia.Markup.Xaml.Templates.DataTemplate();
                context.PushParent(temp);
                // The DataType is an interface, so the template can match any item whose type
                // implements it.
                temp.DataType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm.IBarGalleryItemViewModel);
                temp.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)(&Build_47), context);
                context.PopParent();
                return temp;
            }
        }
    }
}
