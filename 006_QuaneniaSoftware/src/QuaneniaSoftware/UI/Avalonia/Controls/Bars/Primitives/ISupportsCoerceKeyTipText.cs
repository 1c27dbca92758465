namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Marks a control whose key tip text is generated when none is set.
/// </summary>
public interface ISupportsCoerceKeyTipText {
}
