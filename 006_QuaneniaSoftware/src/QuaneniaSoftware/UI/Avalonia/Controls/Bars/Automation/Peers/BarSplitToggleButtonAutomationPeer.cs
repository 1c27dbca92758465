using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="BarSplitToggleButton"/>s.
/// </summary>
public class BarSplitToggleButtonAutomationPeer : BarSplitButtonAutomationPeer, IToggleProvider
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="BarSplitToggleButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="BarSplitToggleButton"/>.</param>
	public BarSplitToggleButtonAutomationPeer(BarSplitToggleButton owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	/// <summary>
	/// Gets the toggle state of the control.
	/// </summary>
	ToggleState IToggleProvider.ToggleState {
		// A null IsChecked, or an owner that is not a BarSplitToggleButton, reports Indeterminate;
		// false and true map to Off and On.
		get => (Owner as BarSplitToggleButton)?.IsChecked switch {
			null => ToggleState.Indeterminate,
			false => ToggleState.Off,
			true => ToggleState.On,
		};
	}

	/// <summary>
	/// Cycles through the toggle states of a control.
	/// </summary>
	void IToggleProvider.Toggle() {
		// Toggling a disabled button is refused with the standard automation exception; when
		// enabled, the button's own Toggle decides the next state.
		if (!IsEnabled()) {
			throw new ElementNotEnabledException();
		}

		(Owner as BarSplitToggleButton)?.Toggle();
	}

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "bar split toggle button";
}
