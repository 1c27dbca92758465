using System.Collections.Generic;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>Provides extension methods for the message box enumerations.</summary>
public static class MessageBoxExtensions
{
	/// <summary>The results of the standard buttons, in display order.</summary>
	private static readonly MessageBoxResult[] StandardButtonResults =
	[
		MessageBoxResult.OK, MessageBoxResult.Yes, MessageBoxResult.No, MessageBoxResult.Abort, MessageBoxResult.Retry,
		MessageBoxResult.Ignore, MessageBoxResult.Cancel, MessageBoxResult.Close, MessageBoxResult.Help,
	];

	/// <summary>Gets the button text for the specified result, with an underscore before the access key.</summary>
	/// <param name="result">The result.</param>
	/// <returns>The button text, or <see langword="null" /> for results that have no standard button.</returns>
	public static string? ToUIButtonText(this MessageBoxResult result)
		=> result is MessageBoxResult.None or MessageBoxResult.CustomButton ? null : "_" + result;

	/// <summary>Gets the results of the buttons in the specified button set, in display order.</summary>
	/// <param name="buttons">The button set.</param>
	/// <returns>The results of the set buttons.</returns>
	public static IEnumerable<MessageBoxResult> ToResults(this MessageBoxButtons buttons)
	{
		foreach (var result in StandardButtonResults)
		{
			if (buttons.HasFlag((MessageBoxButtons)result))
				yield return result;
		}
	}
}
