namespace QuaneniaSoftware.UI.Avalonia.Input;

/// <summary>
/// A command that can show a preview of its result before it runs.
/// </summary>
public interface IPreviewableCommand {

	/// <summary>Shows a preview of the command's result.</summary>
	void Preview(object? parameter);

	/// <summary>Removes the preview.</summary>
	void CancelPreview(object? parameter);
}

/// <summary>
/// An operation performed on a command.
/// </summary>
public enum CommandOperation {
	Execute,
	Preview,
	CancelPreview,
}
