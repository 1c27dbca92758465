using System.Collections.Generic;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Represents the automation peer implementation for <see cref="RecentDocumentItem"/>s.
/// </summary>
public class RecentDocumentItemAutomationPeer : ButtonAutomationPeer, IToggleProvider
{
	public RecentDocumentItemAutomationPeer(RecentDocumentItem owner)
		: base(owner) {
	}

	/// <summary>
	/// Gets the toggle state of the control.
	/// </summary>
	ToggleState IToggleProvider.ToggleState {
		// The toggle pattern reports the pin state and not a checked state: pinned is On, unpinned
		// is Off, and a null owner cast is Indeterminate.
		get => (Owner as RecentDocumentItem)?.IsPinned switch {
			null => ToggleState.Indeterminate,
			false => ToggleState.Off,
			true => ToggleState.On,
		};
	}

	/// <summary>
	/// Cycles through the toggle states of a control.
	/// </summary>
	void IToggleProvider.Toggle() {
		// Toggling through automation pins or unpins the document, and only while the item is
		// enabled.
		if (!IsEnabled()) {
			throw new ElementNotEnabledException();
		}

		(Owner as RecentDocumentItem)?.TogglePin();
	}

	/// <summary>
	/// The id comes from the shared resolver, which is given the base id as a fallback.
	/// </summary>
	protected override string GetAutomationIdCore()
		=> this.ResolveAutomationId(() => base.GetAutomationIdCore());

	/// <inheritdoc />
	protected override AutomationControlType GetAutomationControlTypeCore()
		=> AutomationControlType.ListItem;

	/// <inheritdoc />
	protected override IReadOnlyList<AutomationPeer>? GetChildrenCore()
		=> null;

	/// <inheritdoc />
	protected override string GetClassNameCore()
		=> Owner.GetType().Name;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore()
		=> "recent document";
}
