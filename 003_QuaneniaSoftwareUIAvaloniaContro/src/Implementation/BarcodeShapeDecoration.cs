namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

/// <summary>
/// Represents a renderable geometric decoration.
/// </summary>
public class BarcodeShapeDecoration : BarcodeDecorationBase {
  /// <summary>
  /// Gets or sets the shape geometry produced by the decoration.
  /// </summary>
  public BarcodeShapeKind ShapeKind {
    // The exporter sends this kind to the shared shape helper, both when the shape joins the
    // module path and when it gets its own path.
    get;
    set;
  }

  /// <summary>
  /// Gets or sets the outline thickness in DIPs.
  /// A value of 0 produces a filled shape; a positive value produces a stroked outline.
  /// </summary>
  public double StrokeThickness {
    // A positive value strokes the outline and pulls the bounds in by half this width; zero or
    // less fills the shape.
    get;
    set;
  }
}
