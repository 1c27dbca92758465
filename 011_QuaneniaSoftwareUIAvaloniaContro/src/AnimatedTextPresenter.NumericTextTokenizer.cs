/*
 * Finds and parses numbers inside display text according to one culture's number format, and
 * defines the token and token-pair objects that carry a parsed number's raw and normalized digits,
 * its parts and its style. The tokenizer constructor derives three lookup tables from the culture:
 * digit families (ASCII, plus native digits when they qualify), decoration patterns for signed,
 * currency and percent forms, and marker strings, each sorted longest first. TryScanNumber finds
 * how far a run of digits, markers and bridged whitespace extends. TryMatchToken then asks every
 * pattern to parse that span and accepts a result only when exactly one pattern succeeds.
 * TryParseDigits validates the digits and separators between a pattern's prefix and suffix,
 * including group sizes.
 */
using System;
using System.Collections.Generic;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

public partial class AnimatedTextPresenter : Rendering.CanvasControl {
	internal static partial class NumericTransitionModel {
		internal sealed partial class NumericTextToken {
			/// <summary>
			/// Stores every argument as given with no checks; the parts list and glyph list are
			/// kept by reference, so whoever builds a token must not change them afterwards.
			/// </summary>
			public NumericTextToken(NumericTextDigitFamily digitFamily, IReadOnlyList<string> digitGlyphs, string fractionalDigits, string integerDigits, bool isNegative, int normalizedSign, string normalizedFractionalDigits, string normalizedIntegerDigits, IReadOnlyList<NumericTextTokenPart> parts, int startIndex, NumericTextTokenStyle style, string text) {
				this.digitFamily = digitFamily;
				this.digits = digitGlyphs;
				this.fractionalDigits = fractionalDigits;
				this.integerDigits = integerDigits;
				this.isNegative = isNegative;
				this.normalizedFractionalDigits = normalizedFractionalDigits;
				this.normalizedIntegerDigits = normalizedIntegerDigits;
				this.normalizedSign = normalizedSign;
				this.parts = parts;
				this.startIndex = startIndex;
				this.style = style;
				this.text = text;
			}

			public NumericTextDigitFamily DigitFamily => this.digitFamily;

			public IReadOnlyList<string> DigitGlyphs => this.digits;

			public string FractionalDigits => this.fractionalDigits;

			public string IntegerDigits => this.integerDigits;

			public bool IsNegative => this.isNegative;

			/// <summary>
			/// Length comes from Text rather than from the parts, so it includes prefix and suffix
			/// decorations as well as digits.
			/// </summary>
			public int Length => this.Text.Length;

			public string NormalizedFractionalDigits => this.normalizedFractionalDigits;

			public string NormalizedIntegerDigits => this.normalizedIntegerDigits;

			public int NormalizedSign => this.normalizedSign;

			public IReadOnlyList<NumericTextTokenPart> Parts => this.parts;

			public int StartIndex => this.startIndex;

			public NumericTextTokenStyle Style => this.style;

			public string Text => this.text;
		}

		/// <summary>
		/// Couples an old and a new token so their digit parts and their decoration parts can be
		/// animated separately, together with the direction the value moved.
		/// </summary>
		internal sealed class NumericTextTokenPair {
			private readonly IReadOnlyList<NumericTextTokenPartPair> decorationPartPairs;
			private readonly IReadOnlyList<NumericTextTokenPartPair> digitPartPairs;
			private readonly NumericTextToken newToken;
			private readonly NumericTextToken oldToken;
			private readonly NumericTextValueTrend valueTrend;

			public NumericTextTokenPair(NumericTextToken oldToken, NumericTextToken newToken, IReadOnlyList<NumericTextTokenPartPair> digitPartPairs, IReadOnlyList<NumericTextTokenPartPair> decorationPartPairs, NumericTextValueTrend valueTrend) {
				this.decorationPartPairs = decorationPartPairs;
				this.digitPartPairs = digitPartPairs;
				this.newToken = newToken;
				this.oldToken = oldToken;
				this.valueTrend = valueTrend;
			}

			public IReadOnlyList<NumericTextTokenPartPair> DecorationPartPairs => this.decorationPartPairs;

