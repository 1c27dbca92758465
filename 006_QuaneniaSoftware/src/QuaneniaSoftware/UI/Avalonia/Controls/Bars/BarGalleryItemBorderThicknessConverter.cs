using System;
using System.Globalization;
using Avalonia;
using Avalonia.Data;
using Avalonia.Data.Converters;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars {
	
	/// <summary>
	/// Converts values for setting border thickness on <see cref="RibbonGallery"/> elements.
	/// </summary>
	public class BarGalleryItemBorderThicknessConverter : IValueConverter {
		
		/// <summary>
		/// Converts a value. 
		/// </summary>
		/// <param name="value">The value produced by the binding source.</param>
		/// <param name="targetType">The type of the binding target property.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
		public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) {
			// Every edge is either 1 or 0; grouped items drop shared edges so adjacent borders
			// don't double up.
			int one = 1;
			if (value is BarGalleryItemLayoutBehavior behavior)
				switch (behavior) {
					// A group of three gives (1,1,1,0), (1,0,1,0), then (1,0,1,1), drawing one
					// outline around the whole group.
					case BarGalleryItemLayoutBehavior.GroupStart:
						// Left/Top/Right
						return new Thickness(one, one, one, 0);
					case BarGalleryItemLayoutBehavior.GroupInner:
						// Left/Right
						return new Thickness(one, 0, one, 0);
					case BarGalleryItemLayoutBehavior.GroupEnd:
						// Left/Right/Bottom
						return new Thickness(one, 0, one, one);
				}

			// Default
			return new Thickness(one);
		}

		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">The value that is produced by the binding target.</param>
		/// <param name="targetType">The type to convert to.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
		public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) {
			// Conversion is one-way; ConvertBack reports a binding error instead of throwing.
			return new BindingNotification(new NotImplementedException(), BindingErrorType.Error);
		}
	}
}
