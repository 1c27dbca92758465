using System.Collections.Generic;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Exposes a <see cref="BarPopupButtonBase"/> to UI automation.
/// </summary>
public class BarPopupButtonBaseAutomationPeer : ControlAutomationPeer, IExpandCollapseProvider
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BarPopupButtonBaseAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner of the automation peer.</param>
	public BarPopupButtonBaseAutomationPeer(BarPopupButtonBase owner)
		: base(owner)
	{
	}

	/// <inheritdoc/>
	void IExpandCollapseProvider.Collapse()
	{
		// Disabled buttons reject expand and collapse with the exception automation clients
		// expect.
		if (!IsEnabled())
			throw new ElementNotEnabledException();

		if (Owner is BarPopupButtonBase button)
			button.Close();
	}

	/// <inheritdoc/>
	void IExpandCollapseProvider.Expand()
	{
		if (!IsEnabled())
			throw new ElementNotEnabledException();

		if (Owner is BarPopupButtonBase button)
			button.Open();
	}

	/// <inheritdoc/>
	ExpandCollapseState IExpandCollapseProvider.ExpandCollapseState
		=> ((Owner is BarPopupButtonBase button) && button.IsOpen) ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed;

	/// <inheritdoc/>
	bool IExpandCollapseProvider.ShowsMenu
		=> true;

	/// <summary>
	/// Raises an automation event for a change of the expand/collapse state.
	/// </summary>
	/// <param name="isOpen">Whether the popup is now open.</param>
	internal void RaiseExpandCollapseStatePropertyChangedAutomationEvent(bool isOpen)
	{
		// The old state is taken as the opposite of the new one, so call this only when the open
		// state has actually changed.
		RaisePropertyChangedEvent(
			ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty,
			isOpen ? ExpandCollapseState.Collapsed : ExpandCollapseState.Expanded,
			isOpen ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed);
	}

	/// <summary>
	/// Notifies automation clients that the children have changed.
	/// </summary>
	internal void ResetChildrenCache()
	{
		// Call when the open state or items change, because the children list depends on both.
		RaiseChildrenChangedEvent();
	}

	/// <inheritdoc/>
	protected override AutomationControlType GetAutomationControlTypeCore()
		=> AutomationControlType.Button;

	/// <inheritdoc/>
	protected override string? GetAutomationIdCore()
		=> this.ResolveAutomationId(base.GetAutomationIdCore);

	/// <inheritdoc/>
	protected override IReadOnlyList<AutomationPeer>? GetChildrenCore()
	{
		// Only expose the popup's items while it is open
		if ((Owner is BarPopupButtonBase button) && button.IsOpen)
		{
			// A closed or empty popup reports null, so a collapsed button shows no children to
			// screen readers.
			var items = button.Items;
			if ((items is not null) && (items.Count > 0))
			{
				var children = new List<AutomationPeer>(button.Items.Count);
				for (var index = 0; index < button.Items.Count; index++)
				{
					// Items with no realized container are skipped, so the list may hold fewer
					// peers than there are items.
					var container = button.ContainerFromIndex(index);
					if (container is null)
						continue;

					var peer = CreatePeerForElement(container);
					if (peer is not null)
						children.Add(peer);
				}
				return children;
			}
		}

		return null;
	}

	/// <inheritdoc/>
	protected override string GetClassNameCore()
		=> Owner.GetType().Name;

	/// <inheritdoc/>
	protected override string? GetNameCore()
		=> this.ResolveName(base.GetNameCore);
}
