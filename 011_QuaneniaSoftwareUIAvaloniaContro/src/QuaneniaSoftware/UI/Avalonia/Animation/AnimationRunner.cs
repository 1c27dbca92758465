/*
 * Runs a from/to property animation on a control: RunAsync builds keyframes at cue 0 and cue 1
 * from the setters, cancels this runner's previous run, and awaits the new one.
 */
namespace QuaneniaSoftware.UI.Avalonia.Animation
{
    internal class AnimationRunner
    {
        /// <summary>
        /// Token source of the latest run, replaced on each call.
        /// </summary>
        private global::System.Threading.CancellationTokenSource? cancellationTokenSource;

        public async global::System.Threading.Tasks.Task RunAsync(global::Avalonia.Controls.Control animationTarget, global::System.Collections.Generic.IEnumerable<global::Avalonia.Styling.Setter> fromSetters, global::System.Collections.Generic.IEnumerable<global::Avalonia.Styling.Setter> toSetters, global::System.Nullable<global::System.TimeSpan> duration = default, global::Avalonia.Animation.Easings.Easing? easing = null)
        {
            var animation = new global::Avalonia.Animation.Animation
            {
                // Forward fill keeps the final keyframe's values on the target after the animation
                // ends.
                FillMode = global::Avalonia.Animation.FillMode.Forward
            };

            // With animation turned off for the target, the passed duration and easing are ignored
            // and the animation keeps its defaults.
            if (global::QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.GetIsAnimationEnabled(animationTarget))
            {
                animation.Duration = duration ?? AnimationSettings.Instance.ValueChangeDuration;
                animation.Easing = easing ?? AnimationSettings.Instance.ValueChangeEasing;
            }

            // A null setter list omits that keyframe.
            if (fromSetters != null)
            {
                var fromKeyFrame = new global::Avalonia.Animation.KeyFrame { Cue = new global::Avalonia.Animation.Cue(0d) };
                fromKeyFrame.Setters.AddRange(fromSetters);
                animation.Children.Add(fromKeyFrame);
            }

            if (toSetters != null)
            {
                var toKeyFrame = new global::Avalonia.Animation.KeyFrame { Cue = new global::Avalonia.Animation.Cue(1d) };
                toKeyFrame.Setters.AddRange(toSetters);
                animation.Children.Add(toKeyFrame);
            }

            // Stops an earlier run of this runner that is still in progress before the new one
            // starts.
            cancellationTokenSource?.Cancel();
            cancellationTokenSource = new global::System.Threading.CancellationTokenSource();
            var cancellationToken = cancellationTokenSource.Token;

            await animation.RunAsync(animationTarget, cancellationToken);
        }
    }
}
