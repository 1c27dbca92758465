using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="RibbonMultiRowControlGroup"/>s.
/// </summary>
public class RibbonMultiRowControlGroupAutomationPeer : ControlAutomationPeer
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonMultiRowControlGroupAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="RibbonMultiRowControlGroup"/>.</param>
	public RibbonMultiRowControlGroupAutomationPeer(RibbonMultiRowControlGroup owner)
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
		=> "ribbon multi-row control group";

	/// <inheritdoc />
	protected override string GetNameCore()
		=> null;
}
