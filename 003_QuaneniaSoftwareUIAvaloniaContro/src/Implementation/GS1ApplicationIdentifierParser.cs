/*
 * Converts GS1 element strings from parenthesized form into raw form. The regex pulls out each
 * application identifier with its data, and BuildRawValue joins them. A group separator goes after
 * a non-final element unless its identifier has a known fixed length that its data matches. Input
 * shorter than three characters, or not starting with '(' and containing ')', is returned
 * unchanged.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

internal static class GS1ApplicationIdentifierParser
{
	public const char GroupSeparator = '\x1D';

	/// <summary>
	/// Group 1 is the 2–4 digit identifier and group 2 is the data up to the next parenthesis.
	/// </summary>
	private static readonly Regex appIdentifierRegEx = new(@"\((\d{2,4})\)([^()]*)", RegexOptions.Compiled);

	private static readonly Dictionary<string, int> overrides = new()
	{
		["00"]  = 18,
		["01"]  = 14,
		["02"]  = 14,
		["03"]  = 14,
		["11"]  = 6,
		["12"]  = 6,
		["13"]  = 6,
		["15"]  = 6,
		["16"]  = 6,
		["17"]  = 6,
		["20"]  = 2,
		["410"] = 13,
		["411"] = 13,
		["412"] = 13,
		["413"] = 13,
		["414"] = 13,
		["415"] = 13,
		["416"] = 13,
		["417"] = 13,
	};

	private static string BuildRawValue(List<AIData> elements)
	{
		var sb = new StringBuilder();

		for (var i = 0; i < elements.Count; i++)
		{
			var element = elements[i];
			sb.Append(element.AI);
			sb.Append(element.Data);

			if (i < elements.Count - 1)
			{
				var fixedLength = GetFixedDataLength(element.AI);
				// For example, (01)12345678901231(10)ABC gives 011234567890123110ABC with no
				// separator, because the data for AI 01 has exactly 14 characters.
				if (fixedLength < 0 || element.Data.Length != fixedLength)
					sb.Append(GroupSeparator);
			}
		}

		return sb.ToString();
	}

	private static int GetFixedDataLength(string ai)
	{
		if (overrides.TryGetValue(ai, out var length))
			return length;

		if (ai.Length == 4 && ai[0] == '3' && ai[1] >= '1' && ai[1] <= '6')
			return 6;

		// A value of -1 marks variable length, so a separator always follows that element.
		return -1;
	}

	public static string GetRawValue(string value)
	{
		if (!GS1ApplicationIdentifierParser.IsParentheticalFormat(value))
			return value;

		return BuildRawValue(GS1ApplicationIdentifierParser.ParseApplicationIdentifiers(value));
	}

	public static bool IsParentheticalFormat(string value)
		=> value.Length > 2 && value[0] == '(' && value.Contains(')');

	public static List<AIData> ParseApplicationIdentifiers(string value)
	{
		var result = new List<AIData>();

		foreach (Match match in appIdentifierRegEx.Matches(value))
			result.Add(new(match.Groups[1].Value, match.Groups[2].Value));

		return result;
	}

	public record AIData(string AI, string Data);
}
