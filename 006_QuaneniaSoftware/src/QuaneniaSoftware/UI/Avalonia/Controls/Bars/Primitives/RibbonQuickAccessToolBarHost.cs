using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents a host for the <see cref="Ribbon"/> <see cref="QuickAccessToolBar"/>.
/// </summary>
public class RibbonQuickAccessToolBarHost : Decorator {
}
