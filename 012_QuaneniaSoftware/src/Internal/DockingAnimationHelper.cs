using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Animation;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Provides shared animation logic for docking overlay controls.
/// Uses <see cref="AnimationSettings"/>, <see cref="ThemeProperties.IsAnimationEnabledProperty"/>,
/// and Avalonia's imperative animation API, cancelling any previously started animation
/// through a <see cref="CancellationToken"/>.
/// </summary>
internal class DockingAnimationHelper
{
	#region Data Members

	/// <summary>
	/// Holds the token of the most recent animation only; each new call replaces it.
	/// </summary>
	private CancellationTokenSource? _cancellationTokenSource;

	#endregion

	#region Methods

	/// <summary>
	/// Runs an imperative Avalonia animation on the specified target.
	/// </summary>
	/// <param name="animationTarget">The animation target.</param>
	/// <param name="fromSetters">The from setters.</param>
	/// <param name="toSetters">The to setters.</param>
	/// <param name="duration">The duration.</param>
	/// <param name="easing">The easing.</param>
	/// <param name="delay">The delay.</param>
	/// <returns>A task representing the animation.</returns>
	public async Task AnimateAsync(
		Animatable animationTarget,
		IEnumerable<Setter> fromSetters,
		IEnumerable<Setter> toSetters,
		TimeSpan? duration = null,
		Easing? easing = null,
		TimeSpan? delay = null)
	{
		// Forward fill keeps the final keyframe values after the animation completes.
		var animation = new Animation { FillMode = FillMode.Forward };

		// Targets that are not controls always get the duration and easing. For a control with
		// animation disabled, these are left at their defaults.
		if (animationTarget is not Control control || ThemeProperties.GetIsAnimationEnabled(control))
		{
			animation.Duration = duration ?? AnimationSettings.Instance.ValueChangeDuration;
			animation.Easing = easing ?? AnimationSettings.Instance.ValueChangeEasing;
		}

		if (fromSetters is not null)
		{
			// Cue 0 is the start keyframe and cue 1 the end keyframe; either may be omitted when
			// its setters are null.
			var key = new KeyFrame { Cue = new Cue(0) };
			key.Setters.AddRange(fromSetters);
			animation.Children.Add(key);
		}
		if (toSetters is not null)
		{
			var key = new KeyFrame { Cue = new Cue(1) };
			key.Setters.AddRange(toSetters);
			animation.Children.Add(key);
		}

		// Cancel previous animation
		_cancellationTokenSource?.Cancel();
		// Replaced before any await, so a call that starts later cancels this one even during its
		// delay.
		_cancellationTokenSource = new CancellationTokenSource();
		var cancellationToken = _cancellationTokenSource.Token;

		if (delay.HasValue)
		{
			// Task.Delay throws TaskCanceledException when cancelled, so the awaiting caller sees
			// an exception.
			await Task.Delay(delay.Value, cancellationToken);
			if (cancellationToken.IsCancellationRequested)
				return;
		}

		await animation.RunAsync(animationTarget, cancellationToken);
	}

	#endregion
}
