using Avalonia.Automation.Peers;
using System.ComponentModel;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using Avalonia.Controls;


namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives
{
    /// <summary>
    /// Represents the button container in the <see cref="AdvancedTabControl"/> that holds the tab list and close buttons.
    /// </summary>
    [ToolboxItem(false)]
    public class AdvancedTabControlButtonPanel : StackPanel
    {
        /// <summary>
        /// Returns an automation peer for the this panel.
        /// </summary>
        /// <returns>A <see cref="AdvancedTabControlButtonPanelAutomationPeer"/> for this panel.</returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new AdvancedTabControlButtonPanelAutomationPeer(this);
        }
    }
}
