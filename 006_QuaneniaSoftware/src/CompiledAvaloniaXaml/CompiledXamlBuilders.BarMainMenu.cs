/*
 * Builds in code the visual tree and themes for a bar main menu and its items. BuildRootGrid makes
 * a two-column grid: the first column nests a border, a MeasureAdjuster, a LayoutTransformControl
 * and the glyph presenter, and the second holds the label presenter. Most part properties are
 * template-bound to the templated control, and named parts go into the supplied name scope so that
 * element-name bindings can find them. The layout transform's scale comes from a multi-binding
 * that passes its font size and theme scale through a shared MathConverter. BuildBarMainMenuTheme
 * builds the menu's control theme, which points its item containers at the main menu item theme.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.Transformation;
using Avalonia.Styling;
using QuaneniaSoftware;
using QuaneniaSoftware.UI.Avalonia.Animation;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Converters;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace CompiledAvaloniaXaml
{
	public partial class CompiledXamlBuilders
	{
		private partial class BarMenuBuilders
		{
			/// <summary>Creates the root grid that holds the glyph and the label of a main menu item.</summary>
			public static object BuildRootGrid(IServiceProvider serviceProvider)
			{
				// Uses the provider's name scope when it has one, otherwise a new one. The scale
				// bindings resolve "layoutTransform" through this same scope, so the registrations
				// below must use it.
				var nameScope = serviceProvider.GetService(typeof(INameScope)) as INameScope ?? new NameScope();

				var grid = new Grid();
				// Each element is put in BeginInit before its properties and children are set, and
				// the matching EndInit calls run innermost first, with the grid's last before it
				// is returned.
				grid.BeginInit();
				// The first column sizes to the glyph and the label column takes the remaining
				// width.
				grid.ColumnDefinitions = new ColumnDefinitions
				{
					new ColumnDefinition(new GridLength(0, GridUnitType.Auto)),
					new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
				};
				// Alpha 0 makes the brush fully transparent. Unlike a null background, it still
				// lets the empty grid area take part in hit testing.
				grid.SetValue(Panel.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFF), BindingPriority.Template);

				// A single converter instance is stored as a resource and also passed directly to
				// both scale bindings.
				var mathConverter = (IMultiValueConverter)BuildMathConverter(serviceProvider);
				grid.Resources.Add("MathConverter", mathConverter);

				// Border
				var border = new Border();
				border.BeginInit();
				grid.Children.Add(border);
				border.Name = "border";
				nameScope.Register("border", border);
				BindTemplate(border, Border.BackgroundProperty, TemplatedControl.BackgroundProperty);
				BindTemplate(border, Border.BorderBrushProperty, TemplatedControl.BorderBrushProperty);
				BindTemplate(border, Border.BorderThicknessProperty, TemplatedControl.BorderThicknessProperty);
				BindTemplate(border, Border.CornerRadiusProperty, TemplatedControl.CornerRadiusProperty);
				// Marks the border as the element that shows template focus.
				border.SetValue(TemplatedControl.IsTemplateFocusTargetProperty, true, BindingPriority.Template);
				border.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);

				// The duration comes from the app's animation settings. SetProvidedValue binds it
				// when the extension yields a binding, so it can change at run time.
				var backgroundTransition = new BrushTransition { Property = Border.BackgroundProperty };
				SetProvidedValue(backgroundTransition, TransitionBase.DurationProperty,
					new AnimationSettingExtension(AnimationSettingKind.ControlTransitionDuration).ProvideValue(serviceProvider));
				border.SetValue(Animatable.TransitionsProperty, new Transitions { backgroundTransition }, BindingPriority.Template);

				// Measure adjuster
				var measureAdjuster = new MeasureAdjuster();
				measureAdjuster.BeginInit();
				border.Child = measureAdjuster;
				measureAdjuster.SetValue(MeasureAdjuster.HorizontalRoundModeProperty, RoundMode.CeilingToEven, BindingPriority.Template);
				measureAdjuster.SetValue(MeasureAdjuster.VerticalRoundModeProperty, RoundMode.CeilingToEven, BindingPriority.Template);

				// Layout transform
				var layoutTransform = new LayoutTransformControl();
				layoutTransform.BeginInit();
				measureAdjuster.Child = layoutTransform;
				layoutTransform.Name = "layoutTransform";
				nameScope.Register("layoutTransform", layoutTransform);
				// This local scale is the second input to both scale bindings below.
				BindTemplate(layoutTransform, ThemeProperties.ScaleProperty, ThemeProperties.ScaleProperty);

				var scaleTransform = new ScaleTransform();
				// Each axis gets its own MultiBinding built from the same inputs, so X and Y
				// always receive equal values.
				scaleTransform.Bind(ScaleTransform.ScaleXProperty, CreateScaleBinding(nameScope, mathConverter, serviceProvider));
				scaleTransform.Bind(ScaleTransform.ScaleYProperty, CreateScaleBinding(nameScope, mathConverter, serviceProvider));
				layoutTransform.SetValue(LayoutTransformControl.LayoutTransformProperty, scaleTransform, BindingPriority.Template);

				// Glyph
				var glyph = new ContentPresenter();
				glyph.BeginInit();
				layoutTransform.Child = glyph;
				glyph.Name = "glyph";
				nameScope.Register("glyph", glyph);
				glyph.SetValue(Layoutable.MinWidthProperty, 16d, BindingPriority.Template);
				glyph.SetValue(Layoutable.MinHeightProperty, 16d, BindingPriority.Template);
				// The glyph starts rendered at half size. Changes to RenderTransform are animated
				// by the transition set below.
				glyph.SetValue(Visual.RenderTransformProperty, TransformOperations.Parse("scale(0.5)"), BindingPriority.Template);
				glyph.SetValue(Layoutable.UseLayoutRoundingProperty, false, BindingPriority.Template);

				var renderTransformTransition = new TransformOperationsTransition { Property = Visual.RenderTransformProperty };
				SetProvidedValue(renderTransformTransition, TransitionBase.DurationProperty,
					new AnimationSettingExtension(AnimationSettingKind.ControlTransitionDuration).ProvideValue(serviceProvider));
				SetProvidedValue(renderTransformTransition, TransitionBase.EasingProperty,
					new AnimationSettingExtension(AnimationSettingKind.ControlTransitionEasing).ProvideValue(serviceProvider));
				glyph.SetValue(Animatable.TransitionsProperty, new Transitions { renderTransformTransition }, BindingPriority.Template);

				// Closes initialization from the innermost element outward, in the reverse order
				// of the BeginInit calls.
				glyph.EndInit();
				layoutTransform.EndInit();
				measureAdjuster.EndInit();
				border.EndInit();

				// Label
				var contentPresenter = new ContentPresenter();
				contentPresenter.BeginInit();
				grid.Children.Add(contentPresenter);
				// The PART_ prefix marks a part that the control looks up by name, so the name
				// must not change.
				contentPresenter.Name = "PART_ContentPresenter";
				nameScope.Register("PART_ContentPresenter", contentPresenter);
				contentPresenter.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
				// Shows the button's Label property rather than its Content.
				BindTemplate(contentPresenter, ContentPresenter.ContentProperty, BarButton.LabelProperty);
				BindTemplate(contentPresenter, ContentPresenter.ContentTemplateProperty, ContentControl.ContentTemplateProperty);
				BindTemplate(contentPresenter, ContentPresenter.ForegroundProperty, TemplatedControl.ForegroundProperty);
				BindTemplate(contentPresenter, ContentPresenter.HorizontalContentAlignmentProperty, ContentControl.HorizontalContentAlignmentProperty);
				// Hidden whenever the label is null or empty, so only the glyph is shown.
				contentPresenter.Bind(Visual.IsVisibleProperty, new TemplateBinding(BarButton.LabelProperty) { Converter = StringConverters.IsNotNullOrEmpty });
				BindTemplate(contentPresenter, ContentPresenter.PaddingProperty, TemplatedControl.PaddingProperty);
				BindTemplate(contentPresenter, ContentPresenter.VerticalContentAlignmentProperty, ContentControl.VerticalContentAlignmentProperty);
				contentPresenter.EndInit();

				grid.EndInit();
				return grid;
			}

			/// <summary>Creates the math converter resource.</summary>
			public static object BuildMathConverter(IServiceProvider serviceProvider)
			{
				return new MathConverter();
			}

			/// <summary>Creates the BarMainMenu theme.</summary>
			public static object BuildBarMainMenuTheme(IServiceProvider serviceProvider)
			{
				// Inherits the setters of the base bar items-control theme and adds its own on
				// top.
				var theme = new ControlTheme(typeof(BarMainMenu))
				{
					BasedOn = (ControlTheme)new ControlThemeExtension(ControlThemeKind.BarContainerItemsControlBase).ProvideValue(serviceProvider),
				};
				// Every item container generated by the menu gets the main menu item theme.
				theme.Add(new Setter(ItemsControl.ItemContainerThemeProperty,
					new ControlThemeExtension(ControlThemeKind.BarMainMenuItem).ProvideValue(serviceProvider)));
				return theme;
			}

			/// <summary>
			/// Binds the target property to the given property of the templated parent.
			/// </summary>
			private static void BindTemplate(AvaloniaObject target, AvaloniaProperty property, AvaloniaProperty sourceProperty)
			{
				target.Bind(property, new TemplateBinding(sourceProperty));
			}

			private static void SetProvidedValue(AvaloniaObject target, AvaloniaProperty property, object value)
			{
				// A markup extension can return either a binding or a plain value. Bindings are
				// attached so they stay live, and anything else is set once.
				if (value is BindingBase binding)
					target.Bind(property, binding);
				else
					target.SetValue(property, value);
			}

			private static MultiBinding CreateScaleBinding(INameScope nameScope, IMultiValueConverter converter, IServiceProvider serviceProvider)
			{
				// The converter receives the two inner bindings' values, font size first and scale
				// second, together with the expression text in the parameter.
				var binding = new MultiBinding
				{
					Converter = converter,
					ConverterParameter = "x / 14 * y",
				};
				// Both inputs are read from the layoutTransform element itself, so its inherited
				// font size and its template-bound scale drive the transform.
				binding.Bindings.Add(CreateElementBinding(nameScope, "layoutTransform", TextElement.FontSizeProperty, serviceProvider));
				binding.Bindings.Add(CreateElementBinding(nameScope, "layoutTransform", ThemeProperties.ScaleProperty, serviceProvider));
				return binding;
			}

			private static CompiledBinding CreateElementBinding(INameScope nameScope, string elementName, AvaloniaProperty property, IServiceProvider serviceProvider)
			{
				// Builds a compiled path that finds the named element in the given scope and reads
				// the Avalonia property from it. ProvideValue then turns the extension into the
				// binding object.
				var extension = new CompiledBindingExtension
				{
					Path = new CompiledBindingPathBuilder()
						.ElementName(nameScope, elementName)
						.Property(property, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
						.Build()
				};
				return extension.ProvideValue(serviceProvider);
			}
		}
	}
}
