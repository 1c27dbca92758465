/*
 * Exposes a settings expander to UI automation as a group whose expand and collapse state follows
 * IsExpanded. Expand and Collapse first require the peer to be enabled, then change IsExpanded
 * only when CanToggleExpansion is true.
 */
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;

/// <summary>
/// Provides an automation peer implementation for <see cref="SettingsExpander"/>.
/// </summary>
/// <param name="owner">The owning control.</param>
public class SettingsExpanderAutomationPeer(SettingsExpander owner) : ItemsControlAutomationPeer(owner), IExpandCollapseProvider {
	#region IExpandCollapseProvider

	/// <inheritdoc />
	public ExpandCollapseState ExpandCollapseState => (Owner as SettingsExpander)?.IsExpanded == true ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed;

	/// <summary>
	/// Always false, so automation clients are told that expanding does not open a menu.
	/// </summary>
	bool IExpandCollapseProvider.ShowsMenu => false;

	#endregion

	#region ControlAutomationPeer

	/// <inheritdoc />
	protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Group;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore() => "settings expander";

	#endregion

	#region IExpandCollapseProvider

	/// <inheritdoc />
	public void Collapse() {
		// A disabled element throws before any state is checked, so the client gets an error
		// rather than a silent no-op.
		if (!IsEnabled())
			throw new ElementNotEnabledException();

		// When CanToggleExpansion is false, the call returns without error and leaves IsExpanded
		// unchanged.
		if (Owner is SettingsExpander { CanToggleExpansion: true } settingsExpander)
			settingsExpander.IsExpanded = false;
	}

	/// <inheritdoc />
	public void Expand() {
		if (!IsEnabled())
			throw new ElementNotEnabledException();

		// Same rule as Collapse: a locked expander ignores the request without error.
		if (Owner is SettingsExpander { CanToggleExpansion: true } settingsExpander)
			settingsExpander.IsExpanded = true;
	}

	#endregion
}
