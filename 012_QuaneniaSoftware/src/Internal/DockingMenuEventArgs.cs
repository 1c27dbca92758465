using System;
using Avalonia;
using Avalonia.Input;
using Avalonia.Interactivity;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents event arguments related to the display of a menu for docking-related items.
	/// </summary>
	internal class DockingMenuEventArgs : RoutedEventArgs
	{
		private readonly Vector sourcePosition;
		/// <summary>
		/// Not readonly: SetPixelPosition may change it after construction. Null means no screen
		/// position was supplied.
		/// </summary>
		private PixelPoint? pixelPosition;
		private readonly PointerPressedEventArgs? sourceEventArgs;

		/// <summary>
		/// Initializes a new instance of the DockingMenuEventArgs class.
		/// </summary>
		public DockingMenuEventArgs(Vector sourcePosition, PointerPressedEventArgs? sourceEventArgs, PixelPoint? pixelPosition) : base()
		{
			this.sourcePosition = sourcePosition;
			// A null source event throws here, so GetSourceEventArgs never returns null despite
			// its nullable type.
			this.sourceEventArgs = sourceEventArgs ?? throw new ArgumentNullException(nameof(sourceEventArgs));
			// Routes through the setter so construction and later updates share one path.
			SetPixelPosition(pixelPosition);
		}

		/// <summary>
		/// Gets the source position.
		/// </summary>
		public Vector GetSourcePosition() { return sourcePosition; }
		/// <summary>
		/// Gets the pixel position of the menu.
		/// </summary>
		public PixelPoint? GetPixelPosition() { return pixelPosition; }
		/// <summary>
		/// Sets the pixel position of the menu.
		/// </summary>
		public void SetPixelPosition(PixelPoint? value)
		{
			pixelPosition = value;
		}
		/// <summary>
		/// Gets the source event arguments.
		/// </summary>
		public PointerPressedEventArgs? GetSourceEventArgs() { return sourceEventArgs; }
	}
}
