using System;
using Avalonia.Markup.Xaml;

namespace QuaneniaSoftware.UI.Avalonia.Images;

/// <summary>
/// Provides the image shown for a missing icon, 32 x 32.
/// </summary>
public class MissingIcon32 : DrawingImage
{
	/// <summary>
	/// Initializes a new instance of the <see cref="MissingIcon32"/> class.
	/// </summary>
	public MissingIcon32(IServiceProvider? serviceProvider = null)
	{
		// Loads the drawing defined in the paired axaml file into this instance.
		AvaloniaXamlLoader.Load(serviceProvider, this);
	}
}
