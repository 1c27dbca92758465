using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using QuaneniaSoftware.Properties.DataVisualization;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// Represents the base class for barcode symbologies.
/// </summary>
public abstract class BarcodeSymbologyBase : ObservableObjectBase {
	/// <summary>
	/// Initializes a new instance of the <see cref="BarcodeSymbologyBase"/> class.
	/// </summary>
	protected BarcodeSymbologyBase() : base() => AssemblyInfo.Instance.ValidateLicense(this);

	/// <summary>
	/// Creates render data which will contain the instructions to render a barcode for the specified request.
	/// </summary>
	/// <param name="request">The request.</param>
	/// <returns>The render data which will contain the instructions to render a barcode.</returns>
	public abstract BarcodeRenderData CreateRenderData(BarcodeEncodingRequest request);

	/// <summary>
	/// Creates render data which will contain the instructions to render a barcode for the specified request.
	/// </summary>
	/// <param name="request">The request.</param>
	/// <param name="cancellationToken">A cancellation token that can be used to cancel the operation.</param>
	/// <returns>The render data which will contain the instructions to render a barcode.</returns>
	/// <remarks>
	/// Note that some symbologies may perform extremely CPU intensive logic when computing render data, such as for QR codes.
	/// For that reason, use of the <see cref="CreateRenderDataAsync"/> method is recommended for situations where the UI thread needs to remain responsive.
	/// </remarks>
	public virtual Task<BarcodeRenderData> CreateRenderDataAsync(BarcodeEncodingRequest request, CancellationToken cancellationToken = default) =>
		// Use a task to avoid blocking the UI thread
		Task.Run(() => this.CreateRenderData(request), cancellationToken);

	/// <summary>
	/// Gets an example of a value which can be encoded by the symbology.
	/// </summary>
	public abstract string ExampleValue { get; }

	/// <summary>
	/// Gets the name of the barcode symbology.
	/// </summary>
	public abstract string Name { get; }

	/// <summary>
	/// Gets or sets the suggested quiet zone around the barcode rendering.
	/// </summary>
	/// <exception cref="ArgumentException">Thrown if <see cref="Thickness.Top"/> is not equal to <see cref="Thickness.Bottom"/> or if <see cref="Thickness.Left"/> is not equal to <see cref="Thickness.Right"/>.</exception>
	/// <remarks>When specified, the <see cref="BarcodeRenderer.HasQuietZone"/> property of the <see cref="BarcodeRenderer"/> is automatically set to <c>false</c>.</remarks>
	public abstract Thickness QuietZoneThickness { get; set; }

	/// <summary>
	/// Validates that a value may be encoded by the symbology.
	/// </summary>
	/// <param name="value">The value to validate.</param>
	public abstract BarcodeValidationResult Validate(string? value);
}
