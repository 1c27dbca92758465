#pragma warning disable 1591
using System;
using System.ComponentModel;
using System.Windows.Input;
using QuaneniaSoftware;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Data.Core;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

public partial class CompiledXamlBuilders
{
    private partial class BarMenuBuilders
    {
        public static object BuildRecentDocumentItem(IServiceProvider serviceProvider)
        {
            var context = CreateContext(serviceProvider);
            var rootPanel = new StackPanel();
            context.IntermediateRoot = rootPanel;
            ((ISupportInitialize)rootPanel).BeginInit();
            context.PushParent(rootPanel);

            var border = new Border();
            ((ISupportInitialize)border).BeginInit();
            rootPanel.Children.Add(border);
            context.PushParent(border);
            border.Name = "border";
            context.AvaloniaNameScope.Register("border", border);
            border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
            border.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
            border.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
            border.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
            border.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());

            var grid = new Grid();
            ((ISupportInitialize)grid).BeginInit();
            border.Child = grid;
            context.PushParent(grid);
            grid.SetValue(Panel.BackgroundProperty, new ImmutableSolidColorBrush(16777215u), BindingPriority.Template);

            var imageColumn = new ColumnDefinition();
            imageColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(0d, GridUnitType.Auto), BindingPriority.Template);
            imageColumn.SetValue(DefinitionBase.SharedSizeGroupProperty, "Image", BindingPriority.Template);
            grid.ColumnDefinitions.Add(imageColumn);

