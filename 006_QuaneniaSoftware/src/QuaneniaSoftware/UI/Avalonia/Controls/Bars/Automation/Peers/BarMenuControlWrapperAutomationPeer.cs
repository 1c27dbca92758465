using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using Avalonia.Automation.Peers;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes a <see cref="BarMenuControlWrapper"/> to UI automation.
/// </summary>
public class BarMenuControlWrapperAutomationPeer : MenuItemAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BarMenuControlWrapperAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner of the automation peer.</param>
	public BarMenuControlWrapperAutomationPeer(BarMenuControlWrapper owner)
		: base(owner)
	{
	}

	/// <inheritdoc/>
	protected override string GetClassNameCore()
		=> Owner.GetType().Name;

	/// <inheritdoc/>
	protected override string GetLocalizedControlTypeCore()
		=> "bar menu control wrapper";

	/// <inheritdoc/>
	protected override string? GetNameCore()
	{
		// The wrapper reads the label from the wrapped header control through that control's peer;
		// an empty label becomes null and falls back to the menu item name.
		string? name = null;

		// Use the label of the wrapped control when available
		if ((Owner is BarMenuControlWrapper wrapper) && (wrapper.Header is Control header))
			name = (CreatePeerForElement(header) as ControlAutomationPeer).GetStringPropertyValue(BarControlService.LabelProperty);

		return name ?? base.GetNameCore();
	}
}
