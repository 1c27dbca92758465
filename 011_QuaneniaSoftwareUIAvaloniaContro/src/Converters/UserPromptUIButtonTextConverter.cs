using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using System;
using System.Globalization;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Converters;

/// <summary>
/// Represents a converter that returns a <see cref="UserPromptControl"/> button UI text.
/// </summary>
public class UserPromptUIButtonTextConverter : IValueConverter {

	/// <inheritdoc/>
	public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) {
		MessageBoxResult metadata;
		if (value is MessageBoxResult messageBoxResult)
			metadata = messageBoxResult;
		else {
			// value is a button
			if (value is Button button)
				metadata = UserPromptControl.GetButtonResult(button);
			else {
				// value is enum string
				var valueText = value?.ToString();
				// Text that does not parse as a result is returned as it stands, so plain captions
				// pass through unchanged.
				if (!Enum.TryParse(valueText, out metadata))
					return valueText;
			}
		}

		// A button with no result attached gets whatever GetButtonResult returns for that case.
		return metadata.ToUIButtonText();
	}

	/// <inheritdoc/>
	public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
		=> new BindingNotification(new NotImplementedException(), BindingErrorType.Error);
}
