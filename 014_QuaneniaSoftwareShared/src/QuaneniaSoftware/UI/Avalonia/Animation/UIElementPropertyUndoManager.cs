using global::Avalonia.Animation;
using global::Avalonia.Animation.Easings;

namespace QuaneniaSoftware.UI.Avalonia.Animation;

/// <summary>
/// Sets property values on an element, animating from the current values; a new application stops the one still running.
/// </summary>
public class UIElementPropertyUndoManager {

	private CancellationTokenSource? running;

	/// <summary>
	/// Sets the setters' values on the target, animated from the current values over the duration after the delay.
	/// </summary>
	/// <param name="target">The element.</param>
	/// <param name="valueState">State passed along by the caller; not used by the animation.</param>
	/// <param name="setters">The properties and their new values.</param>
	/// <param name="duration">The length of the animation; zero sets the values at once.</param>
	/// <param name="easing">The easing of the animation.</param>
	/// <param name="delay">The time before the animation starts.</param>
	public void Apply(Animatable target, object? valueState, Setter[] setters, TimeSpan duration, Easing? easing, TimeSpan delay = default) {
		this.running?.Cancel();
		this.running = null;

		var animation = new global::Avalonia.Animation.Animation { Duration = duration, Delay = delay, Easing = easing ?? new LinearEasing(), FillMode = FillMode.Backward };
		var from = new KeyFrame { Cue = new Cue(0) };
		var to = new KeyFrame { Cue = new Cue(1) };
		foreach (var setter in setters) {
			from.Setters.Add(new Setter(setter.Property, target.GetValue(setter.Property)));
			to.Setters.Add(new Setter(setter.Property, setter.Value));
			// The local value is the end state; the animation shows the way there and then gives way to it.
			target.SetValue(setter.Property, setter.Value);
		}

		if (duration <= TimeSpan.Zero && delay <= TimeSpan.Zero || to.Setters.Count == 0)
			return;

		animation.Children.Add(from);
		animation.Children.Add(to);
		var cancellation = this.running = new CancellationTokenSource();
		_ = animation.RunAsync(target, cancellation.Token);
	}
}
