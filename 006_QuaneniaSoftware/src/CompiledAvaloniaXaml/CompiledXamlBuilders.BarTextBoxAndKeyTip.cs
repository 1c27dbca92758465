/*
 * Builds the converter instances and control themes that the bar text box and key-tip controls
 * use, turning each IServiceProvider into a context with CreateContext first. The bar text box
 * theme only inherits from a base theme looked up by kind. The key-tip theme sets its appearance
 * from theme resources resolved against the context and supplies a template whose visual tree
 * comes later from BuildKeyTipContent through a deferred factory. It also adds nested styles for
 * the disabled state and for an ":alert" bounce on the template's Border named "border".
 */
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Styling;
using System;
using System.ComponentModel;
using System.Globalization;
#pragma warning disable 1591

namespace CompiledAvaloniaXaml
{
    public partial class CompiledXamlBuilders
    {
        private partial class BarMenuBuilders {
            /// <summary>
            /// Each call returns a new PlatformKeyGestureConverter with no properties set.
            /// </summary>
            public static object BuildPlatformKeyGestureConverter(IServiceProvider b)
            {
			var c=CreateContext(b);
				return new Avalonia.Controls.Converters.PlatformKeyGestureConverter()
				{
				}
				;
            }
            /// <summary>
            /// Each call returns a new MathConverter with no properties set.
            /// </summary>
            public static object BuildMathConverter2(IServiceProvider b)
            {
			var c=CreateContext(b);
				return new QuaneniaSoftware.UI.Avalonia.Controls.Converters.MathConverter()
				{
				}
				;
            }
            
