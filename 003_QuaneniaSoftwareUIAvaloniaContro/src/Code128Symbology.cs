using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// Represents a symbology that supports Code 128.
/// </summary>
/// <remarks>Code 128 uses a 3-bar, 3-space pattern with values 0-102.</remarks>
public class Code128Symbology : LinearBarcodeSymbologyBase
{
	/// <summary>
	/// The table is built once, on first use, and then shared by every instance. Lazy&lt;T&gt;
	/// defaults to thread-safe creation, and AddSymbolInstructions only reads from the table.
	/// </summary>
	private static readonly Lazy<Code128EncodingTable> sharedEncodingTable = new(() => new Code128EncodingTable());

	/// <summary>
	/// Represents the code set used by Code 128 encoding.
	/// </summary>
	internal enum Code128CodeSet
	{
		/// <summary>
		///	The code set isn't known and will be determined when the value is processed.
		/// </summary>
		Auto = 0,

		/// <summary>
		/// Code Set A
		/// </summary>
		A = 1,

		/// <summary>
		/// Code Set B
		/// </summary>
		B = 2,

		/// <summary>
		/// Code Set C
		/// </summary>
		C = 3,
	}

	/// <summary>
	/// Represents a Code 128 symbol.
	/// </summary>
	internal readonly struct Code128Symbol
	{
		private readonly Code128CodeSet codeSet;
		private readonly int index;

		/// <summary>
		/// Initializes a new instance of the <see cref="Code128Symbol"/> struct.
		/// </summary>
		/// <param name="index">The index of the symbol in the encoding table.</param>
		/// <param name="codeSet">The code set of the symbol.</param>
		public Code128Symbol(
			int index,
			Code128CodeSet codeSet = Code128CodeSet.Auto)
		{
			// Only the low 8 bits are kept, so a negative or oversized index wraps around
			// silently. An index of 256 becomes 0, and AddSymbolInstructions will then accept it.
			this.index = index & 0xFF;
			this.codeSet = codeSet;
		}

		/// <summary>
		/// Gets a value indicating whether the symbol is a control symbol.
		/// </summary>
		public bool IsControl => (this.CodeSet == Code128CodeSet.Auto);

		/// <summary>
		/// Gets the code set of the symbol.
		/// </summary>
		public Code128CodeSet CodeSet => this.codeSet;

		/// <summary>
		/// Gets the index of the symbol in the encoding table.
		/// </summary>
		public int Index => this.index;

		/// <summary>
		/// Gets the <see cref="Code128Symbol"/> packed into an integer value.
		/// </summary>
		public int PackedValue => (this.Index & 0xFF) | (((int)this.CodeSet & 0x0F) << 8);

		/// <summary>
		/// Gets a <see cref="Code128Symbol"/> from an integer value.
		/// </summary>
		/// <param name="packedValue">The packed integer value.</param>
		public static Code128Symbol FromPackedValue(
			int packedValue)
		{
			var index = packedValue & 0xFF;
			var codeSet = (Code128CodeSet)((packedValue >> 8) & 0x0F);
			return new Code128Symbol(index, codeSet);
		}

		/// <summary>
		/// Returns a string representation of the symbol.
		/// </summary>
		public override string ToString()
			=> $"{nameof(Code128Symbol)}[CodeSet={this.CodeSet}, Index={this.Index}]";
	}

	/// <summary>
	/// Represents a Code 128 encoding table.
	/// </summary>
	internal class Code128EncodingTable
	{
		/// <summary>
		/// These are Code 128 symbol values, and they index straight into symbolDefinitions. Their
		/// order must match the table's position order.
		/// </summary>
		internal const int StartA = 103;
		internal const int StartB = 104;
		internal const int StartC = 105;
		internal const int Fnc1 = 102;
		internal const int CodeA = 101;
		internal const int CodeB = 100;
		internal const int CodeC = 99;
		internal const int Shift = 98;

		private readonly ushort[] symbolDefinitions;

