using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Data.Converters;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Implements a one-way converter that returns a value indicating the orientation for a dock.
/// </summary>
internal sealed class DockToValueConverter : IValueConverter {
    /// <summary>
    /// This is a per-instance setting, so each converter instance must be configured separately.
    /// </summary>
    private bool isRightToLeft;

    /// <summary>
    /// Returns a value indicating the orientation for a dock.
    /// </summary>
    /// <returns>
    /// <see cref="Orientation.Horizontal"/> if the specified dock is horizontal; otherwise, <see cref="Orientation.Vertical"/>.
    /// </returns>
    /// <param name="value">The <see cref="Dock"/> to convert.</param>
    public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture) {
        // Any value that is not a Dock, null included, returns a binding error instead of
        // throwing.
        if (value is not Dock dock)
            return new Avalonia.Data.BindingNotification(new ArgumentException("Value must be of type Dock.", nameof(value)), Avalonia.Data.BindingErrorType.Error);

        // Top and Bottom give Vertical, and Left and Right give Horizontal. IsRightToLeft swaps
        // both results, so Top gives Horizontal when it is set.
        if (dock is Dock.Top or Dock.Bottom) {
            return IsRightToLeft ? Orientation.Horizontal : Orientation.Vertical;
        }
        else {
            return IsRightToLeft ? Orientation.Vertical : Orientation.Horizontal;
        }
    }

    /// <summary>
    /// Converts a value back, which is not supported.
    /// </summary>
    /// <returns>
    /// A binding notification that reports an error.
    /// </returns>
    /// <param name="value">The value to convert back.</param>
    public object ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture) => new Avalonia.Data.BindingNotification(new NotImplementedException(), Avalonia.Data.BindingErrorType.Error);

    /// <summary>
    /// Gets or sets a value indicating whether the culture is RightToLeft.
    /// </summary>
    public bool IsRightToLeft {
        get => isRightToLeft;
        set => isRightToLeft = value;
    }
}