			public IReadOnlyList<NumericTextTokenPartPair> DigitPartPairs => this.digitPartPairs;

			/// <summary>
			/// Glyphs are always taken from the new token, so a pair whose tokens use different
			/// digit families renders with the new token's family.
			/// </summary>
			public IReadOnlyList<string> DigitGlyphs => this.NewToken.DigitGlyphs;

			/// <summary>
			/// The trend gives only the fallback passed on with the requested direction: Increasing
			/// gives Down, and every other trend value gives Up.
			/// </summary>
			public AnimatedTextPresenterTransitionDirection GetTransitionDirection(AnimatedTextPresenterTransitionDirection direction) => ResolveTransitionDirection(direction, this.ValueTrend == NumericTextValueTrend.Increasing ? AnimatedTextPresenterTransitionDirection.Down : AnimatedTextPresenterTransitionDirection.Up);

			public NumericTextToken NewToken => this.newToken;

			public NumericTextToken OldToken => this.oldToken;

			public NumericTextValueTrend ValueTrend => this.valueTrend;
		}

		private sealed partial class NumericTextTokenizer {
			/// <summary>
			/// Marker strings sorted by length, longest first, so a longer marker is tried before
			/// any shorter marker that matches its opening characters.
			/// </summary>
			private readonly string[] markers;
			/// <summary>
			/// ASCII digits always come first, followed by the culture's native digits only when
			/// they pass the checks in CreateDigitSets.
			/// </summary>
			private readonly NumericTextPartFamily[] digitSets;
			private readonly System.Globalization.NumberFormatInfo numberFormat;
			/// <summary>
			/// Sorted by combined prefix and suffix length, longest first; duplicates were already
			/// removed by AddPattern.
			/// </summary>
			private readonly NumericTextPattern[] patterns;

			public NumericTextTokenizer(System.Globalization.CultureInfo culture) {
				this.numberFormat = culture.NumberFormat;
				this.digitSets = CreateDigitSets(this.numberFormat);
				this.patterns = CreatePatterns(this.numberFormat);
				// Markers must be built after the patterns, because every prefix and suffix
				// decoration of every pattern also becomes a marker.
				this.markers = CreateMarkers(this.numberFormat, this.patterns);
			}

			/// <summary>
			/// Pattern part offsets are relative to the start of the prefix or suffix text, so the
			/// caller passes where that text begins in the scanned string; decorations carry no
			/// digit value.
			/// </summary>
			private static void AddDecorationParts(List<NumericTextTokenPart> parts, IReadOnlyList<NumericTextPatternPart> decorations, int offset) {
				foreach (NumericTextPatternPart decoration in decorations) {
					parts.Add(new NumericTextTokenPart(decoration.Kind, default(int?), offset + decoration.Offset, decoration.Text));
				}
			}

			/// <summary>
			/// Whitespace-only strings are never markers, so spaces join a number only through the
			/// whitespace bridging in TryScanNumber.
			/// </summary>
			private static void AddMarker(HashSet<string> markers, string marker) {
				if (!string.IsNullOrEmpty(marker) && !string.IsNullOrWhiteSpace(marker)) {
					markers.Add(marker);
				}
			}

			/// <summary>
			/// Pattern strings that fail to build (no 'n', or two of them) are dropped silently;
			/// the key keeps only the first pattern for each style, sign and expanded prefix and
			/// suffix text, so strings that expand to the same text under this culture collapse
			/// into one.
			/// </summary>
			private static void AddPattern(List<NumericTextPattern> patterns, HashSet<string> keys, System.Globalization.NumberFormatInfo numberFormat, bool isNegative, NumericTextTokenStyle style, string patternText) {
				if (!TryCreatePattern(numberFormat, isNegative, style, patternText, out NumericTextPattern pattern)) {
					return;
				}
				string key = $"{style}|{isNegative}|{pattern.PrefixText}|{pattern.SuffixText}";
				if (keys.Add(key)) {
					patterns.Add(pattern);
				}
			}

