namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides the members of an input gesture display string provider.
/// </summary>
public interface IInputGestureDisplayStringProvider {
	/// <summary>Returns the display string of the input gesture of the specified source, or <c>null</c>.</summary>
	string? GetDisplayString(object? source);
}
