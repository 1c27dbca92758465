using System.Globalization;
using global::Avalonia.Data.Converters;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Converters;

/// <summary>
/// How <see cref="ComparisonConverter"/> compares.
/// </summary>
public enum ComparisonConverterOperator {
	/// <summary>The value differs from the compared one.</summary>
	NotEquals,
}

/// <summary>
/// Converts a value to whether it compares with <see cref="CompareTo"/> as the <see cref="Operator"/> says.
/// </summary>
public class ComparisonConverter : IValueConverter {

	/// <summary>Gets or sets the comparison.</summary>
	public ComparisonConverterOperator Operator { get; set; }

	/// <summary>Gets or sets the value compared with.</summary>
	public object? CompareTo { get; set; }

	/// <inheritdoc/>
	public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => this.Operator switch {
		ComparisonConverterOperator.NotEquals => !Equals(value, this.CompareTo),
		_ => throw new NotSupportedException(),
	};

	/// <inheritdoc/>
	public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
