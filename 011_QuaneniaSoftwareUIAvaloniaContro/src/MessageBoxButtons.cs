using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Defines flags that specify the buttons to display on a message box.
/// </summary>
[Flags]
public enum MessageBoxButtons
{
	/// <summary>
	/// No buttons are shown.
	/// </summary>
	None = 0,

	/// <summary>
	/// The message box displays an OK button.
	/// </summary>
	OK = 1,
	
	/// <summary>
	/// The message box displays a Yes button.
	/// </summary>
	Yes = 2,

	/// <summary>
	/// The message box displays an No button.
	/// </summary>
	No = 4,

	/// <summary>
	/// The message box displays a Cancel button.
	/// </summary>
	Cancel = 8,

	/// <summary>
	/// The message box displays a Retry button.
	/// </summary>
	Retry = 16,

	/// <summary>
	/// The message box displays a Close button.
	/// </summary>
	Close = 32,

	/// <summary>
	/// The message box displays an Abort button.
	/// </summary>
	Abort = 64,

	/// <summary>
	/// The message box displays an Ignore button.
	/// </summary>
	Ignore = 128,

	/// <summary>
	/// The message box displays a Help button.
	/// </summary>
	Help = 256,

	/// <summary>
	/// The message box displays OK and Cancel buttons.
	/// </summary>
	OKCancel = OK | Cancel,

	/// <summary>
	/// The message box displays Yes, No, and Cancel buttons.
	/// </summary>
	YesNoCancel = Yes | No | Cancel,

	/// <summary>
	/// The message box displays Yes and No buttons.
	/// </summary>
	YesNo = Yes | No,

	/// <summary>
	/// The message box displays Abort, Retry, and Ignore buttons.
	/// </summary>
	AbortRetryIgnore = Abort | Retry | Ignore,

	/// <summary>
	/// The message box displays Retry and Cancel buttons.
	/// </summary>
	RetryCancel = Retry | Cancel,
}
