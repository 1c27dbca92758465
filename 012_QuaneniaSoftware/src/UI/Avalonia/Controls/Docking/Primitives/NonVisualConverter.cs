using Avalonia.Data.Converters;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Converter to return a non-Visual value from a Visual value.
/// </summary>
public sealed class NonVisualConverter : IValueConverter
{
    // ======================================================
    // IValueConverter Implementation
    // ======================================================

    /// <summary>
    /// Converts a value back, which is not supported.
    /// </summary>
    /// <returns>
    /// A binding notification that reports an error.
    /// </returns>
    /// <param name="value">The value produced by the binding target.</param>
    /// <param name="targetType">The type of the binding target property.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    public object ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture) => new global::Avalonia.Data.BindingNotification(new NotImplementedException(), global::Avalonia.Data.BindingErrorType.Error);

    /// <summary>
    /// Converts a value.
    /// </summary>
    /// <returns>
    /// A converted value. If the method returns <see langword="null"/>, the valid <see langword="null"/> value is used.
    /// </returns>
    /// <param name="value">The value produced by the binding source.</param>
    /// <param name="targetType">The type to convert to.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture) => value is Visual ? null : value;
}
