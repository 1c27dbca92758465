using Avalonia.Automation.Peers;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;

/// <summary>
/// Provides an automation peer implementation for <see cref="Badge"/>.
/// </summary>
/// <param name="owner">The owning control.</param>
public class BadgeAutomationPeer(Badge owner) : ContentControlAutomationPeer(owner) {
	#region ControlAutomationPeer

	/// <inheritdoc />
	protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Custom;

	/// <inheritdoc />
	protected override string GetClassNameCore() => Owner.GetType().Name;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore() => "badge";

	/// <inheritdoc />
	protected override bool IsContentElementCore() => false;

	/// <inheritdoc />
	protected override bool IsControlElementCore() => false;

	#endregion
}
