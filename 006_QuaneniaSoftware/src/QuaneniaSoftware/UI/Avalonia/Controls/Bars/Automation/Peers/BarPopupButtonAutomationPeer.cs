namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes a <see cref="BarPopupButton"/> to UI automation.
/// </summary>
public class BarPopupButtonAutomationPeer : BarPopupButtonBaseAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BarPopupButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner of the automation peer.</param>
	public BarPopupButtonAutomationPeer(BarPopupButton owner)
		: base(owner)
	{
	}

	/// <inheritdoc/>
	protected override string GetLocalizedControlTypeCore()
		=> "bar popup button";
}
