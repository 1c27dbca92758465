using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;
namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;
/// <summary>
/// Represents a Code 39 symbology.
/// </summary>
/// <remarks>
/// <para>
/// The Code 39 symbology is a discrete, alphanumeric barcode symbology that can encode uppercase letters (A-Z), numeric digits (0-9), and several special symbols (- . $ / + % SPACE).
/// </para>
/// <para>
/// Each encoded character in Code 39 consists of nine elements (five bars and four spaces), exactly three of which are wide (the wide-to-narrow ratio is typically 2:1 or 3:1).
/// </para>
/// <para>
/// Code 39 offers an optional check character, which is typically a modulo 43 sum of all character values prior to the check character and all of the special characters defined for the symbology. It is important to note that the check character is encoded in the barcode itself, separate from the human-readable representation of the barcode's value.
/// </para>
/// <para>
/// If a barcode is generated using the standard character set plus the special check character that does not have a corresponding graphic symbol, software will not be able to decode the barcode without knowing that a check character is present and what constitutes the check character.
/// </para>
/// <para>
/// <strong>Calculating Check Character</strong><br/>
/// Here are the steps used to calculate the check character value for a Code 39 barcode:
/// </para>
/// <list type="number">
///   <item>
///     <term>
///       Convert each character of the Code 39 barcode message to its value equivalent (excluding the start/stop * special character), according to the table of Code 39 character values:
///       <code>
///         0	0
///         1	1
///         2	2
///         3	3
///         4	4
///         5	5
///         6	6
///         7	7
///         8	8
///         9	9
///         A	10
///         B	11
///         C	12
///         D	13
///         E	14
///         F	15
///         G	16
///         H	17
///         I	18
///         J	19
///         K	20
///         L	21
///         M	22
///         N	23
///         O	24
///         P	25
///         Q	26
///         R	27
///         S	28
///         T	29
///         U	30
///         V	31
///         W	32
///         X	33
///         Y	34
///         Z	35
///         -	36
///         .	37
///         SPACE	38
///         $	39
///         /	40
///         +	41
///         %	42
///         *	43 START/STOP (NOT USED)
///       </code>
///     </term>
///   </item>
///   <item>
///     <term>
///       Sum all of the values together.
///     </term>
///   </item>
///   <item>
///     <term>
///       Calculate the remainder when the sum of the values is divided by 43.
///     </term>
///   </item>
///   <item>
///     <term>
///       Look up the value found in the table of Code 39 values (above) to determine the corresponding check character.
///     </term>
///   </item>
///   <item>
///     <term>
///       Encode the check character in your barcode as the second-to-last character before the final (stop) asterisk.
///     </term>
///   </item>
/// </list>
/// </remarks>
public class Code39Symbology : LinearBarcodeSymbologyBase
{
	private static readonly Lazy<MapAndEncoding> MapAndEncodingLoader = new(() => new MapAndEncoding());

	private bool areStartStopCharactersVisible;

	private bool isChecksumEnabled;

	private static char CalculateCheckCharacter(string value)
	{
		// The sum runs over the preprocessed value from validation, so in the extended variants
		// the shift characters count too; for "AB" the sum is 10 + 11 = 21.
		var sum = value.Sum(ch => MapAndEncodingLoader.Value.GetCharacterValueIndex(ch));

		// CharacterValueCount is 43 because '*' is left out, so the result is 0-42 and never maps
		// back to the start/stop character.
		sum %= MapAndEncodingLoader.Value.CharacterValueCount;

		return MapAndEncodingLoader.Value.GetCharacterValue(sum);
	}

	/// <summary>
	/// Base Code 39 only uppercases; the extended variant replaces this with multi-character
	/// mappings.
	/// </summary>
	protected virtual string PreprocessCharacter(char ch)
	{
		return ch.ToString().ToUpperInvariant();
	}

	/// <summary>
	/// Gets or sets a value that indicates if the start/stop characters are visible.
	/// </summary>
	public bool AreStartStopCharactersVisible
	{
		get => areStartStopCharactersVisible;
		set => SetProperty(ref areStartStopCharactersVisible, value);
	}

