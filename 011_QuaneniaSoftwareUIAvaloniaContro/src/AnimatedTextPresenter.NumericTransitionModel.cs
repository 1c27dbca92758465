namespace QuaneniaSoftware.UI.Avalonia.Controls;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

/// <summary>
/// Presents animated text.
/// </summary>
public partial class AnimatedTextPresenter
{
	/// <summary>
	/// Provides text animation models for the <see cref="AnimatedTextPresenter"/> class.
	/// </summary>
	internal static partial class NumericTransitionModel
	{
		/// <summary>
		/// Splits text into plain and numeric transition tokens.
		/// </summary>
		private sealed partial class NumericTextTokenizer
		{
			/// <summary>
			/// Currency forms have "$" for the symbol and "n" for the digit body; the sign may come
			/// before, after, or between the symbol and the body, or appear as parentheses.
			/// </summary>
			private static readonly string[] CurrencyPatterns =
			[
				"($n)",
				"-$n",
				"$-n",
				"$n-",
				"(n$)",
				"-n$",
				"n-$",
				"n$-",
				"-n $",
				"-$ n",
				"n $-",
				"$ n-",
				"$ -n",
				"n- $",
				"($ n)",
				"(n $)",
			];

			private static readonly string[] NumberPatterns =
			[
				"(n)",
				"-n",
				"- n",
				"n-",
				"n -",
			];

			private static readonly string[] PercentPatterns =
			[
				"-n %",
				"-n%",
				"-%n",
				"%-n",
				"%n-",
				"n-%",
				"n%-",
				"-% n",
				"n %-",
				"% n-",
				"% -n",
				"n- %",
			];

			/// <summary>
			/// These are the unsigned forms; they are kept apart from the signed lists above.
			/// </summary>
			private static readonly string[] TrailingCurrencyPatterns =
			[
				"$n",
				"n$",
				"$ n",
				"n $",
			];

			private static readonly string[] TrailingPercentPatterns =
			[
				"n %",
				"n%",
				"%n",
				"% n",
			];

			/// <summary>
			/// Enumerates text transition tokens.
			/// </summary>
			/// <param name="text">The text range.</param>
			/// <returns>The text transition tokens.</returns>
			public IReadOnlyList<TextTransitionToken> EnumerateTextTransitionTokens(string? text)
			{
				// A null or empty string yields no tokens, not a single empty plain token.
				if (string.IsNullOrEmpty(text))
					return [];

				var tokens = new List<TextTransitionToken>();
				var index = 0;
				var normalTextStartIndex = 0;
				while (index < text.Length)
				{
					// When no numeric token can start here, the loop moves ahead by a whole text
					// element so surrogate pairs and combining marks stay intact.
					if (!this.TryScanNumber(text, index, out var end))
					{
						index += StringInfo.GetNextTextElement(text, index).Length;
						continue;
					}

					// If the candidate does not parse, the loop skips to its end; the skipped text
					// is still part of the pending plain run.
					if (!this.TryParseNumericToken(text, index, end, out var numericToken))
					{
						index = end;
						continue;
					}

					// Plain text before the number is emitted first, so tokens stay in source
					// order and do not overlap.
					if (normalTextStartIndex < index)
						tokens.Add(new TextTransitionToken(text[normalTextStartIndex..index], normalTextStartIndex));

					tokens.Add(new TextTransitionToken(numericToken));
					// Scanning resumes after the parsed token, which may be shorter than the
					// candidate end when trailing text was trimmed.
					index = numericToken.StartIndex + numericToken.Length;
					normalTextStartIndex = index;
				}

				// Any plain text left after the last number becomes the final token; "12 apples"
				// gives "12" followed by " apples".
				if (normalTextStartIndex < text.Length)
					tokens.Add(new TextTransitionToken(text[normalTextStartIndex..], normalTextStartIndex));

				return tokens;
			}

			/// <summary>
			/// Tries to parse a numeric token, retrying with trailing text after the last numeric element trimmed.
			/// </summary>
			private bool TryParseNumericToken(string text, int start, int end, [NotNullWhen(true)] out NumericTextToken? token)
			{
				if (this.TryMatchToken(text, start, end, out token))
					return true;

				// Text elements are walked from the end to find the last one that can start a
				// number, so the trailing text after it can be cut off.
				var elements = StringInfo.ParseCombiningCharacters(text[start..end]);
				var markerEnd = -1;
				for (var i = elements.Length - 1; i >= 0; i--)
				{
					var element = start + elements[i];
					if (!IsDecimalDigit(text, element))
						continue;

					markerEnd = element + StringInfo.GetNextTextElement(text, element).Length;

					break;
				}

				// The trimmed tail must be non-empty, must stay inside the candidate, and must
				// itself match a numeric pattern; otherwise the retry fails.
				if (markerEnd <= start || markerEnd >= end || !this.ContainsOnlySeparators(text, markerEnd, end))
				{
					token = null;
					return false;
				}

				return this.TryMatchToken(text, start, markerEnd, out token);
			}

