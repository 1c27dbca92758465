namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes a <see cref="BarCheckBox"/> to UI automation.
/// </summary>
public class BarCheckBoxAutomationPeer : BarToggleButtonAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BarCheckBoxAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner of the automation peer.</param>
	public BarCheckBoxAutomationPeer(BarCheckBox owner)
		: base(owner)
	{
	}

	/// <inheritdoc/>
	protected override string GetLocalizedControlTypeCore()
		=> "bar checkbox";
}
