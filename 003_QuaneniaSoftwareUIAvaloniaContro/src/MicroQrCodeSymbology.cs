/*
 * Encodes a string into a Micro QR symbol and classifies each module for rendering.
 * CreateRenderData validates first, then runs a fixed pipeline in which each stage's record result
 * feeds the next. AnalyzeData picks the version and segments, EncodeDataBits writes the bit
 * stream, and EncodeErrorCorrectionCodewords pads it and adds error correction.
 * StructureFinalMessage joins the codewords, PlaceModulesInMatrix lays out function and data
 * modules, ApplyDataMasking picks one of four masks, and ApplyFormatInformation writes the level
 * and mask bits. Several stages read the Version and ErrorCorrectionLevel properties again instead
 * of carrying them in the results, so each stage sees their values at call time.
 */
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;
using Avalonia;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// Represents the Micro QR Code symbology.
/// </summary>
public partial class MicroQrCodeSymbology : QrCodeSymbologyBase
{
    /// <summary>
    /// No version offers Low together with M1. So with the default level and an Automatic version,
    /// M1 is never selected.
    /// </summary>
    private QrErrorCorrectionLevel errorCorrectionLevel = QrErrorCorrectionLevel.Low;
    /// <summary>
    /// Quiet zone of two modules on each side.
    /// </summary>
    private Thickness quietZoneThickness = new(2);
    /// <summary>
    /// Defaults to Automatic (0), so a version is searched for unless one is set.
    /// </summary>
    private MicroQrCodeVersion version;

    /// <inheritdoc />
    public override QrErrorCorrectionLevel ErrorCorrectionLevel
    {
        get => errorCorrectionLevel;
        set => SetProperty(ref errorCorrectionLevel, value);
    }

    /// <inheritdoc />
    public override string ExampleValue => "12345";

    /// <inheritdoc />
    public override string Name => "Micro QR Code";

    /// <inheritdoc />
    public override Thickness QuietZoneThickness
    {
        get => quietZoneThickness;
        set => SetProperty(ref quietZoneThickness, value);
    }

    /// <summary>
    /// Gets or sets the version number.
    /// </summary>
    public MicroQrCodeVersion Version
    {
        get => version;
        set => SetProperty(ref version, value);
    }

    /// <inheritdoc />
    public override BarcodeValidationResult Validate(string value)
    {
        // Checks run cheapest first: empty input, characters no mode can hold, the High level,
        // then, for a fixed version, its level and the per-character modes. Finally AnalyzeData
        // proves the value fits. Its InvalidOperationException becomes an error result, while
        // other exception types are not caught.
        if (string.IsNullOrEmpty(value))
            return BarcodeValidationResult.Error(value, "Value cannot be null or empty.");

        // A character passes here if Byte or Kanji can hold it. Whether the chosen version offers
        // those modes is checked later.
        var unsupportedCharacter = value.FirstOrDefault(static ch =>
            !QrCodeSymbologyBase.IsByteModeEncodable(ch) && !QrCodeSymbologyBase.IsKanjiModeEncodable(ch));

        if (unsupportedCharacter != default)
            return BarcodeValidationResult.Error(value, $"Character '{unsupportedCharacter}' (U+{(int)unsupportedCharacter:X4}) cannot be encoded in Micro QR Code.");

        var requestedVersion = GetRequestedVersionNumber();
        var requestedErrorCorrectionLevel = ErrorCorrectionLevel;

        // No version in the table offers High, so it is rejected before any version lookup.
        if (requestedErrorCorrectionLevel == QrErrorCorrectionLevel.High)
            return BarcodeValidationResult.Error(value, $"Error correction level '{requestedErrorCorrectionLevel}' is not supported by Micro QR Code.");

        // With Automatic, these version checks are skipped. The search in AnalyzeData instead
        // skips versions that lack the level or a character's mode.
        if (requestedVersion > 0)
        {
            var levelValidationError = ValidateErrorCorrectionLevel(requestedVersion, requestedErrorCorrectionLevel);
            if (levelValidationError != null)
                return BarcodeValidationResult.Error(value, levelValidationError);

            var modeValidationError = ValidateCharacterModeCompatibility(requestedVersion, value);
            if (modeValidationError != null)
                return BarcodeValidationResult.Error(value, modeValidationError);
        }

        try
        {
            // The result is discarded. Only the capacity exception matters here, and
            // CreateRenderData runs the analysis again.
            _ = AnalyzeData(value);
        }
        catch (InvalidOperationException exception)
        {
            return BarcodeValidationResult.Error(value, exception.Message);
        }

        return BarcodeValidationResult.Success(value);
    }

