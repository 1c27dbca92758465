using System;
using System.Linq;
using System.Text.RegularExpressions;
using SourceKeyGesture = Avalonia.Input.KeyGesture;
using SystemCommand = System.Windows.Input.ICommand;

#nullable enable

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
	/// <summary>
	/// Provides a default implementation of a label generator.
	/// </summary>
	public class LabelGenerator : ILabelGenerator
	{
		#region Private Fields

		/// <summary>
		/// A token that is all lowercase or all uppercase, such as "home" or "HOME", becomes
		/// "Home".
		/// </summary>
		private static readonly Regex _regexFlatToken = new(@"^(?:[a-z]+|[A-Z]+)$", RegexOptions.Compiled);
		/// <summary>
		/// Keys with spaces, dots or non-ASCII letters are returned unchanged as the label.
		/// </summary>
		private static readonly Regex _regexIsTokenizable = new(@"^[a-z0-9_-]+$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		private static readonly Regex _regexCapitalToSpaceCapital = new(@"((?<=[a-z0-9])(?:[A-Z])|(?<=[a-zA-Z])(?:[0-9]))", RegexOptions.Compiled);
		private static readonly Regex _regexDoubleCapital = new(@"(?<=[A-Z]+)([A-Z])(?![A-Z]|$)", RegexOptions.Compiled);

		#endregion

		#region Public Methods
		
		/// <summary>
		/// Returns a label for the specified command.
		/// </summary>
		/// <param name="command">The command to get the label for.</param>
		/// <returns>Either the label or <c>null</c> if one could not be generated.</returns>
		public virtual string? FromCommand(SystemCommand command)
		{
			return null;
		}
		
		/// <summary>
		/// Generates a label from the specified key.
		/// </summary>
		/// <param name="key">The key to get the label for.</param>
		/// <returns>Either the label or <c>null</c> if one could not be generated.</returns>
		public virtual string? FromKey(string? key)
		{
			// Try to generate a label from the provided key
			if (string.IsNullOrWhiteSpace(key))
				return null;

			// Don't label keys that contain non-token characters
			if (!_regexIsTokenizable.IsMatch(key))
				return key;

			// Handle keys that are "leading-dash-separated" value or that are delimited with a dash or underscore
			//
			// ex: MyTab-Home, MyTab-My-Home, My-Tab-Home, MyTab_Home
			var segments = key.Split(new[] { '-', '_' }, StringSplitOptions.RemoveEmptyEntries);
			// Each segment's case is normalized separately, so "MyTab-Home" becomes "Mytab Home",
			// not "My Tab Home".
			if (segments.Length > 1)
				return string.Join(" ", segments.Select(MakeLowerCase));
			
			// Handle flat tokens
			//
			// ex: MyTab, Home
			if (_regexFlatToken.IsMatch(key))
				return MakeLowerCase(key);
			
			// Handle PascalCase string that has not been delimited
			//
			// ex: MyTabHome, HomeOne
			var result = CapitalizeFirstLetter(key) ?? string.Empty;
			// Inserts a space before an uppercase letter after a lowercase letter or digit, and
			// before a digit after a letter. For example, "MyTab2" becomes "My Tab 2".
			result = _regexCapitalToSpaceCapital.Replace(result, @" $1");
			// Splits acronym runs from the next word. For example, "XMLFile" becomes "XML File",
			// while a trailing run such as "XML" stays whole.
			result = string.Join(" ", result.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(w => _regexDoubleCapital.Replace(w?.Trim() ?? string.Empty, @" $1")));
			return result;
		}
		
		#endregion
		
		#region Private Methods

		/// <summary>
		/// Capitalizes the first letter of a string.
		/// </summary>
		/// <param name="text">The text to use.</param>
		/// <returns>The string with the first letter capitalized.</returns>
		private static string? CapitalizeFirstLetter(string? text)
		{
			// Unlike MakeLowerCase, the rest of the text keeps its casing, so acronyms survive.
			var length = text?.Length ?? 0;
			if (length is 1)
				return text!.ToUpper();
			if (length > 1)
				return text![0].ToString().ToUpper() + text.Substring(1);
			return text;
		}

		/// <summary>
		/// Makes the first letter uppercase and the remaining letters lowercase.
		/// </summary>
		/// <param name="text">The text to use.</param>
		/// <returns>The transformed string.</returns>
		private static string? MakeLowerCase(string? text)
		{
			var length = text?.Length ?? 0;
			if (length is 1)
				return text!.ToUpper();
			if (length > 1)
				return text![0].ToString().ToUpper() + text!.Substring(1).ToLower();
			return text;
		}

		#endregion
	}
}
