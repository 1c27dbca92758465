public partial class CompiledXamlBuilders
{
    private partial class BarMenuBuilders
    {
        /// <summary>
        /// Builds a Border whose Background, BorderBrush, BorderThickness and Padding follow the
        /// templated parent through TemplateBindings, holding a 16×16 outlined pin shape. Each
        /// element gets BeginInit before its properties are set and EndInit after its children are
        /// done, so the Path's init pair is nested inside the Border's pair.
        /// </summary>
        public static object BuildPinImageBorder(global::System.IServiceProvider serviceProvider)
        {
            var context = CreateContext(serviceProvider);
            var border = new global::Avalonia.Controls.Border();
            // The Border is made the context's IntermediateRoot before any child exists, because
            // it is the object this method returns.
            context.IntermediateRoot = border;
            ((global::System.ComponentModel.ISupportInitialize)border).BeginInit();
            border.Bind(global::Avalonia.Controls.Border.BackgroundProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
            border.Bind(global::Avalonia.Controls.Border.BorderBrushProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
            border.Bind(global::Avalonia.Controls.Border.BorderThicknessProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
            border.Bind(global::Avalonia.Controls.Decorator.PaddingProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());

            // Only Stroke and StrokeThickness are set on this Path, never Fill, so the pin is
            // drawn as an outline whose colour comes from the templated parent's Foreground.
            var pinImage = new global::Avalonia.Controls.Shapes.Path();
            ((global::System.ComponentModel.ISupportInitialize)pinImage).BeginInit();
            border.Child = pinImage;
            pinImage.Name = "pinImage";
            // Registering the Path under "pinImage" in the context's name scope lets code find it
            // by that name once the template is applied.
            context.AvaloniaNameScope.Register("pinImage", pinImage);
            // The geometry, size and alignments use Template priority, so a local value set on the
            // Path later replaces them.
            pinImage.SetValue(global::Avalonia.Controls.Shapes.Path.DataProperty, global::Avalonia.Media.Geometry.Parse("M 0.5,0.5 M 15.5,15.5  M 1.5,14.5 L 5.5,10.5  M 5.5,10.5 L 2.5,7.5 L 3.5,6.5 L 6.5,6.5 L 9.5,3.5 L 9.5,1.5 L 14.5,6.5 L 12.5,6.5 L 9.5,9.5 L 9.5,12.5 L 8.5,13.5 Z"), global::Avalonia.Data.BindingPriority.Template);
            pinImage.SetValue(global::Avalonia.Layout.Layoutable.WidthProperty, 16d, global::Avalonia.Data.BindingPriority.Template);
            pinImage.SetValue(global::Avalonia.Layout.Layoutable.HeightProperty, 16d, global::Avalonia.Data.BindingPriority.Template);
            // Because Stroke is template-bound to Foreground, any change to the parent's
            // Foreground (for example from a hover style) recolours the pin with no extra setter.
            pinImage.Bind(global::Avalonia.Controls.Shapes.Shape.StrokeProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty).ProvideValue());
            pinImage.SetValue(global::Avalonia.Controls.Shapes.Shape.StrokeThicknessProperty, 1d, global::Avalonia.Data.BindingPriority.Template);
            pinImage.SetValue(global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, global::Avalonia.Layout.HorizontalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
            pinImage.SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
            ((global::System.ComponentModel.ISupportInitialize)pinImage).EndInit();

            ((global::System.ComponentModel.ISupportInitialize)border).EndInit();
            return border;
        }

        /// <summary>
        /// Builds the ControlTheme for RecentDocumentItem: it inherits the MenuItemContent theme,
        /// overrides Padding to 4 above and 4 below, and supplies a template whose content is built
        /// by BuildRecentDocumentItemTemplate. The method is unsafe only because it takes that
        /// method's address as a function pointer.
        /// </summary>
        public unsafe static object BuildRecentDocumentItemTheme(global::System.IServiceProvider serviceProvider)
        {
            var context = CreateContext(serviceProvider);
            var theme = new global::Avalonia.Styling.ControlTheme();
            // The theme stays on the context's parent stack while the ControlThemeExtension and
            // the template setter are resolved. Each PushParent in this method is matched by a
            // PopParent before the return, innermost first.
            context.PushParent(theme);
            theme.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RecentDocumentItem);
            // BasedOn means any setter the base theme has for a property not set here still
            // applies to RecentDocumentItem.
            theme.BasedOn = (global::Avalonia.Styling.ControlTheme)new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ControlThemeExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ControlThemeKind.MenuItemContent).ProvideValue(context);
            theme.Add(new global::Avalonia.Styling.Setter
            {
                // The vertical-only padding reaches the template's outer Border through its
                // Padding TemplateBinding, so each row gets 4 units above and below its content.
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty,
                Value = new global::Avalonia.Thickness(0d, 4d, 0d, 4d)
            });

            var templateSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(templateSetter);
            templateSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
            var template = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
            context.PushParent(template);
            // Template content is a deferred factory, not a built tree: each time the template is
            // applied, BuildRecentDocumentItemTemplate runs and returns a fresh StackPanel, so
            // items never share controls.
            template.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)&BuildRecentDocumentItemTemplate, context);
            context.PopParent();
            templateSetter.Value = template;
            context.PopParent();
            theme.Add(templateSetter);

            context.PopParent();
            return theme;
        }

        /// <summary>
        /// Builds one row: a StackPanel holding a Border with a three-column Grid (icon, name, pin
        /// button), followed by a 1-unit-high separator. The Border copies the item's Background,
        /// BorderBrush, BorderThickness, CornerRadius and Padding, so the theme and styles on
        /// RecentDocumentItem decide the row's chrome.
        /// </summary>
        public static object BuildRecentDocumentItemTemplate(global::System.IServiceProvider serviceProvider)
        {
            var context = CreateContext(serviceProvider);
            var stackPanel = new global::Avalonia.Controls.StackPanel();
            context.IntermediateRoot = stackPanel;
            ((global::System.ComponentModel.ISupportInitialize)stackPanel).BeginInit();
            context.PushParent(stackPanel);

            var border = new global::Avalonia.Controls.Border();
            ((global::System.ComponentModel.ISupportInitialize)border).BeginInit();
            // Each child is added to its parent before its own properties are set and before
            // PushParent, so the parent chain is complete while that child's markup extensions
            // run.
            stackPanel.Children.Add(border);
            context.PushParent(border);
            border.Name = "border";
            context.AvaloniaNameScope.Register("border", border);
            border.Bind(global::Avalonia.Controls.Border.BackgroundProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
            border.Bind(global::Avalonia.Controls.Border.BorderBrushProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
            border.Bind(global::Avalonia.Controls.Border.BorderThicknessProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
            border.Bind(global::Avalonia.Controls.Border.CornerRadiusProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());
            border.Bind(global::Avalonia.Controls.Decorator.PaddingProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());

            var grid = new global::Avalonia.Controls.Grid();
            ((global::System.ComponentModel.ISupportInitialize)grid).BeginInit();
            border.Child = grid;
            context.PushParent(grid);
            // The Grid gets its own solid background brush at Template priority; this brush
            // belongs to the Grid, not to the Border, whose Background stays template-bound.
            grid.SetValue(global::Avalonia.Controls.Panel.BackgroundProperty, new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215u), global::Avalonia.Data.BindingPriority.Template);

            // The two Auto columns carry SharedSizeGroup names. Under a common ancestor with
            // shared-size scope enabled, all rows then give the icon column one width and the pin
            // column one width, so icons and pin buttons line up down the list.
            var imageColumn = new global::Avalonia.Controls.ColumnDefinition();
            imageColumn.SetValue(global::Avalonia.Controls.ColumnDefinition.WidthProperty, new global::Avalonia.Controls.GridLength(0d, global::Avalonia.Controls.GridUnitType.Auto), global::Avalonia.Data.BindingPriority.Template);
            imageColumn.SetValue(global::Avalonia.Controls.DefinitionBase.SharedSizeGroupProperty, "Image", global::Avalonia.Data.BindingPriority.Template);
            grid.ColumnDefinitions.Add(imageColumn);

            var nameColumn = new global::Avalonia.Controls.ColumnDefinition();
            // The name column takes whatever width is left and never goes below 48. Example: a
            // 300-wide row with a 26-wide icon column (16 icon + 10 left margin) and a 36-wide pin
            // column leaves 238 here, and 224 for text after the 7+7 margin.
            nameColumn.SetValue(global::Avalonia.Controls.ColumnDefinition.WidthProperty, new global::Avalonia.Controls.GridLength(1d, global::Avalonia.Controls.GridUnitType.Star), global::Avalonia.Data.BindingPriority.Template);
            nameColumn.SetValue(global::Avalonia.Controls.ColumnDefinition.MinWidthProperty, 48d, global::Avalonia.Data.BindingPriority.Template);
            grid.ColumnDefinitions.Add(nameColumn);

            var pinColumn = new global::Avalonia.Controls.ColumnDefinition();
            pinColumn.SetValue(global::Avalonia.Controls.ColumnDefinition.WidthProperty, new global::Avalonia.Controls.GridLength(0d, global::Avalonia.Controls.GridUnitType.Auto), global::Avalonia.Data.BindingPriority.Template);
            pinColumn.SetValue(global::Avalonia.Controls.DefinitionBase.SharedSizeGroupProperty, "Pin", global::Avalonia.Data.BindingPriority.Template);
            grid.ColumnDefinitions.Add(pinColumn);

            var documentImage = new global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IconPresenter();
            ((global::System.ComponentModel.ISupportInitialize)documentImage).BeginInit();
            grid.Children.Add(documentImage);
            documentImage.Name = "documentImage";
            context.AvaloniaNameScope.Register("documentImage", documentImage);
            // The icon's Grid.Column, margin, size and alignments are all fixed at Template
            // priority; only the icon itself comes from the item.
            documentImage.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 0, global::Avalonia.Data.BindingPriority.Template);
            documentImage.SetValue(global::Avalonia.Layout.Layoutable.MarginProperty, new global::Avalonia.Thickness(10d, 4d, 0d, 4d), global::Avalonia.Data.BindingPriority.Template);
            documentImage.SetValue(global::Avalonia.Layout.Layoutable.WidthProperty, 16d, global::Avalonia.Data.BindingPriority.Template);
            documentImage.SetValue(global::Avalonia.Layout.Layoutable.HeightProperty, 16d, global::Avalonia.Data.BindingPriority.Template);
            documentImage.SetValue(global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, global::Avalonia.Layout.HorizontalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
            documentImage.SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
            // SmallIcon's TemplateBinding goes through SetOrBind, which binds it because a
            // TemplateBinding is a BindingBase, so changing SmallIcon on the item swaps the
            // displayed icon.
            SetOrBind(documentImage, global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IconPresenter.IconProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RecentDocumentItem.SmallIconProperty).ProvideValue());

            // These styles live in the IconPresenter's own Styles, so they reach only the Image
            // and DynamicImage controls inside this presenter.
            var imageStyle = new global::Avalonia.Styling.Style(x => x.Is<global::Avalonia.Controls.Image>());
            imageStyle.Add(new global::Avalonia.Styling.Setter
            {
                Property = global::Avalonia.Controls.Image.StretchProperty,
                Value = global::Avalonia.Media.Stretch.Uniform
            });
            // Uniform with DownOnly shrinks a larger picture to fit the 16×16 box while keeping
            // its aspect ratio, but never enlarges a smaller one. A 32×32 image shows at 16×16,
            // and a 12×12 image stays 12×12.
            imageStyle.Add(new global::Avalonia.Styling.Setter
            {
                Property = global::Avalonia.Controls.Image.StretchDirectionProperty,
                Value = global::Avalonia.Media.StretchDirection.DownOnly
            });
            documentImage.Styles.Add(imageStyle);

            var dynamicImageStyle = new global::Avalonia.Styling.Style(x => x.Is<global::QuaneniaSoftware.UI.Avalonia.Controls.DynamicImage>());
            dynamicImageStyle.Add(new global::Avalonia.Styling.Setter
            {
                // A DynamicImage inside the presenter shows at 0.4 opacity through its
                // DisabledOpacity property.
                Property = global::QuaneniaSoftware.UI.Avalonia.Controls.DynamicImage.DisabledOpacityProperty,
                Value = 0.4d
            });
            documentImage.Styles.Add(dynamicImageStyle);
            ((global::System.ComponentModel.ISupportInitialize)documentImage).EndInit();

            var documentName = new global::Avalonia.Controls.TextBlock();
            ((global::System.ComponentModel.ISupportInitialize)documentName).BeginInit();
            grid.Children.Add(documentName);
            documentName.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 1, global::Avalonia.Data.BindingPriority.Template);
            documentName.SetValue(global::Avalonia.Layout.Layoutable.MarginProperty, new global::Avalonia.Thickness(7d, 0d, 7d, 0d), global::Avalonia.Data.BindingPriority.Template);
            // DocumentName is template-bound to the TextBlock's Text. When the text is wider than
            // the name column, the CharacterEllipsis trimming cuts it at a character and appends
            // an ellipsis.
            documentName.Bind(global::Avalonia.Controls.TextBlock.TextProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RecentDocumentItem.DocumentNameProperty).ProvideValue());
            documentName.SetValue(global::Avalonia.Controls.TextBlock.TextTrimmingProperty, global::Avalonia.Media.TextTrimming.CharacterEllipsis, global::Avalonia.Data.BindingPriority.Template);
            documentName.SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
            ((global::System.ComponentModel.ISupportInitialize)documentName).EndInit();

            var pinButton = new global::Avalonia.Controls.Button();
            ((global::System.ComponentModel.ISupportInitialize)pinButton).BeginInit();
            grid.Children.Add(pinButton);
            // The button is pushed as parent before its bindings are provided, so the
            // ReflectionBinding and CompiledBinding extensions below resolve with the button as
            // the current parent.
            context.PushParent(pinButton);
            pinButton.Name = "pinButton";
            context.AvaloniaNameScope.Register("pinButton", pinButton);
            pinButton.SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 2, global::Avalonia.Data.BindingPriority.Template);
            // Padding 10 on each side plus the button's content sets the Auto pin column's width,
            // and through the "Pin" group the width of that column in every row.
            pinButton.SetValue(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty, new global::Avalonia.Thickness(10d, 4d, 10d, 4d), global::Avalonia.Data.BindingPriority.Template);
            // Command is found by reflection at run time: the path "DisplayLocation" is read from
            // the nearest RecentDocumentItem ancestor, found by walking up the visual tree.
            // Renaming that member breaks the command with no build error.
            var commandBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.ReflectionBindingExtension("DisplayLocation")
            {
                RelativeSource = new global::Avalonia.Data.RelativeSource(global::Avalonia.Data.RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RecentDocumentItem)
                }
            }.ProvideValue(context);
            pinButton.Bind(global::Avalonia.Controls.Button.CommandProperty, commandBinding);
            // CommandParameter is a compiled binding to the nearest RecentDocumentItem ancestor
            // itself, so the command receives the item whose pin button was clicked.
            var commandParameterBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(
                new global::Avalonia.Data.CompiledBindingPathBuilder().Ancestor(typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RecentDocumentItem), 0).Build()).ProvideValue(context);
            pinButton.Bind(global::Avalonia.Controls.Button.CommandParameterProperty, commandParameterBinding);
            // The button's Theme is template-bound to PinButtonTheme, so each item can choose how
            // its pin button looks; the button's look rests on that property.
            pinButton.Bind(global::Avalonia.StyledElement.ThemeProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RecentDocumentItem.PinButtonThemeProperty).ProvideValue());
            context.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)pinButton).EndInit();

            // These pops unwind Grid, then Border, in reverse push order, and each EndInit follows
            // its pop, so an element finishes initialising only after all its children.
            context.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)grid).EndInit();
            context.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)border).EndInit();

            // In the vertical StackPanel the Rectangle sits under the Border, a 1-unit line
            // beneath each row. It has no Width, so with the StackPanel's default stretch it spans
            // the row's width.
            var separator = new global::Avalonia.Controls.Shapes.Rectangle();
            ((global::System.ComponentModel.ISupportInitialize)separator).BeginInit();
            stackPanel.Children.Add(separator);
            context.PushParent(separator);
            separator.SetValue(global::Avalonia.Layout.Layoutable.HeightProperty, 1d, global::Avalonia.Data.BindingPriority.Template);
            // The ThemeResourceExtension is resolved with the separator as current parent.
            // SetOrBind then binds the Fill if the result is a binding and sets it at Template
            // priority if it is a plain value.
            var separatorFill = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.MenuControlMenuItemSeparatorBackgroundBrush).ProvideValue(context);
            SetOrBind(separator, global::Avalonia.Controls.Shapes.Shape.FillProperty, separatorFill);
            context.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)separator).EndInit();

            context.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)stackPanel).EndInit();
            return stackPanel;
        }

        /// <summary>
        /// Builds a second RecentDocumentItem ControlTheme on the same MenuItemContent base. It
        /// differs from BuildRecentDocumentItemTheme in three ways: Padding is 7 above and below,
        /// the theme's resources include a "DisplayLocationConverter", and template content is
        /// built by BuildRecentDocumentItem, not BuildRecentDocumentItemTemplate.
        /// </summary>
        public unsafe static object BuildDisplayLocationTheme(global::System.IServiceProvider serviceProvider)
        {
            var context = CreateContext(serviceProvider);
            var theme = new global::Avalonia.Styling.ControlTheme();
            context.PushParent(theme);
            theme.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.RecentDocumentItem);
            theme.BasedOn = (global::Avalonia.Styling.ControlTheme)new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ControlThemeExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ControlThemeKind.MenuItemContent).ProvideValue(context);
            ((global::Avalonia.Controls.ResourceDictionary)theme.Resources).AddDeferred("DisplayLocationConverter", global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<object>((nint)(delegate*<global::System.IServiceProvider, object>)&BuildDisplayLocationConverter, context));
            theme.Add(new global::Avalonia.Styling.Setter
            {
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty,
                Value = new global::Avalonia.Thickness(0d, 7d, 0d, 7d)
            });

            var templateSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(templateSetter);
            templateSetter.Property = global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
            var template = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
            context.PushParent(template);
            // As in the other theme, the content factory runs once per template application,
            // passing the same captured context.
            template.Content = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((nint)(delegate*<global::System.IServiceProvider, object>)&BuildRecentDocumentItem, context);
            context.PopParent();
            templateSetter.Value = template;
            context.PopParent();
            theme.Add(templateSetter);

            context.PopParent();
            return theme;
        }

        /// <summary>
        /// Returns a new RecentDocumentDisplayLocationConverter each time it is called. Through the
        /// deferred resource entry, that is on the first lookup of "DisplayLocationConverter".
        /// </summary>
        public static object BuildDisplayLocationConverter(global::System.IServiceProvider serviceProvider)
        {
            return new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.RecentDocumentDisplayLocationConverter();
        }

        /// <summary>
        /// Applies the result of a markup extension. A BindingBase, such as a TemplateBinding, is
        /// bound so the property tracks its source; any other value is set once at Template
        /// priority, so a later local value overrides it.
        /// </summary>
        private static void SetOrBind(global::Avalonia.AvaloniaObject target, global::Avalonia.AvaloniaProperty property, object value)
        {
            if (value is global::Avalonia.Data.BindingBase binding)
                target.Bind(property, binding);
            else
                target.SetValue(property, value, global::Avalonia.Data.BindingPriority.Template);
        }
    }
}
