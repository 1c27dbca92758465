namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a variant of a variant size item container.
/// </summary>
public interface IVariant {
}
