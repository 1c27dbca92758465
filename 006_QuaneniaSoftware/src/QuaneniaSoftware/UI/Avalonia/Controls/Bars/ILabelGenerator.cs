namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides the members of a label generator.
/// </summary>
public interface ILabelGenerator {
	/// <summary>Returns a label for the specified command, or <c>null</c>.</summary>
	string? FromCommand(System.Windows.Input.ICommand command);

	/// <summary>Returns a label for the specified key, or <c>null</c>.</summary>
	string? FromKey(string? key);
}
