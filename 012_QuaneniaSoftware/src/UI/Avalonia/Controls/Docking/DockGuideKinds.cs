/*
 * Bit flags for dock guides: four outer sides (1 to 8), four inner sides (16 to 128) and Center
 * (256), so Outer is 15, Inner is 240 and all of them together are 511.
 */
using System;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

[Flags]
public enum DockGuideKinds
{
	None = 0,
	OuterLeft = 1,
	OuterTop = 2,
	OuterRight = 4,
	OuterBottom = 8,
	Outer = OuterBottom | OuterLeft | OuterRight | OuterTop,
	InnerLeft = 16,
	InnerTop = 32,
	InnerRight = 64,
	InnerBottom = 128,
	Inner = InnerBottom | InnerLeft | InnerRight | InnerTop,
	Center = 256
}
