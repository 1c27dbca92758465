using System;
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Converters;
using Avalonia.Input;

#nullable enable

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
	/// <summary>
	/// Provides a default implementation of an input gesture display string provider.
	/// </summary>
	public class InputGestureDisplayStringProvider : IInputGestureDisplayStringProvider
	{
		#region Private Fields
		
		/// <summary>
		/// Created once, lazily, and shared by all instances. The ??= is not synchronized, so
		/// concurrent first calls may each build a converter.
		/// </summary>
		private static PlatformKeyGestureConverter? _platformKeyGestureConverter;
		
		#endregion
		
		#region Public Methods
		
		/// <summary>
		/// Gets the display string for an input gesture.
		/// </summary>
		/// <param name="source">The source from which to extract an input gesture.</param>
		/// <returns>The display string for the input gesture.</returns>
		public virtual string? GetDisplayString(object? source)
		{
			// Check if the gesture can be extracted
			if (source is AvaloniaObject item)
			{
				// An input gesture attached to the item takes priority over any gesture read from
				// the object's own type.
				// GetInputGesture is a plain static method of BarControlService, not an extension.
				var gesture = BarControlService.GetInputGesture(item);
				if (gesture is not null)
					return this.GetKeyGestureDisplayString(gesture);
			}
			return source switch
			{
				KeyBinding keyBinding => this.GetKeyGestureDisplayString(keyBinding.Gesture),
				KeyGesture keyGesture => this.GetKeyGestureDisplayString(keyGesture),
				MenuItem menuItem => this.GetKeyGestureDisplayString(menuItem.InputGesture),
				_ => null,
			};
		}
		
		#endregion
		
		#region Protected Methods
		
		/// <summary>
		/// Gets the display string for an input gesture.
		/// </summary>
		/// <param name="gesture">The source from which to extract an input gesture.</param>
		/// <returns>
		/// The display string for the input gesture.
		/// </returns>
		protected virtual string? GetKeyGestureDisplayString(KeyGesture? gesture)
		{
			// Verify a value was extracted
			if (gesture is null)
				return null;
			
			_platformKeyGestureConverter ??= new PlatformKeyGestureConverter();
			// Formats the gesture for the current platform, for example using modifier symbols on
			// macOS.
			return _platformKeyGestureConverter.Convert(gesture, typeof(string), null, CultureInfo.CurrentCulture) as string;
		}
		
		#endregion
	}
}
