namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// Specifies the version of the MicroQRCode symbol to be created.
/// </summary>
/// <remarks>The higher the version, the larger the module size.</remarks>
public enum MicroQrCodeVersion
{
	/// <summary>
	/// Indicates an appropriate version is automatically chosen to represent the supplied text.
	/// </summary>
	Auto = 0,
	
	/// <summary>
	/// Indicates version M1.
	/// </summary>
	VersionM1 = 1,
	
	/// <summary>
	/// Indicates version M2.
	/// </summary>
	VersionM2 = 2,
	
	/// <summary>
	/// Indicates version M3.
	/// </summary>
	VersionM3 = 3,
	
	/// <summary>
	/// Indicates version M4.
	/// </summary>
	VersionM4 = 4
}
