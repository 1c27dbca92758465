using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="BarTextBox"/>s.
/// </summary>
public class BarTextBoxAutomationPeer : TextBoxAutomationPeer
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="BarTextBoxAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="BarTextBox"/>.</param>
	public BarTextBoxAutomationPeer(BarTextBox owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	/// <inheritdoc />
	protected override string GetAutomationIdCore()
		=> this.ResolveAutomationId(() => base.GetAutomationIdCore());

	/// <inheritdoc />
	protected override string GetClassNameCore()
		=> Owner.GetType().Name;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "bar textbox";

	/// <inheritdoc />
	protected override string GetNameCore()
		=> this.ResolveName(() => base.GetNameCore());
}