	/// <summary>
	/// Creates a <see cref="BarcodeRenderData"/> instance representing the formatted value to be rendered.
	/// </summary>
	/// <param name="request">The encoding request data.</param>
	/// <returns>
	/// The <see cref="BarcodeRenderData"/> instance.
	/// </returns>
	public override BarcodeRenderData CreateRenderData(BarcodeEncodingRequest request)
	{
		ArgumentNullException.ThrowIfNull(request);

		var value = request.Value;

		// Check for validation (with warnings allowed)
		var validation = Validate(value);
		// Warnings still pass this check; only errors, or an empty preprocessed value, fall back
		// to the error rendering.
		if (!validation.IsValid || string.IsNullOrEmpty(validation.Value))
			return CreateRenderDataForValidationError(request, validation);

		// Assemble instructions
		var instructions = new List<LinearBarcodeSymbologyInstruction>()
		{
			AreStartStopCharactersVisible
				? LinearBarcodeSymbologyInstruction.EncodedCharacterStart
				: LinearBarcodeSymbologyInstruction.FormatCharacterStart
		};

		// Encode start asterisk
		MapAndEncodingLoader.Value.Encode(instructions, '*');

		// Encode end of start
		instructions.Add(AreStartStopCharactersVisible
			? LinearBarcodeSymbologyInstruction.EncodedCharacterEnd
			: LinearBarcodeSymbologyInstruction.FormatCharacterEnd);

		// Encode characters
		foreach (var ch in value)
		{
			// Encode a delimiter between each character
			instructions.Add(LinearBarcodeSymbologyInstruction.DelimiterStart);
			// A single narrow space separates adjacent characters, since each pattern begins and
			// ends with a bar.
			instructions.Add(LinearBarcodeSymbologyInstruction.Space1);
			instructions.Add(LinearBarcodeSymbologyInstruction.DelimiterEnd);

			// One source character may become several encoded characters, all inside one
			// EncodedCharacter group.
			var c = PreprocessCharacter(ch);

			// Encode the character
			instructions.Add(LinearBarcodeSymbologyInstruction.EncodedCharacterStart);
			for (var index = 0; index < c.Length; index++)
			{
				// Expanded characters are separated by the same narrow space
				if (index > 0)
					instructions.Add(LinearBarcodeSymbologyInstruction.Space1);
				MapAndEncodingLoader.Value.Encode(instructions, c[index]);
			}
			instructions.Add(LinearBarcodeSymbologyInstruction.EncodedCharacterEnd);
		}

		// Encode checksum (if enabled)
		if (IsChecksumEnabled)
		{
			// Encode a delimiter between each character
			instructions.Add(LinearBarcodeSymbologyInstruction.DelimiterStart);
			instructions.Add(LinearBarcodeSymbologyInstruction.Space1);
			instructions.Add(LinearBarcodeSymbologyInstruction.DelimiterEnd);

			// Encode check character
			var ch = CalculateCheckCharacter(validation.Value);
			// The check character sits in a control group so it is drawn in the bars but left out
			// of the readable text.
			instructions.Add(LinearBarcodeSymbologyInstruction.ControlCharacterStart);
			MapAndEncodingLoader.Value.Encode(instructions, ch);
			instructions.Add(LinearBarcodeSymbologyInstruction.ControlCharacterEnd);
		}

		// Encode a delimiter before the last character
		instructions.Add(LinearBarcodeSymbologyInstruction.DelimiterStart);
		instructions.Add(LinearBarcodeSymbologyInstruction.Space1);
		instructions.Add(LinearBarcodeSymbologyInstruction.DelimiterEnd);

		// Encode stop asterisk
		instructions.Add(AreStartStopCharactersVisible
			? LinearBarcodeSymbologyInstruction.EncodedCharacterStart
			: LinearBarcodeSymbologyInstruction.FormatCharacterStart);
		MapAndEncodingLoader.Value.Encode(instructions, '*');
		instructions.Add(AreStartStopCharactersVisible
			? LinearBarcodeSymbologyInstruction.EncodedCharacterEnd
			: LinearBarcodeSymbologyInstruction.FormatCharacterEnd);

		// Prepare human-readable value
		var formattedHumanReadableValue = AreStartStopCharactersVisible ? $"*{value}*" : value;

		// Generate final output
		return CreateRenderDataCore(request, validation, instructions, formattedHumanReadableValue);
	}

