namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies the type of transition animation.
/// </summary>
public enum AnimatedTextPresenterTransitionMode
{
	/// <summary>
	/// The content slides up or down to indicate a transition.
	/// </summary>
	Roll,

	/// <summary>
	/// The content fades between the old and new values.
	/// </summary>
	Fade,
}
