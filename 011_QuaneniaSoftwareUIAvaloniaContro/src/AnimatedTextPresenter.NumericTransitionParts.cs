using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Rendering;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace QuaneniaSoftware.UI.Avalonia.Controls
{
	/// <summary>Provides a text presenter that supports animated text changes.</summary>
	public partial class AnimatedTextPresenter : CanvasControl
	{
		/// <summary>Provides numeric text transitions that preserve shared digits and profile-defined formatting context.</summary>
		internal static partial class NumericTransitionModel
		{
			#region NumericTextDigitPath Class

			/// <summary>Represents a shortest path between two decimal digits in a numeric family.</summary>
			internal readonly struct NumericTextDigitPath
			{
				#region Constructors/Destructor

				/// <summary>Initializes a new instance of the <see cref="NumericTextDigitPath"/> struct.</summary>
				/// <param name="oldDigitValue">The old digit value.</param>
				/// <param name="newDigitValue">The new digit value.</param>
				public NumericTextDigitPath(int oldDigitValue, int newDigitValue)
				{
					this.NewDigitValue = newDigitValue;
					this.OldDigitValue = oldDigitValue;
				}

				#endregion
				#region Public Methods

				/// <summary>Gets the interpolation frame for the supplied transition direction and progress.</summary>
				/// <param name="direction">The resolved transition direction.</param>
				/// <param name="progress">The normalized transition progress.</param>
				/// <returns>A frame between the two shortest-path digit values.</returns>
				public NumericTextDigitPathFrame GetFrame(AnimatedTextPresenterTransitionDirection direction, double progress)
				{
					int hopCount = this.GetStepCount(direction);
					// Equal digits need no hops, so the frame is reported as already complete.
					if (hopCount == 0)
						return new(this.OldDigitValue, this.NewDigitValue, 1f);

					progress = progress.ClampToPercentage();
					// Example: going Up from 8 to 2 takes 4 hops (8, 9, 0, 1, 2). A progress of
					// 0.6 gives a path position of 2.4, so the frame runs from 0 to 1 at 0.4.
					double pathPosition = progress * hopCount;
					// The index is capped at hopCount - 1, so a progress of exactly 1 still reads
					// a valid from/to pair instead of stepping past the last digit.
					int fromStepIndex = Math.Min((int)pathPosition, hopCount - 1);
					// At full progress the frame is forced to 1 rather than pathPosition -
					// fromStepIndex, because the capped index would otherwise leave a fraction of
					// 0 and show the second-to-last digit.
					double frameProgress = progress >= 1f ? 1f : pathPosition - fromStepIndex;
					return new(
						this.GetValue(direction, fromStepIndex),
						this.GetValue(direction, fromStepIndex + 1),
						frameProgress);
				}

				/// <summary>Gets the number of path steps needed in the supplied transition direction.</summary>
				/// <param name="direction">The resolved transition direction.</param>
				/// <returns>The path step count.</returns>
				public int GetStepCount(AnimatedTextPresenterTransitionDirection direction)
				{
					// The + 10 keeps the difference non-negative before the modulo, so the result
					// is always 0..9 in the chosen direction. For example, Down from 2 to 8 is (2
					// - 8 + 10) % 10 = 4 steps.
					return direction == AnimatedTextPresenterTransitionDirection.Down
						? (this.OldDigitValue - this.NewDigitValue + 10) % 10
						: (this.NewDigitValue - this.OldDigitValue + 10) % 10;
				}

				/// <summary>Gets the path digit value at the supplied step index.</summary>
				/// <param name="direction">The resolved transition direction.</param>
				/// <param name="index">The zero-based path index.</param>
				/// <returns>The digit value at the supplied step index.</returns>
				public int GetValue(AnimatedTextPresenterTransitionDirection direction, int index)
				{
					int hopDelta = direction == AnimatedTextPresenterTransitionDirection.Down ? -index : index;
					// This wraps around the decimal ring, so Down from 0 gives 9. It expects the
					// index to stay within 0..10.
					return (this.OldDigitValue + hopDelta + 10) % 10;
				}

				#endregion
				#region Public Properties

				public int NewDigitValue { get; }

				public int OldDigitValue { get; }

				#endregion
			}

			#endregion
			#region NumericTextDigitPathFrame Class

			/// <summary>Represents an interpolated frame between two adjacent decimal digits.</summary>
			internal readonly struct NumericTextDigitPathFrame
			{
				#region Constructors/Destructor

				/// <summary>Initializes a new instance of the <see cref="NumericTextDigitPathFrame"/> struct.</summary>
				/// <param name="fromDigitValue">The lower-index digit value.</param>
				/// <param name="toDigitValue">The higher-index digit value.</param>
				/// <param name="progress">The normalized progress between the digit values.</param>
				public NumericTextDigitPathFrame(int fromDigitValue, int toDigitValue, double progress)
				{
					this.FromDigitValue = fromDigitValue;
					this.Progress = progress;
					this.ToDigitValue = toDigitValue;
				}

				#endregion
				#region Public Properties

				public int FromDigitValue { get; }

				public double Progress { get; }

				public int ToDigitValue { get; }

				#endregion
			}

			#endregion
			#region NumericTextPartFamily Class

			/// <summary>Defines the digits and text strings that describe a numeric family.</summary>
			/// <param name="DigitFamily">The numeric digit family.</param>
			/// <param name="Digits">The zero-through-nine digit text values.</param>
			private sealed record NumericTextPartFamily(
				NumericTextDigitFamily DigitFamily,
				string[] Digits)
			{
				public bool TryMatch(string text, int index, out int digitValue, out int length)
				{
					for (int i = 0; i < this.Digits.Length; i++)
					{
						string digit = this.Digits[i];
						// The bounds check comes first because CompareOrdinal with a count past
						// the end of the text would compare a shorter span. The first matching
						// digit string in 0..9 order wins, so a digit string that is a prefix of a
						// later one shadows it.
						if (index + digit.Length <= text.Length && string.CompareOrdinal(text, index, digit, 0, digit.Length) == 0)
						{
							digitValue = i;
							length = digit.Length;
							return true;
						}
					}

					digitValue = 0;
					length = 0;
					return false;
				}
			}

			#endregion
			#region NumericTextPattern Class

			/// <summary>Represents a tokenization pattern.</summary>
			/// <param name="IsNegative">True if the pattern describes a negative value; otherwise false.</param>
			/// <param name="PrefixParts">The parts that precede the digits.</param>
			/// <param name="PrefixText">The text that precedes the digits.</param>
			/// <param name="Style">The text style used by animated presenters.</param>
			/// <param name="SuffixParts">The parts that follow the digits.</param>
			/// <param name="SuffixText">The text that follows the digits.</param>
			private sealed record NumericTextPattern(
				bool IsNegative,
				IReadOnlyList<NumericTextPatternPart> PrefixParts,
				string PrefixText,
				NumericTextTokenStyle Style,
				IReadOnlyList<NumericTextPatternPart> SuffixParts,
				string SuffixText);

			#endregion
			#region NumericTextToken Class

			/// <summary>Represents a numeric token in an animated shortest-path transition.</summary>
			internal sealed partial class NumericTextToken
			{
				#region Data Members

				private readonly NumericTextDigitFamily digitFamily;
				private readonly IReadOnlyList<string> digits;
				private readonly string fractionalDigits;
				private readonly string integerDigits;
				private readonly bool isNegative;
				private readonly string normalizedFractionalDigits;
				private readonly string normalizedIntegerDigits;
				private readonly int normalizedSign;
				private readonly IReadOnlyList<NumericTextTokenPart> parts;
				private readonly int startIndex;
				private readonly NumericTextTokenStyle style;
				private readonly string text;

				#endregion
			}

			#endregion
			#region NumericTextPatternPart Class

			/// <summary>Represents a part of a tokenization pattern.</summary>
			/// <param name="Kind">The part kind.</param>
			/// <param name="Offset">The offset of the part within the prefix or suffix text.</param>
			/// <param name="Text">The text.</param>
			private readonly record struct NumericTextPatternPart(
				NumericTextTokenPartKind Kind,
				int Offset,
				string Text)
			{
				#region Public Properties

				public NumericTextTokenPartKind Kind { get; } = Kind;

				/// <summary>Gets the offset of the part within the prefix or suffix text.</summary>
				public int Offset { get; } = Offset;

				#endregion
			}

			#endregion

			#region Numeric Tokenization

			/// <summary>Compares the unsigned magnitudes of two numeric tokens.</summary>
			/// <param name="oldToken">The old numeric token.</param>
			/// <param name="newToken">The new numeric token.</param>
			/// <returns>A negative value if the old magnitude is smaller, a positive value if it is larger; otherwise zero.</returns>
			private static int CompareMagnitude(NumericTextToken oldToken, NumericTextToken newToken)
			{
				// This assumes the normalized integer digits carry no leading zeros and use ASCII
				// digits, so a longer string means a larger magnitude. At equal length, an ordinal
				// compare then matches numeric order.
				int result = oldToken.NormalizedIntegerDigits.Length.CompareTo(newToken.NormalizedIntegerDigits.Length);
				if (result != 0)
					return result;

				result = StringComparer.Ordinal.Compare(oldToken.NormalizedIntegerDigits, newToken.NormalizedIntegerDigits);
				if (result != 0)
					return result;

				int fractionalLength = Math.Max(oldToken.NormalizedFractionalDigits.Length, newToken.NormalizedFractionalDigits.Length);
				for (int i = 0; i < fractionalLength; i++)
				{
					// A missing fractional digit counts as '0', so 1.5 and 1.50 compare equal.
					char oldDigit = i < oldToken.NormalizedFractionalDigits.Length ? oldToken.NormalizedFractionalDigits[i] : '0';
					char newDigit = i < newToken.NormalizedFractionalDigits.Length ? newToken.NormalizedFractionalDigits[i] : '0';
					result = oldDigit.CompareTo(newDigit);
					if (result != 0)
						return result;
				}

				return 0;
			}

			/// <summary>Gets the relationship between the signed values of two numeric tokens.</summary>
			/// <param name="oldToken">The old numeric token.</param>
			/// <param name="newToken">The new numeric token.</param>
			/// <returns>The value trend from the old token to the new token.</returns>
			private static NumericTextValueTrend GetValueTrend(NumericTextToken oldToken, NumericTextToken newToken)
			{
				int result = oldToken.NormalizedSign.CompareTo(newToken.NormalizedSign);
				// A shared sign of zero means both values are zero, so the magnitude is not
				// compared. When the signs differ, the sign order alone decides.
				if (result == 0 && oldToken.NormalizedSign != 0)
				{
					result = CompareMagnitude(oldToken, newToken);
					// For negative values, a larger magnitude means a smaller value, so the
					// comparison is inverted.
					if (oldToken.NormalizedSign < 0)
						result = -result;
				}

				return result switch
				{
					< 0 => NumericTextValueTrend.Increasing,
					> 0 => NumericTextValueTrend.Decreasing,
					_ => NumericTextValueTrend.Equal,
				};
			}

			/// <summary>Gets the decoration part pairs of two numeric tokens, grouped by part kind.</summary>
			/// <param name="oldToken">The old numeric token.</param>
			/// <param name="newToken">The new numeric token.</param>
			/// <returns>The decoration part pairs.</returns>
			private static IReadOnlyList<NumericTextTokenPartPair> GetDecorationPartPairs(NumericTextToken oldToken, NumericTextToken newToken)
			{
				NumericTextTokenPart[] oldParts = oldToken.Parts.Where(static x => x.Kind != NumericTextTokenPartKind.Digit).ToArray();
				NumericTextTokenPart[] newParts = newToken.Parts.Where(static x => x.Kind != NumericTextTokenPartKind.Digit).ToArray();
				IOrderedEnumerable<NumericTextTokenPartKind> kinds = oldParts.Concat(newParts).Select(static x => x.Kind).Distinct().OrderBy(static x => x);

				List<NumericTextTokenPartPair> result = new();
				foreach (NumericTextTokenPartKind kind in kinds)
				{
					NumericTextTokenPart[] oldKindParts = oldParts.Where(x => x.Kind == kind).ToArray();
					NumericTextTokenPart[] newKindParts = newParts.Where(x => x.Kind == kind).ToArray();
					int count = Math.Max(oldKindParts.Length, newKindParts.Length);
					// Group separators are paired from the end, so the separators nearest the
					// decimal point stay matched when the integer part grows or shrinks. For
					// example, going from 999 to 1,000 gives old count 0 and new count 1. The
					// single new separator then pairs with nothing rather than shifting the rest.
					// Other kinds pair from the start.
					int oldOffset = kind == NumericTextTokenPartKind.GroupSeparator ? count - oldKindParts.Length : 0;
					int newOffset = kind == NumericTextTokenPartKind.GroupSeparator ? count - newKindParts.Length : 0;

					for (int i = 0; i < count; i++)
					{
						int oldIndex = i - oldOffset;
						int newIndex = i - newOffset;
						NumericTextTokenPart? oldPart = oldIndex < 0 || oldIndex >= oldKindParts.Length ? null : oldKindParts[oldIndex];
						NumericTextTokenPart? newPart = newIndex < 0 || newIndex >= newKindParts.Length ? null : newKindParts[newIndex];
						result.Add(new(null, oldPart, newPart));
					}
				}

				return result;
			}

			/// <summary>Gets the digit part pairs of two numeric tokens, aligned by magnitude index.</summary>
			/// <param name="oldToken">The old numeric token.</param>
			/// <param name="newToken">The new numeric token.</param>
			/// <returns>The digit part pairs in descending magnitude order.</returns>
			private static IReadOnlyList<NumericTextTokenPartPair> GetDigitPartPairs(NumericTextToken oldToken, NumericTextToken newToken)
			{
				Dictionary<int, NumericTextTokenPart> oldParts = GetDigitPartMap(oldToken);
				Dictionary<int, NumericTextTokenPart> newParts = GetDigitPartMap(newToken);
				// Keys are sorted descending, so the pairs run from the most significant integer
				// digit down to the fractional digits. A digit present on only one side gets a
				// null partner.
				IOrderedEnumerable<int> magnitudeIndexes = oldParts.Keys.Concat(newParts.Keys).Distinct().OrderByDescending(static x => x);

				List<NumericTextTokenPartPair> result = new();
				foreach (int magnitudeIndex in magnitudeIndexes)
				{
					NumericTextTokenPart? oldPart = oldParts.TryGetValue(magnitudeIndex, out NumericTextTokenPart oldValue) ? oldValue : null;
					NumericTextTokenPart? newPart = newParts.TryGetValue(magnitudeIndex, out NumericTextTokenPart newValue) ? newValue : null;
					result.Add(new(magnitudeIndex, oldPart, newPart));
				}

				return result;
			}

			#pragma warning disable IDE0072 // Populate switch
			/// <summary>Creates transition parts for numeric text changes that keep the same tokenized structure.</summary>
			/// <param name="oldTokens">The tokenized old text.</param>
			/// <param name="newTokens">The tokenized new text.</param>
			/// <param name="numericTokenPairs">The validated numeric token pairs.</param>
			/// <returns>The transition parts, or an empty array if the texts are not shape-compatible.</returns>
			internal static AnimatedTextPresenter.TextTransitionPart[] CreateNumericTextTransitionParts(
				IReadOnlyList<AnimatedTextPresenter.NumericTransitionModel.TextTransitionToken> oldTokens,
				IReadOnlyList<AnimatedTextPresenter.NumericTransitionModel.TextTransitionToken> newTokens,
				IReadOnlyList<AnimatedTextPresenter.NumericTransitionModel.NumericTextTokenPair> numericTokenPairs)
			{
				// An empty result means the texts cannot share a structure, and callers read it as
				// failure.
				if (oldTokens.Count != newTokens.Count || numericTokenPairs.Count == 0)
					return [];

				List<AnimatedTextPresenter.TextTransitionPart> parts = new();
				int nextNumericTokenPairIndex = 0;

				for (int i = 0; i < oldTokens.Count; i++)
				{
					TextTransitionToken oldToken = oldTokens[i];
					TextTransitionToken newToken = newTokens[i];
					if (oldToken.IsNumeric != newToken.IsNumeric)
						return [];

					if (!oldToken.IsNumeric)
					{
						// Non-numeric tokens must match exactly. Only numeric tokens may differ.
						if (!StringComparer.Ordinal.Equals(oldToken.Text, newToken.Text))
							return [];

						parts.Add(new(oldToken.Text, newToken.Text, oldToken.StartIndex, newToken.StartIndex));
						continue;
					}

					if (nextNumericTokenPairIndex >= numericTokenPairs.Count)
						return [];

					NumericTextTokenPair numericTokenPair = numericTokenPairs[nextNumericTokenPairIndex++];
					// The pairs must have been built from these same token instances in the same
					// order, which is checked by reference.
					if (!ReferenceEquals(numericTokenPair.OldToken, oldToken.NumericToken) || !ReferenceEquals(numericTokenPair.NewToken, newToken.NumericToken))
						return [];

					// Digit pairs come first, from most to least significant, then decoration
					// pairs ordered by part kind. The pair index stored is the one just consumed.
					foreach (NumericTextTokenPartPair partPair in numericTokenPair.DigitPartPairs.Concat(numericTokenPair.DecorationPartPairs)
						.OrderBy(static x => x.DigitPlace.HasValue ? 0 : 1)
						.ThenBy(static x => x.DigitPlace.HasValue ? -x.DigitPlace.GetValueOrDefault() : 0)
						.ThenBy(static x => x.OldPart?.Kind ?? x.NewPart.GetValueOrDefault().Kind))
						parts.Add(new(nextNumericTokenPairIndex - 1, numericTokenPair, partPair));
				}

				// Any unconsumed pair means the token lists and the pair list went out of step, so
				// the whole result is discarded.
				return nextNumericTokenPairIndex == numericTokenPairs.Count ? parts.ToArray() : [];
			}
			#pragma warning restore IDE0072 // Populate switch

			/// <summary>Gets the digit parts of the supplied numeric token keyed by magnitude index.</summary>
			/// <param name="token">The numeric token to inspect.</param>
			/// <returns>The digit parts keyed by magnitude index.</returns>
			private static Dictionary<int, NumericTextTokenPart> GetDigitPartMap(NumericTextToken token)
			{
				Dictionary<int, NumericTextTokenPart> result = new();
				// Integer digits are keyed from IntegerDigits.Length - 1 down to 0, and fractional
				// digits from -1 downward. This lets digits of the same place value pair up across
				// tokens whose integer lengths differ.
				int integerIndex = token.IntegerDigits.Length - 1;
				int fractionIndex = -1;
				bool isFractionalPart = false;

				foreach (NumericTextTokenPart part in token.Parts)
				{
					if (part.Kind == NumericTextTokenPartKind.DecimalSeparator)
						isFractionalPart = true;
					else if (part.Kind == NumericTextTokenPartKind.Digit)
					{
						int index = isFractionalPart ? fractionIndex-- : integerIndex--;
						// Add throws on a duplicate key. That would happen if the Digit parts
						// outnumbered the integer digits before the separator.
						result.Add(index, part);
					}
				}

				return result;
			}

			/// <summary>Tokenizes text that contains numeric content.</summary>
			/// <param name="text">The text to tokenize.</param>
			/// <param name="culture">The culture that supplies digits and numeric formatting symbols.</param>
			/// <returns>The tokenized text.</returns>
			internal static IReadOnlyList<TextTransitionToken> TokenizeNumericText(string text, CultureInfo culture)
				=> new NumericTextTokenizer(culture).EnumerateTextTransitionTokens(text);

			/// <summary>Attempts to create transition parts for numeric text changes that keep the same tokenized shape.</summary>
			/// <param name="oldText">The old text value.</param>
			/// <param name="newText">The new text value.</param>
			/// <param name="culture">The culture that supplies numeric formatting symbols.</param>
			/// <param name="parts">The resulting transition parts.</param>
			/// <returns>True if a numeric-aware transition was created; otherwise, false.</returns>
			internal static bool TryCreateNumericTextTransitionParts(
				string oldText,
				string newText,
				CultureInfo culture,
				out AnimatedTextPresenter.TextTransitionPart[] parts)
			{
				NumericTextTokenizer tokenizer = new(culture);
				IReadOnlyList<TextTransitionToken> oldTokens = tokenizer.EnumerateTextTransitionTokens(oldText);
				IReadOnlyList<TextTransitionToken> newTokens = tokenizer.EnumerateTextTransitionTokens(newText);
				if (!TryCreateNumericTextTokenPairs(oldTokens, newTokens, out IReadOnlyList<NumericTextTokenPair> numericTokenPairs))
				{
					parts = [];
					return false;
				}

				parts = CreateNumericTextTransitionParts(oldTokens, newTokens, numericTokenPairs);
				// An empty part list is treated as no numeric transition, even when the tokens
				// paired successfully.
				return parts.Length > 0;
			}

			/// <summary>Resolves an automatic end direction using a two-state auto resolver.</summary>
			/// <param name="direction">The scalar transition direction.</param>
			/// <param name="automaticDirection">The automatic end direction used when direction is auto.</param>
			/// <returns>The resolved scalar transition direction.</returns>
			internal static AnimatedTextPresenterTransitionDirection ResolveTransitionDirection(AnimatedTextPresenterTransitionDirection direction, AnimatedTextPresenterTransitionDirection automaticDirection = AnimatedTextPresenterTransitionDirection.Up) => direction switch
			{
				AnimatedTextPresenterTransitionDirection.Auto => automaticDirection == AnimatedTextPresenterTransitionDirection.Down ? AnimatedTextPresenterTransitionDirection.Down : AnimatedTextPresenterTransitionDirection.Up,
				AnimatedTextPresenterTransitionDirection.Down => AnimatedTextPresenterTransitionDirection.Down,
				_ => AnimatedTextPresenterTransitionDirection.Up,
			};

			/// <summary>Attempts to create numeric value conversions for numeric text changes.</summary>
			/// <param name="oldTokens">The tokenized old text.</param>
			/// <param name="newTokens">The tokenized new text.</param>
			/// <param name="numericTokenPairs">The resulting numeric token pairs.</param>
			/// <returns>True if numeric token pairs were created; otherwise, false.</returns>
			internal static bool TryCreateNumericTextTokenPairs(
				IReadOnlyList<TextTransitionToken> oldTokens,
				IReadOnlyList<TextTransitionToken> newTokens,
				out IReadOnlyList<NumericTextTokenPair> numericTokenPairs)
			{
				numericTokenPairs = [];
				if (oldTokens.Count != newTokens.Count)
					return false;

				List<NumericTextTokenPair> pairs = new();
				for (int i = 0; i < oldTokens.Count; i++)
				{
					TextTransitionToken oldToken = oldTokens[i];
					TextTransitionToken newToken = newTokens[i];
					if (oldToken.IsNumeric != newToken.IsNumeric)
						return false;

					if (!oldToken.IsNumeric)
					{
						if (!StringComparer.Ordinal.Equals(oldToken.Text, newToken.Text))
							return false;
					}
					else
					{
						NumericTextToken oldNumericToken = oldToken.NumericToken;
						NumericTextToken newNumericToken = newToken.NumericToken;
						// Digits from different families cannot roll into each other, so the
						// numeric path is refused.
						if (oldNumericToken.DigitFamily != newNumericToken.DigitFamily)
							return false;

						pairs.Add(new(
							oldNumericToken,
							newNumericToken,
							GetDigitPartPairs(oldNumericToken, newNumericToken),
							GetDecorationPartPairs(oldNumericToken, newNumericToken),
							GetValueTrend(oldNumericToken, newNumericToken)));
					}
				}

				// Text without any numeric token gets no numeric transition.
				if (pairs.Count == 0)
					return false;

				numericTokenPairs = pairs;
				return true;
			}

			#endregion
		}
	}
}
