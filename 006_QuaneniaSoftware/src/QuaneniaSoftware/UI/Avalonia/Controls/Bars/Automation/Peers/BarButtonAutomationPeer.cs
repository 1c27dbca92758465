using System.Collections.Generic;
using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes a <see cref="BarButton"/> to UI automation.
/// </summary>
public class BarButtonAutomationPeer : ButtonAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BarButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner of the automation peer.</param>
	public BarButtonAutomationPeer(BarButton owner)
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
		=> "bar button";
}
