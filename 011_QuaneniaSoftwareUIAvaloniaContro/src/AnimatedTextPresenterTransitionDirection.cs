namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies the direction for transition animations.
/// </summary>
public enum AnimatedTextPresenterTransitionDirection
{
	/// <summary>
	/// Automatically determined based on the transition.
	/// </summary>
	Auto,

	/// <summary>
	/// The content is animating upward.
	/// </summary>
	Up,

	/// <summary>
	/// The content is animating downward.
	/// </summary>
	Down,
}
