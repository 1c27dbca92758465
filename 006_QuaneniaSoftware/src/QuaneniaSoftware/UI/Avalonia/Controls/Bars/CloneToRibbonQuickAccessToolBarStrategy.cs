namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies which element is cloned when a control is added to the quick access toolbar.
/// </summary>
public enum CloneToRibbonQuickAccessToolBarStrategy {
	/// <summary>The control itself.</summary>
	Self,
	/// <summary>The control's parent.</summary>
	Parent,
}
