using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Implements a preview for docking operations.
/// </summary>

[ToolboxItem(false)]
public class DockPreview : TemplatedControl {
    // ======================================================
    // Constructors
    // ======================================================

    /// <summary>
    /// Initializes a new instance of the <see cref="DockPreview"/> class.
    /// </summary>
    public DockPreview() {
    }

    // ======================================================
    // Dependency Properties
    // ======================================================

    /// <summary>
    /// Identifies the Geometry dependency property.
    /// </summary>
    public static readonly StyledProperty<Geometry?> GeometryProperty = AvaloniaProperty.Register<DockPreview, Geometry?>(nameof(Geometry));

    /// <summary>
    /// Gets or sets the geometry feedback.
    /// </summary>
    /// <returns>
    /// The <see cref="Geometry"/> path data that indicates for the current document the geometry feedback.
    /// </returns>
    /// <remarks>The default value is <see langword="null"/>.</remarks>
    public Geometry? Geometry {
        // This is a styled property so the preview template and styles can bind to it. The default
        // is null.
        get => GetValue(GeometryProperty);
        set => SetValue(GeometryProperty, value);
    }
}
