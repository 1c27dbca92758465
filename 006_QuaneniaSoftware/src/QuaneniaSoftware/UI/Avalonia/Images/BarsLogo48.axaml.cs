using System;
using Avalonia.Markup.Xaml;

namespace QuaneniaSoftware.UI.Avalonia.Images;

/// <summary>
/// Provides a bars logo image that is 48 x 48.
/// </summary>
public class BarsLogo48 : DrawingImage
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BarsLogo48"/> class.
	/// </summary>
	public BarsLogo48(IServiceProvider? serviceProvider = null)
	{
		// Loads the drawing defined in the paired axaml file into this instance.
		AvaloniaXamlLoader.Load(serviceProvider, this);
	}
}
