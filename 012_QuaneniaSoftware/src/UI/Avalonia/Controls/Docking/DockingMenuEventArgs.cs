using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents event arguments related to the display of a <see cref="MenuFlyout"/> for a <see cref="DockingWindow"/>.
	/// </summary>
	public class DockingMenuEventArgs : DockingWindowEventArgs
	{
		/// <summary>
		/// Settable and nullable, so whoever handles the event may supply, replace or clear the
		/// menu.
		/// </summary>
		private MenuFlyout? menu;
		/// <summary>
		/// Fixed at construction; only Menu can change.
		/// </summary>
		private readonly DockingMenuKind kind;

		/// <summary>
		/// Initializes a new instance of the <see cref="DockingMenuEventArgs"/> class.
		/// </summary>
		public DockingMenuEventArgs(DockingMenuKind kind) 
		{
			this.kind = kind;
		}

		/// <summary>
		/// Gets or sets the menu.
		/// </summary>
		public MenuFlyout? Menu
		{
			get { return menu; }
			set { menu = value; }
		}

		/// <summary>
		/// Gets the kind of docking menu.
		/// </summary>
		public DockingMenuKind Kind => kind;
	}
}