		/// <summary>
		/// Initializes a new instance of the <see cref="Code128EncodingTable"/> class.
		/// </summary>
		public Code128EncodingTable()
		{
			// Create an array of the symbols consistent with the values from ISO/IEC 15417:2007(e)
			// Each value is a packed designator containing the widths of the six bar/space elements,
			// where each width is encoded as (width - 1) in a 2-bit group.
			this.symbolDefinitions = new ushort[]
			{
				CreateDesignator(2,1,2,2,2,2),  // 0: 212222
				CreateDesignator(2,2,2,1,2,2),  // 1: 222122
				CreateDesignator(2,2,2,2,2,1),  // 2: 222221
				CreateDesignator(1,2,1,2,2,3),  // 3: 121223
				CreateDesignator(1,2,1,3,2,2),  // 4: 121322
				CreateDesignator(1,3,1,2,2,2),  // 5: 131222
				CreateDesignator(1,2,2,2,1,3),  // 6: 122213
				CreateDesignator(1,2,2,3,1,2),  // 7: 122312
				CreateDesignator(1,3,2,2,1,2),  // 8: 132212
				CreateDesignator(2,2,1,2,1,3),  // 9: 221213
				CreateDesignator(2,2,1,3,1,2),  // 10: 221312
				CreateDesignator(2,3,1,2,1,2),  // 11: 231212
				CreateDesignator(1,1,2,2,3,2),  // 12: 112232
				CreateDesignator(1,2,2,1,3,2),  // 13: 122132
				CreateDesignator(1,2,2,2,3,1),  // 14: 122231
				CreateDesignator(1,1,3,2,2,2),  // 15: 113222
				CreateDesignator(1,2,3,1,2,2),  // 16: 123122
				CreateDesignator(1,2,3,2,2,1),  // 17: 123221
				CreateDesignator(2,2,3,2,1,1),  // 18: 223211
				CreateDesignator(2,2,1,1,3,2),  // 19: 221132
				CreateDesignator(2,2,1,2,3,1),  // 20: 221231
				CreateDesignator(2,1,3,2,1,2),  // 21: 213212
				CreateDesignator(2,2,3,1,1,2),  // 22: 223112
				CreateDesignator(3,1,2,1,3,1),  // 23: 312131
				CreateDesignator(3,1,1,2,2,2),  // 24: 311222
				CreateDesignator(3,2,1,1,2,2),  // 25: 321122
				CreateDesignator(3,2,1,2,2,1),  // 26: 321221
				CreateDesignator(3,1,2,2,1,2),  // 27: 312212
				CreateDesignator(3,2,2,1,1,2),  // 28: 322112
				CreateDesignator(3,2,2,2,1,1),  // 29: 322211
				CreateDesignator(2,1,2,1,2,3),  // 30: 212123
				CreateDesignator(2,1,2,3,2,1),  // 31: 212321
				CreateDesignator(2,3,2,1,2,1),  // 32: 232121
				CreateDesignator(1,1,1,3,2,3),  // 33: 111323
				CreateDesignator(1,3,1,1,2,3),  // 34: 131123
				CreateDesignator(1,3,1,3,2,1),  // 35: 131321
				CreateDesignator(1,1,2,3,1,3),  // 36: 112313
				CreateDesignator(1,3,2,1,1,3),  // 37: 132113
				CreateDesignator(1,3,2,3,1,1),  // 38: 132311
				CreateDesignator(2,1,1,3,1,3),  // 39: 211313
				CreateDesignator(2,3,1,1,1,3),  // 40: 231113
				CreateDesignator(2,3,1,3,1,1),  // 41: 231311
				CreateDesignator(1,1,2,1,3,3),  // 42: 112133
				CreateDesignator(1,1,2,3,3,1),  // 43: 112331
				CreateDesignator(1,3,2,1,3,1),  // 44: 132131
				CreateDesignator(1,1,3,1,2,3),  // 45: 113123
				CreateDesignator(1,1,3,3,2,1),  // 46: 113321
				CreateDesignator(1,3,3,1,2,1),  // 47: 133121
				CreateDesignator(3,1,3,1,2,1),  // 48: 313121
				CreateDesignator(2,1,1,3,3,1),  // 49: 211331
				CreateDesignator(2,3,1,1,3,1),  // 50: 231131
				CreateDesignator(2,1,3,1,1,3),  // 51: 213113
				CreateDesignator(2,1,3,3,1,1),  // 52: 213311
				CreateDesignator(2,1,3,1,3,1),  // 53: 213131
				CreateDesignator(3,1,1,1,2,3),  // 54: 311123
				CreateDesignator(3,1,1,3,2,1),  // 55: 311321
				CreateDesignator(3,3,1,1,2,1),  // 56: 331121
				CreateDesignator(3,1,2,1,1,3),  // 57: 312113
				CreateDesignator(3,1,2,3,1,1),  // 58: 312311
				CreateDesignator(3,3,2,1,1,1),  // 59: 332111
				CreateDesignator(3,1,4,1,1,1),  // 60: 314111
				CreateDesignator(2,2,1,4,1,1),  // 61: 221411
				CreateDesignator(4,3,1,1,1,1),  // 62: 431111
				CreateDesignator(1,1,1,2,2,4),  // 63: 111224
				CreateDesignator(1,1,1,4,2,2),  // 64: 111422
				CreateDesignator(1,2,1,1,2,4),  // 65: 121124
				CreateDesignator(1,2,1,4,2,1),  // 66: 121421
				CreateDesignator(1,4,1,1,2,2),  // 67: 141122
				CreateDesignator(1,4,1,2,2,1),  // 68: 141221
				CreateDesignator(1,1,2,2,1,4),  // 69: 112214
				CreateDesignator(1,1,2,4,1,2),  // 70: 112412
				CreateDesignator(1,2,2,1,1,4),  // 71: 122114
				CreateDesignator(1,2,2,4,1,1),  // 72: 122411
				CreateDesignator(1,4,2,1,1,2),  // 73: 142112
				CreateDesignator(1,4,2,2,1,1),  // 74: 142211
				CreateDesignator(2,4,1,2,1,1),  // 75: 241211
				CreateDesignator(2,2,1,1,1,4),  // 76: 221114
				CreateDesignator(4,1,3,1,1,1),  // 77: 413111
				CreateDesignator(2,4,1,1,1,2),  // 78: 241112
				CreateDesignator(1,3,4,1,1,1),  // 79: 134111
				CreateDesignator(1,1,1,2,4,2),  // 80: 111242
				CreateDesignator(1,2,1,1,4,2),  // 81: 121142
				CreateDesignator(1,2,1,2,4,1),  // 82: 121241
				CreateDesignator(1,1,4,2,1,2),  // 83: 114212
				CreateDesignator(1,2,4,1,1,2),  // 84: 124112
				CreateDesignator(1,2,4,2,1,1),  // 85: 124211
				CreateDesignator(4,1,1,2,1,2),  // 86: 411212
				CreateDesignator(4,2,1,1,1,2),  // 87: 421112
				CreateDesignator(4,2,1,2,1,1),  // 88: 421211
				CreateDesignator(2,1,2,1,4,1),  // 89: 212141
				CreateDesignator(2,1,4,1,2,1),  // 90: 214121
				CreateDesignator(4,1,2,1,2,1),  // 91: 412121
				CreateDesignator(1,1,1,1,4,3),  // 92: 111143
				CreateDesignator(1,1,1,3,4,1),  // 93: 111341
				CreateDesignator(1,3,1,1,4,1),  // 94: 131141
				CreateDesignator(1,1,4,1,1,3),  // 95: 114113
				CreateDesignator(1,1,4,3,1,1),  // 96: 114311
				CreateDesignator(4,1,1,1,1,3),  // 97: 411113
				CreateDesignator(4,1,1,3,1,1),  // 98: 411311
				CreateDesignator(1,1,3,1,4,1),  // 99: 113141
				CreateDesignator(1,1,4,1,3,1),  // 100: 114131
				CreateDesignator(3,1,1,1,4,1),  // 101: 311141
				CreateDesignator(4,1,1,1,3,1),  // 102: 411131
				CreateDesignator(2,1,1,4,1,2),  // 103: 211412
				CreateDesignator(2,1,1,2,1,4),  // 104: 211214
				CreateDesignator(2,1,1,2,3,2),  // 105: 211232
			};
		}