	/// <summary>
	/// Gets the example value for the symbology's value.
	/// </summary>
	public override string ExampleValue => "ABC-123";

	/// <summary>
	/// Gets the unit width of the modules based on the number of consecutive modules with the same value.
	/// </summary>
	/// <param name="moduleCount">The number of consecutive modules to calculate the width for.</param>
	/// <returns>
	/// The unit width of the modules represented by module count.
	/// </returns>
	protected override double GetModulesWidth(int moduleCount)
	{
		// Encode can report runs of up to four, but Code 39 patterns only hold runs of one or two;
		// a longer run throws here.
		return moduleCount switch
		{
			0 => 0d,
			1 => 1d,
			2 => WideToNarrowRatio,
			_ => throw new ArgumentOutOfRangeException(nameof(moduleCount))
		};
	}

	/// <summary>
	/// Gets or sets a value that indicates if the symbology will include the checksum.
	/// </summary>
	public bool IsChecksumEnabled
	{
		get => isChecksumEnabled;
		set => SetProperty(ref isChecksumEnabled, value);
	}

	/// <summary>
	/// Gets or sets the wide-to-narrow ratio.  A value of 2 will produce 2:1.
	/// </summary>
	public double WideToNarrowRatio
	{
		get;
		// Setting this through SetProperty raises change notification, so a new ratio redraws the
		// bars.
		set => SetProperty(ref field, value);
	} = 2;

	/// <summary>
	/// Gets the name of the symbology.
	/// </summary>
	public override string Name => "Code 39";

	/// <summary>
	/// Validates the specified value.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <returns>
	/// A <see cref="BarcodeValidationResult"/> object that will have a <see cref="BarcodeValidationResult.Status"/> of <see cref="BarcodeValidationStatus.Error"/> if validation error.
	/// </returns>
	public override BarcodeValidationResult Validate(string value)
	{
		// Verify input
		if (string.IsNullOrEmpty(value))
			return BarcodeValidationResult.Error(value, "Value cannot be null or empty.");

		// Perform preprocessing
		var preprocessedValue = string.Concat(value.Select(PreprocessCharacter));

		// Check preprocessing
		if (string.IsNullOrEmpty(preprocessedValue))
			return BarcodeValidationResult.Error(preprocessedValue, "Preprocessed value cannot be null or empty.");

		// Check for characters in the source not supported by the symbology
		var firstUnsupportedCharInSource = value.FirstOrDefault(ch => !MapAndEncodingLoader.Value.ContainsCharacter(ch));
		// Both scans are needed: a source character missing from the map gives only a warning if
		// preprocessing makes it encodable.
		var firstUnsupportedCharInProcessedOutput = preprocessedValue.FirstOrDefault(ch => !MapAndEncodingLoader.Value.ContainsCharacter(ch));
		if (!value.All(MapAndEncodingLoader.Value.ContainsCharacter))
		{
			// Is it not encodable even after preprocessing?
			return !preprocessedValue.All(MapAndEncodingLoader.Value.ContainsCharacter)
				? BarcodeValidationResult.Error(value,
					$"The {Name} symbology does not support encoding the character '{firstUnsupportedCharInSource}' (U+{(int)firstUnsupportedCharInSource:X4}).")
				: BarcodeValidationResult.Warning(preprocessedValue,
					$"The {Name} symbology does not support encoding the character '{firstUnsupportedCharInSource}' (U+{(int)firstUnsupportedCharInSource:X4}) in its raw form, but it is encodable after preprocessing.");
		}

		// Check for characters in the processed output not supported by the symbology
		// THIS SHOULD NEVER HAPPEN!
		if (!preprocessedValue.All(MapAndEncodingLoader.Value.ContainsCharacter))
			return BarcodeValidationResult.Error(preprocessedValue,
				$"The {Name} symbology does not support encoding the character '{firstUnsupportedCharInProcessedOutput}' (U+{(int)firstUnsupportedCharInProcessedOutput:X4}) that is present after preprocessing.");

		// The preprocessed value is returned so that encoding and the check character use the
		// mapped form.
		return BarcodeValidationResult.Success(preprocessedValue);
	}

