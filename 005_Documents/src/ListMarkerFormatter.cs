/*
 * Works out the left inset a list needs for its markers by building the widest marker text the
 * list can show and measuring it with FormattedText. Bullet styles measure their glyph for the
 * nesting level. Decimal and Latin styles format the last item position. Roman styles pick a
 * representative value from the item range and format that. Any other style falls back to a disc
 * bullet.
 */
using System;
using System.Text;
using Avalonia;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Media;

/// <summary>
/// Measurement helpers that size the inset needed for list markers.
/// </summary>
internal sealed partial class ListMarkerFormatter
{
    private ListMarkerFormatter()
    {
    }

    /// <summary>
    /// Same as GetMarkerThickness at nesting level 0.
    /// </summary>
    internal static Thickness GetThickness(List list, double typicalDigitWidth)
    {
        return ListMarkerFormatter.GetMarkerThickness(list, typicalDigitWidth, 0);
    }

    /// <summary>
    /// Calculates the left inset needed to accommodate list markers.
    /// </summary>
    /// <param name="list">The list to calculate inset for.</param>
    /// <param name="typicalDigitWidth">The typical width of a single digit.</param>
    /// <param name="nestingLevel">The nesting level of the list.</param>
    /// <returns>The calculated thickness for the left inset.</returns>
    internal static Thickness GetMarkerThickness(List list, double typicalDigitWidth, int nestingLevel)
    {
        // Rounds the marker width plus one and a half digits of space down to whole digit widths,
        // then adds one more digit. For example, a 10 wide marker with 8 wide digits gives (10 +
        // 12) / 8 = 2.75, truncated to 2, plus 1, for a 24 left inset.
        int widthInset = (int)((ListMarkerFormatter.GetRepresentativeMarkerWidth(list, nestingLevel) + typicalDigitWidth * 1.5) / typicalDigitWidth) + 1;
        return new Thickness(widthInset * typicalDigitWidth, 0, 0, 0);
    }

    /// <summary>
    /// Measures the worst-case marker string: the bullet glyph for shape lists, the widest
    /// counter for counting lists, and a disc bullet otherwise.
    /// </summary>
    private static double GetRepresentativeMarkerWidth(List list, int nestingLevel)
    {
        var markerText = "";

        if (ListMarkerFormatter.IsShapeMarker(list.MarkerStyle))
        {
            markerText = BulletGlyphs.GetBulletGlyph(list.MarkerStyle, nestingLevel);
        }
        else if (ListMarkerFormatter.IsCountingMarker(list.MarkerStyle))
        {
            var firstItemPosition = list.StartIndex;
            var itemCount = list.ListItems.Count;
            // The last position is first + count - 1, or the start itself for an empty list; if
            // the sum would pass int.MaxValue it saturates there. For example, start 1 with 5
            // items gives 5.
            var lastItemPosition = (int.MaxValue - itemCount < firstItemPosition)
                ? int.MaxValue
                : (itemCount == 0 ? firstItemPosition : firstItemPosition + itemCount - 1);

            // Decimal and Latin styles measure the last item's marker, which has the most digits;
            // Roman styles need the whole range, because a larger Roman number is not always a
            // longer one.
            markerText = list.MarkerStyle switch
            {
                TextMarkerStyle.Decimal => ListMarkerFormatter.GetMarkerString(lastItemPosition, false, ListMarkerFormatter.DecimalDigitTable),
                TextMarkerStyle.LowerLatin => ListMarkerFormatter.GetMarkerString(lastItemPosition, true, ListMarkerFormatter.LowerLatinDigitTable),
                TextMarkerStyle.UpperLatin => ListMarkerFormatter.GetMarkerString(lastItemPosition, true, ListMarkerFormatter.UpperLatinDigitTable),
                TextMarkerStyle.LowerRoman => ListMarkerFormatter.GetRomanMarkerString(firstItemPosition, lastItemPosition, false),
                TextMarkerStyle.UpperRoman => ListMarkerFormatter.GetRomanMarkerString(firstItemPosition, lastItemPosition, true),
                _ => ""
            };
        }
        else
        {
            markerText = BulletGlyphs.GetBulletGlyph(TextMarkerStyle.Disc, 0);
        }

        // Shapes the text with the list's culture, flow direction, typeface, size and brush, so
        // the width follows the list's text settings.
        return new FormattedText(
            markerText,
            TextFormattingHelper.GetCulture(list),
            list.FlowDirection,
            TextFormattingHelper.GetTypeface(list),
            list.FontSize,
            list.Foreground).Width;
    }

    private const char DecimalSeparator = '.';
    private const string DecimalDigitTable = "0123456789";
    private const string LowerLatinDigitTable = "abcdefghijklmnopqrstuvwxyz";
    private const string UpperLatinDigitTable = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    private const string MaxRomanUpper = "MMMDCCCLXXXVIII"; // 3888
    private const string MaxRomanLower = "mmmdccclxxxviii"; // 3888

    private static readonly string[][] RomanTable = new[]
    {
        new [] { "m??", "cdm", "xlc", "ivx" },
        new [] { "M??", "CDM", "XLC", "IVX" }
    };

    /// <summary>
    /// Values FindRepresentativeRomanValue snaps to when a list starts at 1: the remainder below
    /// 1000 is replaced by the largest entry not above it.
    /// </summary>
    private static readonly int[] RomanAnchorTable = new[]
    {
        1,
        2,
        3,
        8,
        18,
        28,
        38,
        88,
        188,
        288,
        388,
        888,
    };