			/// <summary>
			/// Tries to parse a numeric token that is framed by the prefix and suffix of a pattern.
			/// </summary>
			private bool TryParsePatternToken(string text, int start, int end, NumericTextPattern pattern, [NotNullWhen(true)] out NumericTextToken? token)
			{
				// Length is checked after the prefix match and before the suffix match, so a
				// prefix and suffix cannot overlap in a short span.
				if (!MatchesAt(text, start, pattern.PrefixText)
					|| end - start < pattern.PrefixText.Length + pattern.SuffixText.Length
					|| !MatchesAt(text, end - pattern.SuffixText.Length, pattern.SuffixText))
				{
					token = null;
					return false;
				}

				var bodyStart = start + pattern.PrefixText.Length;
				var bodyEnd = end - pattern.SuffixText.Length;
				// Only the body between prefix and suffix is parsed as digits; the pattern's style
				// decides which separators it accepts.
				if (!this.TryParseDigits(text, bodyStart, bodyEnd, pattern.Style, out var digitFamily, out var digits, out var fractionDigits, out var integerDigits, out var bodyParts))
				{
					token = null;
					return false;
				}

				var parts = new List<NumericTextTokenPart>(pattern.PrefixParts.Count + bodyParts.Count + pattern.SuffixParts.Count);
				// Prefix parts get indexes from the token start and suffix parts from the body
				// end, so every part keeps its index in the source text.
				AddDecorationParts(parts, pattern.PrefixParts, start);
				parts.AddRange(bodyParts);
				AddDecorationParts(parts, pattern.SuffixParts, bodyEnd);

				var normalizedFractionDigits = TrimTrailingZeros(fractionDigits);
				var normalizedIntegerDigits = TrimLeadingZeros(integerDigits);

				// Zero has no sign; otherwise the pattern decides it.
				var sign = StringComparer.Ordinal.Equals(normalizedIntegerDigits, "0") && normalizedFractionDigits.Length == 0
					? 0
					: pattern.IsNegative ? -1 : 1;

				token = new NumericTextToken(digitFamily, digits, fractionDigits, integerDigits, pattern.IsNegative, sign, normalizedFractionDigits, normalizedIntegerDigits, parts, start, pattern.Style, text[start..end]);
				return true;
			}
		}

		/// <summary>
		/// Represents a source-aware numeric text token.
		/// </summary>
		/// <param name="kind">The kind of part.</param>
		/// <param name="digitValue">The optional source digit value.</param>
		/// <param name="startIndex">The part's start index.</param>
		/// <param name="text">The part's text.</param>
		internal readonly struct NumericTextTokenPart(
			NumericTextTokenPartKind kind,
			int? digitValue,
			int startIndex,
			string? text)
		{
			/// <summary>
			/// Gets the source digit value when this part is a digit.
			/// </summary>
			public int? DigitValue => digitValue;

			/// <summary>
			/// Gets the kind of part.
			/// </summary>
			public NumericTextTokenPartKind Kind => kind;

			/// <summary>
			/// Gets the number of source units occupied by the part.
			/// </summary>
			public int Length => this.Text.Length;

			/// <summary>
			/// Gets the part's start index.
			/// </summary>
			public int StartIndex => startIndex;

			/// <summary>
			/// Gets the part's text.
			/// </summary>
			public string? Text => text;
		}

