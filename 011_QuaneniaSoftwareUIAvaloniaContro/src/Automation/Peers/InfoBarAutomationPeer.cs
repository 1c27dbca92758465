using Avalonia.Automation.Peers;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;

/// <summary>
/// Provides an automation peer implementation for <see cref="InfoBar"/>.
/// </summary>
/// <param name="owner">The owning control.</param>
public class InfoBarAutomationPeer(InfoBar owner) : ContentControlAutomationPeer(owner) {
	#region ControlAutomationPeer

	/// <inheritdoc />
	protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.StatusBar;

	/// <inheritdoc />
	protected override string GetClassNameCore() => Owner.GetType().Name;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore() => "info bar";

	#endregion
}
