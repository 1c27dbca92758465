using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;

/// <summary>
/// Explicit automation peer for <see cref="ToolWindowContainer"/>.
/// </summary>
public class ToolWindowContainerAutomationPeer : DockingWindowContainerBaseAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ToolWindowContainerAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The <see cref="ToolWindowContainer"/> that owns this peer.</param>
	public ToolWindowContainerAutomationPeer(ToolWindowContainer owner)
		: base(owner)
	{
	}

	/// <summary>
	/// Gets the UI Automation control type name.
	/// </summary>
	/// <returns>The control type string.</returns>
	protected override string GetLocalizedControlTypeCore()
		=> "tool window container";
}
