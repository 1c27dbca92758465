using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes <see cref="StandaloneToolBarOverflowButton"/> types to UI Automation.
/// </summary>
public class StandaloneToolBarOverflowButtonAutomationPeer : BarButtonAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="StandaloneToolBarOverflowButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The element associated with this automation peer.</param>
	public StandaloneToolBarOverflowButtonAutomationPeer(StandaloneToolBarOverflowButton owner) : base(owner)
	{
	}

	/// <inheritdoc/>
	protected override string GetLocalizedControlTypeCore() => "overflow button";
}
