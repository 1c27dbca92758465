/*
 * MDI kinds: None, the default value 0, then Tabbed and Standard.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

public enum MdiKind
{
	None,
	Tabbed,
	Standard
}
