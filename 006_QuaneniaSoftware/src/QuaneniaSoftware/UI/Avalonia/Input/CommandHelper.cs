using System.Windows.Input;

namespace QuaneniaSoftware.UI.Avalonia.Input {
	/// <summary>Contains a helper class for implementing <see cref="ICommand" /> behavior.</summary>
	internal static class CommandHelper {

		/// <summary>Determines whether the specified command can execute.</summary>
		/// <param name="command">The command.</param>
		/// <param name="commandParameter">The command parameter.</param>
		/// <returns><see langword="true" /> if the command can execute; otherwise, <see langword="false" />.</returns>
		public static bool CanExecute(ICommand? command, object? commandParameter) {
			// A missing command reports true, so callers treat it as always available.
			if (command == null)
				return true;
			else
				return command.CanExecute(commandParameter);
		}

		/// <summary>Invokes the specified command.</summary>
		/// <param name="command">The command.</param>
		/// <param name="commandParameter">The command parameter.</param>
		/// <param name="operation">The <see cref="CommandOperation" /> to perform.</param>
		/// <returns><see langword="true" /> if the command could execute; otherwise, <see langword="false" />.</returns>
		public static bool Invoke(ICommand? command, object? commandParameter, CommandOperation operation) {
			// Unlike CanExecute, a null command returns false here, and CanExecute gates preview
			// and cancel-preview as well as execution.
			if (command != null && command.CanExecute(commandParameter)) {
				switch (operation) {
					case CommandOperation.Preview:
						// Commands that are not IPreviewableCommand fall through to false for both
						// preview operations.
						if (command is IPreviewableCommand previewCommand) {
							previewCommand.Preview(commandParameter);
							return true;
						}
						break;

					case CommandOperation.CancelPreview:
						if (command is IPreviewableCommand cancelPreviewCommand) {
							cancelPreviewCommand.CancelPreview(commandParameter);
							return true;
						}
						break;

					case CommandOperation.Execute:
						command.Execute(commandParameter);
						return true;
				}
			}

			return false;
		}
	}

}
