using Avalonia.Automation;
using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes <see cref="StandaloneToolBar"/> types to UI Automation.
/// </summary>
public class StandaloneToolBarAutomationPeer : ControlAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="StandaloneToolBarAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The element associated with this automation peer.</param>
	public StandaloneToolBarAutomationPeer(StandaloneToolBar owner) : base(owner)
	{
	}

	/// <inheritdoc/>
	protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.ToolBar;

	/// <inheritdoc/>
	protected override string? GetClassNameCore() => Owner!.GetType().Name;

	/// <inheritdoc/>
	protected override string? GetLocalizedControlTypeCore() => "standalone toolbar";
}
