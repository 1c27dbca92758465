using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="RibbonBackstageHeaderSeparator"/>s.
/// </summary>
public class RibbonBackstageHeaderSeparatorAutomationPeer : ControlAutomationPeer
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonBackstageHeaderSeparatorAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="RibbonBackstageHeaderSeparator"/>.</param>
	public RibbonBackstageHeaderSeparatorAutomationPeer(RibbonBackstageHeaderSeparator owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	/// <inheritdoc />
	protected override AutomationControlType GetAutomationControlTypeCore()
		=> AutomationControlType.Separator;

	/// <inheritdoc />
	protected override string GetClassNameCore()
		=> Owner.GetType().Name;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "ribbon backstage header separator";

	/// <inheritdoc />
	protected override bool IsContentElementCore()
		=> false;
}
