using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using System;
using System.Globalization;

namespace QuaneniaSoftware.Internal
{
	/// <summary>Converts a <see cref="Dock"/> value to an <see cref="Orientation"/> value.</summary>
	internal sealed class DockToOrientationConverter : IValueConverter
	{
		/// <summary>
		/// Gets or sets a value indicating whether the layout direction will be reversed.
		/// </summary>
		public bool IsRightToLeft { get; set; }

		/// <summary>Converts a value.</summary>
		/// <param name="value">
		/// The value produced by the binding source.
		/// </param>
		/// <param name="targetType">
		/// The type to convert to.
		/// </param>
		/// <param name="parameter">
		/// The converter parameter to use.
		/// </param>
		/// <param name="culture">
		/// The culture to use in the converter.
		/// </param>
		/// <returns>The converted value.</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Boxed Dock values and null both fail this test, so a null source reports a binding
			// error instead of throwing.
			if (!(value is Dock))
				return new BindingNotification(new ArgumentException("Value must be of type Dock.", "value"), BindingErrorType.Error);

			Dock dockValue = (Dock)value;
			// Left and right docking lays items out side by side, and top or bottom docking stacks
			// them. IsRightToLeft swaps both results.
			if ((dockValue == Dock.Left) || (dockValue == Dock.Right))
				return (IsRightToLeft ? Orientation.Vertical : Orientation.Horizontal);
			return (IsRightToLeft ? Orientation.Horizontal : Orientation.Vertical);
		}

		/// <summary>Converts a value.</summary>
		/// <param name="value">
		/// The value that is produced by the binding target.
		/// </param>
		/// <param name="targetType">
		/// The type to convert to.
		/// </param>
		/// <param name="parameter">
		/// The converter parameter to use.
		/// </param>
		/// <param name="culture">
		/// The culture to use in the converter.
		/// </param>
		/// <returns>The converted value.</returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only one-way bindings are supported. A two-way binding gets an error notification
			// instead of an exception.
			return new BindingNotification(new NotImplementedException(), BindingErrorType.Error);
		}
	}

	/// <summary>Converts a <see cref="Thickness"/> value to another <see cref="Thickness"/> based on the relative <see cref="Dock"/> location.</summary>
	internal sealed class TabbedContainerThicknessConverter : IValueConverter
	{
		/// <summary>
		/// Gets or sets the tab strip placement.
		/// </summary>
		public Dock TabStripPlacement { get; set; } = Dock.Top;

		/// <summary>Converts a value.</summary>
		/// <param name="value">
		/// The value produced by the binding source.
		/// </param>
		/// <param name="targetType">
		/// The type to convert to.
		/// </param>
		/// <param name="parameter">
		/// The converter parameter to use.
		/// </param>
		/// <param name="culture">
		/// The culture to use in the converter.
		/// </param>
		/// <returns>The converted value.</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(value is Thickness))
				return new BindingNotification(new ArgumentException("Value is not a Thickness.", "value"), BindingErrorType.Error);

			Thickness input = (Thickness)value;
			switch (TabStripPlacement)
			{
				// For a top placement the thickness passes through unchanged. Other placements
				// rotate it so the same side stays next to the tab strip. For example, (1,2,3,4)
				// with Bottom becomes (3,4,1,2).
				case Dock.Bottom: return new Thickness(input.Right, input.Bottom, input.Left, input.Top);
				// A left placement rotates one step, so (1,2,3,4) becomes (2,3,4,1).
				case Dock.Left: return new Thickness(input.Top, input.Right, input.Bottom, input.Left);
				// A right placement rotates the other way, so (1,2,3,4) becomes (4,1,2,3).
				case Dock.Right: return new Thickness(input.Bottom, input.Left, input.Top, input.Right);
			}
			// Top, and any value outside the three cases above, keeps the input as it is.
			return input;
		}

		/// <summary>Converts a value.</summary>
		/// <param name="value">
		/// The value that is produced by the binding target.
		/// </param>
		/// <param name="targetType">
		/// The type to convert to.
		/// </param>
		/// <param name="parameter">
		/// The converter parameter to use.
		/// </param>
		/// <param name="culture">
		/// The culture to use in the converter.
		/// </param>
		/// <returns>The converted value.</returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return new BindingNotification(new NotImplementedException(), BindingErrorType.Error);
		}
	}
}
