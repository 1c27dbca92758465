/*
 * Hosts a badge control on a canvas inside the adorner layer of an adorned visual, keeping the
 * badge's position, enabled state, data context, visibility and z-index in step with that visual.
 * The constructor binds badge properties, adds the badge as the only child, attaches to the layer
 * if the adorned visual is already in the tree, and subscribes to the adorned visual's tree and
 * property events and to the badge's size changes. Attach and detach follow the adorned visual's
 * tree attachment, while bounds and size changes recompute placement from the alignment and offset
 * values BadgeService reports. Dispose undoes the subscriptions and layer membership.
 */
using QuaneniaSoftware.Extensions;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives
{
	internal class BadgeAdorner : Canvas, System.IDisposable
	{
		private readonly Visual adorned;
		/// <summary>
		/// Cached on the first successful lookup and reused by later attaches; it is not cleared on
		/// detach.
		/// </summary>
		private AdornerLayer? adornerLayer;
		private readonly QuaneniaSoftware.UI.Avalonia.Controls.Badge badge;
		private bool isDisposed;

		/// <summary>
		/// Initializes type fields.
		/// </summary>
		static BadgeAdorner()
		{
			// The default z-index of -1000 keeps adorners low in the layer; SetZIndex later shifts
			// it by the adorned visual's own z-index.
			Visual.ZIndexProperty.OverrideDefaultValue<BadgeAdorner>(-1000);
		}

		public BadgeAdorner(Visual adorned, QuaneniaSoftware.UI.Avalonia.Controls.Badge badge)
		{
			this.adorned = adorned ?? throw new System.ArgumentNullException(nameof(adorned));
			this.badge = badge ?? throw new System.ArgumentNullException(nameof(badge));

			// The ! indexer creates a binding, so the badge's IsEnabled follows the adorned
			// visual's value from now on.
			this.badge[!Control.IsEnabledProperty] = this.adorned[!Control.IsEnabledProperty];
			// The data context is bound only when the badge has none, so a data context set on the
			// badge is kept.
			if (badge.DataContext is null)
				this.badge[!StyledElement.DataContextProperty] = this.adorned[!StyledElement.DataContextProperty];
			this.Children.Add(this.badge);
			// The AttachedToVisualTree event will not fire for an attachment that has already
			// happened, so attaching must be done here.
			if (adorned.IsAttachedToVisualTree())
				this.AttachToLayer();
			adorned.AttachedToVisualTree += this.OnAdornedAttachedToVisualTree;
			adorned.DetachedFromVisualTree += this.OnAdornedDetachedFromVisualTree;
			adorned.PropertyChanged += this.OnAdornedPropertyChanged;
			this.badge.SizeChanged += this.OnBadgeSizeChanged;
			this.SetZIndex();
		}

		private void OnBadgeSizeChanged(object? sender, SizeChangedEventArgs e)
		{
			this.UpdatePosition();
		}

		/// <summary>
		/// Invalidates the current <see cref="Badge"/> position.
		/// </summary>
		internal void UpdatePosition()
		{
			// Both sizes come from the last layout pass and are zero before the first one, which
			// is why the position is recomputed on badge size and adorned bounds changes.
			var badgeSize = this.badge.Bounds.Size;
			var adornedSize = this.adorned.Bounds.Size;
			// Forcing Left and Top makes Canvas.Left and Canvas.Top place the badge's top-left
			// corner exactly.
			this.badge.HorizontalAlignment = HorizontalAlignment.Left;
			this.badge.VerticalAlignment = VerticalAlignment.Top;
			// With an adorned width of 100 and a badge width of 20: Center gives 40, CenterLeft
			// gives 50 - 20 = 30, LeftEdge gives -20 so the badge sits wholly left of the visual,
			// and RightExterior gives 100 - 10 = 90.
			var x = BadgeService.GetHorizontalAlignment(this.adorned) switch
			{
				AdornmentHorizontalAlignment.Center => ((adornedSize.Width - badgeSize.Width) / 2).Round(RoundMode.Round),
				AdornmentHorizontalAlignment.CenterLeft => (adornedSize.Width / 2).Round(RoundMode.Round) - badgeSize.Width,
				AdornmentHorizontalAlignment.CenterRight => (adornedSize.Width / 2).Round(RoundMode.Round),
				AdornmentHorizontalAlignment.LeftCenter => 0,
				AdornmentHorizontalAlignment.LeftEdge => -badgeSize.Width,
				AdornmentHorizontalAlignment.LeftExterior => -(badgeSize.Width / 2).Round(RoundMode.Round),
				AdornmentHorizontalAlignment.RightCenter => adornedSize.Width,
				AdornmentHorizontalAlignment.RightEdge => adornedSize.Width - badgeSize.Width,
				AdornmentHorizontalAlignment.RightExterior => adornedSize.Width - (badgeSize.Width / 2).Round(RoundMode.Round),
				_ => 0
			};
			var y = BadgeService.GetVerticalAlignment(this.adorned) switch
			{
				AdornmentVerticalAlignment.Center => ((adornedSize.Height - badgeSize.Height) / 2).Round(RoundMode.Round),
				AdornmentVerticalAlignment.CenterTop => (adornedSize.Height / 2).Round(RoundMode.Round) - badgeSize.Height,
				AdornmentVerticalAlignment.CenterBottom => (adornedSize.Height / 2).Round(RoundMode.Round),
				AdornmentVerticalAlignment.TopCenter => 0,
				AdornmentVerticalAlignment.TopEdge => -badgeSize.Height,
				AdornmentVerticalAlignment.TopExterior => -(badgeSize.Height / 2).Round(RoundMode.Round),
				AdornmentVerticalAlignment.BottomCenter => adornedSize.Height,
				AdornmentVerticalAlignment.BottomEdge => adornedSize.Height - badgeSize.Height,
				AdornmentVerticalAlignment.BottomExterior => adornedSize.Height - (badgeSize.Height / 2).Round(RoundMode.Round),
				_ => 0
			};

			x += BadgeService.GetHorizontalOffset(this.adorned);
			y += BadgeService.GetVerticalOffset(this.adorned);

			Canvas.SetLeft(this.badge, x);
			Canvas.SetTop(this.badge, y);

			// Determine whether the badge should be clipped
			var panelBounds = new Rect(x, y, this.badge.Bounds.Width, this.badge.Bounds.Height);
			// Clipping is enabled only when the badge rectangle lies fully inside the adorned
			// visual's local rectangle.
			var shouldClip = new Rect(adornedSize).Contains(panelBounds);

			if (AdornerLayer.GetIsClipEnabled(this) != shouldClip)
			{
				// Update clipping
				AdornerLayer.SetIsClipEnabled(this, shouldClip);
				// The layer is re-arranged so the changed clip setting takes effect; the layer is
				// null if attaching never found one.
				this.adornerLayer?.InvalidateArrange();
			}
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			// The flag makes repeated Dispose calls no-ops.
			if (!this.isDisposed)
			{
				this.adorned.AttachedToVisualTree -= this.OnAdornedAttachedToVisualTree;
				this.adorned.DetachedFromVisualTree -= this.OnAdornedDetachedFromVisualTree;
				this.adorned.PropertyChanged -= this.OnAdornedPropertyChanged;
				this.badge.SizeChanged -= this.OnBadgeSizeChanged;
				this.Children.Clear();
				this.DetachFromLayer();
				this.isDisposed = true;
			}

			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Attaches the current <see cref="BadgeAdorner"/> to the <see cref="AdornerLayer"/>.
		/// </summary>
		private void AttachToLayer()
		{
			this.adornerLayer ??= AdornerLayer.GetAdornerLayer(this.adorned);
			if (adornerLayer is not null)
			{
				// If the adorned element is in an overlay, set the adorner z-index to display behind it
				// so the badge does not appear in front of overlay content
				if (this.adorned.FindAncestorOfType<OverlayHost>() is not null)
					this.SetCurrentValue(Visual.ZIndexProperty, -1);

				// Adding the adorner and setting AdornedElement together let the layer arrange it
				// over the adorned visual's bounds.
				this.adornerLayer.Children.Add(this);
				this.SetValue(AdornerLayer.AdornedElementProperty, this.adorned, BindingPriority.LocalValue);

				// Visibility is bound only once a layer exists, so the badge hides and shows with
				// the adorned visual.
				this.badge[!Visual.IsVisibleProperty] = this.adorned[!Visual.IsVisibleProperty];

				// Posted to the dispatcher so the position is computed after pending layout has
				// given both controls their sizes.
				Dispatcher.UIThread.InvokeAsync(this.UpdatePosition);
			}
		}

		private void OnAdornedAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
		{
			this.AttachToLayer();
		}

		private void OnAdornedDetachedFromVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
		{
			this.DetachFromLayer();
		}

		private void OnAdornedPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
		{
			// Update the badge visibility based on the adorned element visibility
			if (e.Property == Visual.IsVisibleProperty)
				this.badge.IsAdornedElementVisible = e.GetNewValue<bool>();

			// Update the badge placement on the adorned element when its bounds change (e.g. on layout)
			else if (e.Property == Visual.BoundsProperty)
				this.UpdatePosition();

			// Synchronize z-index if the adorned changes
			else if (e.Property == Visual.ZIndexProperty)
				this.SetZIndex();
		}

		/// <summary>
		/// Detaches the current <see cref="BadgeAdorner"/> from the <see cref="AdornerLayer"/>.
		/// </summary>
		private void DetachFromLayer()
		{
			// Removal is skipped when no layer was ever found; the cached layer is kept for a
			// later attach.
			if (this.adornerLayer is not null)
			{
				this.adornerLayer.Children.Remove(this);
				this.SetValue(AdornerLayer.AdornedElementProperty, null, BindingPriority.LocalValue);
			}
		}

		/// <summary>
		/// Sets the z-index of this instance.
		/// </summary>
		private void SetZIndex()
		{
			// For an adorned z-index of 5 the adorner gets -995, keeping its order relative to the
			// adorned visual.
			this.SetCurrentValue(Visual.ZIndexProperty, -1000 + this.adorned.ZIndex);
		}
	}
}
