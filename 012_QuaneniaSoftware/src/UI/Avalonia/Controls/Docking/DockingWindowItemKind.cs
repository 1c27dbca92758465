/*
 * Two item kinds: Document, which is 0 and the default, and Tool.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

public enum DockingWindowItemKind
{
	Document,
	Tool
}
