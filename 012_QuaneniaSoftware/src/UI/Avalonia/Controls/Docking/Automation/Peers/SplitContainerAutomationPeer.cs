using Avalonia.Automation;
using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;

/// <summary>
/// Explicit automation peer for <see cref="SplitContainer"/>, exposing the split container
/// to UI Automation.
/// </summary>
public class SplitContainerAutomationPeer : ControlAutomationPeer
{
	/// <summary>
	/// Kept so Owner can be exposed as SplitContainer; the base property is typed only as Control.
	/// </summary>
	private readonly SplitContainer _owner;

	/// <summary>
	/// Initializes a new instance of the <see cref="SplitContainerAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The <see cref="SplitContainer"/> that owns this peer.</param>
	public SplitContainerAutomationPeer(SplitContainer owner)
		: base(owner)
	{
		// The same owner reference is passed to the base, so the base Owner and this typed Owner
		// always refer to one object.
		_owner = owner;
	}

	/// <summary>
	/// Gets the <see cref="SplitContainer"/> that owns this peer.
	/// </summary>
	internal new SplitContainer Owner => _owner;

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
		=> "split container";

	/// <summary>
	/// Gets whether the element is a content element.
	/// </summary>
	/// <returns>Always <see langword="false"/> because the peer can accommodate children.</returns>
	protected override bool IsContentElementCore()
		=> false;

	/// <summary>
	/// Gets whether the element is a control element.
	/// </summary>
	/// <returns>Always <see langword="false"/>.</returns>
	protected override bool IsControlElementCore()
		=> false;
}
