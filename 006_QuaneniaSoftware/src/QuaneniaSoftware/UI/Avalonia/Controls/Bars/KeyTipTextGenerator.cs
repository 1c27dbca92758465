using System.Collections.Generic;
using System.Text.RegularExpressions;
using Avalonia.Input;
using SourceKeyGesture = Avalonia.Input.KeyGesture;
using SystemCommand = System.Windows.Input.ICommand;

#nullable enable

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
	/// <summary>
	/// Provides a default implementation of a key tip generator.
	/// </summary>
	public class KeyTipTextGenerator : IKeyTipTextGenerator
	{
		#region Private Fields
		
		/// <summary>
		/// Each pattern captures the first character of a word, so the key tip is always a single
		/// character.
		/// </summary>
		private static readonly Regex _regexLower = new(@"\b(\p{Ll})", RegexOptions.Compiled);
		private static readonly Regex _regexOther = new(@"\b(\p{Lo})", RegexOptions.Compiled);
		private static readonly Regex _regexUpper = new(@"\b([\p{Lu}\d])", RegexOptions.Compiled);
		private static readonly Regex _regexDigit = new(@"^(\d{1,2})\b", RegexOptions.Compiled);
		private static readonly Regex _regexLowerNotSingle = new(@"\b(\p{Ll})(?=\w{2,})", RegexOptions.Compiled);
		private static readonly Regex _regexUpperNotSingle = new(@"\b([\p{Lu}\d])(?=\w{2,})", RegexOptions.Compiled);
		
		#endregion
		
		#region Private Properties
		
		/// <summary>
		/// Gets the regular expressions to attempt matching, in order.
		/// </summary>
		/// <returns>The regular expressions to attempt matching, in order.</returns>
		private static IEnumerable<Regex> GetMatchingPatterns()
		{
			// Order sets priority. A leading number of one or two digits comes first, then starts
			// of words of three or more characters, upper before lower, then any word start. For
			// example, "Go to Page" yields "P", and "a to" yields "A".
			yield return _regexDigit;
			yield return _regexUpperNotSingle;
			yield return _regexLowerNotSingle;
			yield return _regexUpper;
			yield return _regexLower;
			yield return _regexOther;
		}
		
		#endregion
		
		#region Public Methods
		
		/// <summary>
		/// Returns a key tip for the specified command.
		/// </summary>
		/// <param name="command">The command to get the key tip for.</param>
		/// <returns>Either the key tip or <c>null</c> if one could not be generated.</returns>
		public virtual string? FromCommand(SystemCommand command)
		{
			return null;
		}
		
		/// <summary>
		/// Returns a key tip for the specified key gesture.
		/// </summary>
		/// <param name="keyGesture">The key gesture to get the key tip for.</param>
		/// <returns>Either the key tip or <c>null</c> if one could not be generated.</returns>
		public virtual string? FromKeyGesture(SourceKeyGesture keyGesture)
		{
			var key = keyGesture?.Key.ToString();
			// Only keys whose enum name is one letter count, so F1, D1 and similar keys produce no
			// tip.
			if ((key is not null) && (key.Length is 1) && char.IsLetter(key[0]))
				return key[0].ToString();
			return null;
		}
		
		/// <summary>
		/// Generates a key tip from the specified label.
		/// </summary>
		/// <param name="label">The label to get the key tip for.</param>
		/// <returns>Either the key tip or <c>null</c> if one could not be generated.</returns>
		public virtual string? FromLabel(string? label)
		{
			if (string.IsNullOrWhiteSpace(label))
				return null;

			// Attempt to extract a key tip using an ordered group of regular expressions
			foreach (var pattern in GetMatchingPatterns())
			{
				var match = pattern.Match(label);
				if (match is not null && match.Success)
					return match.Groups[1].Value.ToUpper();
			}
			
			// Failed to generate a key tip
			return null;
		}
		
		#endregion
	}
}
