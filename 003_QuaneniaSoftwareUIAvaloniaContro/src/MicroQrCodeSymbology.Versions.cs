/*
 * Holds the Micro QR version table and the per-version lookups that the encoding stages in the
 * rest of the class read. A lazily built array lists, for M1 to M4, the matrix size, the total
 * codeword count, the terminator width and the error correction levels each version allows, each
 * level as a single block. Switch-based lookups give the mode indicator width and value, the
 * character count indicator width, and whether a mode exists in a version. The two Validate
 * helpers return an error message, or null when the version accepts the level or every character.
 */
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

public partial class MicroQrCodeSymbology
{
    /// <summary>
    /// Side length of the single finder pattern. ClassifyModule uses it to bound the finder area,
    /// and PlaceTimingPatterns starts at FinderPatternSize + 1, which is index 8.
    /// </summary>
    private const int FinderPatternSize = 7;
    private const int MaximumVersionNumber = 4;
    /// <summary>
    /// CreateFormatInformationBits divides the 5 data bits by this generator, then XORs the 15-bit
    /// result with the mask below.
    /// </summary>
    private const int MicroQrFormatInfoGeneratorPolynomial = 0x537;
    private const int MicroQrFormatInfoMask = 0x4445;
    private const int MinimumVersionNumber = 1;
    /// <summary>
    /// Built once on first access and shared by every instance. The index is the version number
    /// minus one.
    /// </summary>
    private static readonly Lazy<MicroQrVersionInfo[]> versions = new(CreateVersions);

    /// <summary>
    /// Arguments are block count, total codewords per block and data codewords per block. Every
    /// level in the table uses exactly one block.
    /// </summary>
    private static QrBlockGroupInfo CreateGroup(int blockCount, int totalCodewordCountPerBlock, int dataCodewordCountPerBlock)
    {
        return new QrBlockGroupInfo(blockCount, totalCodewordCountPerBlock, dataCodewordCountPerBlock);
    }

    /// <summary>
    /// Each level has only one block group, so the second group is always null here.
    /// </summary>
    private static QrErrorCorrectionLevelInfo CreateLevel(QrBlockGroupInfo group1)
    {
        return new QrErrorCorrectionLevelInfo(group1, Group2: null);
    }

    /// <summary>
    /// Each entry gives number, matrix size (2 × number + 9), total codewords, terminator bits and
    /// allowed levels. M1 offers only ErrorDetectionOnly, M2 and M3 offer Low and Medium, and M4
    /// adds Quartile. High appears in no version.
    /// </summary>
    private static MicroQrVersionInfo[] CreateVersions()
    {
        return
        [
            new MicroQrVersionInfo(1, 11, 5, 3, new Dictionary<QrErrorCorrectionLevel, QrErrorCorrectionLevelInfo>
            {
                [QrErrorCorrectionLevel.ErrorDetectionOnly] = CreateLevel(CreateGroup(1, 5, 3))
            }),
            new MicroQrVersionInfo(2, 13, 10, 5, new Dictionary<QrErrorCorrectionLevel, QrErrorCorrectionLevelInfo>
            {
                [QrErrorCorrectionLevel.Low] = CreateLevel(CreateGroup(1, 10, 5)),
                [QrErrorCorrectionLevel.Medium] = CreateLevel(CreateGroup(1, 10, 4))
            }),
            new MicroQrVersionInfo(3, 15, 17, 7, new Dictionary<QrErrorCorrectionLevel, QrErrorCorrectionLevelInfo>
            {
                [QrErrorCorrectionLevel.Low] = CreateLevel(CreateGroup(1, 17, 11)),
                [QrErrorCorrectionLevel.Medium] = CreateLevel(CreateGroup(1, 17, 9))
            }),
            new MicroQrVersionInfo(4, 17, 24, 9, new Dictionary<QrErrorCorrectionLevel, QrErrorCorrectionLevelInfo>
            {
                [QrErrorCorrectionLevel.Low] = CreateLevel(CreateGroup(1, 24, 16)),
                [QrErrorCorrectionLevel.Medium] = CreateLevel(CreateGroup(1, 24, 14)),
                [QrErrorCorrectionLevel.Quartile] = CreateLevel(CreateGroup(1, 24, 10))
            })
        ];
    }

