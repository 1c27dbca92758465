using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using Avalonia.Controls;
using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;

/// <summary>
/// Provides an automation peer implementation for <see cref="AnimatedTextPresenter"/>.
/// </summary>
/// <param name="owner">The owning control.</param>
public class AnimatedTextPresenterAutomationPeer(AnimatedTextPresenter owner) : ControlAutomationPeer(owner), IValueProvider {
	#region IValueProvider

	/// <summary>
	/// Writes are refused because IsReadOnly is true.
	/// </summary>
	void IValueProvider.SetValue(string value) => throw new InvalidOperationException();

	#endregion

	#region ControlAutomationPeer

	private AnimatedTextPresenter Owner => (AnimatedTextPresenter)base.Owner;

	/// <inheritdoc />
	protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Text;

	/// <inheritdoc />
	protected override string GetClassNameCore() => Owner.GetType().Name;

	/// <inheritdoc />
	protected override string GetLocalizedControlTypeCore() => "animated text presenter";

	/// <inheritdoc />
	protected override string GetNameCore() {
		// Use AutomationProperties.Name if set
		var result = base.GetNameCore();
		// A null or empty automation name falls through to Text.
		if (!string.IsNullOrEmpty(result))
			return result;

		// Otherwise, default to Text
		return Owner.Text;
	}

	#endregion

	#region IValueProvider

	/// <inheritdoc />
	public bool IsReadOnly => true;

	/// <inheritdoc />
	public string Value => Owner.Text ?? string.Empty;

	#endregion
}
