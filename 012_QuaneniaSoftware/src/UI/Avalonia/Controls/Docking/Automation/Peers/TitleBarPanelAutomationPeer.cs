using Avalonia.Automation;
using Avalonia.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;

/// <summary>
/// Explicit automation peer for <see cref="TitleBarPanel"/>, exposing the title bar panel
/// to UI Automation.
/// </summary>
public class TitleBarPanelAutomationPeer : ControlAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="TitleBarPanelAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The <see cref="TitleBarPanel"/> that owns this peer.</param>
	public TitleBarPanelAutomationPeer(TitleBarPanel owner)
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
		=> "title bar panel";

	/// <summary>
	/// Gets whether the element is a content element.
	/// </summary>
	/// <returns>Always <see langword="false"/> because the peer can accommodate children.</returns>
	protected override bool IsContentElementCore()
		=> false;
}
