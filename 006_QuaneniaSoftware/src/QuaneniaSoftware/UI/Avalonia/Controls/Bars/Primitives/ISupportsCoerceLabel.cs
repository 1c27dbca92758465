namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Marks a control whose label is generated when none is set.
/// </summary>
public interface ISupportsCoerceLabel {
}
