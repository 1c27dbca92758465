namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;

/// <summary>
/// Explicit automation peer for <see cref="DocumentWindow"/>.
/// </summary>
public class DocumentWindowAutomationPeer : DockingWindowAutomationPeerBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="DocumentWindowAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The <see cref="DocumentWindow"/> that owns this peer.</param>
	public DocumentWindowAutomationPeer(DocumentWindow owner)
		: base(owner)
	{
	}

	/// <summary>
	/// Gets the UI Automation control type name.
	/// </summary>
	/// <returns>The control type string.</returns>
	protected override string GetLocalizedControlTypeCore()
		=> "document window";
}
