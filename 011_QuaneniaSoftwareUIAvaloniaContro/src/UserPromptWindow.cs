using System;
using System.Linq;
using System.Threading.Tasks;
using QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>A dialog window that hosts a <see cref="UserPromptControl" />; the desktop path of <see cref="UserPromptBuilder.Show" />.</summary>
public class UserPromptWindow : Window
{
	/// <summary>The hosted prompt.</summary>
	private readonly UserPromptControl _prompt;

	/// <summary>Whether the window is already closing.</summary>
	private bool _isClosing;

	/// <summary>Initializes a new instance of the <see cref="UserPromptWindow" /> class.</summary>
	/// <param name="prompt">The prompt to host.</param>
	private UserPromptWindow(UserPromptControl prompt)
	{
		_prompt = prompt;
		Content = prompt;
		SizeToContent = SizeToContent.WidthAndHeight;
		WindowStartupLocation = WindowStartupLocation.CenterOwner;
		ShowInTaskbar = false;
		CanMinimize = false;
		CanMaximize = false;

		// A response from a button closes the window.
		prompt.PropertyChanged += (sender, e) =>
		{
			if (e.Property == UserPromptControl.ResultProperty && e.NewValue is not null && !_isClosing)
				Close();
		};
	}

	/// <inheritdoc />
	protected override Type StyleKeyOverride => typeof(Window);

	/// <summary>Gets the window that owns a prompt when none is given: the active window of the desktop application, else its main window.</summary>
	/// <param name="hint">An object that may help to find the owner; unused.</param>
	/// <returns>The owner window, or <see langword="null" /> outside a desktop application.</returns>
	public static Window? GetDefaultOwner(object? hint)
	{
		if (Application.Current?.ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime desktop)
			return null;
		return desktop.Windows.FirstOrDefault(x => x.IsActive) ?? desktop.MainWindow;
	}

	/// <summary>Shows the prompt in a modal window and completes with the prompt's result.</summary>
	/// <param name="prompt">The prompt.</param>
	/// <param name="options">The window options.</param>
	/// <returns>The <see cref="MessageBoxResult" />.</returns>
	public static async Task<MessageBoxResult> ShowDialog(UserPromptControl prompt, UserPromptWindowOptions options)
	{
		var window = new UserPromptWindow(prompt)
		{
			Title = UserPromptBuilder.ResolveTitle(options.Title, prompt.StandardStatusIcon) ?? string.Empty,
		};
		if (options.CanResize.HasValue)
			window.CanResize = options.CanResize.Value;
		window.WindowDecorations = (options.ChromedDecorations ?? UserPromptBuilder.DefaultDialogChromedDecorations) switch
		{
			ChromedDecorations.None => WindowDecorations.None,
			ChromedDecorations.TitleBarOnlyPreferred when string.IsNullOrEmpty(window.Title) => WindowDecorations.BorderOnly,
			_ => WindowDecorations.Full,
		};
		options.InitializeAction?.Invoke(window);

		var owner = options.Owner ?? GetDefaultOwner(null);
		if (owner is not null && owner != window)
		{
			await window.ShowDialog(owner);
		}
		else
		{
			// Without an owner there is no modal parent, so the window is shown on its own until it closes.
			var closed = new TaskCompletionSource();
			window.Closed += (sender, e) => closed.TrySetResult();
			window.Show();
			await closed.Task;
		}

		return prompt.ResultResolved ?? MessageBoxResult.None;
	}

	/// <inheritdoc />
	protected override void OnOpened(EventArgs e)
	{
		base.OnOpened(e);
		_prompt.DetectAndFocusDefaultButton();
	}

	/// <inheritdoc />
	protected override void OnKeyDown(KeyEventArgs e)
	{
		if (e.Key == Key.Escape && _prompt.IsCloseAllowed)
		{
			e.Handled = true;
			Close();
			return;
		}
		base.OnKeyDown(e);
	}

	/// <inheritdoc />
	protected override void OnClosing(WindowClosingEventArgs e)
	{
		// Closing without a response reports the close result, when the prompt allows closing;
		// a response that a Responding handler cancels keeps the window open.
		_isClosing = true;
		if (_prompt.Result is null && _prompt.IsCloseAllowed)
			_prompt.Result = _prompt.CloseResult.GetValueOrDefault();
		e.Cancel |= _prompt.Result is null;
		_isClosing = !e.Cancel;
		base.OnClosing(e);
	}

	/// <inheritdoc />
	protected override AutomationPeer OnCreateAutomationPeer()
		=> new UserPromptWindowAutomationPeer(this);
}
