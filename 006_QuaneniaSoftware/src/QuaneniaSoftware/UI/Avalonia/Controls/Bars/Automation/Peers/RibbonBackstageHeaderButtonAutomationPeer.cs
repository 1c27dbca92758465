using System.Collections.Generic;
using Avalonia.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="RibbonBackstageHeaderButton"/>s.
/// </summary>
public class RibbonBackstageHeaderButtonAutomationPeer : ButtonAutomationPeer
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonBackstageHeaderButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="RibbonBackstageHeaderButton"/>.</param>
	public RibbonBackstageHeaderButtonAutomationPeer(RibbonBackstageHeaderButton owner)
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
		=> "ribbon backstage header button";
}