    /// <summary>
    /// Width of a segment's count field. For example, M2 Numeric has a 4-bit field, which holds
    /// counts up to 15. Pairs that IsModeSupported rejects, such as Byte in M2, throw.
    /// </summary>
    internal static int GetCharacterCountIndicatorBitCount(QrEncodingMode mode, int versionNumber)
    {
        return (versionNumber, mode) switch
        {
            (1, QrEncodingMode.Numeric) => 3,
            (2, QrEncodingMode.Numeric) => 4,
            (2, QrEncodingMode.Alphanumeric) => 3,
            (3, QrEncodingMode.Numeric) => 5,
            (3, QrEncodingMode.Alphanumeric) => 4,
            (3, QrEncodingMode.Byte) => 4,
            (3, QrEncodingMode.Kanji) => 3,
            (4, QrEncodingMode.Numeric) => 6,
            (4, QrEncodingMode.Alphanumeric) => 5,
            (4, QrEncodingMode.Byte) => 5,
            (4, QrEncodingMode.Kanji) => 4,
            _ => throw new ArgumentOutOfRangeException(nameof(mode), $"Mode '{mode}' is not supported for Micro QR version M{versionNumber}.")
        };
    }

    /// <summary>
    /// Throws instead of returning a message when the version lacks the level. This differs from
    /// ValidateErrorCorrectionLevel.
    /// </summary>
    private static QrErrorCorrectionLevelInfo GetErrorCorrectionLevelInfo(MicroQrVersionInfo versionInfo, QrErrorCorrectionLevel level)
    {
        if (versionInfo.ErrorCorrectionLevels.TryGetValue(level, out var levelInfo))
            return levelInfo;

        throw new ArgumentOutOfRangeException(nameof(level), $"Error correction level '{level}' is not supported for Micro QR version M{versionInfo.Number}.");
    }

    /// <summary>
    /// M1 carries Numeric only, so it has no mode indicator. Each later version adds one bit,
    /// matching the widths of the values in GetMicroQrModeIndicator.
    /// </summary>
    internal static int GetModeIndicatorBitCount(int versionNumber)
    {
        return versionNumber switch
        {
            1 => 0,
            2 => 1,
            3 => 2,
            4 => 3,
            _ => throw new ArgumentOutOfRangeException(nameof(versionNumber))
        };
    }

    /// <summary>
    /// Values are written in GetModeIndicatorBitCount(versionNumber) bits. M1 maps every mode to 0,
    /// but EncodeDataBits writes nothing for it because its width is 0.
    /// </summary>
    internal static int GetMicroQrModeIndicator(QrEncodingMode mode, int versionNumber)
    {
        return (versionNumber, mode) switch
        {
            (1, _) => 0,
            (2, QrEncodingMode.Numeric) => 0b0,
            (2, QrEncodingMode.Alphanumeric) => 0b1,
            (3, QrEncodingMode.Numeric) => 0b00,
            (3, QrEncodingMode.Alphanumeric) => 0b01,
            (3, QrEncodingMode.Byte) => 0b10,
            (3, QrEncodingMode.Kanji) => 0b11,
            (4, QrEncodingMode.Numeric) => 0b000,
            (4, QrEncodingMode.Alphanumeric) => 0b001,
            (4, QrEncodingMode.Byte) => 0b010,
            (4, QrEncodingMode.Kanji) => 0b011,
            _ => throw new ArgumentOutOfRangeException(nameof(mode), $"Mode '{mode}' is not supported for Micro QR version M{versionNumber}.")
        };
    }

