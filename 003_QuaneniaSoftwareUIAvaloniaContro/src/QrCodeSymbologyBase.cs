/*
 * Builds QR-family symbols from text and turns the finished module matrix into render data. The
 * text is split into Numeric, Alphanumeric, Kanji and Byte segments by a dynamic program that
 * minimises bit cost. Each segment's bits are written most significant bit first into a
 * QrBitBuffer, then padded to the data capacity and split into error-correction blocks.
 * Reed–Solomon codewords are computed over GF(256), and finder patterns and data bits are placed
 * into a matrix indexed [y, x]. Static state is shared by all instances: the GF(256) tables and
 * the Shift-JIS encoding are built lazily, and generator polynomials sit in a cache guarded by a
 * lock. Function modules must be marked before PlaceDataModules runs, because it skips every
 * module already flagged in functionModules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// Provides the base contract for QR Code-family symbology implementations.
/// </summary>
public abstract partial class QrCodeSymbologyBase : BarcodeSymbologyBase
{
	/// <summary>
	/// A finder pattern spans 7×7 modules; PlaceFinderPattern and the outer decoration bounds both
	/// rely on this size.
	/// </summary>
	internal const int FinderPatternSize = 7;

	/// <summary>
	/// The dark inner square starts 2 modules in from the finder origin, which matches the dx/dy
	/// range 2..4 tested in PlaceFinderPattern.
	/// </summary>
	internal const int FinderPatternInnerOffset = 2;

	internal const int FinderPatternInnerSize = 3;

	/// <summary>
	/// Code page 932 is the number passed to Encoding.GetEncoding to obtain Shift-JIS for Kanji
	/// mode.
	/// </summary>
	internal const int ShiftJisEncodingCodePage = 932;

	/// <summary>
	/// One group of equally sized blocks; the error-correction count is derived, e.g. 26 total and
	/// 19 data codewords per block give 7.
	/// </summary>
	private protected readonly record struct QrBlockGroupInfo(int BlockCount, int TotalCodewordCountPerBlock, int DataCodewordCountPerBlock)
	{
		public int ErrorCorrectionCodewordCountPerBlock
			=> TotalCodewordCountPerBlock - DataCodewordCountPerBlock;
	}

	/// <summary>
	/// Describes the input range [StartIndex, StartIndex + Length) encoded in a single mode.
	/// </summary>
	internal readonly record struct QrDataSegment(QrEncodingMode Mode, int StartIndex, int Length);

	internal readonly record struct QrEncodedData(int BitCount, byte[] Bytes);

	private protected readonly record struct QrErrorCorrectionBlockData(byte[] DataCodewords, int ErrorCorrectionCodewordCount);

	/// <summary>
	/// Block layout for one level; Group2 is null when every block has the same size.
	/// </summary>
	private protected readonly record struct QrErrorCorrectionLevelInfo(QrBlockGroupInfo Group1, QrBlockGroupInfo? Group2)
	{
		/// <summary>
		/// A missing Group2 counts as zero, e.g. 2 blocks of 15 plus 2 blocks of 16 give 30 + 32 =
		/// 62 data codewords.
		/// </summary>
		public int TotalDataCodewordCount
			=> (Group1.BlockCount*Group1.DataCodewordCountPerBlock)+((Group2?.BlockCount??0)*(Group2?.DataCodewordCountPerBlock??0));
	}

	internal const int BitsPerCodeword = 8;

	/// <summary>
	/// Filler codewords alternate starting with this value; PadDataCodewords writes 236, 17, 236,
	/// ... after the terminator.
	/// </summary>
	private protected const byte DataPaddingCodewordEven = 236;

	private protected const byte DataPaddingCodewordOdd = 17;

	/// <summary>
	/// A character's position in this string is its alphanumeric value (e.g. 'A' is 10), so the
	/// order must not change and must agree with IsAlphanumericModeEncodable.
	/// </summary>
	private static readonly string alphanumericCharacters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ $%*+-./:";

	/// <summary>
	/// Resolves to null when the platform cannot supply code page 932; Kanji checks then report
	/// false.
	/// </summary>
	private static readonly Lazy<System.Text.Encoding> lazyShiftJisEncoding = new(CreateShiftJisEncoding);

	/// <summary>
	/// Exponent and log tables are built once on first use by CreateGf256Tables.
	/// </summary>
	private static readonly Lazy<(byte[] ExpTable, byte[] LogTable)> gf256Tables = new(CreateGf256Tables);

	/// <summary>
	/// Serialises reads and writes of generatorPolynomialCache, because a Dictionary does not
	/// support concurrent writers.
	/// </summary>
	private static readonly System.Threading.Lock generatorPolynomialLock = new();

	/// <summary>
	/// Maps polynomial degree to its coefficients; cached arrays are returned shared, so callers
	/// must not modify them.
	/// </summary>
	private static readonly Dictionary<int, byte[]> generatorPolynomialCache = [];

	private BarcodeShapeKind finderPatternInnerShapeKind;

	private BarcodeShapeKind finderPatternOuterShapeKind;

	/// <summary>
	/// The default scale is 4 pixels per module; rendering treats zero or negative values as 1.
	/// </summary>
	private int moduleScale = 4;

	/// <summary>
	/// Accumulates bits most significant bit first into bytes that grow as needed; BitCount tracks
	/// the exact bit length, so the last byte may be only partly used.
	/// </summary>
	private protected sealed class QrBitBuffer
	{
		private readonly List<byte> bytes = new();

		public int BitCount { get; private set; }

		public byte[] ToArray()
			=> bytes.ToArray();

		/// <summary>
		/// Writes the low bitCount bits of value, highest first; higher bits of value are ignored
		/// and a count of 0 writes nothing. Example: WriteBits(5, 3) on an empty buffer writes 1,
		/// 0, 1, giving 0b10100000.
		/// </summary>
		public void WriteBits(int value, int bitCount)
		{
			System.ArgumentOutOfRangeException.ThrowIfNegative(bitCount, nameof(bitCount));
			for (var i = bitCount-1; i >= 0; i--)
			{
				var test = (value >> i) & 1;

				var byteIndex = BitCount/BitsPerCodeword;
				// Bit 7 is filled first, so the first bit written lands in the byte's most
				// significant position.
				var bitIndex = 7-(BitCount%BitsPerCodeword);

				// A byte is appended only when writing crosses into a fresh byte; it starts at
				// zero, so only set bits need to be ORed in.
				if (byteIndex==bytes.Count)
				{
					bytes.Add(0);
				}

				if (test is not 0)
				{
					bytes[byteIndex]|=(byte)(1 << bitIndex);
				}

				BitCount++;
			}
		}
	}

	/// <summary>
	/// Gets or sets the error correction level.
	/// </summary>
	public abstract QrErrorCorrectionLevel ErrorCorrectionLevel { get; set; }

	/// <summary>
	/// Gets or sets the shape kind applied to each of the three finder pattern inner squares.
	/// </summary>
	public BarcodeShapeKind FinderPatternInnerShapeKind
	{
		get => finderPatternInnerShapeKind;
		set => SetProperty(ref finderPatternInnerShapeKind, value);
	}

	/// <summary>
	/// Gets or sets the shape kind applied to each of the three finder pattern outer rings.
	/// </summary>
	public BarcodeShapeKind FinderPatternOuterShapeKind
	{
		get => finderPatternOuterShapeKind;
		set => SetProperty(ref finderPatternOuterShapeKind, value);
	}

	/// <summary>
	/// Gets or sets the base pixel scale of each rendered module before finder pattern decoration overlays are applied.
	/// </summary>
	public int ModuleScale
	{
		get => moduleScale;
		set => SetProperty(ref moduleScale, value);
	}

	/// <summary>
	/// Derived symbologies report which kind each dark module is, so finder modules can be told
	/// apart from data modules when rendering.
	/// </summary>
	private protected abstract BarcodeModuleKind ClassifyModule(int versionNumber, int x, int y, int matrixWidth, int matrixHeight, (int X, int Y)[] finderOrigins);

	/// <summary>
	/// Emits one scaled rectangle per dark module, offset by the scaled quiet zone. Example: a
	/// 21×21 matrix at scale 4 with a quiet zone of 4 on each side gives a size of 16 + 84 + 16 =
	/// 116 on both axes.
	/// </summary>
	private protected BarcodeRenderData CreateRenderDataCore(BarcodeEncodingRequest request, BarcodeValidationResult validationResult,
		bool[,] modules, int versionNumber, (int X, int Y)[] finderOrigins)
	{
		System.ArgumentNullException.ThrowIfNull(request, nameof(request));
		var scale = ModuleScale;
		if (scale<=0)
		{
			scale=1;
		}
		var quietZone = QuietZoneThickness;
		var scaledQuietZone = new Thickness(quietZone.Left*scale, quietZone.Top*scale, quietZone.Right*scale, quietZone.Bottom*scale);
		var matrixWidth = modules.GetLength(1);
		var matrixHeight = modules.GetLength(0);
		var size = new Size(scaledQuietZone.Left+(matrixWidth*scale)+scaledQuietZone.Right, scaledQuietZone.Top+(matrixHeight*scale)+scaledQuietZone.Bottom);
		var outerShapeKind = FinderPatternOuterShapeKind;
		var innerShapeKind = FinderPatternInnerShapeKind;
		// Decoration is turned on by a non-default shape kind or by an accent brush; finder
		// modules of a decorated kind are then left out so the decoration alone draws them.
		var decorateOuter = outerShapeKind!=default || request.PrimaryAccent is not null;
		var decorateInner = innerShapeKind!=default || request.SecondaryAccent is not null;
		var barcodeModules = new List<BarcodeModule>();
		for (var y = 0; y < matrixHeight; y++)
		{
			for (var x = 0; x < matrixWidth; x++)
			{
				// Light modules produce no output; only dark modules become BarcodeModule entries.
				if (!modules[y, x])
				{
					continue;
				}
				var moduleKind = ClassifyModule(versionNumber, x, y, matrixWidth, matrixHeight, finderOrigins);
				if ((moduleKind==BarcodeModuleKind.FinderPatternOuter && decorateOuter)
					|| (moduleKind==BarcodeModuleKind.FinderPatternInner && decorateInner))
				{
					continue;
				}
				barcodeModules.Add(new BarcodeModule(new Rect(scaledQuietZone.Left+(x*scale), scaledQuietZone.Top+(y*scale), scale, scale), moduleKind));
			}
		}
		var decorations = new List<BarcodeDecorationBase>();
		if (decorateOuter || decorateInner)
		{
			// Example at scale 4 with a quiet zone of 16 and origin (0,0): the outer shape is
			// Rect(16,16,28,28) with a stroke of 4, and the inner shape is Rect(24,24,12,12),
			// filled with no stroke.
			foreach (var (originX, originY) in finderOrigins)
			{
				if (decorateOuter)
				{
					decorations.Add(new BarcodeShapeDecoration
					{
						Bounds = new Rect(scaledQuietZone.Left+(originX*scale), scaledQuietZone.Top+(originY*scale), FinderPatternSize*scale, FinderPatternSize*scale),
						Brush = request.PrimaryAccent,
						ShapeKind = outerShapeKind,
						StrokeThickness = scale,
					});
				}
				if (decorateInner)
				{
					decorations.Add(new BarcodeShapeDecoration
					{
						Bounds = new Rect(scaledQuietZone.Left+((originX+FinderPatternInnerOffset)*scale), scaledQuietZone.Top+((originY+FinderPatternInnerOffset)*scale),
						                  FinderPatternInnerSize*scale, FinderPatternInnerSize*scale),
						Brush = request.SecondaryAccent,
						ShapeKind = innerShapeKind,
						StrokeThickness = 0,
					});
				}
			}
		}
		return new BarcodeRenderData(request)
		{
			Decorations = decorations,
			Modules = barcodeModules,
			Size = size,
			ValidationResult = validationResult,
		};
	}

	/// <summary>
	/// Renders a single Error module mockSize modules square inside the quiet zone, with no
	/// decorations, so a failed validation still has a sized result.
	/// </summary>
	private protected BarcodeRenderData CreateRenderDataForValidationError(BarcodeEncodingRequest request, BarcodeValidationResult validationResult, int mockSize)
	{
		var scale = ModuleScale;
		if (scale<=0)
		{
			scale=1;
		}
		var quietZone = QuietZoneThickness;
		var errorModule = new BarcodeModule(new Rect(quietZone.Left*scale, quietZone.Top*scale, mockSize*scale, mockSize*scale), BarcodeModuleKind.Error);
		return new BarcodeRenderData(request)
		{
			Modules = new List<BarcodeModule> { errorModule },
			Size = new Size((quietZone.Left*scale)+errorModule.Bounds.Width+(quietZone.Right*scale),
			                (quietZone.Top*scale)+errorModule.Bounds.Height+(quietZone.Bottom*scale)),
			ValidationResult = validationResult,
		};
	}

	/// <summary>
	/// Adds the header and data bits of every segment; ECI header, terminator and padding bits are
	/// not included.
	/// </summary>
	private protected static int CalculateEstimatedTotalSegmentBitCount(IList<QrDataSegment> segments,
		int segmentModeIndicatorBitCount, Func<QrEncodingMode, int> getCharacterCountIndicatorBitCount)
	{
		System.ArgumentNullException.ThrowIfNull(segments, nameof(segments));

		var total = 0;
		foreach (var segment in segments)
		{
			total+=CalculateSegmentBitCount(segment.Mode, segment.Length, segmentModeIndicatorBitCount,
			                                getCharacterCountIndicatorBitCount);
		}
		return total;
	}

	/// <summary>
	/// Cost is the mode indicator plus a count indicator whose width depends on the mode, plus the
	/// data bits. Example: 5 digits with a 4-bit indicator and a 10-bit count give 4 + 10 + 17 =
	/// 31.
	/// </summary>
	private protected static int CalculateSegmentBitCount(QrEncodingMode mode, int characterCount,
		int segmentModeIndicatorBitCount, Func<QrEncodingMode, int> getCharacterCountIndicatorBitCount)
		=> segmentModeIndicatorBitCount+getCharacterCountIndicatorBitCount(mode)+CalculateDataBitCount(mode, characterCount);

	/// <summary>
	/// Matches WriteEciHeaderBits: the 4-bit indicator plus an 8-, 16- or 24-bit designator gives
	/// 12, 20 or 28 bits; Auto writes no header.
	/// </summary>
	internal static int GetEciHeaderBitCount(EciMode eciMode)
	{
		switch (eciMode)
		{
			case EciMode.Auto:
				return 0;
			default:
			{
				var value = (int)eciMode;
				if (value<=0x7f)
				{
					return 12;
				}
				else if (value<=0x3fff)
				{
					return 20;
				}
				else
				{
					return 28;
				}
			}
		}
	}

	/// <summary>
	/// Dynamic program over prefixes: entry i holds the cheapest bit cost for the first i
	/// characters. Ties are broken by fewer segments, then by the lower QrEncodingMode value. Every
	/// chunk is charged as its own segment with full headers. Worst-case work grows with the square
	/// of the length.
	/// </summary>
	private protected static List<QrDataSegment> OptimizeEncodingSegmentsForVersionGroup(EciMode eciMode, string value,
		int segmentModeIndicatorBitCount, Func<QrEncodingMode, int> getCharacterCountIndicatorBitCount, Func<QrEncodingMode, bool>? isModeSupported = null)
	{
		var length = value.Length;
		var minimumTotalBitCostPrefix = new int[length+1];
		var minimumModeTransitionCountPrefix = new int[length+1];
		var minimumBitCostPredecessorIndex = new int[length+1];
		var selectedModePredecessor = new QrEncodingMode[length+1];
		var numericRunLengths = new int[length+1];
		var alphanumericRunLengths = new int[length+1];
		var kanjiRunLengths = new int[length+1];
		var byteRunLengths = new int[length+1];
		// Run lengths are filled right to left, each counting the encodable characters starting at
		// that index. Example: "12A" gives numeric runs [2,1,0] and alphanumeric runs [3,2,1].
		for (var index = length-1; index>=0; index--)
		{
			numericRunLengths[index]=IsModeEncodable(eciMode, QrEncodingMode.Numeric, value[index]) ? numericRunLengths[index+1]+1 : 0;
			alphanumericRunLengths[index]=IsModeEncodable(eciMode, QrEncodingMode.Alphanumeric, value[index]) ? alphanumericRunLengths[index+1]+1 : 0;
			kanjiRunLengths[index]=IsModeEncodable(eciMode, QrEncodingMode.Kanji, value[index]) ? kanjiRunLengths[index+1]+1 : 0;
			byteRunLengths[index]=IsModeEncodable(eciMode, QrEncodingMode.Byte, value[index]) ? byteRunLengths[index+1]+1 : 0;
		}
		// Costs for every segment length are computed once; entries for unsupported modes stay 0
		// but are never read, since TryMode returns early for those modes.
		var numericSegmentBitCosts = new int[length+1];
		var alphanumericSegmentBitCosts = new int[length+1];
		var kanjiSegmentBitCosts = new int[length+1];
		var byteSegmentBitCosts = new int[length+1];
		var allowNumeric = isModeSupported is null || isModeSupported(QrEncodingMode.Numeric);
		var allowAlphanumeric = isModeSupported is null || isModeSupported(QrEncodingMode.Alphanumeric);
		var allowKanji = isModeSupported is null || isModeSupported(QrEncodingMode.Kanji);
		var allowByte = isModeSupported is null || isModeSupported(QrEncodingMode.Byte);
		for (var segmentLength = 1; segmentLength<=length; segmentLength++)
		{
			if (allowNumeric)
			{
				numericSegmentBitCosts[segmentLength]=CalculateSegmentBitCount(QrEncodingMode.Numeric, segmentLength, segmentModeIndicatorBitCount, getCharacterCountIndicatorBitCount);
			}
			if (allowAlphanumeric)
			{
				alphanumericSegmentBitCosts[segmentLength]=CalculateSegmentBitCount(QrEncodingMode.Alphanumeric, segmentLength, segmentModeIndicatorBitCount, getCharacterCountIndicatorBitCount);
			}
			if (allowKanji)
			{
				kanjiSegmentBitCosts[segmentLength]=CalculateSegmentBitCount(QrEncodingMode.Kanji, segmentLength, segmentModeIndicatorBitCount, getCharacterCountIndicatorBitCount);
			}
			if (allowByte)
			{
				byteSegmentBitCosts[segmentLength]=CalculateSegmentBitCount(QrEncodingMode.Byte, segmentLength, segmentModeIndicatorBitCount, getCharacterCountIndicatorBitCount);
			}
		}
		// int.MaxValue marks a prefix that no segment sequence reaches yet; only prefix 0 starts
		// out reachable.
		Array.Fill(minimumTotalBitCostPrefix, int.MaxValue);
		Array.Fill(minimumModeTransitionCountPrefix, int.MaxValue);
		Array.Fill(minimumBitCostPredecessorIndex, -1);
		minimumTotalBitCostPrefix[0]= 0;
		minimumModeTransitionCountPrefix[0]= 0;
		// Relaxes forward from each reachable prefix; a chunk may not run past the character run
		// encodable in its mode.
		for (var currentPrefixIndex = 0; currentPrefixIndex<length; currentPrefixIndex++)
		{
			if (minimumTotalBitCostPrefix[currentPrefixIndex]is int.MaxValue)
			{
				continue;
			}
			var baseBitCost = minimumTotalBitCostPrefix[currentPrefixIndex];
			var baseModeTransitionCount = minimumModeTransitionCountPrefix[currentPrefixIndex];

			void TryMode(QrEncodingMode mode, int maxCharacterCount, int[] segmentBitCostsArray)
			{
				if (isModeSupported is not null && !isModeSupported(mode))
				{
					return;
				}
				for (var chunkSize = 1; chunkSize<=maxCharacterCount; chunkSize++)
				{
					var targetPrefixIndex = currentPrefixIndex+chunkSize;
					var targetBitCost = baseBitCost+segmentBitCostsArray[chunkSize];
					// Each chunk adds one segment, so this count is the number of segments, used
					// only for tie-breaking.
					var targetModeTransitionCount = baseModeTransitionCount+1;
					
					if (targetBitCost<minimumTotalBitCostPrefix[targetPrefixIndex]
						|| (targetBitCost==minimumTotalBitCostPrefix[targetPrefixIndex]
							&& (targetModeTransitionCount< minimumModeTransitionCountPrefix[targetPrefixIndex])
							|| (targetBitCost==minimumTotalBitCostPrefix[targetPrefixIndex]
							&& targetModeTransitionCount==minimumModeTransitionCountPrefix[targetPrefixIndex]
							&& mode < selectedModePredecessor[targetPrefixIndex])))
					{
						minimumTotalBitCostPrefix[targetPrefixIndex] = targetBitCost;
						minimumModeTransitionCountPrefix[targetPrefixIndex] = targetModeTransitionCount;
						minimumBitCostPredecessorIndex[targetPrefixIndex] = currentPrefixIndex;
						selectedModePredecessor[targetPrefixIndex] = mode;
					}
				}
			}
			TryMode(QrEncodingMode.Numeric, numericRunLengths[currentPrefixIndex], numericSegmentBitCosts);
			TryMode(QrEncodingMode.Alphanumeric, alphanumericRunLengths[currentPrefixIndex], alphanumericSegmentBitCosts);
			TryMode(QrEncodingMode.Kanji, kanjiRunLengths[currentPrefixIndex], kanjiSegmentBitCosts);
			TryMode(QrEncodingMode.Byte, byteRunLengths[currentPrefixIndex], byteSegmentBitCosts);
		}
		// The full length stays unreachable when some character fits no allowed mode.
		if (minimumTotalBitCostPrefix[length] is int.MaxValue)
		{
			throw new InvalidOperationException($"Unable to determine an encoding segment sequence for value '{value}'.");
		}
		var optimizedSegments = new List<QrDataSegment>();
		// Walks predecessor links back from the end, then reverses the list so segments come out
		// in text order with consecutive start indices.
		for (var prefixIndex = length; prefixIndex>0;)
		{
			var predecessorIndex = minimumBitCostPredecessorIndex[prefixIndex];
			if (predecessorIndex<0)
			{
				throw new InvalidOperationException($"Unable to reconstruct an encoding segment sequence for value '{value}'.");
			}
			var mode = selectedModePredecessor[prefixIndex];
			var segmentLength = prefixIndex-predecessorIndex;
			optimizedSegments.Add(new QrDataSegment(mode, predecessorIndex, segmentLength));
			prefixIndex=predecessorIndex;
		}
		optimizedSegments.Reverse();
		return optimizedSegments;
	}

	/// <summary>
	/// Returns true when any character is neither in the QR Kanji Shift-JIS range nor at or below
	/// 0xFF; an empty string gives false.
	/// </summary>
	internal static bool RequiresUtf8(string value)
	{
		foreach (var ch in value)
		{
			if (!IsKanjiModeEncodable(ch) && !IsByteModeEncodable(ch))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Auto becomes Utf8 only when some character needs it; any explicit mode is returned
	/// unchanged.
	/// </summary>
	internal static EciMode ResolveEciMode(EciMode eciMode, string value)
	{
		switch (eciMode)
		{
			case EciMode.Auto:
				return RequiresUtf8(value) ? EciMode.Utf8 : EciMode.Auto;
			default:
				return eciMode;
		}
	}

	/// <summary>
	/// Example: 8 digits give 2×10 + 7 = 27 bits, and 5 alphanumeric characters give 2×11 + 6 = 28
	/// bits. Byte cost is based on the character count passed in.
	/// </summary>
	private protected static int CalculateDataBitCount(QrEncodingMode mode, int characterCount)
		=> mode switch
		{
			QrEncodingMode.Numeric => (characterCount/3*10)+((characterCount%3) switch { 1 => 4, 2 => 7, _ => 0, }),
			QrEncodingMode.Alphanumeric => (characterCount/2*11)+(characterCount%2*6),
			QrEncodingMode.Byte => characterCount*8,
			QrEncodingMode.Kanji => characterCount*13,
			_ => throw new ArgumentOutOfRangeException(nameof(mode)),
		};

	/// <summary>
	/// Each pair is encoded as first×45 + second in 11 bits, and a trailing odd character takes 6
	/// bits. Example: "AC" gives 10×45 + 12 = 462.
	/// </summary>
	private protected static void EncodeAlphanumericDataBits(QrBitBuffer buffer, string value, int startIndex, int length)
	{
		for (var i = startIndex; i < startIndex+length; i += 2)
		{
			var first = GetAlphanumericCharacterValue(value[i]);
			if (i+1 < startIndex+length)
			{
				var second = GetAlphanumericCharacterValue(value[i+1]);
				buffer.WriteBits((first*45)+second, 11);
			}
			else
			{
				buffer.WriteBits(first, 6);
			}
		}
	}

	/// <summary>
	/// The segment is encoded as UTF-8 when the ECI is Utf8 and as Latin-1 otherwise, with each
	/// resulting byte written as 8 bits.
	/// </summary>
	private protected static void EncodeByteDataBits(QrBitBuffer buffer, EciMode eciMode, string value, int startIndex, int length)
	{
		var segmentText = value.Substring(startIndex, length);
		byte[] bytes;
		if (eciMode == EciMode.Utf8)
		{
			bytes=System.Text.Encoding.UTF8.GetBytes(segmentText);
		}
		else
		{
			bytes=System.Text.Encoding.Latin1.GetBytes(segmentText);
		}
		foreach (var byteValue in bytes)
		{
			buffer.WriteBits(byteValue, BitsPerCodeword);
		}
	}

	/// <summary>
	/// Each character must encode to exactly two Shift-JIS bytes within the two QR ranges. Example:
	/// 0x935F − 0x8140 = 0x121F, which becomes 0x12×0xC0 + 0x1F = 3487 written in 13 bits.
	/// </summary>
	private protected static void EncodeKanjiDataBits(QrBitBuffer buffer, string value, int startIndex, int length)
	{
		var shiftJisEncoding = ShiftJisEncoding ?? throw new InvalidOperationException("Shift-JIS encoding is required for Kanji mode.");
		Span<byte> encodedBytes = stackalloc byte[2];
		Span<char> characterBuffer = stackalloc char[1];
		for (var i = startIndex; i < startIndex+length; i++)
		{
			characterBuffer[0]= value[i];
			var actualByteCount = shiftJisEncoding.GetBytes(characterBuffer, encodedBytes);
			if (actualByteCount!=2)
			{
				throw new InvalidOperationException($"Character '{value[i]}' is not encodable in QR Kanji mode.");
			}
			var shiftJisValue = (encodedBytes[0]<<8)|encodedBytes[1];
			int kanjiValue;
			if (shiftJisValue is>= 0x8140 and<= 0x9FFC)
			{
				kanjiValue=shiftJisValue-0x8140;
			}
			else if (shiftJisValue is>= 0xE040 and<= 0xEBBF)
			{
				kanjiValue=shiftJisValue-0xC140;
			}
			else
			{
				throw new InvalidOperationException($"Character '{value[i]}' is not within QR Kanji mode ranges.");
			}
			var encoded13Bit = ((kanjiValue>>8)*0xC0)+(kanjiValue&0xFF);
			buffer.WriteBits(encoded13Bit, 13);
		}
	}

	/// <summary>
	/// Digits are taken in groups of 3, 2 or 1, written as 10, 7 or 4 bits. Example: "01234567"
	/// gives 12, 345 and 67. Characters are assumed to be ASCII digits and are not checked here.
	/// </summary>
	private protected static void EncodeNumericDataBits(QrBitBuffer buffer, string value, int startIndex, int length)
	{
		for (var i = startIndex; i < startIndex+length; i += 3)
		{
			var groupCount = startIndex+length-i;
			if (groupCount>=3)
			{
				var groupValue = ((value[i]-'0')*100)+((value[i+1]-'0')*10)+(value[i+2]-'0');
				buffer.WriteBits(groupValue, 10);
			}
			else if (groupCount==2)
			{
				var groupValue = ((value[i]-'0')*10)+(value[i+1]-'0');
				buffer.WriteBits(groupValue, 7);
			}
			else
			{
				var groupValue = value[i]-'0';
				buffer.WriteBits(groupValue, 4);
			}
		}
	}

	private protected static int GetAlphanumericCharacterValue(char ch)
	{
		var index = alphanumericCharacters.IndexOf(ch);
		if (index<0)
		{
			throw new InvalidOperationException($"Character '{ch}' is not encodable in QR alphanumeric mode.");
		}
		return index;
	}

	/// <summary>
	/// The returned value is the 4-bit mode indicator written ahead of each segment's character
	/// count.
	/// </summary>
	private protected static int GetModeIndicator(QrEncodingMode mode)
		=> mode switch
		{
			QrEncodingMode.Numeric => 1,
			QrEncodingMode.Alphanumeric => 2,
			QrEncodingMode.Kanji => 8,
			QrEncodingMode.Byte => 4,
			_ => throw new ArgumentOutOfRangeException(nameof(mode)),
		};

	internal static System.Text.Encoding? ShiftJisEncoding => lazyShiftJisEncoding.Value;

	/// <summary>
	/// Replacement fallbacks make unmappable characters yield a replacement byte instead of
	/// throwing; null is returned when GetEncoding throws, e.g. when no provider supplies code page
	/// 932.
	/// </summary>
	private static System.Text.Encoding? CreateShiftJisEncoding()
	{
		try
		{
			return System.Text.Encoding.GetEncoding(ShiftJisEncodingCodePage,
			                                        System.Text.EncoderFallback.ReplacementFallback,
			                                        System.Text.DecoderFallback.ReplacementFallback);
		}
		catch (ArgumentException)
		{
			return null;
		}
		catch (NotSupportedException)
		{
			return null;
		}
	}

	private protected static bool IsAlphanumericModeEncodable(char ch)
		=> (ch is >= '0' and <= '9')
		|| (ch is >= 'A' and <= 'Z')
		|| (ch is ' ' or '$' or '%' or '*' or '+' or '-' or '.' or '/' or ':');

	/// <summary>
	/// This range matches what Latin-1 encodes in EncodeByteDataBits.
	/// </summary>
	private protected static bool IsByteModeEncodable(char ch)
		=> ch <= 0xFF;

	/// <summary>
	/// Uses the same two-byte and range test as EncodeKanjiDataBits, so a character accepted here
	/// encodes there without throwing.
	/// </summary>
	private protected static bool IsKanjiModeEncodable(char ch)
	{
		var shiftJisEncoding = ShiftJisEncoding;
		if (shiftJisEncoding is null)
		{
			return false;
		}
		Span<byte> encodedBytes = stackalloc byte[2];
		Span<char> characterBuffer = stackalloc char[1];
		characterBuffer[0]= ch;
		// The replacement fallback gives one byte for a character Shift-JIS cannot map.
		return shiftJisEncoding.GetBytes(characterBuffer, encodedBytes)==2
			&& IsQrKanjiShiftJisValue((encodedBytes[0]<<8)|encodedBytes[1]);
	}

	/// <summary>
	/// Under a UTF-8 ECI every character is byte-encodable, since EncodeByteDataBits then uses
	/// UTF-8.
	/// </summary>
	private protected static bool IsModeEncodable(EciMode eciMode, QrEncodingMode mode, char ch)
		=> mode switch
		{
			QrEncodingMode.Numeric => IsNumericModeEncodable(ch),
			QrEncodingMode.Alphanumeric => IsAlphanumericModeEncodable(ch),
			QrEncodingMode.Kanji => IsKanjiModeEncodable(ch),
			QrEncodingMode.Byte => (eciMode==EciMode.Utf8) || IsByteModeEncodable(ch),
			_ => throw new ArgumentOutOfRangeException(nameof(mode)),
		};

	/// <summary>
	/// Only '0' to '9' qualify; other Unicode digits are rejected so EncodeNumericDataBits can
	/// subtract '0' directly.
	/// </summary>
	private protected static bool IsNumericModeEncodable(char ch)
		=> char.IsAsciiDigit(ch);

	/// <summary>
	/// These are the same two ranges that EncodeKanjiDataBits maps to 13-bit values.
	/// </summary>
	private protected static bool IsQrKanjiShiftJisValue(int shiftJisValue)
		=> shiftJisValue is >= 0x8140 and <= 0x9FFC or >= 0xE040 and <= 0xEBBF;

	/// <summary>
	/// Writes indicator 0111, then the assignment number as 8 bits, or as 10 plus 14 bits, or as
	/// 110 plus 21 bits. Auto and other non-positive values are rejected, so the mode must be
	/// resolved first.
	/// </summary>
	private protected static void WriteEciHeaderBits(QrBitBuffer buffer, EciMode eciMode)
	{
		var assignmentNumber = (int)eciMode;
		if (assignmentNumber<= 0)
		{
			throw new ArgumentOutOfRangeException(nameof(eciMode));
		}
		buffer.WriteBits(7, 4); // ECI mode indicator 0b0111
		if (assignmentNumber<=0x7F)
		{
			buffer.WriteBits(assignmentNumber, 8);
		}
		else if (assignmentNumber<=0x3FFF)
		{
			buffer.WriteBits(0b10, 2);
			buffer.WriteBits(assignmentNumber, 14);
		}
		else if (assignmentNumber<=0x1FFFFF)
		{
			buffer.WriteBits(0b110, 3);
			buffer.WriteBits(assignmentNumber, 21);
		}
		else
		{
			throw new ArgumentOutOfRangeException(nameof(eciMode), "ECI assignment number exceeds the QR Code limit.");
		}
	}

	/// <summary>
	/// Copies the encoded bytes, adds up to terminatorBitCount zero bits (fewer if capacity runs
	/// out) and zero bits up to a byte boundary, then alternates filler codewords. Example: 50 bits
	/// with 10 codewords gives 54, then 56 bits, so bytes 7 to 9 become 236, 17, 236.
	/// </summary>
	private protected static byte[] PadDataCodewords(byte[] encodedBytes, int encodedBitCount, int totalDataCodewordCount, int terminatorBitCount = 4)
	{
		System.ArgumentNullException.ThrowIfNull(encodedBytes, nameof(encodedBytes));
		System.ArgumentOutOfRangeException.ThrowIfNegative(encodedBitCount, nameof(encodedBitCount));
		System.ArgumentOutOfRangeException.ThrowIfNegative(totalDataCodewordCount, nameof(totalDataCodewordCount));
		var encodedByteCount = (encodedBitCount+BitsPerCodeword-1)/BitsPerCodeword;
		if (encodedBytes.Length<encodedByteCount)
		{
			throw new System.ArgumentException("Encoded data does not contain enough bytes for the specified bit count.", nameof(encodedBytes));
		}
		if (encodedByteCount>totalDataCodewordCount)
		{
			throw new InvalidOperationException("Encoded data exceeds the selected version's data codeword capacity.");
		}
		var dataCodewords = new byte[totalDataCodewordCount];
		if (encodedByteCount>0)
		{
			Array.Copy(encodedBytes, dataCodewords, encodedByteCount);
		}
		var totalBitCapacity = totalDataCodewordCount*BitsPerCodeword;
		var paddedBitCount = encodedBitCount;
		var terminatorLength = Math.Min(terminatorBitCount, (totalBitCapacity-paddedBitCount));
		paddedBitCount+=terminatorLength;
		int byteAlignmentPadding = (BitsPerCodeword-(paddedBitCount%BitsPerCodeword))%BitsPerCodeword;
		paddedBitCount+=byteAlignmentPadding;
		var fillerStartByteIndex = paddedBitCount/BitsPerCodeword;
		for (var i = fillerStartByteIndex; i < dataCodewords.Length; i++)
		{
			dataCodewords[i]=(i-fillerStartByteIndex)%2==0 ? DataPaddingCodewordEven : DataPaddingCodewordOdd;
		}
		return dataCodewords;
	}

	/// <summary>
	/// Group1 blocks come first, then Group2; each block takes the next consecutive run of data
	/// codewords, and the total length must match TotalDataCodewordCount exactly.
	/// </summary>
	private protected static List<QrErrorCorrectionBlockData> SplitDataCodewordsIntoBlocks(byte[] dataCodewords, QrErrorCorrectionLevelInfo levelInfo)
	{
		System.ArgumentNullException.ThrowIfNull(dataCodewords, nameof(dataCodewords));
		var expectedDataLength = levelInfo.TotalDataCodewordCount;
		if (dataCodewords.Length!=expectedDataLength)
		{
			throw new System.ArgumentException($"Expected {expectedDataLength} data codewords but received {dataCodewords.Length}.", nameof(dataCodewords));
		}
		var totalBlockCount = levelInfo.Group1.BlockCount+(levelInfo.Group2?.BlockCount??0);
		var blocks = new List<QrErrorCorrectionBlockData>(totalBlockCount);
		var offset = 0;

		void AddBlocksForGroup(QrBlockGroupInfo groupInfo)
		{
			for (var i = 0; i < groupInfo.BlockCount; i++)
			{
				var blockDataCodewords = new byte[groupInfo.DataCodewordCountPerBlock];
				Array.Copy(dataCodewords, offset, blockDataCodewords, 0, blockDataCodewords.Length);
				offset+=blockDataCodewords.Length;
				blocks.Add(new QrErrorCorrectionBlockData(blockDataCodewords, groupInfo.ErrorCorrectionCodewordCountPerBlock));
			}
		}
		AddBlocksForGroup(levelInfo.Group1);
		if (levelInfo.Group2 is QrBlockGroupInfo group2Info)
		{
			AddBlocksForGroup(group2Info);
		}
		if (offset!=dataCodewords.Length)
		{
			throw new InvalidOperationException("Data codewords could not be split into blocks as expected.");
		}
		return blocks;
	}

	/// <summary>
	/// Builds the product of (x − α^i) for i from 0 to degree − 1, highest coefficient first with a
	/// leading 1; subtraction is XOR in GF(256). Example: degree 1 gives [1,1] and degree 2 gives
	/// [1,3,2].
	/// </summary>
	private protected static byte[] CreateGeneratorPolynomial(int degree)
	{
		System.ArgumentOutOfRangeException.ThrowIfNegativeOrZero(degree, nameof(degree));
		using var _ = generatorPolynomialLock.EnterScope();
		if (generatorPolynomialCache.TryGetValue(degree, out var cachedPolynomial))
		{
			return cachedPolynomial;
		}
		var polynomial = new byte[1];
		polynomial[0]= 1;
		for (var i = 0; i < degree; i++)
		{
			var nextPolynomial = new byte[polynomial.Length+1];
			var factor = gf256Tables.Value.ExpTable[i];
			for (var polynomialIndex = 0; polynomialIndex < polynomial.Length; polynomialIndex++)
			{
				nextPolynomial[polynomialIndex] ^= polynomial[polynomialIndex];
				// Index j carries the term shifted by x and index j + 1 adds the term times α^i,
				// which multiplies the polynomial by (x + α^i).
				nextPolynomial[polynomialIndex + 1] ^= Gf256Multiply(polynomial[polynomialIndex], factor);
			}
			polynomial = nextPolynomial;
		}
		generatorPolynomialCache[degree] = polynomial;
		return polynomial;
	}

	/// <summary>
	/// Builds the tables for GF(256) with reducing polynomial 0x11D; e.g. α^8 = 0x100 ^ 0x11D =
	/// 0x1D. The exponent table is doubled to 512 entries so a sum of two logs (at most 508) needs
	/// no modulo.
	/// </summary>
	private protected static (byte[] ExpTable, byte[] LogTable) CreateGf256Tables()
	{
		var expTable = new byte[512];
		var logTable = new byte[256];
		expTable[0]= 1;
		for (var i = 1; i < 255; i++)
		{
			var value = expTable[i-1] << 1;
			if (value>= 0x100)
			{
				value ^= 0x11D;
			}
			expTable[i]=(byte)value;
		}
		for (var i = 255; i < expTable.Length; i++)
		{
			expTable[i]= expTable[i-255];
		}
		for (var i = 0; i < 255; i++)
		{
			// Log of 0 is undefined and its entry stays 0; Gf256Multiply returns early for zero
			// operands so that entry is never used.
			logTable[expTable[i]]=(byte)i;
		}
		return (expTable, logTable);
	}

	/// <summary>
	/// Polynomial long division of the data times x^n by the generator; the leading coefficient of
	/// 1 lets each step cancel workingData[i], and the last n bytes are the remainder. Example: 16
	/// data codewords with n = 10 use a 26-byte working buffer.
	/// </summary>
	private protected static byte[] GenerateErrorCorrectionCodewords(byte[] dataCodewords, int errorCorrectionCodewordCount)
	{
		System.ArgumentNullException.ThrowIfNull(dataCodewords, nameof(dataCodewords));
		if (errorCorrectionCodewordCount <= 0)
		{
			throw new System.ArgumentOutOfRangeException(nameof(errorCorrectionCodewordCount), "Error correction codeword count must be greater than zero.");
		}
		var generator = CreateGeneratorPolynomial(errorCorrectionCodewordCount);
		var workingData = new byte[dataCodewords.Length+errorCorrectionCodewordCount];
		Array.Copy(dataCodewords, workingData, dataCodewords.Length);
		for (var i = 0; i < dataCodewords.Length; i++)
		{
			byte coefficient = workingData[i];
			if (coefficient is not 0)
			{
				for (var generatorIndex = 1; generatorIndex < generator.Length; generatorIndex++)
				{
					workingData[i+generatorIndex] ^= Gf256Multiply(generator[generatorIndex], coefficient);
				}
			}
		}
		return workingData.AsSpan(dataCodewords.Length, errorCorrectionCodewordCount).ToArray();
	}

	/// <summary>
	/// Multiplies by adding logs and looking up the exponent, e.g. α^3 × α^5 = α^8.
	/// </summary>
	private protected static byte Gf256Multiply(byte left, byte right)
	{
		if (left is 0 || right is 0)
		{
			return 0;
		}
		var tables = gf256Tables.Value;
		var exponent = tables.LogTable[left]+tables.LogTable[right];
		return tables.ExpTable[exponent];
	}

	/// <summary>
	/// Copies element by element, so the clone can be changed without affecting the source.
	/// </summary>
	private protected static bool[,] CloneModules(bool[,] source)
	{
		var height = source.GetLength(0);
		var width = source.GetLength(1);
		var clone = new bool[height, width];
		for (var y = 0; y < height; y++)
		{
			for (var x = 0; x < width; x++)
			{
				clone[y, x]= source[y, x];
			}
		}
		return clone;
	}

	private protected static bool IsBitSet(int value, int bitIndex)
		=> ((value>>bitIndex)&1) is not 0;

	/// <summary>
	/// Fills free modules in two-column strips from the right edge, alternating upward and
	/// downward. Bits beyond the codewords are written light. totalBitCount must equal the number
	/// of free modules exactly, otherwise an exception is thrown.
	/// </summary>
	private protected static void PlaceDataModules(bool[,] modules, bool[,] functionModules, byte[] codewords, int totalBitCount, int timingColumnToSkip)
	{
		var symbolSize = modules.GetLength(0);
		var bitIndex = 0;
		var dataBitLimit = codewords.Length*BitsPerCodeword;
		var moveUp = true;
		for (var columnPairLeft = symbolSize-1; columnPairLeft>0; columnPairLeft-=2)
		{
			// Once the strip reaches the timing column it shifts left by one. Example: size 21
			// with column 6 gives strips 20, 18, ..., 8, then 5, 3, 1.
			if (columnPairLeft==timingColumnToSkip)
			{
				columnPairLeft--;
			}
			for (var vertical = 0; vertical < symbolSize; vertical++)
			{
				var y = moveUp ? symbolSize-1-vertical : vertical;
				for (var horizontal = 0; horizontal < 2; horizontal++)
				{
					var x = columnPairLeft-horizontal;
					if (functionModules[y, x])
					{
						continue;
					}
					if (bitIndex>=totalBitCount)
					{
						throw new InvalidOperationException("Final message contains fewer bits than available data modules in the target matrix.");
					}
					var isDark = false;
					if (bitIndex<dataBitLimit)
					{
						var byteIndex = bitIndex/BitsPerCodeword;
						var bitShift = 7-(bitIndex%BitsPerCodeword);
						isDark=((codewords[byteIndex]>>bitShift)&1) is not 0;
					}
					modules[y, x]=isDark;
					bitIndex++;
				}
			}
			moveUp=!moveUp;
		}
		if (bitIndex!=totalBitCount)
		{
			throw new InvalidOperationException("Final message contains more bits than can be placed in the target matrix.");
		}
	}

	/// <summary>
	/// Writes the 7×7 pattern plus a one-module light border, clipped at the matrix edges. Dark
	/// modules form the outer ring and the 3×3 centre, and every written module is flagged as a
	/// function module.
	/// </summary>
	private protected static void PlaceFinderPattern(bool[,] modules, bool[,] functionModules, int originX, int originY)
	{
		for (var dy = -1; dy <= FinderPatternSize; dy++)
		{
			var y = originY+dy;
			if (y<0 || y>= modules.GetLength(0))
			{
				continue;
			}
			for (var dx = -1; dx <= FinderPatternSize; dx++)
			{
				var x = originX+dx;
				if (x<0 || x>= modules.GetLength(1))
				{
					continue;
				}
				var isInsidePattern = dx >= 0 && dx < FinderPatternSize && dy >= 0 && dy < FinderPatternSize;
				bool isDark = isInsidePattern &&
					(dx==0 || dx==6 || dy==0 || dy==6 || (dx>=2 && dx<=4 && dy>=2 && dy<=4));
				SetModule(modules, functionModules, x, y, isDark, true);
			}
		}
	}

	/// <summary>
	/// The function flag is only ever set here, never cleared, so an earlier function module stays
	/// protected from data placement.
	/// </summary>
	private protected static void SetModule(bool[,] modules, bool[,] functionModules, int x, int y, bool isDark, bool isFunctionModule)
	{
		modules[y, x]= isDark;
		if (isFunctionModule)
		{
			functionModules[y, x]= true;
		}
	}
}
