using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes a <see cref="BarGalleryItem"/> to UI automation.
/// </summary>
public class BarGalleryItemAutomationPeer : ControlAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BarGalleryItemAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner of the automation peer.</param>
	public BarGalleryItemAutomationPeer(BarGalleryItem owner)
		: base(owner)
	{
	}

	/// <inheritdoc/>
	protected override string? GetAutomationIdCore()
		=> this.ResolveAutomationId(base.GetAutomationIdCore);

	/// <inheritdoc/>
	protected override string GetClassNameCore()
		=> Owner.GetType().Name;

	/// <inheritdoc/>
	protected override string GetLocalizedControlTypeCore()
		=> "bar gallery item";

	/// <inheritdoc/>
	protected override string? GetNameCore()
		=> this.ResolveName(base.GetNameCore);
}
