using System.Windows.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// The title bar of a chromed window control: it holds the close command and asks for the window menu on a context request.
/// </summary>
public class ChromedTitleBar : TemplatedControl {

	/// <summary>Identifies the <see cref="CloseCommand"/> property.</summary>
	public static readonly StyledProperty<ICommand?> CloseCommandProperty =
		AvaloniaProperty.Register<ChromedTitleBar, ICommand?>(nameof(CloseCommand));

	/// <summary>Identifies the <see cref="MaximizeCommand"/> property.</summary>
	public static readonly StyledProperty<ICommand?> MaximizeCommandProperty =
		AvaloniaProperty.Register<ChromedTitleBar, ICommand?>(nameof(MaximizeCommand));

	/// <summary>Identifies the <see cref="MinimizeCommand"/> property.</summary>
	public static readonly StyledProperty<ICommand?> MinimizeCommandProperty =
		AvaloniaProperty.Register<ChromedTitleBar, ICommand?>(nameof(MinimizeCommand));

	/// <summary>Identifies the <see cref="RestoreCommand"/> property.</summary>
	public static readonly StyledProperty<ICommand?> RestoreCommandProperty =
		AvaloniaProperty.Register<ChromedTitleBar, ICommand?>(nameof(RestoreCommand));

	/// <summary>Gets or sets the command of the close button.</summary>
	public ICommand? CloseCommand {
		get => this.GetValue(CloseCommandProperty);
		set => this.SetValue(CloseCommandProperty, value);
	}

	/// <summary>Gets or sets the command of the maximize button.</summary>
	public ICommand? MaximizeCommand {
		get => this.GetValue(MaximizeCommandProperty);
		set => this.SetValue(MaximizeCommandProperty, value);
	}

	/// <summary>Gets or sets the command of the minimize button.</summary>
	public ICommand? MinimizeCommand {
		get => this.GetValue(MinimizeCommandProperty);
		set => this.SetValue(MinimizeCommandProperty, value);
	}

	/// <summary>Gets or sets the command of the restore button.</summary>
	public ICommand? RestoreCommand {
		get => this.GetValue(RestoreCommandProperty);
		set => this.SetValue(RestoreCommandProperty, value);
	}

	/// <summary>Occurs before the title bar's menu opens; handlers supply the menu or cancel it.</summary>
	public event EventHandler<MenuEventArgs>? MenuOpening;

	/// <summary>Initializes a new instance of the <see cref="ChromedTitleBar"/> class.</summary>
	public ChromedTitleBar() {
		this.AddHandler(ContextRequestedEvent, (_, e) => this.OnMenuRequested(e));
	}

	private void OnMenuRequested(ContextRequestedEventArgs e) {
		if (e.Handled)
			return;
		var args = new MenuEventArgs { Source = this };
		this.MenuOpening?.Invoke(this, args);
		if (!args.Cancel && args.Menu is { } menu) {
			menu.ShowAt(this, true);
			e.Handled = true;
		}
	}
}

/// <summary>
/// A popup whose child is wrapped in chrome; <see cref="ChromeChild"/> is the content inside the chrome.
/// </summary>
public class ChromedPopup : Popup {

	/// <summary>Gets the content inside the chrome: the child of the chrome decorator, or the popup's child when it has no chrome.</summary>
	public Control? ChromeChild => this.Child is Decorator chrome ? chrome.Child : this.Child;
}
