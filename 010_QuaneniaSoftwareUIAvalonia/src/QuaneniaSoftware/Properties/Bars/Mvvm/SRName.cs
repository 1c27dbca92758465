namespace QuaneniaSoftware.Properties.Bars.Mvvm;

/// <summary>
/// Names the localized strings of the Bars MVVM library; each name is the key of its string in <see cref="Resources"/>.
/// </summary>
public enum SRName {
	UIGalleryItemCategorySymbols,
	UIGalleryItemCategoryTextStylesText,
}
