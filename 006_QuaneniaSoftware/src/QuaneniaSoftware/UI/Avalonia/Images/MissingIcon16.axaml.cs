using System;
using Avalonia.Markup.Xaml;

namespace QuaneniaSoftware.UI.Avalonia.Images;

/// <summary>
/// Provides the image shown for a missing icon, 16 x 16.
/// </summary>
public class MissingIcon16 : DrawingImage
{
	/// <summary>
	/// Initializes a new instance of the <see cref="MissingIcon16"/> class.
	/// </summary>
	public MissingIcon16(IServiceProvider? serviceProvider = null)
	{
		// Loads the drawing defined in the paired axaml file into this instance.
		AvaloniaXamlLoader.Load(serviceProvider, this);
	}
}
