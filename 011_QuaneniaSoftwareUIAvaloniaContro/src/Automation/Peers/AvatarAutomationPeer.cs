using Avalonia.Automation.Peers;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;

/// <summary>
/// Provides an automation peer implementation for <see cref="Avatar"/>.
/// </summary>
/// <param name="owner">The owning control.</param>
public class AvatarAutomationPeer(Avatar owner) : ButtonAutomationPeer(owner) {
	#region ControlAutomationPeer

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore() => "avatar";

	#endregion
}
