using Avalonia.Controls;
using Avalonia.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using System.ComponentModel;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides the separator for a <see cref="BarMenu"/>.
/// </summary>
[ToolboxItem(false)]
public class BarMenuSeparator : Separator {
	/// <summary>
	/// Initializes any type information for this class.
	/// </summary>
	static BarMenuSeparator() {
		// Override the IsMenuControl attached property
		BarControlService.IsMenuControlProperty.OverrideDefaultValue<BarMenuSeparator>(true);
	}

	/// <summary>
	/// Creates a new automation peer for this element.
	/// </summary>
	protected override AutomationPeer OnCreateAutomationPeer() {
		// The peer class comes from this library's automation namespace, so screen readers see a
		// bar-specific separator rather than the stock Avalonia one.
		return new BarMenuSeparatorAutomationPeer(this);
	}
}
