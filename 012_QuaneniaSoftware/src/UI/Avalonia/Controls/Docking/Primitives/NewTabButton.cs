namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// The button after the tabs of an <see cref="AdvancedTabControl"/> that asks for a new tab.
/// </summary>
public class NewTabButton : Button
{
	/// <inheritdoc/>
	protected override Type StyleKeyOverride => typeof(NewTabButton);
}
