namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies how a popup control may be resized.
/// </summary>
public enum ControlResizeMode {
	/// <summary>No resizing.</summary>
	None,
}
