using QuaneniaSoftware.UI.Avalonia.Animation;
using QuaneniaSoftware.UI.Avalonia.Themes;
using global::Avalonia.Animation;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// A panel whose children slide from their previous place to their new one when they are rearranged.
/// </summary>
public abstract class AnimatedPanelBase : Panel {

	/// <summary>Holds the bounds a child was last arranged to.</summary>
	private static readonly AttachedProperty<Rect?> ArrangeBoundsProperty =
		AvaloniaProperty.RegisterAttached<AnimatedPanelBase, Control, Rect?>("ArrangeBounds");

	/// <summary>Returns the bounds the child was last arranged to, its place once any animation ends.</summary>
	public static Rect GetArrangeBounds(Control control) => control.GetValue(ArrangeBoundsProperty) ?? control.Bounds;

	/// <summary>Arranges the child; when animating and it moves, it slides there from its previous place.</summary>
	protected void ArrangeChildWithAnimation(Control child, Rect bounds, bool animate = true) {
		var previous = child.GetValue(ArrangeBoundsProperty);
		child.SetValue(ArrangeBoundsProperty, bounds);
		child.Arrange(bounds);

		if (!animate || previous is not { } from || from.Position == bounds.Position || !ThemeProperties.GetIsAnimationEnabled(this))
			return;

		var translate = child.RenderTransform as TranslateTransform ?? new TranslateTransform();
		child.RenderTransform = translate;
		var animation = new global::Avalonia.Animation.Animation {
			Duration = AnimationSettings.Instance.StandardMoveDuration,
			Easing = AnimationSettings.Instance.StandardMoveEasing,
			Children = {
				new KeyFrame { Cue = new Cue(0), Setters = { new Setter(TranslateTransform.XProperty, from.X - bounds.X + translate.X), new Setter(TranslateTransform.YProperty, from.Y - bounds.Y + translate.Y) } },
				new KeyFrame { Cue = new Cue(1), Setters = { new Setter(TranslateTransform.XProperty, 0d), new Setter(TranslateTransform.YProperty, 0d) } },
			},
		};
		translate.X = 0;
		translate.Y = 0;
		_ = animation.RunAsync(translate);
	}

	/// <summary>Forgets the children's previous places, so the next arrange does not animate.</summary>
	public void ResetAnimationState() {
		foreach (var child in this.Children) {
			child.ClearValue(ArrangeBoundsProperty);
			if (child.RenderTransform is TranslateTransform translate) {
				translate.X = 0;
				translate.Y = 0;
			}
		}
	}
}
