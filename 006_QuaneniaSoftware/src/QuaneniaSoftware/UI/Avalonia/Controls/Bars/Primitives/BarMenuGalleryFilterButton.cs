using System.ComponentModel;
using Avalonia.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives {

	/// <summary>
	/// Represents a button for filtering a gallery menu.
	/// </summary>
	[ToolboxItem(false)]
	public class BarMenuGalleryFilterButton : BarPopupButtonBase {

		/// <summary>
		/// Creates <see cref="AutomationPeer"/> for the <see cref="BarMenuGalleryFilterButton"/> instance.
		/// </summary>
		/// <returns>An <see cref="AutomationPeer"/> for the <see cref="BarMenuGalleryFilterButton"/> instance.</returns>
		protected override AutomationPeer OnCreateAutomationPeer() {
			// A dedicated peer lets assistive technology report this button as a gallery filter
			// rather than as a generic popup button.
			return new BarMenuGalleryFilterButtonAutomationPeer(this);
		}
		
	}
}
