using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

/// <summary>
/// Represents the complete rendered barcode result before view construction.
/// </summary>
public class BarcodeRenderData {
  /// <summary>
  /// Initializes a new instance of the <see cref="BarcodeRenderData"/> class.
  /// </summary>
  public BarcodeRenderData() {
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="BarcodeRenderData"/> class.
  /// </summary>
  /// <param name="request">The encoding request whose presentation defaults should seed the render data.</param>
  internal BarcodeRenderData(BarcodeEncodingRequest request) : this() {
    // Throws before any brush or shape is copied, so no partly seeded instance can come from a
    // null request.
    ArgumentNullException.ThrowIfNull(request);

    // Each value here replaces the matching property default, so the request's presentation
    // settings win over the White background and Black foreground.
    Background = request.Background;
    // Foreground also fills every shape decoration and text caption whose own brush is null, so
    // this one value colors all of them.
    Foreground = request.Foreground;
    PrimaryAccent = request.PrimaryAccent;
    SecondaryAccent = request.SecondaryAccent;
    // This default shape applies to every module unless BarcodeShapeHelper resolves another shape
    // for that module.
    ModuleShapeKind = request.ModuleShapeKind;
  }

  /// <summary>
  /// Gets the background brush for the barcode.
  /// </summary>
  public IBrush Background { get; init; } = Brushes.White;

  /// <summary>
  /// Gets the collection of decorations.
  /// </summary>
  public IList<BarcodeDecorationBase> Decorations { get; init; } = [];

  /// <summary>
  /// Gets the foreground brush for barcode modules.
  /// </summary>
  public IBrush Foreground { get; init; } = Brushes.Black;

  /// <summary>
  /// Gets the collection of barcode modules.
  /// </summary>
  public IList<BarcodeModule> Modules { get; init; } = [];

  /// <summary>
  /// Gets the selected default module shape geometry.
  /// </summary>
  public BarcodeShapeKind ModuleShapeKind { get; init; }

  /// <summary>
  /// Gets the brush used for primary decoration accents.
  /// </summary>
  public IBrush? PrimaryAccent { get; init; }

  /// <summary>
  /// Gets the brush used for secondary decoration accents.
  /// </summary>
  public IBrush? SecondaryAccent { get; init; }

  /// <summary>
  /// Gets the overall barcode size in DIPs.
  /// </summary>
  public Size Size { get; init; }

  /// <summary>
  /// Gets the validation result captured during render-data construction.
  /// </summary>
  public BarcodeValidationResult? ValidationResult { get; init; }
}
