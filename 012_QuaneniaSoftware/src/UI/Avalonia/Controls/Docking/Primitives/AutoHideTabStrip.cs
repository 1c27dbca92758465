namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// The strip on one edge of a <see cref="DockHost"/> that holds an <see cref="AutoHideTabGroup"/> per auto-hidden container.
/// </summary>
public class AutoHideTabStrip : ItemsControl
{
}
