namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies where a backstage header item is aligned.
/// </summary>
public enum RibbonBackstageHeaderAlignment {
	/// <summary>At the top.</summary>
	Top,
	/// <summary>At the bottom.</summary>
	Bottom,
}