		/// <summary>
		/// Adds the instructions for a Code 128 stop pattern to the specified <see cref="List{T}"/>.
		/// </summary>
		/// <param name="instructionSet">A <see cref="List{T}"/> of <see cref="LinearBarcodeSymbologyInstruction"/> values representing the instructions to draw the barcode.</param>
		public void AddStopPatternInstructions(
			IList<LinearBarcodeSymbologyInstruction> instructionSet)
		{
			// Add the stop pattern between delimiters
			instructionSet.Add(LinearBarcodeSymbologyInstruction.DelimiterStart);
			instructionSet.Add(LinearBarcodeSymbologyInstruction.Bar2);
			instructionSet.Add(LinearBarcodeSymbologyInstruction.Space3);
			instructionSet.Add(LinearBarcodeSymbologyInstruction.Bar3);
			instructionSet.Add(LinearBarcodeSymbologyInstruction.Space1);
			instructionSet.Add(LinearBarcodeSymbologyInstruction.Bar1);
			instructionSet.Add(LinearBarcodeSymbologyInstruction.Space1);
			instructionSet.Add(LinearBarcodeSymbologyInstruction.Bar2);
			instructionSet.Add(LinearBarcodeSymbologyInstruction.DelimiterEnd);
		}

		/// <summary>
		/// Adds the instructions for a Code 128 symbol to the specified instruction set.
		/// </summary>
		/// <param name="instructionSet">A <see cref="List{T}"/> of <see cref="LinearBarcodeSymbologyInstruction"/> values representing the instructions to draw the barcode.</param>
		/// <param name="symbol">The symbol to add instructions for.</param>
		public void AddSymbolInstructions(
			IList<LinearBarcodeSymbologyInstruction> instructionSet,
			Code128Symbol symbol)
		{
			// Validate index range
			var index = symbol.Index;
			// An index from 106 to 255 can get past the 0xFF mask in the constructor, and this
			// check is what catches it.
			if (index < 0 || index >= this.symbolDefinitions.Length)
				throw new ArgumentOutOfRangeException(nameof(symbol), $"Symbol index '{index}' is out of range.");

			// Start with a control-symbol instruction for control symbols, otherwise a start-of-encoded-character instruction
			var isControl = symbol.IsControl;
			instructionSet.Add(isControl
				? LinearBarcodeSymbologyInstruction.ControlSymbolStart
				: LinearBarcodeSymbologyInstruction.EncodedCharacterStart);

			// Elements alternate, always starting with a bar.
			// Bars and spaces are stored as 2-bit predecremented widths (0=width 1, 1=width 2, etc).
			var designator = this.symbolDefinitions[index];
			var isBar = true;
			for (var shift = 10; shift >= 0; shift -= 2)
			{
				// Each element takes two bits, read from bit 10 down to bit 0. A stored 0 means
				// width 1 and a stored 3 means width 4. For index 0 (212222) the designator is
				// 0b01_00_01_01_01_01, which reads back as widths 2,1,2,2,2,2.
				var width = ((designator >> shift) & 0x03) + 1;
				var instruction = isBar
					? width switch
					{
						1 => LinearBarcodeSymbologyInstruction.Bar1,
						2 => LinearBarcodeSymbologyInstruction.Bar2,
						3 => LinearBarcodeSymbologyInstruction.Bar3,
						4 => LinearBarcodeSymbologyInstruction.Bar4,
						_ => throw new InvalidOperationException(),
					}
					: width switch
					{
						1 => LinearBarcodeSymbologyInstruction.Space1,
						2 => LinearBarcodeSymbologyInstruction.Space2,
						3 => LinearBarcodeSymbologyInstruction.Space3,
						4 => LinearBarcodeSymbologyInstruction.Space4,
						_ => throw new InvalidOperationException(),
					};
				instructionSet.Add(instruction);
				isBar = !isBar;

				// For Code C, emit an end/start pair after the first two element pairs
				// so that each digit of the pair is grouped separately.
				if (symbol.CodeSet == Code128CodeSet.C
					&& shift == 6)
				{
					instructionSet.Add(LinearBarcodeSymbologyInstruction.EncodedCharacterEnd);
					instructionSet.Add(LinearBarcodeSymbologyInstruction.EncodedCharacterStart);
				}
			}

			// End with the instruction matching the start instruction
			instructionSet.Add(isControl
				? LinearBarcodeSymbologyInstruction.ControlSymbolEnd
				: LinearBarcodeSymbologyInstruction.EncodedCharacterEnd);
		}

