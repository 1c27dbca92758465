using Avalonia.Automation;
using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes <see cref="TaskTabControl"/> types to UI Automation.
/// </summary>
public class TaskTabControlAutomationPeer : SelectingItemsControlAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="TaskTabControlAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The element associated with this automation peer.</param>
	public TaskTabControlAutomationPeer(TaskTabControl owner) : base(owner)
	{
	}

	/// <inheritdoc/>
	protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Tab;

	/// <inheritdoc/>
	protected override string? GetClassNameCore() => Owner!.GetType().Name;

	/// <inheritdoc/>
	protected override string? GetLocalizedControlTypeCore() => "task tabs";
}
