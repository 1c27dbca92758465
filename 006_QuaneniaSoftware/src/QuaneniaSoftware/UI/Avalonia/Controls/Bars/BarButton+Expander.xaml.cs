using System;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia.Styling;
 
namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;
 
partial class BarButtonTheme
{
	/// <summary>
	/// Provides a theme for the Expander variant of the <see cref="BarButton"/> control.
	/// </summary>
	public class Expander : ControlTheme
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Expander"/> class.
		/// </summary>
		/// <param name="serviceProvider">The service provider used to resolve markup extension values.</param>
		public Expander(IServiceProvider serviceProvider)
			: base(typeof(BarButton))
		{
			// Adds no setters of its own, so it currently looks exactly like the standard
			// BarButton theme while giving the expander variant a separate key.
			BasedOn = GetControlTheme(ControlThemeKind.BarButton, serviceProvider);
		}
	}
}