		/// <summary>
		/// Creates a packed designator from six bar/space widths (each 1-4).
		/// Each width is stored predecremented in a 2-bit group, MSB first:
		/// bar, space, bar, space, bar, space.
		/// </summary>
		/// <param name="barWidth1">The width of the first bar element.</param>
		/// <param name="spaceWidth1">The width of the first space element.</param>
		/// <param name="barWidth2">The width of the second bar element.</param>
		/// <param name="spaceWidth2">The width of the second space element.</param>
		/// <param name="barWidth3">The width of the third bar element.</param>
		/// <param name="spaceWidth3">The width of the third space element.</param>
		private static ushort CreateDesignator(
			byte barWidth1,
			byte spaceWidth1,
			byte barWidth2,
			byte spaceWidth2,
			byte barWidth3,
			byte spaceWidth3)
				=> (ushort)(((barWidth1 - 1) << 10) | ((spaceWidth1 - 1) << 8) | ((barWidth2 - 1) << 6) | ((spaceWidth2 - 1) << 4) | ((barWidth3 - 1) << 2) | (spaceWidth3 - 1));

		/// <summary>
		/// Creates a symbol for Code Set A.
		/// </summary>
		public static Code128Symbol CreateCodeASymbol(char ch) => new(ch < ' ' ? ch + 64 : ch - 32, Code128CodeSet.A);

