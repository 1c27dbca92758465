using Avalonia.Automation;
using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;

/// <summary>
/// Explicit automation peer for <see cref="StandardMdiHost"/>, exposing the MDI host surface
/// to UI Automation.
/// </summary>
public class StandardMdiHostAutomationPeer : ControlAutomationPeer
{
	private readonly StandardMdiHost _owner;

	/// <summary>
	/// Initializes a new instance of the <see cref="StandardMdiHostAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The <see cref="StandardMdiHost"/> that owns this peer.</param>
	public StandardMdiHostAutomationPeer(StandardMdiHost owner)
		: base(owner)
	{
		// The same instance is given to the base constructor, so both Owner views agree.
		_owner = owner;
	}

	/// <summary>
	/// Gets the <see cref="StandardMdiHost"/> that owns this peer.
	/// </summary>
	internal new StandardMdiHost Owner => _owner;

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
		=> "standard mdi host";
}
