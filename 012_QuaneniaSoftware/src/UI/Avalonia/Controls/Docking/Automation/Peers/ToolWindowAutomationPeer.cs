namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;

/// <summary>
/// Explicit automation peer for <see cref="ToolWindow"/>, inheriting all docking window
/// exposure from its <see cref="DockingWindowAutomationPeerBase"/> base.
/// </summary>
public class ToolWindowAutomationPeer : DockingWindowAutomationPeerBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ToolWindowAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The <see cref="ToolWindow"/> that owns this peer.</param>
	public ToolWindowAutomationPeer(ToolWindow owner)
		: base(owner)
	{
	}

	/// <summary>
	/// Gets the UI Automation control type name.
	/// </summary>
	/// <returns>The control type string.</returns>
	protected override string GetLocalizedControlTypeCore()
		=> "tool window";
}
