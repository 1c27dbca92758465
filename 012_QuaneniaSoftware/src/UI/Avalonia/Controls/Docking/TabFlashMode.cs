/*
 * Tab flash modes: None, which is 0 and the default, then Blink and Smooth.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

public enum TabFlashMode
{
	None,
	Blink,
	Smooth
}
