/*
 * Builds the visual tree for an editable combo box in a bar: a DataValidationErrors root holds a
 * Border whose background, brush, thickness and corner radius follow the templated control.
 * Inside, a MeasureAdjuster wraps a three-column Grid: an inline icon, a text box with a
 * placeholder drawn over it, and a drop-down button. The context's parent stack is pushed before
 * each nested element is configured and popped afterwards, so markup extensions resolved in
 * between see the right ancestors. Each element that is opened with BeginInit is closed with
 * EndInit, innermost first, before the root is returned.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace CompiledAvaloniaXaml
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public partial class dw
    {
        private partial class XamlClosure_1
        {
            /// <summary>
            /// Returns the DataValidationErrors root as an object. The named parts border, image,
            /// PART_TextBox, placeholder and PART_DropDownButton are registered in the context's
            /// name scope while the tree is built.
            /// </summary>
            public static global::System.Object  Build_137(global::System.IServiceProvider p)
            {
                // The context is typed over Styles and carries the parent stack, the name scope
                // and the target property that the markup extensions below read through the
                // IServiceProvider cast.
                XamlIlContext.Context<global::Avalonia.Styling.Styles> context = CreateContext(p);
                // The root is stored as IntermediateRoot before any child exists, so extensions
                // resolved during construction can reach it through the context.
                context.IntermediateRoot = new global::Avalonia.Controls.DataValidationErrors();
                var __xaml_File = context.IntermediateRoot;
                (__xaml_File as global::System.ComponentModel.ISupportInitialize).BeginInit();
                var __root = __xaml_File as global::Avalonia.Controls.DataValidationErrors;
                // This push is balanced by the final PopParent just before the root's EndInit;
                // every later push is matched by a pop inside this method.
                context.PushParent(__root);

                // The Border draws the frame for the whole control, which is why the embedded text
                // box further down has its own border thickness set to zero.
                var __border = new global::Avalonia.Controls.Border();
                (__border as global::System.ComponentModel.ISupportInitialize).BeginInit();
                __root.Content = __border;
                context.PushParent(__border);
                __border.Name = "border";
                // Registration makes the element findable by name from the templated control, in
                // addition to setting its Name property.
                context.AvaloniaNameScope.Register("border", __border);
                ((Avalonia.AvaloniaObject)__border).Bind(global::Avalonia.Controls.Border.BackgroundProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty).ProvideValue());
                ((Avalonia.AvaloniaObject)__border).Bind(global::Avalonia.Controls.Border.BorderBrushProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderBrushProperty).ProvideValue());
                ((Avalonia.AvaloniaObject)__border).Bind(global::Avalonia.Controls.Border.BorderThicknessProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty).ProvideValue());
                ((Avalonia.AvaloniaObject)__border).Bind(global::Avalonia.Controls.Border.CornerRadiusProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty).ProvideValue());

                // The outer MeasureAdjuster receives the Grid as its single child and has only its
                // vertical rounding mode set, to MeasuredToAvailable.
                var __MeasureAdjuster = new global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster();
                (__MeasureAdjuster as global::System.ComponentModel.ISupportInitialize).BeginInit();
                __border.Child = __MeasureAdjuster;
                context.PushParent(__MeasureAdjuster);
                ((Avalonia.AvaloniaObject)__MeasureAdjuster).SetValue(global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster.VerticalRoundModeProperty, global::QuaneniaSoftware.RoundMode.MeasuredToAvailable, global::Avalonia.Data.BindingPriority.Template);

                // Grid columns are Auto, Star, Auto: icon, text, button. The text column takes
                // whatever width remains after the two Auto columns are measured.
                var __Grid = new global::Avalonia.Controls.Grid();
                (__Grid as global::System.ComponentModel.ISupportInitialize).BeginInit();
                __MeasureAdjuster.Child = __Grid;
                context.PushParent(__Grid);

                // With an Auto width, this column sizes to the icon. When InlineIcon is null the
                // icon is hidden and the column collapses to zero, so the text starts at the left
                // edge.
                var __ColumnDefinition = new global::Avalonia.Controls.ColumnDefinition();
                ((Avalonia.AvaloniaObject)__ColumnDefinition).SetValue(global::Avalonia.Controls.ColumnDefinition.WidthProperty, new global::Avalonia.Controls.GridLength(0, global::Avalonia.Controls.GridUnitType.Auto), global::Avalonia.Data.BindingPriority.Template);
                __Grid.ColumnDefinitions.Add(__ColumnDefinition);

                var __ColumnDefinition_1 = new global::Avalonia.Controls.ColumnDefinition();
                ((Avalonia.AvaloniaObject)__ColumnDefinition_1).SetValue(global::Avalonia.Controls.ColumnDefinition.WidthProperty, new global::Avalonia.Controls.GridLength(1, global::Avalonia.Controls.GridUnitType.Star), global::Avalonia.Data.BindingPriority.Template);
                __Grid.ColumnDefinitions.Add(__ColumnDefinition_1);

                // The third column is pushed as a parent because a markup extension has to be
                // resolved against it for MinWidth. No other column needs one.
                var __ColumnDefinition_2 = new global::Avalonia.Controls.ColumnDefinition();
                context.PushParent(__ColumnDefinition_2);
                ((Avalonia.AvaloniaObject)__ColumnDefinition_2).SetValue(global::Avalonia.Controls.ColumnDefinition.WidthProperty, new global::Avalonia.Controls.GridLength(0, global::Avalonia.Controls.GridUnitType.Auto), global::Avalonia.Data.BindingPriority.Template);
                // The target property is set just before ProvideValue and reset to default right
                // after. This way an extension can see which property it is producing a value for,
                // and a later extension never sees a stale target.
                context.ProvideTargetProperty = Avalonia.Controls.ColumnDefinition.MinWidthProperty;
                var __minWidth = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledDoubleExtension("1.2+16").ProvideValue((System.IServiceProvider) context);
                context.ProvideTargetProperty = default;
                XamlDynamicSetters.jk(__ColumnDefinition_2, global::Avalonia.Data.BindingPriority.Template, __minWidth);
                context.PopParent();
                __Grid.ColumnDefinitions.Add(__ColumnDefinition_2);

                // The icon presenter sets no Grid.Column, so it uses the default column 0, the
                // first Auto column.
                var __IconPresenter = new global::QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IconPresenter();
                (__IconPresenter as global::System.ComponentModel.ISupportInitialize).BeginInit();
                __Grid.Children.Add(__IconPresenter);
                context.PushParent(__IconPresenter);
                // The name scope entry is image, which differs from the variable name; lookups
                // must use image.
                __IconPresenter.Name = "image";
                context.AvaloniaNameScope.Register("image", __IconPresenter);
                context.ProvideTargetProperty = Avalonia.Layout.Layoutable.MarginProperty;
                var __iconMargin = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ScaledThicknessExtension("1,0,0,0").ProvideValue((System.IServiceProvider) context);
                context.ProvideTargetProperty = default;
                XamlDynamicSetters.jj(__IconPresenter, global::Avalonia.Data.BindingPriority.Template, __iconMargin);
                ((Avalonia.AvaloniaObject)__IconPresenter).SetValue(global::Avalonia.Layout.Layoutable.WidthProperty, 16d, global::Avalonia.Data.BindingPriority.Template);
                ((Avalonia.AvaloniaObject)__IconPresenter).SetValue(global::Avalonia.Layout.Layoutable.HeightProperty, 16d, global::Avalonia.Data.BindingPriority.Template);
                ((Avalonia.AvaloniaObject)__IconPresenter).SetValue(global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty, global::Avalonia.Layout.HorizontalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
                ((Avalonia.AvaloniaObject)__IconPresenter).SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
                ((Avalonia.AvaloniaObject)__IconPresenter).Bind(global::Avalonia.Visual.IsVisibleProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarComboBox.InlineIconProperty) { Converter = global::Avalonia.Data.Converters.ObjectConverters.IsNotNull } .ProvideValue());
                XamlDynamicSetters.jm(__IconPresenter, global::Avalonia.Data.BindingPriority.Template, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarComboBox.InlineIconProperty).ProvideValue());
                // Styles scoped to the presenter make a contained Image scale uniformly and only
                // down, never up. A large bitmap shrinks to fit the 16 by 16 box, while a smaller
                // one keeps its size.
                var __Style = new global::Avalonia.Styling.Style(_ => _.Is<global::Avalonia.Controls.Image>()) { Setters = { new global::Avalonia.Styling.Setter(global::Avalonia.Controls.Image.StretchProperty, global::Avalonia.Media.Stretch.Uniform), new global::Avalonia.Styling.Setter(global::Avalonia.Controls.Image.StretchDirectionProperty, global::Avalonia.Media.StretchDirection.DownOnly) } };
                __IconPresenter.Styles.Add(__Style);
                // A DynamicImage inside the presenter gets a DisabledOpacity of 0.4.
                var __Style_1 = new global::Avalonia.Styling.Style(_ => _.Is<global::QuaneniaSoftware.UI.Avalonia.Controls.DynamicImage>()) { Setters = { new global::Avalonia.Styling.Setter(global::QuaneniaSoftware.UI.Avalonia.Controls.DynamicImage.DisabledOpacityProperty, 0.4d) } };
                __IconPresenter.Styles.Add(__Style_1);
                // The presenter is popped before its EndInit, matching the push made right after
                // it was added to the grid.
                context.PopParent();
                (__IconPresenter as global::System.ComponentModel.ISupportInitialize).EndInit();

                // The text box is never pushed as a parent because no markup extension is resolved
                // against it. Every value below is a direct set or a TemplateBinding.
                var __TextBox = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarComboBoxEmbeddedTextBox();
                (__TextBox as global::System.ComponentModel.ISupportInitialize).BeginInit();
                // The text box is added to the Grid before the placeholder wrapper, so the
                // placeholder is drawn on top of it in the same column.
                __Grid.Children.Add(__TextBox);
                // PART_TextBox is the part name by which the templated control looks up its text
                // input.
                __TextBox.Name = "PART_TextBox";
                context.AvaloniaNameScope.Register("PART_TextBox", __TextBox);
                ((Avalonia.AvaloniaObject)__TextBox).SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 1, global::Avalonia.Data.BindingPriority.Template);
                ((Avalonia.AvaloniaObject)__TextBox).SetValue(global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty, new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(16777215u), global::Avalonia.Data.BindingPriority.Template);
                ((Avalonia.AvaloniaObject)__TextBox).SetValue(global::Avalonia.Controls.Primitives.TemplatedControl.BorderThicknessProperty, new global::Avalonia.Thickness(0, 0, 0, 0), global::Avalonia.Data.BindingPriority.Template);
                ((Avalonia.AvaloniaObject)__TextBox).SetValue(global::Avalonia.Controls.Control.FocusAdornerProperty, default, global::Avalonia.Data.BindingPriority.Template);
                ((Avalonia.AvaloniaObject)__TextBox).Bind(global::Avalonia.Controls.TextBox.IsReadOnlyProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarComboBox.IsReadOnlyProperty).ProvideValue());
                ((Avalonia.AvaloniaObject)__TextBox).Bind(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());
                ((Avalonia.AvaloniaObject)__TextBox).Bind(global::Avalonia.Controls.TextBox.TextProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarComboBox.TextProperty) { Mode = global::Avalonia.Data.BindingMode.TwoWay } .ProvideValue());
                ((Avalonia.AvaloniaObject)__TextBox).SetValue(global::Avalonia.Controls.TextBox.TextWrappingProperty, global::Avalonia.Media.TextWrapping.NoWrap, global::Avalonia.Data.BindingPriority.Template);
                (__TextBox as global::System.ComponentModel.ISupportInitialize).EndInit();

                // The placeholder sits in a separate MeasureAdjuster in column 1, overlapping the
                // text box. This wrapper sets CanMeasureWidth to false at template priority.
                var __MeasureAdjuster_1 = new global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster();
                (__MeasureAdjuster_1 as global::System.ComponentModel.ISupportInitialize).BeginInit();
                __Grid.Children.Add(__MeasureAdjuster_1);
                context.PushParent(__MeasureAdjuster_1);
                ((Avalonia.AvaloniaObject)__MeasureAdjuster_1).SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 1, global::Avalonia.Data.BindingPriority.Template);
                ((Avalonia.AvaloniaObject)__MeasureAdjuster_1).SetValue(global::QuaneniaSoftware.UI.Avalonia.Controls.MeasureAdjuster.CanMeasureWidthProperty, false, global::Avalonia.Data.BindingPriority.Template);

                // Its Margin is bound to the templated control's Padding, the same value the text
                // box uses for its Padding. This keeps the placeholder text aligned with typed
                // text.
                var __TextBlock = new global::Avalonia.Controls.TextBlock();
                (__TextBlock as global::System.ComponentModel.ISupportInitialize).BeginInit();
                __MeasureAdjuster_1.Child = __TextBlock;
                context.PushParent(__TextBlock);
                // Because IsHitTestVisible is set to false further down, pointer input over the
                // placeholder passes to the text box beneath it.
                __TextBlock.Name = "placeholder";
                context.AvaloniaNameScope.Register("placeholder", __TextBlock);
                ((Avalonia.AvaloniaObject)__TextBlock).Bind(global::Avalonia.Layout.Layoutable.MarginProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.PaddingProperty).ProvideValue());
                // Font style and foreground come from ThemeResourceExtension values of the
                // FontStyleNormal and ForegroundPlaceholderBrush kinds.
                context.ProvideTargetProperty = Avalonia.Controls.TextBlock.FontStyleProperty;
                var __fontStyle = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.FontStyleNormal).ProvideValue((System.IServiceProvider) context);
                context.ProvideTargetProperty = default;
                XamlDynamicSetters.ku(__TextBlock, global::Avalonia.Data.BindingPriority.Template, __fontStyle);
                context.ProvideTargetProperty = Avalonia.Controls.TextBlock.ForegroundProperty;
                var __foreground = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ForegroundPlaceholderBrush).ProvideValue((System.IServiceProvider) context);
                context.ProvideTargetProperty = default;
                XamlDynamicSetters.ka(__TextBlock, global::Avalonia.Data.BindingPriority.Template, __foreground);
                ((Avalonia.AvaloniaObject)__TextBlock).SetValue(global::Avalonia.Input.InputElement.IsHitTestVisibleProperty, false, global::Avalonia.Data.BindingPriority.Template);
                // Opacity is resolved in two steps. A ThemeResourceKeyExtension yields the key for
                // ContentDisabledOpacity, then a DynamicResourceExtension turns that key into a
                // binding, so the opacity follows the resource if it changes.
                context.ProvideTargetProperty = Avalonia.Visual.OpacityProperty;
                var __opacityKey = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceKeyExtension(global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.ContentDisabledOpacity).ProvideValue((System.IServiceProvider) context);
                context.ProvideTargetProperty = default;
                // The target property is set again because the first extension call reset it to
                // default.
                context.ProvideTargetProperty = Avalonia.Visual.OpacityProperty;
                var __opacityBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension(__opacityKey).ProvideValue((System.IServiceProvider) context);
                context.ProvideTargetProperty = default;
                ((Avalonia.AvaloniaObject)__TextBlock).Bind(global::Avalonia.Visual.OpacityProperty, __opacityBinding);
                ((Avalonia.AvaloniaObject)__TextBlock).Bind(global::Avalonia.Controls.TextBlock.TextProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarComboBox.PlaceholderTextProperty).ProvideValue());
                ((Avalonia.AvaloniaObject)__TextBlock).SetValue(global::Avalonia.Controls.TextBlock.TextTrimmingProperty, global::Avalonia.Media.TextTrimming.CharacterEllipsis, global::Avalonia.Data.BindingPriority.Template);
                ((Avalonia.AvaloniaObject)__TextBlock).SetValue(global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty, global::Avalonia.Layout.VerticalAlignment.Center, global::Avalonia.Data.BindingPriority.Template);
                // Visibility uses a compiled binding to the templated parent's Text property, not
                // a TemplateBinding. It is converted with IsNullOrEmpty.
                var __isVisibleBinding = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension();
                __isVisibleBinding.Path = new global::Avalonia.Data.CompiledBindingPathBuilder().TemplatedParent()
                    .Property((global::Avalonia.Data.Core.IPropertyInfo)global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarComboBox.TextProperty,
                        new global::System.Func<global::System.WeakReference<object>, global::Avalonia.Data.Core.IPropertyInfo, global::Avalonia.Data.Core.Plugins.IPropertyAccessor>(global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor))
                    .Build();
                // Example: Text null or "" gives true and shows the placeholder. Once the user
                // types "a", the two-way text binding updates Text, the converter gives false, and
                // the placeholder hides.
                __isVisibleBinding.Converter = global::Avalonia.Data.Converters.StringConverters.IsNullOrEmpty;
                context.ProvideTargetProperty = Avalonia.Visual.IsVisibleProperty;
                // ProvideValue is called with the IsVisible target set; its result is cast to
                // BindingBase before being bound on the text block.
                var __isVisibleValue = __isVisibleBinding.ProvideValue((System.IServiceProvider) context);
                context.ProvideTargetProperty = default;
                ((Avalonia.AvaloniaObject)__TextBlock).Bind(global::Avalonia.Visual.IsVisibleProperty, (global::Avalonia.Data.BindingBase)__isVisibleValue);
                // The transitions collection and its DoubleTransition are each pushed while
                // configured, so the duration extension resolves with both on the parent stack.
                var __Transitions = new global::Avalonia.Animation.Transitions();
                context.PushParent(__Transitions);
                var __DoubleTransition = new global::Avalonia.Animation.DoubleTransition();
                context.PushParent(__DoubleTransition);
                ((Avalonia.Animation.TransitionBase)__DoubleTransition).Property =global::Avalonia.Visual.OpacityProperty;
                // The transition animates Opacity over the FastDuration animation setting, so
                // changes in the resource-driven opacity are eased rather than instant.
                context.ProvideTargetProperty = Avalonia.Animation.TransitionBase.DurationProperty;
                var __duration = new global::QuaneniaSoftware.UI.Avalonia.Markup.Xaml.AnimationSettingExtension(global::QuaneniaSoftware.UI.Avalonia.Animation.AnimationSettingKind.FastDuration).ProvideValue((System.IServiceProvider) context);
                context.ProvideTargetProperty = default;
                XamlDynamicSetters.jx(__DoubleTransition, __duration);
                context.PopParent();
                // The transition is added to the collection only after its own parent entry is
                // popped, and the collection is popped before it is assigned to the text block.
                __Transitions.Add(__DoubleTransition);
                context.PopParent();
                ((Avalonia.AvaloniaObject)__TextBlock).SetValue(global::Avalonia.Animation.Animatable.TransitionsProperty, __Transitions, global::Avalonia.Data.BindingPriority.Template);
                // These two pops close the text block and then its MeasureAdjuster, in reverse
                // order of their pushes.
                context.PopParent();
                (__TextBlock as global::System.ComponentModel.ISupportInitialize).EndInit();
                context.PopParent();
                (__MeasureAdjuster_1 as global::System.ComponentModel.ISupportInitialize).EndInit();

                // The drop-down button occupies column 2, whose minimum width was set earlier.
                var __BarComboBoxDropDownButton = new global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarComboBoxDropDownButton();
                (__BarComboBoxDropDownButton as global::System.ComponentModel.ISupportInitialize).BeginInit();
                __Grid.Children.Add(__BarComboBoxDropDownButton);
                context.PushParent(__BarComboBoxDropDownButton);
                // PART_DropDownButton is the part name the templated control uses to find its
                // popup button.
                __BarComboBoxDropDownButton.Name = "PART_DropDownButton";
                context.AvaloniaNameScope.Register("PART_DropDownButton", __BarComboBoxDropDownButton);
                ((Avalonia.AvaloniaObject)__BarComboBoxDropDownButton).SetValue(global::Avalonia.Controls.Grid.ColumnProperty, 2, global::Avalonia.Data.BindingPriority.Template);
                // The corner radius binding is built in steps because its converter must be looked
                // up as a resource before the binding produces its value.
                var __cornerRadiusBinding = new global::Avalonia.Data.TemplateBinding(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty);
                // The binding is pushed as a parent while the StaticResource lookup runs and
                // popped once the converter has been assigned.
                context.PushParent(__cornerRadiusBinding);
                context.ProvideTargetProperty = XamlIlHelpers.ij();
                // The converter is found by the resource key RightCornerRadiusConverter. The cast
                // on the next line requires the resource to implement IValueConverter.
                var __cornerRadiusConverter = new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("RightCornerRadiusConverter").ProvideValue((System.IServiceProvider) context);
                context.ProvideTargetProperty = default;
                // The converted corner radius is applied to the button, whose enabled state, popup
                // indicator template and popup opening and closing commands also follow the
                // templated control.
                __cornerRadiusBinding.Converter = (global::Avalonia.Data.Converters.IValueConverter)__cornerRadiusConverter;
                context.PopParent();
                ((Avalonia.AvaloniaObject)__BarComboBoxDropDownButton).Bind(global::Avalonia.Controls.Primitives.TemplatedControl.CornerRadiusProperty, __cornerRadiusBinding.ProvideValue());
                ((Avalonia.AvaloniaObject)__BarComboBoxDropDownButton).Bind(global::Avalonia.Input.InputElement.IsEnabledProperty, new global::Avalonia.Data.TemplateBinding(global::Avalonia.Input.InputElement.IsEnabledProperty).ProvideValue());
                ((Avalonia.AvaloniaObject)__BarComboBoxDropDownButton).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.PopupIndicatorTemplateProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarComboBox.PopupIndicatorTemplateProperty).ProvideValue());
                ((Avalonia.AvaloniaObject)__BarComboBoxDropDownButton).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.PopupClosedCommandProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarMenuGalleryHostBase.PopupClosedCommandProperty).ProvideValue());
                ((Avalonia.AvaloniaObject)__BarComboBoxDropDownButton).Bind(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarPopupButtonBase.PopupOpeningCommandProperty, new global::Avalonia.Data.TemplateBinding(global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.BarMenuGalleryHostBase.PopupOpeningCommandProperty).ProvideValue());
                ((Avalonia.AvaloniaObject)__BarComboBoxDropDownButton).SetValue(global::Avalonia.Visual.ZIndexProperty, -1, global::Avalonia.Data.BindingPriority.Template);
                // ZIndex -1 draws the button below any sibling left at the default ZIndex of 0.
                context.PopParent();
                (__BarComboBoxDropDownButton as global::System.ComponentModel.ISupportInitialize).EndInit();

                // The unwinding runs innermost first: Grid, inner MeasureAdjuster, Border, then
                // root. Each pop comes before that element's EndInit.
                context.PopParent();
                (__Grid as global::System.ComponentModel.ISupportInitialize).EndInit();
                context.PopParent();
                (__MeasureAdjuster as global::System.ComponentModel.ISupportInitialize).EndInit();
                context.PopParent();
                (__border as global::System.ComponentModel.ISupportInitialize).EndInit();
                context.PopParent();
                (__xaml_File as global::System.ComponentModel.ISupportInitialize).EndInit();
                // The root is returned as IntermediateRoot with the whole tree attached and every
                // element's initialization ended.
                return __xaml_File;
            }
        }
    }
}
