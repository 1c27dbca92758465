using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>Provides data for the <see cref="UserPromptControl.Responding" /> event.</summary>
public class UserPromptResponseEventArgs : EventArgs
{
	/// <summary>Gets or sets the response, which a handler may replace.</summary>
	public object? Response { get; set; }

	/// <summary>Gets or sets a value indicating whether the response is cancelled, which keeps the prompt open.</summary>
	public bool Cancel { get; set; }
}
