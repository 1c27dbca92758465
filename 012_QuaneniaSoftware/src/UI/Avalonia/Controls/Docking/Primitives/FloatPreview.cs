namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Implements a preview for float operations.
/// </summary>

[ToolboxItem(false)]
public class FloatPreview : TemplatedControl {
    // ======================================================
    // Constructors
    // ======================================================

    /// <summary>
    /// Initializes a new instance of the FloatPreview class.
    /// </summary>
    public FloatPreview() {
    }
}
