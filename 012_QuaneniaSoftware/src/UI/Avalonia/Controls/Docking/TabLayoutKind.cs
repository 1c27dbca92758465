/*
 * Tab layout kinds: Normal, the default value 0, then Pinned and Preview.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

public enum TabLayoutKind
{
	Normal,
	Pinned,
	Preview
}
