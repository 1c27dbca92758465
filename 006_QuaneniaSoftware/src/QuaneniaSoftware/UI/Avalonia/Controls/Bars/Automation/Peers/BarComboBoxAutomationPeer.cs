/*
 * Exposes a bar combo box to UI automation as a combo box that can be expanded, collapsed and
 * given a text value. Expand and collapse first check that the peer is enabled, then set the
 * owner's IsPopupOpen flag, and the reported expand/collapse state reads that same flag. Children
 * are the base gallery peers followed by peers for the visible text box and drop-down button.
 * Setting the value assigns the text and then commits it.
 */
using System.Collections.Generic;
using System.Linq;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes a <see cref="BarComboBox"/> to UI automation.
/// </summary>
public class BarComboBoxAutomationPeer : BarGalleryBaseAutomationPeer, IExpandCollapseProvider, IValueProvider
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BarComboBoxAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner of the automation peer.</param>
	public BarComboBoxAutomationPeer(BarComboBox owner)
		: base(owner)
	{
	}

	/// <inheritdoc/>
	void IExpandCollapseProvider.Collapse()
	{
		// A disabled control raises ElementNotEnabledException before the owner type is even
		// checked, so clients never get a silent no-op.
		if (!IsEnabled())
			throw new ElementNotEnabledException();

		if (Owner is BarComboBox comboBox)
			comboBox.IsPopupOpen = false;
	}

	/// <inheritdoc/>
	void IExpandCollapseProvider.Expand()
	{
		if (!IsEnabled())
			throw new ElementNotEnabledException();

		if (Owner is BarComboBox comboBox)
			comboBox.IsPopupOpen = true;
	}

	/// <inheritdoc/>
	ExpandCollapseState IExpandCollapseProvider.ExpandCollapseState
		=> ((Owner is BarComboBox comboBox) && comboBox.IsPopupOpen) ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed;

	/// <inheritdoc/>
	bool IExpandCollapseProvider.ShowsMenu
		=> true;

	/// <summary>
	/// Raises an automation event for a change of the expand/collapse state.
	/// </summary>
	/// <param name="isPopupOpen">Whether the popup is now open.</param>
	internal void RaiseExpandCollapseStatePropertyChangedAutomationEvent(bool isPopupOpen)
	{
		// Only the new state is passed in, so the old state is taken as its opposite: true reports
		// Collapsed to Expanded, false reports Expanded to Collapsed.
		RaisePropertyChangedEvent(
			ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty,
			isPopupOpen ? ExpandCollapseState.Collapsed : ExpandCollapseState.Expanded,
			isPopupOpen ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed);
	}

	/// <inheritdoc/>
	protected override IReadOnlyList<AutomationPeer>? GetChildrenCore()
	{
		// The base children are copied into a mutable list, which stays null if the base returns
		// null; the list is only created below when a part peer exists.
		var children = base.GetChildrenCore()?.ToList();

		if (Owner is BarComboBox comboBox)
		{
			var textBox = comboBox.TextBox;
			// Hidden or missing parts are left out, and the text box is always added before the
			// drop-down button.
			if ((textBox is not null) && textBox.IsVisible)
			{
				var textBoxPeer = CreatePeerForElement(textBox);
				if (textBoxPeer is not null)
				{
					children ??= new List<AutomationPeer>();
					children.Add(textBoxPeer);
				}
			}

			var dropDownButton = comboBox.DropDownButton;
			if ((dropDownButton is not null) && dropDownButton.IsVisible)
			{
				var dropDownButtonPeer = CreatePeerForElement(dropDownButton);
				if (dropDownButtonPeer is not null)
				{
					children ??= new List<AutomationPeer>();
					children.Add(dropDownButtonPeer);
				}
			}
		}

		return children;
	}

	/// <inheritdoc/>
	protected override AutomationControlType GetAutomationControlTypeCore()
		=> AutomationControlType.ComboBox;

	/// <inheritdoc/>
	protected override string GetLocalizedControlTypeCore()
		=> "bar combobox";

	/// <inheritdoc/>
	public bool IsReadOnly
		=> (Owner is BarComboBox comboBox) && comboBox.IsReadOnly;

	/// <inheritdoc/>
	public void SetValue(string? value)
	{
		if (Owner is BarComboBox comboBox)
		{
			// Text is assigned before CommitText so the commit acts on the new value; a null value
			// is passed through unchanged.
			comboBox.Text = value;
			comboBox.CommitText();
		}
	}

	/// <inheritdoc/>
	public string? Value
		=> (Owner as BarComboBox)?.Text;
}
