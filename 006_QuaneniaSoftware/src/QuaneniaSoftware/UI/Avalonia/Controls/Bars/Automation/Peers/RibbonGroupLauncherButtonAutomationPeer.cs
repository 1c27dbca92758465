using Avalonia.Automation.Peers;
using Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="RibbonGroupLauncherButton"/>s.
/// </summary>
public class RibbonGroupLauncherButtonAutomationPeer : ButtonAutomationPeer
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonGroupLauncherButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="RibbonGroupLauncherButton"/>.</param>
	public RibbonGroupLauncherButtonAutomationPeer(RibbonGroupLauncherButton owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	/// <inheritdoc />
	protected override string GetAutomationIdCore()
		=> this.ResolveAutomationId(() => base.GetAutomationIdCore());

	/// <inheritdoc />
	protected override string GetClassNameCore()
		=> Owner.GetType().Name;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "ribbon group launcher button";
}
