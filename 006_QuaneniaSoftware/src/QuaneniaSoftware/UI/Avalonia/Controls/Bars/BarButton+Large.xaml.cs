using System;
using QuaneniaSoftware.UI.Avalonia.Markup.Xaml;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Styling;
 
namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;
 
partial class BarButtonTheme
{
	/// <summary>
	/// Provides a theme for the Large variant of the <see cref="BarButton"/> control.
	/// </summary>
	public class Large : ControlTheme
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Large"/> class.
		/// </summary>
		/// <param name="serviceProvider">The service provider used to resolve markup extension values.</param>
		public Large(IServiceProvider serviceProvider)
			: base(typeof(BarButton))
		{
			// Based on the standard BarButton theme, so all state styles there still apply and
			// only the values below differ.
			BasedOn = GetControlTheme(ControlThemeKind.BarButton, serviceProvider);

			Add(new Setter(TemplatedControl.CornerRadiusProperty, new ScaledCornerRadiusExtension("1").ProvideValue(serviceProvider)));
			Add(new Setter(BarButton.VariantSizeProperty, VariantSize.Large));
			// Scaled strings such as "4+80" go to ScaledDoubleExtension, which resolves them
			// against the service provider instead of using a fixed pixel value.
			Add(new Setter(Layoutable.MinWidthProperty, new ScaledDoubleExtension("4+80").ProvideValue(serviceProvider)));
			Add(new Setter(TemplatedControl.PaddingProperty, new ScaledThicknessExtension("1+4").ProvideValue(serviceProvider)));
			// Unlike the standard theme, the large variant has a visible resting background and
			// the checked border colour.
			Add(new Setter(TemplatedControl.BackgroundProperty, GetThemeResource(ThemeResourceKind.ContentBackgroundColor, serviceProvider)));
			Add(new Setter(TemplatedControl.BorderBrushProperty, GetThemeResource(ThemeResourceKind.BarButtonCheckedBorder, serviceProvider)));
		}
	}
}
