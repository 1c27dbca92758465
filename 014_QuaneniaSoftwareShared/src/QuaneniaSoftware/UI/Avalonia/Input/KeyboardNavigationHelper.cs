namespace QuaneniaSoftware.UI.Avalonia.Input;

/// <summary>
/// Finds keyboard navigation targets within a scope.
/// </summary>
public static class KeyboardNavigationHelper {

	/// <summary>Returns the element that keyboard navigation in the direction reaches from the element within the scope, or <c>null</c>.</summary>
	public static IInputElement? GetNext(IInputElement element, NavigationDirection direction, Visual scope) =>
		TopLevel.GetTopLevel(scope)?.FocusManager?.FindNextElement(direction, new FindNextElementOptions { FocusedElement = element, SearchRoot = scope as InputElement });
}
