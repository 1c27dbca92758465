/*
 * Holds the result of validating a barcode value through error, warning or success factories.
 * Validity depends only on severity, so warnings still count as valid.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

public class BarcodeValidationResult
{
	/// <summary>
	/// The private constructor forces callers to use the three factory methods.
	/// </summary>
	private BarcodeValidationResult() { }

	public static BarcodeValidationResult Error(string value, string errorMessage)
		=> new() { Severity = BarcodeValidationSeverity.Error, Value = value, ErrorMessage = errorMessage };

	public string ErrorMessage { get; init; }

	public bool IsValid => this.Severity != BarcodeValidationSeverity.Error;

	public BarcodeValidationSeverity Severity { get; init; }
	
	/// <summary>
	/// ErrorMessage is left unset for success results.
	/// </summary>
	public static BarcodeValidationResult Success(string value) => new() { Value = value };

	public string Value { get; init; }

    public static BarcodeValidationResult Warning(string value, string errorMessage)
        => new() { Severity = BarcodeValidationSeverity.Warning, Value = value, ErrorMessage = errorMessage };
}
