using System;

using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Provides information for the <see cref="AdvancedTabControl.CreateTabControlMenu"/> event.
	/// </summary>
	public class AdvancedTabControlMenuEventArgs : EventArgs
	{
		private MenuFlyout menu;
		private readonly AdvancedTabItem tabItem;

		/// <summary>
		/// Gets or sets the <see cref="MenuFlyout"/> that will be shown.
		/// </summary>
		public MenuFlyout? Menu
		{
			get
			{
				return menu;
			}
			set
			{
				// A handler may assign null here.
				menu = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="AdvancedTabItem"/> that triggered the menu to be created.
		/// </summary>
		public AdvancedTabItem TabItem
		{
			get
			{
				return tabItem;
			}
			// The init accessor is internal, so only this assembly can set the tab; handlers can
			// read it but cannot redirect the event to another tab.
			internal init
			{
				tabItem = value;
			}
		}
	}
}
