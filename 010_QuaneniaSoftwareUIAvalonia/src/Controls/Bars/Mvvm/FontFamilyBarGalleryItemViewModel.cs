namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;

#region FontFamilyBarGalleryItemViewModel

/// <summary>
/// Represents a gallery item view model for a font family.
/// </summary>
public class FontFamilyBarGalleryItemViewModel {
	// Methods

	/// <summary>
	/// Gets the name of the platform's default font family.
	/// </summary>
	/// <returns>The default font family name.</returns>
	public static string GetDefaultFontFamilyName()
		=> FontManager.Current.DefaultFontFamily.Name;
}

#endregion
