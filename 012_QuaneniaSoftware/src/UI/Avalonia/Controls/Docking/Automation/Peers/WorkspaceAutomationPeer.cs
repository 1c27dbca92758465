using Avalonia.Automation;
using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;

/// <summary>
/// Explicit automation peer for <see cref="Workspace"/>, exposing the workspace container
/// to UI Automation.
/// </summary>
public class WorkspaceAutomationPeer : ContentControlAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="WorkspaceAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The <see cref="Workspace"/> that owns this peer.</param>
	public WorkspaceAutomationPeer(Workspace owner)
		: base(owner)
	{
	}

	/// <summary>
	/// Gets the UI Automation control type. Uses <see cref="AutomationControlType.Pane"/>.
	/// </summary>
	/// <returns>The <see cref="AutomationControlType"/> value.</returns>
	protected override AutomationControlType GetAutomationControlTypeCore()
		=> AutomationControlType.Pane;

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
		=> "workspace";
}
