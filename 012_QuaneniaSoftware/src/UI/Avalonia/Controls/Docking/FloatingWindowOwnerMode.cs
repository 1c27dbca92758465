/*
 * Owner mode with two values; Default is 0 and therefore the type's default.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

public enum FloatingWindowOwnerMode
{
	Default,
	Always
}