			/// <summary>
			/// An empty culture string adds no part, which keeps a missing symbol from producing a
			/// zero-width decoration; the recorded offset is the builder length before appending,
			/// i.e. the part's position inside its prefix or suffix.
			/// </summary>
			private static void AppendDecoration(List<NumericTextPatternPart> decorations, System.Text.StringBuilder builder, NumericTextTokenPartKind kind, string text) {
				if (text.Length == 0) {
					return;
				}
				decorations.Add(new NumericTextPatternPart(kind, builder.Length, text));
				builder.Append(text);
			}

			private static string[] CreateMarkers(System.Globalization.NumberFormatInfo numberFormat, NumericTextPattern[] patterns) {
				var markers = new HashSet<string>(System.StringComparer.Ordinal);
				AddMarker(markers, numberFormat.CurrencyDecimalSeparator);
				AddMarker(markers, numberFormat.CurrencyGroupSeparator);
				AddMarker(markers, numberFormat.CurrencySymbol);
				AddMarker(markers, numberFormat.NegativeSign);
				AddMarker(markers, numberFormat.NumberDecimalSeparator);
				AddMarker(markers, numberFormat.NumberGroupSeparator);
				AddMarker(markers, numberFormat.PercentDecimalSeparator);
				AddMarker(markers, numberFormat.PercentGroupSeparator);
				AddMarker(markers, numberFormat.PercentSymbol);
				AddMarker(markers, numberFormat.PositiveSign);
				// Parentheses are added whatever the culture, because negative patterns can wrap
				// the number in them.
				AddMarker(markers, "(");
				AddMarker(markers, ")");
				foreach (NumericTextPattern pattern in patterns) {
					foreach (NumericTextPatternPart prefixDecoration in pattern.PrefixParts) {
						AddMarker(markers, prefixDecoration.Text);
					}
					foreach (NumericTextPatternPart suffixDecoration in pattern.SuffixParts) {
						AddMarker(markers, suffixDecoration.Text);
					}
				}
				// LINQ ordering is stable, so markers of equal length keep their insertion order.
				return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderByDescending(markers, x => x.Length));
			}

