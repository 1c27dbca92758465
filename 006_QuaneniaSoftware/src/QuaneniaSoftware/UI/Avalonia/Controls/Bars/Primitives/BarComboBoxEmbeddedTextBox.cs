using System.ComponentModel;
using Avalonia.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents the editable text box portion of a <see cref="BarComboBox"/>.
/// </summary>
[ToolboxItem(false)]
public class BarComboBoxEmbeddedTextBox : EmbeddedTextBox {
		
	/// <summary>
	/// Returns a <see cref="AutomationPeer"/> for use in the automation infrastructure.
	/// </summary>
	/// <returns>A <see cref="AutomationPeer"/> for use in the automation infrastructure.</returns>
	protected override AutomationPeer OnCreateAutomationPeer() {
		// Gives automation a peer specific to the combo box text box.
		return new BarComboBoxEmbeddedTextBoxAutomationPeer(this);
	}
}
