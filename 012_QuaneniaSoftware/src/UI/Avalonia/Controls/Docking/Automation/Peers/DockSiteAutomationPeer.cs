using Avalonia.Automation;
using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;

/// <summary>
/// Explicit automation peer for <see cref="DockSite"/>, exposing the dock site
/// container to UI Automation.
/// </summary>
public class DockSiteAutomationPeer : ControlAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="DockSiteAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The <see cref="DockSite"/> that owns this peer.</param>
	public DockSiteAutomationPeer(DockSite owner)
		: base(owner)
	{
	}

	/// <summary>
	/// Gets the UI Automation control type. Uses <see cref="AutomationControlType.Group"/>.
	/// </summary>
	/// <returns>The <see cref="AutomationControlType"/> value.</returns>
	protected override AutomationControlType GetAutomationControlTypeCore()
		=> AutomationControlType.Group;

	/// <summary>
	/// Gets the class name of the element type.
	/// </summary>
	/// <returns>The class name.</returns>
	protected override string GetClassNameCore()
		=> Owner.GetType().Name;

	/// <summary>
	/// Gets the UI Automation control type name.
	/// </summary>
	/// <returns>The control type string.</returns>
	protected override string GetLocalizedControlTypeCore()
		=> "dock site";

	/// <summary>
	/// Gets whether the element is a content element.
	/// </summary>
	/// <returns>Always <see langword="false"/> because the peer can accommodate children.</returns>
	protected override bool IsContentElementCore()
		=> false;
}