			private static NumericTextPartFamily[] CreateDigitSets(System.Globalization.NumberFormatInfo numberFormat) {
				string[] asciiDigits = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 10), digit => ((char)('0' + digit)).ToString()));
				var asciiDigitSet = new NumericTextPartFamily(NumericTextDigitFamily.Ascii, asciiDigits);
				string[] nativeDigits = numberFormat.NativeDigits;
				// Native digits are used only when there are exactly ten, they differ from ASCII,
				// are pairwise distinct, are single characters and include no ASCII digit;
				// otherwise only ASCII digits are matched.
				if (nativeDigits.Length == 10 && !System.Linq.Enumerable.SequenceEqual(nativeDigits, asciiDigits, System.StringComparer.Ordinal) && System.Linq.Enumerable.Count(System.Linq.Enumerable.Distinct(nativeDigits, System.StringComparer.Ordinal)) == 10 && System.Linq.Enumerable.All(nativeDigits, digit => digit.Length == 1) && !System.Linq.Enumerable.Any(nativeDigits, digit => Array.IndexOf(asciiDigits, digit) >= 0)) {
					return new[] { asciiDigitSet, new NumericTextPartFamily(NumericTextDigitFamily.Native, nativeDigits) };
				}
				return new[] { asciiDigitSet };
			}

			private static NumericTextPattern[] CreatePatterns(System.Globalization.NumberFormatInfo numberFormat) {
				var patterns = new List<NumericTextPattern>();
				var keys = new HashSet<string>(System.StringComparer.Ordinal);
				// The bare "n" pattern is added first so that an unsigned plain number always has
				// a pattern.
				AddPattern(patterns, keys, numberFormat, false, NumericTextTokenStyle.Number, "n");
				for (int i = 0; i < NumberPatterns.Length; i++) {
					// Explicit positive forms exist only when the culture defines a positive sign;
					// without one a "+" would expand to nothing and match unsigned text.
					if (!string.IsNullOrEmpty(numberFormat.PositiveSign)) {
						AddPattern(patterns, keys, numberFormat, false, NumericTextTokenStyle.Number, GetNumberExplicitPositivePattern(i));
					}
					AddPattern(patterns, keys, numberFormat, true, NumericTextTokenStyle.Number, GetNumberNegativePattern(i));
				}
				// Currency patterns are built only when the culture has a currency symbol; the
				// same rule governs percent patterns below.
				if (!string.IsNullOrEmpty(numberFormat.CurrencySymbol)) {
					for (int i = 0; i < TrailingCurrencyPatterns.Length; i++) {
						AddPattern(patterns, keys, numberFormat, false, NumericTextTokenStyle.Currency, GetCurrencyPositivePattern(i));
					}
					for (int i = 0; i < CurrencyPatterns.Length; i++) {
						if (!string.IsNullOrEmpty(numberFormat.PositiveSign)) {
							// The culture's CurrencyPositivePattern is used as an index into
							// TrailingCurrencyPatterns, so GetPattern throws if that index falls
							// outside the table.
							AddPattern(patterns, keys, numberFormat, false, NumericTextTokenStyle.Currency, GetCurrencyExplicitPositivePattern(i, numberFormat.CurrencyPositivePattern));
						}
						AddPattern(patterns, keys, numberFormat, true, NumericTextTokenStyle.Currency, GetCurrencyNegativePattern(i));
					}
				}
				if (!string.IsNullOrEmpty(numberFormat.PercentSymbol)) {
					for (int i = 0; i < TrailingPercentPatterns.Length; i++) {
						AddPattern(patterns, keys, numberFormat, false, NumericTextTokenStyle.Percent, GetPercentPositivePattern(i));
					}
					for (int i = 0; i < PercentPatterns.Length; i++) {
						if (!string.IsNullOrEmpty(numberFormat.PositiveSign)) {
							AddPattern(patterns, keys, numberFormat, false, NumericTextTokenStyle.Percent, GetPercentExplicitPositivePattern(i, numberFormat.PercentPositivePattern));
						}
						AddPattern(patterns, keys, numberFormat, true, NumericTextTokenStyle.Percent, GetPercentNegativePattern(i));
					}
				}
				// Patterns are ordered by prefix plus suffix length, longest first, before matching.
				return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderByDescending(patterns, x => x.PrefixText.Length + x.SuffixText.Length));
			}

			private static string GetCurrencyNegativePattern(int patternIndex) => GetPattern(CurrencyPatterns, patternIndex);

			private static string GetCurrencyPositivePattern(int patternIndex) => GetPattern(TrailingCurrencyPatterns, patternIndex);

			/// <summary>
			/// Picks the decimal separator of the style's own family; an undefined style throws
			/// ArgumentOutOfRangeException, as do the group-separator and group-size lookups.
			/// </summary>
			private static string GetDecimalSeparator(System.Globalization.NumberFormatInfo numberFormat, NumericTextTokenStyle style) {
				string separator;
				switch (style) {
					case NumericTextTokenStyle.Currency:
						separator = numberFormat.CurrencyDecimalSeparator;
						break;
					case NumericTextTokenStyle.Number:
						separator = numberFormat.NumberDecimalSeparator;
						break;
					case NumericTextTokenStyle.Percent:
						separator = numberFormat.PercentDecimalSeparator;
						break;
					default:
						throw new System.ArgumentOutOfRangeException("style");
				}
				return separator;
			}

			/// <summary>
			/// A negative pattern that contains '-' gets it swapped for '+'; one without '-', such
			/// as a parenthesized form "(n)", cannot be converted, so "+" is put in front of the
			/// positive pattern instead, giving "+n" for numbers.
			/// </summary>
			private static string CreateExplicitPositivePattern(string negativePattern, string positivePattern) {
				if (negativePattern.IndexOf('-') < 0) {
					return "+" + positivePattern;
				}
				return negativePattern.Replace('-', '+');
			}

			private static string GetGroupSeparator(System.Globalization.NumberFormatInfo numberFormat, NumericTextTokenStyle style) {
				string separator;
				switch (style) {
					case NumericTextTokenStyle.Currency:
						separator = numberFormat.CurrencyGroupSeparator;
						break;
					case NumericTextTokenStyle.Number:
						separator = numberFormat.NumberGroupSeparator;
						break;
					case NumericTextTokenStyle.Percent:
						separator = numberFormat.PercentGroupSeparator;
						break;
					default:
						throw new System.ArgumentOutOfRangeException("style");
				}
				return separator;
			}

			private static int[] GetGroupSizes(System.Globalization.NumberFormatInfo numberFormat, NumericTextTokenStyle style) {
				int[] sizes;
				switch (style) {
					case NumericTextTokenStyle.Currency:
						sizes = numberFormat.CurrencyGroupSizes;
						break;
					case NumericTextTokenStyle.Number:
						sizes = numberFormat.NumberGroupSizes;
						break;
					case NumericTextTokenStyle.Percent:
						sizes = numberFormat.PercentGroupSizes;
						break;
					default:
						throw new System.ArgumentOutOfRangeException("style");
				}
				return sizes;
			}

			private static string GetNumberNegativePattern(int patternIndex) => GetPattern(NumberPatterns, patternIndex);

			/// <summary>
			/// Throws rather than clamping, so the loop bounds in CreatePatterns must match the
			/// table lengths.
			/// </summary>
			private static string GetPattern(string[] patterns, int patternIndex) {
				if (patternIndex < 0 || patternIndex >= patterns.Length) {
					throw new System.ArgumentOutOfRangeException("patternIndex");
				}
				return patterns[patternIndex];
			}

			private static string GetPercentNegativePattern(int patternIndex) => GetPattern(PercentPatterns, patternIndex);

			private static string GetPercentPositivePattern(int patternIndex) => GetPattern(TrailingPercentPatterns, patternIndex);

			private static string GetCurrencyExplicitPositivePattern(int patternIndex, int positivePatternIndex) => CreateExplicitPositivePattern(GetCurrencyNegativePattern(patternIndex), GetCurrencyPositivePattern(positivePatternIndex));

			private static string GetNumberExplicitPositivePattern(int patternIndex) => CreateExplicitPositivePattern(GetNumberNegativePattern(patternIndex), "n");

			private static string GetPercentExplicitPositivePattern(int patternIndex, int positivePatternIndex) => CreateExplicitPositivePattern(GetPercentNegativePattern(patternIndex), GetPercentPositivePattern(positivePatternIndex));

			/// <summary>
			/// groupLengths are the digit counts of each integer group from left to right. The
			/// groups right of the first are checked from the right against groupSizes, moving to
			/// the next size until the last one, which then repeats. The leftmost group must be
			/// non-empty and not longer than that last size, unless the size is 0. With sizes
			/// [3,2], "12,34,567" gives [2,2,3]: 3 matches size 3, 2 matches size 2, then the
			/// leading 2 is at most 2, so it is valid. Zero or one group always passes.
			/// </summary>
			private static bool AreGroupSizesValid(List<int> groupLengths, int[] groupSizes) {
				if (groupLengths.Count <= 1) {
					return true;
				}
				// Separators are present but the culture declares no grouping, so the grouping
				// cannot be valid.
				if (groupSizes.Length == 0 || groupSizes[0] == 0) {
					return false;
				}
				int sizeIndex = 0;
				for (int i = groupLengths.Count - 1; i >= 1; i--) {
					int size = groupSizes[sizeIndex];
					if (size == 0 || groupLengths[i] != size) {
						return false;
					}
					if (sizeIndex + 1 < groupSizes.Length) {
						sizeIndex++;
					}
				}
				int lastSize = groupSizes[sizeIndex];
				return groupLengths[0] > 0 && (lastSize == 0 || !(groupLengths[0] > lastSize));
			}

			/// <summary>
			/// Ordinal and bounds-checked, so a value running past the end never matches; an empty
			/// value matches at any index up to the text length, which is why callers test for
			/// empty separators first.
			/// </summary>
			private static bool MatchesAt(string text, int index, string value) {
				return index >= 0 && index + value.Length <= text.Length && string.CompareOrdinal(text, index, value, 0, value.Length) == 0;
			}

			/// <summary>
			/// Returns true when the range holds only whitespace and culture separators, and also
			/// when the range is empty. At each position the longest matching separator is
			/// consumed.
			/// </summary>
			private bool ContainsOnlySeparators(string text, int start, int end) {
				int index = start;
				while (index < end) {
					if (char.IsWhiteSpace(text, index)) {
						index++;
						continue;
					}
					int matchLength = 0;
					foreach (string separator in new[] {
						this.numberFormat.CurrencyDecimalSeparator,
						this.numberFormat.CurrencyGroupSeparator,
						this.numberFormat.NumberDecimalSeparator,
						this.numberFormat.NumberGroupSeparator,
						this.numberFormat.PercentDecimalSeparator,
						this.numberFormat.PercentGroupSeparator
					}) {
						// An empty separator has length 0 and never beats matchLength, so it
						// cannot stall the loop.
						if (MatchesAt(text, index, separator) && separator.Length > matchLength) {
							matchLength = separator.Length;
						}
					}
					if (matchLength == 0) {
						return false;
					}
					index += matchLength;
				}
				return true;
			}

			/// <summary>
			/// Accepts any Unicode decimal digit, which is broader than the digit sets; scanning
			/// can therefore take in digits of other scripts that TryParseDigits later rejects.
			/// </summary>
			private static bool IsDecimalDigit(string text, int index) => char.GetUnicodeCategory(text, index) == System.Globalization.UnicodeCategory.DecimalDigitNumber;

			/// <summary>
			/// An all-zero string trims to empty here, unlike TrimLeadingZeros.
			/// </summary>
			private static string TrimTrailingZeros(string digits) => digits.TrimEnd('0');

			private static string TrimLeadingZeros(string digits) {
				string trimmed = digits.TrimStart('0');
				// Keeps a single zero, so "000" and "" both become "0".
				if (trimmed.Length <= 0) {
					return "0";
				}
				return trimmed;
			}

			/// <summary>
			/// Expands a pattern string into culture text: 'n' marks the number, '+', '-', '$' and
			/// '%' become the culture's sign and symbol strings, parentheses stay literal and a
			/// space becomes one whitespace part. With NegativeSign "-" and CurrencySymbol "$", "-$
			/// n" yields the prefix "-$ " with parts at offsets 0, 1 and 2 and an empty suffix.
			/// Exactly one 'n' is required; any other character throws instead of returning false.
			/// </summary>
			private static bool TryCreatePattern(System.Globalization.NumberFormatInfo numberFormat, bool isNegative, NumericTextTokenStyle style, string patternText, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out NumericTextPattern pattern) {
				var prefixDecorations = new List<NumericTextPatternPart>();
				var prefix = new System.Text.StringBuilder();
				var suffixDecorations = new List<NumericTextPatternPart>();
				var suffix = new System.Text.StringBuilder();
				bool hasNumber = false;
				for (int i = 0; i < patternText.Length; i++) {
					char ch = patternText[i];
					if (ch == 'n') {
						if (hasNumber) {
							pattern = null;
							return false;
						}
						hasNumber = true;
						continue;
					}
					// Characters before the 'n' build the prefix and characters after it build the
					// suffix.
					List<NumericTextPatternPart> decorations = hasNumber ? suffixDecorations : prefixDecorations;
					System.Text.StringBuilder builder = hasNumber ? suffix : prefix;
					switch (ch) {
						case '+':
							AppendDecoration(decorations, builder, NumericTextTokenPartKind.Sign, numberFormat.PositiveSign);
							break;
						case '-':
							AppendDecoration(decorations, builder, NumericTextTokenPartKind.Sign, numberFormat.NegativeSign);
							break;
						case '$':
							AppendDecoration(decorations, builder, NumericTextTokenPartKind.CurrencySymbol, numberFormat.CurrencySymbol);
							break;
						case '%':
							AppendDecoration(decorations, builder, NumericTextTokenPartKind.PercentSymbol, numberFormat.PercentSymbol);
							break;
						case '(':
						case ')':
							AppendDecoration(decorations, builder, NumericTextTokenPartKind.Sign, ch.ToString());
							break;
						case ' ':
							AppendDecoration(decorations, builder, NumericTextTokenPartKind.Whitespace, " ");
							break;
						default:
							throw new System.InvalidOperationException($"Unsupported numeric pattern character '{ch}'.");
					}
				}
				if (!hasNumber) {
					pattern = null;
					return false;
				}
				pattern = new NumericTextPattern(isNegative, prefixDecorations, prefix.ToString(), style, suffixDecorations, suffix.ToString());
				return true;
			}

			/// <summary>
			/// Fails, leaving end at start, unless start begins a numeric element. Otherwise it
			/// extends over consecutive elements and crosses whitespace only when another element
			/// follows, so trailing spaces stay outside. In "12 345 kg" the space inside is
			/// bridged, and end stops right after "345".
			/// </summary>
			private bool TryScanNumber(string text, int start, out int end) {
				int index;
				if (!this.TryMatchNumericElement(text, start, out int length)) {
					end = start;
					return false;
				}
				index = start;
				while (index < text.Length) {
					if (this.TryMatchNumericElement(text, index, out int elementLength)) {
						index += elementLength;
						continue;
					}
					if (!char.IsWhiteSpace(text, index)) {
						break;
					}
					int next = index;
					while (next < text.Length && char.IsWhiteSpace(text, next)) {
						next++;
					}
					// A whitespace run at the end of the text, or one followed by a non-numeric
					// character, ends the scan at its first space.
					if (next >= text.Length || !this.TryMatchNumericElement(text, next, out _)) {
						break;
					}
					index = next;
				}
				end = index;
				return true;
			}

			/// <summary>
			/// Digit sets are tried in order, ASCII first, and the first set that matches supplies
			/// the digit value and its length.
			/// </summary>
			private bool TryMatchDigit(string text, int index, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out NumericTextPartFamily digitSet, out int digitValue, out int length) {
				foreach (NumericTextPartFamily candidate in this.digitSets) {
					if (candidate.TryMatch(text, index, out digitValue, out length)) {
						digitSet = candidate;
						return true;
					}
				}
				digitSet = null;
				digitValue = 0;
				length = 0;
				return false;
			}

			private bool TryMatchNumericElement(string text, int index, out int length) {
				if (IsDecimalDigit(text, index)) {
					// The whole text element is taken, so combining marks after a digit are
					// consumed together with it.
					length = System.Globalization.StringInfo.GetNextTextElement(text, index).Length;
					return true;
				}
				// Markers are tried longest first, so the first hit is the longest marker at this
				// position.
				foreach (string marker in this.markers) {
					if (MatchesAt(text, index, marker)) {
						length = marker.Length;
						return true;
					}
				}
				length = 0;
				return false;
			}

			/// <summary>
			/// Walks from start to end collecting digits, one optional decimal separator and group
			/// separators. It succeeds only when the whole range is consumed. Digit values are
			/// written as ASCII into the integer and fractional strings, whatever script they came
			/// from. With ',' for groups, '.' for decimals and sizes [3], "1,234.50" gives group
			/// lengths [1,3], integer "1234" and fractional "50".
			/// </summary>
			private bool TryParseDigits(string text, int start, int end, NumericTextTokenStyle style, out NumericTextDigitFamily digitFamily, out IReadOnlyList<string> digitGlyphs, out string fractionalDigits, out string integerDigits, out IReadOnlyList<NumericTextTokenPart> parts) {
				string decimalSeparator = GetDecimalSeparator(this.numberFormat, style);
				string groupSeparator = GetGroupSeparator(this.numberFormat, style);
				// Identical non-empty decimal and group separators would make every separator
				// ambiguous, so the style is rejected outright.
				if (decimalSeparator.Length > 0 && System.StringComparer.Ordinal.Equals(decimalSeparator, groupSeparator)) {
					digitFamily = NumericTextDigitFamily.Ascii;
					digitGlyphs = Array.Empty<string>();
					fractionalDigits = string.Empty;
					integerDigits = string.Empty;
					parts = Array.Empty<NumericTextTokenPart>();
					return false;
				}
				var partList = new List<NumericTextTokenPart>();
				var fractional = new System.Text.StringBuilder();
				var groupLengths = new List<int>();
				var integer = new System.Text.StringBuilder();
				NumericTextPartFamily digitSet = null;
				int groupLength = 0;
				bool hasDecimal = false;
				bool hasGroup = false;
				int index = start;
				while (index < end) {
					NumericTextPartFamily matchedSet = digitSet;
					int digitValue, length;
					// The first digit fixes the digit set; after that only that set is tried, so a
					// number mixing ASCII and native digits stops at the first digit from the
					// other set and fails.
					if (!(matchedSet == null ? this.TryMatchDigit(text, index, out matchedSet, out digitValue, out length) : matchedSet.TryMatch(text, index, out digitValue, out length))) {
						// Only one decimal separator is accepted. Meeting it right after a group
						// separator, with no digits in between, ends the walk, and the method then
						// fails because the range was not fully consumed.
						if (!hasDecimal && decimalSeparator.Length > 0 && MatchesAt(text, index, decimalSeparator)) {
							if (hasGroup) {
								if (groupLength == 0) {
									break;
								}
								groupLengths.Add(groupLength);
							}
							hasDecimal = true;
							partList.Add(new NumericTextTokenPart(NumericTextTokenPartKind.DecimalSeparator, default(int?), index, decimalSeparator));
							index += decimalSeparator.Length;
							continue;
						}
						// A group separator counts only before the decimal separator and only
						// after at least one digit in the current group, so "1,,2" and a leading
						// separator both stop the walk.
						if (!(hasDecimal || groupSeparator.Length <= 0 || !MatchesAt(text, index, groupSeparator) || groupLength == 0)) {
							hasGroup = true;
							groupLengths.Add(groupLength);
							groupLength = 0;
							partList.Add(new NumericTextTokenPart(NumericTextTokenPartKind.GroupSeparator, default(int?), index, groupSeparator));
							index += groupSeparator.Length;
							continue;
						}
						break;
					}
					if (digitSet == null) {
						digitSet = matchedSet;
					}
					string glyph = text.Substring(index, length);
					partList.Add(new NumericTextTokenPart(NumericTextTokenPartKind.Digit, digitValue, index, glyph));
					if (hasDecimal) {
						// Text before any digit can start with the decimal separator, so ".5"
						// parses with an empty integer string and fractional "5".
						fractional.Append((char)('0' + digitValue));
					} else {
						integer.Append((char)('0' + digitValue));
						groupLength++;
					}
					index += length;
				}
				// Fails on an unconsumed remainder, on no digits at all, or on a decimal separator
				// with no digits after it; each failure resets the outputs to ASCII and empty
				// values.
				if (index != end || digitSet == null || (hasDecimal && fractional.Length == 0)) {
					digitFamily = NumericTextDigitFamily.Ascii;
					digitGlyphs = Array.Empty<string>();
					fractionalDigits = string.Empty;
					integerDigits = string.Empty;
					parts = Array.Empty<NumericTextTokenPart>();
					return false;
				}
				if (hasGroup) {
					// A trailing group separator with no digits after it, as in "1,", is rejected.
					if (!hasDecimal && groupLength == 0) {
						digitFamily = NumericTextDigitFamily.Ascii;
						digitGlyphs = Array.Empty<string>();
						fractionalDigits = string.Empty;
						integerDigits = string.Empty;
						parts = Array.Empty<NumericTextTokenPart>();
						return false;
					}
					// With a decimal present, the last integer group was already recorded when the
					// separator was reached.
					if (!hasDecimal) {
						groupLengths.Add(groupLength);
					}
					if (!AreGroupSizesValid(groupLengths, GetGroupSizes(this.numberFormat, style))) {
						digitFamily = NumericTextDigitFamily.Ascii;
						digitGlyphs = Array.Empty<string>();
						fractionalDigits = string.Empty;
						integerDigits = string.Empty;
						parts = Array.Empty<NumericTextTokenPart>();
						return false;
					}
				}
				digitFamily = digitSet.DigitFamily;
				digitGlyphs = digitSet.Digits;
				fractionalDigits = fractional.ToString();
				integerDigits = integer.ToString();
				parts = partList;
				return true;
			}

			/// <summary>
			/// Every pattern is tried over the span. A second success makes the span ambiguous and
			/// returns false, so pattern order never picks a winner, and a span that no pattern
			/// parses also fails.
			/// </summary>
			private bool TryMatchToken(string text, int start, int end, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out NumericTextToken token) {
				NumericTextToken match = null;
				foreach (NumericTextPattern pattern in this.patterns) {
					if (this.TryParsePatternToken(text, start, end, pattern, out NumericTextToken candidate)) {
						if (match != null) {
							token = null;
							return false;
						}
						match = candidate;
					}
				}
				token = match;
				return token != null;
			}
		}
	}
}
