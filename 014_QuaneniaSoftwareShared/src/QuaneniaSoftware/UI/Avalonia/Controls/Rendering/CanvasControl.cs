using System.Diagnostics;
using global::Avalonia.Animation.Easings;
using global::Avalonia.Media.TextFormatting;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Rendering;

/// <summary>
/// A control that draws its content in code and can drive frame-by-frame rendering and animations.
/// </summary>
public abstract class CanvasControl : Control {

	/// <summary>Identifies the <see cref="IsAnimationEnabled"/> property.</summary>
	public static readonly StyledProperty<bool> IsAnimationEnabledProperty =
		ThemeProperties.IsAnimationEnabledProperty.AddOwner<CanvasControl>();

	/// <summary>The minimum interval between the frames of an animation started by <see cref="StartAnimation"/>.</summary>
	private static readonly TimeSpan AnimationFrameInterval = TimeSpan.FromMilliseconds(16);

	private readonly List<Visual> watchedVisuals = new();
	private bool wasEffectivelyVisible;

	/// <summary>Gets or sets whether the control animates.</summary>
	public bool IsAnimationEnabled {
		get => this.GetValue(IsAnimationEnabledProperty);
		set => this.SetValue(IsAnimationEnabledProperty, value);
	}

	/// <summary>Asks for the control to be drawn again.</summary>
	public void InvalidateRender() => this.InvalidateVisual();

	/// <inheritdoc/>
	public override void Render(DrawingContext context) {
		base.Render(context);
		this.OnDraw(new CanvasDrawContext(context, new Rect(this.Bounds.Size)));
	}

	/// <summary>Draws the control's content.</summary>
	protected virtual void OnDraw(CanvasDrawContext context) {
	}

	/// <summary>Called when the control becomes effectively visible or hidden.</summary>
	protected virtual void OnEffectiveVisibilityChanged() {
	}

	/// <summary>Called when <see cref="IsAnimationEnabled"/> changes.</summary>
	protected virtual void OnIsAnimationEnabledChanged() {
	}

	/// <inheritdoc/>
	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
		base.OnPropertyChanged(change);
		if (change.Property == IsAnimationEnabledProperty)
			this.OnIsAnimationEnabledChanged();
		else if (change.Property == IsVisibleProperty)
			this.CheckEffectiveVisibility();
	}

	/// <inheritdoc/>
	protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
		base.OnAttachedToVisualTree(e);
		// The control is effectively visible only while every ancestor is visible, so their IsVisible changes are watched too.
		foreach (var ancestor in this.GetVisualAncestors()) {
			ancestor.PropertyChanged += this.OnAncestorPropertyChanged;
			this.watchedVisuals.Add(ancestor);
		}
		this.CheckEffectiveVisibility();
	}

	/// <inheritdoc/>
	protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
		base.OnDetachedFromVisualTree(e);
		foreach (var ancestor in this.watchedVisuals)
			ancestor.PropertyChanged -= this.OnAncestorPropertyChanged;
		this.watchedVisuals.Clear();
		this.CheckEffectiveVisibility();
	}

	private void OnAncestorPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
		if (e.Property == IsVisibleProperty)
			Dispatcher.UIThread.Post(this.CheckEffectiveVisibility, DispatcherPriority.Send);
	}

	private void CheckEffectiveVisibility() {
		var isEffectivelyVisible = this.IsEffectivelyVisible;
		if (isEffectivelyVisible == this.wasEffectivelyVisible)
			return;
		this.wasEffectivelyVisible = isEffectivelyVisible;
		this.OnEffectiveVisibilityChanged();
	}

	/// <summary>Returns the size the text layout takes.</summary>
	protected Size MeasureText(TextLayout layout) => new(layout.WidthIncludingTrailingWhitespace, layout.Height);

	/// <summary>
	/// Calls <paramref name="onFrame"/> with a running timestamp at most once per interval and redraws the control after each call, until the result is disposed.
	/// </summary>
	protected IDisposable RequestContinuousRendering(Action<TimeSpan> onFrame, TimeSpan minFrameInterval) =>
		new FrameLoop(this, minFrameInterval, time => {
			onFrame(time);
			return true;
		});

	/// <summary>
	/// Animates from 0 to 1 over the duration after the delay: reports the eased progress each frame, then calls <paramref name="completed"/>.
	/// Disposing the result stops the animation without completing it.
	/// </summary>
	protected IDisposable StartAnimation(TimeSpan duration, Action<double> progress, Easing? easing, TimeSpan delay, Action? completed) {
		TimeSpan? start = null;
		return new FrameLoop(this, AnimationFrameInterval, time => {
			start ??= time + delay;
			var elapsed = time - start.Value;
			if (elapsed < TimeSpan.Zero)
				return true;
			var fraction = duration > TimeSpan.Zero ? Math.Min(1d, elapsed.TotalMilliseconds / duration.TotalMilliseconds) : 1d;
			progress(easing?.Ease(fraction) ?? fraction);
			if (fraction < 1d)
				return true;
			completed?.Invoke();
			return false;
		});
	}

	/// <summary>Runs a frame callback on a timer until it returns <c>false</c> or the loop is disposed.</summary>
	private sealed class FrameLoop : IDisposable {
		private readonly CanvasControl owner;
		private readonly Func<TimeSpan, bool> onFrame;
		private readonly Stopwatch clock = Stopwatch.StartNew();
		private DispatcherTimer? timer;

		public FrameLoop(CanvasControl owner, TimeSpan interval, Func<TimeSpan, bool> onFrame) {
			this.owner = owner;
			this.onFrame = onFrame;
			this.timer = new DispatcherTimer(interval > TimeSpan.Zero ? interval : AnimationFrameInterval, DispatcherPriority.Render, (_, _) => this.Tick());
			this.timer.Start();
		}

		public void Dispose() {
			this.timer?.Stop();
			this.timer = null;
		}

		private void Tick() {
			if (this.timer is null)
				return;
			var running = this.onFrame(this.clock.Elapsed);
			this.owner.InvalidateVisual();
			if (!running)
				this.Dispose();
		}
	}
}

/// <summary>
/// What a <see cref="CanvasControl"/> draws with: its bounds and the platform drawing context.
/// </summary>
public sealed class CanvasDrawContext {

	/// <summary>Initializes a new instance of the <see cref="CanvasDrawContext"/> class.</summary>
	public CanvasDrawContext(DrawingContext platformRenderer, Rect bounds) {
		this.PlatformRenderer = platformRenderer;
		this.Bounds = bounds;
	}

	/// <summary>Gets the bounds of the control, at the origin.</summary>
	public Rect Bounds { get; }

	/// <summary>Gets the platform drawing context.</summary>
	public DrawingContext PlatformRenderer { get; }

	/// <summary>Draws formatted text at the origin point.</summary>
	public void DrawText(FormattedText text, Point origin) => this.PlatformRenderer.DrawText(text, origin);

	/// <summary>Draws a text layout at the origin point.</summary>
	public void DrawText(TextLayout layout, Point origin) => layout.Draw(this.PlatformRenderer, origin);

	/// <summary>Clips later drawing to the rectangle until the result is disposed.</summary>
	public DrawingContext.PushedState PushClip(Rect clip) => this.PlatformRenderer.PushClip(clip);

	/// <summary>Applies the opacity to later drawing until the result is disposed.</summary>
	public DrawingContext.PushedState PushOpacity(double opacity) => this.PlatformRenderer.PushOpacity(opacity);
}
