namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// A window sizing or moving operation; the edge values are the sizing-edge codes 1 to 8, and each edge has its short, resize and compass name.
/// </summary>
public enum ResizeOperation {
	None = 0,
	Left = 1,
	ResizeLeft = Left,
	ResizeWest = Left,
	Right = 2,
	ResizeRight = Right,
	ResizeEast = Right,
	Top = 3,
	ResizeTop = Top,
	ResizeNorth = Top,
	TopLeft = 4,
	ResizeTopLeft = TopLeft,
	ResizeNorthWest = TopLeft,
	TopRight = 5,
	ResizeTopRight = TopRight,
	ResizeNorthEast = TopRight,
	Bottom = 6,
	ResizeBottom = Bottom,
	ResizeSouth = Bottom,
	BottomLeft = 7,
	ResizeBottomLeft = BottomLeft,
	ResizeSouthWest = BottomLeft,
	BottomRight = 8,
	ResizeBottomRight = BottomRight,
	ResizeSouthEast = BottomRight,
	Move = 61440,
}
