namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// The title bar of a chromed window.
/// </summary>
public class WindowTitleBar : TemplatedControl {
}
