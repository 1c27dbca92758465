using Avalonia.Automation;
using Avalonia.Automation.Peers;
using System.Collections.Generic;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes <see cref="TaskTabItem"/> types to UI Automation.
/// </summary>
public class TaskTabItemAutomationPeer : ListItemAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="TaskTabItemAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The element associated with this automation peer.</param>
	public TaskTabItemAutomationPeer(TaskTabItem owner) : base(owner)
	{
	}

	/// <inheritdoc/>
	protected override string? GetAutomationIdCore() =>
		this.ResolveAutomationId(base.GetAutomationIdCore);

	/// <inheritdoc/>
	protected override IReadOnlyList<AutomationPeer>? GetChildrenCore() => null;

	/// <inheritdoc/>
	protected override string? GetClassNameCore() => Owner!.GetType().Name;

	/// <inheritdoc/>
	protected override string? GetLocalizedControlTypeCore() => "task tab";

	/// <inheritdoc/>
	protected override string? GetNameCore() =>
		this.ResolveName(base.GetNameCore);
}
