namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides event data for the <see cref="KeyTipService.KeyTipInvokedEvent"/> routed event.
/// </summary>
public class KeyTipInvokedEventArgs : RoutedEventArgs
{
	private bool canRestoreFocus;
	private Action? popScopeAction;
	private InputElement? targetScope;

	/// <summary>
	/// Initializes a new instance of the <see cref="KeyTipInvokedEventArgs"/> class.
	/// </summary>
	public KeyTipInvokedEventArgs()
	{
		// The routed event is preset, so instances can be raised without the caller assigning
		// RoutedEvent.
		RoutedEvent = KeyTipService.KeyTipInvokedEvent;
	}

	/// <summary>
	/// Gets or sets a value indicating whether the focus can be restored.
	/// </summary>
	public bool CanRestoreFocus
	{
		// Defaults to false, so focus is not restored unless a handler opts in.
		get => canRestoreFocus;
		set => canRestoreFocus = value;
	}

	/// <summary>
	/// Gets or sets the <see cref="Action"/> to pop the scope.
	/// </summary>
	public Action? PopScopeAction
	{
		// Null means there is no scope to pop.
		get => popScopeAction;
		set => popScopeAction = value;
	}

	/// <summary>
	/// Gets or sets the target scope.
	/// </summary>
	public InputElement? TargetScope
	{
		get => targetScope;
		set => targetScope = value;
	}
}