	#region MapAndEncoding Class

	/// <summary>
	/// Holds each character's check value and its 12-bit bar pattern packed into one uint.
	/// </summary>
	private class MapAndEncoding
	{
		private readonly Dictionary<char, uint> encodingByValueMap;

		public MapAndEncoding()
		{
			// https://en.wikipedia.org/wiki/Code_39

			// Initialize
			encodingByValueMap = new Dictionary<char, uint>()
			{
				['0'] = CreateValueMapKey(0, 0b1010_0110_1101),
				['1'] = CreateValueMapKey(1, 0b1101_0010_1011),
				['2'] = CreateValueMapKey(2, 0b1011_0010_1011),
				['3'] = CreateValueMapKey(3, 0b1101_1001_0101),
				['4'] = CreateValueMapKey(4, 0b1010_0110_1011),
				['5'] = CreateValueMapKey(5, 0b1101_0011_0101),
				['6'] = CreateValueMapKey(6, 0b1011_0011_0101),
				['7'] = CreateValueMapKey(7, 0b1010_0101_1011),
				['8'] = CreateValueMapKey(8, 0b1101_0010_1101),
				['9'] = CreateValueMapKey(9, 0b1011_0010_1101),
				['A'] = CreateValueMapKey(10, 0b1101_0100_1011),
				['B'] = CreateValueMapKey(11, 0b1011_0100_1011),
				['C'] = CreateValueMapKey(12, 0b1101_1010_0101),
				['D'] = CreateValueMapKey(13, 0b1010_1100_1011),
				['E'] = CreateValueMapKey(14, 0b1101_0110_0101),
				['F'] = CreateValueMapKey(15, 0b1011_0110_0101),
				['G'] = CreateValueMapKey(16, 0b1010_1001_1011),
				['H'] = CreateValueMapKey(17, 0b1101_0100_1101),
				['I'] = CreateValueMapKey(18, 0b1011_0100_1101),
				['J'] = CreateValueMapKey(19, 0b1010_1100_1101),
				['K'] = CreateValueMapKey(20, 0b1101_0101_0011),
				['L'] = CreateValueMapKey(21, 0b1011_0101_0011),
				['M'] = CreateValueMapKey(22, 0b1101_1010_1001),
				['N'] = CreateValueMapKey(23, 0b1010_1101_0011),
				['O'] = CreateValueMapKey(24, 0b1101_0110_1001),
				['P'] = CreateValueMapKey(25, 0b1011_0110_1001),
				['Q'] = CreateValueMapKey(26, 0b1010_1011_0011),
				['R'] = CreateValueMapKey(27, 0b1101_0101_1001),
				['S'] = CreateValueMapKey(28, 0b1011_0101_1001),
				['T'] = CreateValueMapKey(29, 0b1010_1101_1001),
				['U'] = CreateValueMapKey(30, 0b1100_1010_1011),
				['V'] = CreateValueMapKey(31, 0b1001_1010_1011),
				['W'] = CreateValueMapKey(32, 0b1100_1101_0101),
				['X'] = CreateValueMapKey(33, 0b1001_0110_1011),
				['Y'] = CreateValueMapKey(34, 0b1100_1011_0101),
				['Z'] = CreateValueMapKey(35, 0b1001_1011_0101),
				['-'] = CreateValueMapKey(36, 0b1001_0101_1011),
				['.'] = CreateValueMapKey(37, 0b1100_1010_1101),
				[' '] = CreateValueMapKey(38, 0b1001_1010_1101),
				['$'] = CreateValueMapKey(39, 0b1001_0010_0101),
				['/'] = CreateValueMapKey(40, 0b1001_0010_1001),
				['+'] = CreateValueMapKey(41, 0b1001_0100_1001),
				['%'] = CreateValueMapKey(42, 0b1010_0100_1001),
				['*'] = CreateValueMapKey(43, 0b1001_0110_1101),
			};
		}

