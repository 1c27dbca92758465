namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// Represents Micro QR Code version numbers supported by the current implementation.
/// </summary>
public enum MicroQrCodeVersion
{
    /// <summary>
    /// Let the encoder select the smallest viable Micro QR version.
    /// </summary>
    Automatic = 0,

    /// <summary>
    /// Micro QR Code version 1.
    /// </summary>
    M1 = 1,

    /// <summary>
    /// Micro QR Code version 2.
    /// </summary>
    M2 = 2,

    /// <summary>
    /// Micro QR Code version 3.
    /// </summary>
    M3 = 3,

    /// <summary>
    /// Micro QR Code version 4.
    /// </summary>
    M4 = 4
}