		/// <summary>
		/// Creates a symbol for Code Set B.
		/// </summary>
		public static Code128Symbol CreateCodeBSymbol(char ch) => new(ch - 32, Code128CodeSet.B);

		/// <summary>
		/// Creates a symbol for Code Set C.
		/// </summary>
		public static Code128Symbol CreateCodeCSymbol(char tens, char ones) => new(((tens - '0') * 10) + (ones - '0'), Code128CodeSet.C);

		/// <summary>
		/// Gets a value indicating whether the specified character is supported by Code Set A.
		/// </summary>
		public static bool IsCodeASupported(char ch) => (ch < '`');

		/// <summary>
		/// Gets a value indicating whether the specified character is supported by Code Set B.
		/// </summary>
		public static bool IsCodeBSupported(char ch) => ((' ' <= ch) && (ch < 128));
	}

	/// <summary>
	/// Gets or sets the code set to use for encoding.
	/// </summary>
	internal Code128CodeSet CodeSet
	{
		get;
		set => this.SetProperty(ref field, value);
	} = Code128CodeSet.Auto;

	/// <summary>
	/// Gets a value indicating whether the digits starting at <paramref name="index"/> should switch encoding to Code Set C.
	/// </summary>
	/// <param name="value">The input value.</param>
	/// <param name="index">The starting index.</param>
	internal static bool ShouldSwitchToCodeC(string value, int index)
	{
		// The count is capped at 4 because none of the decisions below need to look any further
		// ahead.
		var consecutiveDigits = CountConsecutiveDigits(value, index, maxCount: 4);

		// At the very start of the value, only consider switching with a minimum of four digits.
		if (index == 0)
			return (consecutiveDigits >= 4);

		// Otherwise, at the end of the value, switch when an even number of two or more digits remains
		if (index + consecutiveDigits >= value.Length)
			return ((consecutiveDigits >= 2) && ((consecutiveDigits % 2) == 0));

		// Otherwise, only switch to Code Set C for four or more consecutive digits
		return (consecutiveDigits >= 4);
	}

	/// <summary>
	/// Counts the number of consecutive digits starting at <paramref name="startIndex"/>, up to <paramref name="maxCount"/>.
	/// </summary>
	/// <param name="value">The input value.</param>
	/// <param name="startIndex">The starting index.</param>
	/// <param name="maxCount">The maximum number of digits to count.</param>
	internal static int CountConsecutiveDigits(
		string value,
		int startIndex,
		int maxCount)
	{
		var count = 0;
		// The count goes up in the loop's step expression. A break before the step runs therefore
		// leaves the non-digit uncounted.
		for (var index = startIndex; ((index < value.Length) && (count < maxCount)); count++, index++)
		{
			// Stop at the first non-digit character
			if (!char.IsAsciiDigit(value[index]))
				break;
		}
		return count;
	}

	/// <summary>
	/// Determines the code set for the starting-value.
	/// </summary>
	/// <param name="value">The input value.</param>
	internal static Code128CodeSet DetermineStartCodeSet(string value)
	{
		// Treat the value as Code Set C when it begins with at least four consecutive digits
		if (CountConsecutiveDigits(value, 0, 4) >= 4)
			return Code128CodeSet.C;

		// The new-value might be control characters (e.g., ACK, CR), so test if the first character
		// should be encoded in Code Set A
		if ((value.Length > 0)
			&& (value[0] < ' '))
			return Code128CodeSet.A;

		// Otherwise, encode as Code Set B if not Code Set A or Code Set C
		return Code128CodeSet.B;
	}

	/// <summary>
	/// Determines the code set to switch to for the non-digit character at <paramref name="index"/>.
	/// </summary>
	/// <param name="value">The input value.</param>
	/// <param name="index">The index of the character to classify.</param>
	internal static Code128CodeSet DetermineNonCCodeSet(string value, int index)
	{
		// The segment might be control characters, so test if the symbol
		// should be encoded in Code Set A
		if ((index < value.Length)
			&& (value[index] < ' '))
			return Code128CodeSet.A;

		// Otherwise, encode as Code Set B if not Code Set A or Code Set C
		return Code128CodeSet.B;
	}

