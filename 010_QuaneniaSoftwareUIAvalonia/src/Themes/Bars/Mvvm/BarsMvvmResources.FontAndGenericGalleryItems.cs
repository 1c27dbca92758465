/*
 * Builds the control trees that back four data templates in the bars theme, plus one standalone
 * text block. Each template-returning Build method leaves its content to a deferred factory that
 * points at the next-numbered Build method, and the caller's service provider is passed along to
 * it. The tree builders share three helpers. One creates single-property bindings, one resolves
 * theme resource kinds to static values, and one applies a resolved value either as a binding or
 * as a plain value.
 */
using System;

using Avalonia;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;

using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;
using QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls;

using CompiledAvaloniaXaml;

namespace QuaneniaSoftware.UI.Avalonia.Themes.Bars.Mvvm
{
	/// <summary>
	/// Represents the Bars resources for the Mvvm namespace.
	/// </summary>
	public partial class BarsMvvmResources : Styles
	{
		private partial class XamlClosure_1
		{
			/// <summary>
			/// Creates a text block padded 15 left and right and 4 top and bottom. Its text and its
			/// visibility are both bound, so it hides itself when the bound visibility value is
			/// false.
			/// </summary>
			public static object Build_47(IServiceProvider serviceProvider)
			{
				var textBlock = new TextBlock
				{
					Margin = new Thickness(15, 4, 15, 4)
				};
				textBlock.Bind(TextBlock.TextProperty, CreateCompiledBinding(XamlIlHelpers.px(), serviceProvider));
				textBlock.Bind(Visual.IsVisibleProperty, CreateCompiledBinding(XamlIlHelpers.rs(), serviceProvider));
				return textBlock;
			}

			/// <summary>
			/// Creates the template used for FontFamilyBarGalleryItemViewModel data; Build_49
			/// builds the content.
			/// </summary>
			public static unsafe object Build_48(IServiceProvider serviceProvider)
			{
				return new DataTemplate
				{
					DataType = typeof(FontFamilyBarGalleryItemViewModel),
					Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_49, serviceProvider)
				};
			}

			/// <summary>
			/// Wraps a vertically centred 16-point text block, inset 22 on each side, in a
			/// decorator that is at least 26 high. The decorator's visibility binding hides the
			/// whole row, and the text block binds both its text and its font family to the item.
			/// </summary>
			public static object Build_49(IServiceProvider serviceProvider)
			{
				var decorator = new Decorator
				{
					MinHeight = 26
				};
				decorator.Bind(Visual.IsVisibleProperty, CreateCompiledBinding(XamlIlHelpers.agf(), serviceProvider));

				var textBlock = new TextBlock
				{
					Margin = new Thickness(22, 0, 22, 0),
					FontSize = 16,
					VerticalAlignment = VerticalAlignment.Center
				};
				decorator.Child = textBlock;
				textBlock.Bind(TextBlock.TextProperty, CreateCompiledBinding(XamlIlHelpers.agi(), serviceProvider));
				textBlock.Bind(TextBlock.FontFamilyProperty, CreateCompiledBinding(XamlIlHelpers.agl(), serviceProvider));

				return decorator;
			}

			/// <summary>
			/// Creates the template used for FontSizeBarGalleryItemViewModel data; Build_51 builds
			/// the content.
			/// </summary>
			public static unsafe object Build_50(IServiceProvider serviceProvider)
			{
				return new DataTemplate
				{
					DataType = typeof(FontSizeBarGalleryItemViewModel),
					Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_51, serviceProvider)
				};
			}

			public static object Build_51(IServiceProvider serviceProvider)
			{
				var textBlock = new TextBlock
				{
					Margin = new Thickness(12, 4, 12, 4)
				};
				textBlock.Bind(TextBlock.TextProperty, CreateCompiledBinding(XamlIlHelpers.ago(), serviceProvider));
				textBlock.Bind(Visual.IsVisibleProperty, CreateCompiledBinding(XamlIlHelpers.agr(), serviceProvider));
				return textBlock;
			}

