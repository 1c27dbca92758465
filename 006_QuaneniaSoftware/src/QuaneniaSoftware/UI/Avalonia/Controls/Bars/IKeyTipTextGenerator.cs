namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides the members of a key tip text generator.
/// </summary>
public interface IKeyTipTextGenerator {
	/// <summary>Returns a key tip for the specified label, or <c>null</c>.</summary>
	string? FromLabel(string? label);
}