	/// <summary>
	/// Encodes the value, automatically selecting the code sets.
	/// </summary>
	/// <param name="value">The input value.</param>
	/// <param name="supportFnc1">Whether FNC1 is supported.</param>
	internal static List<Code128Symbol> EncodeAuto(
		string value,
		bool supportFnc1)
	{
		var newSymbolSet = new List<Code128Symbol>();

		// Remove the FNC1 group separator only when FNC1 is actively supported (e.g., GS1-128).
		//  When supportFnc1 is false, chars at 0x1D are encoded as regular Code Set A symbols.
		var newValue = (supportFnc1
			? value.Replace('\u001D'.ToString(), string.Empty)
			: value);

		// Determine the code set to use initially
		var currentSet = DetermineStartCodeSet(newValue);

		// Encode the first value to indicate the code set
		newSymbolSet.Add(new Code128Symbol(currentSet switch
		{
			Code128CodeSet.A => Code128EncodingTable.StartA,
			Code128CodeSet.C => Code128EncodingTable.StartC,
			_ => Code128EncodingTable.StartB,
		}));

		// GS1-128 requires FNC1 as the second symbol (after Start) to identify the Application Identifier structure.
		if (supportFnc1)
			newSymbolSet.Add(new Code128Symbol(Code128EncodingTable.Fnc1));

		// Iterate over the characters and choose code sets in context
		for (var index = 0; index < value.Length;)
		{
			// Handle FNC1 group separator when FNC1 is actively supported — skip it and emit FNC1 as a code word
			if (supportFnc1 && (value[index] == '\u001D'))
			{
				newSymbolSet.Add(new Code128Symbol(Code128EncodingTable.Fnc1));
				index++;
				continue;
			}

			// Check whether to switch to Code Set C
			if (currentSet != Code128CodeSet.C)
			{
				// In Code Set C at index 0 this is skipped, because the start symbol has already
				// selected C.
				if (ShouldSwitchToCodeC(value, index))
				{
					// There are at least four consecutive digits, or an even number of digits
					// at the end of the value, so switch to Code Set C
					newSymbolSet.Add(new Code128Symbol(Code128EncodingTable.CodeC));
					currentSet = Code128CodeSet.C;
				}
			}

			// Handle when the code set is Code Set C, meaning encode numbers in pairs
			if (currentSet == Code128CodeSet.C)
			{
				if (CountConsecutiveDigits(value, index, 2) >= 2)
				{
					// There are two or more digits, so encode the current value in Code Set C
					newSymbolSet.Add(Code128EncodingTable.CreateCodeCSymbol(value[index], value[index + 1]));
					index += 2;

					// If fewer than two digits follow before the end of the value, switch back to Code Set A/B
					if (index < value.Length)
					{
						// The switch out of C happens as soon as a pair can't be made. A single
						// trailing digit is therefore encoded through A/B.
						if (CountConsecutiveDigits(value, index, 2) < 2)
						{
							var otherCodeSet = DetermineNonCCodeSet(value, index);
							newSymbolSet.Add(new Code128Symbol(otherCodeSet == Code128CodeSet.A
								? Code128EncodingTable.CodeA
								: Code128EncodingTable.CodeB));
							currentSet = otherCodeSet;
						}
					}
				}
				else
				{
					// There are fewer than two digits, so switch back to Code Set A/B
					var otherCodeSet = DetermineNonCCodeSet(value, index);
					newSymbolSet.Add(new Code128Symbol(otherCodeSet == Code128CodeSet.A
						? Code128EncodingTable.CodeA
						: Code128EncodingTable.CodeB));
					currentSet = otherCodeSet;
				}
			}
			else
			{
				// The segment is in Code Set A or Code Set B
				if (currentSet == Code128CodeSet.A)
				{
					// Encode control characters and digits (etc.) in Code Set A
					var c = value[index];
					if (Code128EncodingTable.IsCodeASupported(c))
					{
						newSymbolSet.Add(Code128EncodingTable.CreateCodeASymbol(c));
						index++;
					}
					else if (Code128EncodingTable.IsCodeBSupported(c)
						&& ((index + 1) < value.Length)
						&& Code128EncodingTable.IsCodeASupported(value[index + 1]))
					{
						// Single lowercase char between uppercase chars: use Shift (98)
						newSymbolSet.Add(new Code128Symbol(Code128EncodingTable.Shift));
						newSymbolSet.Add(Code128EncodingTable.CreateCodeBSymbol(c));
						index++;
					}
					else
					{
						// No character is consumed here. The loop goes round again in B and
						// encodes it there.
						newSymbolSet.Add(new Code128Symbol(Code128EncodingTable.CodeB));
						currentSet = Code128CodeSet.B;
					}
				}
				else
				{
					// Encode lowercase and digits (etc.) in Code Set B
					var c = value[index];
					if (Code128EncodingTable.IsCodeBSupported(c))
					{
						newSymbolSet.Add(Code128EncodingTable.CreateCodeBSymbol(c));
						index++;
					}
					else if (Code128EncodingTable.IsCodeASupported(c)
						&& ((index + 1) < value.Length)
						&& Code128EncodingTable.IsCodeBSupported(value[index + 1]))
					{
						// Single control char between lowercase chars: use Shift (98)
						newSymbolSet.Add(new Code128Symbol(Code128EncodingTable.Shift));
						newSymbolSet.Add(Code128EncodingTable.CreateCodeASymbol(c));
						index++;
					}
					else
					{
						// No character is consumed here either. The loop encodes the character in
						// A on its next pass.
						newSymbolSet.Add(new Code128Symbol(Code128EncodingTable.CodeA));
						currentSet = Code128CodeSet.A;
					}
				}
			}
		}

		return newSymbolSet;
	}

