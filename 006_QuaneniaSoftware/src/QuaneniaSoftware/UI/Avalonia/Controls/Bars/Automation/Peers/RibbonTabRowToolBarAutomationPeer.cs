using Avalonia.Automation;
using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes <see cref="RibbonTabRowToolBar"/> types to UI Automation.
/// </summary>
public class RibbonTabRowToolBarAutomationPeer : ControlAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonTabRowToolBarAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The element associated with this automation peer.</param>
	public RibbonTabRowToolBarAutomationPeer(RibbonTabRowToolBar owner) : base(owner)
	{
	}

	/// <inheritdoc/>
	protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.ToolBar;

	/// <inheritdoc/>
	protected override string? GetClassNameCore() => Owner!.GetType().Name;

	/// <inheritdoc/>
	protected override string? GetLocalizedControlTypeCore() => "ribbon tab row toolbar";
}
