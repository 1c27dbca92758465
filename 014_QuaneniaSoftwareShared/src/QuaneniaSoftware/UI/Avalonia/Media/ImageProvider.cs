namespace QuaneniaSoftware.UI.Avalonia.Media;

/// <summary>
/// Provides the suite's shared images from the application's resources.
/// </summary>
public class ImageProvider {

	/// <summary>Identifies whether an image may be adapted, for example recolored for a theme.</summary>
	public static readonly AttachedProperty<bool> CanAdaptProperty =
		AvaloniaProperty.RegisterAttached<AvaloniaObject, bool>("CanAdapt", typeof(ImageProvider), defaultValue: true);

	/// <summary>Gets the default provider.</summary>
	public static ImageProvider Default { get; } = new ImageProvider();

	/// <summary>Sets whether the image may be adapted.</summary>
	public static void SetCanAdapt(AvaloniaObject obj, bool value) => obj.SetValue(CanAdaptProperty, value);

	/// <summary>Returns the image registered under the key in the application's resources, else <c>null</c>.</summary>
	public IImage? GetImageSource(string key) {
		var application = Application.Current;
		return application is not null && application.TryGetResource(key, application.ActualThemeVariant, out var value) ? value as IImage : null;
	}
}
