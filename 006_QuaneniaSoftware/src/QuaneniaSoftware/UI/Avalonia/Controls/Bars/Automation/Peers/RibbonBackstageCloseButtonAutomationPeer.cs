using System.Collections.Generic;
using Avalonia.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="RibbonBackstageCloseButton"/>s.
/// </summary>
public class RibbonBackstageCloseButtonAutomationPeer : ButtonAutomationPeer
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonBackstageCloseButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="RibbonBackstageCloseButton"/>.</param>
	public RibbonBackstageCloseButtonAutomationPeer(RibbonBackstageCloseButton owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	/// <inheritdoc />
	protected override IReadOnlyList<AutomationPeer>? GetChildrenCore()
		=> null;

	/// <inheritdoc />
	protected override string GetClassNameCore()
		=> Owner.GetType().Name;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "ribbon backstage close button";

	/// <inheritdoc />
	protected override string GetNameCore()
		=> "Close";
}