	/// <summary>
	/// Encodes the new value symbols.
	/// </summary>
	/// <param name="value">The input value.</param>
	private protected virtual List<Code128Symbol> EncodeSymbols(string value)
	{
		// A fixed code set bypasses any automatic switching. Validate has already limited the
		// characters to that set.
		return (this.CodeSet != Code128CodeSet.Auto)
			? EncodeForCodeSet(value, this.CodeSet)
			: EncodeAuto(value, supportFnc1: false);
	}

	/// <summary>
	/// Encodes the new value in the specified code set.
	/// </summary>
	private static List<Code128Symbol> EncodeForCodeSet(
		string value,
		Code128CodeSet codeSet)
	{
		var newSymbolSet = new List<Code128Symbol>();
		switch (codeSet)
		{
			case Code128CodeSet.A:
				// Encode the first value to indicate the code set
				newSymbolSet.Add(new Code128Symbol(Code128EncodingTable.StartA));

				// Encode all symbols in Code Set A
				foreach (var ch in value)
					newSymbolSet.Add(Code128EncodingTable.CreateCodeASymbol(ch));
				break;
			case Code128CodeSet.B:
				// Encode the first value to indicate the code set
				newSymbolSet.Add(new Code128Symbol(Code128EncodingTable.StartB));

				// Encode all symbols in Code Set B
				foreach (var ch in value)
					newSymbolSet.Add(Code128EncodingTable.CreateCodeBSymbol(ch));
				break;
			case Code128CodeSet.C:
				// Encode the first value to indicate the code set
				newSymbolSet.Add(new Code128Symbol(Code128EncodingTable.StartC));

				// Encode all symbols in Code Set C
				for (var index = 0; index < value.Length; index += 2)
				{
					var symbol = Code128EncodingTable.CreateCodeCSymbol(value[index], value[index + 1]);
					newSymbolSet.Add(symbol);
				}
				break;
		}

		return newSymbolSet;
	}

	/// <inheritdoc/>
	public override string ExampleValue => "abc-123";

	/// <summary>
	/// Gets the display string for the value to be encoded.
	/// </summary>
	/// <param name="value">The value to display.</param>
	/// <returns>The display string.</returns>
	private protected virtual string GetDisplayValue(string value) => value;

	/// <inheritdoc/>
	public override string Name => "Code 128";

