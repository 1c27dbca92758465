namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides the members of a control whose key tip opens a nested key tip scope.
/// </summary>
public interface IHasNestedKeyTipElements {
	/// <summary>Returns the root of the nested key tip scope.</summary>
	InputElement GetNestedKeyTipScope();
}
