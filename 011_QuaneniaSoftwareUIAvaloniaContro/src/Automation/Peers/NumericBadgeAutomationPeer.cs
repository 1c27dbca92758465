using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using Avalonia.Controls;
using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;

/// <summary>
/// Provides an automation peer implementation for <see cref="NumericBadge"/>.
/// </summary>
/// <param name="owner">The owning control.</param>
public class NumericBadgeAutomationPeer(NumericBadge owner) : BadgeAutomationPeer(owner), IValueProvider {
	#region IValueProvider

	/// <summary>
	/// The count is shown only; writing it through automation is refused.
	/// </summary>
	void IValueProvider.SetValue(string value) => throw new InvalidOperationException();

	#endregion

	#region ControlAutomationPeer

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore() => "numeric badge";

	#endregion

	#region IValueProvider

	/// <inheritdoc />
	public bool IsReadOnly => true;

	/// <inheritdoc />
	public string Value => ((NumericBadge)Owner).Count.ToString();

	#endregion
}
