namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies the severity, or kind of message to be shown in the <see cref="InfoBar" /> control.
/// </summary>
public enum InfoBarSeverity
{
	/// <summary>
	/// The information severity level.
	/// </summary>
	Information,

	/// <summary>
	/// The success severity level.
	/// </summary>
	Success,

	/// <summary>
	/// The warning severity level.
	/// </summary>
	Warning,

	/// <summary>
	/// The error severity level.
	/// </summary>
	Error,
}
