using QuaneniaSoftware.UI.Avalonia.Animation;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Fades and scales dock guides in and out.
/// </summary>
internal static class DockGuideAnimator
{
	/// <summary>
	/// Animates a guide from its start opacity and scale (the initial values less the extra ones) to the initial values.
	/// </summary>
	public static void Animate(Control control, TimeSpan duration, bool animateOpacity, bool animateScale, double extraInitialOpacity, double extraInitialScale, double initialOpacity, double initialScale)
	{
		var from = new List<Setter>();
		var to = new List<Setter>();
		if (animateOpacity)
		{
			from.Add(new Setter(Visual.OpacityProperty, (initialOpacity - extraInitialOpacity).ClampToRange(0d, 1d)));
			to.Add(new Setter(Visual.OpacityProperty, initialOpacity));
		}
		if (animateScale && control.RenderTransform is ScaleTransform)
		{
			var fromScale = (initialScale - extraInitialScale).ClampToNonnegative();
			from.Add(new Setter(ScaleTransform.ScaleXProperty, fromScale));
			from.Add(new Setter(ScaleTransform.ScaleYProperty, fromScale));
			to.Add(new Setter(ScaleTransform.ScaleXProperty, initialScale));
			to.Add(new Setter(ScaleTransform.ScaleYProperty, initialScale));
		}
		if (to.Count > 0)
			_ = new DockingAnimationHelper().AnimateAsync(control, from, to, duration, AnimationSettings.Instance.StandardEnterEasing);
	}
}
