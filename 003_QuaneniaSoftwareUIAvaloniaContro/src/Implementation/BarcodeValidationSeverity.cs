namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

/// <summary>
/// The severity of a validation message.
/// </summary>
public enum BarcodeValidationSeverity
{
	/// <summary>
	/// No issues were identified.
	/// </summary>
	None = 0,
	
	/// <summary>
	/// An issue was recognized that might not cause an actual problem.
	/// </summary>
	Warning = 1,
	
	/// <summary>
	/// An issue was identified that will cause a problem.
	/// </summary>
	Error = 2,
}
