namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

/// <summary>
/// Represents a single renderable barcode module.
/// </summary>
public readonly struct BarcodeModule {
  /// <summary>
  /// Initializes a new instance of the <see cref="BarcodeModule"/> struct.
  /// </summary>
  /// <param name="bounds">The module bounds, expressed in DIPs.</param>
  /// <param name="kind">The semantic module kind.</param>
  public BarcodeModule(global::Avalonia.Rect bounds, BarcodeModuleKind kind = BarcodeModuleKind.Data) {
    // Bounds are stored as given, in DIPs, with no check; the exporter draws them unchanged, and
    // an error marker insets each edge by half a DIP.
    Bounds = bounds;
    // Kind defaults to Data; only Error changes how the exporter draws a module, as a stroked
    // outline with diagonals instead of a filled shape.
    Kind = kind;
  }

  /// <summary>
  /// Returns a copy of the current module translated by the specified offsets.
  /// </summary>
  /// <param name="offsetX">The horizontal offset in DIPs.</param>
  /// <param name="offsetY">The vertical offset in DIPs.</param>
  /// <returns>A new <see cref="BarcodeModule"/> translated by the specified offsets.</returns>
  internal BarcodeModule WithLocationOffset(double offsetX, double offsetY) =>
    new(new global::Avalonia.Rect(Bounds.X + offsetX, Bounds.Y + offsetY, Bounds.Width, Bounds.Height), Kind);

  /// <summary>
  /// Gets the module bounds, expressed in DIPs.
  /// </summary>
  public global::Avalonia.Rect Bounds { get; init; }

  /// <summary>
  /// Gets the semantic module kind.
  /// </summary>
  public BarcodeModuleKind Kind { get; init; }

  /// <inheritdoc/>
  public override string ToString() =>
    $"{GetType().Name}[Bounds={Bounds}, Kind={Kind}]";
}
