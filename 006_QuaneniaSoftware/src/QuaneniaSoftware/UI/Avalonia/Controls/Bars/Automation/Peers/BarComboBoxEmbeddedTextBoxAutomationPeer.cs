using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes a <see cref="BarComboBoxEmbeddedTextBox"/> to UI automation.
/// </summary>
public class BarComboBoxEmbeddedTextBoxAutomationPeer : TextBoxAutomationPeer, IExpandCollapseProvider
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BarComboBoxEmbeddedTextBoxAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner of the automation peer.</param>
	public BarComboBoxEmbeddedTextBoxAutomationPeer(BarComboBoxEmbeddedTextBox owner)
		: base(owner)
	{
	}

	/// <inheritdoc/>
	void IExpandCollapseProvider.Collapse()
	{
		if (!IsEnabled())
			throw new ElementNotEnabledException();

		// Expand and collapse go to the enclosing combo box, so the text box and its combo box
		// always report the same popup state.
		var comboBox = OwnerComboBox;
		if (comboBox is not null)
			comboBox.IsPopupOpen = false;
	}

	/// <inheritdoc/>
	void IExpandCollapseProvider.Expand()
	{
		if (!IsEnabled())
			throw new ElementNotEnabledException();

		var comboBox = OwnerComboBox;
		if (comboBox is not null)
			comboBox.IsPopupOpen = true;
	}

	/// <inheritdoc/>
	ExpandCollapseState IExpandCollapseProvider.ExpandCollapseState
	{
		// Reports collapsed when the text box is not hosted in a BarComboBox template.
		get
		{
			var comboBox = OwnerComboBox;
			return ((comboBox is not null) && comboBox.IsPopupOpen) ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed;
		}
	}

	/// <inheritdoc/>
	bool IExpandCollapseProvider.ShowsMenu
		=> true;

	/// <summary>
	/// Gets the <see cref="BarComboBox"/> that contains the text box.
	/// </summary>
	private BarComboBox? OwnerComboBox
		=> ((BarComboBoxEmbeddedTextBox)(object)Owner).TemplatedParent as BarComboBox;

	/// <summary>
	/// Gets the automation peer of the <see cref="BarComboBox"/> that contains the text box.
	/// </summary>
	private AutomationPeer? OwnerComboBoxPeer
	{
		get
		{
			// Returns null when the text box is outside a combo box, so the help text and name
			// overrides fall back to the text box's own peer.
			var comboBox = OwnerComboBox;
			if (comboBox is null)
				return null;
			return FromElement(comboBox);
		}
	}

	/// <inheritdoc/>
	protected override AutomationControlType GetAutomationControlTypeCore()
		=> AutomationControlType.ComboBox;

	/// <inheritdoc/>
	protected override string? GetHelpTextCore()
		=> OwnerComboBoxPeer?.GetHelpText() ?? base.GetHelpTextCore();

	/// <inheritdoc/>
	protected override string? GetNameCore()
		=> OwnerComboBoxPeer?.GetName() ?? base.GetHelpTextCore();

	/// <inheritdoc/>
	protected override string GetLocalizedControlTypeCore()
		=> "bar combobox";
}
