using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// Represents the button that determines the expanded state of a <see cref="SettingsExpander" />.
/// </summary>
public class SettingsExpanderToggleButton : ToggleButton
{
	/// <summary>
	/// Identifies the <see cref="CanToggleExpansion"/> avalonia property.
	/// </summary>
	public static readonly StyledProperty<bool> CanToggleExpansionProperty =
		AvaloniaProperty.Register<SettingsExpanderToggleButton, bool>(
			nameof(CanToggleExpansion),
			true);

	/// <summary>
	/// Gets or sets a value indicating whether the expaner item can be toggled to the expanded or collapsed state.
	/// </summary>
	public bool CanToggleExpansion
	{
		get => this.GetValue(CanToggleExpansionProperty);
		set => this.SetValue(CanToggleExpansionProperty, value);
	}

	/// <inheritdoc/>
	protected override void OnKeyDown(KeyEventArgs e)
	{
		// Key handling is skipped unless this button has focus, so key events routed from child
		// content do not toggle it.
		if (this.IsFocused)
		{
			base.OnKeyDown(e);
		}
	}

	/// <inheritdoc/>
	protected override void OnKeyUp(KeyEventArgs e)
	{
		if (this.IsFocused)
		{
			base.OnKeyUp(e);
		}
	}

	/// <inheritdoc/>
	protected override void Toggle()
	{
		// When toggling is blocked, clicks and keys change nothing, but IsChecked can still be set
		// directly.
		if (this.CanToggleExpansion)
		{
			base.Toggle();
		}
	}
}
