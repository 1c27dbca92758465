using System.Collections.Generic;
using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="RibbonBackstageTabItem"/>s.
/// </summary>
public class RibbonBackstageTabItemAutomationPeer : ListItemAutomationPeer
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonBackstageTabItemAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="RibbonBackstageTabItem"/>.</param>
	public RibbonBackstageTabItemAutomationPeer(RibbonBackstageTabItem owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	/// <inheritdoc />
	protected override string GetAutomationIdCore()
		=> this.ResolveAutomationId(() => base.GetAutomationIdCore());

	/// <inheritdoc />
	protected override IReadOnlyList<AutomationPeer>? GetChildrenCore()
		=> null;

	/// <inheritdoc />
	protected override string GetClassNameCore()
		=> Owner.GetType().Name;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "ribbon backstage tab";

	/// <inheritdoc />
	protected override string GetNameCore()
		=> this.ResolveName(() => base.GetNameCore());
}
