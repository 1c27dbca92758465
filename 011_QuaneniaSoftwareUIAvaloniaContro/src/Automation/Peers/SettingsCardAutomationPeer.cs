using Avalonia.Automation.Peers;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;

/// <summary>
/// Provides an automation peer implementation for <see cref="SettingsCard"/>.
/// </summary>
/// <param name="owner">The owning control.</param>
public class SettingsCardAutomationPeer(SettingsCard owner) : ButtonAutomationPeer(owner) {
	#region ControlAutomationPeer

	/// <inheritdoc />
	protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Group;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore() => "settings card";

	#endregion
}
