using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="BarSplitButton"/>s.
/// </summary>
public class BarSplitButtonAutomationPeer : BarPopupButtonAutomationPeer,
	IInvokeProvider
{
	/******************************
	 * Constructors
	 ******************************/

	/// <summary>
	/// Initializes a new instance of the <see cref="BarSplitButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owning <see cref="BarSplitButton"/>.</param>
	public BarSplitButtonAutomationPeer(BarSplitButton owner)
		: base(owner) {
	}

	/******************************
	 * Methods
	 ******************************/

	/// <summary>
	/// Sends a request to invoke a single, unambiguous action represented by the UI Automation element.
	/// </summary>
	void IInvokeProvider.Invoke() {
		// Automation clients must not drive a disabled control, so this throws rather than
		// silently doing nothing.
		if (!IsEnabled()) {
			throw new ElementNotEnabledException();
		}

		if (Owner is BarSplitButton button) {
			// The click is queued on the UI thread at input priority instead of raised inline, so
			// the automation call returns before click handlers run and they run as if from real
			// input.
			global::Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(button.RaiseClickEvent, global::Avalonia.Threading.DispatcherPriority.Input);
		}
	}

	/// <inheritdoc />
	protected override AutomationControlType GetAutomationControlTypeCore()
		=> AutomationControlType.SplitButton;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "bar split button";
}