    private static bool IsCountingMarker(TextMarkerStyle style)
    {
        return style == TextMarkerStyle.Decimal
               || style == TextMarkerStyle.LowerLatin
               || style == TextMarkerStyle.UpperLatin
               || style == TextMarkerStyle.LowerRoman
               || style == TextMarkerStyle.UpperRoman;
    }

    private static bool IsShapeMarker(TextMarkerStyle style)
    {
        return style == TextMarkerStyle.Disc
               || style == TextMarkerStyle.Circle
               || style == TextMarkerStyle.Square
               || style == TextMarkerStyle.Box;
    }

    /// <summary>
    /// Writes number in the given digit set followed by the separator; canCarry makes the numbering
    /// one-based with no zero digit, as the letter styles need.
    /// </summary>
    private static string GetMarkerString(int number, bool canCarry, string digits)
    {
        if (canCarry)
        {
            number--;
        }

        var radix = digits.Length;
        // Single-digit results return directly, e.g. 3 in decimal gives "3." and 1 in a..z gives
        // "a.".
        if (number < radix)
        {
            return string.Concat(digits[number], ListMarkerFormatter.DecimalSeparator);
        }

        var positions = 1;
        var nextRadix = canCarry ? 1 : 0;
        var carry = (long)radix;
        var carryPosition = (long)radix;

        // Counts positions: each step multiplies the weight by the radix and, when carrying, adds
        // the previous threshold; for 123 in decimal this runs twice and gives three positions.
        while (number >= carry)
        {
            carryPosition *= radix;
            carry = carryPosition + (carry * nextRadix);
            positions++;
        }

        var buffer = new char[positions + 1];
        buffer[^1] = ListMarkerFormatter.DecimalSeparator;

        // Fills digits right to left; subtracting nextRadix after each division gives the letter
        // sequence a..z, aa, so 27 (26 after the decrement) yields index 0 twice, "aa.".
        for (var indexFromEnd = buffer.Length - 2; indexFromEnd >= 0; indexFromEnd--)
        {
            number = Math.DivRem(number, radix, out var digitIndex) - nextRadix;
            buffer[indexFromEnd] = digits[digitIndex];
        }

        return new string(buffer);
    }

    private static string GetRomanMarkerString(int startNumber, int endNumber, bool isUpperRoman)
    {
        var canonicalValue = 0;

        // Any end past 3999 returns the fixed MaxRoman string instead of formatting the range.
        if (endNumber > 3999)
        {
            return isUpperRoman ? ListMarkerFormatter.MaxRomanUpper : ListMarkerFormatter.MaxRomanLower;
        }

        canonicalValue = ListMarkerFormatter.FindRepresentativeRomanValue(startNumber, endNumber);
        return ListMarkerFormatter.FormatRomanNumber(canonicalValue, isUpperRoman);
    }

    /// <summary>
    /// When the list starts at 1, thousands are kept and the remainder is snapped down to an
    /// anchor, so 1234 keeps 1000 and snaps 234 to 188, giving 1188. Any other start scans every
    /// number in the range and keeps the first whose upper-case form is longest.
    /// </summary>
    private static int FindRepresentativeRomanValue(int startNumber, int endNumber)
    {
        var representativeValue = 0;

        if (startNumber == 1)
        {
            var thousands = endNumber / 1000;
            endNumber %= 1000;

            for (var index = 0; index < ListMarkerFormatter.RomanAnchorTable.Length; index++)
            {
                if (endNumber == ListMarkerFormatter.RomanAnchorTable[index])
                {
                    representativeValue = endNumber;
                    break;
                }
                if (index >= ListMarkerFormatter.RomanAnchorTable.Length - 1 || endNumber < ListMarkerFormatter.RomanAnchorTable[index + 1])
                {
                    representativeValue = ListMarkerFormatter.RomanAnchorTable[index];
                    break;
                }
            }

            if (thousands > 0)
            {
                representativeValue = thousands * 1000 + representativeValue;
            }
        }
        else
        {
            var maxLength = 0;

            for (var candidate = startNumber; candidate <= endNumber; candidate++)
            {
                var representation = ListMarkerFormatter.FormatRomanNumber(candidate, true);

                if (representation.Length > maxLength)
                {
                    representativeValue = candidate;
                    maxLength = representation.Length;
                }
            }
        }

        return representativeValue;
    }

    /// <summary>
    /// Appends one decimal digit as Roman glyphs, where glyphs holds the one, five and ten symbols
    /// for that place. With "ivx", 4 gives "iv", 9 gives "ix", 7 gives "vii" and 3 gives "iii"; 0
    /// or out-of-range digits append nothing.
    /// </summary>
    private static void AddRomanToken(StringBuilder builder, int tensDigit, string glyphs)
    {
        if (tensDigit < 1 || tensDigit > 9)
        {
            return;
        }

        if (tensDigit == 4 || tensDigit == 9)
        {
            builder.Append(glyphs[0]);
        }
        if (tensDigit == 9)
        {
            builder.Append(glyphs[2]);
            return;
        }
        if (tensDigit >= 4)
        {
            builder.Append(glyphs[1]);
        }
        for (var remainder = tensDigit % 5; remainder > 0 && remainder < 4; remainder--)
        {
            builder.Append(glyphs[0]);
        }
    }
}
