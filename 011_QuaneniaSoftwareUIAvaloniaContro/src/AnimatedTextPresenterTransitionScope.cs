namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies how the animation is applied to the content.
/// </summary>
public enum AnimatedTextPresenterTransitionScope
{
	/// <summary>
	/// Individual characters are animated.
	/// </summary>
	Character,
	
	/// <summary>
	/// Individual words are animated.
	/// </summary>
	Word,
	
	/// <summary>
	/// Entire lines are animated.
	/// </summary>
	Line,
}