    /// <inheritdoc />
    public override BarcodeRenderData CreateRenderData(BarcodeEncodingRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);

        var value = request.Value;
        var validationResult = Validate(value);
        // Invalid input still yields render data describing the error, rather than an exception.
        if (!validationResult.IsValid || string.IsNullOrEmpty(validationResult.Value))
            return CreateRenderDataForValidationError(request, validationResult, 11);

        value = validationResult.Value;

        // The stages must run in this order, each consuming the previous record. Format
        // information comes last because it needs the mask that ApplyDataMasking picks.
        var analysisResult = AnalyzeData(value);
        var encodedData = EncodeDataBits(analysisResult.Segments, value, analysisResult.VersionNumber);
        var errorCorrectionCodingResult = EncodeErrorCorrectionCodewords(encodedData, analysisResult.VersionNumber);
        var dataMaskingResult = ApplyDataMasking(PlaceModulesInMatrix(StructureFinalMessage(errorCorrectionCodingResult)));
        var formatInfoResult = ApplyFormatInformation(dataMaskingResult);

        return CreateRenderData(request, validationResult, formatInfoResult);
    }

    private BarcodeRenderData CreateRenderData(BarcodeEncodingRequest request, BarcodeValidationResult validationResult, MicroQrFormatInfoResult formatInfoResult)
    {
        (int, int)[] finderOrigins = [(0, 0)];
        return CreateRenderDataCore(request, validationResult, formatInfoResult.Modules, formatInfoResult.VersionNumber, finderOrigins);
    }

    /// <inheritdoc />
    private protected override BarcodeModuleKind ClassifyModule(int versionNumber, int x, int y, int matrixWidth, int matrixHeight, (int X, int Y)[] finderOrigins)
    {
        // Each finder origin covers a 7 × 7 box, whose central 3 × 3 (offsets 2 to 4) is the inner
        // part. Example: with origin (0,0), module (3,3) is inner and module (1,3) is outer.
        foreach (var (originX, originY) in finderOrigins)
        {
            var offsetX = x - originX;
            var offsetY = y - originY;

            if (offsetX >= 0 && offsetX < FinderPatternSize && offsetY >= 0 && offsetY < FinderPatternSize)
            {
                if (offsetX >= 2 && offsetX < 5 && offsetY >= 2 && offsetY < 5)
                    return BarcodeModuleKind.FinderPatternInner;

                return BarcodeModuleKind.FinderPatternOuter;
            }
        }

        // Timing runs along y = 0 and x = 0 from index 8 on, matching PlaceTimingPatterns.
        // Everything else, format modules included, is classified as data.
        if ((y == 0 && x >= 8 && x < matrixWidth) || (x == 0 && y >= 8 && y < matrixHeight))
            return BarcodeModuleKind.TimingPattern;

        return BarcodeModuleKind.Data;
    }

    internal MicroQrDataAnalysisResult AnalyzeData(string value)
    {
        ArgumentNullException.ThrowIfNull(value);

        var requestedVersion = GetRequestedVersionNumber();
        var requestedErrorCorrectionLevel = ErrorCorrectionLevel;

        // An empty value yields no segments and a bit count of 0, under the requested version or
        // M1.
        if (value.Length == 0)
        {
            return requestedVersion > 0
                ? new MicroQrDataAnalysisResult(requestedVersion, [], 0)
                : new MicroQrDataAnalysisResult(1, [], 0);
        }

        // A fixed version is either accepted or rejected. No other version is tried.
        if (requestedVersion > 0)
        {
            var versionInfo = GetVersionInfo(requestedVersion);
            // Capacity is the data codeword count times 8, less 4 in M1 and M3, whose last data
            // codeword holds 4 bits. For example, M2 Low has 5 data codewords, which gives 40 bits.
            var availableDataBitCount = GetErrorCorrectionLevelInfo(versionInfo, requestedErrorCorrectionLevel).TotalDataCodewordCount * BitsPerCodeword - (requestedVersion is 1 or 3 ? 4 : 0);
            var segmentModeIndicatorBitCount = GetModeIndicatorBitCount(requestedVersion);
            // Segments are optimized with this version's indicator widths and supported modes. The
            // same value can therefore be split differently in different versions.
            var segments = OptimizeEncodingSegmentsForVersionGroup(
                EciMode.Auto,
                value,
                segmentModeIndicatorBitCount,
                mode => GetCharacterCountIndicatorBitCount(mode, requestedVersion),
                mode => IsModeSupported(requestedVersion, mode));

            var estimatedBitCount = CalculateEstimatedTotalSegmentBitCount(
                segments,
                segmentModeIndicatorBitCount,
                mode => GetCharacterCountIndicatorBitCount(mode, requestedVersion));

            // Going over capacity throws InvalidOperationException, which Validate turns into its
            // error message.
            if (estimatedBitCount > availableDataBitCount)
            {
                throw new InvalidOperationException(
                    $"Micro QR version M{requestedVersion} cannot encode the specified value with {requestedErrorCorrectionLevel} error correction.");
            }

            return new MicroQrDataAnalysisResult(requestedVersion, segments, estimatedBitCount);
        }

        // Automatic search tries M1 to M4 in order and returns the first that fits, so the
        // smallest viable version wins. Versions lacking the requested level are skipped: with Low
        // the search effectively starts at M2, and Quartile allows only M4.
        for (var candidateVersion = 1; candidateVersion <= 4; candidateVersion++)
        {
            var versionInfo = GetVersionInfo(candidateVersion);
            if (!versionInfo.ErrorCorrectionLevels.ContainsKey(requestedErrorCorrectionLevel))
                continue;

            // Example: M3 Low has 11 data codewords, giving 11 × 8 − 4 = 84 bits.
            var availableDataBitCount = GetErrorCorrectionLevelInfo(versionInfo, requestedErrorCorrectionLevel).TotalDataCodewordCount * BitsPerCodeword - (candidateVersion is 1 or 3 ? 4 : 0);
            var segmentModeIndicatorBitCount = GetModeIndicatorBitCount(candidateVersion);

            // Uses the same per-character check as ValidateCharacterModeCompatibility. A version
            // that cannot hold some character is skipped before segment optimization; for example,
            // a letter rules out M1.
            var areAllCharactersSupportedInVersion = true;
            foreach (var ch in value)
            {
                var isSupported = false;

                if (IsModeSupported(candidateVersion, QrEncodingMode.Numeric) && QrCodeSymbologyBase.IsNumericModeEncodable(ch))
                    isSupported = true;
                else if (IsModeSupported(candidateVersion, QrEncodingMode.Alphanumeric) && QrCodeSymbologyBase.IsAlphanumericModeEncodable(ch))
                    isSupported = true;
                else if (IsModeSupported(candidateVersion, QrEncodingMode.Byte) && QrCodeSymbologyBase.IsByteModeEncodable(ch))
                    isSupported = true;
                else if (IsModeSupported(candidateVersion, QrEncodingMode.Kanji) && QrCodeSymbologyBase.IsKanjiModeEncodable(ch))
                    isSupported = true;

                if (!isSupported)
                {
                    areAllCharactersSupportedInVersion = false;
                    break;
                }
            }

            if (!areAllCharactersSupportedInVersion)
                continue;

            var segments = OptimizeEncodingSegmentsForVersionGroup(
                EciMode.Auto,
                value,
                segmentModeIndicatorBitCount,
                mode => GetCharacterCountIndicatorBitCount(mode, candidateVersion),
                mode => IsModeSupported(candidateVersion, mode));

            var estimatedBitCount = CalculateEstimatedTotalSegmentBitCount(
                segments,
                segmentModeIndicatorBitCount,
                mode => GetCharacterCountIndicatorBitCount(mode, candidateVersion));

            // A value that uses the capacity exactly still fits.
            if (estimatedBitCount <= availableDataBitCount)
            {
                return new MicroQrDataAnalysisResult(candidateVersion, segments, estimatedBitCount);
            }
        }

        // Reached when no version both allows the level and holds the value. Validate reports this
        // message.
        throw new InvalidOperationException("Value is too large to encode in any Micro QR version.");
    }

    /// <summary>
    /// Writes each segment as mode indicator, character count and data bits into one bit buffer.
    /// The terminator and padding are added later by EncodeErrorCorrectionCodewords, which needs
    /// the exact BitCount returned here.
    /// </summary>
    internal static QrEncodedData EncodeDataBits(IList<QrDataSegment> segments, string value, int versionNumber)
    {
        ArgumentNullException.ThrowIfNull(segments);
        ArgumentNullException.ThrowIfNull(value);

        var bitBuffer = new QrBitBuffer();

        foreach (var segment in segments)
            AppendSegment(bitBuffer, segment, value, versionNumber);

        return new QrEncodedData(bitBuffer.BitCount, bitBuffer.ToArray());

        static void AppendSegment(QrBitBuffer bitBuffer, QrDataSegment segment, string value, int versionNumber)
        {
            // M1 has a 0-bit mode indicator, so nothing is written and its stream starts with the
            // count.
            var modeIndicatorBitCount = GetModeIndicatorBitCount(versionNumber);
            if (modeIndicatorBitCount > 0)
            {
                var modeIndicator = GetMicroQrModeIndicator(segment.Mode, versionNumber);
                bitBuffer.WriteBits(modeIndicator, modeIndicatorBitCount);
            }

            var characterCountIndicatorBitCount = GetCharacterCountIndicatorBitCount(segment.Mode, versionNumber);
            // The count written is the segment's Length. Example: in M2, a 5-digit Numeric segment
            // writes mode bit 0, then 5 as 0101.
            var characterCountIndicatorValue = segment.Length;
            bitBuffer.WriteBits(characterCountIndicatorValue, characterCountIndicatorBitCount);

            switch (segment.Mode)
            {
                case QrEncodingMode.Numeric:
                    QrCodeSymbologyBase.EncodeNumericDataBits(bitBuffer, value, segment.StartIndex, segment.Length);
                    break;

                case QrEncodingMode.Alphanumeric:
                    QrCodeSymbologyBase.EncodeAlphanumericDataBits(bitBuffer, value, segment.StartIndex, segment.Length);
                    break;

                case QrEncodingMode.Kanji:
                    QrCodeSymbologyBase.EncodeKanjiDataBits(bitBuffer, value, segment.StartIndex, segment.Length);
                    break;

                case QrEncodingMode.Byte:
                    // Byte data uses EciMode.Auto, as the segment optimization in AnalyzeData
                    // does.
                    QrCodeSymbologyBase.EncodeByteDataBits(bitBuffer, EciMode.Auto, value, segment.StartIndex, segment.Length);
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(segment), $"Segment mode '{segment.Mode}' is not supported.");
            }
        }
    }

    /// <summary>
    /// Both matrices must be square and the same size. Each of the four masks is applied to a fresh
    /// copy and scored, and the lowest score wins. Ties keep the earlier mask because the
    /// comparison is strict, so Mask00 wins when all scores are equal. The function matrix is
    /// cloned into the result.
    /// </summary>
    internal static MicroQrDataMaskingResult ApplyDataMasking(MicroQrMatrixModulePlacementResult matrixModulePlacementResult)
    {
        if (matrixModulePlacementResult.Modules is null)
            throw new ArgumentException("Module matrix cannot be null.", nameof(matrixModulePlacementResult));

        if (matrixModulePlacementResult.FunctionModules is null)
            throw new ArgumentException("Function module matrix cannot be null.", nameof(matrixModulePlacementResult));

        var matrixWidth = matrixModulePlacementResult.Modules.GetLength(0);
        var matrixHeight = matrixModulePlacementResult.Modules.GetLength(1);

        if (matrixWidth <= 0 || matrixHeight <= 0 || matrixWidth != matrixHeight)
            throw new ArgumentException("Module matrix must be square.", nameof(matrixModulePlacementResult));

        if (matrixModulePlacementResult.FunctionModules.GetLength(0) != matrixWidth ||
            matrixModulePlacementResult.FunctionModules.GetLength(1) != matrixHeight)
        {
            throw new ArgumentException("Function module matrix dimensions must match module matrix dimensions.", nameof(matrixModulePlacementResult));
        }

        var bestMaskPattern = MicroQrMaskPattern.Mask00;
        var bestPenaltyScore = int.MaxValue;
        // This placeholder is replaced on the first candidate, since any score is below
        // int.MaxValue.
        var bestModules = new bool[matrixWidth, matrixHeight];

        for (var candidate = 0; candidate <= 3; candidate++)
        {
            var maskPattern = (MicroQrMaskPattern)candidate;
            var maskedModules = ApplyMaskPattern(matrixModulePlacementResult.Modules, matrixModulePlacementResult.FunctionModules, maskPattern);
            var penaltyScore = CalculatePenaltyScore(maskedModules, matrixModulePlacementResult.FunctionModules);

            if (penaltyScore < bestPenaltyScore)
            {
                bestMaskPattern = maskPattern;
                bestPenaltyScore = penaltyScore;
                bestModules = maskedModules;
            }
        }

        return new MicroQrDataMaskingResult(
            matrixModulePlacementResult.VersionNumber,
            bestMaskPattern,
            bestModules,
            QrCodeSymbologyBase.CloneModules(matrixModulePlacementResult.FunctionModules),
            bestPenaltyScore);

        // For each row and then each column, adds the smaller of its dark and light counts among
        // non-function modules. Example: a row with 3 dark and 5 light data modules adds 3.
        // Function modules are left out, so fixed patterns do not sway the choice.
        static int CalculatePenaltyScore(bool[,] modules, bool[,] functionModules)
        {
            var width = modules.GetLength(0);
            var height = modules.GetLength(1);
            var penaltyScore = 0;

            for (var y = 0; y < height; y++)
            {
                var darkCount = 0;
                var lightCount = 0;

                for (var x = 0; x < width; x++)
                {
                    if (functionModules[x, y])
                        continue;

                    if (modules[x, y])
                        darkCount++;
                    else
                        lightCount++;
                }

                penaltyScore += Math.Min(darkCount, lightCount);
            }

            for (var x = 0; x < width; x++)
            {
                var darkCount = 0;
                var lightCount = 0;

                for (var y = 0; y < height; y++)
                {
                    if (functionModules[x, y])
                        continue;

                    if (modules[x, y])
                        darkCount++;
                    else
                        lightCount++;
                }

                penaltyScore += Math.Min(darkCount, lightCount);
            }

            return penaltyScore;
        }

        // Returns a new matrix and leaves the input unmasked, so every candidate starts from the
        // same placement.
        static bool[,] ApplyMaskPattern(bool[,] modules, bool[,] functionModules, MicroQrMaskPattern maskPattern)
        {
            var width = modules.GetLength(0);
            var height = modules.GetLength(1);
            var maskedModules = new bool[width, height];

            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    var module = modules[x, y];

                    // Function modules are never inverted. The matrix is indexed [row, column], so
                    // the column index goes into the first parameter and the row index into the second.
                    if (!functionModules[x, y] && ShouldInvertModule(maskPattern, y, x))
                        module = !module;

                    maskedModules[x, y] = module;
                }
            }

            return maskedModules;
        }

        // Each formula is true where a module is inverted. The enum value also forms the 2-bit
        // mask field of the format information.
        static bool ShouldInvertModule(MicroQrMaskPattern pattern, int x, int y)
        {
            return pattern switch
            {
                MicroQrMaskPattern.Mask00 => (y % 2) == 0,
                MicroQrMaskPattern.Mask01 => ((y / 2) + (x / 3)) % 2 == 0,
                MicroQrMaskPattern.Mask10 => (((x * y) % 2) + ((x * y) % 3)) % 2 == 0,
                MicroQrMaskPattern.Mask11 => (((x + y) % 2) + ((x * y) % 3)) % 2 == 0,
                _ => throw new ArgumentOutOfRangeException(nameof(pattern))
            };
        }
    }

    /// <summary>
    /// Pads the bit stream to the data codeword count for this version and the current
    /// ErrorCorrectionLevel property, then computes error correction over the padded data. The
    /// level at this call therefore decides the codeword split, and it throws if the version lacks
    /// that level.
    /// </summary>
    internal MicroQrErrorCorrectionCodingResult EncodeErrorCorrectionCodewords(QrEncodedData encodedData, int versionNumber)
    {
        if (encodedData.Bytes is null)
            throw new ArgumentNullException(nameof(encodedData));

        var versionInfo = GetVersionInfo(versionNumber);
        var levelInfo = GetErrorCorrectionLevelInfo(versionInfo, ErrorCorrectionLevel);

        var dataCodewordCount = levelInfo.TotalDataCodewordCount;
        var terminatorBitCount = versionInfo.TerminatorBitCount;

        var dataBytes = QrCodeSymbologyBase.PadDataCodewords(encodedData.Bytes, encodedData.BitCount, dataCodewordCount, terminatorBitCount);
        // In M1 and M3 the final data codeword carries only 4 bits, so when filling reaches it it
        // is padded with 0000 rather than a filler codeword whose low bits would never be sent.
        if (versionNumber is 1 or 3 && encodedData.BitCount + terminatorBitCount <= (dataCodewordCount - 1) * BitsPerCodeword)
            dataBytes[^1] = 0;

        // Error correction is generated over all padded data codewords at once, since every level
        // has one block group.
        var errorCorrectionCodewordCount = levelInfo.Group1.ErrorCorrectionCodewordCountPerBlock;
        var errorCorrectionBytes = QrCodeSymbologyBase.GenerateErrorCorrectionCodewords(dataBytes, errorCorrectionCodewordCount);

        return new MicroQrErrorCorrectionCodingResult(versionNumber, dataBytes, errorCorrectionBytes);
    }

    /// <summary>
    /// Both matrices must be square and the same size. The symbol number combines the version with
    /// the current ErrorCorrectionLevel, and GetSymbolNumber throws for a pair not in its table.
    /// </summary>
    internal MicroQrFormatInfoResult ApplyFormatInformation(MicroQrDataMaskingResult dataMaskingResult)
    {
        if (dataMaskingResult.Modules is null)
            throw new ArgumentException("Module matrix cannot be null.", nameof(dataMaskingResult));

        if (dataMaskingResult.FunctionModules is null)
            throw new ArgumentException("Function module matrix cannot be null.", nameof(dataMaskingResult));

        var matrixWidth = dataMaskingResult.Modules.GetLength(0);
        var matrixHeight = dataMaskingResult.Modules.GetLength(1);

        if (matrixWidth <= 0 || matrixHeight <= 0 || matrixWidth != matrixHeight)
            throw new ArgumentException("Module matrix must be square.", nameof(dataMaskingResult));

        if (dataMaskingResult.FunctionModules.GetLength(0) != matrixWidth ||
            dataMaskingResult.FunctionModules.GetLength(1) != matrixHeight)
        {
            throw new ArgumentException("Function module matrix dimensions must match module matrix dimensions.", nameof(dataMaskingResult));
        }

        // Clones leave the masking result's arrays unchanged.
        var modules = QrCodeSymbologyBase.CloneModules(dataMaskingResult.Modules);
        var functionModules = QrCodeSymbologyBase.CloneModules(dataMaskingResult.FunctionModules);

        var symbolNumber = GetSymbolNumber(dataMaskingResult.VersionNumber, ErrorCorrectionLevel);
        var formatInfoBits = CreateFormatInformationBits(symbolNumber, dataMaskingResult.MaskPattern);

        PlaceFormatInformation(modules, functionModules, formatInfoBits);

        return new MicroQrFormatInfoResult(
            dataMaskingResult.VersionNumber,
            dataMaskingResult.MaskPattern,
            modules,
            functionModules,
            dataMaskingResult.PenaltyScore);
    }

    /// <summary>
    /// Builds 15 bits: 5 data bits (symbol number in the top 3, mask in the low 2), then a 10-bit
    /// remainder from dividing them by the generator. The whole value is then XORed with the format
    /// mask. Example: symbol 0b011 with Mask10 gives data bits 0b01110.
    /// </summary>
    internal static int CreateFormatInformationBits(int symbolNumber, MicroQrMaskPattern maskPattern)
    {
        var dataBits = (symbolNumber << 2) | (int)maskPattern;

        var remainder = dataBits << 10;
        // This is long division over GF(2). For each set bit from 14 down to 10, the generator
        // aligned under it is XORed away, leaving a remainder below bit 10.
        for (var bit = 14; bit >= 10; bit--)
        {
            if (((remainder >> bit) & 1) != 0)
                remainder ^= MicroQrFormatInfoGeneratorPolynomial << (bit - 10);
        }

        var bchRemainder = remainder & 0x3FF;
        return ((dataBits << 10) | bchRemainder) ^ MicroQrFormatInfoMask;
    }

    /// <summary>
    /// Gives a 3-bit symbol number for each allowed version/level pair, ordered from M1 to M4.
    /// Pairs missing from the version table throw.
    /// </summary>
    internal static int GetSymbolNumber(int versionNumber, QrErrorCorrectionLevel errorCorrectionLevel)
    {
        return (versionNumber, errorCorrectionLevel) switch
        {
            (1, QrErrorCorrectionLevel.ErrorDetectionOnly) => 0b000,
            (2, QrErrorCorrectionLevel.Low) => 0b001,
            (2, QrErrorCorrectionLevel.Medium) => 0b010,
            (3, QrErrorCorrectionLevel.Low) => 0b011,
            (3, QrErrorCorrectionLevel.Medium) => 0b100,
            (4, QrErrorCorrectionLevel.Low) => 0b101,
            (4, QrErrorCorrectionLevel.Medium) => 0b110,
            (4, QrErrorCorrectionLevel.Quartile) => 0b111,
            _ => throw new ArgumentOutOfRangeException(nameof(errorCorrectionLevel), $"Error correction level '{errorCorrectionLevel}' is not supported for Micro QR version M{versionNumber}.")
        };
    }

    /// <summary>
    /// With x fixed at 8, bits 0 to 7 go to y = 1 to 8. With y fixed at 8, bits 14 down to 7 go to
    /// x = 1 to 8. Module (8, 8) receives bit 7 from both loops. Every written module is marked as
    /// a function module.
    /// </summary>
    private static void PlaceFormatInformation(bool[,] modules, bool[,] functionModules, int formatInfoBits)
    {
        for (var index = 0; index < 8; index++)
        {
            const int x = 8;
            var y = 1 + index;
            var bit = IsBitSet(formatInfoBits, index);
            SetModule(modules, functionModules, x, y, bit, isFunctionModule: true);
        }

        for (var index = 0; index < 8; index++)
        {
            var x = 1 + index;
            const int y = 8;
            var bit = IsBitSet(formatInfoBits, 14 - index);
            SetModule(modules, functionModules, x, y, bit, isFunctionModule: true);
        }
    }

    /// <summary>
    /// Marks the format area as light function modules before data placement, so PlaceDataModules
    /// leaves it alone. PlaceFormatInformation writes the real bits after masking.
    /// </summary>
    private static void ReserveFormatInformationModules(bool[,] modules, bool[,] functionModules)
    {
        for (var index = 0; index < 8; index++)
        {
            var x = 1 + index;
            const int y = 8;
            QrCodeSymbologyBase.SetModule(modules, functionModules, x, y, isDark: false, isFunctionModule: true);
        }

        for (var index = 0; index < 7; index++)
        {
            const int x = 8;
            var y = 1 + index;
            QrCodeSymbologyBase.SetModule(modules, functionModules, x, y, isDark: false, isFunctionModule: true);
        }
    }

    /// <summary>
    /// All three run before PlaceDataModules, since they mark the modules that data placement must
    /// avoid.
    /// </summary>
    private static void PlaceFunctionPatterns(bool[,] modules, bool[,] functionModules)
    {
        QrCodeSymbologyBase.PlaceFinderPattern(modules, functionModules, originX: 0, originY: 0);
        PlaceTimingPatterns(modules, functionModules);
        ReserveFormatInformationModules(modules, functionModules);
    }

    /// <summary>
    /// Checks the version range and that BitCount fits within the codewords. The size is 2 ×
    /// version + 9, e.g. 11 for M1 and 17 for M4, matching the table's matrix sizes.
    /// </summary>
    internal static MicroQrMatrixModulePlacementResult PlaceModulesInMatrix(MicroQrFinalMessageResult finalMessageResult)
    {
        if (finalMessageResult.VersionNumber < MinimumVersionNumber || finalMessageResult.VersionNumber > MaximumVersionNumber)
            throw new ArgumentOutOfRangeException(nameof(finalMessageResult), $"Version must be between {MinimumVersionNumber} and {MaximumVersionNumber}.");

        if (finalMessageResult.Codewords is null)
            throw new ArgumentException("Final message codewords cannot be null.", nameof(finalMessageResult));

        if (finalMessageResult.BitCount < 0)
            throw new ArgumentOutOfRangeException(nameof(finalMessageResult), "Bit count must be non-negative.");

        var totalBitCapacity = finalMessageResult.Codewords.Length * BitsPerCodeword;
        if (finalMessageResult.BitCount > totalBitCapacity)
            throw new ArgumentException("Bit count exceeds codeword length.", nameof(finalMessageResult));

        var matrixSize = (finalMessageResult.VersionNumber * 2) + 9;

        var modules = new bool[matrixSize, matrixSize];
        var functionModules = new bool[matrixSize, matrixSize];

        PlaceFunctionPatterns(modules, functionModules);
        // Function patterns are placed first, so data bits fill only unmarked modules. Column 0
        // holds the vertical timing pattern.
        QrCodeSymbologyBase.PlaceDataModules(modules, functionModules, finalMessageResult.Codewords, finalMessageResult.BitCount, timingColumnToSkip: 0);

        return new MicroQrMatrixModulePlacementResult(finalMessageResult.VersionNumber, modules, functionModules);
    }

    /// <summary>
    /// Timing modules start at index 8, right after the 7-module finder, and are dark on even
    /// indices, so index 8 is dark.
    /// </summary>
    private static void PlaceTimingPatterns(bool[,] modules, bool[,] functionModules)
    {
        var matrixSize = modules.GetLength(0);

        for (var index = FinderPatternSize + 1; index < matrixSize; index++)
        {
            var isDark = (index % 2) == 0;
            QrCodeSymbologyBase.SetModule(modules, functionModules, index, 0, isDark, isFunctionModule: true);
        }

        for (var index = FinderPatternSize + 1; index < matrixSize; index++)
        {
            var isDark = (index % 2) == 0;
            QrCodeSymbologyBase.SetModule(modules, functionModules, 0, index, isDark, isFunctionModule: true);
        }
    }

    /// <summary>
    /// Writes the low bitCount bits of value MSB first, starting at startBitIndex. Only 1 bits are
    /// ORed in, so the buffer must start zeroed. Example: value 0b1010 as 4 bits at index 6 sets
    /// bit offset 1 of byte 0 and bit offset 7 of byte 1.
    /// </summary>
    private static void AppendBits(byte[] buffer, int startBitIndex, byte value, int bitCount)
    {
        for (var index = 0; index < bitCount; index++)
        {
            var bit = (value >> (bitCount - 1 - index)) & 1;
            if (bit == 0)
                continue;

            var absoluteBitIndex = startBitIndex + index;
            var byteIndex = absoluteBitIndex / 8;
            var bitOffsetFromMsb = 7 - (absoluteBitIndex % 8);

            buffer[byteIndex] |= (byte)(1 << bitOffsetFromMsb);
        }
    }

    /// <summary>
    /// Joins data and error correction codewords, data first, into the bit sequence that is placed
    /// in the matrix.
    /// </summary>
    internal static MicroQrFinalMessageResult StructureFinalMessage(MicroQrErrorCorrectionCodingResult errorCorrectionCodingResult)
    {
        if (errorCorrectionCodingResult.DataCodewords is null)
            throw new ArgumentException("Data codewords cannot be null.", nameof(errorCorrectionCodingResult));

        if (errorCorrectionCodingResult.ErrorCorrectionCodewords is null)
            throw new ArgumentException("Error correction codewords cannot be null.", nameof(errorCorrectionCodingResult));

        var dataCodewords = errorCorrectionCodingResult.DataCodewords;
        var ecCodewords = errorCorrectionCodingResult.ErrorCorrectionCodewords;
        var versionNumber = errorCorrectionCodingResult.VersionNumber;

        if (versionNumber == 1 || versionNumber == 3)
        {
            // M1 and M3 keep only the upper 4 bits of the final data codeword.
            var messageBitCount = ((dataCodewords.Length - 1) * BitsPerCodeword) + 4 + (ecCodewords.Length * BitsPerCodeword);
            // Example: with 3 data and 2 error correction codewords, this gives 16 + 4 + 16 = 36
            // bits in 5 bytes. The last 4 bits stay zero, and BitCount stops placement at 36.
            var messageBytes = new byte[(messageBitCount + 7) / 8];
            var bitOffset = 0;

            for (var index = 0; index < dataCodewords.Length - 1; index++)
            {
                AppendBits(messageBytes, bitOffset, dataCodewords[index], BitsPerCodeword);
                bitOffset += BitsPerCodeword;
            }

            // The upper nibble is shifted down so AppendBits writes those 4 bits. From here on,
            // the error correction codewords are no longer byte-aligned.
            AppendBits(messageBytes, bitOffset, (byte)(dataCodewords[^1] >> 4), 4);
            bitOffset += 4;

            for (var index = 0; index < ecCodewords.Length; index++)
            {
                AppendBits(messageBytes, bitOffset, ecCodewords[index], BitsPerCodeword);
                bitOffset += BitsPerCodeword;
            }

            return new MicroQrFinalMessageResult(errorCorrectionCodingResult.VersionNumber, messageBitCount, messageBytes);
        }
        else
        {
            // In the other versions every codeword is a whole byte, so a plain copy suffices and
            // BitCount is the total × 8.
            var totalCodewords = dataCodewords.Length + ecCodewords.Length;
            var codewords = new byte[totalCodewords];

            Array.Copy(dataCodewords, 0, codewords, 0, dataCodewords.Length);
            Array.Copy(ecCodewords, 0, codewords, dataCodewords.Length, ecCodewords.Length);

            return new MicroQrFinalMessageResult(errorCorrectionCodingResult.VersionNumber, totalCodewords * BitsPerCodeword, codewords);
        }
    }

    /// <summary>
    /// Carries the chosen version into every later stage through VersionNumber.
    /// </summary>
    internal readonly record struct MicroQrDataAnalysisResult(int VersionNumber, List<QrDataSegment> Segments, int EstimatedBitCount);

    internal readonly record struct MicroQrDataMaskingResult(int VersionNumber, MicroQrMaskPattern MaskPattern, bool[,] Modules, bool[,] FunctionModules, int PenaltyScore);

    internal readonly record struct MicroQrErrorCorrectionCodingResult(int VersionNumber, byte[] DataCodewords, byte[] ErrorCorrectionCodewords);

    internal readonly record struct MicroQrFormatInfoResult(int VersionNumber, MicroQrMaskPattern MaskPattern, bool[,] Modules, bool[,] FunctionModules, int PenaltyScore);

    internal readonly record struct MicroQrMatrixModulePlacementResult(int VersionNumber, bool[,] Modules, bool[,] FunctionModules);

    internal readonly record struct MicroQrFinalMessageResult(int VersionNumber, int BitCount, byte[] Codewords);

    /// <summary>
    /// The values are the 2 low bits of the format information and select the formulas in
    /// ShouldInvertModule. ApplyDataMasking loops over them from 0 to 3.
    /// </summary>
    internal enum MicroQrMaskPattern
    {
        Mask00 = 0,
        Mask01 = 1,
        Mask10 = 2,
        Mask11 = 3
    }
}