			/// <summary>
			/// This theme has no setters or child styles of its own. BasedOn comes from
			/// ControlThemeExtension for ControlThemeKind.BarTextBox, so the explicit cast throws
			/// InvalidCastException if that extension yields a non-null value that is not a
			/// ControlTheme.
			/// </summary>
			public static object BuildBarTextBoxTheme(IServiceProvider root) {
				var context = CreateContext(root);
				return
					new ControlTheme() {
						TargetType = typeof(QuaneniaSoftware.UI.Avalonia.Controls.Bars.BarTextBox)
						, BasedOn = (
							ControlTheme ) new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ControlThemeExtension(QuaneniaSoftware.UI.Avalonia.Themes.ControlThemeKind.BarTextBox) {
						}.ProvideValue(context
								)
					}
					;
			}
			/// <summary>
			/// Marked unsafe because the template content is passed as a function pointer to
			/// BuildKeyTipContent, taken with the &amp; operator and cast to nint.
			/// </summary>
			public unsafe static object BuildKeyTipTheme(IServiceProvider root) {
				var context = CreateContext(root);
				return
					new ControlTheme() {
						TargetType = typeof(QuaneniaSoftware.UI.Avalonia.Controls.Bars.KeyTip)
						, Setters = {
							new Setter() {
								// Theme-resource values are resolved once, through ProvideValue
								// against this context, while the theme is being built. The style
								// brushes, corner radius, font family, font size and padding
								// therefore depend on what the extension returns for each
								// ThemeResourceKind.
								Property = TemplatedControl.BackgroundProperty
								, Value = new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.BarKeyTipBackgroundBrush) {
									}.ProvideValue(context
									)
							}
							, new Setter() {
								Property = TemplatedControl.CornerRadiusProperty
								, Value = new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.BarKeyTipCornerRadius) {
									}.ProvideValue(context
									)
							}
							, new Setter() {
								Property = TemplatedControl.ForegroundProperty
								, Value = new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.BarKeyTipForegroundBrush) {
									}.ProvideValue(context
									)
							}
							, new Setter() {
								Property = TemplatedControl.FontFamilyProperty
								, Value = new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.FontFamilyNormal) {
									}.ProvideValue(context
									)
							}
							, new Setter() {
								Property = TemplatedControl.FontSizeProperty
								, Value = new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.FontSizeNormal) {
									}.ProvideValue(context
									)
							}
							, new Setter() {
								Property = TemplatedControl.FontStyleProperty
								, Value = FontStyle.Normal
							}
							, new Setter() {
								Property = TemplatedControl.FontWeightProperty
								, Value = FontWeight.Normal
							}
							, new Setter() {
								Property = Visual.ClipToBoundsProperty
								, Value = false
							}
							, new Setter() {
								Property = TemplatedControl.PaddingProperty
								, Value = new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.ThemeResourceExtension(QuaneniaSoftware.UI.Avalonia.Themes.ThemeResourceKind.BarKeyTipPadding) {
									}.ProvideValue(context
									)
							}
							, new Setter() {
								Property = Layoutable.HorizontalAlignmentProperty
								, Value = HorizontalAlignment.Center
							}
							, new Setter() {
								Property = Layoutable.VerticalAlignmentProperty
								, Value = VerticalAlignment.Center
							}
							, new Setter() {
								Property = TemplatedControl.TemplateProperty
								, Value =
									new ControlTemplate() {
										Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&BuildKeyTipContent, context)
									}
							}
						}
						, Children = {
							new Style() {
								// Nesting(null) stands for the KeyTip itself. While IsEnabled is
								// false the whole tip is drawn at 0.4 opacity.
								Selector = Selectors.Nesting(null).PropertyEquals(InputElement.IsEnabledProperty, false)
								, Setters = {
									new Setter() {
										Property = Visual.OpacityProperty
										, Value = 0.4
									}
								}
							}
							, new Style() {
								Selector = Selectors.Nesting(null).PropertyEquals(QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.IsAnimationEnabledProperty, true).Class(":alert").Template().OfType(typeof(Border)).Name("border")
								, Animations = {
									new Animation() {
										// This style applies only when the theme's
										// IsAnimationEnabled property is true and the tip carries
										// the ":alert" class, and it targets the template Border
										// named "border". FillMode.Both keeps the first keyframe's
										// value before the animation starts and the last one after
										// it ends.
										FillMode = FillMode.Both
										, Duration = (TimeSpan)new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.AnimationSettingExtension(QuaneniaSoftware.UI.Avalonia.Animation.AnimationSettingKind.LengthyDuration) {
											}.ProvideValue(context
											)
										, Easing = new ElasticEaseInOut() {
										}
										, Children = {
											new KeyFrame() {
												// With elastic easing the border moves from Y 0 up
												// to -10 at the midpoint and back to 0. This gives a
												// springy rise of 10 units over the lengthy
												// duration.
												Cue = Cue.Parse("0%", CultureInfo.InvariantCulture)
												, Setters = {
													new Setter() {
														Property = TranslateTransform.YProperty
														, Value = 0.0
													}
												}
											}
											, new KeyFrame() {
												Cue = Cue.Parse("50%", CultureInfo.InvariantCulture)
												, Setters = {
													new Setter() {
														Property = TranslateTransform.YProperty
														, Value = -10.0
													}
												}
											}
											, new KeyFrame() {
												Cue = Cue.Parse("100%", CultureInfo.InvariantCulture)
												, Setters = {
													new Setter() {
														Property = TranslateTransform.YProperty
														, Value = 0.0
													}
												}
											}
										}
									}
								}
							}
							, new Style() {
								Selector = Selectors.Nesting(null).PropertyEquals(QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.IsAnimationEnabledProperty, false).Class(":alert").Template().OfType(typeof(Border)).Name("border")
								, Animations = {
									new Animation() {
										// This variant runs when IsAnimationEnabled is false. It
										// uses the same duration but sets no easing, and its
										// keyframes produce a step instead of a smooth bounce.
										FillMode = FillMode.Both
										, Duration = (TimeSpan)new QuaneniaSoftware.UI.Avalonia.Markup.Xaml.AnimationSettingExtension(QuaneniaSoftware.UI.Avalonia.Animation.AnimationSettingKind.LengthyDuration) {
											}.ProvideValue(context
											)
										, Children = {
											new KeyFrame() {
												// Y stays at 0 until 33% and reaches -10 by 34%. It
												// holds there until 65% and is back at 0 by 66%. For
												// a 1 second duration, the border sits raised from
												// about 0.34 s to 0.65 s.
												Cue = Cue.Parse("33%", CultureInfo.InvariantCulture)
												, Setters = {
													new Setter() {
														Property = TranslateTransform.YProperty
														, Value = 0.0
													}
												}
											}
											, new KeyFrame() {
												Cue = Cue.Parse("34%", CultureInfo.InvariantCulture)
												, Setters = {
													new Setter() {
														Property = TranslateTransform.YProperty
														, Value = -10.0
													}
												}
											}
											, new KeyFrame() {
												Cue = Cue.Parse("65%", CultureInfo.InvariantCulture)
												, Setters = {
													new Setter() {
														Property = TranslateTransform.YProperty
														, Value = -10.0
													}
												}
											}
											, new KeyFrame() {
												Cue = Cue.Parse("66%", CultureInfo.InvariantCulture)
												, Setters = {
													new Setter() {
														Property = TranslateTransform.YProperty
														, Value = 0.0
													}
												}
											}
										}
									}
								}
							}
						}
					}
					;
			}
			/// <summary>
			/// Invoked through the deferred factory that BuildKeyTipTheme passes to its
			/// ControlTemplate. Each time the template is applied it builds a fresh Border that
			/// wraps a TextBlock.
			/// </summary>
			public static object BuildKeyTipContent(IServiceProvider root) {
				var context = CreateContext(root);
				var border = new Border();
				// The Border is set as the intermediate root before any property or child is set
				// on it.
				context.IntermediateRoot = border;
				((ISupportInitialize)border).BeginInit();
				border.Name = "border";
				// Registering "border" in the template's name scope lets the ":alert" styles,
				// which select a Border named "border" inside the template, find this element.
				context.AvaloniaNameScope.Register("border", border);
				// Template bindings forward the KeyTip's background, border thickness, border
				// brush, corner radius and padding to the Border. The theme sets the background,
				// corner radius and padding, but not the border thickness or brush.
				border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
				border.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
				border.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
				border.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
				border.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());
				// The TextBlock is started with BeginInit and then attached as the Border's only
				// child before it is named and bound.
				var textBlock = new TextBlock();
				((ISupportInitialize)textBlock).BeginInit();
				border.Child = textBlock;
				textBlock.Name = "textBlock";
				context.AvaloniaNameScope.Register("textBlock", textBlock);
				// The displayed text follows the KeyTip's own Text property.
				textBlock.Bind(TextBlock.TextProperty, new TemplateBinding(QuaneniaSoftware.UI.Avalonia.Controls.Bars.KeyTip.TextProperty).ProvideValue());
				((ISupportInitialize)textBlock).EndInit();
				((ISupportInitialize)border).EndInit();
				// The TextBlock's EndInit runs before the Border's, so inner initialization
				// finishes first. The Border is then returned as the template's root.
				return border;
			}
        }
    }
}