		/// <summary>
		/// Creates the value map key consisting of an index (encoded in the upper bits) and an encoding pattern (encoded in the lower 12 bits).
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="pattern">The pattern.</param>
		/// <returns>
		/// An <see cref="uint"/> that is the combined value of the index and pattern.
		/// </returns>
		private static uint CreateValueMapKey(byte index, ushort pattern)
		{
			// The pattern is the low 12 bits and the value sits above them; 'A' is (10 << 12) |
			// pattern.
			return ((uint)index << 12) | pattern;
		}

		private ushort GetCharacterEncodingPattern(char ch)
		{
			if (encodingByValueMap.TryGetValue(ch, out var value))
			{
				// Strips the value bits and keeps only the 12 pattern bits.
				const ushort mask = 0x0FFF;
				return (ushort)(value & mask);
			}

			throw new ArgumentException($"Character '{ch}' (U+{(int)ch:X4}) is not supported in this symbology.", nameof(ch));
		}

		public void Encode(IList<LinearBarcodeSymbologyInstruction> instructions, char ch)
		{
			var encodingPattern = GetCharacterEncodingPattern(ch);
			// Reads the pattern from the top bit down, one bit per narrow module; set bits are
			// bars and clear bits are spaces.
			for (var index = 11; index >= 0; index--)
			{
				const int maxSegmentLength = 4;
				const int minSegmentLength = 1;

				// Analyze the bits for a segment
				var length = minSegmentLength;
				var bit = ((encodingPattern >> index) & 1) == 1;
				// Consumes following bits of the same kind so that a run turns into one
				// instruction; the loop's own decrement then moves to the next run.
				while (index > 0 && length < maxSegmentLength && (((encodingPattern >> (index - 1)) & 1) == (bit ? 1 : 0)))
				{
					length++;
					index--;
				}

				// Identify and encode the instructions based on bit and length
				switch (length)
				{
					case 1:
						// Encode a narrow module
						instructions.Add(bit ? LinearBarcodeSymbologyInstruction.Module1 : LinearBarcodeSymbologyInstruction.Space1);
						break;

					case 2:
						// Encode a module pair
						instructions.Add(bit ? LinearBarcodeSymbologyInstruction.Module2 : LinearBarcodeSymbologyInstruction.Space2);
						break;

					case 3:
						// Encode a module triple
						instructions.Add(bit ? LinearBarcodeSymbologyInstruction.Module3 : LinearBarcodeSymbologyInstruction.Space3);
						break;

					case 4:
						// Encode a module quad
						instructions.Add(bit ? LinearBarcodeSymbologyInstruction.Module4 : LinearBarcodeSymbologyInstruction.Space4);
						break;
				}
			}
		}

		/// <summary>
		/// Gets the character value matching the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>
		/// The character value.
		/// </returns>
		public char GetCharacterValue(int index)
		{
			// Linear search, at most 44 entries; used once per barcode for the check character.
			foreach (var kvp in encodingByValueMap)
			{
				// The cast keeps the eight bits above the pattern, enough for values up to 43.
				if ((byte)(kvp.Value >> 12) == index)
					return kvp.Key;
			}

			throw new ArgumentException($"Value '{index}' is not supported in this symbology.", nameof(index));
		}

		/// <summary>
		/// Gets the value index matching the specified character.
		/// </summary>
		/// <param name="ch">The character.</param>
		/// <returns>
		/// The value index.
		/// </returns>
		public byte GetCharacterValueIndex(char ch)
		{
			if (encodingByValueMap.TryGetValue(ch, out var value))
				return (byte)(value >> 12);

			throw new ArgumentException($"Character '{ch}' (U+{(int)ch:X4}) is not supported in this symbology.", nameof(ch));
		}

		/// <summary>
		/// '*' is in the map for start/stop encoding but may not appear in content.
		/// </summary>
		public bool ContainsCharacter(char ch)
		{
			// Note that we omit the start/end character because it's not a valid content character
			return encodingByValueMap.ContainsKey(ch) && ch != '*';
		}

		public int CharacterValueCount => encodingByValueMap.Count - 1; // Subtract one to exclude start/stop character
	}

	#endregion
}
