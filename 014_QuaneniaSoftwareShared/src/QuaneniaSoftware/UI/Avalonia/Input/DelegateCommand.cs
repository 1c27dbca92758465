using System.Windows.Input;

namespace QuaneniaSoftware.UI.Avalonia.Input;

/// <summary>
/// A command that runs delegates with a typed parameter.
/// </summary>
/// <typeparam name="T">The type of the command parameter.</typeparam>
public class DelegateCommand<T> : ICommand {

	private readonly Action<T> execute;
	private readonly Func<T, bool>? canExecute;

	/// <summary>Initializes a new instance of the <see cref="DelegateCommand{T}"/> class.</summary>
	/// <param name="execute">Runs the command.</param>
	/// <param name="canExecute">Tells whether the command can run; <c>null</c> means always.</param>
	public DelegateCommand(Action<T> execute, Func<T, bool>? canExecute = null) {
		this.execute = execute;
		this.canExecute = canExecute;
	}

	/// <inheritdoc/>
	public event EventHandler? CanExecuteChanged;

	/// <summary>Returns whether the command can run with the parameter; a parameter that is not a <typeparamref name="T"/> cannot.</summary>
	public bool CanExecute(object? parameter) => TryConvert(parameter, out var value) && (this.canExecute?.Invoke(value) ?? true);

	/// <summary>Runs the command with the parameter when it can run.</summary>
	public void Execute(object? parameter) {
		if (this.CanExecute(parameter) && TryConvert(parameter, out var value))
			this.execute(value);
	}

	/// <summary>Raises <see cref="CanExecuteChanged"/>.</summary>
	public void RaiseCanExecuteChanged() => this.CanExecuteChanged?.Invoke(this, EventArgs.Empty);

	private static bool TryConvert(object? parameter, out T value) {
		if (parameter is T typed) {
			value = typed;
			return true;
		}
		value = default!;
		return parameter is null && default(T) is null;
	}
}
