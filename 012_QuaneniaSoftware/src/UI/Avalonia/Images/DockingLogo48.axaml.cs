using System;
using Avalonia;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Images;

/// <summary>
/// Provides a docking logo image that is 48 x 48.
/// </summary>
public class DockingLogo48 : DrawingImage
{
	/// <summary>
	/// Initializes a new instance of the <see cref="DockingLogo48"/> class.
	/// </summary>
	public DockingLogo48(IServiceProvider? serviceProvider = null)
	{
		// Loads the drawing defined in the paired axaml file into this instance.
		AvaloniaXamlLoader.Load(serviceProvider, this);
	}
}
