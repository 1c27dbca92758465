using System.Collections.Generic;
using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes a <see cref="BarMenuHeading"/> to UI automation.
/// </summary>
public class BarMenuHeadingAutomationPeer : ControlAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BarMenuHeadingAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner of the automation peer.</param>
	public BarMenuHeadingAutomationPeer(BarMenuHeading owner)
		: base(owner)
	{
	}

	/// <inheritdoc/>
	protected override string? GetAutomationIdCore()
		=> this.ResolveAutomationId(base.GetAutomationIdCore);

	/// <inheritdoc/>
	protected override IReadOnlyList<AutomationPeer>? GetChildrenCore()
		=> null;

	/// <inheritdoc/>
	protected override string GetClassNameCore()
		=> Owner.GetType().Name;

	/// <inheritdoc/>
	protected override string GetLocalizedControlTypeCore()
		=> "bar menu heading";

	/// <inheritdoc/>
	protected override string? GetNameCore()
		=> this.ResolveName(base.GetNameCore);
}
