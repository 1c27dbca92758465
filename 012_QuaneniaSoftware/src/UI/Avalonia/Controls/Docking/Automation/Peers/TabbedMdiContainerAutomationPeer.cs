using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;

/// <summary>
/// Explicit automation peer for <see cref="TabbedMdiContainer"/>.
/// </summary>
public class TabbedMdiContainerAutomationPeer : DockingWindowContainerBaseAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="TabbedMdiContainerAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The <see cref="TabbedMdiContainer"/> that owns this peer.</param>
	public TabbedMdiContainerAutomationPeer(TabbedMdiContainer owner)
		: base(owner)
	{
	}

	/// <summary>
	/// Gets the UI Automation control type name.
	/// </summary>
	/// <returns>The control type string.</returns>
	protected override string GetLocalizedControlTypeCore()
		=> "tabbed mdi container";
}
