using global::Avalonia.Animation.Easings;

namespace QuaneniaSoftware.UI.Avalonia.Animation;

/// <summary>
/// The durations and easings of the suite's animations.
/// </summary>
public class AnimationSettings {

	/// <summary>Gets the settings.</summary>
	public static AnimationSettings Instance { get; } = new AnimationSettings();

	/// <summary>Gets the duration of a change that is not animated.</summary>
	public TimeSpan InstantDuration { get; } = TimeSpan.Zero;

	/// <summary>Gets the duration of an element entering.</summary>
	public TimeSpan StandardEnterDuration { get; } = TimeSpan.FromMilliseconds(250);

	/// <summary>Gets the duration of an element leaving.</summary>
	public TimeSpan StandardExitDuration { get; } = TimeSpan.FromMilliseconds(150);

	/// <summary>Gets the duration of an element moving.</summary>
	public TimeSpan StandardMoveDuration { get; } = TimeSpan.FromMilliseconds(250);

	/// <summary>Gets the duration of an emphasized element entering.</summary>
	public TimeSpan EmphasizedEnterDuration { get; } = TimeSpan.FromMilliseconds(400);

	/// <summary>Gets the duration of an emphasized element moving.</summary>
	public TimeSpan EmphasizedMoveDuration { get; } = TimeSpan.FromMilliseconds(400);

	/// <summary>Gets the duration of a value change.</summary>
	public TimeSpan ValueChangeDuration { get; } = TimeSpan.FromMilliseconds(200);

	/// <summary>Gets the easing of an element entering.</summary>
	public Easing StandardEnterEasing { get; } = new CubicEaseOut();

	/// <summary>Gets the easing of an element leaving.</summary>
	public Easing StandardExitEasing { get; } = new CubicEaseIn();

	/// <summary>Gets the easing of an element moving.</summary>
	public Easing StandardMoveEasing { get; } = new CubicEaseInOut();

	/// <summary>Gets the easing of a value change.</summary>
	public Easing ValueChangeEasing { get; } = new CubicEaseOut();
}
