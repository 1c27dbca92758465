/*
 * Names the kinds of docking menus, such as tab context and overflow menus, with Unknown as the
 * default value 0.
 */
using Avalonia.Controls;
using Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

public enum DockingMenuKind
{
	Unknown,
	AutoHideContextMenu,
	StandardMdiWindowControlContextMenu,
	TabbedMdiContainerOverflowMenu,
	TabbedMdiContainerTabContextMenu,
	ToolWindowContainerOverflowMenu,
	ToolWindowContainerTabContextMenu,
	WindowControlContextMenu
}
