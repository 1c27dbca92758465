/*
 * Bit flags that can combine: StandardMdi (1) together with Floating (2) gives 3, while None is 0.
 */
using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

[Flags]
public enum SizeToContentModes
{
	None = 0,
	StandardMdi = 1,
	Floating = 2
}
