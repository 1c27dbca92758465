/*
 * Runs a one-shot Avalonia animation on a target, from optional start setters to optional end
 * setters, and keeps the end values once it finishes. A new call on the same runner cancels the
 * run that came before it, so only the latest run continues.
 */
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Styling;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace QuaneniaSoftware.UI.Avalonia.Animation;

internal class AnimationRunner
{
	/// <summary>
	/// Holds the source for the most recent run and is replaced on each call, so only the latest
	/// run's token is live.
	/// </summary>
	CancellationTokenSource? cancellationTokenSource;

	public async Task RunAsync(
		Animatable animationTarget,
		IEnumerable<Setter>? fromSetters,
		IEnumerable<Setter>? toSetters,
		TimeSpan? duration = null,
		Easing? easing = null)
	{
		var animation = new global::Avalonia.Animation.Animation() { FillMode = FillMode.Forward };

		// When animation is disabled for the target, the duration and easing keep the animation's
		// defaults.
		if (QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.GetIsAnimationEnabled(animationTarget))
		{
			animation.Duration = duration ?? AnimationSettings.Instance.ValueChangeDuration;
			animation.Easing = easing ?? AnimationSettings.Instance.ValueChangeEasing;
		}

		if (fromSetters is not null)
		{
			// Cue 0 is the start of the timeline; the keyframe at cue 1 below is the end.
			var keyFrame = new KeyFrame() { Cue = new Cue(0) };
			keyFrame.Setters.AddRange(fromSetters);
			animation.Children.Add(keyFrame);
		}

		if (toSetters is not null)
		{
			var keyFrame = new KeyFrame() { Cue = new Cue(1) };
			keyFrame.Setters.AddRange(toSetters);
			animation.Children.Add(keyFrame);
		}

		// Cancels the previous run before its source is replaced; after that this runner can no
		// longer reach it.
		cancellationTokenSource?.Cancel();
		cancellationTokenSource = new CancellationTokenSource();
		var cancellationToken = cancellationTokenSource.Token;

		await animation.RunAsync(animationTarget, cancellationToken);
	}
}
