using System.Collections.Generic;
using System.Linq;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;

/// <summary>
/// Explicit automation peer for <see cref="StandardSwitcher"/>, exposing the MDI switcher panel
/// and its selection provider to UI Automation.
/// </summary>
public class StandardSwitcherAutomationPeer : ControlAutomationPeer, ISelectionProvider
{
	/// <summary>
	/// Typed owner used for reaching MdiSwitcherPanel when computing the selection.
	/// </summary>
	private readonly StandardSwitcher _owner;

	/// <summary>
	/// Initializes a new instance of the <see cref="StandardSwitcherAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The <see cref="StandardSwitcher"/> that owns this peer.</param>
	public StandardSwitcherAutomationPeer(StandardSwitcher owner)
		: base(owner)
	{
		_owner = owner;
	}

	/// <summary>
	/// Gets the <see cref="StandardSwitcher"/> that owns this peer.
	/// </summary>
	internal new StandardSwitcher Owner => _owner;

	/// <summary>
	/// Gets whether multiple items can be selected (always <see langword="false"/>).
	/// </summary>
	public bool CanSelectMultiple => false;

	/// <summary>
	/// Gets the UI Automation control type. Uses <see cref="AutomationControlType.List"/>.
	/// </summary>
	/// <returns>The <see cref="AutomationControlType"/> value.</returns>
	protected override AutomationControlType GetAutomationControlTypeCore()
		=> AutomationControlType.List;

	/// <summary>
	/// Gets the class name of the element type.
	/// </summary>
	/// <returns>The class name.</returns>
	protected override string GetClassNameCore()
		=> Owner.GetType().Name;

	/// <summary>
	/// Gets the UI Automation control type name.
	/// </summary>
	/// <returns>The control type string.</returns>
	protected override string GetLocalizedControlTypeCore()
		=> "standard switcher";

	/// <summary>
	/// Gets the accessible name.
	/// </summary>
	/// <returns>The name string.</returns>
	protected override string GetNameCore()
		=> "Switcher";

	/// <summary>
	/// Gets the currently selected items.
	/// </summary>
	/// <returns>A read-only list of selected items.</returns>
	IReadOnlyList<AutomationPeer> ISelectionProvider.GetSelection()
	{
		// A fresh list is built on every call, so callers get a snapshot rather than a live view.
		var result = new List<AutomationPeer>();
		var ownerControl = Owner;
		if (ownerControl is not null)
		{
			// Before the template is applied there is no panel, and the result is empty even
			// though IsSelectionRequired is true.
			var panel = ownerControl.MdiSwitcherPanel;
			if (panel is not null)
			{
				// OfType skips panel children that are not switcher items, such as separators or
				// headers.
				foreach (var switcherItem in panel.Children.OfType<StandardSwitcherItem>())
				{
					if (switcherItem?.IsSelected == true)
					{
						// A peer is created on demand for each selected item, so items need not
						// already have peers.
						var itemPeer = CreatePeerForElement(switcherItem);
						if (itemPeer is not null)
							result.Add(itemPeer);
					}
				}
			}
		}
		// Returns an empty list rather than null when nothing is selected.
		return result.AsReadOnly();
	}

	/// <summary>
	/// Gets whether selection is required (always <see langword="true"/>).
	/// </summary>
	public bool IsSelectionRequired => true;

	/// <summary>
	/// Raises a property changed event for <see cref="SelectionPatternIdentifiers.SelectionProperty"/>.
	/// </summary>
	internal void RaiseSelectionChanged()
	{
		// Old and new values are passed as null, so listeners must re-query GetSelection to learn
		// the change.
		this.RaisePropertyChangedEvent(
			SelectionPatternIdentifiers.SelectionProperty,
			null!,
			null!);
	}
}