    /// <summary>
    /// Range-checks the version before indexing the lazy array, so version 3 reads element 2. A
    /// value of 0 (Automatic) or 5 throws.
    /// </summary>
    private static MicroQrVersionInfo GetVersionInfo(int versionNumber)
    {
        if (versionNumber < 1 || versionNumber > 4)
            throw new ArgumentOutOfRangeException(nameof(versionNumber), $"Version must be between {1} and {4}.");

        return versions.Value[versionNumber - 1];
    }

    /// <summary>
    /// Maps Automatic to 0, which AnalyzeData and Validate read as "search for a version". Any
    /// other value is the enum's number, 1 to 4.
    /// </summary>
    private int GetRequestedVersionNumber()
    {
        return Version == MicroQrCodeVersion.Automatic ? 0 : (int)Version;
    }

    /// <summary>
    /// Uses the same version/mode pairs as GetCharacterCountIndicatorBitCount, but answers false
    /// instead of throwing. Callers can therefore probe a mode before asking for its widths.
    /// </summary>
    internal static bool IsModeSupported(int versionNumber, QrEncodingMode mode)
    {
        return (versionNumber, mode) switch
        {
            (1, QrEncodingMode.Numeric) => true,
            (2, QrEncodingMode.Numeric) => true,
            (2, QrEncodingMode.Alphanumeric) => true,
            (3, QrEncodingMode.Numeric) => true,
            (3, QrEncodingMode.Alphanumeric) => true,
            (3, QrEncodingMode.Byte) => true,
            (3, QrEncodingMode.Kanji) => true,
            (4, QrEncodingMode.Numeric) => true,
            (4, QrEncodingMode.Alphanumeric) => true,
            (4, QrEncodingMode.Byte) => true,
            (4, QrEncodingMode.Kanji) => true,
            _ => false
        };
    }

    /// <summary>
    /// Returns a message when the version lacks the level, or null when it has it. A version
    /// outside 1 to 4 throws from GetVersionInfo.
    /// </summary>
    private static string? ValidateErrorCorrectionLevel(int versionNumber, QrErrorCorrectionLevel level)
    {
        var versionInfo = GetVersionInfo(versionNumber);
        if (!versionInfo.ErrorCorrectionLevels.ContainsKey(level))
            return $"Error correction level '{level}' is not supported for Micro QR version M{versionNumber}.";

        return null;
    }

    /// <summary>
    /// Each character must fit at least one mode the version supports, tried in the order Numeric,
    /// Alphanumeric, Byte, Kanji. The first failing character ends the scan and its code point goes
    /// into the message. An empty string returns null. In M1 any non-digit fails.
    /// </summary>
    private static string? ValidateCharacterModeCompatibility(int versionNumber, string value)
    {
        foreach (var ch in value)
        {
            var isSupported = false;

            if (IsModeSupported(versionNumber, QrEncodingMode.Numeric) && QrCodeSymbologyBase.IsNumericModeEncodable(ch))
                isSupported = true;
            else if (IsModeSupported(versionNumber, QrEncodingMode.Alphanumeric) && QrCodeSymbologyBase.IsAlphanumericModeEncodable(ch))
                isSupported = true;
            else if (IsModeSupported(versionNumber, QrEncodingMode.Byte) && QrCodeSymbologyBase.IsByteModeEncodable(ch))
                isSupported = true;
            else if (IsModeSupported(versionNumber, QrEncodingMode.Kanji) && QrCodeSymbologyBase.IsKanjiModeEncodable(ch))
                isSupported = true;

            if (!isSupported)
                return $"Character '{ch}' (U+{(int)ch:X4}) cannot be encoded in Micro QR version M{versionNumber}.";
        }

        return null;
    }

    /// <summary>
    /// ErrorCorrectionLevels holds only the levels this version allows. Lookups check it with
    /// TryGetValue or ContainsKey.
    /// </summary>
    private readonly record struct MicroQrVersionInfo(
        int Number,
        int MatrixSize,
        int TotalCodewords,
        int TerminatorBitCount,
        IReadOnlyDictionary<QrErrorCorrectionLevel, QrErrorCorrectionLevelInfo> ErrorCorrectionLevels);
}