	/// <inheritdoc/>
	public override BarcodeValidationResult Validate(string? value)
	{
		// Null or empty is invalid
		if (string.IsNullOrEmpty(value))
			return BarcodeValidationResult.Error(value, "Value cannot be null or empty.");

		// Code 128 only supports ASCII 0-127
		var invalidAscii = value.FirstOrDefault(ch => ch > 127);
		// The character '\0' is default, so a NUL would not be reported at this point. It is
		// within 0-127 anyway.
		if (invalidAscii != default)
			return BarcodeValidationResult.Error(value, $"The {this.Name} symbology only supports ASCII characters (0-127). Character '{invalidAscii}' (U+{(int)invalidAscii:X4}) is not supported.");

		// Validate characters against the selected code set
		switch (this.CodeSet)
		{
			case Code128CodeSet.A:
				// Code Set A supports ASCII 0-95 (control characters, digits, uppercase letters)
				var invalidA = value.FirstOrDefault(ch => !Code128EncodingTable.IsCodeASupported(ch));
				// An unsupported '\0' can't be reported this way, because '\0' equals default.
				// Code Set A accepts it.
				if (invalidA != default)
					return BarcodeValidationResult.Error(value, $"The {this.Name} Code Set A does not support encoding the character '{invalidA}' (U+{(int)invalidA:X4}). Code Set A supports ASCII characters 0-95 (control characters, digits, uppercase letters).");
				break;
			case Code128CodeSet.B:
				// Code Set B supports ASCII 32-127 (printable characters including lowercase)
				var invalidB = value.FirstOrDefault(ch => !Code128EncodingTable.IsCodeBSupported(ch));
				if (!value.All(Code128EncodingTable.IsCodeBSupported))
					return BarcodeValidationResult.Error(value, $"The {this.Name} Code Set B does not support encoding the character '{invalidB}' (U+{(int)invalidB:X4}). Code Set B supports ASCII characters 32-127 (printable characters including lowercase).");
				break;
			case Code128CodeSet.C:
				// Code Set C requires an even number of characters, each a digit
				if ((value.Length % 2) != 0)
					return BarcodeValidationResult.Error(value, $"The {this.Name} Code Set C requires an even number of digit characters. The value has {value.Length} character(s).");
				var invalidC = value.FirstOrDefault(ch => !char.IsAsciiDigit(ch));
				if (!value.All(char.IsAsciiDigit))
					return BarcodeValidationResult.Error(value, $"The {this.Name} Code Set C only supports digit characters (0-9). Character '{invalidC}' (U+{(int)invalidC:X4}) is not supported.");
				break;
		}

		return BarcodeValidationResult.Success(value);
	}

	/// <inheritdoc/>
	public override Implementation.BarcodeRenderData CreateRenderData(
		Implementation.BarcodeEncodingRequest request)
	{
		ArgumentNullException.ThrowIfNull(request);

		// Validate value
		var value = request.Value!;
		// Validation runs first so that EncodeForCodeSet never gets characters outside its set.
		var validationResult = this.Validate(value);
		if (!validationResult.IsValid
			|| string.IsNullOrEmpty(validationResult.Value))
			return this.CreateRenderDataForValidationError(request, validationResult);

		var newSymbolSet = this.EncodeSymbols(value);
		// The checksum is computed before its own symbol is added, so it covers Start plus the
		// data only.
		var checksum = ComputeChecksum(newSymbolSet);

		// Add the checksum as its own symbol so that the data is enough to draw the barcode
		newSymbolSet.Add(new Code128Symbol(checksum));

		// Translate the barcode symbols, including the checksum, into drawing instructions
		var instructions = new List<LinearBarcodeSymbologyInstruction>();
		// The first symbol, the middle run and the last symbol are emitted separately, but all
		// three go through the same call, so the output is the same as a single loop. The list
		// always has at least two symbols here, Start and the checksum.
		sharedEncodingTable.Value.AddSymbolInstructions(instructions, newSymbolSet[0]);
		for (var index = 1; index < (newSymbolSet.Count - 1); index++)
			sharedEncodingTable.Value.AddSymbolInstructions(instructions, newSymbolSet[index]);
		sharedEncodingTable.Value.AddSymbolInstructions(instructions, newSymbolSet[newSymbolSet.Count - 1]);
		sharedEncodingTable.Value.AddStopPatternInstructions(instructions);

		// Get the display value
		var displayValue = this.GetDisplayValue(value);

		return CreateRenderDataCore(request, validationResult, instructions, displayValue, null);
	}

	/// <summary>
	/// Computes the checksum from the specified Code 128 symbols.
	/// </summary>
	/// <param name="symbols">The symbols to compute the checksum for.</param>
	private static int ComputeChecksum(List<Code128Symbol> symbols)
	{
		// Checksum algorithm defined by ISO/IEC 15417:2007(e)
		var result = symbols[0].Index;
		// Each symbol is weighted by its position, so the start symbol counts with weight 1 and
		// the first data symbol also has weight 1. Every symbol added before this call, including
		// Start, Fnc1 and the code switches, takes part.
		for (var index = 1; index < symbols.Count; index++)
			result += symbols[index].Index * index;
		// The modulus keeps the check value within 0-102, and any result below 103 is a valid
		// table index. Example: Start B (104) then 'A' (33) gives 104 + 33*1 = 137, and 137 % 103
		// = 34.
		return result % 103;
	}
}
