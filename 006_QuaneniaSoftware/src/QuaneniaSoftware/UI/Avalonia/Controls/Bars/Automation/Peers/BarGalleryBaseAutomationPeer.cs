using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes a <see cref="BarGalleryBase"/> to UI automation.
/// </summary>
public class BarGalleryBaseAutomationPeer : SelectingItemsControlAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BarGalleryBaseAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner of the automation peer.</param>
	public BarGalleryBaseAutomationPeer(BarGalleryBase owner)
		: base(owner)
	{
	}

	/// <inheritdoc/>
	protected override string? GetAutomationIdCore()
		=> this.ResolveAutomationId(base.GetAutomationIdCore);

	/// <inheritdoc/>
	protected override AutomationControlType GetAutomationControlTypeCore()
		=> AutomationControlType.MenuItem;

	/// <inheritdoc/>
	protected override string GetClassNameCore()
		=> Owner.GetType().Name;

	/// <inheritdoc/>
	protected override string? GetNameCore()
		=> this.ResolveName(base.GetNameCore);
}
