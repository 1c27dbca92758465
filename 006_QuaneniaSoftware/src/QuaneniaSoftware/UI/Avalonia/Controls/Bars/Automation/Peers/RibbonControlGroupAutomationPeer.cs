using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="RibbonControlGroup"/>s.
/// </summary>
public class RibbonControlGroupAutomationPeer : ControlAutomationPeer
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonControlGroupAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="RibbonControlGroup"/>.</param>
	public RibbonControlGroupAutomationPeer(RibbonControlGroup owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	/// <inheritdoc />
	protected override AutomationControlType GetAutomationControlTypeCore()
		=> AutomationControlType.Group;

	/// <inheritdoc />
	protected override string GetClassNameCore()
		=> Owner.GetType().Name;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "ribbon control group";

	/// <inheritdoc />
	protected override string GetNameCore()
		=> null;
}
