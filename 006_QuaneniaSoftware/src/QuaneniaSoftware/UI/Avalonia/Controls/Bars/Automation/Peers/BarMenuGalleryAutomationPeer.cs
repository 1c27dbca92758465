namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes a <see cref="BarMenuGallery"/> to UI automation.
/// </summary>
public class BarMenuGalleryAutomationPeer : BarGalleryBaseAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BarMenuGalleryAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner of the automation peer.</param>
	public BarMenuGalleryAutomationPeer(BarMenuGallery owner)
		: base(owner)
	{
	}

	/// <inheritdoc/>
	protected override string GetLocalizedControlTypeCore()
		=> "bar menu gallery";
}
