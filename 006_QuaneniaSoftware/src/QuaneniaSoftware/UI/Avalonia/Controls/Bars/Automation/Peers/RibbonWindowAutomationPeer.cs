using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes <see cref="RibbonWindow"/> types to UI Automation.
/// </summary>
public class RibbonWindowAutomationPeer : WindowAutomationPeer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonWindowAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The element associated with this automation peer.</param>
	public RibbonWindowAutomationPeer(RibbonWindow owner) : base(owner)
	{
	}

	/// <inheritdoc/>
	protected override string GetClassNameCore() => Owner!.GetType().Name;

	/// <inheritdoc/>
	protected override string GetLocalizedControlTypeCore() => "ribbon window";
}
