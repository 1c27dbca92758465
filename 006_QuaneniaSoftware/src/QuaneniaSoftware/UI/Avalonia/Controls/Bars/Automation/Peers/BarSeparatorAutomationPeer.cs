using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="BarSeparator"/>s.
/// </summary>
public class BarSeparatorAutomationPeer : ControlAutomationPeer
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="BarSeparatorAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="BarSeparator"/>.</param>
	public BarSeparatorAutomationPeer(BarSeparator owner)
		: base(owner)
	{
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
		=> "bar separator";

	/// <inheritdoc />
	protected override bool IsContentElementCore()
		=> false;
}
