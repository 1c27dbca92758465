using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Implements a docking window container's tab item.
/// </summary>

[ToolboxItem(false)]
public class DockingWindowContainerTabItem : AdvancedTabItem {
    // ======================================================
    // Constructors
    // ======================================================

    /// <summary>
    /// Initializes a new instance of the DockingWindowContainerTabItem class.
    /// </summary>
    public DockingWindowContainerTabItem() {
    }

    /// <summary>
    /// When implemented in a derived class, returns class-specific <see cref="AutomationPeer"/> subclass to associate with the <see cref="Control"/> subclass.
    /// </summary>
    /// <returns>The class-specific <see cref="AutomationPeer"/> subclass to associate with the <see cref="Control"/> subclass.</returns>
    protected override AutomationPeer OnCreateAutomationPeer() {
        // The peer type is specific to docking, while StyleKeyOverride below makes this tab use
        // the AdvancedTabItem style. Themes therefore need no separate style for this class, and
        // automation clients still see their own peer type for docking tabs.
        return new QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers.DockingWindowContainerTabItemAutomationPeer(this);
    }

    // ======================================================
    // Properties
    // ======================================================

    /// <summary>
    /// When overridden in a derived class, gets a key used for looking up the control's tab container style.
    /// </summary>
    /// <returns>The resource key for getting the style for the tab control classes. In this case it is <see cref="AdvancedTabItem"/>.</returns>
    protected override Type StyleKeyOverride => typeof(AdvancedTabItem);
}
