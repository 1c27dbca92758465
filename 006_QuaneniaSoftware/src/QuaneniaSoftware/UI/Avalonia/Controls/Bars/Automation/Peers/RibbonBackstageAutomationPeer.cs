using Avalonia.Automation.Peers;
using Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="RibbonBackstage"/>s.
/// </summary>
public class RibbonBackstageAutomationPeer : SelectingItemsControlAutomationPeer
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonBackstageAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="RibbonBackstage"/>.</param>
	public RibbonBackstageAutomationPeer(RibbonBackstage owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	/// <inheritdoc />
	protected override string GetClassNameCore()
		=> Owner.GetType().Name;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "ribbon backstage";
}
