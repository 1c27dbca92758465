using System.ComponentModel;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Metadata;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Represents a surface that renders a title bar gripper.
/// </summary>
[ToolboxItem(false)]
public class ToolWindowContainerTitleBarGripper : Decorator {
  private GeometryGroup? gripperVectorGeometry;

  /// <summary>
  /// Identifies the Foreground avalonia property.
  /// </summary>
  public static readonly AttachedProperty<IBrush> ForegroundProperty =
    TextElement.ForegroundProperty.AddOwner<ToolWindowContainerTitleBarGripper>();

  /// <summary>
  /// Initializes the <see cref="ToolWindowContainerTitleBarGripper"/> class.
  /// </summary>
  static ToolWindowContainerTitleBarGripper() {
    // With no inherited or local brush, the default stays null and Render draws nothing.
    TextElement.ForegroundProperty.OverrideDefaultValue(typeof(ToolWindowContainerTitleBarGripper), null);
    // A Foreground change triggers a repaint.
    AffectsRender<ToolWindowContainerTitleBarGripper>(ForegroundProperty);
  }

  /// <summary>
  /// Gets the underlying geometry.
  /// </summary>
  private GeometryGroup GripperVectorGeometry {
    get {
      // Built once per instance on first use. It holds three 1x1 squares at (0,0), (2,2) and
      // (0,4).
      return (gripperVectorGeometry ??=
        new GeometryGroup {
          Children = {
            new RectangleGeometry(new Rect(0, 0, 1, 1)),
            new RectangleGeometry(new Rect(2, 2, 1, 1)),
            new RectangleGeometry(new Rect(0, 4, 1, 1))
          }
        }
      );
    }
  }

  /// <summary>
  /// Gets or sets the foreground brush.
  /// </summary>
  public IBrush? Foreground {
    get {
      return GetValue(ForegroundProperty);
    }
    set {
      SetValue(ForegroundProperty, value);
    }
  }

  /// <summary>
  /// Renders the decorator.
  /// </summary>
  /// <param name="context">The drawing context.</param>
  public override void Render(DrawingContext context) {
    DrawingContext drawingContext = context;
    IBrush? brush = Foreground;

    if (brush != null) {
      const int Size = 4;

      // One tile is 4 units wide and 4 tall. The dots repeat every 4 units across and every 4
      // units down.
      var tileRect = new Rect(0, 0, Size, Size);
      var drawing = new GeometryDrawing {
        Brush = brush,
        Geometry = GripperVectorGeometry,
      };

      var tileBrush = new DrawingBrush(drawing) {
        TileMode = TileMode.Tile,
        SourceRect = new(tileRect, RelativeUnit.Absolute),
        DestinationRect = new(tileRect, RelativeUnit.Absolute),
      };

      // Tiles cover the whole bounds from the local origin, so the pattern aligns with the
      // top-left corner.
      drawingContext.DrawRectangle(
        tileBrush,
        null,
        new Rect(Bounds.Size)
      );
    }
  }
}
