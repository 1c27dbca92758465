namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Defines a set of values that are used to specify the possible return values of a message box.
/// </summary>
public enum MessageBoxResult
{
	/// <summary>
	/// The message box returns no result.
	/// </summary>
	None = 0,

	/// <summary>
	/// The message box returns an OK result.
	/// </summary>
	OK = 1,

	/// <summary>
	/// The message box returns a Yes result.
	/// </summary>
	Yes = 2,
	
	/// <summary>
	/// The message box returns a No result.
	/// </summary>
	No = 4,
	
	/// <summary>
	/// The message box returns a Cancel result.
	/// </summary>
	Cancel = 8,
	
	/// <summary>
	/// The message box returns a Retry result.
	/// </summary>
	Retry = 16,
	
	/// <summary>
	/// The message box returns a Close result.
	/// </summary>
	Close = 32,
	
	/// <summary>
	/// The message box returns an Abort result.
	/// </summary>
	Abort = 64,
	
	/// <summary>
	/// The message box returns an Ignore result.
	/// </summary>
	Ignore = 128,
	
	/// <summary>
	/// The message box returns a Help result.
	/// </summary>
	Help = 256,
	
	/// <summary>
	/// The message box returns a custom button result.
	/// </summary>
	CustomButton = 10000,
}
