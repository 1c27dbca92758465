/*
 * Builds the control theme for TaskTabItem and the visual tree that its template creates.
 * BuildTheme adds base setters for background, border, corner radius, alignment and padding, then
 * nested styles for the selected, pointer-over, focus-within and disabled states. The template
 * setter stores a factory that points at BuildTemplateContent. That method builds the Border,
 * StackPanel, icon and label tree later, when the template is applied. Both methods keep a context
 * parent stack with matched Push/Pop pairs. Around every markup extension's ProvideValue they set
 * ProvideTargetProperty and then clear it again.
 */
using CompiledAvaloniaXaml;

public partial class CompiledXamlBuilders {
    /// <summary>
    /// Holds static builder methods that take an IServiceProvider and return an object. BuildTheme
    /// refers to BuildTemplateContent by function pointer, so that signature must stay as it is.
    /// </summary>
    private class BarMenuBuilders {
        /// <summary>
        /// Marked unsafe only because it takes the address of BuildTemplateContent for the deferred
        /// template factory. It returns the finished ControlTheme as object.
        /// </summary>
        public static unsafe object BuildTheme(global::System.IServiceProvider serviceProvider) {
            // The context tracks the object being filled through its parent stack. Markup
            // extensions read that stack through the context when their ProvideValue is called.
            XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(serviceProvider);
            global::Avalonia.Styling.ControlTheme theme = new global::Avalonia.Styling.ControlTheme();
            // The theme is the outermost parent. It is popped just before the return, after every
            // nested push has been matched by a pop.
            context.PushParent(theme);
            // Limits the theme to TaskTabItem. The ControlTemplate below repeats the same target
            // type.
            theme.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.TaskTabItem);
            ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter{
                // Background and BorderBrush are both given the same literal brush value, so in
                // the default state the border shows no separate colour. The state styles below
                // replace both properties together.
                Property = (global::Avalonia.AvaloniaProperty)global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty,
                Value = (object)(new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215U))
            });
            ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter{
                Property = (global::Avalonia.AvaloniaProperty)global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty,
                Value = (object)(new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215U))
            });
            ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter{
                // No state style changes this uniform thickness of 1. Only the brushes differ
                // between states, so switching states does not move the content.
                Property = (global::Avalonia.AvaloniaProperty)global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty,
                Value = (object)(new global::Avalonia.Thickness(1D, 1D, 1D, 1D))
            });

            // Setters whose value comes from a markup extension are built step by step instead of
            // with an initializer. This keeps the setter on the parent stack while its value is
            // computed.
            global::Avalonia.Styling.Setter cornerRadiusSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(cornerRadiusSetter);
            // The property is assigned before ProvideValue runs, so the setter already names its
            // target while the extension is evaluated.
            cornerRadiusSetter.Property = (global::Avalonia.AvaloniaProperty)global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty;
            global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledCornerRadiusExtension cornerRadiusExtension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledCornerRadiusExtension("1");
            // The target property is set only for the length of one ProvideValue call and is reset
            // to null right after. This keeps later extensions from seeing a stale target.
            context.ProvideTargetProperty = XamlIlHelpers.ic();
            object cornerRadius = cornerRadiusExtension.ProvideValue((global::System.IServiceProvider)context);
            context.ProvideTargetProperty = null;
            // Whatever object the extension returns is stored unchanged as the setter value.
            cornerRadiusSetter.Value = cornerRadius;
            // The setter is popped before it is added to the theme, so the theme is back on top of
            // the parent stack for the next setter.
            context.PopParent();
            ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)cornerRadiusSetter);

            ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter{
                // Both content alignments stretch, so the template's inner tree fills the whole
                // area inside the border.
                Property = (global::Avalonia.AvaloniaProperty)global::Avalonia.Controls.ContentControl.HorizontalContentAlignmentProperty,
                Value = (object)(global::Avalonia.Layout.HorizontalAlignment.Stretch)
            });

            global::Avalonia.Styling.Setter paddingSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(paddingSetter);
            paddingSetter.Property = (global::Avalonia.AvaloniaProperty)global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty;
            // The padding comes from text that ScaledThicknessExtension turns into a value. The
            // template binds the MeasureAdjuster's Margin to Padding, so this value becomes the
            // space between the border and the icon and label.
            global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledThicknessExtension paddingExtension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledThicknessExtension("0.5+8,0.5+4");
            context.ProvideTargetProperty = XamlIlHelpers.ic();
            object padding = paddingExtension.ProvideValue((global::System.IServiceProvider)context);
            context.ProvideTargetProperty = null;
            paddingSetter.Value = padding;
            context.PopParent();
            ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)paddingSetter);

            ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter{
                Property = (global::Avalonia.AvaloniaProperty)global::Avalonia.Controls.ContentControl.VerticalContentAlignmentProperty,
                Value = (object)(global::Avalonia.Layout.VerticalAlignment.Stretch)
            });

            // The template setter has nested pushes: the setter first, then the ControlTemplate.
            // They are popped in reverse order.
            global::Avalonia.Styling.Setter templateSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(templateSetter);
            templateSetter.Property = (global::Avalonia.AvaloniaProperty)global::Avalonia.Controls.Primitives.TemplatedControl.TemplateProperty;
            global::Avalonia.Markup.Xaml.Templates.ControlTemplate template = new global::Avalonia.Markup.Xaml.Templates.ControlTemplate();
            context.PushParent(template);
            template.TargetType = typeof(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.TaskTabItem);
            // The content is not built here. DeferredTransformationFactoryV3 receives a pointer to
            // BuildTemplateContent together with this context, so the controls are created when
            // the template is applied rather than when the theme is built.
            template.Content = (object)(global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<global::Avalonia.Controls.Control>((global::System.IntPtr)(delegate*<global::System.IServiceProvider, object>)(&BuildTemplateContent), (global::System.IServiceProvider)context));
            context.PopParent();
            templateSetter.Value = (object)(template);
            // This pop matches the push of templateSetter, so the theme is the current parent
            // again.
            context.PopParent();
            ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.SetterBase)templateSetter);

            // Each state style is a Style nested in the theme. It holds its own setters for
            // Background and BorderBrush, which override the base setters while its selector
            // matches.
            global::Avalonia.Styling.Style selectedStyle = new global::Avalonia.Styling.Style();
            context.PushParent(selectedStyle);
            // Nesting(null) refers to the themed TaskTabItem itself, and Class with ":selected"
            // matches that pseudo-class on it.
            selectedStyle.Selector = (global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":selected"));
            global::Avalonia.Styling.Setter selectedBackgroundSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(selectedBackgroundSetter);
            selectedBackgroundSetter.Property = (global::Avalonia.AvaloniaProperty)global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
            // The brush is looked up by a ThemeResourceKind value instead of being written as a
            // literal, so the colour comes from the current theme's resources.
            global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension selectedBackgroundExtension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.TaskTabItemSelectedBackground);
            context.ProvideTargetProperty = XamlIlHelpers.ic();
            object selectedBackground = selectedBackgroundExtension.ProvideValue((global::System.IServiceProvider)context);
            context.ProvideTargetProperty = null;
            selectedBackgroundSetter.Value = selectedBackground;
            context.PopParent();
            ((global::Avalonia.Styling.StyleBase)selectedStyle).Add((global::Avalonia.Styling.SetterBase)selectedBackgroundSetter);
            global::Avalonia.Styling.Setter selectedBorderSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(selectedBorderSetter);
            selectedBorderSetter.Property = (global::Avalonia.AvaloniaProperty)global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty;
            global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension selectedBorderExtension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.TaskTabItemSelectedBorder);
            context.ProvideTargetProperty = XamlIlHelpers.ic();
            object selectedBorder = selectedBorderExtension.ProvideValue((global::System.IServiceProvider)context);
            context.ProvideTargetProperty = null;
            selectedBorderSetter.Value = selectedBorder;
            context.PopParent();
            ((global::Avalonia.Styling.StyleBase)selectedStyle).Add((global::Avalonia.Styling.SetterBase)selectedBorderSetter);
            // Pops the selected style before it is added, so the theme is again the current
            // parent.
            context.PopParent();
            ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.IStyle)selectedStyle);

            // The pointer-over style is added after the selected style. When a selected tab is
            // hovered, both styles match, and the later one supplies Background and BorderBrush.
            global::Avalonia.Styling.Style hoverStyle = new global::Avalonia.Styling.Style();
            context.PushParent(hoverStyle);
            // Same selector shape as the selected style, but it matches the ":pointerover"
            // pseudo-class.
            hoverStyle.Selector = (global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":pointerover"));
            global::Avalonia.Styling.Setter hoverBackgroundSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(hoverBackgroundSetter);
            hoverBackgroundSetter.Property = (global::Avalonia.AvaloniaProperty)global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
            // Hover uses its own resource kinds, separate from the selected kinds.
            global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension hoverBackgroundExtension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.TaskTabItemHoveredBackground);
            context.ProvideTargetProperty = XamlIlHelpers.ic();
            object hoverBackground = hoverBackgroundExtension.ProvideValue((global::System.IServiceProvider)context);
            context.ProvideTargetProperty = null;
            hoverBackgroundSetter.Value = hoverBackground;
            context.PopParent();
            ((global::Avalonia.Styling.StyleBase)hoverStyle).Add((global::Avalonia.Styling.SetterBase)hoverBackgroundSetter);
            global::Avalonia.Styling.Setter hoverBorderSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(hoverBorderSetter);
            hoverBorderSetter.Property = (global::Avalonia.AvaloniaProperty)global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty;
            global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension hoverBorderExtension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.TaskTabItemHoveredBorder);
            context.ProvideTargetProperty = XamlIlHelpers.ic();
            object hoverBorder = hoverBorderExtension.ProvideValue((global::System.IServiceProvider)context);
            context.ProvideTargetProperty = null;
            hoverBorderSetter.Value = hoverBorder;
            context.PopParent();
            ((global::Avalonia.Styling.StyleBase)hoverStyle).Add((global::Avalonia.Styling.SetterBase)hoverBorderSetter);
            context.PopParent();
            ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.IStyle)hoverStyle);

            // The focus-within style reuses the selected resource kinds, so a tab that holds
            // keyboard focus, or has a focused descendant, looks the same as a selected one. It
            // comes last of the three state styles, so it wins over hover when both match.
            global::Avalonia.Styling.Style focusStyle = new global::Avalonia.Styling.Style();
            context.PushParent(focusStyle);
            // ":focus-within" matches when focus is on the tab item or on anything inside it.
            focusStyle.Selector = (global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":focus-within"));
            global::Avalonia.Styling.Setter focusBackgroundSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(focusBackgroundSetter);
            focusBackgroundSetter.Property = (global::Avalonia.AvaloniaProperty)global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty;
            // The same kind as the selected background. Changing one without the other makes
            // focused and selected tabs look different.
            global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension focusBackgroundExtension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.TaskTabItemSelectedBackground);
            context.ProvideTargetProperty = XamlIlHelpers.ic();
            object focusBackground = focusBackgroundExtension.ProvideValue((global::System.IServiceProvider)context);
            context.ProvideTargetProperty = null;
            focusBackgroundSetter.Value = focusBackground;
            context.PopParent();
            ((global::Avalonia.Styling.StyleBase)focusStyle).Add((global::Avalonia.Styling.SetterBase)focusBackgroundSetter);
            global::Avalonia.Styling.Setter focusBorderSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(focusBorderSetter);
            focusBorderSetter.Property = (global::Avalonia.AvaloniaProperty)global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty;
            global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension focusBorderExtension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.TaskTabItemSelectedBorder);
            context.ProvideTargetProperty = XamlIlHelpers.ic();
            object focusBorder = focusBorderExtension.ProvideValue((global::System.IServiceProvider)context);
            context.ProvideTargetProperty = null;
            focusBorderSetter.Value = focusBorder;
            context.PopParent();
            ((global::Avalonia.Styling.StyleBase)focusStyle).Add((global::Avalonia.Styling.SetterBase)focusBorderSetter);
            context.PopParent();
            ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.IStyle)focusStyle);

            // This style reaches into the template instead of styling the tab item itself. Its
            // selector reads as the nested item with ":disabled", then through its template to a
            // TextBlock named "label".
            global::Avalonia.Styling.Style disabledLabelStyle = new global::Avalonia.Styling.Style();
            context.PushParent(disabledLabelStyle);
            // The selector depends on the name "label" that BuildTemplateContent registers for the
            // TextBlock. Renaming that element or changing its type stops this style from
            // matching.
            disabledLabelStyle.Selector = (global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Nesting(null), ":disabled")), typeof(global::Avalonia.Controls.TextBlock)), "label"));
            global::Avalonia.Styling.Setter disabledForegroundSetter = new global::Avalonia.Styling.Setter();
            context.PushParent(disabledForegroundSetter);
            disabledForegroundSetter.Property = (global::Avalonia.AvaloniaProperty)global::Avalonia.Controls.Documents.TextElement.ForegroundProperty;
            // Only the label's foreground changes when the item is disabled. The icon's disabled
            // look comes from the DynamicImage style in the template.
            global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension disabledForegroundExtension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ControlDisabledText);
            context.ProvideTargetProperty = XamlIlHelpers.ic();
            object disabledForeground = disabledForegroundExtension.ProvideValue((global::System.IServiceProvider)context);
            context.ProvideTargetProperty = null;
            disabledForegroundSetter.Value = disabledForeground;
            context.PopParent();
            ((global::Avalonia.Styling.StyleBase)disabledLabelStyle).Add((global::Avalonia.Styling.SetterBase)disabledForegroundSetter);
            context.PopParent();
            ((global::Avalonia.Styling.StyleBase)theme).Add((global::Avalonia.Styling.IStyle)disabledLabelStyle);
            // The final pop matches the push of the theme at the start of the method, which leaves
            // the parent stack as it was on entry.
            context.PopParent();
            return theme;
        }

        /// <summary>
        /// Builds, for one templated item, a Border that contains a MeasureAdjuster, then a
        /// horizontal StackPanel, then the icon presenter and the label. It is reached through the
        /// deferred factory set in BuildTheme and returns the Border.
        /// </summary>
        public static object BuildTemplateContent(global::System.IServiceProvider serviceProvider) {
            // Creates its own context from the service provider that the deferred factory passes
            // in. It does not use the context from BuildTheme.
            XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(serviceProvider);
            // The root Border is set as IntermediateRoot before any children are added. The rest
            // of the tree is then attached to this root while it is built.
            context.IntermediateRoot = new global::Avalonia.Controls.Border();
            object root = context.IntermediateRoot;
            ((global::System.ComponentModel.ISupportInitialize)(root)).BeginInit();
            global::Avalonia.Controls.Border border = (global::Avalonia.Controls.Border)root;
            context.PushParent(border);
            // The name is set and registered in the context's name scope, so the element can be
            // found as "border" within the template.
            border.Name = "border";
            context.AvaloniaNameScope
                .Register("border", border);
            // These four template bindings forward Background, BorderBrush, BorderThickness and
            // CornerRadius from the tab item to the Border. This is how the theme's base setters
            // and state styles become visible.
            border.Bind(global::Avalonia.Controls.Border.BackgroundProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
            border.Bind(global::Avalonia.Controls.Border.BorderBrushProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
            border.Bind(global::Avalonia.Controls.Border.BorderThicknessProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
            border.Bind(global::Avalonia.Controls.Border.CornerRadiusProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());

            global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster measureAdjuster = new global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster();
            ((global::System.ComponentModel.ISupportInitialize)(measureAdjuster)).BeginInit();
            // The MeasureAdjuster is the Border's only child and holds all of the remaining
            // content.
            border.Child = (global::Avalonia.Controls.Control)measureAdjuster;
            context.PushParent(measureAdjuster);
            // The Margin is bound to the tab item's Padding, so the padding setter in BuildTheme
            // controls the inset here.
            measureAdjuster.Bind(global::Avalonia.Layout.Layoutable.MarginProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());
            // VerticalRoundMode is set at Template priority, so a local value on this element
            // would take precedence over it.
            measureAdjuster.SetValue(global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster.VerticalRoundModeProperty, global::QuaneniaSoftware.RoundMode.PixelSnapRendering, global::Avalonia.Data.BindingPriority.Template);

            global::Avalonia.Controls.StackPanel stackPanel = new global::Avalonia.Controls.StackPanel();
            ((global::System.ComponentModel.ISupportInitialize)(stackPanel)).BeginInit();
            measureAdjuster.Child = (global::Avalonia.Controls.Control)stackPanel;
            context.PushParent(stackPanel);
            // Horizontal orientation puts the icon to the left of the label.
            stackPanel.SetValue(global::Avalonia.Controls.StackPanel.OrientationProperty, global::Avalonia.Layout.Orientation.Horizontal, global::Avalonia.Data.BindingPriority.Template);

            global::Avalonia.Controls.Controls imageChildren = stackPanel.Children;
            // The icon presenter is never pushed as a parent. None of its values come from a
            // markup extension that reads the parent stack.
            global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IconPresenter image = new global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IconPresenter();
            ((global::System.ComponentModel.ISupportInitialize)(image)).BeginInit();
            imageChildren.Add((global::Avalonia.Controls.Control)image);
            image.Name = "image";
            context.AvaloniaNameScope
                .Register("image", image);
            // Fixed at 32 by 32 and centred vertically, so the row height does not depend on the
            // size of the icon that is supplied.
            image.SetValue(global::Avalonia.Layout.Layoutable.WidthProperty, 32D, global::Avalonia.Data.BindingPriority.Template);
            image.SetValue(global::Avalonia.Layout.Layoutable.HeightProperty, 32D, global::Avalonia.Data.BindingPriority.Template);
            image.SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
            // The tab item's LargeIcon is bound into the presenter at Template priority.
            XamlDynamicSetters.jm(image, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.TaskTabItem.LargeIconProperty).ProvideValue());
            // Styles in the presenter's own Styles collection apply to matching descendants. Here
            // an Image inside it gets Uniform stretch with DownOnly direction. For example, a 64
            // by 64 bitmap shrinks to 32 by 32, while a 16 by 16 one stays 16 by 16 and is never
            // enlarged.
            global::Avalonia.Styling.Styles imageStyles = ((global::Avalonia.StyledElement)image).Styles;
            global::Avalonia.Styling.Style bitmapStyle = new global::Avalonia.Styling.Style{
                Selector = (global::Avalonia.Styling.Selectors.Is<global::Avalonia.Controls.Image>(null))
            };
            ((global::Avalonia.Styling.StyleBase)bitmapStyle).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter{
                Property = (global::Avalonia.AvaloniaProperty)global::Avalonia.Controls.Image.StretchProperty,
                Value = (object)(global::Avalonia.Media.Stretch.Uniform)
            });
            ((global::Avalonia.Styling.StyleBase)bitmapStyle).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter{
                Property = (global::Avalonia.AvaloniaProperty)global::Avalonia.Controls.Image.StretchDirectionProperty,
                Value = (object)(global::Avalonia.Media.StretchDirection.DownOnly)
            });
            imageStyles.Add((global::Avalonia.Styling.IStyle)bitmapStyle);
            // The same Styles collection is fetched again and receives a second style. A
            // DynamicImage inside the presenter gets a DisabledOpacity of 0.4.
            global::Avalonia.Styling.Styles dynamicImageStyles = ((global::Avalonia.StyledElement)image).Styles;
            global::Avalonia.Styling.Style dynamicImageStyle = new global::Avalonia.Styling.Style{
                Selector = (global::Avalonia.Styling.Selectors.Is<global::QuaneniaSoftware.UI.Avalonia.Controls.DynamicImage>(null))
            };
            ((global::Avalonia.Styling.StyleBase)dynamicImageStyle).Add((global::Avalonia.Styling.SetterBase)new global::Avalonia.Styling.Setter{
                Property = (global::Avalonia.AvaloniaProperty)global::QuaneniaSoftware.UI.Avalonia.Controls.DynamicImage.DisabledOpacityProperty,
                Value = (object)(0.4D)
            });
            dynamicImageStyles.Add((global::Avalonia.Styling.IStyle)dynamicImageStyle);
            ((global::System.ComponentModel.ISupportInitialize)(image)).EndInit();

            global::Avalonia.Controls.Controls labelChildren = stackPanel.Children;
            global::Avalonia.Controls.TextBlock label = new global::Avalonia.Controls.TextBlock();
            ((global::System.ComponentModel.ISupportInitialize)(label)).BeginInit();
            // The label is added to the panel before its properties are set. It follows the icon,
            // so it appears to the right of it.
            labelChildren.Add((global::Avalonia.Controls.Control)label);
            // Unlike the icon, the label is pushed as a parent, because both its margin and its
            // font size come from markup extensions.
            context.PushParent(label);
            label.Name = "label";
            context.AvaloniaNameScope
                .Register("label", label);
            // The margin text gives a left gap between the icon and the label and a small right
            // gap.
            global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledThicknessExtension marginExtension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledThicknessExtension("0.5+8,0,0.5+2,0");
            // Here ProvideTargetProperty names the real property, MarginProperty, because the
            // value goes straight onto a control instead of into a Setter.
            context.ProvideTargetProperty = global::Avalonia.Layout.Layoutable.MarginProperty;
            object margin = marginExtension.ProvideValue((global::System.IServiceProvider)context);
            context.ProvideTargetProperty = null;
            XamlDynamicSetters.jj(label, global::Avalonia.Data.BindingPriority.Template, margin);
            // The text comes from the tab item's Label. CharacterEllipsis trims text that does not
            // fit and ends it with an ellipsis.
            label.Bind(global::Avalonia.Controls.TextBlock.TextProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.TaskTabItem.LabelProperty).ProvideValue());
            label.SetValue(global::Avalonia.Controls.TextBlock.TextTrimmingProperty, global::Avalonia.Media.TextTrimming.CharacterEllipsis, global::Avalonia.Data.BindingPriority.Template);
            label.SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
            // The font size is looked up as a theme resource. ProvideTargetProperty is set to
            // FontSizeProperty only for the length of this call.
            global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension fontSizeExtension = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.DynamicFontSizeMedium);
            context.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.FontSizeProperty;
            object fontSize = fontSizeExtension.ProvideValue((global::System.IServiceProvider)context);
            context.ProvideTargetProperty = null;
            XamlDynamicSetters.jq(label, global::Avalonia.Data.BindingPriority.Template, fontSize);
            // The pops unwind in reverse order of the pushes: label, StackPanel, MeasureAdjuster,
            // then Border. Each comes just before or after that control's EndInit.
            context.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)(label)).EndInit();
            context.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)(stackPanel)).EndInit();
            context.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)(measureAdjuster)).EndInit();
            context.PopParent();
            ((global::System.ComponentModel.ISupportInitialize)(root)).EndInit();
            // The finished Border is returned as the template's content.
            return root;
        }
    }
}
