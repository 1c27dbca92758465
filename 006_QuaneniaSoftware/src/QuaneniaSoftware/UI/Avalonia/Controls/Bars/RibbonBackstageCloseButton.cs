using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a <see cref="RibbonBackstage"/> close button.
/// </summary>
[System.ComponentModel.ToolboxItem(false)]
public class RibbonBackstageCloseButton : Button
{
    /// <inheritdoc />
    protected override AutomationPeer OnCreateAutomationPeer() => new Automation.Peers.RibbonBackstageCloseButtonAutomationPeer(this);
}
