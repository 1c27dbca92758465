/*
 * Dock site serialization choice: ToolWindowsOnly, which is 0 and the default, or All.
 */
using System.Xml.Serialization;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;

public enum DockSiteSerializationBehavior
{
	ToolWindowsOnly,
	All
}
