using System;
using Avalonia;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents options to configure user prompt windows.
/// </summary>
public class UserPromptWindowOptions
{
	/// <summary>
	/// Gets or sets whether the window can be resized.
	/// </summary>
	public bool? CanResize { get; set; }
	
	/// <summary>
	/// Gets or sets how the window is chromed with decorations.
	/// </summary>
	public ChromedDecorations? ChromedDecorations { get; set; }

	/// <summary>
	/// Gets or sets a callback action that initializes a created window prior to being shown.
	/// </summary>
	public Action<UserPromptWindow>? InitializeAction { get; set; }

	/// <summary>
	/// Gets or sets the prompt window owner.
	/// </summary>
	public Window? Owner { get; set; }

	/// <summary>
	/// Gets or sets the title of the window.
	/// </summary>
	public string? Title { get; set; }
}