		/// <summary>
		/// Represents an aligned same-kind numeric token part.
		/// </summary>
		internal readonly struct NumericTextTokenPartPair
		{
			private readonly int? digitPlace;
			private readonly NumericTransitionModel.NumericTextDigitPath? digitPath;
			private readonly NumericTextTokenPartKind kind;
			private readonly NumericTransitionModel.NumericTextTokenPart? newPart;
			private readonly NumericTransitionModel.NumericTextTokenPart? oldPart;

			/// <summary>
			/// Initializes a new instance of the <see cref="NumericTextTokenPartPair"/> struct.
			/// </summary>
			/// <param name="digitPlace">The aligned digit place.</param>
			/// <param name="oldPart">The outgoing numeric part.</param>
			/// <param name="newPart">The incoming numeric part.</param>
			public NumericTextTokenPartPair(int? digitPlace, NumericTransitionModel.NumericTextTokenPart? oldPart, NumericTransitionModel.NumericTextTokenPart? newPart)
			{
				// At least one side must be non-null; when both are present the new part's kind
				// wins.
				var kind = newPart?.Kind ?? oldPart!.Value.Kind;
				this.digitPlace = digitPlace;
				// A digit path is built only when both sides are digits; in that case both
				// DigitValue values are expected to be non-null.
				this.digitPath = kind == NumericTextTokenPartKind.Digit && oldPart is not null && newPart is not null
					? new NumericTransitionModel.NumericTextDigitPath(oldPart.Value.DigitValue!.Value, newPart.Value.DigitValue!.Value)
					: null;
				this.kind = kind;
				this.newPart = newPart;
				this.oldPart = oldPart;
			}

			/// <summary>
			/// Gets the aligned digit place when either side is a digit.
			/// </summary>
			public int? DigitPlace => digitPlace;

			/// <summary>
			/// Gets the digit path when both sides are digits.
			/// </summary>
			public NumericTransitionModel.NumericTextDigitPath? DigitPath => digitPath;

			/// <summary>
			/// Gets a value indicating whether the incoming side was inserted.
			/// </summary>
			public bool IsInserted => this.OldPart is null;

			/// <summary>
			/// Gets a value indicating whether the outgoing side was removed.
			/// </summary>
			public bool IsRemoved => this.NewPart is null;

			/// <summary>
			/// Gets the shared numeric part kind.
			/// </summary>
			public NumericTextTokenPartKind Kind => kind;

			/// <summary>
			/// Gets the incoming numeric part.
			/// </summary>
			public NumericTransitionModel.NumericTextTokenPart? NewPart => newPart;

			/// <summary>
			/// Gets the outgoing numeric part.
			/// </summary>
			public NumericTransitionModel.NumericTextTokenPart? OldPart => oldPart;
		}

		/// <summary>
		/// Represents one transition text token.
		/// </summary>
		internal readonly struct TextTransitionToken
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="TextTransitionToken"/> struct.
			/// </summary>
			/// <param name="text">The text.</param>
			/// <param name="startIndex">The start index.</param>
			public TextTransitionToken(string text, int startIndex)
			{
				this.NumericToken = null;
				this.StartIndex = startIndex;
				this.Text = text;
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="TextTransitionToken"/> struct.
			/// </summary>
			/// <param name="numericToken">The numeric token.</param>
			public TextTransitionToken(NumericTextToken numericToken)
			{
				this.NumericToken = numericToken;
				this.StartIndex = numericToken.StartIndex;
				this.Text = numericToken.Text;
			}

			/// <summary>
			/// Gets a value indicating whether this token is numeric.
			/// </summary>
			[MemberNotNullWhen(true, nameof(NumericToken))]
			public bool IsNumeric => this.NumericToken is not null;

			/// <summary>
			/// Gets the length.
			/// </summary>
			public int Length => this.Text.Length;

			/// <summary>
			/// Gets the numeric token.
			/// </summary>
			public NumericTextToken? NumericToken { get; }

			/// <summary>
			/// Gets the start index.
			/// </summary>
			public int StartIndex { get; }

			/// <summary>
			/// Gets the text.
			/// </summary>
			public string? Text { get; }
		}

		/// <summary>
		/// Distinguishes animatable digit families from rendered native digits.
		/// </summary>
		internal enum NumericTextDigitFamily
		{
			/// <summary>
			/// Ascii digits can roll through digit paths; Native digits are rendered in their own
			/// script.
			/// </summary>
			Ascii,
			Native
		}

		/// <summary>
		/// Represents the kind of numeric part.
		/// </summary>
		internal enum NumericTextTokenPartKind
		{
			CurrencySymbol,
			DecimalSeparator,
			Digit,
			GroupSeparator,
			PercentSymbol,
			Sign,
			Whitespace,
		}

		/// <summary>
		/// Represents the numeric display style.
		/// </summary>
		internal enum NumericTextTokenStyle
		{
			Currency,
			Number,
			Percent
		}

		/// <summary>
		/// Represents whether a numeric value increased, decreased, or remained unchanged.
		/// </summary>
		/// <remarks>
		/// This is separate from <see cref="AnimatedTextPresenterTransitionDirection"/>
		/// because layout and ownership may change independently of value trend.
		/// </remarks>
		internal enum NumericTextValueTrend
		{
			Decreasing,
			Equal,
			Increasing,
		}
	}
}
