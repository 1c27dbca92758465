namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides the members of a control that can take the remaining space of its panel.
/// </summary>
public interface ISupportsStarSizing {
	/// <summary>Gets whether the control takes the remaining space.</summary>
	bool IsStarSizingAllowed { get; }
}
