using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="BarToggleButton"/>s.
/// </summary>
public class BarToggleButtonAutomationPeer : BarButtonAutomationPeer, IToggleProvider
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="BarToggleButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="BarToggleButton"/>.</param>
	public BarToggleButtonAutomationPeer(BarToggleButton owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	/// <summary>
	/// Gets the toggle state of the control.
	/// </summary>
	ToggleState IToggleProvider.ToggleState {
		// A null IsChecked reports Indeterminate, as does an owner that is not a BarToggleButton,
		// because the null-conditional yields null.
		get => (Owner as BarToggleButton)?.IsChecked switch {
			null => ToggleState.Indeterminate,
			false => ToggleState.Off,
			true => ToggleState.On,
		};
	}

	/// <summary>
	/// Cycles through the toggle states of a control.
	/// </summary>
	void IToggleProvider.Toggle() {
		// A disabled button rejects toggling with ElementNotEnabledException, so clients can tell
		// the refusal from a no-op.
		if (!IsEnabled()) {
			throw new ElementNotEnabledException();
		}

		(Owner as BarToggleButton)?.Toggle();
	}

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "bar toggle button";
}