            var textColumn = new ColumnDefinition();
            textColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(1d, GridUnitType.Star), BindingPriority.Template);
            textColumn.SetValue(ColumnDefinition.MinWidthProperty, 48d, BindingPriority.Template);
            grid.ColumnDefinitions.Add(textColumn);

            var dateTimeColumn = new ColumnDefinition();
            dateTimeColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(0d, GridUnitType.Auto), BindingPriority.Template);
            dateTimeColumn.SetValue(DefinitionBase.SharedSizeGroupProperty, "DateTime", BindingPriority.Template);
            grid.ColumnDefinitions.Add(dateTimeColumn);

            var pinColumn = new ColumnDefinition();
            pinColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(0d, GridUnitType.Auto), BindingPriority.Template);
            pinColumn.SetValue(DefinitionBase.SharedSizeGroupProperty, "Pin", BindingPriority.Template);
            grid.ColumnDefinitions.Add(pinColumn);

            var documentImage = new IconPresenter();
            ((ISupportInitialize)documentImage).BeginInit();
            grid.Children.Add(documentImage);
            documentImage.Name = "documentImage";
            context.AvaloniaNameScope.Register("documentImage", documentImage);
            documentImage.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
            documentImage.SetValue(Layoutable.MarginProperty, new Thickness(7d, 0d, 7d, 0d), BindingPriority.Template);
            documentImage.SetValue(Layoutable.WidthProperty, 32d, BindingPriority.Template);
            documentImage.SetValue(Layoutable.HeightProperty, 32d, BindingPriority.Template);
            documentImage.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
            documentImage.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            documentImage.Bind(DynamicImage.ImageSourceProperty, new TemplateBinding(RecentDocumentItem.LargeIconProperty).ProvideValue());

            var imageStyle = new Style(x => x.Is<Image>());
            imageStyle.Add(new Setter(Image.StretchProperty, Stretch.Uniform));
            imageStyle.Add(new Setter(Image.StretchDirectionProperty, StretchDirection.DownOnly));
            documentImage.Styles.Add(imageStyle);

            var dynamicImageStyle = new Style(x => x.Is<DynamicImage>());
            dynamicImageStyle.Add(new Setter(DynamicImage.DisabledOpacityProperty, 0.4));
            documentImage.Styles.Add(dynamicImageStyle);
            ((ISupportInitialize)documentImage).EndInit();

            var measureAdjuster = new MeasureAdjuster();
            ((ISupportInitialize)measureAdjuster).BeginInit();
            grid.Children.Add(measureAdjuster);
            context.PushParent(measureAdjuster);
            measureAdjuster.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
            measureAdjuster.SetValue(Layoutable.MarginProperty, new Thickness(7d, 0d, 7d, 0d), BindingPriority.Template);
            measureAdjuster.SetValue(MeasureAdjuster.VerticalRoundModeProperty, RoundMode.ToDecimalPlaces5, BindingPriority.Template);

            var textPanel = new StackPanel();
            ((ISupportInitialize)textPanel).BeginInit();
            measureAdjuster.Child = textPanel;
            context.PushParent(textPanel);
            textPanel.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            textPanel.SetValue(StackPanel.SpacingProperty, 1d, BindingPriority.Template);

            var nameText = new TextBlock();
            ((ISupportInitialize)nameText).BeginInit();
            textPanel.Children.Add(nameText);
            context.PushParent(nameText);
            context.ProvideTargetProperty = TextBlock.FontSizeProperty;
            object fontSize = new ThemeResourceExtension(ThemeResourceKind.FontSizeLarge).ProvideValue(context);
            context.ProvideTargetProperty = null;
            SetOrBind(nameText, TextBlock.FontSizeProperty, fontSize, BindingPriority.Template);
            nameText.Bind(TextBlock.TextProperty, new TemplateBinding(RecentDocumentItem.DocumentNameProperty).ProvideValue());
            nameText.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis, BindingPriority.Template);
            context.PopParent();
            ((ISupportInitialize)nameText).EndInit();

            var locationText = new TextBlock();
            ((ISupportInitialize)locationText).BeginInit();
            textPanel.Children.Add(locationText);
            context.PushParent(locationText);
            var locationBinding = new TemplateBinding(RecentDocumentItem.LocationProperty);
            context.PushParent(locationBinding);
            context.ProvideTargetProperty = typeof(TemplateBinding).GetProperty(nameof(TemplateBinding.Converter));
            object locationConverter = new StaticResourceExtension("DisplayLocationConverter").ProvideValue(context);
            context.ProvideTargetProperty = null;
            locationBinding.Converter = (IValueConverter)locationConverter;
            context.PopParent();
            locationText.Bind(TextBlock.TextProperty, locationBinding.ProvideValue());
            locationText.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis, BindingPriority.Template);
            context.PopParent();
            ((ISupportInitialize)locationText).EndInit();

            context.PopParent();
            ((ISupportInitialize)textPanel).EndInit();
            context.PopParent();
            ((ISupportInitialize)measureAdjuster).EndInit();

            var dateTimeText = new TextBlock();
            ((ISupportInitialize)dateTimeText).BeginInit();
            grid.Children.Add(dateTimeText);
            context.PushParent(dateTimeText);
            dateTimeText.SetValue(Grid.ColumnProperty, 2, BindingPriority.Template);
            dateTimeText.SetValue(Layoutable.MarginProperty, new Thickness(7d, 0d, 7d, 0d), BindingPriority.Template);
            var dateTimeBindingExtension = new CompiledBindingExtension
            {
                Path = new CompiledBindingPathBuilder()
                    .TemplatedParent()
                    .Property(RecentDocumentItem.LastOpenedDateTimeProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                    .Build(),
                StringFormat = "{0:g}"
            };
            context.ProvideTargetProperty = TextBlock.TextProperty;
            CompiledBinding dateTimeBinding = dateTimeBindingExtension.ProvideValue(context);
            context.ProvideTargetProperty = null;
            dateTimeText.Bind(TextBlock.TextProperty, dateTimeBinding);
            dateTimeText.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis, BindingPriority.Template);
            dateTimeText.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            context.PopParent();
            ((ISupportInitialize)dateTimeText).EndInit();

            var pinButton = new Button();
            ((ISupportInitialize)pinButton).BeginInit();
            grid.Children.Add(pinButton);
            context.PushParent(pinButton);
            pinButton.Name = "pinButton";
            context.AvaloniaNameScope.Register("pinButton", pinButton);
            pinButton.SetValue(Grid.ColumnProperty, 3, BindingPriority.Template);

            var commandBindingExtension = new CompiledBindingExtension(new CompiledBindingPathBuilder()
                .Ancestor(typeof(RecentDocumentItem), 0)
                .Property(new ClrPropertyInfo("PinCommand", item => ((RecentDocumentItem)item).PinCommand, null, typeof(ICommand)), PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                .Build());
            context.ProvideTargetProperty = Button.CommandProperty;
            CompiledBinding commandBinding = commandBindingExtension.ProvideValue(context);
            context.ProvideTargetProperty = null;
            pinButton.Bind(Button.CommandProperty, commandBinding);

            var commandParameterBindingExtension = new CompiledBindingExtension(new CompiledBindingPathBuilder()
                .Ancestor(typeof(RecentDocumentItem), 0)
                .Build());
            context.ProvideTargetProperty = Button.CommandParameterProperty;
            CompiledBinding commandParameterBinding = commandParameterBindingExtension.ProvideValue(context);
            context.ProvideTargetProperty = null;
            SetOrBind(pinButton, Button.CommandParameterProperty, commandParameterBinding, BindingPriority.Template);

            pinButton.Bind(StyledElement.ThemeProperty, new TemplateBinding(RecentDocumentItem.PinButtonThemeProperty).ProvideValue());
            context.PopParent();
            ((ISupportInitialize)pinButton).EndInit();

            context.PopParent();
            ((ISupportInitialize)grid).EndInit();
            context.PopParent();
            ((ISupportInitialize)border).EndInit();

            var separator = new Rectangle();
            ((ISupportInitialize)separator).BeginInit();
            rootPanel.Children.Add(separator);
            context.PushParent(separator);
            separator.SetValue(Layoutable.HeightProperty, 1d, BindingPriority.Template);
            context.ProvideTargetProperty = Shape.FillProperty;
            object separatorFill = new ThemeResourceExtension(ThemeResourceKind.BorderThinColor).ProvideValue(context);
            context.ProvideTargetProperty = null;
            SetOrBind(separator, Shape.FillProperty, separatorFill, BindingPriority.Template);
            context.PopParent();
            ((ISupportInitialize)separator).EndInit();

            context.PopParent();
            ((ISupportInitialize)rootPanel).EndInit();
            return rootPanel;
        }

        public static unsafe object BuildWindowTitleBarTheme(IServiceProvider serviceProvider)
        {
            var context = CreateContext(serviceProvider);
            var theme = new ControlTheme();
            context.PushParent(theme);
            theme.TargetType = typeof(WindowTitleBar);
            context.ProvideTargetProperty = typeof(ControlTheme).GetProperty(nameof(ControlTheme.BasedOn));
            object basedOn = new StaticResourceExtension(typeof(WindowTitleBar)).ProvideValue(context);
            context.ProvideTargetProperty = null;
            theme.BasedOn = (ControlTheme)basedOn;

            var leftContentSetter = new Setter();
            context.PushParent(leftContentSetter);
            leftContentSetter.Property = ChromedTitleBar.LeftContentTemplateProperty;
            var leftContentTemplate = new DataTemplate();
            context.PushParent(leftContentTemplate);
            leftContentTemplate.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_179, context);
            context.PopParent();
            leftContentSetter.Value = leftContentTemplate;
            context.PopParent();
            theme.Add(leftContentSetter);
            context.PopParent();
            return theme;
        }

        private static void SetOrBind(AvaloniaObject target, AvaloniaProperty property, object value, BindingPriority priority)
        {
            if (value is BindingBase binding)
                target.Bind(property, binding);
            else
                target.SetValue(property, value, priority);
        }
    }
}