			/// <summary>
			/// Creates the template for any IBarGalleryItemViewModel.
			/// </summary>
			public static unsafe object Build_52(IServiceProvider serviceProvider)
			{
				return new DataTemplate
				{
					DataType = typeof(IBarGalleryItemViewModel),
					Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_53, serviceProvider)
				};
			}

			/// <summary>
			/// Lays out a generic item on a four-column grid. The first, third and fourth columns
			/// join shared size groups, so inside a shared size scope they line up with other rows
			/// that use the same group names. Only the first two columns get children; the last two
			/// stay empty but still take their shared or minimum widths.
			/// </summary>
			public static object Build_53(IServiceProvider serviceProvider)
			{
				var measureAdjuster = new MeasureAdjuster
				{
					VerticalRoundMode = RoundMode.CeilingToEven
				};

				var grid = new Grid();
				measureAdjuster.Child = grid;
				// The visibility binding sits on the grid rather than on the adjuster, so a hidden
				// grid leaves only the empty adjuster.
				grid.Bind(Visual.IsVisibleProperty, CreateCompiledBinding(XamlIlHelpers.rs(), serviceProvider));

				var iconColumn = new ColumnDefinition
				{
					Width = GridLength.Auto,
					SharedSizeGroup = "MenuItemIconColumnGroup"
				};
				// The icon column's minimum width comes from a theme resource that is looked up
				// once, when the control is built.
				SetResourceValue(iconColumn, ColumnDefinition.MinWidthProperty, ProvideThemeStaticResource(ThemeResourceKind.MenuItemIconColumnMinWidth, serviceProvider));
				grid.ColumnDefinitions.Add(iconColumn);

				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

				grid.ColumnDefinitions.Add(new ColumnDefinition
				{
					Width = GridLength.Auto,
					SharedSizeGroup = "MenuItemIGTColumnGroup"
				});

				var popupArrowColumn = new ColumnDefinition
				{
					Width = GridLength.Auto,
					SharedSizeGroup = "MenuItemPopupArrowColumnGroup"
				};
				SetResourceValue(popupArrowColumn, ColumnDefinition.MinWidthProperty, ProvideThemeStaticResource(ThemeResourceKind.MenuItemPopupArrowColumnMinWidth, serviceProvider));
				grid.ColumnDefinitions.Add(popupArrowColumn);

				// With a margin of 3 on each side, the 16 by 16 icon area takes 22 by 22 inside
				// its column.
				var iconPanel = new Panel
				{
					Margin = new Thickness(3),
					Width = 16,
					Height = 16,
					HorizontalAlignment = HorizontalAlignment.Center,
					VerticalAlignment = VerticalAlignment.Center
				};
				grid.Children.Add(iconPanel);

				// DownOnly shrinks icons larger than 16 to fit but never enlarges smaller ones.
				// The host is also registered by name when the provider offers a name scope.
				var iconHost = new Viewbox
				{
					Name = "iconHost",
					StretchDirection = StretchDirection.DownOnly
				};
				(serviceProvider?.GetService(typeof(INameScope)) as INameScope)?.Register("iconHost", iconHost);
				iconPanel.Children.Add(iconHost);

				var iconPresenter = new ContentControl();
				// The class lets theme styles target this presenter.
				iconPresenter.Classes.Add("theme-icon-presenter");
				iconPresenter.Bind(ContentControl.ContentProperty, CreateCompiledBinding(XamlIlHelpers.ln(), serviceProvider));
				iconHost.Child = iconPresenter;

				var label = new TextBlock
				{
					VerticalAlignment = VerticalAlignment.Center
				};
				Grid.SetColumn(label, 1);
				// The margin resource may come back as a binding, so SetResourceValue decides how
				// to apply it.
				SetResourceValue(label, Layoutable.MarginProperty, new ThemeResourceExtension(ThemeResourceKind.MenuItemTextMargin).ProvideValue(serviceProvider));
				label.Bind(TextBlock.TextProperty, CreateCompiledBinding(XamlIlHelpers.px(), serviceProvider));
				grid.Children.Add(label);

				return measureAdjuster;
			}

			/// <summary>
			/// Creates a template with no DataType set; Build_55 builds its content.
			/// </summary>
			public static unsafe object Build_54(IServiceProvider serviceProvider)
			{
				return new DataTemplate
				{
					Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_55, serviceProvider)
				};
			}

			/// <summary>
			/// Builds a one-step path read through an INotifyPropertyChanged accessor, so the
			/// target updates whenever the source raises PropertyChanged for that property.
			/// </summary>
			private static BindingBase CreateCompiledBinding(IPropertyInfo property, IServiceProvider serviceProvider)
			{
				var path = new CompiledBindingPathBuilder()
					.Property(property, PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
					.Build();
				return new CompiledBindingExtension(path).ProvideValue(serviceProvider);
			}

			/// <summary>
			/// Turns the enum kind into a resource key, then resolves that key statically, so the
			/// value is fixed at build time and later resource changes are not followed.
			/// </summary>
			private static object ProvideThemeStaticResource(ThemeResourceKind kind, IServiceProvider serviceProvider)
			{
				ResourceKeyExtensionBase<ThemeResourceKind> keyExtension = new ThemeResourceKeyExtension(kind);
				var key = keyExtension.ProvideValue(serviceProvider);
				return new StaticResourceExtension(key).ProvideValue(serviceProvider);
			}

			/// <summary>
			/// Binds the property when the resolved value is a binding and stores it directly
			/// otherwise.
			/// </summary>
			private static void SetResourceValue(AvaloniaObject target, AvaloniaProperty property, object value)
			{
				if (value is BindingBase binding)
					target.Bind(property, binding);
				else
					target.SetValue(property, value);
			}
		}
	}
}
