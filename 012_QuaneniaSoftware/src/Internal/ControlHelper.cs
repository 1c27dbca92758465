using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Animation;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a helper class that provides control-related functions.
	/// </summary>
	static class ControlHelper
	{
		// Keeps a weak-referenced table of control/transition pairs
		private static readonly Dictionary<WeakReference<Control>, UtF> transitionsByControl = new Dictionary<WeakReference<Control>, UtF>();

		/// <summary>
		/// Retrieves a unique <see cref="UtF" /> instance for the specified control.
		/// </summary>
		/// <param name="control">The control for which to retrieve a unique <see cref="UtF" />.</param>
		private static UtF GetTransitionAnimation(Control control)
		{
			// Local reference
			UtF zreturn = null;
			// Dead entries are collected and removed after the loop because the dictionary cannot
			// be changed while it is being enumerated.
			HashSet<WeakReference<Control>> zdeadReferences = null;

			// Loop user data items
			foreach (KeyValuePair<WeakReference<Control>, UtF> keyValuePair in ControlHelper.transitionsByControl)
			{
				// Decompose pair
				WeakReference<Control> weakReference = keyValuePair.Key;
				// The lookup is a linear scan, because each key is a new WeakReference and so two
				// keys for the same control never compare equal.
				if (weakReference != null)
				{
					// Populate to target, or track dead references
					if (weakReference.TryGetTarget(out Control target))
					{
						// Check if match then break out
						if (control == target)
						{
							zreturn = keyValuePair.Value;
							// Breaking early means dead references after the match are not purged
							// on this call; a later lookup will remove them.
							break;
						}
					}
					else
					{
						if (zdeadReferences == null)
							zdeadReferences = new HashSet<WeakReference<Control>>();

						zdeadReferences.Add(weakReference);
					}
				}
			}

			// Purge cleared references
			if (zdeadReferences != null)
			{
				// Remove all dead references from lookup
				foreach (WeakReference<Control> zdeadReference in zdeadReferences)
					ControlHelper.transitionsByControl.Remove(zdeadReference);
			}

			// Create a new instance
			if (zreturn == null)
			{
				zreturn = new UtF();
				// One UtF is kept per control, so a new transition on a control reuses its queue
				// instead of running alongside an earlier one.
				ControlHelper.transitionsByControl.Add(new WeakReference<Control>(control), zreturn);
			}

			// Return
			return zreturn;
		}

		/// <summary>
		/// Transitions the specified <see cref="Control" />.
		/// </summary>
		/// <param name="control">The <see cref="Control" /> to transition.</param>
		/// <param name="duration">A <see cref="TimeSpan" /> indicating how long to perform the transition.</param>
		/// <param name="animateOpacity">Indicates whether to perform the opacity transition.</param>
		/// <param name="animateScale">Indicates whether to perform the scale transition.</param>
		/// <param name="isExit">Indicates whether the transition should occur for an exit.</param>
		/// <param name="opacityOffset">
		/// A <see cref="Double" /> that specifies the opacity to offset the starting value for enter and ending value for exit.
		/// </param>
		/// <param name="scaleOffset">
		/// A <see cref="Double" /> that specifies the scale factor to offset the starting value for enter and ending value for exit.
		/// </param>
		public static void TransitionEnterExit(Control control, TimeSpan duration, Boolean animateOpacity, Boolean animateScale, Boolean isExit, Double opacityOffset, Double scaleOffset)
		{
			// Determine starting and ending values
			Double ystartingOpacity = (isExit ? 1 : opacityOffset);
			// An entrance goes from the offset to 1 and an exit from 1 to the offset; for example,
			// an offset of 0.9 grows an entrance from 90% to full scale.
			Double zendingOpacity = (isExit ? opacityOffset : 1);
			Double ystartingScale = (isExit ? 1 : scaleOffset);
			Double zendingScale = (isExit ? scaleOffset : 1);

			// Delegate to main functionality
			ControlHelper.Transition(control, duration, animateOpacity, animateScale, ystartingOpacity, zendingOpacity, ystartingScale, zendingScale);
		}

		/// <summary>
		/// Transitions the specified <see cref="Control" />.
		/// </summary>
		/// <param name="control">The <see cref="Control" /> to transition.</param>
		/// <param name="duration">A <see cref="TimeSpan" /> indicating how long to perform the transition.</param>
		/// <param name="animateOpacity">Indicates whether to perform the opacity transition.</param>
		/// <param name="animateScale">Indicates whether to perform the scale transition.</param>
		/// <param name="startingOpacity">A <see cref="Double" /> indicating the opacity at the beginning of the transition.</param>
		/// <param name="endingOpacity">A <see cref="Double" /> indicating the opacity at the end of the transition.</param>
		/// <param name="startingScale">A <see cref="Double" /> indicating the scale factor at the beginning of the transition.</param>
		/// <param name="endingScale">A <see cref="Double" /> indicating the scale factor at the end of the transition.</param>
		public static void Transition(Control control, TimeSpan duration, Boolean animateOpacity, Boolean animateScale, Double startingOpacity, Double endingOpacity, Double startingScale, Double endingScale)
		{
			// Ensure the control is valid
			if (control == null)
				throw new ArgumentNullException("control");

			// Don't flicker for no-op transitions
			if ((!animateOpacity) && (!animateScale))
				return;

			// Determine whether the transition is an entrance
			Boolean zisEnter = ((animateOpacity && (endingOpacity > startingOpacity)) || (animateScale && (endingScale > startingScale)));

			// Enqueue animation
			GetTransitionAnimation(control).htw(control,
				// "from" property settings
				new global::f<Setter>(new Setter[]
				{
					new Setter(Visual.OpacityProperty, animateOpacity ? startingOpacity : control.Opacity),
					new Setter(ScaleTransform.ScaleXProperty, animateScale ? startingScale : control.GetValue<Double>(ScaleTransform.ScaleXProperty)),
					new Setter(ScaleTransform.ScaleYProperty, animateScale ? startingScale : control.GetValue<Double>(ScaleTransform.ScaleYProperty))
				}),

				// "to" property settings
				new global::f<Setter>(new Setter[]
				{
					new Setter(Visual.OpacityProperty, animateOpacity ? endingOpacity : control.Opacity),
					new Setter(ScaleTransform.ScaleXProperty, animateScale ? endingScale : control.GetValue<Double>(ScaleTransform.ScaleXProperty)),
					new Setter(ScaleTransform.ScaleYProperty, animateScale ? endingScale : control.GetValue<Double>(ScaleTransform.ScaleYProperty))
				}),

				// Animation settings
				duration,
				zisEnter ? AnimationSettings.Instance.StandardEnterEasing : AnimationSettings.Instance.StandardExitEasing);
		}
	}
}
