using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Media;
using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives
{
	/// <summary>Represents an adorner that displays a <see cref="KeyTip"/> over a Ribbon-style bar item.</summary>
	internal class KeyTipAdorner : Canvas, IDisposable
	{
		private bool disposed;
		private readonly KeyTip keyTip;
		private readonly InputElement adornedElement;

		/// <summary>Initializes a new instance of the <see cref="KeyTipAdorner"/> class.</summary>
		/// <param name="adornedElement">The <see cref="InputElement"/> that is adorned.</param>
		/// <param name="keyTipText">The text to display as a key tip.</param>
		public KeyTipAdorner(InputElement adornedElement, string keyTipText)
		{
			this.adornedElement = adornedElement ?? throw new ArgumentNullException(nameof(adornedElement));

			// The key tip copies the initial enabled state here. Later changes arrive through the
			// PropertyChanged subscription below.
			this.keyTip = new KeyTip { IsEnabled = adornedElement.IsEnabled, Text = keyTipText };
			this.Children.Add(this.keyTip);

			// This subscription holds the adorner alive through the adorned element until Dispose
			// detaches it.
			adornedElement.PropertyChanged += OnAdornedElementPropertyChanged;
		}

		/// <summary>Releases all resources used by this instance.</summary>
		public void Dispose()
		{
			// The disposed flag makes repeated Dispose calls harmless, because the handler is
			// removed and the children are cleared only once.
			if (!this.disposed)
			{
				if (this.AdornedElement is not null)
					this.AdornedElement.PropertyChanged -= OnAdornedElementPropertyChanged;

				this.Children.Clear();
				this.disposed = true;
			}

			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Arranges the key tip within the available size.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			this.keyTip?.Arrange(new Rect(finalSize));
			return finalSize;
		}

		/// <summary>
		/// Measures the key tip and returns its desired size.
		/// </summary>
		protected override Size MeasureOverride(Size constraint)
		{
			if (this.keyTip is not null)
			{
				// The key tip is measured without limits, so it always gets its natural size
				// whatever space the adorner layer offers.
				this.keyTip.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
				return this.keyTip.DesiredSize;
			}

			return new Size();
		}

		/// <summary>
		/// Updates the alignment and location of the key tip relative to the target element.
		/// </summary>
		public void UpdateLocation(KeyTipOpeningEventArgs e)
		{
			// The adorner is measured first so that the key tip's DesiredSize is current before
			// the offsets are computed from it.
			this.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

			var adornedElementSize = this.AdornedElement.Bounds.Size;
			var keyTipSize = this.keyTip.DesiredSize;

			// Each option pins a key tip edge or its center to a target edge or its center. For a
			// 100-wide target and a 20-wide tip, KeyTipRightAtTargetCenter gives 50 - 20 = 30, and
			// any unlisted value centers the tip, giving 40.
			double canvasLeft = e.HorizontalAlignment switch
			{
				KeyTipHorizontalAlignment.KeyTipLeftAtTargetLeft => 0d,
				KeyTipHorizontalAlignment.KeyTipLeftAtTargetCenter => adornedElementSize.Width / 2d,
				KeyTipHorizontalAlignment.KeyTipLeftAtTargetRight => adornedElementSize.Width,
				KeyTipHorizontalAlignment.KeyTipRightAtTargetLeft => 0d - keyTipSize.Width,
				KeyTipHorizontalAlignment.KeyTipRightAtTargetCenter => adornedElementSize.Width / 2d - keyTipSize.Width,
				KeyTipHorizontalAlignment.KeyTipRightAtTargetRight => adornedElementSize.Width - keyTipSize.Width,
				KeyTipHorizontalAlignment.KeyTipCenterAtTargetLeft => 0d - keyTipSize.Width / 2d,
				KeyTipHorizontalAlignment.KeyTipCenterAtTargetRight => adornedElementSize.Width - keyTipSize.Width / 2d,
				_ => adornedElementSize.Width / 2d - keyTipSize.Width / 2d,
			};

			double canvasTop = e.VerticalAlignment switch
			{
				KeyTipVerticalAlignment.KeyTipTopAtTargetTop => 0d,
				KeyTipVerticalAlignment.KeyTipTopAtTargetCenter => adornedElementSize.Height / 2d,
				KeyTipVerticalAlignment.KeyTipTopAtTargetBottom => adornedElementSize.Height,
				KeyTipVerticalAlignment.KeyTipBottomAtTargetTop => 0d - keyTipSize.Height,
				KeyTipVerticalAlignment.KeyTipBottomAtTargetCenter => adornedElementSize.Height / 2d - keyTipSize.Height,
				KeyTipVerticalAlignment.KeyTipBottomAtTargetBottom => adornedElementSize.Height - keyTipSize.Height,
				KeyTipVerticalAlignment.KeyTipCenterAtTargetTop => 0d - keyTipSize.Height / 2d,
				KeyTipVerticalAlignment.KeyTipCenterAtTargetBottom => adornedElementSize.Height - keyTipSize.Height / 2d,
				_ => adornedElementSize.Height / 2d - keyTipSize.Height / 2d,
			};

			// Offsets are rounded to whole units with midpoints going away from zero, so that 2.5
			// becomes 3 and -2.5 becomes -3.
			var transform = new TranslateTransform(
				Math.Round(canvasLeft + e.HorizontalOffset, MidpointRounding.AwayFromZero),
				Math.Round(canvasTop + e.VerticalOffset, MidpointRounding.AwayFromZero)
			);

			// Position is applied as a render transform instead of through Canvas attached
			// properties, so the adorner's own arranged bounds stay at the origin.
			this.keyTip.RenderTransform = transform;
		}

		/// <summary>Gets the <see cref="InputElement"/> that is adorned.</summary>
		/// <value>A <see cref="InputElement"/> object representing the element that the adorner is attached to.</value>
		private InputElement AdornedElement => this.adornedElement;

		private void OnAdornedElementPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
		{
			if (e.Property == InputElement.IsEnabledProperty)
				OnAdornedElementIsEnabledPropertyChanged(sender, e);
		}

		private void OnAdornedElementIsEnabledPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
		{
			if ((this.keyTip is not null) && (this.AdornedElement is not null))
			{
				this.keyTip.IsEnabled = this.AdornedElement.IsEnabled;

				// Set z-order
				UpdateZOrder();
			}
		}

		/// <summary>Sets the Z-index to properly layer multiple visible instances.</summary>
		private void UpdateZOrder()
		{
			var adornerLayer = AdornerLayer.GetAdornerLayer(this.AdornedElement);
			if (adornerLayer is not null)
			{
				// Removing the adorner and adding it back moves it to the end of the layer's
				// children, which draws it above the key tips added earlier. This only happens
				// while the adorner is in a layer.
				adornerLayer.Children.Remove(this);
				adornerLayer.Children.Add(this);
			}
		}
	}
}
